/*
 * Holds an undirected graph of nodes reachable from a chosen centre and labels each node with its
 * hop count from that centre. CalculateDistances walks the graph level by level, breadth first.
 * GetAllNodes does a separate breadth-first walk that collects every reachable node, and
 * ForceClearDistances uses it to reset every label. The distance walk skips nodes that already
 * have a distance, so stale distances must be cleared before recalculating or the walk stops at
 * them.
 */
using System;
using System.Collections.Generic;
using ArtCollections;

namespace CaldaRen
{
    public class ProximityNet<T>
    {
        public class Node
        {
            private IList<Node> siblings = new List<Node>();
            private T value;
            private int? distance;

            public Node() { }

            public int? Distance
            {
                get { return distance; }
            }
            internal void SetDistance(int? distance)
            {
                this.distance = distance;
            }


            public IList<Node> Siblings
            {
                get { return siblings; }
            }

            public T Value
            {
                get { return value; }
                set { this.value = value; }
            }

            /// <summary>
            /// Links both directions so each node lists the other, and repeating the call adds no
            /// duplicate entries.
            /// </summary>
            public void ConnectTo(Node other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException("other");
                }

                if (!this.siblings.Contains(other))
                {
                    siblings.Add(other);
                }

                if (!other.siblings.Contains(this))
                {
                    other.siblings.Add(this);
                }
            }

            /// <summary>
            /// Clears its own distance before recursing, so a cycle stops when it comes back to
            /// this node. It only recurses into siblings that still have a distance, so a node
            /// reachable only through an already-cleared node keeps its value.
            /// </summary>
            internal void ClearDistanceRecursively()
            {
                distance = null;

                foreach (Node sibling in siblings)
                {
                    if (sibling.Distance != null)
                    {
                        sibling.ClearDistanceRecursively();
                    }
                }
            }
        }

        private Node centre;


        public Node Centre
        {
            get { return centre; }
            set { centre = value; }
        }

        public void CalculateDistances()
        {
            if (centre != null)
            {
                List<Node> emptyNodes = new List<Node>();
                emptyNodes.Add(centre);
                List<Node> emptyNodesChild = new List<Node>();
                int? currentDistance = 0;

                // Every node in the current level gets its distance before any siblings are
                // scanned, so neighbours in the same level are not queued again. Example: centre A
                // linked to B, and B linked to C, gives A=0, B=1, C=2. A node shared by two nodes
                // of one level may be queued twice, but it gets the same value both times.
                while (emptyNodes.Count > 0)
                {
                    foreach (Node item in emptyNodes)
                    {
                        item.SetDistance(currentDistance);
                    }

                    foreach (Node item in emptyNodes)
                    {
                        foreach (Node sibling in item.Siblings)
                        {
                            if (sibling.Distance == null)
                            {
                                emptyNodesChild.Add(sibling);
                            }
                        }
                    }

                    // Swapping the two lists reuses them: the cleared old level becomes the buffer
                    // for the next level's children.
                    emptyNodes.Clear();
                    List<Node> temp = emptyNodes;
                    emptyNodes = emptyNodesChild;
                    emptyNodesChild = temp;
                    currentDistance++;
                }
            }
        }

        public void ClearDistances()
        {
            if (centre != null)
            {
                centre.ClearDistanceRecursively();
            }
        }

        public void ForceClearDistances()
        {
            if (centre != null)
            {
                ICollection<Node> allNodes = GetAllNodes();
								
                Node allNodeItem;
                
				foreach (Node item in allNodes)
				{
				    allNodeItem = item;
				    allNodeItem.SetDistance(null);
				}
            }
        }

        public ICollection<Node> GetAllNodes()
        {
            LinkedListDictionary<Node, Node> processedNodes =
                new LinkedListDictionary<Node, Node>();

            List<Node> emptyNodes = new List<Node>();
            processedNodes.Add(centre, null);
            emptyNodes.Add(centre);

            while (emptyNodes.Count > 0)
            {
                // Visited nodes are tracked as keys in processedNodes, so each node is queued once
                // even when the graph has cycles.
                Node current = emptyNodes[0];
                emptyNodes.RemoveAt(0);

                foreach (Node sibling in current.Siblings)
                {
                    if (!processedNodes.ContainsKey(sibling))
                    {
                        processedNodes.Add(sibling, null);
                        emptyNodes.Add(sibling);
                    }
                }
            }

            return processedNodes.Keys;
        }
    }
}
