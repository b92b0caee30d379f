/*
 * Builds a directed graph of 2D line and arc segments and then prunes it with a series of clean-up
 * passes. Segment end points are snapped to a grid of Tolerance and merged into shared Node2D
 * objects. Each PathSegment2D is linked into Segments, into its PreviousNode's outgoing list and
 * into its NextNode's incoming list. The add methods create those links, and RemovePath is the
 * routine every pass uses to undo them and to drop nodes left with no segments. Most passes follow
 * chains through nodes with one incoming and one outgoing segment, and restart their scan of Nodes
 * after each change because removal edits the collections being enumerated.
 */
using CydeDor;
using ArtCollections;
using System;
using System.Collections.Generic;

namespace DataTools
{
    /// <summary>
    /// Node2D and PathSegment2D objects point at each other, so Segments and every node's incoming
    /// and outgoing lists must change together. AddPath, RemovePath and the node split in
    /// RemoveIslandInsideCrossovers each make those changes by hand.
    /// </summary>
    public class DirectedNet2D
    {
        /// <summary>
        /// Nodes currently in the graph. RemovePath drops a node once both its incoming and
        /// outgoing lists are empty.
        /// </summary>
        ICollection<Node2D> hp = new List<Node2D>();
        /// <summary>
        /// Every linked segment. RemovePath throws ArgumentOutOfRangeException for a segment not in
        /// this collection.
        /// </summary>
        ICollection<PathSegment2D> hq = new List<PathSegment2D>();
        /// <summary>
        /// Defaults to 0.00001. It is the snapping grid step, twice the node-merge radius, and the
        /// minimum area in RemoveNegativeCycles.
        /// </summary>
        double hr = 0.00001;
        public DirectedNet2D() { }

        /// <summary>
        /// The setter only stores the value, so a change affects later snapping and node matching
        /// but does not re-snap or re-merge segments already added. With 0, hs returns coordinates
        /// unchanged, because the product becomes NaN.
        /// </summary>
        public double Tolerance
        {
            get { return hr; }
            set { hr = value; }
        }

        /// <summary>
        /// Returns the live internal collection, not a copy. Adding or removing through it skips
        /// the linking that AddPath and RemovePath perform.
        /// </summary>
        public ICollection<Node2D> Nodes
        {
            get { return hp; }
        }

        /// <summary>
        /// Live collection. RemovePath throws for any segment not found here, so a segment linked
        /// to nodes some other way cannot be removed through it.
        /// </summary>
        public ICollection<PathSegment2D> Segments
        {
            get { return hq; }
        }

        /// <summary>
        /// Adds one directed segment from P1 to P2 after snapping both end points with hs, and
        /// throws ArgumentNullException on null. End points match existing nodes within
        /// Tolerance/2. With the default 0.00001, both 1.000004 and 0.999996 snap to 1.0 and share
        /// a node. Duplicates are not checked, so adding the same segment twice yields two parallel
        /// PathSegment2D objects.
        /// </summary>
        public void AddPath(DSegment2D segment)
        {
            DArc2D path;
            if (segment == null)
                throw new ArgumentNullException("segment");

            // Arcs are rebuilt with snapped end points and their original bulge, and anything else
            // is rebuilt as a plain DLine2D. The stored Segment is therefore a new object in both
            // branches, not the caller's.
            if ((path = segment as DArc2D) != null)
                segment = new DArc2D(new DPoint2D(hs(path.P1.X), hs(path.P1.Y)), new DPoint2D(hs(path.P2.X), hs(path.P2.Y)), path.Bulge);
            else
                segment = new DLine2D(new DPoint2D(hs(segment.P1.X), hs(segment.P1.Y)), new DPoint2D(hs(segment.P2.X), hs(segment.P2.Y)));
            // A segment whose end points collapse to one point after snapping is dropped without
            // error, and no node is created for it.
            if (segment.P1 == segment.P2)
                return;
            Node2D previousNode = null;
            Node2D nextNode = null;
            // Takes the first node within Tolerance/2 by a linear scan, so each add costs time
            // proportional to the node count. When two nodes share a location, as after
            // RemoveIslandInsideCrossovers splits a node, the one earlier in Nodes is taken.
            foreach (Node2D node in Nodes)
                if (node.Location.IsWithinDistance(segment.P1, Tolerance / 2.0))
                {
                    previousNode = node;
                    break;
                }
            foreach (Node2D node in Nodes)
                if (node.Location.IsWithinDistance(segment.P2, Tolerance / 2.0))
                {
                    nextNode = node;
                    break;
                }
            // New nodes are created only after both searches, so a node made for P1 in this call
            // is never considered when matching P2.
            if (previousNode == null)
            {
                previousNode = new Node2D(segment.P1);
                Nodes.Add(previousNode);
            }
            if (nextNode == null)
            {
                nextNode = new Node2D(segment.P2);
                Nodes.Add(nextNode);
            }
            // Links the segment in exactly the three places that RemovePath later unlinks.
            PathSegment2D newPathSegment = new PathSegment2D();
            newPathSegment.Segment = segment;
            newPathSegment.PreviousNode = previousNode;
            newPathSegment.NextNode = nextNode;
            previousNode.OutgoingPathSegments.Add(newPathSegment);
            nextNode.IncomingPathSegments.Add(newPathSegment);
            Segments.Add(newPathSegment);
        }

        /// <summary>
        /// Uses the same snapping and node matching as AddPath. It skips the segment when both end
        /// nodes already exist and any segment joins them in either direction, whatever its shape
        /// or bulge. For example, with A→B present, adding B→A or a differently curved A→B adds
        /// nothing.
        /// </summary>
        public void AddPathIfNoExistingConnectionIgnoreDirection(DSegment2D segment)
        {
            DArc2D path;
            if (segment == null)
                throw new ArgumentNullException("segment");

            if ((path = segment as DArc2D) != null)
                segment = new DArc2D(new DPoint2D(hs(path.P1.X), hs(path.P1.Y)), new DPoint2D(hs(path.P2.X), hs(path.P2.Y)), path.Bulge);
            else
                segment = new DLine2D(new DPoint2D(hs(segment.P1.X), hs(segment.P1.Y)), new DPoint2D(hs(segment.P2.X), hs(segment.P2.Y)));
            if (segment.P1 == segment.P2)
                return;
            Node2D previousNode = null;
            Node2D nextNode = null;
            foreach (Node2D node in Nodes)
                if (node.Location.IsWithinDistance(segment.P1, Tolerance / 2.0))
                {
                    previousNode = node;
                    break;
                }
            foreach (Node2D node in Nodes)
                if (node.Location.IsWithinDistance(segment.P2, Tolerance / 2.0))
                {
                    nextNode = node;
                    break;
                }
            // A connection can only exist when both end nodes were found, so the check is skipped
            // when either end is new.
            if (previousNode != null && nextNode != null)
            {
                // Looks only at the P1 node's lists. An outgoing segment to the P2 node runs in
                // the same direction, and an incoming one from the P2 node runs in reverse.
                foreach (PathSegment2D pathSegment in previousNode.OutgoingPathSegments)
                    if (pathSegment.NextNode == nextNode)
                        return;
                foreach (PathSegment2D pathSegment in previousNode.IncomingPathSegments)
                    if (pathSegment.PreviousNode == nextNode)
                        return;
            }
            // From here on the method matches AddPath: it creates missing nodes and links the
            // segment in three places.
            if (previousNode == null)
            {
                previousNode = new Node2D(segment.P1);
                Nodes.Add(previousNode);
            }
            if (nextNode == null)
            {
                nextNode = new Node2D(segment.P2);
                Nodes.Add(nextNode);
            }
            PathSegment2D newPathSegment = new PathSegment2D();
            newPathSegment.Segment = segment;
            newPathSegment.PreviousNode = previousNode;
            newPathSegment.NextNode = nextNode;
            previousNode.OutgoingPathSegments.Add(newPathSegment);
            nextNode.IncomingPathSegments.Add(newPathSegment);
            Segments.Add(newPathSegment);
        }

        /// <summary>
        /// Rounds a coordinate to the nearest multiple of Tolerance. With Tolerance 0.00001 and d =
        /// 1.234567, i = 123456.7, j = 123457 and k ≈ 1.23457. Math.Round rounds half to even by
        /// default, so an exact .5 quotient goes to the even neighbour.
        /// </summary>
        double hs(double d)
        {
            try
            {
                double i = d / Tolerance;
                double j = Math.Round(i);
                double k = j * Tolerance;
                // A non-finite product, such as from Tolerance 0 or an infinite or NaN d, returns
                // d unchanged rather than a snapped value.
                if (double.IsInfinity(k) || double.IsNaN(k))
                    return d;
                return k;
            }
            catch (OverflowException)
            {
                return d;
            }
        }

