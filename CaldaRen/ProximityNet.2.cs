using System;
using System.Collections.Generic;
using ArtCollections;

namespace CaldaRen
{   
    /// <summary>
    /// Represents a network of items where each item has a some immediate <see cref="Node.Siblings"/>.
    /// </summary>
    public class ProximityNet<T>
    {
        // tell me where the guy is standing, and then I'll tell you where all
        // the guys are standing... and how far they are...

        private Node centre;

        /// <summary>
        /// Gets or sets the central most <see cref="Node"/>.
        /// </summary>
        public Node Centre 
        {
            get { return this.centre; }
            set { centre = value; }
        }

        /// <summary>
        /// Calculates the distances of each node in the ProximityNet
        /// from the <see cref="Centre"/> node. The resulting
        /// distances can be accessed through each node's
        /// <see cref="Node.Distance"/> property. The number of
        /// steps from the <see cref="Centre"/> node is the distance.
        /// </summary>
        /// <remarks>The CalculateDistances method uses a breadth-first 
        /// search algorithm to calculate the distances. Performance is 
        /// optimized by only calculating missing distances.</remarks>
        public void CalculateDistances()
        {
            // With no centre nothing is reached and every distance stays as it was.
            if (centre != null)
            {
                List<Node> nodes = new List<Node>();
                nodes.Add(centre);
                List<Node> sobs = new List<Node>();

                int step = 0;

                while (nodes.Count > 0)
                {
                    // Every node of this layer gets its step before any siblings are gathered, so
                    // a sibling in the same layer already has a distance and is not queued again.
                    // For centre A linked to B and C, and B linked to D: A is 0, B and C are 1, D
                    // is 2.
                    foreach (var n in nodes)
                        n.SetDistance(step);

                    // A sibling shared by two nodes of this layer is queued twice and simply gets
                    // the same step twice. Nodes that already hold a distance, even one left from
                    // an earlier run, are never queued, so anything reached only through them
                    // keeps its old value; clear distances first when the centre or the links
                    // change.
                    foreach (var n in nodes)
                        foreach (var sib in n.Siblings)
                            if (sib.Distance == null)
                                sobs.Add(sib);

                    // The finished layer is emptied and swapped in as the next collection list, so
                    // sobs is always empty at the top of the loop. Every queued node gets a
                    // distance, so the loop ends once a layer finds no unset siblings.
                    nodes.Clear();
                    // switch em
                    var tmpSwitch = nodes;
                    nodes = sobs;
                    sobs = tmpSwitch;

                    step++;
                }

            }
        }

        /// <summary>
        /// Clears all distances for the <see cref="Node"/>s in the ProximityNet.
        /// </summary>
        public void ClearDistances()
        {
            // Clears outward from the centre only through nodes that still hold a distance; a node
            // whose distance is already null stops the walk, so nodes beyond it keep theirs.
            // ForceClearDistances reaches every connected node.
            if (centre != null)
                centre.ClearDistance();
        }
        /// <summary>
        /// Forces each <see cref="Node.Distance"/> to be null (in particular
        /// the <see cref="Node.Distance"/> for the <see cref="Centre"/> node).
        /// </summary>
        public void ForceClearDistances()
        {
            if (centre != null)
            {
                ICollection<Node> ans = GetAllNodes();
                foreach(Node an in ans) 
                    an.SetDistance(null);
            }
        }
        /// <summary>
        /// Returns every node linked to the centre by any chain of siblings, centre included;
        /// unconnected nodes are not in the result. The dictionary serves only as a visited set and
        /// its values are always null.
        /// </summary>
        public ICollection<Node> GetAllNodes()
        {
            LinkedListDictionary<Node, Node> allTheNodes = new LinkedListDictionary<Node, Node>();
            List<Node> notYetProcessed = new List<Node>();

            allTheNodes.Add(centre, null);
            notYetProcessed.Add(centre);
            
            while (notYetProcessed.Count > 0)
            {
                Node currentNode = notYetProcessed[0];
                // Taking from the front makes this a breadth-first walk; a node is queued only
                // when first added to the visited set, so cycles end.
                notYetProcessed.RemoveAt(0);

                foreach (Node sibling in currentNode.Siblings)
                {
                    if (!allTheNodes.ContainsKey(sibling))
                    {
                        allTheNodes.Add(sibling, null);
                        notYetProcessed.Add(sibling);
                    }
                }
            }

            return allTheNodes.Keys;
        }

        /// <summary>
        /// Represents a single node in the ProximityNet. Each node
        /// manages its immediate siblings in the <see cref="Siblings"/>
        /// property.
        /// </summary>
        public class Node
        {
            private T nodeValue;

            /// <summary>
            /// For Internal Use only... gets the number of positions away from
            /// the <see cref="ProximityNet{T}.Centre"/>.
            /// </summary>
            /// <remarks>To calculate the distances for all the nodes, call the
            /// <see cref="CalculateDistances"/> method.</remarks>
            public Nullable<int> Distance
            {
                // Null means the node has not been reached since distances were last cleared.
                get { return this.distance; }
            }

            // INTERNAL
            internal void SetDistance(Nullable<int> value)
            {
                distance = value;
            }

            /// <summary>
            /// Gets a collection of nodes that are immediate siblings to the current
            /// <see cref="Node"/>. 
            /// </summary>
            public IList<Node> Siblings
            {
                // This is the node's own list, so adding to it directly makes a one-way link;
                // ConnectTo keeps links on both sides.
                get { return this.siblings; }
            }

            /// <summary>
            /// Gets or sets the value that is assigned to this node.
            /// </summary>
            public T Value
            {
                get { return this.nodeValue; }
                set { nodeValue = value; }
            }

            /// <summary>
            /// Connects the current node to the other node as a sibling. The other node is
            /// added the current node's <see cref="Siblings"/> collection, and the current node
            /// is added to the other node's <see cref="Siblings"/> collection.
            /// </summary>
            /// <param name="other">The node to connect to as a sibling.</param>
            public void ConnectTo(Node other)
            {
                if (other == null)
                    throw new ArgumentNullException("other");

                // Each check keeps a link from being stored twice, so calling this again, or from
                // the other node, changes nothing. Connecting a node to itself stores it once.
                if (!siblings.Contains(other))
                    siblings.Add(other);
                if (!other.siblings.Contains(this))
                    other.siblings.Add(this);
            }

            // INTERNAL

            internal void ClearDistance() //force clear
            {
                Node sib;
                // Distance is cleared before the siblings are visited, so a cycle leads back to a
                // null distance and the recursion stops there.
                distance = null;
                foreach (var s in siblings)
                {
                    sib = s;
                    if (sib.distance == null)
                        continue; //been here done that
                    sib.ClearDistance();
                }
            }

            private IList<Node> siblings = new List<Node>();
            private Nullable<int> distance = null;
        }
    }
}
