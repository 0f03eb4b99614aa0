/*
 * Spawns pooled traffic cars along road node segments near this spawner. Node triggers entering
 * the spawner's collider become spawn spots. StartSpawner runs every two seconds: it fills the
 * first few spots, then walks one random spot's segment. It places each car through SpawnCar,
 * which draws from the pool via GetPooledObject. SpawnedNodes holds recently used spot indices so
 * a spot is not refilled at once, and CarManager's spawnedCount caps the total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CarSpawn : PedestrianSpawn
{
    public LayerMask carLayer;
    /// <summary>
    /// Compared with the squared distance from the camera, so a value of 10000 keeps randomly
    /// placed cars more than 100 units from it.
    /// </summary>
    public int SpawnChance;

    /// <summary>
    /// Node colliders on layer 16 are never taken as spawn spots.
    /// </summary>
    int EndRoadLayer = 16;

    private void Start()
    {
        // Only prefabs that are neither tank nor bike go into the pool.
        poolList = new List<GameObject>();
        for (int i = 0; i < ObjectPrefabs.Count; i++)
        {
            CarStats tmpStat = ObjectPrefabs[i].GetComponent<CarStats>();
            if (!tmpStat.isTank && !tmpStat.isBike)
            {
                GameObject obj = Instantiate(ObjectPrefabs[i]);
                obj.transform.SetParent(poolParent.transform);
                obj.SetActive(false);
                poolList.Add(obj);
            }
        }
        SphereCollider = GetComponent<SphereCollider>();
        // The first call comes two seconds later, so the shuffle below still runs before any car
        // is taken.
        InvokeRepeating("StartSpawner", 2, 2);
        // Ordering by a random key, drawn once per car, shuffles the pool so cars come out in a
        // varied order.
        poolList = poolList.OrderBy(x => UnityEngine.Random.value).ToList();
    }

    /// <summary>
    /// Fills the first destroyed (null) slot with a fresh car and returns it. Failing that, it
    /// grows the pool when willGrow is set. Otherwise it hands back a random inactive car, or null
    /// when every pooled car is active.
    /// </summary>
    public override GameObject GetPooledObject()
    {
        for (int i = 0; i < poolList.Count; i++)
        {
            if (poolList[i] == null)
            {
                int id = UnityEngine.Random.Range(0, ObjectPrefabs.Count);
                bool isTank = true;
                bool isBike = true;
                // Both flags start true, so at least one draw always happens. Redrawing rejects
                // tank and bike prefabs, keeping the pool to plain cars.
                while (isTank || isBike)
                {
                    id = UnityEngine.Random.Range(0, ObjectPrefabs.Count);
                    CarStats tmpStat = ObjectPrefabs[id].GetComponent<CarStats>();
                    isTank = tmpStat.isTank;
                    isBike = tmpStat.isBike;
                }
                GameObject obj = Instantiate(ObjectPrefabs[id]);
                obj.transform.SetParent(poolParent.transform);
                obj.SetActive(false);
                poolList[i] = obj;
                return poolList[i];
            }
        }

        // With willGrow set, a new car is made whenever no slot is null, and idle cars in the pool
        // are not looked at.
        if (willGrow)
        {
            int id = UnityEngine.Random.Range(0, ObjectPrefabs.Count);
            bool isTank = true;
            bool isBike = true;
            while (isTank || isBike)
            {
                id = UnityEngine.Random.Range(0, ObjectPrefabs.Count);
                CarStats tmpStat = ObjectPrefabs[id].GetComponent<CarStats>();
                isTank = tmpStat.isTank;
                isBike = tmpStat.isBike;
            }
            GameObject obj = Instantiate(ObjectPrefabs[id]);
            obj.transform.SetParent(poolParent.transform);
            poolList.Add(obj);
            return obj;
        }
        List<GameObject> inactiveCars = new List<GameObject>();
        foreach (GameObject g in poolList)
        {
            if (!g.activeInHierarchy)
                inactiveCars.Add(g);
        }
        // A null return makes SpawnCar report failure, and StartSpawner then stops its current
        // loop.
        if (inactiveCars.Count != 0)
            return inactiveCars[UnityEngine.Random.Range(0, inactiveCars.Count)];
        else
            return null;

    }

    void OnTriggerEnter(Collider other)
    {
        // Pedestrian spawners and end-of-road nodes are ignored; any other collider carrying a
        // Node becomes a spawn spot.
        if (other.tag != "PedestrianSpawn" && other.gameObject.layer != EndRoadLayer)
        {
            if (other.GetComponent<Node>() != null)
            {

                SpawnSpots.Add(other.GetComponent<Node>());
                // FindIndex gives the first match, so a node that enters twice is listed twice but
                // keeps its first index.
                int index = SpawnSpots.FindIndex(d => d == other.GetComponent<Node>());
                other.GetComponent<Node>().myIndexInSpawnList = index;
            }
        }
    }

    /// <summary>
    /// Does nothing once spawnedCount reaches MaxSpawned. The cap is checked again before each car,
    /// because every spawn raises the count.
    /// </summary>
    void StartSpawner()
    {
        if (CarManager.instance.spawnedCount < CarManager.instance.MaxSpawned)
        {
            // The `i <= 10` test limits this pass to the first 11 spots, even when more are
            // registered.
            for (int i = 0; (i < SpawnSpots.Count && i <= 10); ++i)
            {
                if (SpawnSpots[i].NodeConnections.Count != 0)
                {
                    float dist = (SpawnSpots[i].transform.position - SpawnSpots[i].NodeConnections[0].gameObject.transform.position).sqrMagnitude;
                    // 2500 is 50 squared, so only segments longer than 50 units get a car.
                    if (dist > 2500 && CarManager.instance.spawnedCount < CarManager.instance.MaxSpawned)
                    {
                        // The car lands at a random fraction of the way from the spot to its first
                        // connection.
                        Vector3 posSpawn = Vector3.Lerp(SpawnSpots[i].transform.position, SpawnSpots[i].NodeConnections[0].gameObject.transform.position, UnityEngine.Random.value);
                        if (CarManager.instance.spawnedCount < CarManager.instance.MaxSpawned && !SpawnedNodes.Contains(i))
                        {
                            // An empty pool spawns nothing, so the spot is not recorded.
                            if (!SpawnCar(SpawnSpots[i].gameObject, posSpawn))
                                break;
                            // SpawnedNodes acts as a queue capped at MaxSpawned. With a cap of 3,
                            // [2, 5, 7] becomes [5, 7, 9] when spot 9 is added.
                            if (SpawnedNodes.Count != 0 && SpawnedNodes.Count == CarManager.instance.MaxSpawned)
                                SpawnedNodes.RemoveAt(0);
                            SpawnedNodes.Add(i);
                        }
                    }
                }
            }
            int randomIndex = UnityEngine.Random.Range(0, SpawnSpots.Count);
            // Index 0 is never chosen in this pass.
            if (randomIndex != 0)
            {
                Transform tmpTransform = SpawnSpots[randomIndex].transform;
                Node tmpNode = tmpTransform.GetComponent<Node>();

                if (tmpNode.NodeConnections.Count != 0)
                {
                    float dist = Vector3.SqrMagnitude(tmpTransform.transform.position - tmpNode.NodeConnections[0].gameObject.transform.position);
                    // dist is squared, so a 100-unit segment gives 10000 / 2500 = 4 tries, and a
                    // 40-unit one gives 1600 / 2500, rounded up to 1.
                    int count = Mathf.CeilToInt(dist / 2500);
                    float add = 0;
                    for (int i = 0; i < count; ++i)
                    {
                        float random = UnityEngine.Random.value;
                        if (random + add >= 1)
                            break;
                        // Each try draws a new fraction and shifts it by 0.1 per car already
                        // placed in this loop. Once the sum reaches 1 the loop ends, so cars stay
                        // on the segment.
                        Vector3 pos = Vector3.Lerp(tmpTransform.transform.position, tmpNode.NodeConnections[0].gameObject.transform.position, random + add);
                        // A spot spawned on in an earlier pass is skipped; this loop's own cars
                        // (add above 0) do not stop it.
                        if (CarManager.instance.spawnedCount < CarManager.instance.MaxSpawned && (add > 0 || !SpawnedNodes.Contains(randomIndex)))
                        {
                            // A car is placed only if it is far enough from the camera and passes
                            // a percent roll against CarManager's SpawnChange. For example, a
                            // SpawnChange of 30 lets about 30% of tries through.
                            if ((pos - mainCam.transform.position).sqrMagnitude > SpawnChance && UnityEngine.Random.value * 100 < CarManager.instance.SpawnChange)
                            {
                                if (!SpawnCar(tmpTransform.gameObject, pos))
                                    break;
                                if (!SpawnedNodes.Contains(randomIndex))
                                {
                                    if (SpawnedNodes.Count != 0 && SpawnedNodes.Count == CarManager.instance.MaxSpawned)
                                        SpawnedNodes.RemoveAt(0);
                                    SpawnedNodes.Add(randomIndex);
                                }
                                add += 0.1f;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes a pooled car, restores its traffic form if it was driven, and starts it on the node.
    /// Returns false when the pool had no car to give.
    /// </summary>
    bool SpawnCar(GameObject spawnPlace, Vector3 position)
    {
        NodeNetwork tmpNetwork = spawnPlace.transform.root.GetComponent<NodeNetwork>();

        GameObject tmp = GetPooledObject();

        if (tmp == null)
        {
            return false;
        }

        CarStats tmpStats = tmp.GetComponent<CarStats>();

        // The index is saved in carColor so CarSwitcher can paint the drivable car the same
        // colour.
        int Randommaterial = UnityEngine.Random.Range(0, tmpStats.Materials.Length);
        tmpStats.carColor = Randommaterial;
        tmpStats.mesh.material = tmpStats.Materials[Randommaterial];
        if (tmpStats.hasSpawnedUnityCar)
        {
            // This undoes CarSwitcher.GetUnityCar. It adds back the Rigidbody that GetUnityCar
            // removed, moves the traffic model under carObject again, and parks the hidden
            // drivable car under it. hasSpawnedUnityCar stays true, so that drivable car is reused
            // later.
            tmp.AddComponent<Rigidbody>();
            tmpStats.myTrafficCar.transform.SetParent(tmpStats.carObject.transform, false);
            tmpStats.SpawnedCar.SetActive(false);
            tmpStats.SpawnedCar.transform.SetParent(tmpStats.myTrafficCar.transform, false);
            tmpStats.myTrafficCar.transform.localPosition = new Vector3(0, 0, 0);
            tmpStats.myTrafficCar.transform.localEulerAngles = new Vector3(0, 0, 0);
            tmpStats.EnterSpawnHolder.transform.SetParent(tmpStats.myTrafficCar.transform, false);

            tmpStats.myTrafficCar.SetActive(true);
            tmp.GetComponent<TrafficCar>().enabled = true;
        }
        tmp.SetActive(true);

        // The car lands at the point StartSpawner picked and checked.
        tmp.transform.position = position;
        // The car faces the same way as the spawn node.
        tmp.transform.rotation = spawnPlace.transform.rotation;

        TrafficCar tCar = tmp.GetComponent<TrafficCar>();

        // The body is kinematic and gravity-free, so the car moves only as TrafficCar moves it.
        Rigidbody tmpRigidBody = tmp.GetComponentInChildren<Rigidbody>();
        tmpRigidBody.useGravity = false;
        tmpRigidBody.isKinematic = true;

        tCar.enabled = true;

        // Each car gets a random cruise speed from 5 to 10 and starts at that speed.
        tCar.MoveSpeed = UnityEngine.Random.Range(5.0f, 10.0f);
        tCar.curSpeed = tCar.MoveSpeed;
        // The start node is set before Init runs.
        tCar.SetNode(spawnPlace.GetComponent<Node>());

        tCar.Init();

        // This count is what every cap check in StartSpawner reads.
        CarManager.instance.spawnedCount++;

        tmp.GetComponent<RadioReciever>().SetVolume(RadioTransmitter.instance.initialVolume);
        return true;
    }
}
