/*
 * Behavior tree action that sets the actor's alerted flag and succeeds, or logs a warning and
 * fails when no IActor is found.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Actor/Modifiers")]
public class SetAlertState : Action
{
    IActor actor;

    public override void OnStart()
    {
		actor = gameObject.GetComponent<IActor>();
    }

    // This method is called once every time it is run
    public override TaskStatus OnUpdate()
    {
		if (actor == null) {
			Debug.LogWarning("AIController is null");
			return TaskStatus.Failure;
		}

		actor.IsAlerted = true;
		return TaskStatus.Success;
    }

    public override void OnReset()
    {
        // Clearing the cached actor makes OnStart look it up again.
        actor = null;
    }
}
