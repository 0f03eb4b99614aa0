using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Actor/State")]
public class ActorIsAlive : Action
{
	// Inputs
	private IActor actor;

    public override void OnStart()
    {
		actor = gameObject.GetComponent<IActor> ();
    }

    // This method is called once every time it is run
    public override TaskStatus OnUpdate()
    {
		// Succeeds only while health is above zero; zero counts as dead.
		return actor.Health > 0 ? TaskStatus.Success : TaskStatus.Failure;
    }
}
