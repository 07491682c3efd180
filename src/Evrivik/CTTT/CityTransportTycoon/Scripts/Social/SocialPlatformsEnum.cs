/*
 * Social platforms; None is last, so the default value 0 is Facebook, not None.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Social
{
	public enum SocialPlatformsEnum
	{
		Facebook,
		GooglePlay,
		GameCenter,
		None
	}
}
