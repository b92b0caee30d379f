/*
 * Records where polygon lines meet a margin outline, as nodes joined in a ring through next and
 * prev that also sit in a List. ConnectToNearestBorder puts a node onto the margin list in one of
 * three ways: it snaps to an existing node within faultTolerance/100, snaps to the nearer end of
 * the closest edge, or splices a new node into both the list and the ring. In each case the two
 * nodes then point at each other through connectionNode and are marked OnTheBorder.
 * ComputeDirectionOfNext and ComputeDirectionOfPrevious read that link and the neighbours of both
 * nodes to label the step to next or prev, so next, prev and the connection's neighbours must be
 * set before calling them. Reset clears the labels and the connection for a new pass and keeps
 * location and the ring links.
 */
using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtNesting
{
    /// <summary>
    /// This class represents a point at which polygon input lines cross the margin outline on which nesting is being done.
    /// </summary>
    public partial class PolygonIntersectionNode
    {
        /// <summary>
        /// constructor, mainly for internal use
        /// </summary>
        public PolygonIntersectionNode(PolygonIntersectionNode other) : this()
        {
            // Only location is taken from other; the ring links, types, connection and
            // relativePosition are not copied from it.
            location = other.location;
        }
        #region settable fields: must be considered while copying
        /// <summary>
        /// where the intersection is in the input co-ordinate system
        /// </summary>
        public DPoint2D location;
        /// <summary>
        /// type of the current location
        /// </summary>
        public PolygonIntersectionNodeTypeEnum locationType;
        /// <summary>
        /// next intersection with lines at the margin cut. 
        /// </summary>
        public PolygonIntersectionNode next;
        /// <summary>
        /// goes along the margin cut.
        /// </summary>
        public PolygonSegmentTypeEnum directionOfNext;
        /// <summary>
        /// previous intersection with lines at the margin cut.
        /// </summary>
        public PolygonIntersectionNode prev;
        /// <summary>
        /// goes along the margin cut.
        /// </summary>
        public PolygonSegmentTypeEnum directionOfPrevious;
        /// <summary>
        /// If we continue along the path along margin cut, we will reach this point at the other end
        /// </summary>
        public PolygonIntersectionNode connectionNode;
        /// <summary>
        /// relative position of the node along the margin segment it lies on
        /// </summary>
        public double relativePosition;
        #endregion
        /// <summary>
        /// moves the node so that it coincides with the nearest vertex or border point of the margin
        /// </summary>
        /// <param name="margin"></param>
        internal void ConnectToNearestBorder(List<PolygonIntersectionNode> margin, double faultTolerance)
        {
            // First pass: snap to the first margin node, in list order, lying within
            // faultTolerance/100 (for example 0.01 when faultTolerance is 1).
            for (int i = 0; i < margin.Count; i++)
            {
                PolygonIntersectionNode node = margin[i];
                if (DPoint2D.Distance(node.location, location) < faultTolerance / 100)
                {
                    // The link is made in both directions and both ends become OnTheBorder, so
                    // either node can find the other later.
                    connectionNode = node;
                    locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                    node.connectionNode = this;
                    node.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                    if (location != node.location)
                    {
                        // Copying the location makes the two nodes coincide exactly rather than
                        // within tolerance.
                        location = node.location;
                    }
                    return;
                }
            }
            // From here on margin must hold at least one node. The search starts with the closing
            // edge from the last node to the first, so saveIndex begins at Count - 1.
            DPoint2D p1 = margin[margin.Count - 1].location, p2 = margin[0].location;
            int saveIndex = margin.Count - 1;
            DLine2D line = new DLine2D(p1, p2);
            double lambda, dist;
            // lambda is compared below with an edge length, so it is used as the distance of the
            // nearest point from the edge's start.
            DPoint2D pointOnLine = Methods.FindNearestPoint2D(line, this.location, out dist, out lambda);
            // Scans the other edges from i to i + 1. On equal distance the edge whose nearest
            // point lies at or before its start wins, so a point on a shared vertex is given to
            // the edge that starts there.
            for (int i = margin.Count - 2; i >= 0; i--)
            {
                p1 = margin[i].location;
                p2 = margin[i + 1].location;
                line = new DLine2D(p1, p2);
                double subDist, subLambda;
                DPoint2D pointOnThisLine = Methods.FindNearestPoint2D(line, location, out subDist, out subLambda);
                if ((subDist < dist) || (subDist == dist && subLambda <= 0))
                {
                    dist = subDist;
                    lambda = subLambda;
                    pointOnLine = pointOnThisLine;
                    saveIndex = i;
                }
            }
            // The nearest point is within tolerance of the edge's start, so the node snaps to that
            // existing vertex and no node is inserted.
            if (lambda <= faultTolerance / 100)
            {
                location = margin[saveIndex].location;
                connectionNode = margin[saveIndex];
                connectionNode.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                margin[saveIndex].connectionNode = this;
                margin[saveIndex].locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                location = margin[saveIndex].location;
                return;
            }
            int nextindex = saveIndex + 1;
            // The closing edge ends at margin[0], so the index wraps.
            if (nextindex == margin.Count) nextindex = 0;
            // Near the edge's far end the node snaps to the following vertex instead.
            if (lambda >= DPoint2D.Distance(margin[saveIndex].location, margin[nextindex].location) - faultTolerance / 100)
            {
                location = margin[nextindex].location;
                connectionNode = margin[nextindex];
                connectionNode.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                margin[nextindex].connectionNode = this;
                margin[nextindex].locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
                location = margin[nextindex].location;
                return;
            }
            //insert a new node into the margin

            PolygonIntersectionNode newNode = new PolygonIntersectionNode();
            // The new node is spliced between the edge's two ends in the ring. Inserting it at
            // saveIndex + 1 keeps the list in the same order, including the closing edge, where it
            // is appended after the last node.
            newNode.location = pointOnLine;
            newNode.prev = margin[saveIndex];
            margin[saveIndex].next = newNode;
            newNode.next = margin[nextindex];
            margin[nextindex].prev = newNode;
            newNode.connectionNode = this;
            newNode.locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
            // Fraction along the edge: for an edge from (0,0) to (10,0) and a point at (4,0) this
            // gives 0.4.
            newNode.relativePosition = newNode.location.ToVector2D().Minus(margin[saveIndex].location.ToVector2D()).Length / margin[nextindex].location.ToVector2D().Minus(margin[saveIndex].location.ToVector2D()).Length;
            margin.Insert(saveIndex + 1, newNode);
            connectionNode = newNode;
            location = pointOnLine;
            locationType = PolygonIntersectionNodeTypeEnum.OnTheBorder;
        }

        /// <summary>
        /// sets all the types undetermined
        /// </summary>
        public void Reset()
        {
            // location, next and prev are left as they are, so the ring survives a reset.
            locationType = PolygonIntersectionNodeTypeEnum.Undetermined;
            directionOfNext = PolygonSegmentTypeEnum.Undetermined;
            directionOfPrevious = PolygonSegmentTypeEnum.Undetermined;
            connectionNode = null;
            relativePosition = 0;
        }

        public override string ToString()
        {
            return location.ToString();
        }
        /// <summary>
        /// determines the direction of travelling along the boundary.
        /// </summary>
        internal void ComputeDirectionOfNext(PolygonUnderConsideration project)
        {
            // Without a connection the label comes only from locationType: Internal stays
            // Internal, and any other type, Undetermined included, gives External.
            if (connectionNode == null)
            {
                if (locationType == PolygonIntersectionNodeTypeEnum.Internal)
                {
                    directionOfNext = PolygonSegmentTypeEnum.Internal;
                }
                else
                {
                    directionOfNext = PolygonSegmentTypeEnum.External;
                }
            }
            else
            {
                // These need next, connectionNode.next and connectionNode.prev to be set.
                // Directions are compared by exact equality, with no tolerance.
                Vector2D vectorTowardsNext = next.location.ToVector2D().Minus(this.location.ToVector2D());

                //Check if the destination is along other polygon as well
                Vector2D vectorOnOtherBorder = connectionNode.next.location.ToVector2D().Minus(connectionNode.location.ToVector2D());
                // Running along the other border's next edge gives TangentCW; running along its
                // prev edge gives TangentCCW.
                if (vectorOnOtherBorder.Direction == vectorTowardsNext.Direction)
                {
                    directionOfNext = PolygonSegmentTypeEnum.TangentCW;
                    return;
                }
                vectorOnOtherBorder = connectionNode.prev.location.ToVector2D().Minus(connectionNode.location.ToVector2D());

                if (vectorOnOtherBorder.Direction == vectorTowardsNext.Direction)
                {
                    directionOfNext = PolygonSegmentTypeEnum.TangentCCW;
                    return;
                }
                double startingAngle = connectionNode.next.location.ToVector2D().Minus(connectionNode.location.ToVector2D()).Direction;
                // The wedge runs from the other border's next direction to its prev direction,
                // kept non-negative: next at 0 and prev at -π/2 give -π/2, which becomes 3π/2.
                double spanningAngle = vectorOnOtherBorder.Direction - startingAngle;
                while (spanningAngle < 0) spanningAngle += Math.PI * 2;
                // A direction inside that wedge is labelled Exiting, and anything outside it
                // Entering.
                if (Methods.IsWithinAngle(startingAngle,spanningAngle,vectorTowardsNext.Direction))
                {
                    directionOfNext = PolygonSegmentTypeEnum.Exiting;
                }
                else
                {
                    directionOfNext = PolygonSegmentTypeEnum.Entering;
                }
            }
        }
        /// <summary>
        /// determines the direction of travelling along the boundary.
        /// </summary>
        internal void ComputeDirectionOfPrevious(PolygonUnderConsideration project)
        {
            // Same rule as ComputeDirectionOfNext, applied to the step towards prev.
            if (connectionNode == null)
            {
                if (locationType == PolygonIntersectionNodeTypeEnum.Internal)
                {
                    directionOfPrevious = PolygonSegmentTypeEnum.Internal;
                }
                else
                {
                    directionOfPrevious = PolygonSegmentTypeEnum.External;
                }
            }
            else
            {
                Vector2D vectorTowardsPrevious = prev.location.ToVector2D().Minus(this.location.ToVector2D());

                //Check if the destination is along other polygon as well
                Vector2D vectorOnOtherBorder = connectionNode.next.location.ToVector2D().Minus(connectionNode.location.ToVector2D());
                // The tangent labels are the reverse of those in ComputeDirectionOfNext, because
                // this step walks the ring the other way: the other border's next edge gives
                // TangentCCW and its prev edge gives TangentCW.
                if (vectorOnOtherBorder.Direction == vectorTowardsPrevious.Direction)
                {
                    directionOfPrevious = PolygonSegmentTypeEnum.TangentCCW;
                    return;
                }
                vectorOnOtherBorder = connectionNode.prev.location.ToVector2D().Minus(connectionNode.location.ToVector2D());

                if (vectorOnOtherBorder.Direction == vectorTowardsPrevious.Direction)
                {
                    directionOfPrevious = PolygonSegmentTypeEnum.TangentCW;
                    return;
                }
                double startingAngle = connectionNode.next.location.ToVector2D().Minus(connectionNode.location.ToVector2D()).Direction;
                // The same wedge as in ComputeDirectionOfNext is rebuilt from the connection's
                // neighbours, so both methods judge Exiting against one region.
                double spanningAngle = connectionNode.prev.location.ToVector2D().Minus(connectionNode.location.ToVector2D()).Direction - startingAngle;
                while (spanningAngle < 0) spanningAngle += Math.PI * 2;
                if (Methods.IsWithinAngle(startingAngle, spanningAngle, vectorTowardsPrevious.Direction))
                {
                    directionOfPrevious = PolygonSegmentTypeEnum.Exiting;
                }
                else
                {
                    directionOfPrevious = PolygonSegmentTypeEnum.Entering;
                }
            }
        }
    }
}
