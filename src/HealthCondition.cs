/*
 * Behavior tree condition that succeeds while the actor's health is at or below a threshold chosen
 * once at awake.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;
using Benchy;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Actor/Health")]
[TaskDescription("Checks if health is below a certain value")]
public class HealthCondition : Conditional
{
	// Inputs
	private IActor actor;
	public SharedFloat MinHealth;
	public SharedFloat MaxHealth;
	public SharedFloat Health;

	public override void OnAwake() {
		// The threshold is drawn between MinHealth and MaxHealth, so 20 to 40 might give 31, and
		// it replaces the shared Health variable.
		Health = Random.Range (MinHealth.Value, MaxHealth.Value);
		actor = gameObject.GetComponent<IActor> ();
	}

	public override TaskStatus OnUpdate() {

		if (actor == null) {
			Debug.LogWarning ("Actor is null");
			return TaskStatus.Failure;
		}
			
		return actor.Health <= Health.Value ? TaskStatus.Success : TaskStatus.Failure;
	}
}
