/*
 * Represents a polygon as a ring of intersection nodes, so that two polygons can be sliced against
 * each other and each node classified as inside, outside or on the border. The constructors build
 * the ring. Each ring has both a list order and circular prev/next links, and the other methods
 * keep the two in step. AddIntersectionNodes walks the other polygon's edges and, through
 * SlicesFrom, inserts cross-linked node pairs at crossings, one crossing per call, restarting its
 * walk after each insertion. ClassifyNodeLocation then labels nodes not yet labelled, using a
 * winding-angle sum over the outer ring and the inner rings, and snaps nodes lying on a border via
 * ConnectToNearestBorder.
 */
using System;
using System.Collections.Generic;
using CydeDor;
using CaldaRen;
using System.ComponentModel;
using RalbeTec;

namespace ArtNesting
{
    /// <summary>
    /// ClassifyNodeLocation treats Undetermined as not yet classified and only computes a type for
    /// nodes still holding it.
    /// </summary>
    public enum PolygonIntersectionNodeTypeEnum { Undetermined = 0, Internal = 1, External = 2, OnTheBorder = 3 }
    public enum PolygonSegmentTypeEnum { Undetermined = 0, Entering = 1, Internal = 2, Exiting = 3, External = 4, TangentCCW = 5, TangentCW = 6 }
    public enum MergeTypeEnum { Add = 0, Union = 1, Intersection = 2, Difference = 3, Xor = 4 }
    public enum NestDirection { Left = 0, Right = 1, Up = 2, Down = 3 }
    public enum NestingDialogType { Normal = 0, EditTemplates = 2 }

    public class PolygonUnderConsideration
    {
        /// <summary>
        /// Nodes of the outer boundary. List order and the circular prev/next links describe the
        /// same ring, and the inserting code updates both so that list index i+1 follows index i.
        /// </summary>
        public List<PolygonIntersectionNode> outerShape = new List<PolygonIntersectionNode>();
        /// <summary>
        /// Rings for holes: ClassifyNodeLocation classifies a point inside any of them as External,
        /// and a point on one of their edges as OnTheBorder.
        /// </summary>
        public List<List<PolygonIntersectionNode>> innerShapes = new List<List<PolygonIntersectionNode>>();
        /// <summary>
        /// AddIntersectionNodes checks this to skip polygon pairs whose bounds do not overlap.
        /// </summary>
        public Bounds bounds;

        /// <summary>
        /// Builds new nodes from the shape's points and links them into a ring where the last
        /// node's next is the first, then reverses the ring when OuterShapeIsCCW reports false.
        /// </summary>
        public PolygonUnderConsideration(PolygonShape originalShape)
        {
            // copy the original shape into the local outerShape
            PolygonIntersectionNode node = new PolygonIntersectionNode();
            node.location = originalShape.GetPoint(0);
            outerShape.Add(node);
            for (int i = 1; i < originalShape.NPoints; i++)
            {
                node = new PolygonIntersectionNode();
                node.location = originalShape.GetPoint(i);
                outerShape[i - 1].next = node;
                node.prev = outerShape[i - 1];
                outerShape.Add(node);
            }
            // Closing the ring gives every node a next and a prev, which the edge walks rely on;
            // with a single point, the node links to itself.
            node.next = outerShape[0];
            outerShape[0].prev = node;
            // make sure that the outerShape is CCW, otherwise reverse it
            if (!OuterShapeIsCCW(outerShape))
            {
                ChangeOrientation(outerShape);
            }

            bounds = originalShape.GetBounds();
        }

        /// <summary>
        /// Uses the caller's node objects themselves, so their prev/next links are overwritten.
        /// Orientation is not checked here and bounds is not assigned.
        /// </summary>
        public PolygonUnderConsideration(IList<PolygonIntersectionNode> originalShape)
        {
            // copy the original shape into the local outerShape
            outerShape.AddRange(originalShape);
            // Starting from the last node makes the first iteration link last to first, closing
            // the ring in the same pass.
            PolygonIntersectionNode previousNode = outerShape[outerShape.Count - 1];
            foreach (PolygonIntersectionNode node in outerShape)
            {
                node.prev = previousNode;
                previousNode.next = node;
                previousNode = node;
            }
        }

        /// <summary>
        /// Calls Reset on every node of the outer ring and of each inner ring; this method itself
        /// does not relink any node.
        /// </summary>
        public void Reset()
        {
            PolygonIntersectionNode previousNode = null;
            foreach (PolygonIntersectionNode node in outerShape)
            {
                node.Reset();
                previousNode = node;
            }

            foreach (List<PolygonIntersectionNode> shape in innerShapes)
            {
                foreach (PolygonIntersectionNode node in shape)
                {
                    node.Reset();
                }
            }
        }

