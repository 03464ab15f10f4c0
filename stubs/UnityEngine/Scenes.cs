// Stand-in for the Unity engine's scene manager: scenes are registered by build index by the host,
// which builds each in code; a load takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Queue<KeyValuePair<int, LoadSceneMode>> pending = new Queue<KeyValuePair<int, LoadSceneMode>>();

        // The host's part: how the scene of this build index is made.
        public static void Register(int buildIndex, Action build) { builders[buildIndex] = build; }

        public static int sceneCount => Engine.scenes.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.active == null ? -1 : Engine.active.buildIndex };

        public static void SetActiveScene(Scene scene) { Engine.active = Engine.scenes.Find(s => s.buildIndex == scene.buildIndex) ?? Engine.active; }

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene { buildIndex = buildIndex };

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { pending.Enqueue(new KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode)); }

        internal static void reset() { pending.Clear(); }

        internal static void applyLoad()
        {
            while (pending.Count > 0)
            {
                KeyValuePair<int, LoadSceneMode> load = pending.Dequeue();
                if (load.Value == LoadSceneMode.Single)
                    foreach (Engine.SceneRecord s in Engine.scenes.ToArray()) Engine.unload(s);
                Engine.SceneRecord record = new Engine.SceneRecord { buildIndex = load.Key };
                if (load.Value == LoadSceneMode.Single || Engine.active == null) Engine.active = record;
                Engine.load(record, builders[load.Key]);
            }
        }
    }
}
