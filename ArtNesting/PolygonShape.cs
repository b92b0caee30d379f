using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CydeDor;

namespace ArtNesting
{
    /// <summary>
    /// A closed outline of npoints vertices: edge i runs from point i to point i + 1, the last edge
    /// closes back to point 0, and bulges[i] gives each edge's shape. Placement is tracked as dx,
    /// dy and dtheta relative to original. Most members index npoints - 1, so at least one point is
    /// required.
    /// </summary>
    [Serializable()]
    public class PolygonShape
    {
        public List<PolygonShape> children = new List<PolygonShape>();
        /// <summary>
        /// segments making boundary of this polygon, bulges represent the bounded edges
        /// </summary>
        List<DSegment2D> lines = null;//all points and bulges are put in this

        /// <summary>
        /// PolygonShape before the translation.
        /// can be set by the user: use with caution! original is used for Contains(), GetBounds() and Centre()
        /// </summary>
        public PolygonShape original;

        /// <summary>
        /// These are the accumulated offset from original and the accumulated rotation in
        /// half-degrees, which is kept within [-360, 360], that is ±180°.
        /// </summary>
        public double dx, dy;
        public int dtheta;

        /// <summary>
        /// The rotation step in half-degrees that MinBounds tries; 0 turns rotation off there.
        /// </summary>
        public int AllowableRotation;

        /// <summary>
        /// This is set false once lines is built and is set back to true only by Refresh. The
        /// other caches (bounds, centrePoint, sides, points) are likewise filled once and cleared by Refresh.
        /// </summary>
        bool needsUpdate = true;//a flag notifying if we need to update data

        /// <summary>
        /// stores where the current shape is in the plate
        /// </summary>
        DPoint2D centrePoint = null;
        /// <summary>
        /// stores the dimentions so that we don't need to calculate that over and over
        /// </summary>
        CydeDor.Bounds bounds = null;
        int originalID;
        bool isMoveable = true;
        /// <summary>
        /// initializes a polygon.
        /// </summary>
        /// <param name="xpoints"></param>
        /// <param name="ypoints"></param>
        /// <param name="npoints"></param>
        /// <param name="bulges">Details of arcs. The arc exists between points[i],points[i+1]; a zero bulge stands for a line.</param>
        public PolygonShape(double[] xpoints, double[] ypoints, double[] bulges, int npoints)
        {
            // The arrays are copied, so later changes to the inputs do not reach the shape; each
            // input must hold at least npoints entries. A new shape is its own original, with zero
            // offset and rotation.
            this.npoints = npoints;
            this.xpoints = new double[npoints];
            this.ypoints = new double[npoints];
            this.bulges = new double[npoints];
            for (int i = 0; i < npoints; i++)
            {
                this.xpoints[i] = xpoints[i];
                this.ypoints[i] = ypoints[i];
                this.bulges[i] = bulges[i];
            }
            this.original = this;
        }

        internal List<DSegment2D> GetSegments()
        {
            Update();
            return lines;
        }

        int npoints;
        /// <summary>
        /// returns the number of points in this polygon, which is equal to the points in the original polygon
        /// </summary>
        public int NPoints
        {
            get { return npoints; }
        }

        double[] xpoints;
        double[] ypoints;
        double[] bulges;

        public bool IsMoveable
        {
            get
            {
                return isMoveable;
            }
            set
            {
                isMoveable = value;
            }
        }
        public int OriginalID
        {
            get
            {
                return originalID;
            }
            set
            {
                originalID = value;
            }
        }
        public object Clone()
        {
            // The copy shares original but starts with zero dx, dy and dtheta and with empty
            // caches.
            PolygonShape p = new PolygonShape(xpoints, ypoints, bulges, npoints);
            p.original = original;
            p.isMoveable = isMoveable;
            p.AllowableRotation = AllowableRotation;
            return p;
        }

