/*
 * A breadth-first search from one node over its neighboers links, stepping only onto active nodes.
 * It answers whether the node still connects to Grid.instance.topNode.
 */
using System.Collections.Generic;

namespace A_pathfinding
{
    public static class Pathfinding
    {
        /// <summary>
        /// True when the node reaches Grid.instance.topNode through active nodes.
        /// </summary>
        public static bool FindBallPath(Node start)
        {
            // The start counts as seen even when it is not active itself.
            var seen = new HashSet<Node> { start };
            var open = new Queue<Node>();
            open.Enqueue(start);
            while (open.Count > 0)
            {
                var node = open.Dequeue();
                if (node == Grid.instance.topNode)
                    return true;
                foreach (var next in node.neighboers)
                {
                    // seen.Add fails on repeats, so each node is queued at most once; null links
                    // are skipped.
                    if (next != null && next.isActive && seen.Add(next))
                        open.Enqueue(next);
                }
            }
            return false;
        }
    }
}
