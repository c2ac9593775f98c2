/// <summary>
/// Plain data record for a chapter: its number, name and integer status.
/// </summary>
public class ChapterData
{
    public int Number;
    public string Name;
    public int Status;
}
