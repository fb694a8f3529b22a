// Stand-in for UnityEngine.SceneManagement: a scene is loaded by clearing what is not kept and calling the builder the
// host registered for its name (in build order); the load happens at the end of the frame, as the engine does it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static string pending;
        static AsyncOperation pendingOperation;

        // A builder for scenes that have none of their own (the host's level scenes), given the scene's name.
        public static Action<string> FallbackBuilder;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(string name, Action build)
        {
            scenes.RemoveAll(s => s.Key == name);
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(scenes[index].Key); }
        public static void LoadScene(string name, LoadSceneMode mode) { pending = name; pendingOperation = null; }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(scenes[index].Key); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            pending = name;
            return pendingOperation = new AsyncOperation();
        }

        // Loads a scene now (the host's first scene, tests).
        public static void LoadNow(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0 && FallbackBuilder == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            Engine.ClearScene();
            active = new Scene { name = name, buildIndex = index };
            Time.LevelLoaded();
            Engine.Build(() => { if (index >= 0) scenes[index].Value(); else FallbackBuilder(name); });
            foreach (GameObject go in Engine.GameObjects().ToArray())
                Engine.Send(go, "OnLevelWasLoaded", index);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void LoadPending()
        {
            if (pending == null || (pendingOperation != null && !pendingOperation.allowSceneActivation)) return;
            string name = pending;
            AsyncOperation op = pendingOperation;
            pending = null; pendingOperation = null;
            LoadNow(name);
            if (op != null) op.isDone = true;
        }

        internal static void Reset() { scenes.Clear(); FallbackBuilder = null; active = new Scene { name = "", buildIndex = -1 }; pending = null; pendingOperation = null; sceneLoaded = null; }
    }
}
