/*
 * Kinds of animated sprite: coin, star and credit card.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum AnimatedSpriteType
    {
        Coin,
        Star,
        CreditCard
    }
}
