namespace Evrivik.Core.Dispatcher
{
    /// <summary>
    /// Sends the queued PlayFab requests one per frame, in order.
    /// </summary>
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
