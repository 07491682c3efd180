using PlayFab.ClientModels;

namespace Evrivik.Core.Social.Playfab
{
    /// <summary>
    /// The player's inventory, virtual currencies and user data as the login answered them.
    /// </summary>
    public class PlayfabInitialValues
    {
        public PlayfabInitialValues(LoginResult result)
        {
        }
    }
}
