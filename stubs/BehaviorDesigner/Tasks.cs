// Stand-in for Behavior Designer's task model: Task, Action, Conditional, the composites, TaskStatus and the task attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success, Running }

    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;
        bool started;

        public Behavior Owner { get; private set; }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
        public virtual void OnReset() { }

        protected T GetComponent<T>() => gameObject.GetComponent<T>();
        protected Coroutine StartCoroutine(IEnumerator routine) => Owner.StartCoroutine(routine);

        internal void Attach(Behavior owner)
        {
            Owner = owner;
            gameObject = owner.gameObject;
            transform = owner.transform;
        }

        internal TaskStatus Tick()
        {
            if (!started) { started = true; OnStart(); }
            var status = OnUpdate();
            if (status != TaskStatus.Running) { started = false; OnEnd(); }
            return status;
        }

        internal void Abort()
        {
            if (!started) return;
            if (this is ParentTask parent) foreach (var child in parent.Children) child.Abort();
            started = false;
            OnEnd();
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    public abstract class ParentTask : Task
    {
        public List<Task> Children = new List<Task>();
    }

    public class Sequence : ParentTask
    {
        int index;
        public override void OnStart() { index = 0; }
        public override TaskStatus OnUpdate()
        {
            for (; index < Children.Count; index++)
            {
                var status = Children[index].Tick();
                if (status != TaskStatus.Success) return status;
            }
            return TaskStatus.Success;
        }
    }

    public class Selector : ParentTask
    {
        int index;
        public override void OnStart() { index = 0; }
        public override TaskStatus OnUpdate()
        {
            for (; index < Children.Count; index++)
            {
                var status = Children[index].Tick();
                if (status != TaskStatus.Failure) return status;
            }
            return TaskStatus.Failure;
        }
    }

    public class Repeater : ParentTask
    {
        public SharedInt count = 1;
        public SharedBool repeatForever;
        public SharedBool endOnFailure;
        int executions;
        public override void OnStart() { executions = 0; }
        public override TaskStatus OnUpdate()
        {
            var status = Children[0].Tick();
            if (status == TaskStatus.Running) return status;
            if (status == TaskStatus.Failure && endOnFailure.Value) return status;
            executions++;
            return repeatForever.Value || executions < count.Value ? TaskStatus.Running : TaskStatus.Success;
        }
    }

    public class HasReceivedEvent : Conditional
    {
        public SharedString eventName;
        bool received;
        public override void OnAwake() { Owner.RegisterEvent(eventName.Value, () => received = true); }
        public override TaskStatus OnUpdate()
        {
            if (!received) return TaskStatus.Failure;
            received = false;
            return TaskStatus.Success;
        }
    }

    /// <summary>
    /// This constructor drops its argument, as do those of the other task attributes below; in the
    /// library each attribute keeps its value for the editor to read, such as the category of
    /// TaskCategory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskIconAttribute : Attribute { public TaskIconAttribute(string iconPath) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class HelpURLAttribute : Attribute { public HelpURLAttribute(string url) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityGameObject
{
    [TaskCategory("Unity/GameObject")]
    [TaskDescription("Activates or deactivates the GameObject.")]
    public class SetActive : Action
    {
        public SharedGameObject targetGameObject;
        public SharedBool active;

        public override TaskStatus OnUpdate()
        {
            (targetGameObject.Value != null ? targetGameObject.Value : gameObject).SetActive(active.Value);
            return TaskStatus.Success;
        }
    }
}
