/*
 * Keeps a pool of pedestrian objects and, every two seconds after a two-second start, places some
 * along the path segments of nodes inside its sphere trigger. Nodes tagged PedestrianSpawn join
 * SpawnSpots when they enter the sphere and leave when they exit. StartSpawner respects the
 * manager's count and cap, and uses SpawnedNodes, indices into SpawnSpots, to skip spots used
 * recently. SpawnPedestrian takes an object from the pool, or a given mission pedestrian, and sets
 * it walking.
 */
using System.Collections.Generic;
using UnityEngine;

public class PedestrianSpawn : MonoBehaviour
{
    [HideInInspector]
    public SphereCollider SphereCollider;
    public Camera mainCam;
    /// <summary>
    /// Stays at 0, so Update keeps the spawner level and lets it turn only about y.
    /// </summary>
    private float lockPos;

    public Vector3 cameraZone;
    [HideInInspector]
    public int spawnDelay = 150;
    [HideInInspector]
    public int spawnCurrent;
    public List<GameObject> ObjectPrefabs = new List<GameObject>();
    public List<Node> SpawnSpots = new List<Node>();
    /// <summary>
    /// Indices of SpawnSpots used recently, kept to at most MaxSpawned entries, with the oldest
    /// dropped first.
    /// </summary>
    public List<int> SpawnedNodes = new List<int>();

    public List<GameObject> poolList;
    public GameObject poolParent;
    public int pooledAmount;
    public bool willGrow;
    public bool busy;

