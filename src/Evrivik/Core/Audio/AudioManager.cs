/*
 * Exposes audio as a lazily created, scene-persistent MonoBehaviour singleton that forwards its
 * audio calls to one AudioHandler. Instance creates the GameObject on first access, but the
 * handler exists only after Initialize is called. Until then play and set calls do nothing, the
 * volume getter returns 0 and the mute getters return true. OnDestroy disposes the handler and
 * every added AudioHandlerComponent.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrivik.Core.Debugging;

namespace Evrivik.Core.Audio
{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager instance = null;
        public static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    AudioManager.InstantiateManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Overwrites the static reference unconditionally; Instance calls this only when the
        /// reference is null.
        /// </summary>
        public static void InstantiateManager()
        {
            GameObject gameObject = new GameObject("AudioManager");

            instance = gameObject.AddComponent<AudioManager>();
            // Keeps the manager, and the pooled audio objects parented under its transform, alive
            // across scene loads.
            DontDestroyOnLoad(instance.gameObject);
        }

        // Use this for initialization
        public void Initialize()
        {
            // Order matters: if settings were not loaded before handler Initialize, the field
            // defaults (-10 for ambience and music, 0 otherwise) would be applied and saved over
            // the stored preferences.
            audioHandler = new AudioHandler(this.transform);
            audioHandler.LoadSettingsFromPlayerPrefs();
            audioHandler.Initialize();
        }

        /// <summary>
        /// The static reference is cleared at once, so the next Instance access builds a new
        /// manager; Unity then calls OnDestroy on the old one, which disposes its handler.
        /// </summary>
        public static void DestroyManagerInstance()
        {
            if (AudioManager.instance != null)
            {
                Destroy(AudioManager.instance.gameObject);
                AudioManager.instance = null;
            }
        }

        public bool IsMusicMuted
        {
            // Reports muted when no handler exists yet.
            get { return this.audioHandler != null ? this.audioHandler.GetMuteValueForType(MixerType.Music) : true; }
            set
            {
                if (this.audioHandler != null)
                {
                    this.audioHandler.MuteMixerForAudioType(MixerType.Music, value);
                }
            }
        }

        public bool IsSfxMuted
        {
            get { return this.audioHandler != null ? this.audioHandler.GetMuteValueForType(MixerType.SFX) : true; }
            set
            {
                if (this.audioHandler != null)
                {
                    this.audioHandler.MuteMixerForAudioType(MixerType.SFX, value);
                }
            }
        }

        /// <summary>
        /// All non-3D plays follow the one-active-object-per-clip-name rule in AudioHandler; this
        /// one lets the caller choose looping.
        /// </summary>
        public void PlayUniqueSound(AudioClip clip, bool oneShot)
        {
            this.PlayAudioClip(clip, oneShot, MixerType.SFX);
        }

        public void Play3dSound(AudioClip clip, Vector3 worldPosition)
        {
            // Always a one-shot on the SFX3d group, with volume 1 and maxDistance 500.
            this.Play3DAudioClip(clip, true, MixerType.SFX3d, worldPosition);
        }

        public void PlaySFXSound(AudioClip clip)
        {
            this.PlayAudioClip(clip, true, MixerType.SFX);
        }

        public void PlaySFXLoop(AudioClip clip)
        {
            this.PlayAudioClip(clip, false, MixerType.SFX);
        }

        public void PlayAmbience(AudioClip clip)
        {
            // Ambience and music loop; starting a clip stops one with the same name, while a
            // differently named clip on the same group plays alongside.
            this.PlayAudioClip(clip, false, MixerType.Ambient);
        }

        public void PlayMusic(AudioClip clip)
        {
            this.PlayAudioClip(clip, false, MixerType.Music);
        }

        public void StopAudioClip(AudioClip clip)
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.StopAudioClip(clip);
            }
        }

        public void SetVolume(MixerType type, float volume)
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.SetAudioTypeVolume(type, volume);
            }
        }

        public float GetVolumeValue(MixerType type)
        {
            return this.audioHandler != null ? this.audioHandler.GetVolumeLevelForAudioType(type) : 0f;
        }

        public void ToggleMute(MixerType type, bool mute)
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.MuteMixerForAudioType(type, mute);
            }
        }

        public bool GetMuteValue(MixerType type)
        {
            return this.audioHandler != null ? this.audioHandler.GetMuteValueForType(type) : true;
        }

        /// <summary>
        /// Duplicates are detected with List.Contains; Setup runs before the component is stored.
        /// </summary>
        public void AddNewComponent(AudioHandlerComponent component)
        {
            if (!this.audioHandlerComponents.Contains(component))
            {
                component.Setup();
                this.audioHandlerComponents.Add(component);
            }
        }

        public void CleanupAudioObjects()
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.CleanupAudioObjects();
            }
        }

        /// <summary>
        /// Unity calls this when the GameObject is destroyed, including through
        /// DestroyManagerInstance.
        /// </summary>
        public void OnDestroy()
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.Dispose();
            }

            for (int index = 0; index < this.audioHandlerComponents.Count; index++)
            {
                this.audioHandlerComponents[index].Dispose();
            }
            this.audioHandlerComponents.Clear();
        }

        private void PlayAudioClip(AudioClip clip, bool oneShot, MixerType type, float volume = 1f)
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.PlayAudioClip(clip, oneShot, type, volume);
            }
        }

        private void Play3DAudioClip(AudioClip clip, bool oneShot, MixerType type, Vector3 worldPosition, float volume = 1f, float maxDistance = 500f)
        {
            if (this.audioHandler != null)
            {
                this.audioHandler.Play3DAudioClip(clip, oneShot, type, worldPosition, volume, maxDistance);
            }
        }

        /// <summary>
        /// Null until Initialize; every forwarding method checks it first.
        /// </summary>
        public AudioHandler audioHandler;
        private List<AudioHandlerComponent> audioHandlerComponents = new List<AudioHandlerComponent>();

    }
}
