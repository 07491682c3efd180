// Stand-in for Demigiant DOTween's entry class: creation of tweens and sequences, and their update with the engine's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    /// <summary>
    /// Holds the playing tweens and steps them by <see cref="Time.deltaTime"/> from a hidden MonoBehaviour's Update.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> playing = new List<Tween>();
        private static DOTweenComponent driver;

        /// <summary>Recycling, safe mode, logging and capacity are pool and log settings of the real library; nothing to set up here.</summary>
        public static IDOTweenInit Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            return new Initializer();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float from = getter();
                return e => setter(from + (endValue - from) * e);
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            if (driver == null)
            {
                playing.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            playing.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            playing.Remove(tween);
        }

        internal static void KillTarget(object target)
        {
            foreach (Tween tween in playing.ToArray())
            {
                if (tween.target == target)
                {
                    tween.Kill();
                }
            }
        }

        private static void Step(float deltaTime)
        {
            foreach (Tween tween in playing.ToArray())
            {
                tween.Advance(deltaTime);
            }
        }

        private sealed class Initializer : IDOTweenInit
        {
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
            {
                return this;
            }
        }

        private sealed class DOTweenComponent : MonoBehaviour
        {
            private void Update()
            {
                Step(Time.deltaTime);
            }
        }
    }
}
