// The engine player's loop, written for the stand-in: the objects of the running scene, the messages called on them
// by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), Invoke, coroutines,
// destruction at the end of each fixed step and of the frame, and scene loading. The host (or a test) calls Step once a
// frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static List<MonoBehaviour> deferred;
        static float fixedAccumulator;

        // Written by the stand-ins of other engine parts: one physics step after each FixedUpdate, the parts a primitive gets.
        static partial void SimulatePhysics();
        static partial void AddPrimitiveCollider(GameObject go, PrimitiveType type);
        static partial void AddPrimitiveMesh(GameObject go, PrimitiveType type);
        // The cameras' render step after LateUpdate (Render/CameraRender.cs).
        static partial void RenderCameras();
        internal static void BuildPrimitive(GameObject go, PrimitiveType type) { AddPrimitiveMesh(go, type); AddPrimitiveCollider(go, type); }

        internal static bool assetMode;
        internal static void Register(GameObject go) { objects.Add(go); }

        // Builds an asset (a prefab): its objects are not in the scene and get no messages until instantiated.
        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            bool was = assetMode;
            assetMode = true;
            try { return build(); } finally { assetMode = was; }
        }
        public static IEnumerable<GameObject> GameObjects() { return objects.Where(g => !g.destroyed).ToArray(); }
        internal static IEnumerable<GameObject> Roots() { return GameObjects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in GameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c; // a disabled behaviour on an active object is found too
            }
        }

        internal static IEnumerable<Component> InChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) yield break;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (Component c in InChildren(child.gameObject, type, includeInactive)) yield return c;
        }

        // Calls a message by name on one component, as the engine does (private methods too); returns what it returned.
        public static object Call(Component target, string message, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), message);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is System.Collections.IEnumerator e && target is MonoBehaviour mb && IsLoopMessage(message)) { mb.StartCoroutine(e); return null; }
                return result;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static bool IsLoopMessage(string m) { return m == "Start" || m.StartsWith("OnTrigger") || m.StartsWith("OnCollision"); }

        static MethodInfo Method(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }

        // Sends a message to every enabled behaviour on an active object (trigger and collision messages).
        public static void Send(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.enabled && !b.destroyed) Call(b, message, arg);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b) || c.gameObject.isAsset) return;
            behaviours.Add(b);
            if (c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (deferred != null) { deferred.Add(b); return; }
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        // Builds objects with their Awake and OnEnable held back until all of them exist, as a scene load or Instantiate does.
        public static void Build(Action build)
        {
            bool outer = deferred == null;
            if (outer) deferred = new List<MonoBehaviour>();
            try { build(); }
            finally
            {
                if (outer)
                {
                    List<MonoBehaviour> list = deferred;
                    deferred = null;
                    foreach (MonoBehaviour b in list) if (!b.destroyed && b.gameObject.activeInHierarchy && !b.awoken) Wake(b);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in InChildren(go, typeof(MonoBehaviour), true).ToArray())
            {
                var b = (MonoBehaviour)c;
                if (nowActive)
                {
                    if (b.gameObject.activeInHierarchy) Wake(b);
                }
                else if (b.enabled && b.awoken)
                {
                    foreach (Coroutine co in b.coroutines) co.done = true;
                    Call(b, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (enabled) Wake(mb);
            else if (mb.awoken) Call(mb, "OnDisable");
        }

        internal static void QueueDestroy(Object obj, float delay) { pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray()) Dispose(c, active);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Transform) { DestroyGameObject(c.gameObject); return; }
            Dispose(c, c.gameObject.activeInHierarchy);
            c.gameObject.components.Remove(c);
        }

        static void Dispose(Component c, bool active)
        {
            if (c is MonoBehaviour b)
            {
                foreach (Coroutine co in b.coroutines) co.done = true;
                if (active && b.enabled && b.awoken) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return behaviours.ToArray().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        static void Run(string message)
        {
            foreach (MonoBehaviour b in Running())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, message);
        }

        // One frame of the player loop, dt seconds of real time after the last one.
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            // Until none is left: what a Start instantiates (a factory's enemy) starts in the same pass, before any fixed step.
            for (bool pending = true; pending;)
            {
                pending = false;
                foreach (MonoBehaviour b in Running())
                    if (!b.started && b.awoken) { b.started = true; pending = true; Call(b, "Start"); }
            }
            fixedAccumulator += Time.deltaTime;
            for (int i = 0; fixedAccumulator >= Time.fixedDeltaTime && i < 5; i++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Run("FixedUpdate");
                SimulatePhysics();
                DestroyDue(); // as the engine does after each fixed step: what FixedUpdate or a collision destroyed gets no Update
            }
            if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0;
            Run("Update");
            RunInvokes();
            RunCoroutines();
            Run("LateUpdate");
            RenderCameras();
            EndFrame();
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour b in Running())
            {
                var due = b.invokes.Where(i => i.Value <= Time.time).ToList();
                foreach (var i in due) { b.invokes.Remove(i); Call(b, i.Key); }
            }
        }

        static void RunCoroutines()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed) continue;
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!c.done && c.Ready) c.Step();
                b.coroutines.RemoveAll(c => c.done);
            }
        }

        static void EndFrame()
        {
            DestroyDue();
            SceneManagement.SceneManager.LoadPending();
        }

        static void DestroyDue()
        {
            var due = pendingDestroy.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) { pendingDestroy.Remove(p); p.Key.DestroyNow(); }
        }

        // Destroys every object that is not kept across loads (a scene load).
        internal static void ClearScene()
        {
            // Every object of the scene goes, also one that an OnDisable/OnDestroy moved out of a root already cleared.
            foreach (GameObject go in GameObjects()) if (!go.destroyed && !go.transform.root.gameObject.keepOnLoad) DestroyGameObject(go);
            pendingDestroy.RemoveAll(p => p.Key.destroyed);
        }

        // Back to an empty engine: no objects, time at zero (between tests).
        public static void Reset()
        {
            foreach (GameObject go in Roots().ToArray()) DestroyGameObject(go);
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
        }
    }
}
