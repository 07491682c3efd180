/*
 * Holds a Facebook user's profile as received in Graph API JSON and, once it is delivered, the
 * profile picture as a Sprite.
 */
using Facebook.Unity;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social.CityFacebook
{
    public partial class FacebookUser
    {
        public FacebookUser(string data)
        {
            // The raw text is kept in RawJSON, and the Variant parsed from it by TinyJSON is
            // handed to InitializeData.
            RawJSON = data;
            Variant variant = JSON.Load(RawJSON);
            InitializeData(variant);
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public string Username { get; private set; }

        public string Profile_url { get; private set; }

        public string Email { get; private set; }

        public string Picture_url { get; private set; }

        public Sprite Sprite { get; private set; }

        public string RawJSON { get; private set; }

        public void ReceiveProfilePic(IGraphResult result)
        {
            // The picture event is dispatched only when a texture arrived.
            if (result.Texture != null)
            {
                // The rect covers a fixed 120x120 area from the texture's corner, which matches
                // the size FacebookController requests, and default(Vector2) places the pivot at
                // the bottom-left.
                Sprite = Sprite.Create(result.Texture, new Rect(0f, 0f, 120f, 120f), default(Vector2));
                EventRelay.Dispatch(SocialPlatformEvents.FacebookPicReceived);
            }
        }
    }
}
