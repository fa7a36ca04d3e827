// Stand-in for Behavior Designer's runtime: the Behavior/BehaviorTree component that runs an ExternalBehaviorTree, and the BehaviorManager list of running trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class ExternalBehaviorTree : ScriptableObject
    {
        public Task RootTask;
        public List<SharedVariable> Variables = new List<SharedVariable>();
    }

    public abstract class Behavior : MonoBehaviour
    {
        public bool StartWhenEnabled = true;
        public bool RestartWhenComplete;
        ExternalBehaviorTree externalBehavior;
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        readonly Dictionary<string, System.Action> events = new Dictionary<string, System.Action>();
        readonly List<Task> tasks = new List<Task>();
        [NonSerialized] Task root;
        [NonSerialized] bool active, started;

        public ExternalBehaviorTree ExternalBehavior
        {
            get => externalBehavior;
            set
            {
                bool wasActive = active;
                DisableBehavior();
                externalBehavior = value;
                InheritVariables();
                if (wasActive) EnableBehavior();
            }
        }

        public SharedVariable GetVariable(string name) { InheritVariables(); return variables.TryGetValue(name, out var v) ? v : null; }

        public void SetVariable(string name, SharedVariable item)
        {
            item.Name = name;
            variables[name] = item;
            BindVariables();
        }

        public void SetVariableValue(string name, object value) { GetVariable(name)?.SetValue(value); }

        public void RegisterEvent(string name, System.Action handler) { events.TryGetValue(name, out var h); events[name] = h + handler; }
        public void UnregisterEvent(string name, System.Action handler) { if (events.TryGetValue(name, out var h)) events[name] = h - handler; }
        public void SendEvent(string name) { if (events.TryGetValue(name, out var h)) h?.Invoke(); }

        public void EnableBehavior()
        {
            if (active) return;
            active = true;
            BehaviorManager.Register(this);
            if (externalBehavior == null || externalBehavior.RootTask == null) return;
            InheritVariables();
            root = CloneTask(externalBehavior.RootTask);
            BindVariables();
            foreach (var task in tasks) task.OnAwake();
        }

        public void DisableBehavior()
        {
            if (!active) return;
            active = false;
            BehaviorManager.Unregister(this);
            root?.Abort();
            root = null;
            tasks.Clear();
        }

        protected void Start()
        {
            started = true;
            if (StartWhenEnabled) EnableBehavior();
        }

        protected void OnEnable() { if (started && StartWhenEnabled) EnableBehavior(); }

        protected void OnDisable() { DisableBehavior(); }

        /// <summary>
        /// Here each behavior ticks its own root task once per frame from its own Update, and
        /// BehaviorManager only keeps a list of the running trees; in the library,
        /// BehaviorManager's update runs the ticks for all the trees.
        /// </summary>
        protected void Update()
        {
            if (root != null && root.Tick() != TaskStatus.Running && !RestartWhenComplete) DisableBehavior();
        }

        void InheritVariables()
        {
            if (externalBehavior != null)
                foreach (var v in externalBehavior.Variables)
                    if (!variables.ContainsKey(v.Name)) variables[v.Name] = v.Copy();
        }

        internal void BindVariables()
        {
            foreach (var task in tasks)
                foreach (var field in task.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!(field.GetValue(task) is SharedVariable current) || !current.IsShared) continue;
                    var bound = GetVariable(current.Name) ?? GlobalVariables.Instance.GetVariable(current.Name);
                    if (bound == null) variables[current.Name] = bound = current;
                    if (field.FieldType.IsInstanceOfType(bound)) field.SetValue(task, bound);
                }
        }

        Task CloneTask(Task template)
        {
            var task = (Task)Activator.CreateInstance(template.GetType());
            task.Attach(this);
            tasks.Add(task);
            foreach (var field in template.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(template);
                if (value is SharedVariable shared) value = shared.Copy();
                else if (value == null && typeof(SharedVariable).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract) value = Activator.CreateInstance(field.FieldType);
                else if (value is Task child) value = CloneTask(child);
                else if (value is List<Task> children) value = children.ConvertAll(CloneTask);
                else if (value is IList list && !(value is Array)) value = Activator.CreateInstance(value.GetType(), list);
                field.SetValue(task, value);
            }
            return task;
        }
    }

    public class BehaviorTree : Behavior { }

    public class BehaviorManager : MonoBehaviour
    {
        public static BehaviorManager instance;

        public class BehaviorTree { public Behavior behavior; }

        public List<BehaviorTree> BehaviorTrees = new List<BehaviorTree>();

        static BehaviorManager() { UnityStandIn.Runner.OnReset += () => instance = null; }

        internal static void Register(Behavior behavior)
        {
            if (instance == null)
            {
                instance = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            instance.BehaviorTrees.Add(new BehaviorTree { behavior = behavior });
        }

        internal static void Unregister(Behavior behavior)
        {
            if (instance != null) instance.BehaviorTrees.RemoveAll(t => t.behavior == behavior);
        }
    }
}