        #region Translate()
        public void Update()
        {
            if (!needsUpdate)
                return;
            // lines[0] is the closing edge from the last point to point 0, and lines[i + 1] is the
            // edge leaving point i. Only an exact zero bulge gives a straight line here.
            lines = new List<DSegment2D>();
            if (bulges[npoints - 1] == 0)
                lines.Add(new DLine2D(new DPoint2D(xpoints[npoints - 1], ypoints[npoints - 1]), new DPoint2D(xpoints[0], ypoints[0])));
            else
                lines.Add(new DArc2D(new DPoint2D(xpoints[npoints - 1], ypoints[npoints - 1]), new DPoint2D(xpoints[0], ypoints[0]), bulges[npoints - 1]));
            for (int i = 0; i < npoints - 1; i++)
            {
                if (bulges[i] == 0)
                    lines.Add(new DLine2D(xpoints[i], ypoints[i], xpoints[i + 1], ypoints[i + 1]));
                else
                    lines.Add(new DArc2D(new DPoint2D(xpoints[i], ypoints[i]), new DPoint2D(xpoints[i + 1], ypoints[i + 1]), bulges[i]));
            }
            needsUpdate = false;
        }

        /// <summary>
        /// Creates a new polygon after translation, leaves the original one untouched
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        public PolygonShape Translate(double dx, double dy)
        {
            double[] newX = new double[npoints];
            double[] newY = new double[npoints];
            for (int i = 0; i < npoints; i++)
            {
                newX[i] = xpoints[i] + dx;
                newY[i] = ypoints[i] + dy;
            }
            PolygonShape result = new PolygonShape(newX, newY, bulges, npoints);
            // The caches are shifted rather than rebuilt. centrePoint is not copied; it is
            // recomputed from original's bounds plus the new dx, dy.
            if (bounds != null)
            {
                result.bounds = new Bounds(bounds.XMin + dx, bounds.YMin + dy, 0, bounds.XMax + dx, bounds.YMax + dy, 0);
            }
            if (lines != null)
            {
                // Without an existing lines cache, the result keeps needsUpdate true and builds
                // its own lines.
                result.needsUpdate = needsUpdate;
                result.lines = new List<DSegment2D>();
                foreach (DSegment2D seg in lines)
                    result.lines.Add((seg.Translate(dx, dy)));
            }
            result.dx = this.dx + dx;
            result.dy = this.dy + dy;
            result.dtheta = this.dtheta;
            result.original = this.original;
            result.isMoveable = this.isMoveable;
            result.AllowableRotation = this.AllowableRotation;
            return result;
        }

        /// <summary>
        /// Translates the polygon so that its bounding box's lower left vertex lies at the destination point
        /// </summary>
        public PolygonShape TranslateTo(DPoint2D destination)
        {
            CydeDor.Bounds b = GetBounds();
            // Example: bounds starting at (3,5) with destination (0,0) give Translate(-3, -5).
            return Translate(destination.X - b.XMin, destination.Y - b.YMin);
        }

        public void Refresh()
        {
            if (this == original)
                return;
            // The points are rebuilt from original plus dx, dy and then turned about Centre() by
            // dtheta. The original itself is left as it is, and the bulges stay those of this
            // shape.
            xpoints = new double[original.npoints];
            ypoints = new double[original.npoints];
            npoints = original.npoints;
            for (int i = 0; i < npoints; i++)
            {
                xpoints[i] = original.xpoints[i] + dx;
                ypoints[i] = original.ypoints[i] + dy;
            }
            centrePoint = null;
            DPoint2D center = this.Centre();
            double Cx = center.X, Cy = center.Y;
            // dtheta is in half-degrees, so 90 gives π/4, that is 45°.
            double th = dtheta / 360.0 * Math.PI;
            for (int i = 0; i < npoints; i++)
            {
                double x = xpoints[i] - Cx;
                double y = ypoints[i] - Cy;
                double r = Math.Sqrt(x * x + y * y);
                double theta = Math.Atan2(y, x);
                xpoints[i] = Cx + r * Math.Cos(theta + th);
                ypoints[i] = Cy + r * Math.Sin(theta + th);
            }
            bounds = null;
            lines = null;
            needsUpdate = true;
            sides = null;
            points = null;
        }

