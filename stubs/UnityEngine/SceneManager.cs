// Stand-in for Unity's SceneManager (the engine is not here): the host registers each scene as code that
// builds it; LoadScene destroys every root object, then builds the scene (at the end of the frame when
// called during one, at once otherwise).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> byIndex = new Dictionary<int, Action>();
        static Action pending;

        public static void Register(int buildIndex, Action build)
        {
            byIndex[buildIndex] = build;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (!byIndex.TryGetValue(sceneBuildIndex, out Action build))
            {
                Debug.LogError("Scene '" + sceneBuildIndex + "' couldn't be loaded: it is not registered");
                return;
            }
            if (Engine.inFrame)
            {
                pending = build;
            }
            else
            {
                Run(build);
            }
        }

        static void Run(Action build)
        {
            Engine.UnloadScene();
            build();
        }

        internal static void RunPending()
        {
            Action build = pending;
            pending = null;
            if (build != null)
            {
                Run(build);
            }
        }

        internal static void ClearPending()
        {
            pending = null;
        }
    }
}
