// Stand-in for Unity's serializer as Instantiate and AddComponent use it: hierarchy cloning with re-pointed references, serialized field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static partial class Core
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static bool Stop(Type t) => t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);

        static bool IsSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.Copy();
                copy.coreName = original.coreName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            suspend++;
            try
            {
                root = CopyTree(source, map);
                root.coreName += "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                else if (!place)
                {
                    position = source.transform.position;
                    rotation = source.transform.rotation;
                    place = true;
                }
                if (place)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            }
            finally { suspend--; }
            WakeTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.coreName) { tag = source.tag, layer = source.layer };
            go.active = source.activeSelf;
            map[source] = go;
            var st = source.transform;
            if (st is RectTransform) Attach(go, typeof(RectTransform));
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            map[st] = go.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var copy = Attach(go, c.GetType());
                    if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                    map[c] = copy;
                }
            foreach (var child in st.children)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// Unity's Instantiate copies only serialized fields, those that are public or marked
        /// SerializeField; this copies every non-readonly instance field not marked NonSerialized,
        /// private ones included, so a clone here can carry runtime state that a Unity clone would
        /// start without.
        /// </summary>
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); !Stop(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var clone) ? clone : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Delegate) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a && a.Rank == 1)
            {
                var copy = (Array)a.Clone();
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var e in (IList)v) list.Add(CopyValue(e, map));
                return list;
            }
            // Values Unity does not serialize, such as a Dictionary or a multidimensional array,
            // are returned as they are here, so the clone shares them with the original by
            // reference, where a Unity clone would hold its own value from its field initializer.
            if (!IsSerializable(type)) return v;
            var obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            if (!type.IsValueType) map[v] = obj;
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(obj, CopyValue(f.GetValue(v), map));
            return obj;
        }

        internal static void FillSerialized(object o, int depth)
        {
            if (depth > 7) return;
            for (var t = o.GetType(); !Stop(t); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    object v = ft == typeof(string) ? "" : ft.IsArray && ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0)
                        : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(ft)
                        : !ft.IsValueType && !ft.IsAbstract && IsSerializable(ft) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(ft, true) : null;
                    if (v == null) continue;
                    f.SetValue(o, v);
                    if (!(v is string) && !(v is IList)) FillSerialized(v, depth + 1);
                }
        }
    }
}
