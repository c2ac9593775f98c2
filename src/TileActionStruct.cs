/// <summary>
/// A queued tile action: the tile and the mouse button that acts on it, compared by value.
/// </summary>
public struct TileActionStruct
{
    public int MouseButtonClicked;
    public Tile Tile;
}
