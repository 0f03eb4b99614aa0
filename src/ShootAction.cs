/*
 * Behavior tree action that has the attack agent fire at the shared target's position whenever the
 * agent allows it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tactical;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskDescription("Shoots with Weapon")]
[TaskCategory("Actor/Weapon")]
public class ShootAction : Action
{
	public SharedGameObject target;
	private IAttackAgent agent;

    public override void OnStart()
    {
		agent = gameObject.GetComponent<IAttackAgent> ();
    }

    // This method is called once every time it is run
    public override TaskStatus OnUpdate()
    {
		// One attack gives Success and a refused attack gives Failure, and the target must be set
		// because its transform is read.
		if (agent.CanAttack ()) {
			agent.Attack (target.Value.transform.position);
			return TaskStatus.Success;
		} else {
			return TaskStatus.Failure;
		}
    }
}
