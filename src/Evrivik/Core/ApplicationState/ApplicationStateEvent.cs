/*
 * Application lifecycle events for pause, resume and quit.
 */
namespace Evrivik.Core.ApplicationState
{
    public enum ApplicationStateEvent
    {
        ApplicationPaused,
        ApplicationResumed,
        ApplicationQuit
    }
}
