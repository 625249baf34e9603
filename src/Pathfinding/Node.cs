using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A cell of the path grid. Costs are in tenths of a cell: 10 straight, 14 diagonal.
    /// </summary>
    public class Node : IHeapItem<Node>
    {
        public bool walkable;
        public Vector3 worldPosition;
        public int gridX;
        public int gridY;
        public int gCost;
        public int hCost;
        public Node parent;

        public Node(bool walkable, Vector3 worldPosition, int gridX, int gridY)
        {
            this.walkable = walkable;
            this.worldPosition = worldPosition;
            this.gridX = gridX;
            this.gridY = gridY;
        }

        public int fCost
        {
            get { return gCost + hCost; }
        }

        public int HeapIndex { get; set; }

        /// <summary>
        /// Positive when this node comes first: the lower total cost, then the nearer to the end.
        /// </summary>
        public int CompareTo(Node other)
        {
            int compare = fCost.CompareTo(other.fCost);
            if (compare == 0)
            {
                compare = hCost.CompareTo(other.hCost);
            }
            return -compare;
        }
    }
}
