/*
 * Holds per-vehicle settings and references in public fields set from the Unity inspector or by
 * other scripts; the class has no methods and reads none of them.
 */
using UnityEngine;

public class CarStats : MonoBehaviour {

	public bool hasSpawnedUnityCar = false;
	public int carType;
	public int carColor;
	public MeshRenderer mesh;
	public Transform carObject;
	public GameObject myTrafficCar;
	public GameObject EnterSpawnHolder;
	public GameObject SpawnedCar;
	public Material[] Materials;
	public GameObject[] rims;
	public bool playerCar = false;
	public bool isTank;
	public bool isBike;
	public bool isHelicopter;
	public bool cantDespawn;
	public GameObject MissionMarker;

}
