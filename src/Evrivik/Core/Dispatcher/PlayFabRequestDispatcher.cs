/*
 * Request dispatcher set to no minimum delay between requests or between updates, whose update
 * hook returns true for every request pair.
 */
namespace Evrivik.Core.Dispatcher
{
    public class PlayFabRequestDispatcher : BaseRequestDispatcher
    {
        protected override float MinSecondsBetweenRequests
        {
            get { return 0f; }
        }

        protected override float MinSecondsBetweenUpdates
        {
            get { return 0f; }
        }

        protected override bool UpdateRequest(BaseRequestContainer oldRequest, BaseRequestContainer newRequest)
        {
            return true;
        }
    }
}
