/*
 * Starts background music and world ambience the first time a particular view closes.
 */
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Audio;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Audio
{
	public class MusicAndAmbienceHandlerComponent : AudioHandlerComponent
    {
		public override void Setup()
		{
			ViewManager.Instance.onViewClosed += OnLoadingClosed;
		}

		private void OnLoadingClosed(System.IComparable viewId)
		{
			// Only a view id that casts to 1384888085 triggers this. The handler then unsubscribes
			// itself, so later closes of that view start nothing again.
			if ((int)viewId == 1384888085)
			{
				AudioManager.Instance.PlayMusic(SoundBank.LoadedSoundBank.BackgroundMusic);
				AudioManager.Instance.PlayAmbience(SoundBank.LoadedSoundBank.WorldAmbience);
				ViewManager.Instance.onViewClosed -= OnLoadingClosed;
			}
		}
	}
}