        /// <summary>
        /// tricky: small shapes first.
        /// </summary>
        /// <param name="preferredMinDimention"></param>
        /// <returns>the original polygon after a rotation which yields the minimum length of its side</returns>
        public PolygonShape MinBounds(double preferredMinDimention)
        {
            if (AllowableRotation == 0)
                return this;
            PolygonShape.ShapeOrderComparer pc = new PolygonShape.ShapeOrderComparer(preferredMinDimention);
            PolygonShape min = this;
            // Tries AllowableRotation, 2·AllowableRotation and so on, below 180 half-degrees
            // (under 90°). A step of 30 tries 15°, 30°, 45°, 60° and 75°. A candidate replaces min
            // only when the comparer ranks it strictly ahead, so ties keep the earlier one, and
            // the unrotated shape stays if no rotation wins.
            for (int i = this.AllowableRotation; i < 180; i += AllowableRotation)
            {
                PolygonShape test = RotateHalfDeg(i);
                if (pc.Compare(test, min) > 0)
                    min = test;
            }

            return min;
        }
        /// <summary>
        /// Rotate about the center, with a degree described as 0.5 degrees.
        /// </summary>
        public PolygonShape RotateHalfDeg(int halfDegrees)
        {
            return this.RotateHalfDeg(halfDegrees,this.Centre(),false);
        }

        /// <summary>
        /// returns a new polygon object after rotating the current one w.r.t. Z axis counterclockwise.
        /// </summary>
        /// <param name="halfDegrees"></param>
        /// <param name="axisPoint"></param>
        /// <param name="outsideCentre"></param>
        /// <returns></returns>
        public PolygonShape RotateHalfDeg(int halfDegrees, DPoint2D axisPoint, bool outsideCentre)
        {

            // Zero returns this same instance, not a copy.
            if (halfDegrees == 0)
                return this;
            double[] newxpoints = new double[npoints];
            double[] newypoints = new double[npoints];
            double cx = axisPoint.X, cy = axisPoint.Y;
            // Converts half-degrees to radians: 90 gives π/4.
            double th = halfDegrees * Math.PI / 360.0;
            for (int i = 0; i < npoints; i++)
            {
                double x = xpoints[i] - cx;
                double y = ypoints[i] - cy;
                double r = Math.Sqrt(x * x + y * y);
                double theta = Math.Atan2(y, x);
                newxpoints[i] = cx + r * Math.Cos(theta + th);
                newypoints[i] = cy + r * Math.Sin(theta + th);
            }

            PolygonShape result = new PolygonShape(newxpoints, newypoints, bulges, npoints);
            // Centre() is original's bounds centre plus dx, dy. Turning about another pivot must
            // therefore move dx, dy by however far the centre travels; turning about the centre
            // leaves them unchanged.
            if(outsideCentre && !axisPoint.Equals(this.Centre()))
            {
                DPoint2D thisCenter=this.Centre();
                double x=thisCenter.X-cx;
                double y=thisCenter.Y-cy;
                double r = Math.Sqrt(x * x + y * y);
                double theta=Math.Atan2(y,x);
                result.dx=dx+cx+r*Math.Cos(theta+th)-thisCenter.X;
                result.dy=dy+cy+r*Math.Sin(theta+th)-thisCenter.Y;
            }
            else
            {
                result.dx=dx;
                result.dy=dy;
            }
            result.dtheta = dtheta + halfDegrees;
            // One wrap keeps dtheta within [-360, 360] for steps of at most 360 half-degrees. For
            // example, 350 + 20 = 370 becomes -350.
            if (result.dtheta > 360)
                result.dtheta -= 720;
            if (result.dtheta < -360)
                result.dtheta += 720;
            result.original = this.original;
            result.isMoveable = this.isMoveable;
            result.AllowableRotation = this.AllowableRotation;
            return result;
        }

