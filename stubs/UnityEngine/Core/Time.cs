// Stand-in for UnityEngine.Time: the clock the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>
        /// In this stub it is advanced by the frame delta, unlike Unity, where it follows real
        /// elapsed time even within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            unscaledTime += delta;
            realtimeSinceStartup += delta;
            time += deltaTime;
        }
    }
}
