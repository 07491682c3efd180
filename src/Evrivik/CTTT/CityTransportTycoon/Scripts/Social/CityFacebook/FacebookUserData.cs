/*
 * Fills a FacebookUser's Id and Name from the "id" and "name" fields of a TinyJSON Variant.
 */
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social.CityFacebook
{
    public partial class FacebookUser
    {
        private void InitializeData(Variant data)
        {
            Id = data["id"];
            Name = data["name"];
        }
    }
}
