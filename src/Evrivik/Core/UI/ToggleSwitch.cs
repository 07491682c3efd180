/*
 * Behaves exactly like ToggleButton under its own type name and adds no members.
 */
namespace Evrivik.Core.UI
{
    public class ToggleSwitch : ToggleButton
    {
    }
}
