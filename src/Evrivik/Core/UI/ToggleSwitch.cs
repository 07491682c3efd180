namespace Evrivik.Core.UI
{
    /// <summary>
    /// A two-state switch, e.g. between drawing and erasing a line.
    /// </summary>
    public class ToggleSwitch : ToggleButton
    {
    }
}
