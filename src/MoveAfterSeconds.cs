/*
 * Once more than Seconds have elapsed, moves the object 500 units down its local Y axis a single
 * time, then disables itself.
 */
using UnityEngine;

public class MoveAfterSeconds : MonoBehaviour {

    public float Seconds;
    private float tim = 0;

    void Update()
    {
        tim += Time.deltaTime;
        if (tim > Seconds)
        {
            tim = 0;
            transform.Translate(0, -500, 0);
            enabled = false;
        }
    }
}
