/*
 * Holds a directed graph of 2D line and arc segments and cleans it up with a set of topology
 * passes. AddPath snaps segment endpoints to a grid whose spacing is Tolerance and joins each
 * endpoint to an existing node within half that spacing. Each node therefore keeps matching
 * incoming and outgoing PathSegment2D links, which RemovePath undoes, dropping any node left with
 * no links. The removal passes walk pass-through runs (nodes with exactly one incoming and one
 * outgoing segment) to find loops, dead ends, crossings and parallel branches, and most restart
 * their scan after a change because they enumerate the collections they edit. RemoveParallelPaths
 * runs two preliminary passes, then repeatedly asks FindParallelPaths for two branches with a
 * shared start and end and deletes the one the caller's comparison ranks lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydeDor;
using ArtCollections;

namespace DataTools {
	/// <summary>
	/// Nodes and segments are kept in plain lists, so every lookup by location and every membership
	/// check is a linear scan over all entries.
	/// </summary>
	public class DirectedNet2D {
		ICollection<Node2D> _nodes = new List<Node2D> ();
		ICollection<PathSegment2D> _paths = new List<PathSegment2D> ();
		double _tolerance = 0.00001;

		public DirectedNet2D () {}

		/// <summary>
		/// Sets both the snapping grid spacing and, halved, the node matching radius. Existing node
		/// locations are not re-snapped, so a new value only affects segments added afterwards.
		/// </summary>
		public double Tolerance {
			get { return _tolerance; }
			set {
				_tolerance = value;
			}
		}

		/// <summary>
		/// Both properties return the live collections themselves, so anything added or removed
		/// through them bypasses the paired incoming and outgoing lists that AddPath and RemovePath
		/// keep in step.
		/// </summary>
		public ICollection<Node2D> Nodes { get { return _nodes; } }
		public ICollection<PathSegment2D> Segments { get { return _paths; } }

        public void AddPath(DSegment2D segment) {
            if (segment == null)
                throw new ArgumentNullException("segment");
            // Arcs are rebuilt with snapped endpoints and their original Bulge. Any other segment
            // type is rebuilt as a DLine2D, so only its endpoints survive.
            DArc2D arc = segment as DArc2D;
            if (arc != null)
                segment = new DArc2D(new DPoint2D(roundToTolerance(arc.P1.X), roundToTolerance(arc.P1.Y)), new DPoint2D(roundToTolerance(arc.P2.X), roundToTolerance(arc.P2.Y)), arc.Bulge);
            else
                segment = new DLine2D (new DPoint2D (roundToTolerance (segment.P1.X), roundToTolerance (segment.P1.Y)), new DPoint2D (roundToTolerance (segment.P2.X), roundToTolerance (segment.P2.Y)));
            // Checked after snapping: under the default tolerance a segment from 0.000012 to
            // 0.000014 has both coordinates become 0.00001, the endpoints compare equal, and the
            // segment is dropped without creating a node.
            if (segment.P1 == segment.P2)
				return;
			Node2D first = null;
			Node2D second = null;
			// The lookup radius is half the grid spacing. Snapped coordinates differ by whole
			// multiples of Tolerance, so apart from rounding error this finds only a node on the
			// same grid point. The first match in list order wins.
			foreach (Node2D node in Nodes) {
				if (node.Location.IsWithinDistance (segment.P1, Tolerance / 2)) {
					first = node;
					break;
				}
			}
			foreach (Node2D node in Nodes) {
				if (node.Location.IsWithinDistance (segment.P2, Tolerance / 2)) {
					second = node;
					break;
				}
			}
			// A node is created only for an endpoint that no existing node matched, so a segment
			// can share one end with the net and add a fresh node at the other.
			if (first == null) {
				first = new Node2D (segment.P1);
				Nodes.Add (first);
			}
			if (second == null) {
				second = new Node2D (segment.P2);
				Nodes.Add (second);
			}
			// The new segment is linked from both end nodes and added to Segments; RemovePath
			// relies on these three memberships staying together.
			PathSegment2D ret = new PathSegment2D ();
			ret.Segment = segment;
			ret.PreviousNode = first;
			ret.NextNode = second;
			first.OutgoingPathSegments.Add (ret);
			second.IncomingPathSegments.Add (ret);
			Segments.Add (ret);
		}

		/// <summary>
		/// Same snapping and node lookup as AddPath, but the segment is skipped when its two end
		/// nodes are already joined in either direction, whatever shape the existing segment has.
		/// </summary>
		public void AddPathIfNoExistingConnectionIgnoreDirection (DSegment2D segment) {
			if (segment == null)
				throw new ArgumentNullException ("segment");
            DArc2D arc = segment as DArc2D;
            if (arc != null)
                segment = new DArc2D(new DPoint2D(roundToTolerance(arc.P1.X), roundToTolerance(arc.P1.Y)), new DPoint2D(roundToTolerance(arc.P2.X), roundToTolerance(arc.P2.Y)), arc.Bulge);
            else
                segment = new DLine2D(new DPoint2D(roundToTolerance(segment.P1.X), roundToTolerance(segment.P1.Y)), new DPoint2D(roundToTolerance(segment.P2.X), roundToTolerance(segment.P2.Y)));
            if (segment.P1 == segment.P2)
				return;
			Node2D first = null;
			Node2D second = null;
			foreach (Node2D node in Nodes) {
				if (node.Location.IsWithinDistance (segment.P1, Tolerance / 2)) {
					first = node;
					break;
				}
			}
			foreach (Node2D node in Nodes) {
				if (node.Location.IsWithinDistance (segment.P2, Tolerance / 2)) {
					second = node;
					break;
				}
			}
			// A connection can only exist when both ends matched existing nodes. The first loop
			// catches first to second; the second catches second to first through first's incoming
			// list. Example: with A→B present, adding B→A, a second A→B or an arc between them
			// adds nothing.
			if (first != null && second != null) {
				foreach (PathSegment2D psegment in first.OutgoingPathSegments) {
					if (psegment.NextNode == second)
						return;
				}
				foreach (PathSegment2D psegment in first.IncomingPathSegments) {
					if (psegment.PreviousNode == second)
						return;
				}
			}
			if (first == null) {
				first = new Node2D (segment.P1);
				Nodes.Add (first);
			}
			if (second == null) {
				second = new Node2D (segment.P2);
				Nodes.Add (second);
			}
			PathSegment2D ret = new PathSegment2D ();
			ret.Segment = segment;
			ret.PreviousNode = first;
			ret.NextNode = second;
			first.OutgoingPathSegments.Add (ret);
			second.IncomingPathSegments.Add (ret);
			Segments.Add (ret);
		}

		/// <summary>
		/// Snaps a coordinate to the nearest multiple of Tolerance. With 0.00001, the value
		/// 1.234567 divides to 123456.7, rounds to 123457 and returns about 1.23457. Math.Round
		/// defaults to rounding halves to even, so an exact .5 quotient goes to the even neighbour.
		/// </summary>
		double roundToTolerance (double d) {
			try {
				double d2 = d / Tolerance;
				double d3 = Math.Round (d2);
				double td = d3 * Tolerance;
				// Falls back to the raw value when the arithmetic leaves the finite range. With a
				// Tolerance of 0, d / 0 gives an infinity (NaN when d is 0), and multiplying that
				// by 0 yields NaN.
				if (double.IsInfinity (td) || double.IsNaN (td))
					return d;
				return td;
			} catch (OverflowException) {
				return d;
			}
		}

		/// <summary>
		/// Undoes one AddPath link and removes an end node once it has no links left, so removals
		/// never leave isolated nodes behind. Throws for null or for a segment not in Segments.
		/// </summary>
		public void RemovePath (PathSegment2D path) {
			if (path == null)
				throw new ArgumentNullException ("path");
			if (!Segments.Contains (path))
				throw new ArgumentOutOfRangeException ("path");
			Segments.Remove (path);
			path.PreviousNode.OutgoingPathSegments.Remove (path);
			path.NextNode.IncomingPathSegments.Remove (path);
			// These checks run only after both unlinks, so a node still shared with other segments
			// is kept.
			if (path.PreviousNode.IncomingPathSegments.Count == 0 && path.PreviousNode.OutgoingPathSegments.Count == 0)
				Nodes.Remove (path.PreviousNode);
			// The inequality stops a self-loop, whose two ends are the same node, from removing
			// that node twice.
			if (path.PreviousNode != path.NextNode && path.NextNode.IncomingPathSegments.Count == 0 && path.NextNode.OutgoingPathSegments.Count == 0)
				Nodes.Remove (path.NextNode);
		}

		/// <summary>
		/// Returns two segment lists that leave a common node and meet again at a common node, or
		/// null. The junction scan runs first; only when it finds nothing does the distance-bounded
		/// search run, in the mode that returns the first pair met rather than the shortest.
		/// </summary>
		public Pair<IList<PathSegment2D>, IList<PathSegment2D>> FindParallelPaths () {
			Pair<IList<PathSegment2D>, IList<PathSegment2D>> parallel = findParallelPathsJunctionPairs ();
			if (parallel != null)
				return parallel;
			return findClosestParallelPathsOld (true);
		}

		/// <summary>
		/// For each node with at least two outgoing segments, follows each branch through
		/// pass-through nodes to its first node that is not pass-through. A branch ending where
		/// more than one segment comes in, other than back at its start, is stored. A later branch
		/// from the same node ending at the same merge node completes a pair, with the earlier
		/// branch as Value1. pathGroups is reset for each node, so branches from different nodes
		/// are never paired.
		/// </summary>
		Pair<IList<PathSegment2D>, IList<PathSegment2D>> findParallelPathsJunctionPairs () {
			foreach (Node2D node in Nodes) {
				if (node.OutgoingPathSegments.Count < 2)
					continue;
				//we have a node with multiple paths leaving it.
				//we want to see if any of those paths is parallel to another
				List<List<PathSegment2D>> pathGroups = new List<List<PathSegment2D>> ();
				//for each outgoing edge
				foreach(PathSegment2D inpe in node.OutgoingPathSegments) {
					PathSegment2D pe = inpe;
					List<PathSegment2D> path = new List<PathSegment2D> ();	//the path is automatically populated when it leaves a crossover
					path.Add (pe);		//add the first arc to the path
					// The start node has two or more outgoing segments, so it is never
					// pass-through and the walk stops at or before returning to it.
					while (pe.NextNode.OutgoingPathSegments.Count == 1 && pe.NextNode.IncomingPathSegments.Count == 1) {
						pe = new List<PathSegment2D> (pe.NextNode.OutgoingPathSegments) [0];
						path.Add (pe);
					}
					if (path [path.Count - 1].NextNode.IncomingPathSegments.Count > 1 && path[0].PreviousNode != path[path.Count - 1].NextNode) { //path ends in a 'wye'
						for(int i = 0; i < pathGroups.Count; i++) {
							if (pathGroups[i][pathGroups[i].Count - 1].NextNode == path[path.Count - 1].NextNode) {
								Pair<IList<PathSegment2D>, IList<PathSegment2D>> ret = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
								ret.Value1 = pathGroups[i];
								ret.Value2 = path;
								return ret;
							}
						}
						pathGroups.Add (path);		//store the path we found
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Runs the per-node branch search on each node of an array copy of Nodes and returns the
		/// first pair any node yields.
		/// </summary>
		Pair<IList<PathSegment2D>, IList<PathSegment2D>> findClosestParallelPaths () {
			Node2D[] _nodes = new Node2D[Nodes.Count];
			Nodes.CopyTo (_nodes, 0);
			for (int i = 0; i < _nodes.Length; i++) {
				Pair<IList<PathSegment2D>, IList<PathSegment2D>> pair = findClosestParallelPaths (_nodes[i]);
				if (pair != null)
					return pair;
			}
			return null;
		}

		/// <summary>
		/// Breadth-first extension of the branches leaving node, grouping every path by its first
		/// segment. A path is cut at each node that is not pass-through. A path ending at a merge
		/// node is recorded under that node in wyes, and if a path with a different first segment
		/// already reached that node, the two are returned. Paths whose end node still has outgoing
		/// segments are queued in inits for further extension; init only gains paths that reached a
		/// merge node.
		/// </summary>
		static Pair<IList<PathSegment2D>, IList<PathSegment2D>> findClosestParallelPaths (Node2D node) {
			if (node.OutgoingPathSegments.Count < 2)
				return null;
			Dictionary<PathSegment2D, List<List<PathSegment2D>>> init = new Dictionary<PathSegment2D, List<List<PathSegment2D>>> ();
			Dictionary<Node2D, Dictionary<PathSegment2D,List<List<PathSegment2D>>>> wyes = new Dictionary<Node2D, Dictionary<PathSegment2D,List<List<PathSegment2D>>>> ();
			LinkedListDictionary<PathSegment2D, List<List<PathSegment2D>>> inits = new LinkedListDictionary<PathSegment2D, List<List<PathSegment2D>>>();
			foreach(PathSegment2D _pe in node.OutgoingPathSegments) {
				PathSegment2D pe = _pe;
				List<PathSegment2D> path = new List<PathSegment2D> ();	//the path is automatically populated when it leaves a crossover
				path.Add (pe);		//add the first arc to the path
				// This walk steps to the next segment before deciding whether to keep it, so the
				// segment leaving the last pass-through node is appended after the loop; the
				// result still ends at the first node that is not pass-through.
				if (pe.NextNode.OutgoingPathSegments.Count == 1) {
					if (pe.NextNode.IncomingPathSegments.Count == 1) {
						pe = new List<PathSegment2D> (pe.NextNode.OutgoingPathSegments) [0];
						while (pe.NextNode.OutgoingPathSegments.Count == 1 && pe.NextNode.IncomingPathSegments.Count == 1) {
							path.Add (pe);
							pe = new List<PathSegment2D> (pe.NextNode.OutgoingPathSegments) [0];
						}
						path.Add (pe);
					}
				}
				PathSegment2D last = path[path.Count - 1];
				PathSegment2D first = null;
				// A path whose end node is also the start of one of its own segments has closed a
				// loop on itself, so it is neither recorded nor extended.
				foreach(PathSegment2D seg in path) {
					if(seg.PreviousNode == last.NextNode) {
						first = seg;
						break;
					}
				}
				if (first != null)
					continue;
				Node2D compressed = path[path.Count - 1].NextNode;
				if (compressed.IncomingPathSegments.Count > 1) {
					//path ends in a 'wye'
					if(wyes.ContainsKey(compressed)) {
						foreach(KeyValuePair<PathSegment2D, List<List<PathSegment2D>>> kvp in wyes[compressed]) {
							if(kvp.Key != path[0]) {
								Pair<IList<PathSegment2D>, IList<PathSegment2D>> ret = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
								ret.Value1 = kvp.Value[0];
								ret.Value2 = path;
								return ret;
							}
						}
						{
							if(!wyes[compressed].ContainsKey(path[0]))
								wyes[compressed].Add(path[0], new List<List<PathSegment2D>>());
							wyes[compressed][path[0]].Add(path);
						}
					} else {
						wyes.Add(compressed, new Dictionary<PathSegment2D,List<List<PathSegment2D>>>());
						wyes[compressed].Add(path[0], new List<List<PathSegment2D>>());
						wyes[compressed][path[0]].Add(path);
					}

					if(!init.ContainsKey(path[0]))
						init.Add(path[0], new List<List<PathSegment2D>>());
					init[path[0]].Add(path);		//store the path we found
				}
				// Paths that can still continue are queued by their first segment, whether or not
				// they also ended at a merge node.
				if(path[path.Count - 1].NextNode.OutgoingPathSegments.Count > 0) {
					if(!inits.ContainsKey(path[0]))
						inits.Add(path[0], new List<List<PathSegment2D>>());
					inits[path[0]].Add(path);
				}
			}
			// Counts distinct first segments across recorded and queued paths, stopping at two.
			// With fewer than two, every remaining path shares one first segment, and no pair with
			// different first segments can form, so the extension rounds never start.
			Dictionary<PathSegment2D, int> inCount = new Dictionary<PathSegment2D, int>();		//we only need to find two results
			foreach (PathSegment2D i in init.Keys) {
				if(!inCount.ContainsKey(i))
					inCount.Add(i, 0);
				if(inCount.Count == 2)
					break;
			}
			foreach (PathSegment2D i in inits.Keys) {
				if(!inCount.ContainsKey(i))
					inCount.Add(i, 0);
				if(inCount.Count == 2)
					break;
			}
			bool found = inCount.Count >= 2;
			// Each round takes the first queued path of the entry the LinkedListDictionary reports
			// as current, drops that entry once its list is empty, and extends the path by every
			// outgoing segment of its end node. The loop, merge and queue rules are the same as
			// above.
			while (inits.Count > 0 && found) {
				List<PathSegment2D> cpath = inits.CurrentValue[0];
				inits.CurrentValue.RemoveAt(0);
				if(inits.CurrentValue.Count == 0)
					inits.RemoveCurrentEntry();
				foreach (PathSegment2D _pe in cpath[cpath.Count - 1].NextNode.OutgoingPathSegments) {
					List<PathSegment2D> path = new List<PathSegment2D>(cpath);
					PathSegment2D pe = _pe;
					path.Add(pe);
					// The inner walk appends each segment before moving on and the outer loop
					// appends the one that ends the run. The copied prefix therefore reaches the
					// next node that is not pass-through.
					while (pe.NextNode.OutgoingPathSegments.Count == 1 && pe.NextNode.IncomingPathSegments.Count == 1) {
						pe = new List<PathSegment2D> (pe.NextNode.OutgoingPathSegments) [0];
						while (pe.NextNode.OutgoingPathSegments.Count == 1 && pe.NextNode.IncomingPathSegments.Count == 1) {
							path.Add (pe);
							pe = new List<PathSegment2D> (pe.NextNode.OutgoingPathSegments) [0];
						}
						path.Add (pe);
					}
					PathSegment2D last = path[path.Count - 1];
					PathSegment2D first = null;
					foreach(PathSegment2D seg in path) {
						if(seg.PreviousNode == last.NextNode) {
							first = seg;
							break;
						}
					}
					if (first != null)
						continue;
					Node2D compressed = path[path.Count - 1].NextNode;
					if (compressed.IncomingPathSegments.Count > 1) {
						//path ends in a 'wye'
						if(wyes.ContainsKey(compressed)) {
							foreach(KeyValuePair<PathSegment2D, List<List<PathSegment2D>>> kvp in wyes[compressed]) {
								if(kvp.Key != path[0]) {
									Pair<IList<PathSegment2D>, IList<PathSegment2D>> ret = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>();
									ret.Value1 = kvp.Value[0];
									ret.Value2 = path;
									return ret;
								}
							}
							{
								if (!wyes [compressed].ContainsKey (path [0]))
									wyes [compressed].Add (path [0], new List<List<PathSegment2D>> ());
								wyes [compressed] [path [0]].Add (path);//store the path we found
							}
						} else {
							wyes.Add(compressed, new Dictionary<PathSegment2D,List<List<PathSegment2D>>>());
							wyes[compressed].Add(path[0], new List<List<PathSegment2D>>());
							wyes[compressed][path[0]].Add(path);
						}
		
						if(!init.ContainsKey(path[0]))
							init.Add(path[0], new List<List<PathSegment2D>>());
						init[path[0]].Add(path);
					}
					if(path[path.Count - 1].NextNode.OutgoingPathSegments.Count > 0) {
						if(!inits.ContainsKey(path[0]))
							inits.Add(path[0], new List<List<PathSegment2D>>());
						inits[path[0]].Add(path);
					}
				}
				Dictionary<PathSegment2D, int> incount = new Dictionary<PathSegment2D, int>();		//we only need to find two results
				foreach (PathSegment2D i in init.Keys) {
					if(!incount.ContainsKey(i))
						incount.Add(i, 0);
					if(incount.Count == 2)
						break;
				}
				foreach (PathSegment2D i in inits.Keys) {
					if(!incount.ContainsKey(i))
						incount.Add(i, 0);
					if(incount.Count == 2)
						break;
				}
				// Recounted after every round, so the search ends when the queue empties or when
				// only one branch remains among recorded and queued paths.
				found = incount.Count >= 2;
			}
			return null;
		}

		/// <summary>
		/// Runs the distance search from every node with two or more outgoing segments, sharing
		/// mindist by reference so each later search is bounded by the shortest loop found so far.
		/// With raw set, the first pair any node yields is returned. Otherwise a search returns a
		/// pair only when it lowered mindist, so the last pair kept is the shortest overall.
		/// </summary>
		Pair<IList<PathSegment2D>, IList<PathSegment2D>> findClosestParallelPathsOld (bool raw) {
			double mindist = double.PositiveInfinity;
			Pair<IList<PathSegment2D>, IList<PathSegment2D>> ret = null;
			foreach (Node2D node in Nodes) {
				if (node.OutgoingPathSegments.Count < 2)
					continue;
				Pair<IList<PathSegment2D>, IList<PathSegment2D>> ret2 = findClosestParallelPaths (node, ref mindist, raw);
				if (ret2 != null) {
					if (raw)
						return ret2;
					ret = ret2;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Dijkstra-style search from node over compressed steps, each running from a tracked node
		/// through pass-through nodes to the next node that is not pass-through. Reached nodes are
		/// grafted into a Tree under the step they came from, and each tree node's Tag holds the
		/// segment that reached it. tracking maps each step end to its queue entry. When a step
		/// reaches an already tracked node, the two tree routes to it are compared to measure the
		/// loop they close.
		/// </summary>
		Pair<IList<PathSegment2D>, IList<PathSegment2D>> findClosestParallelPaths(Node2D node, ref double mindist, bool raw) {
			Pair<IList<PathSegment2D>, IList<PathSegment2D>> ret = null;
			SortedList<DjkAdapter2, int> paths = new SortedList<DjkAdapter2, int> ();
			Dictionary<Node2D, DjkAdapter2> tracking = new Dictionary<Node2D,DjkAdapter2> ();
			Tree<Node2D> tree = new Tree<Node2D> ();
			double tempmin = mindist;
			tree.Add (node);
			DjkAdapter2 root = new DjkAdapter2 ();
			root.node = tree.Root;		//the current node
			root.dist = 0.0;
			tracking.Add (node, root);
			paths.Add (root, 0);
			while (paths.Count > 0) {
				// SortedList keeps its keys in CompareTo order, so index 0 has the least distance.
				// Once that entry reaches tempmin, every later entry is at least as far, and the
				// search stops.
				DjkAdapter2 curadapter = paths.Keys[0];
				Node2D curnode = curadapter.node.Value;
				if (curadapter.dist >= tempmin)
					break;
				paths.Remove (curadapter);
				// tempmin becomes the smaller of itself and mindist minus the current distance.
				// With mindist 10 and a distance of 4, the bound drops to 6, and this entry's
				// walks below are cut at that bound.
				double max = mindist - curadapter.dist;
				if (max < tempmin)
					tempmin = max;
				if (curadapter.dist >= tempmin)
					break;
				// Set after a better loop lowers the bound. The next outgoing segment then first
				// rechecks the current distance against the new bound, and the whole search ends
				// if it no longer fits.
				bool skipFirstDist = false;
				foreach (PathSegment2D pe in curnode.OutgoingPathSegments) {
					if (skipFirstDist) {
						if (curadapter.dist >= tempmin)
							return ret;
						skipFirstDist = false;
					}
					List<PathSegment2D> path = new List<PathSegment2D> ();
					double dist = curadapter.dist;
					PathSegment2D pe2 = pe;
					bool stopped = false;
					// Walks the pass-through run, adding segment lengths. This branch is abandoned
					// when the length reaches tempmin or when the run arrives back at the node it
					// started from.
					while (pe2.NextNode.IncomingPathSegments.Count == 1 && pe2.NextNode.OutgoingPathSegments.Count == 1) {
						dist += CydeDor.Methods.Length2D (pe2.Segment);
						if (dist >= tempmin) {
							stopped = true;
							break;
						}
						path.Add (pe2);
						if (pe2.NextNode == path[0].PreviousNode) {
							stopped = true;
							break;
						}
						pe2 = pe2.NextNode.OutgoingPathSegments[0];
					}
					if (stopped)
						continue;
					// A run ending at a node that has nothing leaving it and only this segment
					// arriving is a dead end, so it cannot close a loop.
					if (pe2.NextNode.OutgoingPathSegments.Count == 0 && pe2.NextNode.IncomingPathSegments.Count == 1)		//end in an 'o'
						continue;
					dist += CydeDor.Methods.Length2D (pe2.Segment);
					if (dist >= tempmin)
						continue;
					path.Add (pe2);
					Node2D next = pe2.NextNode;
					// Steps that return to the search's root node are neither compared nor
					// enqueued.
					if (next != tree.Root.Value) {
						if (tracking.ContainsKey (next)) {		//overlapping path
							DjkAdapter2 otherAdapter = tracking[next];
							List<PathSegment2D> otherPath = new List<PathSegment2D> ();
							// Rebuilds both root-to-node segment lists by climbing parents until
							// reaching a tree node without a Tag; only tree nodes grafted by this
							// search get a Tag.
							for(ArtCollections.Tree<Node2D>.Node tobj = tracking[next].node; tobj.Tag != null; tobj = tobj.Parent)
								otherPath.Insert(0, tobj.Tag as PathSegment2D);
							List<PathSegment2D> thisPath = new List<PathSegment2D> ();
							for(ArtCollections.Tree<Node2D>.Node tobj = curadapter.node; tobj.Tag != null; tobj = tobj.Parent)
								thisPath.Insert(0, tobj.Tag as PathSegment2D);
							thisPath.AddRange(path);
							// Dropping the shared prefix leaves the two branches, from the node
							// where the routes part to the node where they meet again.
							while(otherPath.Count > 0 && thisPath.Count > 0 && otherPath[0] == thisPath[0]) {
								otherPath.RemoveAt(0);
								thisPath.RemoveAt(0);
							}
							if(otherPath.Count > 0 && thisPath.Count > 0) {
								// otherDist is the distance to the parting node, so subtracting it
								// twice leaves just the two branch lengths. Parting at 2 with
								// arrivals at 5 and 6 gives 5 + 6 - 4 = 7.
								double otherDist = tracking[otherPath[0].PreviousNode].dist;
								double dist2 = otherAdapter.dist + dist - 2 * otherDist;		//this should represent the entire length of the loop
								if(dist2 < mindist) {
									ret = new Pair<IList<PathSegment2D>, IList<PathSegment2D>>(otherPath, thisPath);
									if(raw)
										return ret;
									mindist = dist2;
									// With the queue empty, the bound simply takes the new
									// mindist. Otherwise it is tightened against the current
									// distance, as at the top of the loop.
									if(paths.Count == 0) {
										if(tempmin > mindist)
											tempmin = mindist;
									} else {
											double max2 = mindist - curadapter.dist;
											if(max2 < tempmin)
												tempmin = max2;
									}
										skipFirstDist = true;
								}
							}
							// The node has been re-reached by a shorter route. Its old queue entry
							// and tracking are dropped, and the run is grafted again under the
							// current tree node with the smaller distance.
							if(dist < otherAdapter.dist) {	//this path is better, remove the current node and re-enqueue it
								tracking.Remove(next);
								if(paths.ContainsKey(otherAdapter))
									paths.Remove(otherAdapter);
								// Each segment of the run adds its end node as a child tagged with
								// that segment. Intermediate pass-through nodes therefore appear
								// in the tree, but only the run's last node is tracked and queued.
								ArtCollections.Tree<Node2D>.Node adoptorNode = curadapter.node;
								while(path.Count > 0) {
									adoptorNode.Add(path[0].NextNode);
									adoptorNode = adoptorNode.Children.Last();
									adoptorNode.Tag = path[0];
									path.RemoveAt(0);
								}
								DjkAdapter2 newadapter = new DjkAdapter2();
								newadapter.node = adoptorNode;
								newadapter.dist = dist;
								tracking.Add(adoptorNode.Value, newadapter);
								paths.Add(newadapter, 0);
							}
						} else {		//not traveling over an existing node
							ArtCollections.Tree<Node2D>.Node adoptorNode = curadapter.node;
							while(path.Count > 0) {
								adoptorNode.Add(path[0].NextNode);
								adoptorNode = adoptorNode.Children.Last();
								adoptorNode.Tag = path[0];
								path.RemoveAt(0);
							}
							DjkAdapter2 newAdapter = new DjkAdapter2();
							newAdapter.node = adoptorNode;
							newAdapter.dist = dist;
							tracking.Add(adoptorNode.Value, newAdapter);
							paths.Add(newAdapter, 0);
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Queue entry for the distance search, ordered by distance and then by creation order.
		/// </summary>
		class DjkAdapter2 : IComparable {
			public ArtCollections.Tree<Node2D>.Node node;	//the current node
			public double dist;				//the distance along the path
			private int id;
			/// <summary>
			/// The static counter gives every instance a distinct id, so two entries at equal
			/// distance never compare equal; SortedList rejects a key that compares equal to one
			/// already present.
			/// </summary>
			private static int idGen;

			public DjkAdapter2 () {
				id = idGen++;
			}
			
			int IComparable.CompareTo (object obj) {
				// Any object that is not a DjkAdapter2 makes this entry sort first.
				if (obj as DjkAdapter2 == null)
					return -1;
				int compare = dist.CompareTo (((DjkAdapter2)(obj)).dist);
				if (compare != 0)
					return compare;
				return id.CompareTo (((DjkAdapter2)(obj)).id);
			}
		}

		/// <summary>
		/// First removes duplicate segments and short back-and-forth spurs. It then repeatedly
		/// takes a parallel pair and deletes every segment of one branch until no pair is found. A
		/// positive preferenceFunction result removes Value2 and keeps Value1; zero or negative
		/// removes Value1.
		/// </summary>
		public void RemoveParallelPaths (Comparison<IList<PathSegment2D>> preferenceFunction) {
			removeRedundantOutgoingPaths ();
			correctBackTrackingPaths ();
			Pair<IList<PathSegment2D>, IList<PathSegment2D>> pair = FindParallelPaths ();
			while (pair != null) {
				IList<PathSegment2D> toRemove;
				if (preferenceFunction (pair.Value1, pair.Value2) > 0)
					toRemove = pair.Value2;
				else
					toRemove = pair.Value1;
				// Each RemovePath unlinks one segment and drops any node left empty, so the next
				// FindParallelPaths call sees the reduced graph.
				foreach (PathSegment2D pe in new List<PathSegment2D>(toRemove)) {
					this.RemovePath (pe);
				}
				pair = FindParallelPaths ();
			}
		}

		/// <summary>
		/// Removes later duplicates among each node's outgoing segments, meaning segments with the
		/// same end node and an equal bulge, where lines count as bulge 0. Of two lines A→B, only
		/// the first is kept; a line and an arc of bulge 0.5 from A to B both stay. Bulges are
		/// compared exactly.
		/// </summary>
		void removeRedundantOutgoingPaths () {
			foreach (Node2D node in _nodes) {
				for (int i = 0; i < node.OutgoingPathSegments.Count; i++) {
					double d1 = node.OutgoingPathSegments [i].Segment is DArc2D ? ((DArc2D)(node.OutgoingPathSegments [i].Segment)).Bulge : 0;
					// j counts down, so removing entry j leaves entries i to j-1 in place. Segment
					// i still joins the same two nodes after the removal, so RemovePath never
					// drops a node while _nodes is being enumerated.
					for (int j = node.OutgoingPathSegments.Count - 1; j > i; j--) {
						if (node.OutgoingPathSegments [i].NextNode == node.OutgoingPathSegments [j].NextNode) {
							double d2 = node.OutgoingPathSegments [j].Segment is DArc2D ? ((DArc2D)(node.OutgoingPathSegments [j].Segment)).Bulge : 0;
							if (d1 == d2)
								RemovePath (node.OutgoingPathSegments [j]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds a node N with two incoming and one outgoing segment that leads to a node M with
		/// one incoming and two outgoing segments, where exactly one of M's outgoing segments
		/// returns to N. If that return segment's bulge is the negation of N→M's bulge (two lines
		/// both count as 0), the return segment is removed. Each removal breaks out of the node
		/// scan, and the do-while repeats full scans until the segment count stops changing.
		/// </summary>
		void correctBackTrackingPaths () {
			int segCount = _paths.Count;
			int scmp;
			do {
				scmp = segCount;
				foreach (Node2D node in _nodes) {
					if (node.IncomingPathSegments.Count != 2)
						continue;
					//correct miniature backtracking paths (first case)
					if (node.OutgoingPathSegments.Count == 1) {
						Node2D next = node.OutgoingPathSegments [0].NextNode;
						if (next.OutgoingPathSegments.Count == 2 && next.IncomingPathSegments.Count == 1) {
							bool aGoesBack = next.OutgoingPathSegments [0].NextNode == node;
							bool bGoesBack = next.OutgoingPathSegments [1].NextNode == node;
							if (aGoesBack != bGoesBack) {
								double d0 = node.OutgoingPathSegments [0].Segment is DArc2D ? ((DArc2D)(node.OutgoingPathSegments [0].Segment)).Bulge : 0;
								if (aGoesBack) {
									double d1 = next.OutgoingPathSegments [0].Segment is DArc2D ? ((DArc2D)(next.OutgoingPathSegments [0].Segment)).Bulge : 0;
									if (d0 == -d1) {
										RemovePath (next.OutgoingPathSegments [0]);
										break;
									}
								} else {
									double d2 = next.OutgoingPathSegments [1].Segment is DArc2D ? ((DArc2D)(next.OutgoingPathSegments [1].Segment)).Bulge : 0;
									if (d0 == -d2) {
										RemovePath (next.OutgoingPathSegments [1]);
										break;
									}
								}
							}
						}
					}
				}
				segCount = _paths.Count;
			} while (segCount != scmp);
		}

		/// <summary>
		/// Tries every pair of junction paths that start with different segments and returns the
		/// first pair the two-list overload resolves.
		/// </summary>
		Pair<IList<PathSegment2D>, IList<PathSegment2D>> findParallelPaths (IList<IList<PathSegment2D>> junctions) {
			for (int i = 0; i < junctions.Count - 1; i++) {
				for (int j = i + 1; j < junctions.Count; j++) {
					if (junctions [i] [0] == junctions [j] [0])
						continue;
					Pair<IList<PathSegment2D>, IList<PathSegment2D>> pair = findParallelPaths (junctions [i], junctions [j]);
					if (pair != null)
						return pair;
				}
			}
			return null;
		}

		/// <summary>
		/// Finds the shortest pair of prefixes, one from each list, that end at the same node,
		/// pruning any candidate whose combined length reaches the best so far. For example,
		/// junction1 lengths 1, 2 and junction2 lengths 2, 2 meeting after the second and first
		/// segments give 3 + 2 = 5, and later matches must total less. A list is cut when one of
		/// its later segments starts at the other list's first node.
		/// </summary>
		Pair<IList<PathSegment2D>, IList<PathSegment2D>> findParallelPaths (IList<PathSegment2D> junction1, IList<PathSegment2D> junction2) {
			if (junction1 == null || junction2 == null || junction1.Count == 0 || junction2.Count == 0)
				return null;
			Pair<IList<PathSegment2D>, IList<PathSegment2D>> retVal = null;
			double shortestLength = double.PositiveInfinity;
			double curlen = 0;
			for (int i = 0; i < junction1.Count; i++) {
				if (i > 0 && junction1 [i].PreviousNode == junction2 [0].PreviousNode)
					break;
				curlen += CydeDor.Methods.Length2D (junction1 [i].Segment);
				if (curlen >= shortestLength)
					break;
				double localDist = 0;
				for (int j = 0; j < junction2.Count; j++) {
					if (j > 0 && junction1 [0].PreviousNode == junction2 [j].PreviousNode)
						break;
					localDist += CydeDor.Methods.Length2D (junction2 [j].Segment);
					if (localDist + curlen >= shortestLength)
						break;
					if (junction1 [i].NextNode == junction2 [j].NextNode) {
						retVal = new Pair<IList<PathSegment2D>, IList<PathSegment2D>> ();
						retVal.Value1 = new List<PathSegment2D> ();
						for (int x = 0; x <= i; x++)
							retVal.Value1.Add (junction1 [x]);
						retVal.Value2 = new List<PathSegment2D> ();
						for (int x = 0; x <= j; x++)
							retVal.Value2.Add (junction2 [x]);
						shortestLength = curlen + localDist;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Recursively extends previous by each outgoing segment of its end node that the path does
		/// not already contain, and returns every path that can no longer be extended. Only segment
		/// reuse is blocked, so paths may revisit nodes; each step uses a new segment from a finite
		/// set, which ends the recursion. previous must hold at least one segment.
		/// </summary>
		IList<IList<PathSegment2D>> findJunctions (IList<PathSegment2D> previous) {
			IList<IList<PathSegment2D>> retVal = new List<IList<PathSegment2D>> ();
			foreach (PathSegment2D pe in previous [previous.Count - 1].NextNode.OutgoingPathSegments) {
				if (previous.Contains (pe))
					continue;
				List<PathSegment2D> newGroup = new List<PathSegment2D> (previous);
				newGroup.Add (pe);
				retVal.Add (newGroup);
			}
			// No new segment leaves the end, so the path itself is a finished result.
			if (retVal.Count == 0) {
				retVal.Add (previous);
				return retVal;
			}
			List<IList<PathSegment2D>> retVal2 = new List<IList<PathSegment2D>> ();
			foreach (IList<PathSegment2D> group in retVal) {
				retVal2.AddRange (findJunctions (group));
			}
			return retVal2;
		}

		/// <summary>
		/// Repeatedly deletes every segment touching a node that has no incoming or no outgoing
		/// segments. Such deletions can strand neighbours, so the scan restarts after each one
		/// until every remaining node has both. Example: in A→B→C→A plus C→D, D has no outgoing
		/// segment, so C→D is removed, D goes with it, and the ring stays.
		/// </summary>
		public void RemoveDiscontinuities() {
			bool removed = true;
			while (removed) {
				removed = false;
				foreach (Node2D node in Nodes) {
					if (node.IncomingPathSegments.Count == 0 || node.OutgoingPathSegments.Count == 0) {
						removeNodePaths (node);
						removed = true;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Copies both link lists first because RemovePath edits them; once the last link goes,
		/// RemovePath also removes the node.
		/// </summary>
		void removeNodePaths (Node2D node) {
			List<PathSegment2D> rem = new List<PathSegment2D> (node.IncomingPathSegments);
			rem.AddRange (node.OutgoingPathSegments);
			foreach (PathSegment2D path in rem) {
				RemovePath (path);
			}
		}

		/// <summary>
		/// Removes two-segment round trips X→N→X where N has exactly one incoming and one outgoing
		/// segment and lies closer to X than tolerance. For example, X at (0,0), N at (0.001,0) and
		/// tolerance 0.01 qualifies. The scan restarts after each removal because Nodes has
		/// changed.
		/// </summary>
		public void RemoveMiniLoops (double tolerance) {
			bool removed = true;
			while (removed) {
				removed = false;
				foreach (Node2D node in _nodes) {
					if(node.IncomingPathSegments.Count != 1)
						continue;
					if(node.OutgoingPathSegments.Count == 1) {
						PathSegment2D path1 = new List<PathSegment2D>(node.IncomingPathSegments)[0];
						PathSegment2D path2 = new List<PathSegment2D>(node.OutgoingPathSegments)[0];
						if(path1.PreviousNode == path2.NextNode && DPoint2D.Distance(node.Location, path2.NextNode.Location) < tolerance) {
							removeNodePaths(node);
							removed = true;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes every segment that lies on no directed cycle. For each unmarked segment S from P
		/// to Q, a breadth-first search from Q follows outgoing segments, visiting each node once,
		/// until one leads back to P. The closing segment and the tree route back to S are then
		/// marked, and later iterations skip them; with no route back, S is removed. Self-loops are
		/// skipped, and the loop runs over a copy because RemovePath edits Segments.
		/// </summary>
		public void RemoveBridges () {
			Dictionary<PathSegment2D, PathSegment2D> bridges = new Dictionary<PathSegment2D,PathSegment2D> ();
			foreach(PathSegment2D seg in new List<PathSegment2D>(Segments)) {
				if (seg.PreviousNode == seg.NextNode)
					continue;
				if (!bridges.ContainsKey (seg)) {		//starts an unprocessed loop
					Tree<PathSegment2D> tree = new Tree<PathSegment2D>();
					tree.Add(seg);
					Dictionary<Node2D, Tree<PathSegment2D>.Node> nodeMap = new Dictionary<Node2D,Tree<PathSegment2D>.Node>();
					Dictionary<Node2D, Node2D> visitedNodes = new Dictionary<Node2D, Node2D>();
					List<Node2D> boundNodes = new List<Node2D>();
					boundNodes.Add(seg.NextNode);
					visitedNodes.Add(seg.NextNode, null);
					nodeMap.Add(seg.NextNode, tree.Root);
					bool loopFound = false;
					while (boundNodes.Count > 0 && !loopFound) {
						Node2D curNode = boundNodes[0];
						boundNodes.RemoveAt(0);
						Tree<PathSegment2D>.Node curTree = nodeMap[curNode];
						foreach(PathSegment2D pseg in curNode.OutgoingPathSegments) {
							if(pseg.NextNode == seg.PreviousNode) {	//found loop
								if(!bridges.ContainsKey(pseg))
									bridges.Add(pseg, null);
								// Climbs tree parents through nodeMap from the closing segment's
								// start. The climb ends at S because P is never entered into
								// nodeMap: any segment into P is taken as the closing one.
								Tree<PathSegment2D>.Node temp = nodeMap.ContainsKey(pseg.PreviousNode) ? nodeMap[pseg.PreviousNode] : null;
								while(temp != null) {
									PathSegment2D loopSeg = temp.Value;
									if(!bridges.ContainsKey(loopSeg))
										bridges.Add(loopSeg, null);
									temp = nodeMap.ContainsKey(loopSeg.PreviousNode) ? nodeMap[loopSeg.PreviousNode] : null;
								}
								loopFound = true;
								break;									//end of finding path
							} else {									//not a loop, queue node
								if(!visitedNodes.ContainsKey(pseg.NextNode)) {		//don't want to go through nodes we've been through before
									visitedNodes.Add(pseg.NextNode, null);
									boundNodes.Add(pseg.NextNode);
									curTree.Add(pseg);
									nodeMap.Add(pseg.NextNode, curTree.Children[curTree.Children.Count - 1]);
								}
							}
						}
					}
					// Example: with A→B, B→A and B→C, processing A→B finds B→A and marks both; C
					// has no outgoing segments, so B→C is removed.
					if (!loopFound)
						RemovePath(seg);
				}
			}
		}

		/// <summary>
		/// Finds simple cycles whose nodes other than the start are all pass-through, and removes
		/// each whose DSegment2D.Area is at least _tolerance. Nodes of every cycle found are
		/// remembered across restarts, so each such cycle is tested once and those nodes are
		/// skipped as starts. After a removal both loops break and the scan restarts, since Nodes
		/// has changed. A net of exactly two nodes is left unchanged.
		/// </summary>
		public void RemoveNegativeCycles () {
			if (Nodes.Count == 2)
				return;
			Dictionary<Node2D, Node2D> visitedNodes = new Dictionary<Node2D, Node2D>();
			bool removed = true;
			while(removed) {
				removed = false;
				foreach(Node2D start in Nodes) {
					if(visitedNodes.ContainsKey(start))
						continue;
					foreach(PathSegment2D path in start.OutgoingPathSegments) {
						IList<DSegment2D> segments = new List<DSegment2D>();
						IList<PathSegment2D> paths = new List<PathSegment2D>();
						PathSegment2D np = path;
						// The start check ends the walk on returning to start. Without it, a ring
						// made only of pass-through nodes would be walked forever.
						while(np.NextNode.IncomingPathSegments.Count == 1 && np.NextNode.OutgoingPathSegments.Count == 1 && np.NextNode != start) {
							segments.Add(np.Segment);
							paths.Add(np);
							foreach(PathSegment2D np2 in np.NextNode.OutgoingPathSegments) {
								np = np2;
								break;
							}
						}
						if (np.NextNode == start) {
							segments.Add(np.Segment);
							paths.Add(np);

							foreach(PathSegment2D p in paths) {
								if(!visitedNodes.ContainsKey(p.NextNode))
									visitedNodes.Add(p.NextNode, null);
							}
							if(DSegment2D.Area(segments) >= _tolerance) {
								foreach(PathSegment2D p in paths) {
									RemovePath(p);
								}
								removed = true;
								break;
							}

						}
					}
					if(removed)
						break;
				}
			}
		}

        /// <summary>
        /// At a crossing node with two or more incoming and outgoing segments, follows an outgoing
        /// run to its end node E and an incoming run back to its start. When that start is E and
        /// not the crossing itself, the two runs close a loop through the crossing. The segments
        /// are put in travel order, and when DSegment2D.Area is above 0 both runs are removed and
        /// the scan restarts.
        /// </summary>
        public void RemoveNegativeCrossovers () {
			bool removed = true;
			while (removed) {
				removed = false;
				foreach (Node2D node in Nodes) {
					if (node.IncomingPathSegments.Count < 2)
						continue;
					if (node.OutgoingPathSegments.Count >= 2) {
						foreach (PathSegment2D path in node.OutgoingPathSegments) {
							PathSegment2D ps = path;
							List<PathSegment2D> accumulatedPath = new List<PathSegment2D> ();
							while (ps.NextNode.IncomingPathSegments.Count == 1 && ps.NextNode.OutgoingPathSegments.Count == 1) {
								accumulatedPath.Add (ps);
								foreach(PathSegment2D np in ps.NextNode.OutgoingPathSegments) {
									ps = np;
									break;
								}
							}
							// A run that returns straight to the crossing node is a loop of its
							// own and is not paired with incoming runs.
							if (ps.NextNode != node) {
								accumulatedPath.Add (ps);
								foreach (PathSegment2D np in node.IncomingPathSegments) {
									PathSegment2D np2 = np;
									IList<PathSegment2D> incoming = new List<PathSegment2D> ();
									while (np2.PreviousNode.IncomingPathSegments.Count == 1 && np2.PreviousNode.OutgoingPathSegments.Count == 1) {
										incoming.Add (np2);
										foreach(PathSegment2D np3 in np2.PreviousNode.IncomingPathSegments) {
											np2 = np3;
											break;
										}
									}
									if (np2.PreviousNode == accumulatedPath [accumulatedPath.Count - 1].NextNode && np2.PreviousNode != node) {
										incoming.Add (np2);
										IList<DSegment2D> segments = new List<DSegment2D>();
										foreach(PathSegment2D np3 in accumulatedPath) {
											segments.Add (np3.Segment);
										}
										// incoming holds segments from the crossing node
										// backwards. Inserting each at the front reverses them, so
										// the list starts with the segment leaving E, followed by
										// the outgoing run back to E.
										foreach (PathSegment2D np3 in incoming) {
											segments.Insert (0, np3.Segment);
										}
										if (DSegment2D.Area (segments) > 0) {
											foreach(PathSegment2D np3 in accumulatedPath) {
												RemovePath(np3);
											}
											foreach(PathSegment2D np3 in incoming) {
												RemovePath(np3);
											}
											removed = true;
											break;
										}
									}
								}
							}
							if (removed)
								break;
						}
						if (removed)
							break;
					}
				}
			}
		}

        /// <summary>
        /// Handles nodes with one incoming and two outgoing segments, and the mirror case of two
        /// incoming and one outgoing. Each branch is followed through pass-through nodes to its
        /// first other node. pos is true when that node is a dead end or merge (forward case) or a
        /// source or split (backward case). When exactly one branch has pos true, that branch and
        /// the chain it strands are removed, and the method restarts through a recursive call over
        /// a fresh copy of Nodes.
        /// </summary>
        public void Remove1221LogicalImpossibilities()
        {
			foreach (Node2D node in new List<Node2D>(Nodes)) {
				if (node.IncomingPathSegments.Count == 1) {
					if (node.OutgoingPathSegments.Count == 2) {
						Node2D node2 = node.OutgoingPathSegments[0].NextNode;
						while (node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1)
							node2 = node2.OutgoingPathSegments[0].NextNode;
						bool pos1 = node2.OutgoingPathSegments.Count == 0 || node2.IncomingPathSegments.Count > 1;
						node2 = node.OutgoingPathSegments[1].NextNode;
						while (node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1)
							node2 = node2.OutgoingPathSegments[0].NextNode;
						bool pos2 = node2.OutgoingPathSegments.Count == 0 || node2.IncomingPathSegments.Count > 1;
						if (!pos1 && pos2) {
							PathSegment2D sp = node.OutgoingPathSegments[1];
							node2 = sp.NextNode;
							RemovePath(sp);
							// Each removal leaves the next node with no incoming segment, and
							// while it has exactly one outgoing segment that segment goes too. For
							// N→a→D with D a dead end, N→a is removed, then a→D, and D drops out
							// with its last link.
							while (node2.OutgoingPathSegments.Count == 1 && node2.IncomingPathSegments.Count == 0) {
								sp = node2.OutgoingPathSegments[0];
								node2 = sp.NextNode;
								RemovePath(sp);
							}
							this.Remove1221LogicalImpossibilities();
							return;
						} else if (pos1) {
							if (!pos2) {
								PathSegment2D sp = node.OutgoingPathSegments[0];
								PathSegment2D sp2 = sp;
								Node2D start = sp2.NextNode;
								RemovePath(sp2);
								while (start.OutgoingPathSegments.Count == 1 && start.IncomingPathSegments.Count == 0) {
									sp2 = start.OutgoingPathSegments[0];
									start = sp2.NextNode;
									RemovePath(sp2);
								}
								this.Remove1221LogicalImpossibilities();
								return;
							}
						}
					}
				}
				if (node.IncomingPathSegments.Count == 2 && node.OutgoingPathSegments.Count == 1) {
					Node2D edge = node.IncomingPathSegments[0].PreviousNode;
					while (edge.IncomingPathSegments.Count == 1 && edge.OutgoingPathSegments.Count == 1)
						edge = edge.IncomingPathSegments[0].PreviousNode;
					bool pos1 = edge.IncomingPathSegments.Count == 0 || edge.OutgoingPathSegments.Count > 1;
					edge = node.IncomingPathSegments[1].PreviousNode;
					while (edge.IncomingPathSegments.Count == 1 && edge.OutgoingPathSegments.Count == 1)
						edge = edge.IncomingPathSegments[0].PreviousNode;
					bool pos2 = edge.IncomingPathSegments.Count == 0 || edge.OutgoingPathSegments.Count > 1;
					if (!pos1 && pos2) {
						PathSegment2D sp = node.IncomingPathSegments[1];
						Node2D start = sp.PreviousNode;
						RemovePath(sp);
						// Mirror of the forward clean-up: walking backwards, each node left with
						// no outgoing and one incoming segment has that segment removed as well.
						while (start.OutgoingPathSegments.Count == 0 && start.IncomingPathSegments.Count == 1) {
							sp = start.IncomingPathSegments[0];
							start = sp.PreviousNode;
							RemovePath(sp);
						}
						this.Remove1221LogicalImpossibilities();
						return;
					} else if (pos1 && !pos2) {
						PathSegment2D sp = node.IncomingPathSegments[0];
						Node2D start = sp.PreviousNode;
						RemovePath(sp);
						while (start.OutgoingPathSegments.Count == 0 && start.IncomingPathSegments.Count == 1) {
							sp = start.IncomingPathSegments[0];
							start = sp.PreviousNode;
							RemovePath(sp);
						}
						this.Remove1221LogicalImpossibilities();
						return;
					}
				}
			}
        }


        /// <summary>
        /// Looks at crossing nodes with two incoming and two outgoing segments where at least one
        /// outgoing run of pass-through nodes loops straight back to the node. If the other
        /// branch's first segment ends inside that loop, as Methods.IsWithin2D reports, the two
        /// circuits through the node are compared with IsClockwise. With equal orientation the
        /// inner branch and what it strands are removed; with opposite orientation the node is
        /// split in two. Every change restarts the scan recursively over a fresh copy of Nodes.
        /// </summary>
        public void RemoveIslandInsideCrossovers()
        {
			foreach (Node2D node in new List<Node2D>(Nodes)) {
				if (node.IncomingPathSegments.Count == 2) {
					if(node.OutgoingPathSegments.Count == 2) {
						Node2D node2 = node.OutgoingPathSegments[0].NextNode;
						while (node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1)
							node2 = node2.OutgoingPathSegments[0].NextNode;
						bool pos1 = node2 == node;
						node2 = node.OutgoingPathSegments[1].NextNode;
						while (node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1)
							node2 = node2.OutgoingPathSegments[0].NextNode;
						bool pos2 = node2 == node;
						if(!pos1 && !pos2)
							continue;
						List<DSegment2D> lefttop = null;
						List<DSegment2D> rightbot = null;
						if(pos1) {
							lefttop = new List<DSegment2D>();
							lefttop.Add(node.OutgoingPathSegments[0].Segment);
							node2 = node.OutgoingPathSegments[0].NextNode;
							while(node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1) {
								lefttop.Add(node2.OutgoingPathSegments[0].Segment);
								node2 = node2.OutgoingPathSegments[0].NextNode;
							}
							if(CydeDor.Methods.IsWithin2D(lefttop, node.OutgoingPathSegments[1].Segment.P2)) {
								// Both branches are loops; rightbot is the second loop in travel
								// order from the node.
								if(pos2) {
									rightbot = new List<DSegment2D>();
									rightbot.Add (node.OutgoingPathSegments[1].Segment);
									node2 = node.OutgoingPathSegments[1].NextNode;
									while(node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1) {
										rightbot.Add (node2.OutgoingPathSegments[0].Segment);
										node2 = node2.OutgoingPathSegments[0].NextNode;
									}
									bool loopClock1 = DSegment2D.IsClockwise(lefttop);
									bool loopClock2 = DSegment2D.IsClockwise(rightbot);
									if(loopClock1 == loopClock2) {
										node2 = node.OutgoingPathSegments[1].NextNode;
										RemovePath(node.OutgoingPathSegments[1]);
										while(node2.IncomingPathSegments.Count == 0 && node2.OutgoingPathSegments.Count == 1) {
											PathSegment2D sp = node2.OutgoingPathSegments[0];
											node2 = sp.NextNode;
											RemovePath(sp);
										}
									} else {
										// The split moves outgoing branch 1 and the incoming
										// segment that does not close rightbot to a new node at
										// the same location. The node keeps loop 1's return and
										// loop 0's start, and the new node takes loop 0's return
										// and loop 1's start, so the two loops become one circuit
										// through two coincident nodes.
										Node2D node4 = new Node2D(node.Location);
										Nodes.Add (node4);
										node4.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
										node.OutgoingPathSegments[1].PreviousNode = node4;
										node.OutgoingPathSegments.RemoveAt(1);
										if(node.IncomingPathSegments[0].Segment == rightbot[rightbot.Count - 1]) {
											node4.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
											node.IncomingPathSegments[1].NextNode = node4;
											node.IncomingPathSegments.RemoveAt(1);
										} else {
											node4.IncomingPathSegments.Add (node.IncomingPathSegments[0]);
											node.IncomingPathSegments[0].NextNode = node4;
											node.IncomingPathSegments.RemoveAt(0);
										}
									}
									this.RemoveIslandInsideCrossovers();
									return;
								}
								// Branch 1 is not a loop here. downleft follows it forward to its
								// first non-pass-through node, and topright follows backwards,
								// from the incoming segment that does not close lefttop, to its
								// first non-pass-through node. Only when both reach the same node
								// do they form a second circuit, downleft then topright, to
								// compare with lefttop.
								List<DSegment2D> downleft = new List<DSegment2D>();
								node2 = node.OutgoingPathSegments[1].NextNode;
								downleft.Add (node.OutgoingPathSegments[1].Segment);
								while(node2.OutgoingPathSegments.Count == 1 && node2.IncomingPathSegments.Count == 1) {
									downleft.Add (node2.OutgoingPathSegments[0].Segment);
									node2 = node2.OutgoingPathSegments[0].NextNode;
								}
								IList<DSegment2D> topright = new List<DSegment2D>();
								Node2D node3;
								if(lefttop[lefttop.Count - 1] == node.IncomingPathSegments[0].Segment) {
									node3 = node.IncomingPathSegments[1].PreviousNode;
									topright.Insert (0, node.IncomingPathSegments[1].Segment);
								} else {
									node3 = node.IncomingPathSegments[0].PreviousNode;
									topright.Insert (0, node.IncomingPathSegments[0].Segment);
								}
								while(node3.OutgoingPathSegments.Count == 1 && node3.IncomingPathSegments.Count == 1) {
									topright.Insert (0, node3.IncomingPathSegments[0].Segment);
									node3 = node3.IncomingPathSegments[0].PreviousNode;
								}
								// Runs that end at different nodes form no circuit, so this node
								// is left as it is.
								if(node3 != node2)
									continue;
								downleft.AddRange(topright);
								bool clock1 = DSegment2D.IsClockwise(lefttop);
								bool clock2 = DSegment2D.IsClockwise(downleft);
								// Same orientation: branch 1's run is removed forwards, then the
								// incoming segment that ends topright and the chain it strands are
								// removed backwards.
								if(clock1 == clock2) {
									node2 = node.OutgoingPathSegments[1].NextNode;
									RemovePath(node.OutgoingPathSegments[1]);
									while(node2.IncomingPathSegments.Count == 0 && node2.OutgoingPathSegments.Count == 1) {
										PathSegment2D sp = node2.OutgoingPathSegments[0];
										node2 = sp.NextNode;
										RemovePath(sp);
									}
									if(node.IncomingPathSegments[0].Segment == topright[topright.Count - 1]) {
										node2 = node.IncomingPathSegments[0].PreviousNode;
										RemovePath(node.IncomingPathSegments[0]);
									} else {
										node2 = node.IncomingPathSegments[1].PreviousNode;
										RemovePath(node.IncomingPathSegments[1]);
									}
									while(node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 0) {
										PathSegment2D sp = node2.IncomingPathSegments[0];
										node2 = sp.PreviousNode;
										RemovePath(sp);
									}
								} else {
									Node2D node4 = new Node2D(node.Location);
									Nodes.Add (node4);
									node4.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
									node.OutgoingPathSegments[1].PreviousNode = node4;
									node.OutgoingPathSegments.RemoveAt(1);
									if(node.IncomingPathSegments[0].Segment == topright[topright.Count - 1]) {
										node4.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
										node.IncomingPathSegments[1].NextNode = node4;
										node.IncomingPathSegments.RemoveAt(1);
									} else {
										node4.IncomingPathSegments.Add (node.IncomingPathSegments[0]);
										node.IncomingPathSegments[0].NextNode = node4;
										node.IncomingPathSegments.RemoveAt(0);
									}
								}
								this.RemoveIslandInsideCrossovers();
								return;
							}
						}
						// Mirror case with loop 1 as the outer loop, reached when branch 0 is not
						// a loop or branch 1 did not start inside it; rightbot is built here.
						if(pos2) {
							if(rightbot == null) {
								rightbot = new List<DSegment2D>();
								rightbot.Add (node.OutgoingPathSegments[1].Segment);
								node2 = node.OutgoingPathSegments[1].NextNode;
								while(node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 1) {
									rightbot.Add (node2.OutgoingPathSegments[0].Segment);
									node2 = node2.OutgoingPathSegments[0].NextNode;
								}
							}
							if(CydeDor.Methods.IsWithin2D(rightbot, node.OutgoingPathSegments[0].Segment.P2)) {
								// Both branches are loops. Equal orientation removes loop 0, the
								// run of branch 0; opposite orientation splits the node as above,
								// moving branch 1 and the incoming segment that does not close
								// rightbot.
								if(pos1) {
									bool loopClock1 = DSegment2D.IsClockwise(lefttop);
									bool loopClock2 = DSegment2D.IsClockwise(rightbot);
									if(loopClock1 == loopClock2) {
										node2 = node.OutgoingPathSegments[0].NextNode;
										RemovePath(node.OutgoingPathSegments[0]);
										while(node2.IncomingPathSegments.Count == 0 && node2.OutgoingPathSegments.Count == 1) {
											PathSegment2D sp = node2.OutgoingPathSegments[0];
											node2 = sp.NextNode;
											RemovePath(sp);
										}
									} else {
										Node2D node4 = new Node2D(node.Location);
										Nodes.Add (node4);
										node4.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
										node.OutgoingPathSegments[1].PreviousNode = node4;
										node.OutgoingPathSegments.RemoveAt(1);
										if(node.IncomingPathSegments[0].Segment == rightbot[rightbot.Count - 1]) {
											node4.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
											node.IncomingPathSegments[1].NextNode = node4;
											node.IncomingPathSegments.RemoveAt(1);
										} else {
											node4.IncomingPathSegments.Add (node.IncomingPathSegments[0]);
											node.IncomingPathSegments[0].NextNode = node4;
											node.IncomingPathSegments.RemoveAt(0);
										}
									}
									this.RemoveIslandInsideCrossovers();
									return;
								}
								node2 = node.OutgoingPathSegments[0].NextNode;
								List<DSegment2D> topright = new List<DSegment2D>();
								topright.Add (node.OutgoingPathSegments[0].Segment);
								while(node2.OutgoingPathSegments.Count == 1 && node2.IncomingPathSegments.Count == 1) {
									topright.Add (node2.OutgoingPathSegments[0].Segment);
									node2 = node2.OutgoingPathSegments[0].NextNode;
								}
								// lefttop2 follows, backwards, the incoming segment that does not
								// close rightbot. When it meets topright at the same node,
								// topright plus lefttop2 forms the circuit compared with rightbot.
								IList<DSegment2D> lefttop2 = new List<DSegment2D>();
								Node2D node3;
								if(rightbot[rightbot.Count - 1] == node.IncomingPathSegments[0].Segment) {
									node3 = node.IncomingPathSegments[1].PreviousNode;
									lefttop2.Insert (0, node.IncomingPathSegments[1].Segment);
								} else {
									node3 = node.IncomingPathSegments[0].PreviousNode;
									lefttop2.Insert (0, node.IncomingPathSegments[0].Segment);
								}
								while(node3.OutgoingPathSegments.Count == 1 && node3.IncomingPathSegments.Count == 1) {
									lefttop2.Insert(0, node3.IncomingPathSegments[0].Segment);
									node3 = node3.IncomingPathSegments[0].PreviousNode;
								}
								if(node3 == node2) {
									topright.AddRange(lefttop2);
									bool clock1 = DSegment2D.IsClockwise(topright);
									bool clock2 = DSegment2D.IsClockwise(rightbot);
									if(clock1 == clock2) {
										node2 = node.OutgoingPathSegments[0].NextNode;
										RemovePath(node.OutgoingPathSegments[0]);
										while(node2.IncomingPathSegments.Count == 0 && node2.OutgoingPathSegments.Count == 1) {
											PathSegment2D sp = node2.OutgoingPathSegments[0];
											node2 = sp.NextNode;
											RemovePath(sp);
										}
										// Removes the incoming segment other than the one closing
										// rightbot, then clears the chain it strands backwards.
										if(node.IncomingPathSegments[1].Segment == rightbot[rightbot.Count - 1]) {
											node2 = node.IncomingPathSegments[0].PreviousNode;
											RemovePath(node.IncomingPathSegments[0]);
										} else {
											node2 = node.IncomingPathSegments[1].PreviousNode;
											RemovePath(node.IncomingPathSegments[1]);
										}
										while(node2.IncomingPathSegments.Count == 1 && node2.OutgoingPathSegments.Count == 0) {
											PathSegment2D sp = node2.IncomingPathSegments[0];
											node2 = sp.PreviousNode;
											RemovePath(sp);
										}
									} else {
										Node2D node4 = new Node2D(node.Location);
										Nodes.Add (node4);
										node4.OutgoingPathSegments.Add(node.OutgoingPathSegments[1]);
										node.OutgoingPathSegments[1].PreviousNode = node4;
										node.OutgoingPathSegments.RemoveAt(1);
										if(node.IncomingPathSegments[0].Segment == rightbot[rightbot.Count - 1]) {
											node4.IncomingPathSegments.Add(node.IncomingPathSegments[1]);
											node.IncomingPathSegments[1].NextNode = node4;
											node.IncomingPathSegments.RemoveAt(1);
										} else {
											node4.IncomingPathSegments.Add (node.IncomingPathSegments[0]);
											node.IncomingPathSegments[0].NextNode = node4;
											node.IncomingPathSegments.RemoveAt(0);
										}
									}
									this.RemoveIslandInsideCrossovers();
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a twelve-segment net through AddPath, so repeated endpoints join into shared
		/// nodes, then calls FindParallelPaths on it.
		/// </summary>
		public static void TestMethod() {
			DirectedNet2D net = new DirectedNet2D ();
			net.AddPath(new DLine2D (0, 0, 0, 1));
			net.AddPath(new DLine2D (0, 1, 0, 2));
			net.AddPath(new DLine2D (0, 1, 1, 2));
			net.AddPath(new DLine2D (0, 2, 1, 2));
			net.AddPath(new DLine2D (0, 2, 1, 3));
			net.AddPath(new DLine2D (1, 2, 1, 3));
			net.AddPath(new DLine2D (0, 0, 1, 0));
			net.AddPath(new DLine2D (1, 0, 2, 0));
			net.AddPath(new DLine2D (1, 0, 2, 1));
			net.AddPath(new DLine2D (2, 0, 2, 1));
			net.AddPath(new DLine2D (2, 0, 3, 1));
			net.AddPath(new DLine2D (2, 1, 3, 1));
			net.FindParallelPaths();
		}
	}
}