        /// <summary>
        /// Unlinks one segment from Segments and from both its nodes, then drops each end node left
        /// with no incoming and no outgoing segments. Throws ArgumentNullException for null and
        /// ArgumentOutOfRangeException for a segment not in Segments, so removing the same segment
        /// twice throws the second time. The removed segment keeps its PreviousNode and NextNode
        /// references.
        /// </summary>
        public void RemovePath(PathSegment2D path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            if (!Segments.Contains(path))
                throw new ArgumentOutOfRangeException("path");
            Segments.Remove(path);
            path.PreviousNode.OutgoingPathSegments.Remove(path);
            path.NextNode.IncomingPathSegments.Remove(path);
            if (path.PreviousNode.IncomingPathSegments.Count == 0 && path.PreviousNode.OutgoingPathSegments.Count == 0)
                Nodes.Remove(path.PreviousNode);
            // The PreviousNode != NextNode test stops a self-loop's single node from being removed
            // a second time.
            if (path.PreviousNode != path.NextNode && path.NextNode.IncomingPathSegments.Count == 0 && path.NextNode.OutgoingPathSegments.Count == 0)
                Nodes.Remove(path.NextNode);
        }

        /// <summary>
        /// Looks for two different routes that leave one node and meet again at another, returned
        /// as Value1 and Value2, or null when none exists. ht runs first and only compares single
        /// chains through pass-through nodes. hu, which also extends routes past branch nodes, runs
        /// only when ht finds nothing.
        /// </summary>
        public Pair<IList<PathSegment2D>, IList<PathSegment2D>> FindParallelPaths()
        {
            Pair<IList<PathSegment2D>, IList<PathSegment2D>> parallelPaths = ht();
            if (parallelPaths != null)
                return parallelPaths;
            return hu();
        }

