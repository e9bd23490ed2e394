// Stand-in for Unity's Time (the engine is not here): frame time advanced by Engine.Frame; scaled time is
// kept in double so that waits of the same length as tweens end on the same frame.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        internal static double timeD;

        public static float time
        {
            get { return (float)timeD; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            timeD += deltaTime;
        }

        internal static void Reset()
        {
            timeD = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            scale = 1f;
        }
    }
}
