/*
 * Pairs a tutorial sequence id with a step id within it.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	public struct TutorialPayload
	{
		public string tutoSequenceID;
		public string tutoStepID;
	}
}
