/*
 * Bundles a card uid and an amount into one value-type parameter.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    internal struct AcquireCardParam
    {
        public int cardUid;
        public int amount;

        public AcquireCardParam(int cardID, int amount)
        {
            this.cardUid = cardID;
            this.amount = amount;
        }
    }
}
