/// <summary>
/// GAME is the mode a put-away tool returns to, the same value as PENCIL.
/// </summary>
public enum ClickMode
{
    PENCIL,
    GAME = PENCIL,
    TOOL_WAND,
    TOOL_BOMB
}
