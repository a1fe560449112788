// Stand-in for UnityEngine.Object: names, the destroyed-equals-null rule, Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Headless.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Headless.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of whatever tree holds the target, so a child keeps its whole
            // hierarchy alive; Unity applies DontDestroyOnLoad only to a root GameObject or a
            // component on one and warns otherwise.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
            {
                // An active, enabled behaviour has had OnEnable, and so is one the player loop tracks.
                foreach (MonoBehaviour b in Headless.Tracked()) if (b is T t && b.isActiveAndEnabled) found.Add(t);
                return found.ToArray();
            }
            foreach (GameObject go in Headless.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) found.Add(t);
                foreach (Component c in go.components)
                {
                    if (c is T tc && (!(c is Behaviour b) || b.enabled)) found.Add(tc);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                new Copier(new Dictionary<Object, Object>()).CopyFields(so, copy);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copier.CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            if (placed)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            new Copier(map).CopyAllComponents(source);
            Headless.Register(clone);
            clone.WakeTree();
            return map[original];
        }

        // Copies what Unity serializes: public and [SerializeField] fields; references into the copied tree go to the copies.
        internal class Copier
        {
            readonly Dictionary<Object, Object> map;
            public Copier(Dictionary<Object, Object> map) { this.map = map; }

            public static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
            {
                var go = new GameObject(source.name, false);
                go.tag = source.tag;
                go.layer = source.layer;
                go.activeSelfValue = source.activeSelf;
                map[source] = go;
                Transform t = source.transform;
                go.transform.localPosition = t.localPosition;
                go.transform.localRotation = t.localRotation;
                go.transform.localScale = t.localScale;
                if (t is RectTransform rt) ((RectTransform)go.ReplaceTransform(typeof(RectTransform))).CopyRect(rt);
                map[t] = go.transform;
                foreach (Component c in source.components)
                {
                    if (c is Transform) continue;
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.Attach(go);
                    map[c] = n;
                }
                foreach (Transform child in t.children)
                {
                    GameObject cc = CopyTree(child.gameObject, map);
                    cc.transform.SetParent(go.transform, false);
                }
                return go;
            }

            public void CopyAllComponents(GameObject source)
            {
                foreach (Component c in source.components)
                {
                    if (!(c is Transform)) CopyFields(c, map[c]);
                }
                foreach (Transform child in source.transform.children) CopyAllComponents(child.gameObject);
            }

            public void CopyFields(object from, object to)
            {
                for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(f)) continue;
                        f.SetValue(to, CloneValue(f.GetValue(from), 0));
                    }
                }
                if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabled;
            }

            static bool IsSerialized(FieldInfo f)
            {
                if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
                return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);
            }

            static bool CanSerialize(Type t)
            {
                if (t.IsArray) return CanSerialize(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
                return !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false));
            }

            // A listener on a scene object is what the editor keeps as a persistent call: the copy calls the copied object.
            void CopyListeners(Events.UnityEventBase from, Events.UnityEventBase to)
            {
                // Unity copies only the persistent calls set in the editor, so a listener added
                // with AddListener at run time never reaches its copies; here every listener whose
                // target is an Object is copied, retargeted when that target lies in the copied
                // tree, and a listener with a static or non-Object target is dropped.
                foreach (Delegate d in from.listeners)
                {
                    if (d.Target is Object o)
                    {
                        to.listeners.Add(Delegate.CreateDelegate(d.GetType(), map.TryGetValue(o, out Object m) ? m : o, d.Method));
                    }
                }
            }

            object CloneValue(object value, int depth)
            {
                if (value == null) return null;
                if (value is Object o)
                {
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                }
                Type type = value.GetType();
                if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
                if (depth > 10) return null;
                if (value is Array array)
                {
                    Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), depth + 1), i);
                    return copy;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value) list.Add(CloneValue(item, depth + 1));
                    return list;
                }
                if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    object copy = Activator.CreateInstance(type);
                    if (value is Events.UnityEventBase e) CopyListeners(e, (Events.UnityEventBase)copy);
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (IsSerialized(f)) f.SetValue(copy, CloneValue(f.GetValue(value), depth + 1));
                    }
                    return copy;
                }
                return null;
            }
        }
    }
}