        #endregion
        #region Information Extraction
        public DPoint2D Centre()
        {
            // Cached on the first call and cleared only by Refresh. It uses original's bounds shifted by dx,
            // dy, so rotating about the centre does not move it.
            if (this.centrePoint != null)
                return centrePoint;
            CydeDor.Bounds b = original.GetBounds();
            PolygonShape p = this;
            return p.centrePoint = new DPoint2D(dx + (b.XMax + b.XMin) / 2, dy + (b.YMax + b.YMin) / 2);
        }

        /// <summary>
        /// Use if deemed absolutely necessary: will throw off your stats.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Simply not used")]
        public bool IsClockwise()
        {
            double twopi = 2 * Math.PI;
            double[] cummulativeAngle = new double[npoints];
            cummulativeAngle[0] = Math.Atan2(ypoints[0] - ypoints[npoints - 1], xpoints[0] - xpoints[npoints - 1]);
            for (int i = 1; i < npoints; i++)
            {
                cummulativeAngle[i] = Math.Atan2(ypoints[i] - ypoints[i - 1], xpoints[i] - xpoints[i - 1]);
            }
            // Sums each vertex's turning angle, wrapped into [-π, π]. A simple closed outline
            // totals about ±2π, and a negative total means clockwise. Bulges are ignored.
            double totalAngle = cummulativeAngle[0] - cummulativeAngle[npoints - 1];
            while (totalAngle > Math.PI)
                totalAngle -= twopi;
            while (totalAngle < -Math.PI)
                totalAngle += twopi;
            for (int i = 1; i < npoints; i++)
            {
                double diff = cummulativeAngle[i] - cummulativeAngle[i - 1];
                while (diff > Math.PI)
                    diff -= twopi;
                while (diff < -Math.PI)
                    diff += twopi;
                totalAngle += diff;
            }
            return (totalAngle < 0);
        }

        /// <summary>
        /// Only the sequence is reversed, the points remain the same
        /// Use if deemed absolutely necessary: will throw off your stats.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Simply not used")]
        public void Reverse()
        {
            double[] newXpoints = new double[npoints];
            double[] newYpoints = new double[npoints];
            double[] newBulges = new double[npoints];
            for (int i = 0; i < npoints - 1; i++)
            {
                newXpoints[i] = xpoints[npoints - 1 - i];
                newYpoints[i] = ypoints[npoints - 1 - i];
                // New edge i is old edge n-2-i walked backwards, so its bulge changes sign. The
                // closing edge keeps its slot with its bulge negated.
                newBulges[i] = -bulges[npoints - 2 - i];
            }
            newXpoints[npoints - 1] = xpoints[0];
            newYpoints[npoints - 1] = ypoints[0];
            newBulges[npoints - 1] = -bulges[npoints - 1];
            xpoints = newXpoints;
            ypoints = newYpoints;
            bulges = newBulges;
        }