        /// <summary>
        /// Order matters here. A point outside or on the outer ring ends the test at once. Only a
        /// point inside the outer ring goes on to the holes: inside a hole means External, and a
        /// point in no hole is Internal.
        /// </summary>
        internal void ClassifyNodeLocation(PolygonIntersectionNode node, double GREntsAndParts__ArtWorkTol)
        {
            // Nodes already labelled are not tested again, including those that SlicesFrom marked
            // OnTheBorder.
            if (node.locationType != PolygonIntersectionNodeTypeEnum.Undetermined) { return; }
            PolygonIntersectionNodeTypeEnum type = DetermineLocationType(node, outerShape, GREntsAndParts__ArtWorkTol);
            if (type == PolygonIntersectionNodeTypeEnum.External)
            {
                node.locationType = PolygonIntersectionNodeTypeEnum.External;
                return;
            }
            else if (type == PolygonIntersectionNodeTypeEnum.OnTheBorder)
            {
                node.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                return;
            }
            foreach (List<PolygonIntersectionNode> shape in innerShapes)
            {
                type = DetermineLocationType(node, shape, GREntsAndParts__ArtWorkTol);
                if (type == PolygonIntersectionNodeTypeEnum.Internal)
                {
                    node.locationType = PolygonIntersectionNodeTypeEnum.External;
                     return;
                }
                else if (type == PolygonIntersectionNodeTypeEnum.OnTheBorder)
                {
                    node.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                    return;
                }
            }
            node.locationType = PolygonIntersectionNodeTypeEnum.Internal;
            
        }

        /// <summary>
        /// Tests the closing edge (last to first) first, then each other edge in turn. A distance
        /// below one hundredth of the tolerance counts as on the border and snaps the node through
        /// ConnectToNearestBorder; for a tolerance of 0.1, that means under 0.001. Otherwise the
        /// signed angles each edge subtends at the point are summed. The sum is about ±2π inside
        /// and about 0 outside, so comparing it against π splits the two cases. For the centre of a
        /// unit square, each edge subtends π/2, totalling 2π in magnitude, which gives Internal.
        /// </summary>
        private static PolygonIntersectionNodeTypeEnum DetermineLocationType(PolygonIntersectionNode node, List<PolygonIntersectionNode> shape, double GREntsAndParts__ArtWorkTol)
        {
            int nPoints = shape.Count;
            // Every edge is built as a straight segment, so GetIncludedAngle always takes its
            // zero-bulge branch from here.
            double refBulge = 0;

            // test distance from node to front line segment
            DArc2D arc = new DArc2D(shape[nPoints - 1].location, shape[0].location, refBulge);
            double minDist = Methods.MinDistance2D(arc, node.location);
            if (minDist < GREntsAndParts__ArtWorkTol/100)
            {
                node.ConnectToNearestBorder(shape, GREntsAndParts__ArtWorkTol);
                return PolygonIntersectionNodeTypeEnum.OnTheBorder;
            }

            // test orientation of those same points
            double totalAngle = GetIncludedAngle(arc, node.location);

            // now check all following segments if needed
            for (int i = 0; i < nPoints - 1; i++)
            {
                arc = new DArc2D(shape[i].location, shape[i + 1].location, refBulge);
                minDist = Methods.MinDistance2D(arc, node.location);
                if (minDist < GREntsAndParts__ArtWorkTol/100)
                {
                    node.ConnectToNearestBorder(shape, GREntsAndParts__ArtWorkTol);
                    return PolygonIntersectionNodeTypeEnum.OnTheBorder;
                }

                totalAngle += GetIncludedAngle(arc, node.location);
            }

            if (totalAngle > Math.PI || totalAngle < -Math.PI)
            {
                return PolygonIntersectionNodeTypeEnum.Internal;
            }
            else
            {
                return PolygonIntersectionNodeTypeEnum.External;
            }
        }

        /// <summary>
        /// Walks each edge of other's outer ring, including the closing edge from the last node
        /// back to the first, and asks SlicesFrom to insert at most one crossing with this polygon
        /// per edge test. work is the same list object as other.outerShape, so insertions show up
        /// in the walk. After any insertion the index resets to -1 and the walk starts over; the
        /// loop ends only after a full pass with no insertion, or on cancellation.
        /// </summary>
        internal void AddIntersectionNodes(PolygonUnderConsideration other,
            double GREntsAndParts__ArtWorkTol, BackgroundWorker worker)
        {
            //find intersections with other polygons
            if (!bounds.Intersects2D(other.bounds)) { return; }

            List<PolygonIntersectionNode> work = other.outerShape;
            int outterLoopIndex = -1;
            do
            {
                if (worker != null)
                {
                    if (worker.CancellationPending)
                    {
                        return;
                    }
                }
                outterLoopIndex++;
                // The edge after the last node wraps to node 0, which covers the closing edge.
                int workNext = outterLoopIndex + 1;
                if (workNext >= work.Count)
                {
                    workNext = 0;
                }
                if (SlicesFrom(work[outterLoopIndex], work[workNext], outterLoopIndex, other, GREntsAndParts__ArtWorkTol, worker))
                {
                    outterLoopIndex = -1;
                }
            } while (outterLoopIndex + 1 < other.outerShape.Count);
        }


