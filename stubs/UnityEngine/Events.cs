// Stand-in for UnityEngine.Events: UnityAction delegates, UnityEvent listener lists, and the serializer's handling of event fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// This stub keeps only runtime listeners; Unity's UnityEventBase also stores persistent
        /// calls set up in the Inspector, and Invoke runs those as well.
        /// </summary>
        [NonSerialized] List<Delegate> listeners;
        internal void Add(Delegate d) => (listeners ??= new List<Delegate>()).Add(d);
        internal void Remove(Delegate d) => listeners?.RemoveAll(l => l.Equals(d));
        internal Delegate[] Snapshot() => listeners?.ToArray() ?? Array.Empty<Delegate>();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Snapshot()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Snapshot()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Snapshot()) a(arg0, arg1); }
    }
}

namespace UnityEngine
{
    // What Unity's serializer does with event fields: a new component gets its serialized UnityEvent
    // fields created (Fill); a clone gets its own events, without the runtime listeners (Renew).
    internal static class SerializedFieldInit
    {
        static IEnumerable<FieldInfo> EventFields(object component)
        {
            for (var t = component.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static bool Serialized(FieldInfo f, Type t) => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);

        internal static void Fill(object component)
        {
            foreach (var f in EventFields(component))
                if (f.GetValue(component) == null && Serialized(f, f.FieldType))
                    f.SetValue(component, Activator.CreateInstance(f.FieldType, true));
        }

        internal static void Renew(object clone)
        {
            foreach (var f in EventFields(clone))
                if (f.GetValue(clone) is UnityEventBase e)
                    f.SetValue(clone, Activator.CreateInstance(e.GetType(), true));
        }
    }
}
