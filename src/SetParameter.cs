using UnityEngine;

public class SetParameter : StateMachineBehaviour {

	public string paramBoolString;
	public bool paramBoolValue;

	//OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// paramBoolString must name a bool parameter on this Animator.
		animator.SetBool(paramBoolString, paramBoolValue);
	}
}
