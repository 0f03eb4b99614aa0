using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Actor/State")]
public class ActorIsAllerted : Action
{
    // Inputs
    private IActor actor;

    public override void OnStart()
    {
       actor = gameObject.GetComponent<IActor>();
    }

    // This method is called once every time it is run
    public override TaskStatus OnUpdate()
    {
       // Succeeds once IsAlerted is set, for example by SetAlertState; fails otherwise.
       return actor.IsAlerted ? TaskStatus.Success : TaskStatus.Failure;
    }
}
