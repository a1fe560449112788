// Stand-in for UnityEngine.GameObject: components, the active state of the tree, and the messages that follow it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        Transform transformValue;

        /// <summary>
        /// Any string can be set as the tag here, whereas Unity throws a UnityException when a tag
        /// is set that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transformValue = new Transform();
            transformValue.Attach(this);
            if (register) Headless.Register(this);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy); }
        }

        internal Component ReplaceTransform(Type type)
        {
            var t = (Transform)Activator.CreateInstance(type, true);
            t.Attach(this, 0);
            t.localPosition = transformValue.localPosition;
            t.localRotation = transformValue.localRotation;
            t.localScale = transformValue.localScale;
            Transform parent = transformValue.parent;
            foreach (Transform child in transformValue.children.ToArray()) child.SetParent(t, false);
            transformValue.SetParent(null, false);
            components.Remove(transformValue);
            transformValue = t;
            if (parent != null) t.SetParent(parent, false);
            return t;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!wasActive && activeInHierarchy) WakeTree();
            else if (wasActive && !activeInHierarchy) SleepTree();
        }

        public bool CompareTag(string t) { return tag == t; }

        // Awake and OnEnable for every live component of the tree that is active now.
        internal void WakeTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) c.Wake();
            foreach (Transform child in transformValue.children.ToArray()) child.gameObject.WakeTree();
        }

        internal void SleepTree()
        {
            foreach (Component c in components.ToArray()) c.Sleep();
            foreach (Transform child in transformValue.children.ToArray())
            {
                if (child.gameObject.activeSelfValue) child.gameObject.SleepTree();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return ReplaceTransform(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy) return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // Only an exact whole-name match is found here, whereas Unity's Find also accepts a
            // hierarchy path of names separated by slashes.
            return Headless.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
