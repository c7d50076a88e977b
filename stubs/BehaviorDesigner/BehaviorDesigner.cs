// Stand-in for Opsive's Behavior Designer (not available here). No tree assets exist and no tasks run:
// a tree keeps its external behavior and its variables. A variable that the tree's asset would define
// is made on first ask, as a placeholder object gets a missing component.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class SharedVariable
    {
        object value;
        public void SetValue(object value) { this.value = value; }
    }

    public class ExternalBehavior : ScriptableObject { }

    public class Behavior : MonoBehaviour
    {
        readonly Dictionary<string, SharedVariable> variables = new Dictionary<string, SharedVariable>();
        public ExternalBehavior ExternalBehavior { get; set; }

        /// <summary>Starts the tree in Behavior Designer; here there are no tasks to run.</summary>
        public void EnableBehavior() { }

        public SharedVariable GetVariable(string name)
        {
            if (!variables.TryGetValue(name, out var v)) variables[name] = v = new SharedVariable();
            return v;
        }
    }

    public class BehaviorTree : Behavior { }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success }

    [AttributeUsage(AttributeTargets.Class)]
    public class TaskDescriptionAttribute : Attribute { public TaskDescriptionAttribute(string description) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class TaskCategoryAttribute : Attribute { public TaskCategoryAttribute(string category) { } }

    /// <summary>The task's hooks, as a tree would call them (none runs here).</summary>
    public abstract class Task
    {
        protected GameObject gameObject;
        public virtual void OnAwake() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
    }

    public abstract class Conditional : Task { }
}

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityTexture { }
