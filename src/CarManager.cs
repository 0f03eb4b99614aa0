/*
 * Exposes the spawn counters and traffic nodes through a static instance that Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarManager : MonoBehaviour {
	public static CarManager instance;

	public int spawnedCount;
	public int MaxSpawned;

	public List<Node> AllTrafficNodes;

	
	public float SpawnChange = 25;

	void Awake()
	{
		instance = this;
	}

}
