// Part of the plain stand-in for the Unity engine's API (Unity is not here): the frame clock.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Counts only the dt given to each frame, not the real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0;
        }
    }
}
