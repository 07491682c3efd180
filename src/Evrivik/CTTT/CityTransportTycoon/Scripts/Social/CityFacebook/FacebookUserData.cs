using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social.CityFacebook
{
    public partial class FacebookUser
    {
        /// <summary>
        /// Reads the graph answer to "me?fields=id,name".
        /// </summary>
        private void InitializeData(Variant data)
        {
            Id = data["id"];
            Name = data["name"];
        }
    }
}
