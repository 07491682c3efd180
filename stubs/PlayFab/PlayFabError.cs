// Stand-in for the PlayFab SDK's PlayFabError and PlayFabErrorCode: the error handed to every failure callback.
namespace PlayFab
{
    /// <summary>
    /// Numbered from 0 here, so int casts differ from the SDK's fixed codes.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Success,
        ServiceUnavailable,
        NotAuthenticated,
        AccountNotFound,
        InvalidParams,
        InvalidFacebookToken,
        AccountNotLinked,
        InvalidVirtualCurrency,
        InsufficientFunds,
        ItemNotFound,
        StoreNotFound,
        WrongPrice,
        NoRemainingUses,
        InvalidReceipt,
        CloudScriptNotFound
    }

    public class PlayFabError
    {
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return "PlayFab error " + HttpCode + " " + Error + ": " + ErrorMessage;
        }
    }
}
