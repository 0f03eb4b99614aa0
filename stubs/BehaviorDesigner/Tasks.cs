// Stand-in for Behavior Designer (BehaviorDesigner.Runtime, .Tasks, .Tactical): the task base, shared
// variables and attack-agent interface the game's tasks use, plus a plain tree (BehaviorTree) that runs them.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TaskCategoryAttribute : System.Attribute
    {
        public readonly string category;
        public TaskCategoryAttribute(string category) { this.category = category; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TaskDescriptionAttribute : System.Attribute
    {
        public readonly string description;
        public TaskDescriptionAttribute(string description) { this.description = description; }
    }

    public abstract class Task
    {
        public BehaviorTree Owner { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform { get; internal set; }
        internal bool running;
        internal TaskStatus lastStatus = TaskStatus.Inactive;

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnReset() { }

        public Coroutine StartCoroutine(IEnumerator routine) { return Owner.StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { Owner.StopCoroutine(routine); }

        internal Task Copy()
        {
            var t = (Task)MemberwiseClone();
            t.Owner = null; t.running = false; t.lastStatus = TaskStatus.Inactive;
            return t;
        }
    }

    public abstract class Action : Task { }
    public abstract class Conditional : Task { }
}

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
    }

    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) { return new SharedFloat { Value = value }; }
    }

    public class SharedGameObject : SharedVariable<GameObject>
    {
        public static implicit operator SharedGameObject(GameObject value) { return new SharedGameObject { Value = value }; }
    }

    // Host-side tree: ticks its tasks in list order every Update. A task gets the agent and OnAwake on its
    // first tick, OnStart when a run begins; Success/Failure ends the run (OnEnd), the next tick starts a new one.
    public class BehaviorTree : MonoBehaviour
    {
        public List<Task> tasks = new List<Task>();
        [System.NonSerialized] bool ownList;  // a fresh Instantiate copy may share the original's list

        public TaskStatus LastStatus(int i) { return tasks[i].lastStatus; }

        public void Tick()
        {
            if (!ownList) { tasks = new List<Task>(tasks); ownList = true; }
            for (int i = 0; i < tasks.Count; i++)
            {
                Task t = tasks[i];
                if (t == null) continue;
                if (t.Owner != this)
                {
                    if (t.Owner != null) tasks[i] = t = t.Copy(); // task of another tree (a clone's source)
                    t.Owner = this; t.gameObject = gameObject; t.transform = transform;
                    t.OnAwake();
                }
                if (!t.running) { t.running = true; t.OnStart(); }
                t.lastStatus = t.OnUpdate();
                if (t.lastStatus == TaskStatus.Success || t.lastStatus == TaskStatus.Failure)
                {
                    t.running = false;
                    t.OnEnd();
                }
            }
        }

        void Update() { Tick(); }
    }
}

namespace BehaviorDesigner.Runtime.Tactical
{
    public interface IAttackAgent
    {
        bool CanAttack();
        void Attack(Vector3 targetPosition);
    }
}
