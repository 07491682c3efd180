// Stand-in for UnityEngine.AnimationCurve and Keyframe: curves evaluated by Hermite interpolation between keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float value;
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public int length { get { return keys.Length; } }
    }
}
