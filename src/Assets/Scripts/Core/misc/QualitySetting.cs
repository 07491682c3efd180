/// <summary>
/// Two quality levels, with Normal as the zero default.
/// </summary>
public enum QualitySetting
{
    Normal,
    Low
}
