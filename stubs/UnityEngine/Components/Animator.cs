// Stand-in for UnityEngine.Animator: it holds the state played; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, int> _layerStates = new Dictionary<int, int>();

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

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Only stores the hash, with negative layers stored as 0. Unity would play the state.
            _layerStates[layer < 0 ? 0 : layer] = stateNameHash;
        }
    }
}
