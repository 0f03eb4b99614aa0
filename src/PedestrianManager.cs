/*
 * Shares, through the static instance, the live pedestrian count, its cap and the percent spawn
 * chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PedestrianManager : MonoBehaviour
{
    public static PedestrianManager instance;
    public int spawnedCount;
    public int MaxSpawned;
    public List<Node> AllPedestrianNodes;

    public float SpawnChange = 25;

    void Awake()
    {
        instance = this;
    }
}