        /// <summary>
        /// Intersects other's edge inPt1→inPt2 with each edge of this ring, starting with the
        /// closing edge from the last node to the first. On the first hit it inserts the new node
        /// or nodes and returns true at once, so the enumeration of outerShape never continues
        /// after the list has changed. Returns false when no edge crosses, or on cancellation.
        /// </summary>
        private bool SlicesFrom(PolygonIntersectionNode inPt1, PolygonIntersectionNode inPt2, int outerLoopIndex,
            PolygonUnderConsideration other, double GREntsAndParts__ArtWorkTol, BackgroundWorker worker)
        {
            DLine2D arc1 = new DLine2D(inPt1.location, inPt2.location);
            PolygonIntersectionNode previousNode = outerShape[outerShape.Count - 1], node = null;

            int innerLoopCounter = -1;

            foreach (PolygonIntersectionNode node_loopVariable in outerShape)
            {

                node = node_loopVariable;
                innerLoopCounter = innerLoopCounter + 1;
                // Edges touching a node already paired with either endpoint are skipped. This way
                // a crossing inserted earlier is not found again when AddIntersectionNodes
                // restarts its walk.
                if ((inPt1.connectionNode == previousNode) ||
                    (inPt2.connectionNode == previousNode) ||
                    (inPt1.connectionNode == node) ||
                    (inPt2.connectionNode == node))
                {
                    previousNode = node;
                    continue;
                }
                DLine2D arc2 = new DLine2D(previousNode.location, node.location);
                DPoint2D intersP;
                if (worker != null)
                {
                    if (worker.CancellationPending)
                    {
                        return false;
                    }
                }
                intersP = Intersections.LastIntersectionOnLine1(arc1, arc2);
                PolygonIntersectionNode node2;
                if (intersP != null)
                {
                    // The crossing falls on this ring's vertex node. Only one new node is made, on
                    // other's edge, and it is paired with node rather than adding a second vertex
                    // here.
                    if (intersP == node.location)
                    {
                        node2 = new PolygonIntersectionNode();
                        node2.location = intersP;
                        node2.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                        node2.next = inPt2;
                        inPt2.prev = node2;
                        node2.prev = inPt1;
                        inPt1.next = node2;
                        node2.connectionNode = node;
                        node.connectionNode = node2;
                        node.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                        // Fraction of the way from inPt1 to inPt2. For inPt1 (0,0), inPt2 (10,0)
                        // and a crossing at (4,0), it is 0.4.
                        node2.relativePosition = node2.location.ToVector2D().Minus(inPt1.location.ToVector2D()).Length / inPt2.location.ToVector2D().Minus(inPt1.location.ToVector2D()).Length;
                        // Inserting at outerLoopIndex + 1 places node2 right after inPt1 in the
                        // list, matching the links just set.
                        other.outerShape.Insert(outerLoopIndex + 1, node2);
                        return true;
                    }
                    else if (intersP == previousNode.location)
                    {
                        // Same as the vertex case above, but the crossing lies on this edge's
                        // start vertex, previousNode.
                        node2 = new PolygonIntersectionNode();
                        node2.location = intersP;
                        node2.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                        node2.next = inPt2;
                        inPt2.prev = node2;
                        node2.prev = inPt1;
                        inPt1.next = node2;
                        node2.connectionNode = previousNode;
                        previousNode.connectionNode = node2;
                        previousNode.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                        node2.relativePosition = node2.location.ToVector2D().Minus(inPt1.location.ToVector2D()).Length / inPt2.location.ToVector2D().Minus(inPt1.location.ToVector2D()).Length;
                        other.outerShape.Insert(outerLoopIndex + 1, node2);
                        return true;
                    }
                    else if (intersP != null)
                    {
                        // A crossing inside both edges gets one new node on each ring, node3 on
                        // other's edge and node2 on this edge, paired through connectionNode.
                        PolygonIntersectionNode node3 = new PolygonIntersectionNode();
                        node3.location = intersP;
                        node3.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                        node3.next = inPt2;
                        inPt2.prev = node3;
                        node3.prev = inPt1;
                        inPt1.next = node3;
                        other.outerShape.Insert(outerLoopIndex + 1, node3);

                        node2 = new PolygonIntersectionNode();
                        node2.location = intersP;
                        node2.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                        previousNode.next = node2;
                        node2.prev = previousNode;
                        node.prev = node2;
                        node2.next = node;

                        node2.connectionNode = node3;
                        node3.connectionNode = node2;
                        // innerLoopCounter is node's index, so inserting there puts node2 between
                        // previousNode and node. For the closing edge the index is 0 and node2
                        // goes to the front, which is still after the last node around the ring.
                        outerShape.Insert(innerLoopCounter, node2);

                        return true;
                    }
                }
                previousNode = node;
            }
            return false;
        }

