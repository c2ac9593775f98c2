/// <summary>
/// LOCKED is a case not yet opened, the same value as UNAVAILABE.
/// </summary>
public enum CaseStatus
{
    UNAVAILABE,
    OPEN,
    SOLVED,
    LOCKED = UNAVAILABE
}
