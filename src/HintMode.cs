/// <summary>
/// Three named choices, numbered 0, 1 and 2 in the order listed.
/// </summary>
public enum HintMode
{
    RANDOM,
    SQUARE,
    TILL_GENERATED
}
