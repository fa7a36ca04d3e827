// Stand-in for UnityEngine's Object, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool coreDestroyed;
        internal string coreName = "";
        internal Object Copy() => (Object)MemberwiseClone();

        public string name
        {
            get => this is Component c ? c.gameObject.coreName : coreName;
            set { if (this is Component c) c.gameObject.coreName = value; else coreName = value; }
        }

        static bool Dead(Object o) => (object)o == null || o.coreDestroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o == null ? coreDestroyed : o is Object x && this == x;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => coreDestroyed ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Core.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Core.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Core.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.sceneData = Core.dontDestroy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Core.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Core.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Core.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Core.Clone(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Core.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components)
                    if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal bool coreAwoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Read-only in this stub; Unity's Component.tag also has a setter that sets the
        /// GameObject's tag.
        /// </summary>
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool coreEnabled;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (value) Core.Wake(this);
                else Core.Sleep(this);
            }
        }

        public bool isActiveAndEnabled => coreEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool coreStarted;

        public Coroutine StartCoroutine(IEnumerator routine) => Core.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Core.FindMessage(GetType(), methodName, 0);
            return m == null ? null : Core.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Core.StopCoroutines(c => c.owner == this && c.routine == routine);
        public void StopCoroutine(string methodName) => Core.StopCoroutines(c => c.owner == this && c.method == methodName);
        public void StopCoroutine(Coroutine routine) => Core.StopCoroutines(c => c == routine);
        public void StopAllCoroutines() => Core.StopCoroutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => Core.invokes.Add(new Core.Invocation { owner = this, method = methodName, at = Core.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Core.invokes.Add(new Core.Invocation { owner = this, method = methodName, at = Core.time + time, repeat = repeatRate });
        public void CancelInvoke() => Core.invokes.ForEach(i => { if (i.owner == this) i.cancelled = true; });
        public void CancelInvoke(string methodName) => Core.invokes.ForEach(i => { if (i.owner == this && i.method == methodName) i.cancelled = true; });
        public bool IsInvoking(string methodName) => Core.invokes.Exists(i => i.owner == this && i.method == methodName && !i.cancelled);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Core.FillSerialized(so, 0);
            Core.Send(so, "Awake");
            Core.Send(so, "OnEnable");
            return so;
        }
    }
}
