// Stand-in for UnityEngine.Animator and Animation: they hold parameters and the state played; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, int> _layerStates = new Dictionary<int, int>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public int layerCount { get { return 1; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetTrigger(string name) { _parameters[StringToHash(name)] = true; }
        public void SetTrigger(int id) { _parameters[id] = true; }
        public void ResetTrigger(string name) { _parameters[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { _parameters[id] = false; }
        public void SetBool(string name, bool value) { _parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _parameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return _parameters.TryGetValue(id, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { _parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _parameters[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return _parameters.TryGetValue(id, out object v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { _parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _parameters[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return _parameters.TryGetValue(id, out object v) && v is float f ? f : 0f; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _layerStates[layer < 0 ? 0 : layer] = stateNameHash;
        }

        public void Rebind()
        {
            _parameters.Clear();
            _layerStates.Clear();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            _layerStates.TryGetValue(layerIndex, out int hash);
            return new AnimatorStateInfo { fullPathHash = hash, shortNameHash = hash, normalizedTime = 1f, length = 0f, speed = speed };
        }
    }

    public class Animation : Behaviour
    {
        private string _playing;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool isPlaying { get { return _playing != null; } }

        public bool Play()
        {
            _playing = clip != null ? clip.name : null;
            return _playing != null;
        }

        public bool Play(string animation)
        {
            _playing = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return _playing == name;
        }

        public void Stop()
        {
            _playing = null;
        }
    }
}
