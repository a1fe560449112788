// Stand-in for Unity's player loop: the frame driver of a headless run (frames of fixed game time, no real sleeping),
// the scene set-ups registered by build index, Start/Update/LateUpdate, coroutines, Invoke and the destroy queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Headless
    {
        internal class Invocation
        {
            public readonly string method;
            public float due;
            public readonly float repeat;
            public Invocation(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
        }

        class SceneSetUp
        {
            public int index;
            public string name;
            public Action setUp;
        }

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<SceneSetUp> scenes = new List<SceneSetUp>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static SceneSetUp pendingScene;

        /// <summary>The game time of one frame, before Time.timeScale.</summary>
        public static float frameTime = 1f / 30f;
        public static bool quitRequested { get; internal set; }
        internal static SceneManagement.Scene activeScene;

        public static void RegisterScene(int buildIndex, string name, Action setUp)
        {
            scenes.RemoveAll(s => s.index == buildIndex);
            scenes.Add(new SceneSetUp { index = buildIndex, name = name, setUp = setUp });
        }

        /// <summary>Destroys every object and clears the clock, the input and the quit request; the registered scenes stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray()) DestroyNow(go);
            gameObjects.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            pendingScene = null;
            quitRequested = false;
            activeScene = new SceneManagement.Scene(-1, "");
            Time.Reset();
            Input.Reset();
        }

        internal static void LoadScene(int index, string name)
        {
            pendingScene = scenes.FirstOrDefault(s => name == null ? s.index == index : s.name == name);
            if (pendingScene == null) throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
        }

        static void SwitchScene()
        {
            SceneSetUp scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            }
            activeScene = new SceneManagement.Scene(scene.index, scene.name);
            Time.timeSinceLevelLoad = 0f;
            scene.setUp();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++) RunFrame();
        }

        /// <summary>
        /// Only Start, Update, LateUpdate, coroutines and Invoke run here; FixedUpdate, physics and
        /// OnGUI are never called, unlike in Unity's player loop.
        /// </summary>
        public static void RunFrame()
        {
            if (pendingScene != null) SwitchScene();
            Time.Advance(frameTime);
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Message(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Message(b, "Update");
            foreach (MonoBehaviour b in Live())
            {
                foreach (Coroutine c in b.coroutines.ToArray()) if (!c.atEndOfFrame) c.Resume();
                RunInvocations(b);
            }
            foreach (MonoBehaviour b in Live()) if (b.started && b.isActiveAndEnabled) Message(b, "LateUpdate");
            foreach (MonoBehaviour b in Live())
            {
                foreach (Coroutine c in b.coroutines.ToArray()) if (c.atEndOfFrame) c.Resume();
            }
            for (int i = toDestroy.Count - 1; i >= 0; i--)
            {
                if (toDestroy[i].Value <= Time.time)
                {
                    Object o = toDestroy[i].Key;
                    toDestroy.RemoveAt(i);
                    DestroyNow(o);
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);
            Input.EndFrame();
        }

        static MonoBehaviour[] Live() { return behaviours.Where(b => !b.destroyed).ToArray(); }

        static void RunInvocations(MonoBehaviour b)
        {
            foreach (Invocation inv in b.invocations.ToArray())
            {
                if (inv.due > Time.time || b.destroyed) continue;
                if (inv.repeat < 0f) b.invocations.Remove(inv); else inv.due += Mathf.Max(inv.repeat, 0.0001f);
                if (b.isActiveAndEnabled || inv.repeat < 0f) Message(b, inv.method);
            }
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        internal static void Track(MonoBehaviour b)
        {
            if (!behaviours.Contains(b)) behaviours.Add(b);
        }

        internal static List<MonoBehaviour> Tracked() { return behaviours; }

        internal static IEnumerable<GameObject> AllGameObjects() { return gameObjects.Where(g => !g.destroyed).ToArray(); }

        internal static void QueueDestroy(Object obj, float delay)
        {
            // Only a GameObject or Component waits in the queue until a frame's end; any other
            // Object, such as a ScriptableObject, counts as destroyed the moment Destroy is
            // called, whereas Unity delays every Destroy until after the current Update loop.
            if (obj is GameObject || obj is Component) toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            else obj.destroyed = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) go.SleepTree();
                DestroyTree(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                c.Sleep();
                if (c.awoken) Message(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !(c is Transform)) Message(c, "OnDestroy");
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            }
            methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a script message (Awake, Start, Update ...) if the component's class has it; an exception is logged, as Unity does.</summary>
        internal static void Message(Component c, string name)
        {
            if (c.destroyed && name != "OnDestroy") return;
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object result = m.Invoke(c, null);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
