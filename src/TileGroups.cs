using System;
using System.Collections.Generic;

/// <summary>
/// One run of same-coloured tiles in a row or column, as its indicator shows it.
/// </summary>
[Serializable]
public struct TileGroups
{
    public List<Tile> Tiles;
    public int Total;
    public bool Risked;
}
