/*
 * Holds the serialized node lists of a road network, namely all nodes, begin nodes and end nodes,
 * plus cells that each group nodes around a pivot, along with the names of a spawn layer and tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Serialization;

public class NodeNetwork : MonoBehaviour
{
    public List<Node> Nodes = new List<Node>();
    public List<Node> EndNodes = new List<Node>();
    public List<Node> BeginNodes = new List<Node>();
    public List<Cell> Cells = new List<Cell>();
    public bool IsClockWise;
    public string spawnLayer;
    public string spawnTag;
    
    [Serializable]
    public class Cell {
        public Vector3 Pivot;
        public List<Node> Nodes = new List<Node>();
    }
}
