/*
 * Built from a PlayFab login result, which its constructor does not read.
 */
using PlayFab.ClientModels;

namespace Evrivik.Core.Social.Playfab
{
    public class PlayfabInitialValues
    {
        public PlayfabInitialValues(LoginResult result)
        {
        }
    }
}
