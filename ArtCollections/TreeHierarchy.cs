using System;
using System.Collections.Generic;

namespace ArtCollections
{
    /// <summary>
    /// The order in which a tree lists its nodes level by level or branch by branch.
    /// </summary>
    public enum TreeTransversalType
    {
        /// <summary>
        /// Each node is followed by its whole subtree before the next sibling (pre-order).
        /// </summary>
        DepthFirst = 0,
        /// <summary>
        /// All nodes of one level come before any node of the next level.
        /// </summary>
        BreathFirst = 1
    }

    public partial class Tree<T>
    {
        public partial class Node
        {
            /// <summary>
            /// Makes a node holding the value, with no parent and no children.
            /// </summary>
            public Node(T value)
            {
                value_ = value;
            }

            /// <summary>
            /// Any object the caller wants to keep with the node.
            /// </summary>
            public object Tag { get; set; }

            /// <summary>
            /// Adds a new child node holding the value, after the existing children.
            /// </summary>
            public void Add(T value)
            {
                Add(new Node(value));
            }

            /// <summary>
            /// Takes the child out of this node; it keeps its own subtree.
            /// </summary>
            internal void Detach(Node child)
            {
                children_.Remove(child);
                child.parent_ = null;
            }
        }

        /// <summary>
        /// The order that Flatten gives the top-level nodes.
        /// </summary>
        public TreeTransversalType EnumerationTransversalType { get; set; }

        /// <summary>
        /// The top-level nodes: the Root and its siblings.
        /// </summary>
        public IEnumerable<Node> RootSiblings
        {
            get
            {
                foreach (Node node in children_)
                    yield return node;
            }
        }

        private void AddTopLevel(Node node)
        {
            node.parent_ = null;
            children_.Add(node);
            if (root_ == null)
                root_ = node;
        }

        /// <summary>
        /// Builds the nesting forest of the values. compare(a, b) returns 1 when b lies inside a,
        /// -1 when a lies inside b and 0 when neither holds the other. Each value becomes a node
        /// under the innermost value that holds it; values held by nothing are top-level nodes.
        /// </summary>
        public static Tree<T> HierarchySort(IList<T> values, Comparison<T> compare)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (compare == null)
                throw new ArgumentNullException(nameof(compare));
            Tree<T> tree = new Tree<T>();
            foreach (T value in values)
            {
                tree.insertNested(new Node(value), null, compare);
                ++tree.mSize;
            }
            return tree;
        }

        /// <summary>
        /// Puts the node among the children of parent (the top level when parent is null): into
        /// the first sibling that holds it, or beside them, taking in the siblings it holds.
        /// </summary>
        private void insertNested(Node node, Node parent, Comparison<T> compare)
        {
            IList<Node> siblings = parent == null ? (IList<Node>)children_ : parent.Children;
            foreach (Node sibling in siblings)
            {
                if (compare(sibling.Value, node.Value) > 0)
                {
                    insertNested(node, sibling, compare);
                    return;
                }
            }
            List<Node> held = new List<Node>();
            foreach (Node sibling in siblings)
            {
                if (compare(sibling.Value, node.Value) < 0)
                    held.Add(sibling);
            }
            foreach (Node sibling in held)
            {
                if (parent == null)
                    children_.Remove(sibling);
                else
                    parent.Detach(sibling);
                node.Add(sibling);
            }
            if (parent == null)
            {
                children_.Add(node);
                root_ = children_[0];
            }
            else
                parent.Add(node);
        }

        /// <summary>
        /// Cuts the tree into trees of the given number of levels: every node whose depth is a
        /// multiple of levels becomes a top-level node with its subtree. With 2, each top-level
        /// node keeps only its direct children, and the grandchildren start new trees. The new
        /// top-level nodes are ordered by EnumerationTransversalType.
        /// </summary>
        public void Flatten(int levels)
        {
            if (levels < 1)
                throw new ArgumentOutOfRangeException(nameof(levels));
            List<Node> tops = new List<Node>(children_);
            List<Node> result = new List<Node>();
            if (EnumerationTransversalType == TreeTransversalType.BreathFirst)
            {
                // The tops of one round are listed before the tops cut out of their subtrees.
                while (tops.Count > 0)
                {
                    result.AddRange(tops);
                    List<Node> next = new List<Node>();
                    foreach (Node top in tops)
                        cutAtDepth(top, levels, next);
                    tops = next;
                }
            }
            else
            {
                foreach (Node top in tops)
                    flattenDepthFirst(top, levels, result);
            }
            children_.Clear();
            root_ = null;
            foreach (Node node in result)
                AddTopLevel(node);
        }

        private void flattenDepthFirst(Node top, int levels, List<Node> result)
        {
            result.Add(top);
            List<Node> cut = new List<Node>();
            cutAtDepth(top, levels, cut);
            foreach (Node node in cut)
                flattenDepthFirst(node, levels, result);
        }

        /// <summary>
        /// Detaches the descendants of top at the given depth, in order, and adds them to cut.
        /// </summary>
        private static void cutAtDepth(Node top, int depth, List<Node> cut)
        {
            List<Node> level = new List<Node> { top };
            for (int d = 1; d < depth && level.Count > 0; d++)
            {
                List<Node> next = new List<Node>();
                foreach (Node node in level)
                    next.AddRange(node.Children);
                level = next;
            }
            foreach (Node node in level)
            {
                foreach (Node child in new List<Node>(node.Children))
                {
                    node.Detach(child);
                    cut.Add(child);
                }
            }
        }
    }
}
