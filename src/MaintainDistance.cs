/*
 * Each frame, if this object is farther than distanceThreshold from parentTransform, moves it to
 * the midpoint between them.
 */
using UnityEngine;

public class MaintainDistance : MonoBehaviour
{

    public Transform parentTransform;
    public float distanceThreshold;

    void Update ()
    {
        float distance = Vector3.Distance (parentTransform.position, this.transform.position);
        if (distance > distanceThreshold) {
            // For example, at a distance of 10 the object ends up 5 away.
            this.transform.position = (this.transform.position + parentTransform.position) * 0.5f;
        }
    }
}
