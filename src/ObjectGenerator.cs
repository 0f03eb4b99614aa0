using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectGenerator : MonoBehaviour {
    [System.Serializable]
    public class TagPrefab
    {
        /// <summary>
        /// Compared exactly against each scene object's tag.
        /// </summary>
        public string tag; 
        //basically this int ties the object marked with tagIndex Xth to be replaced with the prefab with the matching tagIndex.
        public int tagIndex;
        /// <summary>
        /// Decides whether Generate(true) or Generate(false) handles this entry.
        /// </summary>
        public bool isPrimaryObject; 
        /// <summary>
        /// Needs at least one entry whenever the tag matches a scene object.
        /// </summary>
        public List<GameObject> prefabs = new List<GameObject>();
    }

    [SerializeField]
    public TagPrefab[] TagPrefabs; //deprecated replace with list.
    public List<TagPrefab> tagPrefabs = new List<TagPrefab>();
    
	public GameObject[] allGameObjectsInScene; //this gonna contain all the objects that is not a prefab pretty much(scene objects) in the scene pretty much. I need to generate by tags.
	public GameObject generatedPrefabs; //contains all the prefabs in both Primary and Secondary

	void Awake()
	{
		Destroy (this.gameObject);
	}
	
	/// <summary>
	/// Any existing container with the same name is removed first, so repeated runs replace earlier
	/// output instead of stacking copies.
	/// </summary>
	public void Generate(bool isPrimary)
	{
        //generate Prefabs created.
        if (isPrimary)
        {
            if (GameObject.Find("GeneratedPrimaryPrefabs") != null)
            {
                DestroyImmediate(GameObject.Find("GeneratedPrimaryPrefabs"));
            }
            GameObject primaryPrefabs = new GameObject();
            primaryPrefabs.transform.name = "GeneratedPrimaryPrefabs";
            GeneratePrefabs(primaryPrefabs, isPrimary);
        }
        else
        {
            if (GameObject.Find("GeneratedSecondaryPrefabs") != null)
            {
                DestroyImmediate(GameObject.Find("GeneratedSecondaryPrefabs"));
            }
            GameObject secondaryPrefabs = new GameObject();
            secondaryPrefabs.transform.name = "GeneratedSecondaryPrefabs";
            GeneratePrefabs(secondaryPrefabs, isPrimary);
        }
	}

    public void GeneratePrefabs(GameObject generatedPrefab, bool isPrimary)
    {
        GameObject _node;
        // Snapshot taken before instantiating, so newly spawned prefabs are never matched
        // themselves. Only active objects are returned.
        GameObject[] _allGameObjectsInScene = FindObjectsOfType(typeof(GameObject)) as GameObject[]; //find all game objects / Scene Objects.
        foreach (TagPrefab tagPrefab in tagPrefabs)
        {
            if (tagPrefab.isPrimaryObject != isPrimary)//if the tag prefab is not primary , skip.
            {
                continue;
            }
            for (int i = 0; i < _allGameObjectsInScene.Length; i++) //check every game objects if they have matching tag
            {
                
                _node = _allGameObjectsInScene[i].gameObject; //_node will now contain the GameObject within the GameObject array at index i.

                if (_node.tag == tagPrefab.tag)
                {
                    // The integer Random.Range excludes its maximum, so the index stays within
                    // 0..Count-1.
                    GameObject _prefab = Instantiate(tagPrefab.prefabs[Random.Range(0, tagPrefab.prefabs.Count)]); //generate ONE random Matching Prefab
                    _prefab.transform.position = _node.transform.position; //Position set first to node, so that the prefab will be instantiated into node's position
                    _prefab.transform.rotation = _node.transform.rotation; //Rotation set as well

                    // The placeholder must have a MeshRenderer. It is hidden rather than removed,
                    // so later runs still find it.
                    _node.GetComponent<MeshRenderer>().enabled = false; //disable meshrenderer so that no mesh will appear
                    // Setting parent keeps the world position and rotation just copied.
                    _prefab.transform.parent = generatedPrefab.transform; // prefab instantiated will be parented to generated prefab
                }
            }
        }
    }

	//connect roads, doesnt need to be toggled when using prefabs
    public void ConnectRoads()
    {
        //traffics first has to be connected
        GameObject _trafficNodeMaster = GameObject.Find("TrafficNodeMaster");
        // Only direct children holding a child named EndNodes contribute, and each EndNodes child
        // is one end point.
        if (_trafficNodeMaster != null)
        {
            List<Transform> endNodesHolder = new List<Transform>();
            foreach (Transform road in _trafficNodeMaster.transform)
            {
                if (road.FindChild("EndNodes") != null)
                {
                    Transform endnodes = road.FindChild("EndNodes");
                    foreach (Transform endnode in endnodes.transform)
                    {
                        Debug.Log("HowMany?");
                        endNodesHolder.Add(endnode);
                    }
                }
            }

            DesideShortestRoad(endNodesHolder); //Call a method that calculate shortest road
        }
    }

    //This Method "decides" on what endnodes to be connected. It calculates by getting the shortest distance from one node to another, eventhough 
    //more than 2 nodes have the shortest distance.
    private void DesideShortestRoad(List<Transform> endNodesHolder)
    {
        //Initialize all roads first, Instead of getting the distance at the very beginning where all Endnode has not yet set their distances, 
        //We should get the distances of all the nodes then calculate later.
        for (int i = 0; i < endNodesHolder.Count; i++)
        {
            //Node Script is on the object, and it contains iteself the gameobject name, and its position to easily reference.
            Node _node = endNodesHolder[i].GetComponent<Node>();
            _node.nearestNode = null; //this is what component.linknearestnode checks whether the node isnt occupied first.
            _node.distances.Clear();
            // distances[j] is the distance to endNodesHolder[j], including itself (0), so indices
            // stay aligned with the list.
            for (int j = 0; j < endNodesHolder.Count; j++)
            {
                //get the distances of every nodes
                _node.distances.Add(Vector3.Distance(endNodesHolder[i].position, endNodesHolder[j].position));
            }
        }

        //Loop through them again

        for (int i = 0; i < endNodesHolder.Count; i++)
        {
			Node _node = endNodesHolder[i].GetComponent<Node>();//get the node component, which contains the distances info

            // Start above every distance, so the nearest node of another road always wins.
            float _shortestDistance = Mathf.Infinity;

            //the nearest node will be inputted by calculating the distances here. it is done using 1 shortest distance plus the next next and next
            for (int j = 0; j < _node.distances.Count; j++)
            {
                // Skip zero distances (itself or a coincident node) and nodes sharing this node's
                // EndNodes parent. Example: distances [0,5,3,8] take 5, then 3, so node 2
                // wins.
                if (_node.distances[j] < _shortestDistance && _node.distances[j] != 0 && _node.transform.parent != endNodesHolder[j].transform.parent )
                {
                    _shortestDistance = _node.distances[j];
                    _node.nearestNode = endNodesHolder[j].gameObject;
                }         
            }

            //Link the nearest Prefab To point
            _node.LinkNearestPrefab();
        }
    }
}
