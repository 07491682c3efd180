// Stand-in for TouchScript: only its Gestures namespace is imported by the game, so one placeholder type makes it exist.
namespace TouchScript.Gestures
{
    /// <summary>
    /// Unlike TouchScript's Gesture, this has no members and no MonoBehaviour base.
    /// </summary>
    public abstract class Gesture
    {
    }
}
