/*
 * Marks a waypoint of the route graph, whose NodeConnections are the targets an NPC picks from at
 * random and whose inUse flag shows that an NPC holds it. Runs in edit mode as well.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Node : MonoBehaviour {

    public bool inUse;
    [System.NonSerialized]
    public Node replacementNode;
    public List<Node> NodeConnections = new List<Node>();
    public List<Node> SwitchLaneNodes = new List<Node>();
    public List<Node> AStarNodes = new List<Node>();
    public List<float> distances = new List<float>();
    public GameObject nearestNode;
    public int myIndexInSpawnList;


    /// <summary>
    /// Links to the nearest node as the only connection, but only when the node has no connections,
    /// and it clears distances.
    /// </summary>
    public void LinkNearestPrefab() {
        if (nearestNode != null && NodeConnections.Count == 0) {
            NodeConnections.Add(nearestNode.GetComponent<Node>());
            distances.Clear();
        }
    }
}
