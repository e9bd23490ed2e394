// Stand-in for Unity's SceneManager (the engine is not here): the host registers each scene as code that
// builds it; LoadScene destroys the roots not kept with DontDestroyOnLoad, then builds the scene (at the end
// of the frame when called during one, at once otherwise).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> byIndex = new Dictionary<int, Action>();
        static readonly Dictionary<string, Action> byName = new Dictionary<string, Action>();
        static Action pending;

        public static void Register(int buildIndex, string name, Action build)
        {
            byIndex[buildIndex] = build;
            byName[name] = build;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(byIndex.TryGetValue(sceneBuildIndex, out Action build) ? build : null, sceneBuildIndex.ToString());
        }

        public static void LoadScene(string sceneName)
        {
            Load(byName.TryGetValue(sceneName, out Action build) ? build : null, sceneName);
        }

        static void Load(Action build, string which)
        {
            if (build == null)
            {
                Debug.LogError("Scene '" + which + "' couldn't be loaded: it is not registered");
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
