using UnityEngine;

/// <summary>
/// lastCollider is the zone the object is in, and transitionCollider is the older zone while two
/// overlap. Only two overlapping zones are tracked.
/// </summary>
public class OutOfBoundsCheck : MonoBehaviour {

    public LayerMask OoBLayer;
    OutOfBoundsWarning OoBWarning;
    public Collider lastCollider;
    public Collider transitionCollider;

	// Use this for initialization
	void Start () 
    {
        OoBWarning = GameObject.FindObjectOfType<OutOfBoundsWarning>();

	}

    void OnTriggerEnter(Collider col)
    {
        // True only when the collider's layer bit is already in the mask, e.g. a mask with layer 3
        // set and a collider on layer 3.
        if (OoBLayer == (OoBLayer|(1 << col.gameObject.layer))) 
        {
            if (lastCollider == null) // We are out of last collider
            {
                OoBWarning.ShowWarning();
            }

            transitionCollider = lastCollider;
            lastCollider = col;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (OoBLayer == (OoBLayer|(1 << col.gameObject.layer))) 
        {
            if (transitionCollider == col) // We trans;itioned from another collider, remove the old one as the flag
            {
                transitionCollider = null;
            }

            else if (lastCollider == col) // we exited our outof bounds zone
            {
                // Leaving the newer of two overlapping zones falls back to the older one, and the
                // warning keeps running.
                if (transitionCollider != null) // This should not run often
                {
                    lastCollider = transitionCollider;
                    transitionCollider = null;

                }
                else
                {
                    OoBWarning.StopWarning();
                    lastCollider = null;
                }

            }
        }
    }
}
