// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the script messages (found by name, as Unity does), coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        internal void Attach(GameObject go) { Attach(go, go.components.Count); }
        internal void Attach(GameObject go, int index)
        {
            owner = go;
            go.components.Insert(index, this);
        }

        internal virtual void Wake() { awoken = true; }
        internal virtual void Sleep() { }

        public bool CompareTag(string t) { return owner.CompareTag(t); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool onEnableCalled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Enable(); else Disable();
            }
        }
        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }

        internal override void Wake()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Headless.Message(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabledValue) Enable();
        }

        internal override void Sleep()
        {
            if (awoken && enabledValue) Disable();
        }

        internal virtual void Enable()
        {
            if (onEnableCalled) return;
            onEnableCalled = true;
            Headless.Message(this, "OnEnable");
        }

        internal virtual void Disable()
        {
            if (!onEnableCalled) return;
            onEnableCalled = false;
            Headless.Message(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Headless.Invocation> invocations = new List<Headless.Invocation>();

        internal override void Enable()
        {
            base.Enable();
            Headless.Track(this);
        }

        internal override void Sleep()
        {
            base.Sleep();
            // Unity stops the coroutines of a behaviour whose object goes inactive.
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Headless.FindMethod(GetType(), methodName);
            // A missing method throws here, whereas Unity only logs an error that the coroutine
            // couldn't be started.
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(routine, methodName);
        }
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!isActiveAndEnabled)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.root == routine) c.Stop();
            }
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.methodName == methodName) c.Stop();
            }
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) { invocations.Add(new Headless.Invocation(methodName, Time.time + time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invocations.Add(new Headless.Invocation(methodName, Time.time + time, repeatRate)); }
        public void CancelInvoke() { invocations.Clear(); }
        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking(string methodName) { return invocations.Exists(i => i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
