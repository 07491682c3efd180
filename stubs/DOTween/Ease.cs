// Stand-in for DOTween's Ease and RotateMode enums (DOTween's numeric values) and its ease equations (Robert Penner's).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this enum ends at InOutBounce: it has no Flash, InFlash, OutFlash or
    /// InOutFlash members and no internal members.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    /// <summary>
    /// DOTween's ease equations on a normalized time. The overshoot is the Back overshoot and the Elastic amplitude;
    /// Elastic uses DOTween's default period. Flash eases, Unset and the internal values fall back to Linear.
    /// </summary>
    internal static class EaseFunctions
    {
        public static float Evaluate(Ease ease, float t, float overshoot)
        {
            t = Math.Max(0f, Math.Min(1f, t));
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f)
                    {
                        return t;
                    }
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
                case Ease.InElastic: return t == 0f || t == 1f ? t : -Elastic(t - 1, overshoot, 0.3f, 10);
                case Ease.OutElastic: return t == 0f || t == 1f ? t : Elastic(t, overshoot, 0.3f, -10) + 1f;
                case Ease.InOutElastic:
                    if (t == 0f || t == 1f)
                    {
                        return t;
                    }
                    return t < 0.5f ? -0.5f * Elastic(2 * t - 1, overshoot, 0.45f, 10) : 0.5f * Elastic(2 * t - 1, overshoot, 0.45f, -10) + 1f;
                case Ease.InBack: return t * t * ((overshoot + 1) * t - overshoot);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((overshoot + 1) * (t - 1) + overshoot) + 1f;
                case Ease.InOutBack:
                    float s = overshoot * 1.525f;
                    return t < 0.5f ? 0.5f * (2 * t) * (2 * t) * ((s + 1) * 2 * t - s) : 0.5f * ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2);
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2 * t)) : 0.5f * OutBounce(2 * t - 1) + 0.5f;
                default: return t;
            }
        }

        private static float In(float t, int power)
        {
            return (float)Math.Pow(t, power);
        }

        private static float Out(float t, int power)
        {
            return 1f - (float)Math.Pow(1 - t, power);
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f ? (float)(Math.Pow(2, power - 1) * Math.Pow(t, power)) : 1f - (float)Math.Pow(2 - 2 * t, power) / 2f;
        }

        /// <summary>The decaying sine of the elastic eases at time u (0 at the swing's end), with amplitude and period.</summary>
        private static float Elastic(float u, float amplitude, float period, int exponent)
        {
            float s = amplitude < 1f ? period / 4f : period / (2f * (float)Math.PI) * (float)Math.Asin(1f / amplitude);
            amplitude = Math.Max(amplitude, 1f);
            return amplitude * (float)Math.Pow(2, exponent * u) * (float)Math.Sin((u - s) * (2 * Math.PI) / period);
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
