/*
 * Behavior tree action that raises the actor's health in steps and succeeds once health reaches
 * MaxHealth.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using System.Collections;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Regenerates CurrentHealth to MaxHealth")]
[TaskCategory("Actor/Health")]
public class HealthRegenAction : Action
{
	// Inputs
	private IActor actor;
	private bool isRegenHealth;

    public override void OnStart()
    {
		actor = gameObject.GetComponent<IActor>();
    }

    public override TaskStatus OnUpdate()
    {
		if (actor == null) {
			Debug.LogWarning ("Actor is null");
			return TaskStatus.Failure;
		}

		// isRegenHealth stops a second coroutine from starting while one runs, and the task
		// reports Failure on every tick until health is full.
		if (actor.Health != actor.MaxHealth && !isRegenHealth) {
			StartCoroutine (RegenHealthOverTime ());
		}

		return actor.Health >= actor.MaxHealth ? TaskStatus.Success : TaskStatus.Failure;
    }

	void HealthRegeneration()
	{
		// Regenerate helth
		actor.Health += actor.HealthRegen;
	}

	IEnumerator RegenHealthOverTime() {

		isRegenHealth = true;

		// Every 0.1 s adds HealthRegen once, so a regen of 5 gives 50 per second, and the last
		// step can pass MaxHealth.
		while (actor.Health < actor.MaxHealth) {

			HealthRegeneration ();
			yield return new WaitForSeconds (0.1f);
		}

		isRegenHealth = false;
	}
}
