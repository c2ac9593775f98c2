using System;

/// <summary>
/// One clue line of a case: shown once Required more levels are completed.
/// </summary>
[Serializable]
public class CaseDescriptionLineInfo
{
    public int Required;
    public string Prefix;
    public string Info;
}
