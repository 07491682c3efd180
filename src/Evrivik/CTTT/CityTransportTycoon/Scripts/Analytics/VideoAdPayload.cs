namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	public struct VideoAdPayload
	{
		public string videoAdsStartFrom;
		public string videoAdsNetwork;

		//Non empty if the video was from card opening
		public int cardpackId;

		/// <summary>
		/// A new struct holds cardpackId 0, not -1, until Clear runs.
		/// </summary>
		public void Clear()
		{
			this.videoAdsStartFrom = null;
			this.videoAdsNetwork = null;
			this.cardpackId = -1;
		}
	}
}
