
/*
 * Pairs an InputModeId with an untyped payload. The constructor just copies both arguments into
 * the fields.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public struct InputModeIdWithData
    {
        public InputModeId modeId;
        public object data;

        public InputModeIdWithData(InputModeId s, object d)
        {
            this.modeId = s;
            this.data = d;
        }
    }
}