        /// <summary>
        /// Reverses the list order and rebuilds prev/next along the new order. For example, [A, B,
        /// C] becomes [C, B, A] with C.next = B, B.next = A and A.next = C, the ring closing from
        /// last to first.
        /// </summary>
        private static void ChangeOrientation(List<PolygonIntersectionNode> someShape)
        {
            someShape.Reverse();
            int i = 1;
            while (i < someShape.Count)
            {
                someShape[i].prev = someShape[i - 1];
                someShape[i - 1].next = someShape[i];
                i++;
            }
            someShape[someShape.Count - 1].next = someShape[0];
            someShape[0].prev = someShape[someShape.Count - 1];
        }

        /// <summary>
        /// Sums the turn at each vertex between incoming and outgoing edge directions, each turn
        /// wrapped into [-π, π], starting with the turn from the closing edge into edge 0. A simple
        /// ring totals about ±2π, and true is returned for a negative total. For (0,0), (1,0),
        /// (1,1), (0,1) every turn is +π/2 and the total is 2π, so this returns false and the first
        /// constructor reverses that ring.
        /// </summary>
        private static bool OuterShapeIsCCW(List<PolygonIntersectionNode> someShape)
        {
            double twoPi = 2 * Math.PI;
            double[] angles;
            angles = new double[someShape.Count];

            // angles[i] is the direction of the edge arriving at node i; for node 0, that edge
            // comes from the last node.
            angles[0] = Math.Atan2(someShape[0].location.Y - someShape[someShape.Count - 1].location.Y,
                someShape[0].location.X - someShape[someShape.Count - 1].location.X);
            for (int i = 1; i < someShape.Count; i++)
            {
                angles[i] = Math.Atan2(someShape[i].location.Y - someShape[i - 1].location.Y,
                    someShape[i].location.X - someShape[i - 1].location.X);
            }

            double angleBetweenSegments = angles[0] - angles[someShape.Count - 1];

            while (angleBetweenSegments > Math.PI)
            {
                angleBetweenSegments -= twoPi;
            }
            while (angleBetweenSegments < -Math.PI)
            {
                angleBetweenSegments += twoPi;
            }

            for (int i = 1; i < someShape.Count; i++)
            {
                double inAngleBetweenSegments = angles[i] - angles[i - 1];

                while (inAngleBetweenSegments > Math.PI)
                {
                    inAngleBetweenSegments -= twoPi;
                }
                while (inAngleBetweenSegments < -Math.PI)
                {
                    inAngleBetweenSegments += twoPi;
                }

                angleBetweenSegments += inAngleBetweenSegments;
            }

            return angleBetweenSegments < 0;
        }

        /// <summary>
        /// Signed angle at ptI between the ends of arc. For a straight edge, an AngleRadians result
        /// above π is shifted down by 2π, so angles on one side of the edge come out negative. For
        /// a curved edge with negative bulge, the work is done on a swapped new arc and the sign is
        /// flipped back at the end.
        /// </summary>
        private static double GetIncludedAngle(DArc2D arc, DPoint2D ptI)
        {
            double result;
            if (arc.Bulge == 0)
            {
                result = DPoint2D.AngleRadians(arc.P1, ptI, arc.P2);
                if (result > Math.PI) { result = result - Math.PI * 2; }
                return result;
            }
            bool c_sense = arc.Bulge > 0;
            if (!c_sense) { arc = new DArc2D(arc); arc.Swap(); }
            // get the arc centre
            DPoint2D arcCentre = arc.Centre;
            result = DPoint2D.AngleRadians(arc.P1, ptI, arc.P2);
            Vector2D v1 = ptI.ToVector2D();
            // if the angle is >= 180 and the distance to the centre exceeds the radius, then:
            if (v1.Minus(arc.Centre.ToVector2D()).Length > arc.Radius && result >= Math.PI)
            {
                result = result - Math.PI * 2;
            }
            if (!c_sense)
            {
                result = -result;
            }
            return result;
        }
    }
}
