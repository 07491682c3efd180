// Stand-in for DOTween's Tween, Tweener and Sequence: a tween renders its eased value at a position in time and fires its callbacks.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;

        internal object target;
        internal float delay;
        internal Ease ease;
        internal float overshoot = 1.70158f;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal TweenCallback onUpdate;
        internal bool isSequenced;

        private bool active = true;
        private bool completed;
        private float position;

        internal Tween(Ease defaultEase)
        {
            ease = defaultEase;
            DOTween.Add(this);
        }

        internal abstract float Duration { get; }

        public bool IsComplete()
        {
            return completed;
        }

        /// <summary>Jumps to the end, firing OnUpdate and OnComplete, then kills the tween unless it is nested.</summary>
        public void Complete()
        {
            GoTo(delay + Duration);
        }

        /// <summary>
        /// Takes no complete flag, unlike DOTween's Kill(bool complete = false), which can first
        /// send the tween to its end.
        /// </summary>
        public void Kill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            DOTween.Remove(this);
            OnKilled();
            onKill?.Invoke();
        }

        internal void Advance(float deltaTime)
        {
            GoTo(position + deltaTime * timeScale);
        }

        /// <summary>Renders the tween at a position on its own timeline (delay included), clamped to its end.</summary>
        internal void GoTo(float to)
        {
            if (!active || completed)
            {
                return;
            }
            if (target is UnityEngine.Object unityObject && unityObject == null)
            {
                Kill();
                return;
            }
            position = Math.Min(to, delay + Duration);
            if (position < delay)
            {
                return;
            }
            float time = position - delay;
            Render(Duration > 0f ? EaseFunctions.Evaluate(ease, time / Duration, overshoot) * Duration : 0f);
            onUpdate?.Invoke();
            if (position >= delay + Duration)
            {
                completed = true;
                onComplete?.Invoke();
                if (!isSequenced)
                {
                    Kill();
                }
            }
        }

        internal abstract void Render(float time);

        internal virtual void OnKilled()
        {
        }
    }

    /// <summary>A tween of one value; it reads its start value when it first renders (after its delay).</summary>
    public sealed class Tweener : Tween
    {
        private readonly float duration;
        private readonly Func<Action<float>> startup;
        private Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup) : base(Ease.OutQuad)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override void Render(float time)
        {
            if (apply == null)
            {
                apply = startup();
            }
            apply(duration > 0f ? time / duration : 1f);
        }
    }

    /// <summary>A timeline of nested tweens; a nested tween's delay moves its place on the timeline, as in DOTween.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> nested = new List<KeyValuePair<float, Tween>>();
        private float duration;
        private float lastInsertTime;

        internal Sequence() : base(Ease.Linear)
        {
        }

        internal override float Duration
        {
            get { return duration; }
        }

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(lastInsertTime, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            tween.isSequenced = true;
            lastInsertTime = atPosition + tween.delay;
            tween.delay = 0f;
            nested.Add(new KeyValuePair<float, Tween>(lastInsertTime, tween));
            duration = Math.Max(duration, lastInsertTime + tween.Duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Render(float time)
        {
            foreach (KeyValuePair<float, Tween> item in nested.OrderBy(n => n.Key).ToArray())
            {
                if (time >= item.Key)
                {
                    item.Value.GoTo(time - item.Key);
                }
            }
        }

        internal override void OnKilled()
        {
            foreach (KeyValuePair<float, Tween> item in nested)
            {
                item.Value.Kill();
            }
        }
    }
}
