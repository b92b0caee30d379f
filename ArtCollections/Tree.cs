using System;
using System.Collections;
using System.Collections.Generic;

namespace ArtCollections
{
    /// <summary>
    /// A tree data type implementation with mutable nodes.
    /// this class does not handle events, it is a fast non-threadsafe 
    /// implementation that can be embedded in a class library internally.
    /// </summary>
    public partial class Tree<T> : ICollection<T>
    {
        public partial class Node : ICollection<T>
        {
            #region public node members

            /// <summary>
            /// Gets the parent node
            /// </summary>
            public Node Parent => parent_;

            /// <summary>
            /// Root node, returns this if this instnace is the root
            /// </summary>
            public Node Root => parent_ == null ? this : parent_.Root;

            /// <summary>
            /// Zero based level of this node inside the tree
            /// </summary>
            public int NodeLevel => parent_ == null ? 0 : parent_.NodeLevel + 1;

            /// <summary>
            /// Gets the value stored in the node
            /// </summary>
            public T Value => value_;

            /// <summary>
            /// Gets the read only list of this nodes children
            /// </summary>
            public IList<Node> Children => children_;

            /// <summary>
            /// Checks if the indicated Node is a descendant of current node
            /// </summary>
            public bool IsDescendant(Node potential_descendant)
            {
                // A null argument throws here, on the Parent access, before any walk starts.
                var root = potential_descendant.Parent == null ? potential_descendant : Root;
                if (root != this.Root)
                    return false;
                // Walk up the parent chain from the candidate. The loop checks the candidate
                // itself first, so a node counts as its own descendant and the method returns true
                // when both are the same node.
                while (potential_descendant != null)
                {
                    if (potential_descendant == this)
                        return true;
                    potential_descendant = potential_descendant.Parent;
                }
                return false;
            }
            #endregion

            #region enumerations

            /// <summary>
            /// Enumerates the direct parent of the node, so if parent is null,
            /// the resulting enumerator will enumerate an empty set of node values
            /// </summary>
            public IEnumerable<T> GetParent()
            {
                if (parent_ != null)
                    yield return parent_.value_;
            }

            /// <summary>
            /// gets the value enumerator for the direct descendants of this node; 
            /// if no descendents are deifned, the enumerator will be an empty set of values
            /// </summary>
            public IEnumerable<T> GetChildren()
            {
                for (var i = 0; i < children_.Count; ++i)
                    yield return children_[i].Value;
            }

            /// <summary>
            /// an enumerator for all nodes topological means ordering children before parents
            /// </summary>
            public IEnumerable<T> GetSubtree()
            {
                // Children come before their parent, left to right. For a node P with children A
                // and B this yields A's subtree, then B's subtree, then P last. Each value is
                // passed up through one nested iterator per level, so the cost of yielding a value
                // grows with its depth.
                for (int i = 0; i < children_.Count; ++i)
                    foreach (var t in children_[i].GetSubtree())
                        yield return t;
                yield return value_;
            }

            /// <summary>
            /// gets an enumerator for the nodes at a given level, includes both branch and leaf nodes
            /// </summary>
            public IEnumerable<T> GetLevel(int level)
            {
                if (level < 0)
                    throw new ArgumentOutOfRangeException(nameof(level));
                // The level counts from this node, not from NodeLevel: level 0 is this node and
                // level 1 is its direct children. A level deeper than the subtree yields an empty
                // sequence rather than throwing.
                if (level == 0)
                    yield return value_;
                else
                {
                    foreach (var c in children_)
                        foreach (var x in c.GetLevel(level - 1))
                            yield return x;
                }
            }

            /// <summary>
            /// gets an enumerator for the nodes of the specified level
            /// </summary>
            public IEnumerable<Node> GetLevelNodes(int level)
            {
                if (level < 0)
                    throw new ArgumentOutOfRangeException(nameof(level));
                // Same level rule as GetLevel, but yields the nodes instead of their values.
                if (level == 0)
                    yield return this;
                else
                {
                    foreach (var n in children_)
                        foreach (var x in n.GetLevelNodes(level - 1))
                            yield return x;
                }
            }

            /// <summary>
            /// enumerates all nodes in  bottom up topological order
            /// </summary>
            internal IEnumerable<Node> GetSubtreeNodes()
            {
                // Same children-first order as GetSubtree, yielding nodes. GetNodeEnumerator and
                // GetLeafNodes depend on this order.
                for (int i = 0; i < children_.Count; ++i)
                    foreach (var t in children_[i].GetSubtreeNodes())
                        yield return t;
                yield return this;
            }

            /// <summary>
            /// gets an enumerator for the nodes of the whole tree in post order anatomic order
            /// good for serialization
            /// </summary>
            internal IEnumerable<Node> GetPostOrderNodes()
            {
                foreach (var n in children_)
                    foreach (var ret in n.GetPostOrderNodes())
                        yield return ret;
                yield return this;
            }

            /// <summary>
            /// gets an enumerator for the nodes of the whole tree in preorder anatomic order
            /// good for serialization
            /// </summary>
            internal IEnumerable<Node> GetPreOrderNodes()
            {
                // The parent is yielded before its children, the reverse of the post-order walk
                // below.
                yield return this;
                foreach (var n in children_)
                    foreach (var ret in n.GetPreOrderNodes())
                        yield return ret;
            }


            #endregion

            #region ICollection 
            //child node methods
            public void CopyTo(Node[] arr, int start_idx)
            {
                children_.CopyTo(arr, start_idx);
            }