        /// <summary>
        /// returns whether this polygon ovelaps with the given one
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Overlaps(PolygonShape b)
        {
            CydeDor.Bounds bounds1 = GetBounds();
            CydeDor.Bounds bounds2 = b.GetBounds();
            if (!bounds1.Intersects2D(bounds2))
                return false;
            // Crossing edges prove overlap. With no crossings, overlap can only be full nesting,
            // which testing one vertex of each shape inside the other detects.
            if (AnalyzeLinesOverlap(b))
                return true;
            if (this.Contains(b.xpoints[0], b.ypoints[0]))
                return true;
            if (b.Contains(this.xpoints[0], this.ypoints[0]))
                return true;
            return false;

        }
        bool AnalyzeLinesOverlap(PolygonShape other)
        {
            Update();
            other.Update();
            foreach (DSegment2D segOfShape2 in other.lines)
            {
                CydeDor.Bounds bnd = segOfShape2.Bounds;
                // This reads the bounds field directly, so GetBounds must have run first, as
                // Overlaps ensures.
                if (bnd.Intersects2D(bounds))
                {
                    foreach (DSegment2D segOfShape1 in lines)
                    {
                        if (bnd.Intersects2D(segOfShape1.Bounds) && CydeDor.Intersections.Intersect(segOfShape1, segOfShape2).Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// returns whether this polygon contains the given one.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(PolygonShape polygon)
        {
            for (int i = 0; i < polygon.npoints; i++)//this could have been sufficient, which can save a lot of processing work
            {
                if (!Contains(polygon.xpoints[i], polygon.ypoints[i]))
                    return false;

            }

            // All vertices being inside is not enough, since an edge can still cross a concave
            // notch or bulge outward. Any segment pair at distance zero, touching included, counts
            // as not contained.
            foreach (DSegment2D s in GetSegments())
            {
                foreach (DSegment2D s2 in polygon.GetSegments())
                {
                    if (CydeDor.Methods.MinDistance2D(s, s2) == 0)
                        return false;
                }
            }
            return true;
        }

        public override string ToString()
        {
            string result = "(";
            for (int i = 0; i < npoints; i++)
            {
                result = result + " (" + xpoints[i] + "," + ypoints[i] + "),";
            }
            result += " )";
            return result;
        }

        public CydeDor.Bounds GetBounds()
        {
            if (bounds == null)
            {
                // Arc edges add their arc bounds, not just their endpoints. Here a bulge below
                // PrecisionTolerance counts as a line, while Update needs an exact zero.
                if (Math.Abs(bulges[npoints - 1]) < DataTools.Methods.PrecisionTolerance)
                    bounds = new DLine2D(new DPoint2D(xpoints[npoints - 1], ypoints[npoints - 1]), new DPoint2D(xpoints[0], ypoints[0])).Bounds;
                else
                    bounds = new DArc2D(new DPoint2D(xpoints[npoints - 1], ypoints[npoints - 1]), new DPoint2D(xpoints[0], ypoints[0]), bulges[npoints - 1]).Bounds;
                for (int i = 0; i < npoints - 1; i++)
                {
                    if (Math.Abs(bulges[i]) < DataTools.Methods.PrecisionTolerance)
                        bounds = bounds.Combine(new DLine2D(new DPoint2D(xpoints[i], ypoints[i]), new DPoint2D(xpoints[i + 1], ypoints[i + 1])).Bounds);
                    else
                        bounds = bounds.Combine(new DArc2D(new DPoint2D(xpoints[i], ypoints[i]), new DPoint2D(xpoints[i + 1], ypoints[i + 1]), bulges[i]).Bounds);
                }
            }
            return bounds;
        }

        /// <summary>
        /// returns whether the point is contained in this polygon.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(DPoint2D p)
        {
            return this.Contains(p.X, p.Y);
        }
        /// <summary>
        /// returns whether the point is contained in this polygon.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Contains(double x, double y)
        {

            // Winding test: the angle each edge subtends at the point is summed. The total is
            // about ±2π inside and about 0 outside, so ±π separates the two. Every edge passes
            // through DAngle as an arc, and a zero bulge takes its straight-line path.
            double sum = PolygonShape.DAngle(new DArc2D(new DPoint2D(xpoints[npoints - 1], ypoints[npoints - 1]), new DPoint2D(xpoints[0], ypoints[0]), bulges[npoints - 1]), x, y);
            for (int i = 0; i < npoints - 1; i++)
                sum += PolygonShape.DAngle(new DArc2D(new DPoint2D(xpoints[i], ypoints[i]), new DPoint2D(xpoints[i + 1], ypoints[i + 1]), bulges[i]), x, y);
            return sum > Math.PI || sum < -Math.PI;
        }
        /// <summary>
        /// given an arc, and a point, it gives the angle subtended at P by the arc
        /// </summary>
        /// <param name="a"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static double DAngle(DArc2D a, double x, double y)
        {
            if (a.Bulge == 0)
            {
                // For a line edge, the angle P1-P-P2 is moved into a signed range, with values
                // over π becoming negative.
                double angle = DPoint2D.AngleRadians(a.P1, new DPoint2D(x, y), a.P2);
                if (angle > Math.PI)
                    angle -= Math.PI * 2;
                return angle;
            }
            // A negative bulge is swapped to the positive orientation, measured, then negated
            // back. From outside the circle an arc subtends less than π, so a reading of π or more
            // is taken as the negative turn.
            bool clockwise = a.Bulge > 0;
            DArc2D test = new DArc2D(a);
            if (!clockwise)
                test.Swap();
            DPoint2D cp = test.Centre;
            double dx = cp.X - x;
            double dy = cp.Y - y;
            double r = test.Radius;
            double angle2 = DPoint2D.AngleRadians(test.P1, new DPoint2D(x, y), test.P2);
            if (dx * dx + dy * dy > r * r && angle2 >= Math.PI)
                angle2 -= Math.PI * 2;
            if (!clockwise)
                angle2 = -angle2;
            return angle2;
        }

        /// <summary>
        /// computes the objective function as per Stoyans work for moving the polygon left
        /// </summary>
        /// <returns></returns>
        public double LeftwardsObjectiveFunction()
        {
            // Sums (x_i + x_{i+1})(y_i·x_{i+1} − y_{i+1}·x_i) over all edges, the closing one
            // included: minus six times the area times the centroid x. The unit square
            // (0,0),(1,0),(1,1),(0,1) gives −3, divided by a width of 1. Bulges are ignored.
            double result = 0;
            for (int i = 0; i < npoints - 1; i++)
            {
                result += (xpoints[i + 1] + xpoints[i]) * (ypoints[i] * xpoints[i + 1] - ypoints[i + 1] * xpoints[i]);
            }
            result += (xpoints[0] + xpoints[npoints - 1]) * (ypoints[npoints - 1] * xpoints[0] - ypoints[0] * xpoints[npoints - 1]);

            return result / GetBounds().Width;
        }
        /// <summary>
        /// computes the objective function as per Stoyans work for moving the polygon down
        /// </summary>
        /// <returns></returns>
        public double DownwardsObjectiveFunction()
        {
            // The same sum with y weights, that is minus six times the area times the centroid y,
            // divided by the height. The unit square again gives −3.
            double result = 0;
            for (int i = 0; i < npoints - 1; i++)
            {
                result += (ypoints[i + 1] + ypoints[i]) * (ypoints[i] * xpoints[i + 1] - ypoints[i + 1] * xpoints[i]);
            }
            result += (ypoints[0] + ypoints[npoints - 1]) * (ypoints[npoints - 1] * xpoints[0] - ypoints[0] * xpoints[npoints - 1]);

            return result / GetBounds().Height;
        }

        DLine2D[] sides;
        /// <summary>
        /// returns the polygon side starting at the given point
        /// </summary>
        /// <param name="sideIndex">index of the polygon side</param>
        /// <returns></returns>
        public DLine2D GetSide(int sideIndex)
        {
            // The index wraps in either direction: -1 gives the last side, which closes back to
            // point 0. Unlike lines, side i starts at point i, and bulges are ignored.
            while (sideIndex < 0)
                sideIndex += xpoints.Length;
            while (sideIndex >= xpoints.Length)
                sideIndex -= xpoints.Length;
            if (sides != null)
            {
                if (sides[sideIndex] != null)
                    return sides[sideIndex];
            }
            else
            {
                sides = new DLine2D[xpoints.Length];
            }
            int i = sideIndex;
            DPoint2D p1 = new DPoint2D(xpoints[sideIndex], ypoints[sideIndex]);
            sideIndex++;
            if (sideIndex == xpoints.Length)
                sideIndex = 0;
            DPoint2D p2 = new DPoint2D(xpoints[sideIndex], ypoints[sideIndex]);
            return sides[i] = new DLine2D(p1, p2);

        }

        DPoint2D[] points;
        /// <summary>
        /// returns a copy of the polygon point
        /// </summary>
        /// <param name="pointIndex">index of the polygon point</param>
        /// <returns></returns>
        public DPoint2D GetPoint(int pointIndex)
        {
            while (pointIndex < 0)
                pointIndex += xpoints.Length;
            while (pointIndex >= xpoints.Length)
                pointIndex -= xpoints.Length;
            if (points != null)
            {
                if (points[pointIndex] != null)
                    return new DPoint2D(points[pointIndex]);
            }
            else
            {
                points = new DPoint2D[xpoints.Length];
            }
            return new DPoint2D(points[pointIndex] = new DPoint2D(xpoints[pointIndex], ypoints[pointIndex]));
        }

        public List<DPoint2D> GetPoints()
        {
            List<DPoint2D> result = new List<DPoint2D>();

            for (int i = 0; i < npoints; i++)
                result.Add(GetPoint(i));
            return result;
        }

        internal double MaxDeviationFromAxis(Vector2D direction)
        {
            // For every vertex, each edge whose height range spans that vertex's height is
            // interpolated to the same height, and the gap along direction is measured; the
            // largest gap is returned. With direction (1,0) and a unit square, vertex (0,0)
            // against edge (1,0)-(1,1) gives 1. Projections use direction as given, so the result
            // scales with its length.
            Vector2D vector90 = direction.Rotate90().Normalized();
            Vector2D[] v = new Vector2D[npoints];
            double[] height = new double[npoints];
            double[] projections = new double[npoints];
            for (int i = 0; i < npoints; i++)
            {
                v[i] = new Vector2D(this.xpoints[i], this.ypoints[i]);
                height[i] = v[i].Dot(vector90);
                projections[i] = v[i].Dot(direction);
            }
            double max = 0;
            for (int i = 0; i < npoints; i++)
            {
                int j = npoints - 1;
                for (int k = 0; k < npoints; k++)
                {

                    if ((height[i] >= height[k] && height[i] <= height[j]) || (height[i] <= height[k] && height[i] >= height[j]))
                    {
                        double diff = (height[i] - height[j]) / (height[k] - height[j]);
                        // A level edge at the vertex's height gives 0/0, which is taken as the
                        // edge midpoint. Clamping absorbs rounding past the edge ends.
                        if (double.IsNaN(diff))
                            diff = 0.5;
                        else if (diff < 0)
                            diff = 0;
                        else if (diff > 1)
                            diff = 1;
                        double nover = Math.Abs(projections[j] * (1 - diff) + projections[k] * diff - projections[i]);
                        if (nover > max)
                            max = nover;
                    }
                    j = k;
                }
            }
            return max;
        }

        #endregion

        /// <summary>
        /// A positive result means x ranks ahead of y. A smaller minimum side wins only if either
        /// box's minimum side exceeds preferredMinDim. After that, a smaller box area wins, then a
        /// smaller width plus height, and finally the larger OriginalID. With preferredMinDim 10, a
        /// 5×20 box against an 8×8 box skips the side rule and loses on area, 100 to 64; with 4 it
        /// wins on side, 5 against 8.
        /// </summary>
        sealed class ShapeOrderComparer : Comparer<PolygonShape>
        {
            double preferredMinDim;

            public ShapeOrderComparer(double preferredMinDim)
            {
                this.preferredMinDim = preferredMinDim;
            }

            public override int Compare(PolygonShape x, PolygonShape y)
            {
                CydeDor.Bounds bx = x.GetBounds(), by = y.GetBounds();
                double small1 = Math.Min(bx.Height, bx.Width), small2 = Math.Min(by.Height, by.Width);
                int result;
                if (small1 > preferredMinDim || small2 > preferredMinDim)
                {
                    result = small2.CompareTo(small1);
                    if (result != 0)
                        return result;
                }
                double area2 = by.Width * by.Height;
                result = area2.CompareTo(bx.Width * bx.Height);
                if (result != 0)
                    return result;
                result = (by.Width + by.Height).CompareTo(bx.Width + bx.Height);
                if (result != 0)
                    return result;
                return x.original.OriginalID.CompareTo(y.original.OriginalID);
            }
        }
    }
}
