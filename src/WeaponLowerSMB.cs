/*
 * Each frame of this animator state, while a gun is held, eases the tagged right-hand hold toward
 * that gun's position and rotation offsets; Init must run first.
 */
using UnityEngine;

public class WeaponLowerSMB : CustomSMB
{

    Transform rightHandHold;

    PlayerAtts plAtts;

    /// <summary>
    /// At 60 fps, 3 × 0.0167 gives about 5% of the remaining gap closed per frame.
    /// </summary>
    float fixSmooth = 3f;

    public override void Init(Animator anim)
    {
        plAtts = userInput.GetComponent<PlayerAtts>();

        rightHandHold = GameObject.FindGameObjectWithTag("RightHandHold").transform;
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Without a gun the hold keeps its last pose.
        if (plAtts.cGun)
        {
            //modify handhold position for aiming/shooting/reloading etc..
            rightHandHold.localPosition = Vector3.Lerp(rightHandHold.localPosition, plAtts.cGun.GetComponent<GunAtt>().rightHandHoldPosFix, Time.deltaTime * fixSmooth);

            rightHandHold.localRotation = Quaternion.Lerp(rightHandHold.localRotation, Quaternion.Euler(plAtts.cGun.GetComponent<GunAtt>().rightHandHoldRotFix), Time.deltaTime * fixSmooth);
        }
    }

  
}
