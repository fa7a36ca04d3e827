// Stand-in for Unity's player: the runner that steps frames, holds the scene and resource registries and resets between tests.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    /// <summary>
    /// Frames advance by a fixed FrameTime, 0.02 s unless a test changes it, and Reset reseeds
    /// Random with a fixed value, so random numbers repeat from run to run, unlike in a Unity
    /// player, which seeds them differently each launch.
    /// </summary>
    public static class Runner
    {
        public static List<string> Logs = new List<string>();
        public static bool Echo;
        public static float FrameTime = 0.02f;
        public static Action PhysicsStep;
        public static event Action OnReset;
        public static event Action AfterUpdate;

        internal static void RaiseAfterUpdate() => AfterUpdate?.Invoke();

        public static void Reset()
        {
            Core.Reset();
            SceneManager.Reset();
            Resources.registry.Clear();
            PlayerPrefs.Reset();
            Input.Reset();
            UnityEngine.Random.InitState(12345);
            Application.OpenedUrls.Clear();
            Logs.Clear();
            FrameTime = 0.02f;
            OnReset?.Invoke();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Core.Frame(FrameTime);
        }

        public static void RunSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Core.unscaledTime + maxSeconds - 1e-5;
            while (!condition())
            {
                if (Core.unscaledTime >= end) return false;
                Step();
            }
            return true;
        }

        public static void RegisterScene(string name, int buildIndex, Action build) => SceneManager.registry[name] = (buildIndex, build);
        public static void RegisterResource(string path, UnityEngine.Object asset) => Resources.registry[path] = asset;

        public static void Build(Action build) => Build(build, Core.activeScene);

        internal static void Build(Action build, SceneData scene)
        {
            var before = new HashSet<GameObject>(Core.objects);
            var outer = Core.building;
            Core.building = scene;
            Core.suspend++;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Core.suspend--;
                Core.building = outer;
            }
            foreach (var go in Core.objects.ToArray())
                if (!before.Contains(go) && go.transform.parent == null) Core.WakeTree(go);
        }

        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name) { asset = true, sceneData = null };
            return go;
        }
    }
}
