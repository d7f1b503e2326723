using System.Collections.Generic;
using UnityEngine;

namespace A_pathfinding
{
    /// <summary>
    /// One slot of the search graph; isActive while a ball holds it.
    /// </summary>
    public class Node
    {
        public bool isActive;
        public Vector3 worldPosition;
        public int gridX;
        public int gridY;
        public List<Node> neighboers = new List<Node>();
    }
}