            public void Add(Node item)
            {
                // The parent link is set before the item is listed, so Root, NodeLevel and
                // IsDescendant treat the item as part of this subtree.
                item.parent_ = this;
                children_.Add(item);
            }

            #endregion ICollection

            #region data
            readonly private T value_;
            readonly private List<Node> children_ = new List<Node>();
            internal Node parent_ = null;
            #endregion

            #region ICollection Members

            void ICollection<T>.CopyTo(T[] arr, int start_idx)
            {
                throw new NotSupportedException();
            }

            int ICollection<T>.Count
            {
                get
                {
                    int nodeCount = 0;
                    // Counting walks the whole subtree on every call, so it costs O(n). The total
                    // includes this node itself, so a leaf reports 1.
                    foreach (T item in GetSubtree())
                        ++nodeCount;
                    return nodeCount;
                }
            }

            bool ICollection<T>.IsReadOnly
            {
                get { return false; }
            }

            void ICollection<T>.Add(T item)
            {
                throw new NotSupportedException();
            }

            bool ICollection<T>.Contains(T item)
            {
                var comparer = EqualityComparer<T>.Default;
                // The search includes this node's own value, not only its descendants. Values are
                // compared with the default equality comparer for T.
                foreach (T val in GetSubtree())
                    if (comparer.Equals(val, item))
                        return true;
                return false;
            }

            bool ICollection<T>.Remove(T item)
            {
                throw new NotSupportedException();
            }

            void ICollection<T>.Clear()
            {
                throw new NotSupportedException();
            }

            IEnumerator<T> IEnumerable<T>.GetEnumerator()
            {
                // Enumerating a node as a collection yields its whole subtree in children-first
                // order, ending with this node's value.
                return GetSubtree().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetSubtree().GetEnumerator();
            }

            #endregion

            public override string ToString()
            {
                // A null value throws here.
                return value_.ToString();
            }
        }

        #region Mutable Tree data members
        private Node root_ = null;
        private int mSize = 0;
        readonly private List<Node> children_ = new List<Node>();
        #endregion
        /// <summary>
        /// Gets the root node
        /// </summary>
        public Node Root { get { return root_; } }

        #region public funcs

        /// <summary>
        /// tree nodes are enumerated in bottom up topological order meaning
        /// that nodes at higher leve are enumerated before the lower levels
        /// </summary>
        public IEnumerator<Node> GetNodeEnumerator()
        {
            // The tree enumerates only the nodes in its own children_ list, each as a top-level
            // subtree. The first top-level node's subtree is completed, in bottom-up order, before
            // the next one starts.
            for (var i = 0; i < children_.Count; ++i)
                foreach (var node in children_[i].GetSubtreeNodes())
                    yield return node;
        }

        /// <summary>
        /// enumerates the nodes of the tree in preorder
        /// </summary>
        IEnumerable<Node> GetPreOrderNodes()
        {
            for (var i = 0; i < children_.Count; ++i)
                foreach (var node in children_[i].GetPreOrderNodes())
                    yield return node;
        }

        /// <summary>
        /// enumerates the nodes of the tree in post order
        /// </summary>
        IEnumerable<Node> GetPostOrderNodes()
        {
            for (var i = 0; i < children_.Count; ++i)
                foreach (var node in children_[i].GetPostOrderNodes())
                    yield return node;
        }

        /// <summary>
        /// gets the leaf nodes
        /// </summary>
        public IEnumerable<Node> GetLeafNodes()
        {
            // Leaves are nodes with no children. They come out left to right, in the same order as
            // GetNodeEnumerator.
            var e = GetNodeEnumerator();
            while (e.MoveNext())
                if (e.Current.Children.Count == 0)
                    yield return e.Current;
        }

        /// <summary>
        /// returns enumerator for the level
        /// </summary>
        public IEnumerable<T> GetLevel(int level)
        {
            if (level < 0)
                throw new ArgumentOutOfRangeException(nameof(level));
            // Level 0 here yields the value of every top-level node in children_. Each deeper
            // level goes one step further into every subtree.
            foreach (var node in children_)
                foreach (var val in node.GetLevel(level))
                    yield return val;
        }
        /// <summary>
        /// returns enumerator of the nodes for the level
        /// </summary>
        public IEnumerable<Node> GetLevelNodes(int level)
        {
            if (level < 0)
                throw new ArgumentOutOfRangeException(nameof(level));
            // Same level numbering as GetLevel, but yields the nodes instead of their values.
            foreach (var node in children_)
                foreach (var val in node.GetLevelNodes(level))
                    yield return val;
        }
        #endregion

        #region ICollection members
        //ICollection<T> implementation
        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection<T>.Contains(T item)
        {
            var comparer = EqualityComparer<T>.Default;
            // Contains checks every node, branches included. This is wider than enumeration, which
            // lists leaf values only.
            using (var e = GetNodeEnumerator())
                while (e.MoveNext())
                    if (comparer.Equals(e.Current.Value, item))
                        return true;
            return false;
        }

        /// <summary>
        /// not implemented
        /// </summary>
        void ICollection<T>.CopyTo(T[] arr, int start_idx)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// gets the tree size
        /// </summary>
        public int Count
        {
            get
            {
                return mSize;
            }
        }

        /// <summary>
        /// Adds the item as a new top-level node; the first one added becomes the Root.
        /// </summary>
        public void Add(T item)
        {
            AddTopLevel(new Node(item));
            ++mSize;
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// gets the value enumerator, same as leaf nodes enumerator
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            // Only leaf values are yielded, so the value of any node that has children is left out
            // of foreach over the tree.
            foreach (Node n in GetLeafNodes())
                yield return n.Value;
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
