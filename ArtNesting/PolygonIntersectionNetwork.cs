/*
 * Holds a pattern of polygons built from PolygonIntersectionNode rings and combines new shapes
 * into it. In Add mode a shape is simply appended. In Intersection mode each pattern shape whose
 * bounds meet the subject goes through a fixed sequence: both rings are reset, each ring's nodes
 * are classified against the other polygon, paired nodes that collide are removed, and crossing
 * nodes are inserted into both rings. CreatMergedShapes then walks the linked rings to produce the
 * overlap pieces. The pattern is replaced by all pieces, so shapes that do not meet the subject
 * drop out. A pending BackgroundWorker cancellation returns before that replacement, leaving the
 * pattern as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CydeDor;
using System.ComponentModel;

namespace ArtNesting {
	public class PolygonIntersectionNetwork {
		public List<PolygonUnderConsideration> pattern = new List<PolygonUnderConsideration>();
		/// <summary>
		/// Selects the behaviour of AddShape; Union, Difference and Xor throw
		/// NotImplementedException.
		/// </summary>
		public MergeTypeEnum mergeType = MergeTypeEnum.Intersection;

		public void AddShape(PolygonUnderConsideration subject, double tolerance) {
			AddShape(subject, tolerance, null);
		}

		public void AddShape(PolygonUnderConsideration subject, double tolerance, BackgroundWorker wrkr) {
			switch(mergeType) {
				case MergeTypeEnum.Intersection: {
					List<PolygonUnderConsideration> usedShapes = new List<PolygonUnderConsideration>();
					foreach(PolygonUnderConsideration shapeInA in pattern) {
						if(wrkr != null && wrkr.CancellationPending) {
							return;
						}
						// Disjoint bounds cannot overlap, so the node work is skipped and this
						// shape contributes nothing to the new pattern.
						if(!shapeInA.bounds.Intersects2D(subject.bounds)) {
							continue;
						}
						// Both shapes are reset before every pairing because the same subject is
						// reclassified against each pattern shape in turn.
						subject.Reset();
						shapeInA.Reset();
						foreach(PolygonIntersectionNode shapeNodeInA in subject.outerShape) {
							shapeInA.ClassifyNodeLocation(shapeNodeInA, tolerance);
						}
						foreach(PolygonIntersectionNode shapeNodeInB in shapeInA.outerShape) {
							subject.ClassifyNodeLocation(shapeNodeInB, tolerance);
						}
						// Must follow classification and precede intersection insertion, so the
						// crossing points are added to rings that no longer hold duplicate
						// pairings.
						ResetCollidingNodes(subject, shapeInA);
						subject.AddIntersectionNodes(shapeInA, tolerance, wrkr);
						if(wrkr != null && wrkr.CancellationPending) {
							return;
						}
						shapeInA.AddIntersectionNodes(subject, tolerance, wrkr);
						if(wrkr != null && wrkr.CancellationPending) {
							return;
						}
						// Collects this pairing's overlap pieces; the pattern is swapped only
						// after every pattern shape has been processed.
						usedShapes.AddRange(CreatMergedShapes(subject, shapeInA));
					}
					pattern = usedShapes;
					break;
				}
				case MergeTypeEnum.Add:
					pattern.Add(subject);
					break;
				case MergeTypeEnum.Union:
				case MergeTypeEnum.Difference:
				case MergeTypeEnum.Xor:
					throw new NotImplementedException();
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Repeatedly finds a node whose connectionNode is shared with its next node and unlinks
		/// one of the pair from both the next/prev ring and outerShape. If the connection points
		/// back to the first node, the next node goes; if it points to the next node, the first
		/// node goes. Each scan breaks after a removal because the collection changed during the
		/// foreach. The do-while restarts both scans until a full pass over both shapes removes
		/// nothing.
		/// </summary>
		private void ResetCollidingNodes(PolygonUnderConsideration subject, PolygonUnderConsideration shapeInA) {
			PolygonIntersectionNode nPrev = default(PolygonIntersectionNode), node = default(PolygonIntersectionNode);
			bool madeChange;
			do {
				madeChange = false;
				foreach(PolygonIntersectionNode node1 in subject.outerShape) {
					nPrev = node1;
					if(nPrev.connectionNode == null) {
						continue;
					}
					if(nPrev.connectionNode == nPrev.next.connectionNode) {
						if(nPrev.connectionNode.connectionNode == nPrev) {
							node = nPrev.next;
							nPrev.next = nPrev.next.next;
							nPrev.next.prev = nPrev;
							subject.outerShape.Remove(node);
							madeChange = true;
							break;
						} else if(nPrev.connectionNode.connectionNode == nPrev.next) {
							PolygonIntersectionNode node2 = nPrev.next;
							node2.prev = node2.prev.prev;
							node2.prev.next = node2;
							subject.outerShape.Remove(nPrev);
							madeChange = true;
							break;
						}
					}
				}
				// Same removal rule applied to the pattern shape's ring.
				foreach(PolygonIntersectionNode node1 in shapeInA.outerShape) {
					if(node1.connectionNode != null) {
						if(node1.connectionNode == node1.next.connectionNode) {
							if(node1.connectionNode.connectionNode == node1) {
								node = node1.next;
								node1.next = node1.next.next;
								node1.next.prev = node1;
								shapeInA.outerShape.Remove(node);
								madeChange = true;
								break;
							} else if(node1.connectionNode.connectionNode == node1.next) {
								PolygonIntersectionNode node2 = node1.next;
								node2.prev = node2.prev.prev;
								node2.prev.next = node2;
								shapeInA.outerShape.Remove(node1);
								madeChange = true;
								break;
							}
						}
					}
				}
			} while(madeChange);
		}

		/// <returns>A collection of shapes representing AND(subject, shapeInA)</returns>
		private IEnumerable<PolygonUnderConsideration> CreatMergedShapes(PolygonUnderConsideration subject, PolygonUnderConsideration shapeInA) {
			// Each pass of the outer loop picks an unused start node and walks the linked rings
			// into one closed piece. The method returns only when no start node remains.
			PolygonIntersectionNode enteringNode;
			List<PolygonUnderConsideration> result = new List<PolygonUnderConsideration>();
			// Holds nodes already walked, External nodes, and connection nodes claimed during a
			// walk; none of these can start a later piece.
			List<PolygonIntersectionNode> usedNodes = new List<PolygonIntersectionNode>();
			while(true) {
				PolygonIntersectionNode enteringNode_A = null;
				// True while walking shapeInA's ring. Directions are then computed against
				// subject, and the reverse holds when false; every hop to a connectionNode flips
				// it.
				bool subjectInA = true;
				foreach(PolygonIntersectionNode invalidNode in shapeInA.outerShape) {
					enteringNode = invalidNode;
					if(usedNodes.Contains(enteringNode)) {
						continue;
					}
					if(enteringNode.locationType == PolygonIntersectionNodeTypeEnum.External) {
						usedNodes.Add(enteringNode);
						continue;
					}
					// An Internal node lies inside the other polygon, so it can start a piece
					// directly.
					if(enteringNode.locationType == PolygonIntersectionNodeTypeEnum.Internal) {
						enteringNode_A = enteringNode;
						break;
					}
					// A border node starts a piece when its next segment is Entering. It also
					// starts one when the next segment is tangent or Exiting but the previous
					// segment is Entering.
					if(enteringNode.directionOfNext == PolygonSegmentTypeEnum.Undetermined) {
						enteringNode.ComputeDirectionOfNext(subjectInA ? subject : shapeInA);
					}
					switch(enteringNode.directionOfNext) {
						case PolygonSegmentTypeEnum.Undetermined:
						case PolygonSegmentTypeEnum.Internal:
						case PolygonSegmentTypeEnum.External:
							throw new InvalidOperationException();
						case PolygonSegmentTypeEnum.TangentCCW:
						case PolygonSegmentTypeEnum.TangentCW:
						case PolygonSegmentTypeEnum.Exiting:
							if(enteringNode.directionOfPrevious == PolygonSegmentTypeEnum.Undetermined) {
								enteringNode.ComputeDirectionOfPrevious(subjectInA ? subject : shapeInA);
							}
							switch(enteringNode.directionOfPrevious) {
								case PolygonSegmentTypeEnum.Undetermined:
								case PolygonSegmentTypeEnum.Internal:
								case PolygonSegmentTypeEnum.External:
									throw new InvalidOperationException();
								case PolygonSegmentTypeEnum.TangentCCW:
								case PolygonSegmentTypeEnum.TangentCW:
								case PolygonSegmentTypeEnum.Exiting:
									// This continue applies to the enclosing foreach, moving the
									// scan to the next node.
									continue;
								case PolygonSegmentTypeEnum.Entering:
									enteringNode_A = enteringNode;
									break;
								default:
									throw new NotImplementedException();
							}
							break;
						case PolygonSegmentTypeEnum.Entering:
							enteringNode_A = enteringNode;
							break;
						default:
							throw new NotImplementedException();
					}
					if(enteringNode_A != null) {
						break;
					}
				}
				// With no start on shapeInA's ring, the subject's ring is scanned the same way.
				if(enteringNode_A == null) {
					subjectInA = false;
					foreach(PolygonIntersectionNode invalidNode in subject.outerShape) {
						enteringNode = invalidNode;
						if(usedNodes.Contains(enteringNode)) {
							continue;
						}
						if(enteringNode.locationType == PolygonIntersectionNodeTypeEnum.External) {
							usedNodes.Add(enteringNode);
							continue;
						}
						if(enteringNode.locationType == PolygonIntersectionNodeTypeEnum.Internal) {
							enteringNode_A = enteringNode;
							break;
						}
						if(enteringNode.directionOfNext == PolygonSegmentTypeEnum.Undetermined) {
							enteringNode.ComputeDirectionOfNext(subjectInA ? subject : shapeInA);
						}
						switch(enteringNode.directionOfNext) {
							case PolygonSegmentTypeEnum.Undetermined:
							case PolygonSegmentTypeEnum.Internal:
							case PolygonSegmentTypeEnum.External:
								throw new InvalidOperationException();
							case PolygonSegmentTypeEnum.TangentCCW:
							case PolygonSegmentTypeEnum.TangentCW:
							case PolygonSegmentTypeEnum.Exiting:
								if(enteringNode.directionOfPrevious == PolygonSegmentTypeEnum.Undetermined) {
									enteringNode.ComputeDirectionOfPrevious(subjectInA ? subject : shapeInA);
								}
								switch(enteringNode.directionOfPrevious) {
									case PolygonSegmentTypeEnum.Undetermined:
									case PolygonSegmentTypeEnum.Internal:
									case PolygonSegmentTypeEnum.External:
										throw new InvalidOperationException();
									case PolygonSegmentTypeEnum.TangentCCW:
									case PolygonSegmentTypeEnum.TangentCW:
									case PolygonSegmentTypeEnum.Exiting:
										continue;
									case PolygonSegmentTypeEnum.Entering:
										enteringNode_A = enteringNode;
										break;
									default:
										throw new NotImplementedException();
								}
								break;
							case PolygonSegmentTypeEnum.Entering:
								enteringNode_A = enteringNode;
								break;
							default:
								throw new NotImplementedException();
						}
						if(enteringNode_A != null) {
							break;
						}
					}
					if(enteringNode_A == null) {
						// No piece was produced at all. The subject is copied only when every
						// subject node has a connectionNode and each node's next connects to its
						// connection's next, meaning the two rings are linked node for node in the
						// same order.
						if(result.Count == 0) {
							// No intersections
							bool oneShapeContainsAnother = false;
							foreach(PolygonIntersectionNode node1 in subject.outerShape) {
								if(node1.connectionNode == null) {
									oneShapeContainsAnother = true;
									break;
								}
								if(node1.next.connectionNode != node1.connectionNode.next) {
									oneShapeContainsAnother = true;
									break;
								}
							}
							if(!oneShapeContainsAnother) {
								List<PolygonIntersectionNode> allNodes = new List<PolygonIntersectionNode>();
								foreach(PolygonIntersectionNode invalidNode in subject.outerShape) {
									allNodes.Add(new PolygonIntersectionNode(invalidNode));
								}
								result.Add(new PolygonUnderConsideration(allNodes));
							}
						}
						return result;
					}
				}
				// Walks from the start node, staying on the current ring through Internal nodes.
				// At border nodes it either stays or hops to the connectionNode on the other ring.
				// It stops on returning to the start node or to its connection.
				var shape_SaveA = new List<PolygonIntersectionNode>();
				PolygonIntersectionNode outer = enteringNode_A;
				do {
					shape_SaveA.Add(outer);
					if(!usedNodes.Contains(outer)) {
						usedNodes.Add(outer);
					}
					switch(outer.locationType) {
						case PolygonIntersectionNodeTypeEnum.Internal:
							outer = outer.next;
							break;
						case PolygonIntersectionNodeTypeEnum.External:
							throw new InvalidOperationException();
						case PolygonIntersectionNodeTypeEnum.OnTheBorder:
							if(outer.next.locationType == PolygonIntersectionNodeTypeEnum.Internal) {
								outer = outer.next;
								break;
							}
							// Both ends of the segment lie on the border, so the segment's
							// direction relative to the other polygon decides the route.
							if(outer.next.locationType == PolygonIntersectionNodeTypeEnum.OnTheBorder) {
								// Corner
								if(outer.directionOfNext == PolygonSegmentTypeEnum.Undetermined) {
									outer.ComputeDirectionOfNext(subjectInA ? subject : shapeInA);
								}
								switch(outer.directionOfNext) {
									case PolygonSegmentTypeEnum.Undetermined:
									case PolygonSegmentTypeEnum.Internal:
									case PolygonSegmentTypeEnum.External:
										throw new InvalidOperationException();
									case PolygonSegmentTypeEnum.TangentCCW:
									case PolygonSegmentTypeEnum.TangentCW:
										// Tangent case: stay on this ring if the connection was
										// already walked. Otherwise hop when the next node's
										// connection leads straight back to this node. In any
										// other case, claim the connection and stay.
										if(usedNodes.Contains(outer.connectionNode)) {
											outer = outer.next;
										} else if(outer.next.connectionNode.next.connectionNode == outer) {
											outer = outer.connectionNode;
											subjectInA = !subjectInA;
										} else {
											if(!usedNodes.Contains(outer.connectionNode)) {
												usedNodes.Add(outer.connectionNode);
											}
											outer = outer.next;
										}
										break;
									// Entering means the segment runs inside, so the walk stays
									// and the connection is claimed to keep it from starting a
									// duplicate piece.
									case PolygonSegmentTypeEnum.Entering:
										if(!usedNodes.Contains(outer.connectionNode)) {
											usedNodes.Add(outer.connectionNode);
										}
										outer = outer.next;
										break;
									// Exiting means the segment leaves the other polygon, so the
									// walk continues along the other ring.
									case PolygonSegmentTypeEnum.Exiting:
										outer = outer.connectionNode;
										subjectInA = !subjectInA;
										break;
									default:
										throw new InvalidOperationException();
								}
								break;
							}
							// The next node is External, so the walk hops to the other ring.
							outer = outer.connectionNode;
							subjectInA = !subjectInA;
							break;
						case PolygonIntersectionNodeTypeEnum.Undetermined:
						default:
							throw new InvalidOperationException();
					}

				} while((outer != enteringNode_A) && (outer != enteringNode_A.connectionNode));
				// shape_SaveA validated one cycle around A
				for(int i = shape_SaveA.Count - 1; i > 0; --i) {
					// Drops consecutive nodes at the same location, which a hop between paired
					// nodes produces.
					if(shape_SaveA[i].location == shape_SaveA[i - 1].location) {
						shape_SaveA.RemoveAt(i);
					}
				}
				// Also drops a wrap-around duplicate. A walk that reduced to a single point
				// becomes empty here and is discarded.
				if(shape_SaveA[0].location == shape_SaveA[shape_SaveA.Count-1].location) {
					shape_SaveA.RemoveAt(0);
				}
				if(shape_SaveA.Count == 0) {
					// Empty
					continue;
				}
				// Each kept node is replaced by a new PolygonIntersectionNode built from it before
				// forming the piece.
				for(int i = 0; i < shape_SaveA.Count; ++i) {
					shape_SaveA[i] = new PolygonIntersectionNode(shape_SaveA[i]);
				}

				result.Add(new PolygonUnderConsideration(shape_SaveA));
			}
		}

		/// <summary>
		/// Writes one line per pattern shape, appending each node's string form with no separator.
		/// </summary>
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			foreach(PolygonUnderConsideration puc in pattern) {
				foreach(PolygonIntersectionNode pin in puc.outerShape) {
					sb.Append(pin);
				}
				sb.Append(Environment.NewLine);
			}
			return sb.ToString();
		}
	}
}
