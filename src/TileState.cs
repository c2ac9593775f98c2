/// <summary>
/// EMPTY is a new tile as Tile sees it, the same value as NONE.
/// </summary>
public enum TileState
{
    NONE,
    EMPTY = NONE,
    DISCOVERED,
    MISTAKE,
    BLOCK
}
