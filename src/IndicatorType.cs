/// <summary>
/// Two named choices, HORIZONTAL as 0 and VERTICAL as 1.
/// </summary>
public enum IndicatorType
{
    HORIZONTAL,
    VERTICAL
}
