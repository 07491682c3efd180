// Stand-in for DOTween's ShortcutExtensions and TweenSettingsExtensions (the members the game calls).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease, float overshoot) where T : Tween
        {
            tween.ease = ease;
            tween.overshoot = overshoot;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onKill = action;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onUpdate = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return e => target.localScale = Vector3.LerpUnclamped(from, endValue, e);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return e => target.localPosition = Vector3.LerpUnclamped(from, endValue, e);
            });
        }

        /// <summary>Fast takes the shortest way to the end angles; the AxisAdd modes rotate by endValue around local or world axes.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                Vector3 fromEuler = target.localEulerAngles;
                Vector3 change = endValue - fromEuler;
                if (mode == RotateMode.Fast)
                {
                    change = new Vector3(Mathf.DeltaAngle(fromEuler.x, endValue.x), Mathf.DeltaAngle(fromEuler.y, endValue.y), Mathf.DeltaAngle(fromEuler.z, endValue.z));
                }
                switch (mode)
                {
                    case RotateMode.LocalAxisAdd:
                        return e => target.localRotation = from * Quaternion.Euler(endValue * e);
                    case RotateMode.WorldAxisAdd:
                        return e => target.localRotation = Quaternion.Euler(endValue * e) * from;
                    default:
                        return e => target.localRotation = Quaternion.Euler(fromEuler + change * e);
                }
            });
        }

        /// <summary>Kills the playing (not nested) tweens made on this target, firing their OnKill.</summary>
        public static void DOKill(this Component target)
        {
            // This stub returns nothing and has no complete option. DOTween's DOKill returns the
            // number of tweens it killed and can complete them first.
            DOTween.KillTarget(target);
        }
    }
}
