using UnityEngine;

/// <summary>
/// Added to wrecks and knocked-loose objects: destroys its object once none of its renderers is
/// in view. It waits minLifetime first, so a new object is not removed before it is ever drawn.
/// </summary>
public class RemoveOnInvisible : MonoBehaviour
{
    public float minLifetime = 2f;
    private float age;

    void Update()
    {
        age += Time.deltaTime;
        if (age < minLifetime)
            return;

        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            if (r.isVisible)
                return;
        }
        Destroy(gameObject);
    }
}
