// Stand-in for UnityEngine.SceneManagement: scenes from the runner's registry, loaded and unloaded over frames.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal class SceneData
    {
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Core.objects.FindAll(go => go.transform.parent == null && go.sceneData == d).ToArray();
        }
    }

    public static class SceneManager
    {
        internal static Dictionary<string, (int index, Action build)> registry = new Dictionary<string, (int, Action)>();
        internal static List<SceneData> loaded = new List<SceneData> { Core.activeScene };
        static List<SceneOp> ops = new List<SceneOp>();
        static List<SceneOp> pending = new List<SceneOp>();

        class SceneOp : AsyncOperation
        {
            public string name;
            public LoadSceneMode mode;
            public SceneData unload;
        }

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetActiveScene() => new Scene(Core.activeScene);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !loaded.Contains(scene.data)) return false;
            Core.activeScene = scene.data;
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene(loaded.Find(s => s.name == name));

        static string NameOf(int index)
        {
            foreach (var e in registry) if (e.Value.index == index) return e.Key;
            // An index with no registry entry gets a generated name here, rather than the error
            // Unity gives.
            return "Scene" + index;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneOp { name = sceneName, mode = mode };
            if (Core.inFrame) pending.Add(op);
            else Load(op);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneOp { name = sceneName, mode = mode };
            ops.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Returns null only when the scene is not loaded; unlike Unity, which refuses to
            // unload the last loaded scene, this stub queues that unload too.
            if (!scene.isLoaded) return null;
            // As in Unity, a scene being unloaded no longer counts as loaded; its objects live until the unload runs.
            scene.data.loaded = false;
            var op = new SceneOp { unload = scene.data, progress = 0.9f };
            ops.Add(op);
            return op;
        }

        internal static void Process()
        {
            foreach (var op in pending.ToArray()) { pending.Remove(op); Load(op); }
            if (ops.Count == 0) return;
            var head = ops[0];
            // Progress grows by a fixed 0.3 per call, so a load takes a set number of frames
            // rather than following real loading work as in Unity.
            if (head.progress < 0.9f) head.progress = Math.Min(0.9f, head.progress + 0.3f);
            else if (head.unload != null || head.allowSceneActivation)
            {
                ops.RemoveAt(0);
                if (head.unload == null) Load(head);
                else
                {
                    Unload(head.unload);
                    head.progress = 1;
                    head.isDone = true;
                }
            }
        }

        static void Load(SceneOp op)
        {
            if (op.mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToArray()) Unload(s);
            // A name missing from the registry still gives a loaded scene with build index -1,
            // where Unity logs an error and loads nothing.
            var data = new SceneData { name = op.name, buildIndex = registry.TryGetValue(op.name, out var r) ? r.index : -1 };
            loaded.Add(data);
            if (op.mode == LoadSceneMode.Single || Core.activeScene == null || !Core.activeScene.loaded) Core.activeScene = data;
            data.loaded = true;
            UnityStandIn.Runner.Build(r.build, data);
            op.progress = 1;
            op.isDone = true;
        }

        static void Unload(SceneData data)
        {
            foreach (var go in new Scene(data).GetRootGameObjects()) Core.DestroyNow(go);
            data.loaded = false;
            loaded.Remove(data);
            if (Core.activeScene == data) Core.activeScene = loaded.Count > 0 ? loaded[0] : null;
        }

        internal static void Reset()
        {
            registry.Clear();
            loaded.Clear();
            ops.Clear();
            pending.Clear();
            Core.dontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            Core.activeScene = new SceneData { name = "", buildIndex = -1, loaded = true };
            loaded.Add(Core.activeScene);
        }
    }
}
