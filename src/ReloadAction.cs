/*
 * Behavior tree action in Actor/Weapon whose update returns Failure on every tick.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Reloads Weapon")]
[TaskCategory("Actor/Weapon")]
public class ReloadAction : Action
{
    public override void OnStart()
    {
    }

    public override TaskStatus OnUpdate()
    {
		return TaskStatus.Failure;
    }
}
