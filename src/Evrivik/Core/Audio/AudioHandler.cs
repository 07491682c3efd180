/*
 * Plays AudioClips through pooled AudioObject instances routed to named AudioMixer groups, and
 * keeps per-category volume and mute state in step with the mixer and PlayerPrefs. The expected
 * order is construction, LoadSettingsFromPlayerPrefs, then Initialize, which pushes the loaded
 * volumes to the mixer and looks up the mixer groups; a clip played before Initialize gets a null
 * output group. Non-3D playback is tracked by clip name so only one object per name is active,
 * while 3D playback is tracked by each object's hash code so instances can overlap. Both play
 * paths hand StopAudio to the AudioObject as its end callback, and StopAudio, StopAudioClip and
 * DestroyPool remove entries from those tables. Muting writes -80 to the mixer parameter while
 * keeping the stored volume, so unmuting restores the earlier level.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrivik.Core.Debugging;
using Evrivik.Core.Utils;

namespace Evrivik.Core.Audio
{
    /*
     * Handler for playing, stopping and toggling mute state for AudioClips.
     */
    public class AudioHandler
    {
        /// <summary>
        /// Pool of AudioObject instances built from the prefab and parented under the given
        /// transform; DestroyPool sets it to null, and the play methods dereference it, so they
        /// rely on the pool still existing.
        /// </summary>
        private UPool.Pool<AudioObject> audioObjectPool;
        /// <summary>
        /// Non-3D objects keyed by clip name; Dictionary.Add in PlayAudioClip needs the key to be
        /// absent, which the StopAudioClip call just before it ensures.
        /// </summary>
        private Dictionary<string, AudioObject> activeUniqueAudioObjects;
        /// <summary>
        /// 3D objects keyed by the AudioObject's own GetHashCode, so replaying the same clip on
        /// another pooled object adds a separate entry instead of replacing one.
        /// </summary>
        private Dictionary<int, AudioObject> active3DAudioObjects;

        private GameObject audioObjectPrefab;
        /// <summary>
        /// Loaded from Resources; its exposed parameters "ambienceVolume", "musicVolume",
        /// "sfxVolume", "3DVolume" and "masterVolume" are addressed by name in SetFloat and
        /// GetFloat.
        /// </summary>
        private UnityEngine.Audio.AudioMixer mixer;
        /// <summary>
        /// These group references stay null until Initialize looks them up by name.
        /// </summary>
        private UnityEngine.Audio.AudioMixerGroup masterMixerGroup;
        private UnityEngine.Audio.AudioMixerGroup ambienceMixerGroup;
        private UnityEngine.Audio.AudioMixerGroup musicMixerGroup;
        private UnityEngine.Audio.AudioMixerGroup sfxMixerGroup;
        private UnityEngine.Audio.AudioMixerGroup sfx3dMixerGroup;

        /// <summary>
        /// Stored unmuted levels; each one reaches the mixer only while its matching mute flag is
        /// false. Ambience and music start at -10, the same fallback used when no preference is
        /// saved.
        /// </summary>
        private float sfxVolume;
        private float sfx3DVolume;
        private float masterVolume;
        private float ambienceVolume = -10f;
        private float musicVolume = -10f;

        /// <summary>
        /// While a flag is true the mixer parameter holds -80, and the stored volume field is left
        /// untouched.
        /// </summary>
        private bool masterMute;
        private bool ambienceMute;
        private bool musicMute;
        private bool sfxMute;
        private bool sfx3DMute;

        /// <summary>
        /// Non-3D clips play at this transform's position, and stopped objects are moved back to
        /// it.
        /// </summary>
        private Transform parent;

        public AudioHandler(Transform parent)
        {
            // load references
            this.audioObjectPrefab = Resources.Load<GameObject>("Audio/AudioObject");
            // Both assets must exist at these paths under a Resources folder.
            this.mixer = Resources.Load<UnityEngine.Audio.AudioMixer>("Audio/SoundMixer");

            // create AudioObject pool
            this.audioObjectPool = new UPool.Pool<AudioObject>(10, this.audioObjectPrefab, parent, true);
            this.activeUniqueAudioObjects = new Dictionary<string, AudioObject>();
            this.active3DAudioObjects = new Dictionary<int, AudioObject>();

            // parent for all audio objects
            this.parent = parent;
        }

        /// <summary>
        /// After this the mixer reference is null, so volume and mute calls on this handler can no
        /// longer reach the mixer.
        /// </summary>
        public void Dispose()
        {
            this.audioObjectPrefab = null;
            this.mixer = null;
            this.ambienceMixerGroup = null;
            this.musicMixerGroup = null;
            this.sfxMixerGroup = null;
            this.sfx3dMixerGroup = null;

            this.DestroyPool();
        }

        /// <summary>
        /// Reads saved values into fields only; nothing reaches the mixer until Initialize or a
        /// setter runs. The keys match the ones the setters write, and missing keys give -10 for
        /// ambience and music and 0 for the rest.
        /// </summary>
        public void LoadSettingsFromPlayerPrefs()
        {
            this.ambienceVolume = PlayerPrefs.GetFloat("ambienceVolume", -10f);
            this.musicVolume = PlayerPrefs.GetFloat("musicVolume", -10f);
            this.sfxVolume = PlayerPrefs.GetFloat("sfxVolume", 0f);
            this.sfx3DVolume = PlayerPrefs.GetFloat("3DVolume", 0f);
            this.masterVolume = PlayerPrefs.GetFloat("masterVolume", 0f);

            this.ambienceMute = PlayerPrefsX.GetBool("ambienceMute", false);
            this.musicMute = PlayerPrefsX.GetBool("musicMute", false);
            this.sfxMute = PlayerPrefsX.GetBool("sfxMute", false);
            this.sfx3DMute = PlayerPrefsX.GetBool("3DMute", false);
            this.masterMute = PlayerPrefsX.GetBool("masterMute", false);
        }

        public void Initialize()
        {
            // Routing each stored volume through SetAudioTypeVolume applies the mute override and
            // also writes the value back to PlayerPrefs. Example: musicMute true and musicVolume
            // -10 puts -80 on "musicVolume" in the mixer while the saved preference stays -10.
            this.SetAudioTypeVolume(MixerType.Ambient, this.ambienceVolume);
            this.SetAudioTypeVolume(MixerType.Music, this.musicVolume);
            this.SetAudioTypeVolume(MixerType.SFX, this.sfxVolume);
            this.SetAudioTypeVolume(MixerType.SFX3d, this.sfx3DVolume);
            this.SetAudioTypeVolume(MixerType.Master, this.masterVolume);

            // Names must match a group's name exactly; otherwise GetMixerGroupByName logs an error
            // and the field stays null.
            this.ambienceMixerGroup = this.GetMixerGroupByName("Ambience");
            this.musicMixerGroup = this.GetMixerGroupByName("Music");
            this.sfxMixerGroup = this.GetMixerGroupByName("Sfx");
            this.sfx3dMixerGroup = this.GetMixerGroupByName("3D");
            this.masterMixerGroup = this.GetMixerGroupByName("Master");
        }

        /// <summary>
        /// Uniqueness is by clip.name, so two different clips that share a name also replace each
        /// other. A pooled object is acquired first, then any object already holding this name is
        /// stopped and recycled, so the new object always gets the table slot.
        /// </summary>
        public void PlayAudioClip(AudioClip clip, bool oneShot, MixerType type, float volume = 1f)
        {
            AudioObject audioObject = this.audioObjectPool.Acquire();

            //only allow one instance of the clip to be active at a time (music/ambience). Kill old clip if it's in progress
            if (this.activeUniqueAudioObjects.ContainsKey(clip.name))
            {
                // Without this, the Add below would throw because the key is already present.
                this.StopAudioClip(clip);
            }

            this.SetupAudioObject(ref audioObject, clip, oneShot, type, this.parent.position, volume, 1f);
            // StopAudio becomes the end callback; AudioObject only fires it for one-shots, so
            // looping clips stay registered until stopped explicitly.
            audioObject.Play(oneShot, StopAudio);
            this.activeUniqueAudioObjects.Add(clip.name, audioObject);
        }

        /// <summary>
        /// Each call takes its own pooled object, so one clip can play at several positions at
        /// once; the default maxDistance of 500 makes the source fully spatial unless it equals the
        /// source's minDistance.
        /// </summary>
        public void Play3DAudioClip(AudioClip clip, bool oneShot, MixerType type, Vector3 worldPosition, float volume = 1f, float maxDistance = 500f)
        {
            AudioObject audioObject = this.audioObjectPool.Acquire();

            this.SetupAudioObject(ref audioObject, clip, oneShot, type, worldPosition, volume, maxDistance);
            audioObject.Play(oneShot, StopAudio);
            this.active3DAudioObjects.Add(audioObject.GetHashCode(), audioObject);
        }

        /// <summary>
        /// Serves as the end callback and as a general stop. The non-3D table is checked by clip
        /// name first, then the 3D table by hash code; a match has its entry removed, is stopped,
        /// returned to the pool and moved back to the parent, and a miss only logs an error.
        /// </summary>
        public void StopAudio(AudioObject audioObject)
        {
            if (this.activeUniqueAudioObjects.ContainsKey(audioObject.source.clip.name))
            {
                audioObject = this.activeUniqueAudioObjects[audioObject.source.clip.name];
                // Removal must come before Stop, because Stop sets source.clip to null and the
                // name could no longer be read.
                this.activeUniqueAudioObjects.Remove(audioObject.source.clip.name);

                audioObject.Stop();
                audioObject.Recycle();

                // Leaves the idle object at the parent's position.
                audioObject.transform.position = this.parent.position;
            }
            else if (this.active3DAudioObjects.ContainsKey(audioObject.GetHashCode()))
            {
                this.active3DAudioObjects.Remove(audioObject.GetHashCode());

                audioObject.Stop();
                audioObject.Recycle();

                audioObject.transform.position = this.parent.position;
            }
            else
            {
                DebugTools.LogError("ERROR! Could not find audioObject with clip: " + audioObject.source.clip.name + " in active audioObjects!");
            }
        }

        /// <summary>
        /// Only the non-3D table is searched, so 3D instances of the clip keep playing. Removing
        /// after Stop works here because the key comes from the clip argument, not from the source.
        /// </summary>
        public void StopAudioClip(AudioClip clip)
        {
            AudioObject audioObject = null;
            if (this.activeUniqueAudioObjects.TryGetValue(clip.name, out audioObject))
            {
                audioObject.Stop();
                audioObject.Recycle();
                audioObject.transform.position = this.parent.position;
                this.activeUniqueAudioObjects.Remove(clip.name);
            }

            // NOTE: if not found, it has expired and returned to the pool already...
        }

        /// <summary>
        /// Destroys the pool and forgets every tracked object; the play methods need the pool, so
        /// they are not usable afterwards.
        /// </summary>
        public void CleanupAudioObjects()
        {
            this.DestroyPool();
        }

        /// <summary>
        /// Stores the level, writes it to the mixer unless that type is muted, and sets it in
        /// PlayerPrefs without calling Save. Example: with SFX muted, setting SFX to -5 leaves the
        /// mixer at -80 but stores -5, which MuteMixerForAudioType(SFX, false) applies later.
        /// Unknown types are ignored.
        /// </summary>
        public void SetAudioTypeVolume(MixerType audioType, float volume)
        {
            switch (audioType)
            {
                case MixerType.Ambient:
                    this.ambienceVolume = volume;
                    this.mixer.SetFloat("ambienceVolume", this.ambienceMute ? -80f : this.ambienceVolume);
                    PlayerPrefs.SetFloat("ambienceVolume", this.ambienceVolume);
                    break;
                case MixerType.Music:
                    this.musicVolume = volume;
                    this.mixer.SetFloat("musicVolume", this.musicMute ? -80f : this.musicVolume);
                    PlayerPrefs.SetFloat("musicVolume", this.musicVolume);
                    break;
                case MixerType.SFX:
                    this.sfxVolume = volume;
                    this.mixer.SetFloat("sfxVolume", this.sfxMute ? -80f : this.sfxVolume);
                    PlayerPrefs.SetFloat("sfxVolume", this.sfxVolume);
                    break;
                case MixerType.SFX3d:
                    this.sfx3DVolume = volume;
                    this.mixer.SetFloat("3DVolume", this.sfx3DMute ? -80f : this.sfx3DVolume);
                    PlayerPrefs.SetFloat("3DVolume", this.sfx3DVolume);
                    break;
                case MixerType.Master:
                    this.masterVolume = volume;
                    this.mixer.SetFloat("masterVolume", this.masterMute ? -80f : this.masterVolume);
                    PlayerPrefs.SetFloat("masterVolume", this.masterVolume);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Reads the live mixer value, not the stored field, so a muted type reports -80; unknown
        /// types return 0.
        /// </summary>
        public float GetVolumeLevelForAudioType(MixerType audioType)
        {
            float value = 0f;
            switch (audioType)
            {
                case MixerType.Ambient: this.mixer.GetFloat("ambienceVolume", out value); break;
                case MixerType.Music: this.mixer.GetFloat("musicVolume", out value); break;
                case MixerType.SFX: this.mixer.GetFloat("sfxVolume", out value); break;
                case MixerType.SFX3d: this.mixer.GetFloat("3DVolume", out value); break;
                case MixerType.Master: this.mixer.GetFloat("masterVolume", out value); break;
                default: break;
            }

            return value;
        }

        /// <summary>
        /// The mixer is written before the flag changes, using the stored volume when unmuting.
        /// Unlike the volume setter, this calls PlayerPrefs.Save, which also persists any volume
        /// set since the last save; unknown types skip the switch but still save.
        /// </summary>
        public void MuteMixerForAudioType(MixerType type, bool mute)
        {
            switch (type)
            {
                case MixerType.Ambient:
                    this.mixer.SetFloat("ambienceVolume", mute ? -80f : this.ambienceVolume);
                    this.ambienceMute = mute;
                    PlayerPrefsX.SetBool("ambienceMute", mute);
                    break;
                case MixerType.Music:
                    this.mixer.SetFloat("musicVolume", mute ? -80f : this.musicVolume);
                    this.musicMute = mute;
                    PlayerPrefsX.SetBool("musicMute", mute);
                    break;
                case MixerType.SFX:
                    this.mixer.SetFloat("sfxVolume", mute ? -80f : this.sfxVolume);
                    this.sfxMute = mute;
                    PlayerPrefsX.SetBool("sfxMute", mute);
                    break;
                case MixerType.SFX3d:
                    this.mixer.SetFloat("3DVolume", mute ? -80f : this.sfx3DVolume);
                    this.sfx3DMute = mute;
                    PlayerPrefsX.SetBool("3DMute", mute);
                    break;
                case MixerType.Master:
                    this.mixer.SetFloat("masterVolume", mute ? -80f : this.masterVolume);
                    this.masterMute = mute;
                    PlayerPrefsX.SetBool("masterMute", mute);
                    break;
            }

            PlayerPrefs.Save();
        }

        /// <summary>
        /// Returns the group cached by Initialize, or null before Initialize; unknown types also
        /// log an error.
        /// </summary>
        private UnityEngine.Audio.AudioMixerGroup GetMixerForAudioType(MixerType type)
        {
            switch (type)
            {
                case MixerType.Ambient: return this.ambienceMixerGroup;
                case MixerType.Music: return this.musicMixerGroup;
                case MixerType.SFX: return this.sfxMixerGroup;
                case MixerType.SFX3d: return this.sfx3dMixerGroup;
                case MixerType.Master: return this.masterMixerGroup;
                default: DebugTools.LogError("Unhandled AudioType when trying to get the correct Mixer!"); return null;
            }
        }

        /// <summary>
        /// Returns the cached flag rather than reading the mixer.
        /// </summary>
        public bool GetMuteValueForType(MixerType type)
        {
            switch (type)
            {
                case MixerType.Ambient: return this.ambienceMute;
                case MixerType.Music: return this.musicMute;
                case MixerType.SFX: return this.sfxMute;
                case MixerType.SFX3d: return this.sfx3DMute;
                case MixerType.Master: return this.masterMute;
                default: DebugTools.LogError("Unhandled AudioType when trying to get MuteValue!"); return false;
            }
        }

        /// <summary>
        /// FindMatchingGroups can return several groups for one query, so only a group whose name
        /// equals the argument exactly is taken, the first in the returned order.
        /// </summary>
        private UnityEngine.Audio.AudioMixerGroup GetMixerGroupByName(string mixerGroupName)
        {
            UnityEngine.Audio.AudioMixerGroup[] groups = this.mixer.FindMatchingGroups(mixerGroupName);
            for (int index = 0; index < groups.Length; index++)
            {
                if (groups[index].name.Equals(mixerGroupName))
                {
                    return groups[index];
                }
            }

            DebugTools.LogError("Could not find MixerGroup with name " + mixerGroupName + ". Did you add it to the mixer?");
            return null;
        }

        private void SetupAudioObject(ref AudioObject audioObject, AudioClip clip, bool oneShot, MixerType type, Vector3 worldPosition, float volume, float maxDistance)
        {
            // Stops whatever the reused source was playing before it is reconfigured; loop is set
            // to the inverse of oneShot, so non-one-shot clips repeat until stopped.
            audioObject.source.Stop();

            audioObject.source.outputAudioMixerGroup = this.GetMixerForAudioType(type);
            audioObject.source.clip = clip;
            audioObject.source.volume = volume;
            audioObject.source.loop = !oneShot;
            audioObject.transform.position = worldPosition;
            audioObject.source.maxDistance = maxDistance;

            // The spatial mode depends on maxDistance compared with the source's own minDistance:
            // equal means fully 2D, otherwise fully 3D with no Doppler and linear rolloff.
            // Example: with a minDistance of 1, PlayAudioClip's maxDistance of 1 gives 2D and
            // Play3DAudioClip's 500 gives 3D.
            if (audioObject.source.maxDistance != audioObject.source.minDistance)
            {
                audioObject.source.spatialBlend = 1;
                audioObject.source.dopplerLevel = 0;
                audioObject.source.rolloffMode = AudioRolloffMode.Linear;
            }
            else
            {
                audioObject.source.spatialBlend = 0;
            }
        }

        /// <summary>
        /// The null check lets this run more than once, for example CleanupAudioObjects followed by
        /// Dispose; the tables are cleared whether or not a pool existed, and their objects are not
        /// stopped one by one here.
        /// </summary>
        private void DestroyPool()
        {
            if (this.audioObjectPool != null)
            {
                this.audioObjectPool.Destroy(true);
                this.audioObjectPool = null;
            }

            this.activeUniqueAudioObjects.Clear();
            this.active3DAudioObjects.Clear();
        }
    }
}
