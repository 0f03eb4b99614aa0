using UnityEngine;

public class SetLayerWeight : StateMachineBehaviour {

	//OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// The layer is muted while this state plays and restored to full weight when it exits.
		animator.SetLayerWeight(layerIndex, 0);
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		animator.SetLayerWeight(layerIndex, 1);
	}
}
