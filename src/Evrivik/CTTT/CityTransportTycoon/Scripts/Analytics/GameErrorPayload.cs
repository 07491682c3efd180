/*
 * Pairs a numeric error code with a text giving the error's details.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	public struct GameErrorPayload
	{
		public int errorCode;
		public string errorDetails;
	}
}
