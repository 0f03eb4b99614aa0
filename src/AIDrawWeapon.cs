/*
 * When the animator enters this state, it walks the character's transform hierarchy depth-first
 * and spawns a copy of the weapon prefab under each child named RightHandHold; each entry into the
 * state spawns again.
 */
using UnityEngine;

public class AIDrawWeapon : StateMachineBehaviour {
    public GameObject weapon;
	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        FindRightHand(animator.transform);

    }

    private void FindRightHand(Transform obj)
    {
        foreach (Transform child in obj.transform)
        {
            // A matching child is not searched further, while any other child is recursed into, so
            // a RightHandHold in each separate branch gets its own weapon.
            if(child.name == "RightHandHold")
            {
                SpawnWeapon(child);
            }
            else
            {
                FindRightHand(child);
            }
        }
    }

    private void SpawnWeapon(Transform hand)
    {
        GameObject temp = Instantiate(weapon);
        temp.transform.SetParent(hand);
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localRotation = Quaternion.identity;

        // The hold transform itself is moved by the prefab's AIWeapon offsets, and the weapon
        // stays at zero relative to it.
        hand.localPosition = temp.GetComponent<AIWeapon>().rightHandHoldPosFix;
        hand.localRotation = Quaternion.Euler(temp.GetComponent<AIWeapon>().rightHandHoldRotFix);
    }
}