    void Start()
    {
        spawnCurrent = 0;
        poolList = new List<GameObject>();
        // Each pooled object is a random prefab, parented under poolParent and inactive until
        // spawned.
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(ObjectPrefabs[Random.Range(0, ObjectPrefabs.Count)]);
            obj.transform.SetParent(poolParent.transform);
            obj.SetActive(false);
            poolList.Add(obj);
        }
        SphereCollider = GetComponent<SphereCollider>();
        InvokeRepeating("StartSpawner", 2f, 2f);
    }
    /// <summary>
    /// Returns the first slot whose object is inactive, and gives a slot whose object was destroyed
    /// a fresh inactive copy. When every object is in use, it adds one more only if willGrow is
    /// set, leaving it as instantiated rather than deactivated; otherwise it returns null.
    /// </summary>
    public virtual GameObject GetPooledObject()
    {
        for (int i = 0; i < poolList.Count; i++)
        {
            if (!poolList[i])
            {
                GameObject obj = Instantiate(ObjectPrefabs[Random.Range(0, ObjectPrefabs.Count)]);
                obj.transform.SetParent(poolParent.transform);
                obj.SetActive(false);
                poolList[i] = obj;
                return poolList[i];
            }

            if (!poolList[i].activeInHierarchy)
            {
                return poolList[i];
            }
        }
        if (willGrow == true)
        {
            GameObject obj = Instantiate(ObjectPrefabs[Random.Range(0, ObjectPrefabs.Count)]);
            obj.transform.SetParent(poolParent.transform);
            poolList.Add(obj);
            return obj;
        }
        return null;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PedestrianSpawn")
        {
            SpawnSpots.Add(other.GetComponent<Node>());
            // Stores the node's position in the list on the node itself.
            var i = SpawnSpots.FindIndex(d => d == other.GetComponent<Node>());
            other.GetComponent<Node>().myIndexInSpawnList = i;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // A node out of the sphere is no spawn spot any more, and comes back once if it enters again.
        SpawnSpots.Remove(other.GetComponent<Node>());
    }

    void Update()
    {
        transform.rotation = Quaternion.Euler(lockPos, transform.rotation.eulerAngles.y, lockPos);
    }
    void StartSpawner()
    {
        if (PedestrianManager.instance.spawnedCount < PedestrianManager.instance.MaxSpawned)
        {
            // Only the first eleven spots, indices 0 to 10, are tried on each call.
            for (int i = 0; i < SpawnSpots.Count && i <= 10; i++)
            {
                if (SpawnSpots[i].NodeConnections.Count != 0)
                {
                    var sqrLen = (SpawnSpots[i].transform.position - SpawnSpots[i].NodeConnections[0].gameObject.transform.position).sqrMagnitude;

                    // Only segments longer than 50 units (a squared length over 2500) are used;
                    // the spawn point is a random spot on the line to the node's first connection.
                    if (sqrLen > 2500 && PedestrianManager.instance.spawnedCount < PedestrianManager.instance.MaxSpawned)
                    {
                        Vector3 lerp = Vector3.Lerp(SpawnSpots[i].transform.position, SpawnSpots[i].NodeConnections[0].gameObject.transform.position, Random.value);

                        if (PedestrianManager.instance.spawnedCount < PedestrianManager.instance.MaxSpawned && !SpawnedNodes.Contains(i))
                        {
                            // An empty pool spawns nothing, so the spot is not recorded.
                            if (!SpawnPedestrian(SpawnSpots[i].gameObject, lerp))
                                break;

                            // Drops the oldest entry once the list holds MaxSpawned indices, so a
                            // spot becomes usable again later.
                            if (SpawnedNodes.Count != 0 && SpawnedNodes.Count == PedestrianManager.instance.MaxSpawned)
                            {
                                SpawnedNodes.RemoveAt(0);
                            }
                            SpawnedNodes.Add(i);
                        }
                    }
                }
            }

            // A second pass works on one random spot. Index 0 is never chosen here, and an empty
            // list yields 0, so the pass is skipped.
            int rand = Random.Range(0, SpawnSpots.Count);

            if (rand != 0)
            {
                Transform SpawnSpot = SpawnSpots[rand].transform;
                Node target = SpawnSpot.GetComponent<Node>();

                if (target.NodeConnections.Count != 0)
                {
                    Vector3 distance = SpawnSpot.transform.position - target.NodeConnections[0].gameObject.transform.position;
                    var sqrLen = Vector3.SqrMagnitude(distance);
                    // One round per 2500 of squared length, rounded up: a 120-unit segment gives
                    // 14400 / 2500 = 5.76, so 6 rounds.
                    int Rounds = Mathf.CeilToInt(sqrLen / 2500);

                    for (int i = 0; i < Rounds; i++)
                    {
                        Vector3 lerp = Vector3.Lerp(SpawnSpot.transform.position, target.NodeConnections[0].gameObject.transform.position, Random.value);
                        // Each round spawns with SpawnChange percent odds; once one lands, rand is
                        // in SpawnedNodes, so the later rounds spawn nothing.
                        if (PedestrianManager.instance.spawnedCount < PedestrianManager.instance.MaxSpawned && !SpawnedNodes.Contains(rand) && (Random.value * 100) < PedestrianManager.instance.SpawnChange)
                        {
                            if (!SpawnPedestrian(SpawnSpot.gameObject, lerp))
                                break;
                            if (!SpawnedNodes.Contains(rand))
                            {
                                if (SpawnedNodes.Count != 0 && SpawnedNodes.Count == PedestrianManager.instance.MaxSpawned)
                                {
                                    SpawnedNodes.RemoveAt(0);
                                }
                                SpawnedNodes.Add(rand);
                            }
                        }
                    }
                }
            }
        }
    }

    // Returns false when the pool had no pedestrian to give.
    public bool SpawnPedestrian(GameObject spawnPlace, Vector3 position, GameObject missionPedestrian = null)
    {
        GameObject curObject;
        NodeNetwork network = FindObjectOfType<NodeNetwork>();

        // A mission pedestrian is placed directly, bypassing the pool.
        if (missionPedestrian == null)
        {
            curObject = GetPooledObject();
        }
        else
        {
            curObject = missionPedestrian;
        }

        if (curObject == null)
            return false;

        curObject.transform.position = position;
        curObject.transform.rotation = spawnPlace.transform.rotation;

        curObject.SetActive(true);

        Pedestrian tempPedestrian = curObject.GetComponent<Pedestrian>();
        // Init resets the per-spawn flags and restarts the visibility check before the walk values
        // below are set.
        tempPedestrian.Init();
        tempPedestrian.DisableRagdoll();

        // Every pedestrian reads the Fire flag from the animator on the object tagged Player.
        tempPedestrian.PlayerAnimator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        tempPedestrian.MoveSpeed = UnityEngine.Random.Range(1f, 2f);
        tempPedestrian.curSpeed = tempPedestrian.MoveSpeed;
        tempPedestrian.Animator = curObject.GetComponentInChildren<Animator>();
        // A starting speed of 1 to 2 plays at an animation rate of about 1.0 to 1.35.
        tempPedestrian.Animator.SetFloat("MovingSpeed", (tempPedestrian.curSpeed / 2.85f - 0.35f) + 1f);
        tempPedestrian.Animator.SetFloat("HeavyWalk", UnityEngine.Random.Range(0f, 1f));
        tempPedestrian.SetNode(spawnPlace.GetComponent<Node>());
        // The walking direction comes from the first NodeNetwork found in the scene.
        tempPedestrian.WalkClockWise = network.IsClockWise;
        PedestrianManager.instance.spawnedCount++;

        // Pooled pedestrians always lose CannotDestroy; a mission pedestrian keeps its own
        // setting.
        if (missionPedestrian == null)
        {
            tempPedestrian.CannotDestroy = false;
        }

        // Restores full health and the alive flag, after EnableRagdoll may have zeroed both.
        tempPedestrian.SetAlive();
        return true;
    }
}
