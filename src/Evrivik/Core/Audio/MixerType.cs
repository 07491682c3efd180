/*
 * Audio mixer types, with a Master entry alongside the separate channels.
 */
namespace Evrivik.Core.Audio
{
    public enum MixerType
    {
        Ambient,
        Music,
        SFX,
        SFX3d,
        Master
    }
}
