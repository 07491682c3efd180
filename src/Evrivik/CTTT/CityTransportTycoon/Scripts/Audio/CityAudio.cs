/*
 * Registers the game's audio handler components with the shared AudioManager in one call.
 */
using Evrivik.Core.Audio;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	public class CityAudio
	{
		/// <summary>
		/// Each call passes seven new handler instances. The AudioEvents cases handled by the
		/// global, 3D, UI and vehicle handlers do not overlap.
		/// </summary>
		public static void Initialize()
		{
			AudioManager.Instance.AddNewComponent(new MusicAndAmbienceHandlerComponent());
			AudioManager.Instance.AddNewComponent(new GlobalAudioHandlerComponent());
			AudioManager.Instance.AddNewComponent(new Sound3dAudioHandlerComponent());
			AudioManager.Instance.AddNewComponent(new BuildingAudioHandlerComponent());
			AudioManager.Instance.AddNewComponent(new VehicleAudioHandlerComponent());
			AudioManager.Instance.AddNewComponent(new UIAudioHandlerComponent());
			AudioManager.Instance.AddNewComponent(new MissionAudioHandlerComponent());
		}
	}
}
