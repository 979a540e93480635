// Stand-in for Unity's scene manager: scenes are built by builders the host registers by name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> queue = new List<AsyncOperation>();
        internal static string active = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (sceneName == null || !builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            queue.Add(op);
            return op;
        }

        /// <summary>
        /// LoadScene here only queues the same asynchronous load, so it finishes after several
        /// Process calls, unlike Unity, where it completes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        // One load at a time: progress climbs to 0.9 and holds there until activation is allowed.
        internal static void Process()
        {
            if (queue.Count == 0) return;
            AsyncOperation op = queue[0];
            if (op.progress < 0.9f)
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                return;
            }
            if (!op.allowSceneActivation) return;
            queue.RemoveAt(0);
            Engine.Unload();
            active = op.sceneName;
            Engine.Build(builders[op.sceneName]);
            op.progress = 1;
            op.isDone = true;
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            queue.Clear();
            builders.Clear();
            active = "";
            sceneLoaded = null;
        }
    }
}
