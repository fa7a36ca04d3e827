// Stand-in for Behavior Designer's shared variables (SharedVariable and its typed kinds) and its GlobalVariables store.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public abstract class SharedVariable
    {
        public string Name;
        public bool IsShared => !string.IsNullOrEmpty(Name);
        public abstract object GetValue();
        public abstract void SetValue(object value);
        internal abstract SharedVariable Copy();
    }

    [Serializable]
    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
        public override object GetValue() => Value;
        public override void SetValue(object value) { Value = (T)value; }
        internal override SharedVariable Copy()
        {
            var copy = (SharedVariable<T>)MemberwiseClone();
            if (Value is IList list && !(Value is Array)) copy.Value = (T)Activator.CreateInstance(typeof(T), list);
            return copy;
        }
    }

    [Serializable] public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool value) => new SharedBool { Value = value }; }
    [Serializable] public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) => new SharedFloat { Value = value }; }
    [Serializable] public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int value) => new SharedInt { Value = value }; }
    [Serializable] public class SharedString : SharedVariable<string> { public static implicit operator SharedString(string value) => new SharedString { Value = value }; }
    [Serializable] public class SharedVector3 : SharedVariable<Vector3> { public static implicit operator SharedVector3(Vector3 value) => new SharedVector3 { Value = value }; }
    [Serializable] public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject value) => new SharedGameObject { Value = value }; }
    [Serializable] public class SharedTransform : SharedVariable<Transform> { public static implicit operator SharedTransform(Transform value) => new SharedTransform { Value = value }; }

    [Serializable]
    public class SharedGameObjectList : SharedVariable<List<GameObject>>
    {
        public SharedGameObjectList() { Value = new List<GameObject>(); }
        public static implicit operator SharedGameObjectList(List<GameObject> value) => new SharedGameObjectList { Value = value };
    }

    [Serializable]
    public class SharedTransformList : SharedVariable<List<Transform>>
    {
        public SharedTransformList() { Value = new List<Transform>(); }
        public static implicit operator SharedTransformList(List<Transform> value) => new SharedTransformList { Value = value };
    }

    public class GlobalVariables
    {
        static GlobalVariables instance;
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();

        static GlobalVariables() { UnityStandIn.Runner.OnReset += () => instance = null; }

        /// <summary>
        /// The store starts empty on first use and is dropped on each reset, whereas the library
        /// loads its global variables from a Resources asset, so those set in the editor exist from
        /// the start.
        /// </summary>
        public static GlobalVariables Instance => instance ??= new GlobalVariables();

        public SharedVariable GetVariable(string name) => variables.TryGetValue(name, out var v) ? v : null;

        public void SetVariable(string name, SharedVariable item)
        {
            item.Name = name;
            variables[name] = item;
            if (BehaviorManager.instance != null)
                foreach (var tree in BehaviorManager.instance.BehaviorTrees) tree.behavior.BindVariables();
        }

        public void SetVariableValue(string name, object value) { GetVariable(name)?.SetValue(value); }
    }
}