        /// <summary>
        /// Starts at each node with at least two outgoing segments and follows every outgoing
        /// segment through pass-through nodes (one incoming, one outgoing). Each chain ends at the
        /// first node that is not a pass-through. For example, A→B, B→D, A→C and C→D, with B and C
        /// pass-through, give chains [A→B, B→D] and [A→C, C→D]. These are returned with the earlier
        /// chain as Value1.
        /// </summary>
        Pair<IList<PathSegment2D>, IList<PathSegment2D>> ht()
        {
            foreach (Node2D node in Nodes)
            {
                if (node.OutgoingPathSegments.Count < 2)
                    continue;
                // Rebuilt for each start node, so chains are compared only with chains from the
                // same start.
                List<List<PathSegment2D>> parallelPathSegmentPathLists = new List<List<PathSegment2D>>();
                foreach (PathSegment2D pathSegment in node.OutgoingPathSegments)
                {
                    List<PathSegment2D> pathSegmentPath = new List<PathSegment2D>();
                    PathSegment2D curPathSegment = pathSegment;
                    pathSegmentPath.Add(curPathSegment);
                    // Walks forward while the current end is a pass-through node. The segment
                    // added after the loop is the one that reaches the first non-pass-through
                    // node.
                    if (curPathSegment.NextNode.OutgoingPathSegments.Count == 1 && curPathSegment.NextNode.IncomingPathSegments.Count == 1)
                    {
                        curPathSegment = new List<PathSegment2D>(curPathSegment.NextNode.OutgoingPathSegments)[0];
                        while (curPathSegment.NextNode.OutgoingPathSegments.Count == 1 && curPathSegment.NextNode.IncomingPathSegments.Count == 1)
                        {
                            pathSegmentPath.Add(curPathSegment);
                            curPathSegment = new List<PathSegment2D>(curPathSegment.NextNode.OutgoingPathSegments)[0];
                        }
                        pathSegmentPath.Add(curPathSegment);
                    }
                    // The end must be a merge (more than one incoming segment). A chain that
                    // returns to its own start is a loop, not a parallel route, and is not kept.
                    if (pathSegmentPath[pathSegmentPath.Count - 1].NextNode.IncomingPathSegments.Count > 1 && pathSegmentPath[0].PreviousNode != pathSegmentPath[pathSegmentPath.Count - 1].NextNode)
                    {
                        for (int i = 0; i < parallelPathSegmentPathLists.Count; i++)
                            if (parallelPathSegmentPathLists[i][parallelPathSegmentPathLists[i].Count - 1].NextNode == pathSegmentPath[pathSegmentPath.Count - 1].NextNode)
                            {
                                Pair<IList<PathSegment2D>, IList<PathSegment2D>> parallelPairs = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
                                parallelPairs.Value1 = parallelPathSegmentPathLists[i];
                                parallelPairs.Value2 = pathSegmentPath;
                                return parallelPairs;
                            }
                        parallelPathSegmentPathLists.Add(pathSegmentPath);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Breadth-first version of ht that also continues routes past branch nodes, starting from
        /// each node with at least two outgoing segments. A route's first segment identifies which
        /// outgoing segment of the start node it began with. Routes ending at a merge node are
        /// recorded per end node and first segment. A later route reaching the same end node with a
        /// different first segment is returned together with an earlier one. Returns null when no
        /// start node yields a pair.
        /// </summary>
        Pair<IList<PathSegment2D>, IList<PathSegment2D>> hu()
        {
            foreach (Node2D node in Nodes)
            {
                if (node.OutgoingPathSegments.Count < 2)
                    continue;
                // Keyed by a route's first segment. Only its keys are read, to count distinct
                // first segments among routes that reached a merge node.
                Dictionary<PathSegment2D, List<List<PathSegment2D>>> parallelPathSegmentPathLists = new Dictionary<PathSegment2D, List<List<PathSegment2D>>>();
                // Maps end node to first segment to the routes that reached that end node starting
                // with that segment. A match under a different first segment is the parallel pair.
                Dictionary<Node2D, Dictionary<PathSegment2D, List<List<PathSegment2D>>>> removableParallelPathSegmentPathListsLookup = new Dictionary<Node2D, Dictionary<PathSegment2D, List<List<PathSegment2D>>>>();
                // Routes that can still grow, grouped by first segment. They are consumed through
                // CurrentValue and RemoveCurrentEntry in the loop below.
                LinkedListDictionary<PathSegment2D, List<List<PathSegment2D>>> removableParallelPathSegmentPathListsList = new LinkedListDictionary<PathSegment2D, List<List<PathSegment2D>>>();
                foreach (PathSegment2D pathSegment in node.OutgoingPathSegments)
                {
                    List<PathSegment2D> pathSegmentPath = new List<PathSegment2D>();
                    PathSegment2D curPathSegment = pathSegment;
                    pathSegmentPath.Add(curPathSegment);
                    if (curPathSegment.NextNode.OutgoingPathSegments.Count == 1)
                    {
                        if (curPathSegment.NextNode.IncomingPathSegments.Count == 1)
                        {
                            curPathSegment = new List<PathSegment2D>(curPathSegment.NextNode.OutgoingPathSegments)[0];
                            while (curPathSegment.NextNode.OutgoingPathSegments.Count == 1 && curPathSegment.NextNode.IncomingPathSegments.Count == 1)
                            {
                                pathSegmentPath.Add(curPathSegment);
                                curPathSegment = new List<PathSegment2D>(curPathSegment.NextNode.OutgoingPathSegments)[0];
                            }
                            pathSegmentPath.Add(curPathSegment);
                        }
                    }
                    PathSegment2D predecessorPathSegment = pathSegmentPath[pathSegmentPath.Count - 1];
                    // A route whose end node is the start of one of its own segments has closed
                    // back on itself. It is neither recorded nor queued, so no kept route visits a
                    // node twice, which bounds how long routes can grow.
                    bool isCycle = false;
                    foreach (PathSegment2D s in pathSegmentPath)
                        if (s.PreviousNode == predecessorPathSegment.NextNode)
                        {
                            isCycle = true;
                            break;
                        }
                    if (isCycle)
                        continue;
                    Node2D nextNode = pathSegmentPath[pathSegmentPath.Count - 1].NextNode;
                    if (nextNode.IncomingPathSegments.Count > 1)
                    {
                        if (removableParallelPathSegmentPathListsLookup.ContainsKey(nextNode))
                        {
                            // Value[0] is the first route recorded under the other first segment.
                            // Any one is enough, since only a pair is reported.
                            foreach (KeyValuePair<PathSegment2D, List<List<PathSegment2D>>> firstPathSegmentPathListPair in removableParallelPathSegmentPathListsLookup[nextNode])
                                if (firstPathSegmentPathListPair.Key != pathSegmentPath[0])
                                {
                                    Pair<IList<PathSegment2D>, IList<PathSegment2D>> parallelPairs = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
                                    parallelPairs.Value1 = firstPathSegmentPathListPair.Value[0];
                                    parallelPairs.Value2 = pathSegmentPath;
                                    return parallelPairs;
                                }
                            if (!removableParallelPathSegmentPathListsLookup[nextNode].ContainsKey(pathSegmentPath[0]))
                                removableParallelPathSegmentPathListsLookup[nextNode].Add(pathSegmentPath[0], new List<List<PathSegment2D>>());
                            removableParallelPathSegmentPathListsLookup[nextNode][pathSegmentPath[0]].Add(pathSegmentPath);
                        }
                        else
                        {
                            removableParallelPathSegmentPathListsLookup.Add(nextNode, new Dictionary<PathSegment2D, List<List<PathSegment2D>>>());
                            removableParallelPathSegmentPathListsLookup[nextNode].Add(pathSegmentPath[0], new List<List<PathSegment2D>>());
                            removableParallelPathSegmentPathListsLookup[nextNode][pathSegmentPath[0]].Add(pathSegmentPath);
                        }
                        if (!parallelPathSegmentPathLists.ContainsKey(pathSegmentPath[0]))
                            parallelPathSegmentPathLists.Add(pathSegmentPath[0], new List<List<PathSegment2D>>());
                        parallelPathSegmentPathLists[pathSegmentPath[0]].Add(pathSegmentPath);
                    }
                    // Only routes whose end node has outgoing segments are queued. Extending a
                    // dead end would produce nothing.
                    if (pathSegmentPath[pathSegmentPath.Count - 1].NextNode.OutgoingPathSegments.Count > 0)
                    {
                        if (!removableParallelPathSegmentPathListsList.ContainsKey(pathSegmentPath[0]))
                            removableParallelPathSegmentPathListsList.Add(pathSegmentPath[0], new List<List<PathSegment2D>>());
                        removableParallelPathSegmentPathListsList[pathSegmentPath[0]].Add(pathSegmentPath);
                    }
                }
                // Counts distinct first segments, up to 2, over recorded and queued routes, using
                // the dictionary as a set. A pair needs two different first segments, so with
                // fewer this start node cannot succeed and the search moves on.
                Dictionary<PathSegment2D, int> keyCounts = new Dictionary<PathSegment2D,int>();
                foreach (PathSegment2D key in parallelPathSegmentPathLists.Keys)
                {
                    if (!keyCounts.ContainsKey(key))
                        keyCounts.Add(key, 0);
                    if (keyCounts.Count == 2)
                        break;
                }
                foreach (PathSegment2D key in removableParallelPathSegmentPathListsList.Keys)
                {
                    if (!keyCounts.ContainsKey(key))
                        keyCounts.Add(key, 0);
                    if (keyCounts.Count == 2)
                        break;
                }
                if (keyCounts.Count < 2)
                    continue;
                while (removableParallelPathSegmentPathListsList.Count > 0)
                {
                    // Takes one queued route and removes it from the frontier, dropping its group
                    // when the group becomes empty. It is then extended by each outgoing segment
                    // of its end node.
                    List<PathSegment2D> path = removableParallelPathSegmentPathListsList.CurrentValue[0];
                    removableParallelPathSegmentPathListsList.CurrentValue.RemoveAt(0);
                    if (removableParallelPathSegmentPathListsList.CurrentValue.Count == 0)
                        removableParallelPathSegmentPathListsList.RemoveCurrentEntry();
                    foreach (PathSegment2D pathSegment in path[path.Count - 1].NextNode.OutgoingPathSegments)
                    {
                        // Each extension gets its own copy, so sibling extensions do not share a
                        // list.
                        List<PathSegment2D> newPath = new List<PathSegment2D>(path);
                        PathSegment2D curPathSegment = pathSegment;
                        newPath.Add(curPathSegment);
                        // Runs through pass-through nodes as before. The cycle check, recording
                        // and queueing that follow mirror the first pass.
                        if (curPathSegment.NextNode.OutgoingPathSegments.Count == 1 && curPathSegment.NextNode.IncomingPathSegments.Count == 1)
                        {
                            curPathSegment = new List<PathSegment2D>(curPathSegment.NextNode.OutgoingPathSegments)[0];
                            while (curPathSegment.NextNode.OutgoingPathSegments.Count == 1 && curPathSegment.NextNode.IncomingPathSegments.Count == 1)
                            {
                                newPath.Add(curPathSegment);
                                curPathSegment = new List<PathSegment2D>(curPathSegment.NextNode.OutgoingPathSegments)[0];
                            }
                            newPath.Add(curPathSegment);
                        }
                        PathSegment2D predecessorPathSegment = newPath[newPath.Count - 1];
                        bool isCycle = false;
                        foreach (PathSegment2D s in newPath)
                            if (s.PreviousNode == predecessorPathSegment.NextNode)
                            {
                                isCycle = true;
                                break;
                            }
                        if (isCycle)
                            continue;
                        Node2D nextNode = newPath[newPath.Count - 1].NextNode;
                        if (nextNode.IncomingPathSegments.Count > 1)
                        {
                            if (removableParallelPathSegmentPathListsLookup.ContainsKey(nextNode))
                            {
                                foreach (KeyValuePair<PathSegment2D, List<List<PathSegment2D>>> pathSegmentListPair in removableParallelPathSegmentPathListsLookup[nextNode])
                                    if (pathSegmentListPair.Key != newPath[0])
                                    {
                                        Pair<IList<PathSegment2D>, IList<PathSegment2D>> parallelPair = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
                                        parallelPair.Value1 = pathSegmentListPair.Value[0];
                                        parallelPair.Value2 = newPath;
                                        return parallelPair;
                                    }
                                if (!removableParallelPathSegmentPathListsLookup[nextNode].ContainsKey(newPath[0]))
                                    removableParallelPathSegmentPathListsLookup[nextNode].Add(newPath[0], new List<List<PathSegment2D>>());
                                removableParallelPathSegmentPathListsLookup[nextNode][newPath[0]].Add(newPath);
                            }
                            else
                            {
                                removableParallelPathSegmentPathListsLookup.Add(nextNode, new Dictionary<PathSegment2D, List<List<PathSegment2D>>>());
                                removableParallelPathSegmentPathListsLookup[nextNode].Add(newPath[0], new List<List<PathSegment2D>>());
                                removableParallelPathSegmentPathListsLookup[nextNode][newPath[0]].Add(newPath);
                            }
                            if (!parallelPathSegmentPathLists.ContainsKey(newPath[0]))
                                parallelPathSegmentPathLists.Add(newPath[0], new List<List<PathSegment2D>>());
                            parallelPathSegmentPathLists[newPath[0]].Add(newPath);
                        }
                        if (newPath[newPath.Count - 1].NextNode.OutgoingPathSegments.Count > 0)
                        {
                            if (!removableParallelPathSegmentPathListsList.ContainsKey(newPath[0]))
                                removableParallelPathSegmentPathListsList.Add(newPath[0], new List<List<PathSegment2D>>());
                            removableParallelPathSegmentPathListsList[newPath[0]].Add(newPath);
                        }
                    }
                    // Rechecked after each extension step. Once fewer than two distinct first
                    // segments remain, this start node is abandoned.
                    keyCounts = new Dictionary<PathSegment2D, int>();
                    foreach (PathSegment2D key in parallelPathSegmentPathLists.Keys)
                    {
                        if (!keyCounts.ContainsKey(key))
                            keyCounts.Add(key, 0);
                        if (keyCounts.Count == 2)
                            break;
                    }
                    foreach (PathSegment2D key in removableParallelPathSegmentPathListsList.Keys)
                    {
                        if (!keyCounts.ContainsKey(key))
                            keyCounts.Add(key, 0);
                        if (keyCounts.Count == 2)
                            break;
                    }
                    if (keyCounts.Count < 2)
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes one of two parallel routes at a time until FindParallelPaths finds none; hv and
        /// hw first clear exact duplicates and there-and-back pairs. When preferenceFunction
        /// returns a positive value Value2 is removed; otherwise, zero included, Value1 is removed.
        /// The route that compares greater is kept, so a length comparison keeps the longer route.
        /// </summary>
        public void RemoveParallelPaths(Comparison<IList<PathSegment2D>> preferenceFunction)
        {
            hv();
            hw();
            Pair<IList<PathSegment2D>, IList<PathSegment2D>> pair = FindParallelPaths();
            while (pair != null)
            {
                IList<PathSegment2D> paths = preferenceFunction(pair.Value1, pair.Value2) > 0 ? pair.Value2 : pair.Value1;
                // Every segment of the chosen route goes, including pass-through segments, and
                // RemovePath drops the nodes this empties. The search runs again because removal
                // changes which nodes are pass-through and so which routes exist.
                foreach (PathSegment2D pathSegment in new List<PathSegment2D>(paths))
                    RemovePath(pathSegment);
                pair = FindParallelPaths();
            }
        }

        /// <summary>
        /// Removes duplicates: for each node, two outgoing segments with the same NextNode and
        /// exactly equal bulge leave only the earlier one. j counts down, so removing index j
        /// shifts only entries already checked. Segment i still links both nodes, so RemovePath
        /// never drops a node here and the foreach over Nodes stays valid.
        /// </summary>
        void hv()
        {
            foreach (Node2D node in Nodes)
                for (int i = 0; i < node.OutgoingPathSegments.Count - 1; i++)
                {
                    // Lines count as bulge 0, so a straight segment and a zero-bulge arc between
                    // the same two nodes count as duplicates.
                    double bulge0 = node.OutgoingPathSegments[i].Segment is DArc2D ? ((DArc2D)node.OutgoingPathSegments[i].Segment).Bulge : 0.0;
                    for (int j = node.OutgoingPathSegments.Count - 1; j > i; j--)
                        if (node.OutgoingPathSegments[i].NextNode == node.OutgoingPathSegments[j].NextNode)
                        {
                            double bulgej = node.OutgoingPathSegments[j].Segment is DArc2D ? ((DArc2D)node.OutgoingPathSegments[j].Segment).Bulge : 0.0;
                            if (bulge0 == bulgej)
                                RemovePath(node.OutgoingPathSegments[j]);
                        }
                }
        }

        /// <summary>
        /// Removes there-and-back pairs. At a node with two incoming and one outgoing segment, the
        /// outgoing segment must lead to a node with one incoming and two outgoing segments. If
        /// exactly one of those returns with the opposite bulge, it is removed. For example, A→B
        /// with bulge 0.5 and B→A with bulge -0.5 lose B→A, and so do two straight segments, both
        /// 0.
        /// </summary>
        void hw()
        {
            int countCompare = Segments.Count;
            int count;
            do
            {
                count = countCompare;
                foreach (Node2D node in Nodes)
                {
                    if (node.IncomingPathSegments.Count != 2)
                        continue;
                    if (node.OutgoingPathSegments.Count == 1)
                    {
                        Node2D nodeBACK = node.OutgoingPathSegments[0].NextNode;
                        if (nodeBACK.OutgoingPathSegments.Count == 2 && nodeBACK.IncomingPathSegments.Count == 1)
                        {
                            // When both or neither of nodeBACK's outgoing segments return to node,
                            // nothing is removed.
                            bool iFrontBackIsSameNode = nodeBACK.OutgoingPathSegments[0].NextNode == node;
                            bool iFrontBackSIsSameNode = nodeBACK.OutgoingPathSegments[1].NextNode == node;
                            if (iFrontBackIsSameNode != iFrontBackSIsSameNode)
                            {
                                double bulge0 = node.OutgoingPathSegments[0].Segment is DArc2D ? ((DArc2D)node.OutgoingPathSegments[0].Segment).Bulge : 0.0;
                                if (iFrontBackIsSameNode)
                                {
                                    double bulge1 = nodeBACK.OutgoingPathSegments[0].Segment is DArc2D ? ((DArc2D)nodeBACK.OutgoingPathSegments[0].Segment).Bulge : 0.0;
                                    if (bulge0 == -bulge1)
                                    {
                                        RemovePath(nodeBACK.OutgoingPathSegments[0]);
                                        // Stops this pass after one removal. The lower segment
                                        // count makes the do/while run another full pass, and
                                        // passes repeat until one changes nothing.
                                        break;
                                    }
                                }
                                else
                                {
                                    double bulgeS = nodeBACK.OutgoingPathSegments[1].Segment is DArc2D ? ((DArc2D)nodeBACK.OutgoingPathSegments[1].Segment).Bulge : 0.0;
                                    if (bulge0 == -bulgeS)
                                    {
                                        RemovePath(nodeBACK.OutgoingPathSegments[1]);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                countCompare = Segments.Count;
            } while (count != countCompare);
        }

        /// <summary>
        /// Tries every pair of routes that begin with different segments, in index order, and
        /// returns the first non-null result of hy, or null. Routes sharing a first segment are
        /// never compared.
        /// </summary>
        Pair<IList<PathSegment2D>, IList<PathSegment2D>> hx(IList<IList<PathSegment2D>> mainPathList)
        {
            for (int iOuter = 0; iOuter < mainPathList.Count - 1; iOuter++)
                for (int iInner = iOuter + 1; iInner < mainPathList.Count; iInner++)
                    if (mainPathList[iOuter][0] != mainPathList[iInner][0])
                    {
                        Pair<IList<PathSegment2D>, IList<PathSegment2D>> pair = hy(mainPathList[iOuter], mainPathList[iInner]);
                        if (pair != null)
                            return pair;
                    }
            return null;
        }

        /// <summary>
        /// Finds the shortest pair of prefixes, one from each route, that end at the same node.
        /// Length is the sum of Methods.Length2D over their segments. Prefixes grow one segment at
        /// a time, and a branch is cut once its length reaches the best total so far. Returns new
        /// lists, Value1 from path0 and Value2 from pathS, or null for null, empty or never-meeting
        /// routes.
        /// </summary>
        Pair<IList<PathSegment2D>, IList<PathSegment2D>> hy(IList<PathSegment2D> path0, IList<PathSegment2D> pathS)
        {
            if (path0 == null || pathS == null || path0.Count == 0 || pathS.Count == 0)
                return null;
            Pair<IList<PathSegment2D>, IList<PathSegment2D>> results = null;
            double bestLength = double.PositiveInfinity;
            double length0 = 0.0;
            for (int i0 = 0; i0 < path0.Count; i0++)
            {
                // A path0 prefix stops before a segment that starts at pathS's start node. The
                // inner loop likewise stops pathS before a segment starting at path0's start node.
                if (i0 > 0 && path0[i0].PreviousNode == pathS[0].PreviousNode)
                    break;
                length0 += Methods.Length2D(path0[i0].Segment);
                if (length0 >= bestLength)
                    break;
                double lengthS = 0.0;
                for (int iS = 0; iS < pathS.Count; iS++)
                {
                    if (iS > 0 && path0[0].PreviousNode == pathS[iS].PreviousNode)
                        break;
                    lengthS += Methods.Length2D(pathS[iS].Segment);
                    if (lengthS + length0 >= bestLength)
                        break;
                    // Example: path0 has segments of length 1 then 2, pathS has one of length 4,
                    // and only path0[1] and pathS[0] share an end. Lengths 3 and 4 are recorded
                    // with best 7, and any later combination totalling 7 or more is skipped. Ties
                    // therefore keep the earlier pair.
                    if (path0[i0].NextNode == pathS[iS].NextNode)
                    {
                        results = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
                        results.Value1 = new List<PathSegment2D>();
                        for (int i = 0; i <= i0; i++)
                            results.Value1.Add(path0[i]);
                        results.Value2 = new List<PathSegment2D>();
                        for (int i = 0; i <= iS; i++)
                            results.Value2.Add(pathS[i]);
                        bestLength = length0 + lengthS;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Returns every maximal extension of path. Each outgoing segment at the end node not
        /// already in path is appended in turn and extended recursively. A path with no new segment
        /// to add is returned as it is. Segments are never reused within one result, though nodes
        /// may repeat. path must be non-empty, because its last element is read.
        /// </summary>
        IList<IList<PathSegment2D>> hz(IList<PathSegment2D> path)
        {
            IList<IList<PathSegment2D>> results = new List<IList<PathSegment2D>>();
            foreach (PathSegment2D pathSegment in path[path.Count - 1].NextNode.OutgoingPathSegments)
            {
                if (path.Contains(pathSegment))
                    continue;
                List<PathSegment2D> pathWithOutSegment = new List<PathSegment2D>(path);
                pathWithOutSegment.Add(pathSegment);
                results.Add(pathWithOutSegment);
            }
            if (results.Count == 0)
            {
                results.Add(path);
                return results;
            }
            List<IList<PathSegment2D>> returnValue = new List<IList<PathSegment2D>>();
            foreach (IList<PathSegment2D> p in results)
                returnValue.AddRange(hz(p));
            return returnValue;
        }

        /// <summary>
        /// Removes every segment touching a node with no incoming or no outgoing segments,
        /// repeating until no such node is found. Dead ends peel back one node at a time. Loop
        /// A→B→C→A with tail C→D→E loses D→E, then C→D, and the loop remains. The scan restarts
        /// after each removal because RemovePath changes Nodes inside the foreach.
        /// </summary>
        public void RemoveDiscontinuities()
        {
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (Node2D n in Nodes)
                    if (n.IncomingPathSegments.Count == 0 || n.OutgoingPathSegments.Count == 0)
                    {
                        ia(n);
                        restart = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes every segment at n. The lists are copied first because RemovePath edits n's
        /// incoming and outgoing lists, and it removes n from Nodes once its last segment is gone.
        /// </summary>
        void ia(Node2D n)
        {
            List<PathSegment2D> pathSegments = new List<PathSegment2D>(n.IncomingPathSegments);
            pathSegments.AddRange(n.OutgoingPathSegments);
            foreach (PathSegment2D pd in pathSegments)
                RemovePath(pd);
        }

        /// <summary>
        /// Removes two-segment loops whose nodes lie closer than tolerance, the parameter here and
        /// not the Tolerance property. The target is a node with one incoming and one outgoing
        /// segment, where the outgoing segment goes back to the node the incoming one came from.
        /// A→B and B→A, 0.005 apart, with tolerance 0.01 lose both segments via B. Restarts after
        /// each removal since Nodes changes.
        /// </summary>
        public void RemoveMiniLoops(double tolerance)
        {
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (Node2D n in Nodes)
                    if (n.IncomingPathSegments.Count == 1)
                    {
                        if (n.OutgoingPathSegments.Count == 1)
                        {
                            PathSegment2D pin = new List<PathSegment2D>(n.IncomingPathSegments)[0];
                            PathSegment2D pout = new List<PathSegment2D>(n.OutgoingPathSegments)[0];
                            if (pin.PreviousNode == pout.NextNode && DPoint2D.Distance(n.Location, pout.NextNode.Location) < tolerance)
                            {
                                ia(n);
                                restart = true;
                                break;
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Removes every segment that lies on no directed cycle. For a segment A→B, a breadth-first
        /// search from B along outgoing segments looks for a segment back into A, and if none is
        /// reachable A→B is removed. Self-loops are skipped. A segment is removed only when no
        /// cycle runs through it, so its removal never breaks a cycle found for another segment.
        /// </summary>
        public void RemoveBridges()
        {
            // Segments already known to lie on a cycle, used as a set with null values, so their
            // own search is skipped.
            Dictionary<PathSegment2D, PathSegment2D> pathsFinished = new Dictionary<PathSegment2D, PathSegment2D>();
            // Iterates a copy because RemovePath edits Segments.
            foreach (PathSegment2D firstPathSegment in new List<PathSegment2D>(Segments))
            {
                if (firstPathSegment.PreviousNode == firstPathSegment.NextNode)
                    continue;
                if (pathsFinished.ContainsKey(firstPathSegment))
                    continue;
                // Records the segment by which the search first reached each node, rooted at the
                // segment under test, so a found cycle can be traced back.
                Tree<PathSegment2D> returnSegmentTree = new Tree<PathSegment2D>();
                returnSegmentTree.Add(firstPathSegment);
                Dictionary<Node2D, Tree<PathSegment2D>.Node> nodeQueueLookup = new Dictionary<Node2D, Tree<PathSegment2D>.Node>();
                Dictionary<Node2D, Node2D> nodesFound = new Dictionary<Node2D, Node2D>();
                List<Node2D> nodeQueue = new List<Node2D>();
                nodeQueue.Add(firstPathSegment.NextNode);
                nodesFound.Add(firstPathSegment.NextNode, null);
                nodeQueueLookup.Add(firstPathSegment.NextNode, returnSegmentTree.Root);
                bool loopFound = false;
                while (nodeQueue.Count > 0)
                {
                    Node2D curNode = nodeQueue[0];
                    nodeQueue.RemoveAt(0);
                    Tree<PathSegment2D>.Node curTreeNode = nodeQueueLookup[curNode];
                    foreach (PathSegment2D pathSegment in curNode.OutgoingPathSegments)
                    {
                        // Any segment into A closes a cycle through the segment under test.
                        if (pathSegment.NextNode == firstPathSegment.PreviousNode)
                        {
                            if (!pathsFinished.ContainsKey(pathSegment))
                                pathsFinished.Add(pathSegment, null);
                            // Walks from the node that closed the cycle up the tree, marking each
                            // segment passed as lying on a cycle too. The walk ends at the root,
                            // because the root's PreviousNode is A, and reaching A ends the search
                            // before A can enter nodeQueueLookup.
                            Tree<PathSegment2D>.Node treeLoop = nodeQueueLookup.ContainsKey(pathSegment.PreviousNode) ? nodeQueueLookup[pathSegment.PreviousNode] : null;
                            while (treeLoop != null)
                            {
                                PathSegment2D p = treeLoop.Value;
                                if (!pathsFinished.ContainsKey(p))
                                    pathsFinished.Add(p, null);
                                treeLoop = nodeQueueLookup.ContainsKey(p.PreviousNode) ? nodeQueueLookup[p.PreviousNode] : null;
                            }
                            loopFound = true;
                            break;
                        }
                        else if (!nodesFound.ContainsKey(pathSegment.NextNode))
                        {
                            nodesFound.Add(pathSegment.NextNode, null);
                            nodeQueue.Add(pathSegment.NextNode);
                            curTreeNode.Add(pathSegment);
                            // Maps the newly reached node to curTreeNode's last child, taken as
                            // the tree node the Add above created for pathSegment.
                            nodeQueueLookup.Add(pathSegment.NextNode, curTreeNode.Children[curTreeNode.Children.Count - 1]);
                        }
                    }
                    if (loopFound)
                        break;
                }
                // No route leads from B back to A, so this segment is on no cycle.
                if (!loopFound)
                    RemovePath(firstPathSegment);
            }
        }

        /// <summary>
        /// Removes cycles whose intermediate nodes are all pass-through and whose DSegment2D.Area
        /// is at least the tolerance field hr. Each outgoing segment of a start node is followed
        /// while the next node has one incoming and one outgoing segment. Arriving back at the
        /// start node gives a cycle. Nodes of every cycle found, kept or removed, go into
        /// nodesControlled and are not used as starts again.
        /// </summary>
        public void RemoveNegativeCycles()
        {
            // With exactly two nodes, such as a lone A→B, B→A pair, nothing is checked or removed.
            if (hp.Count == 2)
                return;
            Dictionary<Node2D, Node2D> nodesControlled = new Dictionary<Node2D, Node2D>();
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (Node2D sNode in Nodes)
                {
                    if (nodesControlled.ContainsKey(sNode))
                        continue;
                    foreach (PathSegment2D path in sNode.OutgoingPathSegments)
                    {
                        List<DSegment2D> cycleSegments = new List<DSegment2D>();
                        List<PathSegment2D> cyclePathSegments = new List<PathSegment2D>();
                        PathSegment2D curPath = path;
                        while (curPath.NextNode.IncomingPathSegments.Count == 1 && curPath.NextNode.OutgoingPathSegments.Count == 1 && curPath.NextNode != sNode)
                        {
                            cycleSegments.Add(curPath.Segment);
                            cyclePathSegments.Add(curPath);
                            // MoveNext is not checked because the node was just confirmed to have
                            // exactly one outgoing segment.
                            IEnumerator<PathSegment2D> pathEnumerator = curPath.NextNode.OutgoingPathSegments.GetEnumerator();
                            pathEnumerator.MoveNext();
                            curPath = pathEnumerator.Current;
                        }
                        // Stopping at a node that is not pass-through and is not sNode means no
                        // cycle, and nothing is marked.
                        if (curPath.NextNode == sNode)
                        {
                            cycleSegments.Add(curPath.Segment);
                            cyclePathSegments.Add(curPath);
                            foreach (PathSegment2D pathSegment in cyclePathSegments)
                                if (!nodesControlled.ContainsKey(pathSegment.NextNode))
                                    nodesControlled.Add(pathSegment.NextNode, null);
                            // Cycles with area below hr (0.00001 by default) are kept, but their
                            // nodes stay marked.
                            if (DSegment2D.Area(cycleSegments) >= hr)
                            {
                                foreach (PathSegment2D pathSegment in cyclePathSegments)
                                    RemovePath(pathSegment);
                                restart = true;
                                // Leaves both foreach loops because sNode's outgoing list and
                                // possibly Nodes have changed. The while restarts the scan.
                                break;
                            }
                        }
                    }
                    if (restart)
                        break;
                }
            }
        }

        /// <summary>
        /// At each node with at least two incoming and two outgoing segments, pairs an outgoing
        /// chain with an incoming chain that together close a loop through a second branch node E.
        /// Both chains pass only through pass-through nodes: the outgoing one runs from the
        /// crossover node to E, the incoming one from E back to it. When DSegment2D.Area of that
        /// loop is greater than zero, both chains are removed and the scan restarts.
        /// </summary>
        public void RemoveNegativeCrossovers()
        {
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (Node2D crossoverNode in Nodes)
                {
                    if (crossoverNode.IncomingPathSegments.Count >= 2 && crossoverNode.OutgoingPathSegments.Count >= 2)
                    {
                        foreach (PathSegment2D beginPathSegment in crossoverNode.OutgoingPathSegments)
                        {
                            PathSegment2D curPathSegment = beginPathSegment;
                            List<PathSegment2D> pathList = new List<PathSegment2D>();
                            while (curPathSegment.NextNode.IncomingPathSegments.Count == 1 && curPathSegment.NextNode.OutgoingPathSegments.Count == 1)
                            {
                                pathList.Add(curPathSegment);
                                IEnumerator<PathSegment2D> nextPathEnumerator = curPathSegment.NextNode.OutgoingPathSegments.GetEnumerator();
                                nextPathEnumerator.MoveNext();
                                curPathSegment = nextPathEnumerator.Current;
                            }
                            // A chain that returns straight to the crossover node is a plain loop
                            // and is skipped here.
                            if (curPathSegment.NextNode != crossoverNode)
                            {
                                pathList.Add(curPathSegment);
                                foreach (PathSegment2D forwardPathSegment in crossoverNode.IncomingPathSegments)
                                {
                                    curPathSegment = forwardPathSegment;
                                    List<PathSegment2D> backwardPathList = new List<PathSegment2D>();
                                    while (curPathSegment.PreviousNode.IncomingPathSegments.Count == 1 && curPathSegment.PreviousNode.OutgoingPathSegments.Count == 1)
                                    {
                                        backwardPathList.Add(curPathSegment);
                                        IEnumerator<PathSegment2D> incomingPathEnumerator = curPathSegment.PreviousNode.IncomingPathSegments.GetEnumerator();
                                        incomingPathEnumerator.MoveNext();
                                        curPathSegment = incomingPathEnumerator.Current;
                                    }
                                    // E must be where the outgoing chain ended and must differ
                                    // from the crossover node, so the loop passes two distinct
                                    // branch nodes.
                                    if (curPathSegment.PreviousNode == pathList[pathList.Count - 1].NextNode && curPathSegment.PreviousNode != crossoverNode)
                                    {
                                        backwardPathList.Add(curPathSegment);
                                        List<DSegment2D> pathSegmentList = new List<DSegment2D>();
                                        foreach (PathSegment2D pathSegmentPath in pathList)
                                            pathSegmentList.Add(pathSegmentPath.Segment);
                                        // Inserting each backward segment at index 0 reverses
                                        // their collection order. The list then reads
                                        // E→…→crossover→…→E as one closed walk in segment
                                        // direction.
                                        foreach (PathSegment2D pathSegmentPath in backwardPathList)
                                            pathSegmentList.Insert(0, pathSegmentPath.Segment);
                                        if (DSegment2D.Area(pathSegmentList) > 0.0)
                                        {
                                            foreach (PathSegment2D pathSegmentPath in pathList)
                                                RemovePath(pathSegmentPath);
                                            foreach (PathSegment2D pathSegmentPath in backwardPathList)
                                                RemovePath(pathSegmentPath);
                                            restart = true;
                                            // Breaks this foreach, and the two checks below break
                                            // the outer ones, since the node's lists and Nodes
                                            // have changed.
                                            break;
                                        }
                                    }
                                }
                            }
                            if (restart)
                                break;
                        }
                    }
                    if (restart)
                        break;
                }
            }
        }

        /// <summary>
        /// At a node with one incoming and two outgoing segments, each outgoing branch is followed
        /// through pass-through nodes. A branch is dead-ended when it stops at a node with no
        /// outgoing segments or with more than one incoming segment. When exactly one branch is
        /// dead-ended, that branch is removed segment by segment from the fork onward. Restarts
        /// after each change.
        /// </summary>
        public void Remove1221LogicalImpossibilities()
        {
            Node2D tNode;
            Node2D sibsTNode;
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (Node2D node in Nodes)
                {
                    if (node.IncomingPathSegments.Count == 1 && node.OutgoingPathSegments.Count == 2)
                    {
                        tNode = node.OutgoingPathSegments[0].NextNode;
                        // Index 0 is valid because each node passed through has exactly one
                        // outgoing segment.
                        while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 1)
                            tNode = tNode.OutgoingPathSegments[0].NextNode;
                        bool tNodeDeadEndFound = tNode.OutgoingPathSegments.Count == 0 || tNode.IncomingPathSegments.Count > 1;
                        sibsTNode = node.OutgoingPathSegments[1].NextNode;
                        while (sibsTNode.IncomingPathSegments.Count == 1 && sibsTNode.OutgoingPathSegments.Count == 1)
                            sibsTNode = sibsTNode.OutgoingPathSegments[0].NextNode;
                        bool sibsTNodeDeadEndFound = sibsTNode.OutgoingPathSegments.Count == 0 || sibsTNode.IncomingPathSegments.Count > 1;
                        // When both or neither branch is dead-ended, nothing changes at this node.
                        if (!tNodeDeadEndFound && sibsTNodeDeadEndFound)
                        {
                            PathSegment2D p = node.OutgoingPathSegments[1];
                            Node2D pn = p.NextNode;
                            RemovePath(p);
                            // Keeps removing while the next node has been left with no incoming
                            // and one outgoing segment. It stops at a node that still has another
                            // incoming segment, or at one with no outgoing segment, which
                            // RemovePath has dropped.
                            while (pn.OutgoingPathSegments.Count == 1 && pn.IncomingPathSegments.Count == 0)
                            {
                                p = pn.OutgoingPathSegments[0];
                                pn = p.NextNode;
                                RemovePath(p);
                            }
                            restart = true;
                            break;
                        }
                        else if (tNodeDeadEndFound && !sibsTNodeDeadEndFound)
                        {
                            PathSegment2D p = node.OutgoingPathSegments[0];
                            Node2D pn = p.NextNode;
                            RemovePath(p);
                            while (pn.OutgoingPathSegments.Count == 1 && pn.IncomingPathSegments.Count == 0)
                            {
                                p = pn.OutgoingPathSegments[0];
                                pn = p.NextNode;
                                RemovePath(p);
                            }
                            restart = true;
                            break;
                        }
                    }
                    // Mirror case for two incoming and one outgoing segment, walking each incoming
                    // branch backwards. A branch is dead-ended when its start has no incoming
                    // segments or more than one outgoing segment.
                    if (node.IncomingPathSegments.Count == 2 && node.OutgoingPathSegments.Count == 1)
                    {
                        Node2D rBackNode = node.IncomingPathSegments[0].PreviousNode;
                        while (rBackNode.IncomingPathSegments.Count == 1 && rBackNode.OutgoingPathSegments.Count == 1)
                            rBackNode = rBackNode.IncomingPathSegments[0].PreviousNode;
                        bool rDeadEndFound = rBackNode.IncomingPathSegments.Count == 0 || rBackNode.OutgoingPathSegments.Count > 1;
                        rBackNode = node.IncomingPathSegments[1].PreviousNode;
                        while (rBackNode.IncomingPathSegments.Count == 1 && rBackNode.OutgoingPathSegments.Count == 1)
                            rBackNode = rBackNode.IncomingPathSegments[0].PreviousNode;
                        bool sDeadEndFound = rBackNode.IncomingPathSegments.Count == 0 || rBackNode.OutgoingPathSegments.Count > 1;
                        if (!rDeadEndFound && sDeadEndFound)
                        {
                            PathSegment2D p = node.IncomingPathSegments[1];
                            Node2D pp = p.PreviousNode;
                            RemovePath(p);
                            // Removes back along the branch while the previous node has been left
                            // with one incoming and no outgoing segment.
                            while (pp.OutgoingPathSegments.Count == 0 && pp.IncomingPathSegments.Count == 1)
                            {
                                p = pp.IncomingPathSegments[0];
                                pp = p.PreviousNode;
                                RemovePath(p);
                            }
                            restart = true;
                            break;
                        }
                        else if (rDeadEndFound && !sDeadEndFound)
                        {
                            PathSegment2D p = node.IncomingPathSegments[0];
                            Node2D pp = p.PreviousNode;
                            RemovePath(p);
                            while (pp.OutgoingPathSegments.Count == 0 && pp.IncomingPathSegments.Count == 1)
                            {
                                p = pp.IncomingPathSegments[0];
                                pp = p.PreviousNode;
                                RemovePath(p);
                            }
                            restart = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles nodes with two incoming and two outgoing segments where at least one outgoing
        /// branch loops back through pass-through nodes. If the other branch's first end point is
        /// inside that loop (Methods.IsWithin2D), the other branch is closed into a second loop.
        /// The two loops' IsClockwise results are then compared. Equal orientation removes the
        /// second loop; opposite orientation splits the node into two at the same location.
        /// Restarts after each change.
        /// </summary>
        public void RemoveIslandInsideCrossovers()
        {
            Node2D sibsTNode;
            List<DSegment2D> sPathList = null;
            List<DSegment2D> tPathList = null;
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (Node2D node in Nodes)
                    if (node.IncomingPathSegments.Count == 2 && node.OutgoingPathSegments.Count == 2)
                    {
                        Node2D tNode = node.OutgoingPathSegments[0].NextNode;
                        while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 1)
                            tNode = tNode.OutgoingPathSegments[0].NextNode;
                        bool tNodeIsSameNode = tNode == node;
                        sibsTNode = node.OutgoingPathSegments[1].NextNode;
                        while (sibsTNode.IncomingPathSegments.Count == 1 && sibsTNode.OutgoingPathSegments.Count == 1)
                            sibsTNode = sibsTNode.OutgoingPathSegments[0].NextNode;
                        bool sibsTNodeIsSameNode = sibsTNode == node;
                        // Neither branch returns to the node, so there is nothing to resolve here.
                        if (!tNodeIsSameNode && !sibsTNodeIsSameNode)
                            continue;
                        // Reset per node because the second half reuses sPathList when it is
                        // already set.
                        tPathList = null;
                        sPathList = null;
                        if (tNodeIsSameNode)
                        {
                            tPathList = new List<DSegment2D>();
                            tPathList.Add(node.OutgoingPathSegments[0].Segment);
                            tNode = node.OutgoingPathSegments[0].NextNode;
                            while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 1)
                            {
                                tPathList.Add(tNode.OutgoingPathSegments[0].Segment);
                                tNode = tNode.OutgoingPathSegments[0].NextNode;
                            }
                            // Tests the end point of branch 1's first segment against the loop
                            // formed by branch 0.
                            if (Methods.IsWithin2D(tPathList, node.OutgoingPathSegments[1].Segment.P2))
                            {
                                if (sibsTNodeIsSameNode)
                                {
                                    sPathList = new List<DSegment2D>();
                                    sPathList.Add(node.OutgoingPathSegments[1].Segment);
                                    tNode = node.OutgoingPathSegments[1].NextNode;
                                    while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 1)
                                    {
                                        sPathList.Add(tNode.OutgoingPathSegments[0].Segment);
                                        tNode = tNode.OutgoingPathSegments[0].NextNode;
                                    }
                                    bool tNodeDirection = DSegment2D.IsClockwise(tPathList);
                                    bool sibsTNodeDirection = DSegment2D.IsClockwise(sPathList);
                                    // Same orientation removes branch 1's loop from its first
                                    // segment onward. Each following node is left with no incoming
                                    // and one outgoing segment, and its segment goes too. The walk
                                    // stops back at node, which still has another incoming
                                    // segment.
                                    if (tNodeDirection == sibsTNodeDirection)
                                    {
                                        tNode = node.OutgoingPathSegments[1].NextNode;
                                        RemovePath(node.OutgoingPathSegments[1]);
                                        while (tNode.IncomingPathSegments.Count == 0 && tNode.OutgoingPathSegments.Count == 1)
                                        {
                                            PathSegment2D tNodeP = tNode.OutgoingPathSegments[0];
                                            tNode = tNodeP.NextNode;
                                            RemovePath(tNodeP);
                                        }
                                    }
                                    else
                                    {
                                        // Opposite orientation: a new node at the same location
                                        // takes branch 1's outgoing segment and the incoming
                                        // segment closing branch 0's loop. node keeps branch 0's
                                        // outgoing segment and the segment closing branch 1's
                                        // loop. The loops then form one cycle, node→loop 0→new
                                        // node→loop 1→node, with links moved by hand in both node
                                        // lists and segment ends.
                                        Node2D newOutNode = new Node2D(node.Location);
                                        Nodes.Add(newOutNode);
                                        newOutNode.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
                                        node.OutgoingPathSegments[1].PreviousNode = newOutNode;
                                        node.OutgoingPathSegments.RemoveAt(1);
                                        if (node.IncomingPathSegments[0].Segment == sPathList[sPathList.Count - 1])
                                        {
                                            newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
                                            node.IncomingPathSegments[1].NextNode = newOutNode;
                                            node.IncomingPathSegments.RemoveAt(1);
                                        }
                                        else
                                        {
                                            newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[0]);
                                            node.IncomingPathSegments[0].NextNode = newOutNode;
                                            node.IncomingPathSegments.RemoveAt(0);
                                        }
                                    }
                                    restart = true;
                                    // Nodes gained a node or lost segments, so the foreach is left
                                    // and the while starts a new scan.
                                    break;
                                }
                                else
                                {
                                    // Branch 1 does not loop back directly, so it is followed
                                    // forward to its end node, with tNode reused as that end.
                                    tNode = node.OutgoingPathSegments[1].NextNode;
                                    sPathList = new List<DSegment2D>();
                                    sPathList.Add(node.OutgoingPathSegments[1].Segment);
                                    while (tNode.OutgoingPathSegments.Count == 1 && tNode.IncomingPathSegments.Count == 1)
                                    {
                                        sPathList.Add(tNode.OutgoingPathSegments[0].Segment);
                                        tNode = tNode.OutgoingPathSegments[0].NextNode;
                                    }
                                    List<DSegment2D> tempPathList = new List<DSegment2D>();
                                    Node2D sibsNext;
                                    // Picks the incoming segment that does not close branch 0's
                                    // loop and walks it backwards through pass-through nodes,
                                    // building tempPathList in travel order.
                                    if (tPathList[tPathList.Count - 1] == node.IncomingPathSegments[0].Segment)
                                    {
                                        sibsNext = node.IncomingPathSegments[1].PreviousNode;
                                        tempPathList.Insert(0, node.IncomingPathSegments[1].Segment);
                                    }
                                    else
                                    {
                                        sibsNext = node.IncomingPathSegments[0].PreviousNode;
                                        tempPathList.Insert(0, node.IncomingPathSegments[0].Segment);
                                    }
                                    while (sibsNext.OutgoingPathSegments.Count == 1 && sibsNext.IncomingPathSegments.Count == 1)
                                    {
                                        tempPathList.Insert(0, sibsNext.IncomingPathSegments[0].Segment);
                                        sibsNext = sibsNext.IncomingPathSegments[0].PreviousNode;
                                    }
                                    // When the backward walk starts where branch 1 ended, branch 1
                                    // plus this incoming chain form a second loop through node.
                                    // sPathList becomes that loop in travel order.
                                    if (sibsNext == tNode)
                                    {
                                        sPathList.AddRange(tempPathList);
                                        bool tNodeDirection = DSegment2D.IsClockwise(tPathList);
                                        bool sibsTNodeDirection = DSegment2D.IsClockwise(sPathList);
                                        if (tNodeDirection == sibsTNodeDirection)
                                        {
                                            tNode = node.OutgoingPathSegments[1].NextNode;
                                            RemovePath(node.OutgoingPathSegments[1]);
                                            while (tNode.IncomingPathSegments.Count == 0 && tNode.OutgoingPathSegments.Count == 1)
                                            {
                                                PathSegment2D tNodeP = tNode.OutgoingPathSegments[0];
                                                tNode = tNodeP.NextNode;
                                                RemovePath(tNodeP);
                                            }
                                            // After branch 1's chain is removed forward, the
                                            // incoming segment that ends sPathList is removed. Its
                                            // chain is then removed backwards while each previous
                                            // node has one incoming and no outgoing segment.
                                            if (node.IncomingPathSegments[0].Segment == sPathList[sPathList.Count - 1])
                                            {
                                                tNode = node.IncomingPathSegments[0].PreviousNode;
                                                RemovePath(node.IncomingPathSegments[0]);
                                            }
                                            else
                                            {
                                                tNode = node.IncomingPathSegments[1].PreviousNode;
                                                RemovePath(node.IncomingPathSegments[1]);
                                            }
                                            while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 0)
                                            {
                                                PathSegment2D sibsTNodeP = tNode.IncomingPathSegments[0];
                                                tNode = sibsTNodeP.PreviousNode;
                                                RemovePath(sibsTNodeP);
                                            }
                                        }
                                        else
                                        {
                                            // Same split as above. sPathList's last segment is the
                                            // one closing the second loop, so the rewiring again
                                            // leaves a single cycle.
                                            Node2D newOutNode = new Node2D(node.Location);
                                            Nodes.Add(newOutNode);
                                            newOutNode.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
                                            node.OutgoingPathSegments[1].PreviousNode = newOutNode;
                                            node.OutgoingPathSegments.RemoveAt(1);
                                            if (node.IncomingPathSegments[0].Segment == sPathList[sPathList.Count - 1])
                                            {
                                                newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
                                                node.IncomingPathSegments[1].NextNode = newOutNode;
                                                node.IncomingPathSegments.RemoveAt(1);
                                            }
                                            else
                                            {
                                                newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[0]);
                                                node.IncomingPathSegments[0].NextNode = newOutNode;
                                                node.IncomingPathSegments.RemoveAt(0);
                                            }
                                        }
                                        restart = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Mirror case for branch 1 looping back. It runs only when the branch 0
                        // handling above made no change, since every change there breaks out of
                        // the loop.
                        if (sibsTNodeIsSameNode)
                        {
                            // Built here when the block above has not set it.
                            if (sPathList == null)
                            {
                                sPathList = new List<DSegment2D>();
                                sPathList.Add(node.OutgoingPathSegments[1].Segment);
                                tNode = node.OutgoingPathSegments[1].NextNode;
                                while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 1)
                                {
                                    sPathList.Add(tNode.OutgoingPathSegments[0].Segment);
                                    tNode = tNode.OutgoingPathSegments[0].NextNode;
                                }
                            }
                            // Tests branch 0's first end point against branch 1's loop.
                            if (Methods.IsWithin2D(sPathList, node.OutgoingPathSegments[0].Segment.P2))
                            {
                                if (tNodeIsSameNode)
                                {
                                    // Both branches loop. Equal orientation removes branch 0's
                                    // loop this time, and opposite orientation splits the node as
                                    // above.
                                    bool tNodeDirection = DSegment2D.IsClockwise(tPathList);
                                    bool sibsTNodeDirection = DSegment2D.IsClockwise(sPathList);
                                    if (tNodeDirection == sibsTNodeDirection)
                                    {
                                        tNode = node.OutgoingPathSegments[0].NextNode;
                                        RemovePath(node.OutgoingPathSegments[0]);
                                        while (tNode.IncomingPathSegments.Count == 0 && tNode.OutgoingPathSegments.Count == 1)
                                        {
                                            PathSegment2D tNodeP = tNode.OutgoingPathSegments[0];
                                            tNode = tNodeP.NextNode;
                                            RemovePath(tNodeP);
                                        }
                                    }
                                    else
                                    {
                                        // Same rewiring as the earlier split: the new node takes
                                        // branch 1's outgoing segment and the incoming segment not
                                        // closing branch 1's loop.
                                        Node2D newOutNode = new Node2D(node.Location);
                                        Nodes.Add(newOutNode);
                                        newOutNode.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
                                        node.OutgoingPathSegments[1].PreviousNode = newOutNode;
                                        node.OutgoingPathSegments.RemoveAt(1);
                                        if (node.IncomingPathSegments[0].Segment == sPathList[sPathList.Count - 1])
                                        {
                                            newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
                                            node.IncomingPathSegments[1].NextNode = newOutNode;
                                            node.IncomingPathSegments.RemoveAt(1);
                                        }
                                        else
                                        {
                                            newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[0]);
                                            node.IncomingPathSegments[0].NextNode = newOutNode;
                                            node.IncomingPathSegments.RemoveAt(0);
                                        }
                                    }
                                    restart = true;
                                    break;
                                }
                                else
                                {
                                    // Branch 0 does not loop back directly. It is followed forward
                                    // to its end node, and the incoming chain other than the one
                                    // closing branch 1's loop is traced back to see whether it
                                    // starts there.
                                    tNode = node.OutgoingPathSegments[0].NextNode;
                                    tPathList = new List<DSegment2D>();
                                    tPathList.Add(node.OutgoingPathSegments[0].Segment);
                                    while (tNode.OutgoingPathSegments.Count == 1 && tNode.IncomingPathSegments.Count == 1)
                                    {
                                        tPathList.Add(tNode.OutgoingPathSegments[0].Segment);
                                        tNode = tNode.OutgoingPathSegments[0].NextNode;
                                    }
                                    List<DSegment2D> tempPathList = new List<DSegment2D>();
                                    Node2D tNextNode;
                                    if (sPathList[sPathList.Count - 1] == node.IncomingPathSegments[0].Segment)
                                    {
                                        tNextNode = node.IncomingPathSegments[1].PreviousNode;
                                        tempPathList.Insert(0, node.IncomingPathSegments[1].Segment);
                                    }
                                    else
                                    {
                                        tNextNode = node.IncomingPathSegments[0].PreviousNode;
                                        tempPathList.Insert(0, node.IncomingPathSegments[0].Segment);
                                    }
                                    while (tNextNode.OutgoingPathSegments.Count == 1 && tNextNode.IncomingPathSegments.Count == 1)
                                    {
                                        tempPathList.Insert(0, tNextNode.IncomingPathSegments[0].Segment);
                                        tNextNode = tNextNode.IncomingPathSegments[0].PreviousNode;
                                    }
                                    if (tNextNode == tNode)
                                    {
                                        tPathList.AddRange(tempPathList);
                                        bool tNodeDirection = DSegment2D.IsClockwise(tPathList);
                                        bool sibsTNodeDirection = DSegment2D.IsClockwise(sPathList);
                                        if (tNodeDirection == sibsTNodeDirection)
                                        {
                                            tNode = node.OutgoingPathSegments[0].NextNode;
                                            RemovePath(node.OutgoingPathSegments[0]);
                                            while (tNode.IncomingPathSegments.Count == 0 && tNode.OutgoingPathSegments.Count == 1)
                                            {
                                                PathSegment2D tNodeP = tNode.OutgoingPathSegments[0];
                                                tNode = tNodeP.NextNode;
                                                RemovePath(tNodeP);
                                            }
                                            // After branch 0's chain is removed forward, the
                                            // incoming segment that does not end sPathList is
                                            // removed. That segment closes the loop through branch
                                            // 0, and its chain is then removed backwards.
                                            if (node.IncomingPathSegments[1].Segment == sPathList[sPathList.Count - 1])
                                            {
                                                tNode = node.IncomingPathSegments[0].PreviousNode;
                                                RemovePath(node.IncomingPathSegments[0]);
                                            }
                                            else
                                            {
                                                tNode = node.IncomingPathSegments[1].PreviousNode;
                                                RemovePath(node.IncomingPathSegments[1]);
                                            }
                                            while (tNode.IncomingPathSegments.Count == 1 && tNode.OutgoingPathSegments.Count == 0)
                                            {
                                                PathSegment2D sibsTNodeP = tNode.IncomingPathSegments[0];
                                                tNode = sibsTNodeP.PreviousNode;
                                                RemovePath(sibsTNodeP);
                                            }
                                        }
                                        else
                                        {
                                            // Same rewiring as the splits above. The result is one
                                            // cycle through node and the new node, each passed
                                            // once.
                                            Node2D newOutNode = new Node2D(node.Location);
                                            Nodes.Add(newOutNode);
                                            newOutNode.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
                                            node.OutgoingPathSegments[1].PreviousNode = newOutNode;
                                            node.OutgoingPathSegments.RemoveAt(1);
                                            if (node.IncomingPathSegments[0].Segment == sPathList[sPathList.Count - 1])
                                            {
                                                newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
                                                node.IncomingPathSegments[1].NextNode = newOutNode;
                                                node.IncomingPathSegments.RemoveAt(1);
                                            }
                                            else
                                            {
                                                newOutNode.IncomingPathSegments.Add(node.IncomingPathSegments[0]);
                                                node.IncomingPathSegments[0].NextNode = newOutNode;
                                                node.IncomingPathSegments.RemoveAt(0);
                                            }
                                        }
                                        restart = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
            }
        }
    }
}
