/// <summary>
/// Three results of a frame-rate check: invalid, normal or low.
/// </summary>
public enum FPSResult
{
    Invalid,
    Normal,
    Low
}
