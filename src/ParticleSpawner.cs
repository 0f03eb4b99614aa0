/*
 * Spawns its particle prefab at this object's position on the first Spawn call only; later calls
 * do nothing.
 */
using UnityEngine;

public class ParticleSpawner : MonoBehaviour
{
    private bool hasSpawned;
    public GameObject Particles;
    public void Spawn()
    {
        if (!hasSpawned)
        {
            GameObject temp = Instantiate(Particles);
            temp.transform.position = transform.position;
            hasSpawned = true;
        }
    }
}
