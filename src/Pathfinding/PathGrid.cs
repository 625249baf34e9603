/*
 * Builds, on the first world-point lookup, a grid of nodes centred on this object, each walkable
 * when no unwalkable collider overlaps it, and runs A* over it. FindPath resets every node, then
 * repeatedly takes the best node from a Heap. It relaxes that node's eight neighbours with 10/14
 * step costs under an octile heuristic, and walks parent links back from the end. Node costs,
 * parents and heap slots are shared, so searches over one grid must not overlap.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A grid of nodes centred on this object, walkable where no collider of the unwalkable layers
    /// stands, and the A* search over it.
    /// </summary>
    public class PathGrid : MonoBehaviour
    {
        public LayerMask unwalkableMask;
        public Vector2 gridWorldSize;
        public float nodeRadius;

        private Node[,] grid;
        private int sizeX;
        private int sizeY;

        private void CreateGrid()
        {
            float diameter = nodeRadius * 2;
            // For example, a 10 by 6 area with nodeRadius 0.5 gives 10 by 6 cells, each centred
            // half a cell in from its corner.
            sizeX = Mathf.Max(1, Mathf.RoundToInt(gridWorldSize.x / diameter));
            sizeY = Mathf.Max(1, Mathf.RoundToInt(gridWorldSize.y / diameter));
            grid = new Node[sizeX, sizeY];
            Vector3 bottomLeft = transform.position - new Vector3(gridWorldSize.x / 2, gridWorldSize.y / 2, 0);
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    Vector3 point = bottomLeft + new Vector3(x * diameter + nodeRadius, y * diameter + nodeRadius, 0);
                    // The 0.9 probe stays inside the cell, so a collider lying only in a
                    // neighbouring cell leaves this one walkable.
                    bool walkable = !Physics2D.OverlapCircle(point, nodeRadius * 0.9f, unwalkableMask);
                    grid[x, y] = new Node(walkable, point, x, y);
                }
            }
        }

        public Node NodeFromWorldPoint(Vector3 worldPosition)
        {
            // FindPath relies on this lazy build, reading grid and the sizes only after its
            // lookups.
            if (grid == null)
            {
                CreateGrid();
            }
            Vector3 local = worldPosition - transform.position;
            // A 0..1 fraction across the area, clamped so outside points snap to the edge: with
            // width 10, local x 2.3 gives 0.73 and column 7; a fraction of 1 would index sizeX,
            // hence the Min.
            float percentX = Mathf.Clamp01(local.x / gridWorldSize.x + 0.5f);
            float percentY = Mathf.Clamp01(local.y / gridWorldSize.y + 0.5f);
            int x = System.Math.Min(sizeX - 1, (int)(percentX * sizeX));
            int y = System.Math.Min(sizeY - 1, (int)(percentY * sizeY));
            return grid[x, y];
        }

        private IEnumerable<Node> Neighbours(Node node)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dy = -1; dy <= 1; dy++)
                {
                    int x = node.gridX + dx;
                    int y = node.gridY + dy;
                    if ((dx != 0 || dy != 0) && x >= 0 && x < sizeX && y >= 0 && y < sizeY)
                    {
                        yield return grid[x, y];
                    }
                }
            }
        }

        private static int Distance(Node a, Node b)
        {
            int dx = System.Math.Abs(a.gridX - b.gridX);
            int dy = System.Math.Abs(a.gridY - b.gridY);
            // With dx 3 and dy 1 this is one diagonal and two straight steps: 14 + 20 = 34.
            return dx > dy ? 14 * dy + 10 * (dx - dy) : 14 * dx + 10 * (dy - dx);
        }

        /// <summary>
        /// The waypoints from start to end, start excluded, or null when no path leads there.
        /// </summary>
        public Vector3[] FindPath(Vector3 start, Vector3 end)
        {
            Node startNode = NodeFromWorldPoint(start);
            Node endNode = NodeFromWorldPoint(end);
            if (!endNode.walkable)
            {
                return null;
            }
            foreach (Node node in grid)
            {
                // Nodes keep costs and parents from earlier searches; half of int.MaxValue marks
                // them unreached.
                node.gCost = int.MaxValue / 2;
                node.parent = null;
            }
            startNode.gCost = 0;
            startNode.hCost = Distance(startNode, endNode);
            Heap<Node> open = new Heap<Node>(sizeX * sizeY);
            HashSet<Node> closed = new HashSet<Node>();
            open.Add(startNode);
            while (open.Count > 0)
            {
                Node current = open.RemoveFirst();
                closed.Add(current);
                if (current == endNode)
                {
                    List<Vector3> waypoints = new List<Vector3>();
                    // When start and end share a cell this adds nothing, giving an empty array
                    // rather than null.
                    for (Node node = endNode; node != startNode; node = node.parent)
                    {
                        waypoints.Add(node.worldPosition);
                    }
                    waypoints.Reverse();
                    return waypoints.ToArray();
                }
                foreach (Node neighbour in Neighbours(current))
                {
                    if (!neighbour.walkable || closed.Contains(neighbour))
                    {
                        continue;
                    }
                    int cost = current.gCost + Distance(current, neighbour);
                    bool inOpen = open.Contains(neighbour);
                    // A neighbour is taken when first reached or reached more cheaply; a lower
                    // cost only raises its heap priority, so UpdateItem's upward sift suffices.
                    if (cost < neighbour.gCost || !inOpen)
                    {
                        neighbour.gCost = cost;
                        neighbour.hCost = Distance(neighbour, endNode);
                        neighbour.parent = current;
                        if (inOpen)
                        {
                            open.UpdateItem(neighbour);
                        }
                        else
                        {
                            open.Add(neighbour);
                        }
                    }
                }
            }
            return null;
        }
    }
}
