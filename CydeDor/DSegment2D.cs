using System;
using System.Collections.Generic;
using System.Linq;
using RalbeTec;
using System.Reflection;
using CydeDor.Optimizations;
using ProtoBuf;

namespace CydeDor
{
    /// <summary>Abstract class, represents an arbitrary, 2D, directional curve.
    /// that might contain a vertical component</summary>
    /// 
    [Serializable()]
    [ProtoContract(UseProtoMembersOnly = true)]
    [ProtoInclude(10, typeof(DLine2D))]
    [ProtoInclude(11, typeof(DArc2D))]
    public abstract class DSegment2D
    {
        /// <summary>The start point of this curve</summary>
        [ProtoMember(1)]
        private DPoint2D _p1;
        /// <summary>The end point of this curve</summary>
        [ProtoMember(2)]
        private DPoint2D _p2;


        /// <summary>Gets the collision Bounds of this instance.</summary>
        /// <value>The bounds.</value>
        public abstract Bounds Bounds { get; }

        /// <summary>Translates the specified DX.</summary>
        /// <param name="dx">The DX.</param>
        /// <param name="dy">The dy.</param>
        /// <returns>DSegment2D.</returns>
        public abstract DSegment2D Translate(double dx, double dy);
        /// <summary>Tangents at P1.</summary>
        /// <returns>Vector2D.</returns>
        public abstract Vector2D Tangent1();
        /// <summary>Tangents at P2.</summary>
        /// <returns>Vector2D.</returns>
        public abstract Vector2D Tangent2();
        /// <summary>Makes a copy of this curve, of the same type.</summary>
        /// <returns>DSegment2D.</returns>
        public abstract DSegment2D Duplicate();

        /// <summary>Initializes a new instance of the <see cref="DSegment2D" /> class.</summary>
        protected DSegment2D()
        {
            // Both ends start as fresh points so that Move, which changes X and Y in place, never
            // meets null.
            _p1 = new DPoint2D();
            _p2 = new DPoint2D();
        }

        /// <summary>Rotates the specified angle about the original vertice.</summary>
        /// <param name="radians">The angle in radians.</param>
        public void Rotate(double radians)
        {
            // The rotation is about the origin, not about the segment; both ends use the same
            // angle so the segment keeps its length.
            double px1 = P1.X * Math.Cos(radians) - P1.Y * Math.Sin(radians);
            double py1 = P1.X * Math.Sin(radians) + P1.Y * Math.Cos(radians);
            double px2 = P2.X * Math.Cos(radians) - P2.Y * Math.Sin(radians);
            double py2 = P2.X * Math.Sin(radians) + P2.Y * Math.Cos(radians);

            // New point objects are assigned so that any caller still holding the old P1 or P2
            // keeps the unrotated coordinates.
            _p1 = new DPoint2D(px1, py1);
            _p2 = new DPoint2D(px2, py2);
        }

        /// <summary>Moves both points by the amounts given.</summary>
        /// <param name="dx">The X direction shift.</param>
        /// <param name="dy">The y direction shift.</param>
        /// <param name="dz">The z direction shift.</param>
        public void Move(double dx, double dy, double dz)
        {
            // Points are changed in place, so any outside reference to P1 or P2 sees the move too.
            P1.X += dx;
            P2.X += dx;

            P1.Y += dy;
            P2.Y += dy;

            // For 2D segments Z1 and Z2 ignore assignment, so dz only takes effect in types that
            // override them.
            this.Z1 += dz;
            this.Z2 += dz;
        }
        /// <summary>Moves all segments by the given amount.</summary>
        /// <param name="Segments">The segments in question.</param>
        /// <param name="dx">The direction in x.</param>
        /// <param name="dy">The direction in y.</param>
        /// <param name="dz">The dz.</param>
        public static void Move(ref IList<DSegment2D> Segments, double dx, double dy, double dz)
        {
            foreach (var segment in Segments)
            {
                segment.Move(dx, dy, dz);
            }
        }

        /// <summary>Similar to a bring to zero, will move segments away from negative values by minimum amount required.</summary>
        /// <param name="Segments">The segments to be moved back.</param>
        public static void MoveSegmentsToZero(ref IList<DSegment2D> Segments)
        {
            // Shifts by the negated minimum corner, so afterwards the bounds start at X = 0 and Y
            // = 0; bounds already positive are pulled back down to zero as well.
            CydeDor.Bounds bounds = CydeDor.Bounds.GetBounds(Segments);

            Move(ref Segments, -bounds.XMin, -bounds.YMin, 0);
        }

        /// <summary>Finds if the segments are connected within the given tolerance.</summary>
        /// <param name="segment">The segment to test against.</param>
        /// <param name="tolerance">The tolerance in distance units.</param>
        /// <returns><c>true</c> if the specified segment is connected; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the other segment to test against is null.</exception>
        public bool IsConnectedTo(DSegment2D segment, double tolerance)
        {
            #region ERROR CHECKING
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }
            #endregion
            // Squared distances are compared against the squared tolerance to avoid a square root
            // per test; a negative tolerance squares to a positive one.
            double toleranceSquared = tolerance * tolerance;
            double dx;
            double dy;

            // All four end pairings are tested, so segments count as connected whatever their
            // direction.
            dx = _p1.X - segment._p1.X;
            dy = _p1.Y - segment._p1.Y;
            if (dx * dx + dy * dy <= toleranceSquared)
            {
                return true;   // P1==P1
            }

            dx = _p1.X - segment._p2.X;
            dy = _p1.Y - segment._p2.Y;
            if (dx * dx + dy * dy <= toleranceSquared)
            {
                return true;   // P1==P2
            }

            dx = _p2.X - segment._p1.X;
            dy = _p2.Y - segment._p1.Y;
            if (dx * dx + dy * dy <= toleranceSquared)
            {
                return true;   // P2==P1
            }

            dx = _p2.X - segment._p2.X;
            dy = _p2.Y - segment._p2.Y;
            if (dx * dx + dy * dy <= toleranceSquared)
            {
                return true;   // P2==P2
            }

            return false;
        }
        /// <summary>Finds if the segments are connected within a default tolerance equal to <see cref="DPoint2D.FuzzyFactor"/>, a simple == call</summary>
        /// <param name="segment">The segment to test against.</param>
        /// <returns>Equality.</returns>
        public bool IsConnectedTo(DSegment2D segment)
        {
            if (segment == null)
            {
                throw new ArgumentNullException("segment");
            }

            // This overload uses the point == operator rather than an explicit distance.
            if ((_p1 == segment._p1) || (_p1 == segment._p2) ||
                (_p2 == segment._p1) || (_p2 == segment._p2))
            {
                return true;
            }

            return false;
        }

        /// <summary>Reverses the tracing of the curve, making P1=P2 and P2=P1.
        /// This method affects this curve.</summary>
        public virtual void Swap()
        {
            // Z values are swapped along with the points so that 3D segments keep each height at
            // its own end.
            DPoint2D temp = _p1;
            _p1 = _p2;
            _p2 = temp;

            double tempZ = Z1;
            Z1 = Z2;
            Z2 = tempZ;
        }

        /// <summary>Mirrors the specified x axis.</summary>
        public virtual void MirrorX()
        {
            _p1 = DPoint2D.MirrorX(_p1);
            _p2 = DPoint2D.MirrorX(_p2);
        }
        /// <summary>Mirrors the specified y axis.</summary>
        public virtual void MirrorY()
        {
            _p1 = DPoint2D.MirrorY(_p1);
            _p2 = DPoint2D.MirrorY(_p2);
        }
        /// <summary>Reverses the direction of the curves that make up this segment, reversing the list.
        /// This method does not duplicate the objects, it reverses the object paths.</summary>
        /// <param name="list">The list to reverse.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static void Swap(IList<DSegment2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // The list is copied first because it is cleared and refilled; each item is reversed
            // and inserted at the front, so the order reverses too and the path stays continuous.
            // The same objects are changed, not copies.
            List<DSegment2D> tempList = new List<DSegment2D>();
            tempList.AddRange(list);
            list.Clear();

            IEnumerator<DSegment2D> enumerator = tempList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Swap();
                list.Insert(0, enumerator.Current);
            }
            return;
        }

        /// <summary>Reverses the direction of the list.</summary>
        /// <param name="list">The list to reverse.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static void Swap(IList<DLine2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            // Same reversal as the DSegment2D overload, for a list of lines.
            List<DLine2D> tempList = new List<DLine2D>();
            tempList.AddRange(list);
            list.Clear();

            IEnumerator<DLine2D> enumerator = tempList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Swap();
                list.Insert(0, enumerator.Current);
            }
            return;
        }

        /// <summary>Scales the segment from a given location.</summary>
        /// <param name="referenceLocation">The reference location for the scale.</param>
        /// <param name="scale">The scale to multiply by.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when the given reference location is null.</exception>
        public virtual void ScaleFrom(DPoint3D referenceLocation, DPoint3D scale)
        {
            if (referenceLocation == null)
            {
                throw new ArgumentNullException("referenceLocation");
            }

            // Setting through P13D and P23D applies the Z scale as well and passes the new values
            // through the P1 and P2 setters, which copy them.
            this.P13D = P13D.ScaleFrom(referenceLocation, scale.X, scale.Y, scale.Z);
            this.P23D = P23D.ScaleFrom(referenceLocation, scale.X, scale.Y, scale.Z);
        }
        /// <summary>Scales a list from a given location.</summary>
        /// <param name="segments">The segments in question.</param>
        /// <param name="referenceLocation">The reference location for the scale.</param>
        /// <param name="scale">The scale to multiply by.</param>
        /// <returns>The scaled segments.</returns>
        public static IList<DSegment2D> ScaleFrom(IList<DSegment2D> segments, DPoint3D referenceLocation, DPoint3D scale)
        {
            IList<DSegment2D> newSegments = new List<DSegment2D>();

            // Works on duplicates so the caller's segments are left unchanged; any segment with no
            // copy constructor duplicates to null and would throw below.
            foreach (var segment in Duplicate(segments))
            {
                if (segment is DArc2D)
                {
                    // An arc cannot stay an arc under unequal X and Y scale, so it is broken into
                    // lines first and each line is scaled. The magnitudes are compared, so
                    // mirrored scales such as (2, -2) still keep the arc.
                    if (Math.Abs(Math.Abs(scale.X) - Math.Abs(scale.Y)) > 0.00001)
                    {
                        // tempSegs is filled but not read again.
                        var tempSegs = new List<DSegment2D>();
                        foreach (var tempSeg in Methods.ToLines((DArc2D)segment, 0.01, 0.01))
                        {
                            tempSeg.ScaleFrom(referenceLocation, scale);
                            tempSegs.Add(tempSeg);
                            newSegments.Add(tempSeg);
                        }
                        continue;
                    }
                }

                segment.ScaleFrom(referenceLocation, scale);

                newSegments.Add(segment);
            }
            return newSegments;
        }
        /// <summary>Mirrors the specified list about the z axis with regards to each segment.</summary>
        /// <param name="list">The list to mirror.</param>
        /// <exception cref="System.ArgumentNullException">The given list cannot be null.</exception>
        public static void MirrorY(IList<DSegment2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            foreach (var item in list)
            {
                item.MirrorY();
            }
        }
        
        /// <summary>Gets or sets the start point of this curve..</summary>
        /// <value>P1.</value>
        /// <value>The p1.</value>
        public virtual DPoint2D P1
        {
            get { return _p1; }
            // The setter stores a copy, so later changes to the caller's point do not move this
            // segment.
            set { _p1 = new DPoint2D(value); }
        }

        /// <summary>Gets or sets the end point of this curve..</summary>
        /// <value>P2.</value>
        /// <value>The p2.</value>
        public virtual DPoint2D P2
        {
            get { return _p2; }
            set { _p2 = new DPoint2D(value); }
        }
        /// <summary>Gets the midpoint of this curve..</summary>
        /// <value>The midpoint.</value>
        public virtual DPoint2D Midpoint
        {
            get
            {
                // The / operator on two points is used as the midpoint here; subclasses may
                // override this property.
                return _p1 / _p2;
            }
        }

        /// <summary>Find if the polygon is wound counter-clockwise.</summary>
        /// <param name="list">The list.</param>
        /// <returns><c>true</c> if the specified list is counter clockwise; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static bool IsCounterClockwise(IList<DSegment2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            return !IsClockwise(list);
        }
        /// <summary>Find if the polygon is wound clockwise.</summary>
        /// <param name="list">The list.</param>
        /// <returns><c>true</c> if the specified list is clockwise; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static bool IsClockwise(IList<DSegment2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            // Fewer than two segments cannot enclose area, so this returns false and
            // IsCounterClockwise then returns true for such lists.
            if (list.Count < 2)
            {
                return false;
            }

            // A zero area counts as clockwise, so a degenerate or single point path is never
            // reported as counter-clockwise.
            return Area(list) >= 0;    // 0 = Single Point
        }
        /// <summary>Find if the polygon is wound counter-clockwise.</summary>
        /// <param name="list">The list.</param>
        /// <returns><c>true</c> if the specified list is counter clockwise; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static bool IsCounterClockwise(IList<Vector2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            return !IsClockwise(list);
        }
        /// <summary>Find if the polygon is wound clockwise.</summary>
        /// <param name="list">The list.</param>
        /// <returns><c>true</c> if the specified list is clockwise; otherwise, <c>false</c>.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static bool IsClockwise(IList<Vector2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (list.Count < 2)
            {
                return false;
            }

            return Area(list) >= 0;    // 0 = Single Point
        }

        /// <summary>Gets the area underneath the given set of segments.</summary>
        /// <param name="list">The list.</param>
        /// <returns>The area.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static double Area(IList<DSegment2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            double sum = 0;
            // Shoelace formula seeded with the last segment's end point, so the first term closes
            // the loop from the final vertex back to the first. An empty list throws here on index
            // -1.
            double x0 = list[list.Count - 1]._p2.X;
            double y0 = list[list.Count - 1]._p2.Y;

            // Area of arc...   let x1-x0 = dx, y1-y0 = dy, d = sqrt(dx^2 + dy^2), theta = 4*atan(bulge)
            // Area = d^2 * (sin(theta) - theta)/[2*(1-cos(theta))]    IFF theta != 0
            //      = (d^2 / 2) * [theta / (-3)]  << Taylor's Series of above expression when near flat.

            for (int i = 0; i < list.Count; i++)
            {
                double jx = list[i]._p2.X;
                double jy = list[i]._p2.Y;
                sum += (jx * y0 - jy * x0);

                // An arc adds the signed area between its chord and its curve on top of the
                // chord's shoelace term. Bulge 1 gives theta = pi, a half circle; for a chord of
                // length 2 the added term is (4 / 2) * (0 - pi) / 2 = -pi, halved below to -pi/2,
                // the half disc area with the sign of the bulge.
                if (list[i] is DArc2D arc)
                {
                    double bulge = arc.Bulge;
                    double dx = jx - x0;
                    double dy = jy - y0;
                    double theta_2 = dx * dx + dy * dy;
                    double theta = 4 * Math.Atan(bulge);
                    // Near zero bulge the exact arc term divides by (1 - cos theta), which goes to
                    // zero, so the Taylor form theta / -3 is used below 1E-5 radians to avoid
                    // cancellation and division by almost zero.
                    sum += (theta_2 / 2) * ((Math.Abs(theta) < 1E-5) ? theta / -3 : (Math.Sin(theta) - theta) / (1 - Math.Cos(theta)));
                }

                x0 = jx;
                y0 = jy;
            }

            // Positive results mean clockwise in this convention; IsClockwise relies on that sign.
            return sum / 2; // Values more than 0 are CLOCKWISE
        }
        /// <summary>Gets the area underneath the given set of vectors.</summary>
        /// <param name="list">The list.</param>
        /// <returns>The area.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given list is null.</exception>
        public static double Area(IList<Vector2D> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            double sum = 0;
            // Same closing start as the segment overload, with vectors taken as vertices; an empty
            // list throws on index -1.
            double x0 = list[list.Count - 1].X;
            double y0 = list[list.Count - 1].Y;

            for (int i = 0; i < list.Count; i++)
            {
                double jx = list[i].X;
                double jy = list[i].Y;
                sum += (jx * y0 - jy * x0);

                x0 = jx;
                y0 = jy;
            }

            return sum / 2; // Values more than 0 are CLOCKWISE
        }

        /// <summary>Z1 end value, the actual Z value.  For 2D segments, this returns 0.  Override in 3D.</summary>
        /// <value>Z1.</value>
        /// <value>The z1.</value>
        public virtual double Z1
        {
            // Always 0 and assignment is ignored in this base class; 3D types override both.
            get { return 0; }
            set { }
        }
        /// <summary>Z2 end value, the actual Z value.  For 2D segments, this returns 0.  Override in 3D.</summary>
        /// <value>Z2.</value>
        /// <value>The z2.</value>
        public virtual double Z2
        {
            get { return 0; }
            set { }
        }
        /// <summary>Gets or sets the end point together with its Z value.</summary>
        /// <value>P2 wtih z value.</value>
        /// <value>The P23D.</value>
        /// <exception cref="System.ArgumentNullException">Thrown when the given value is null.</exception>
        public virtual DPoint3D P23D
        {
            // Returns a new point each time, so changing the result does not move the segment.
            get { return new DPoint3D(P2.X, P2.Y, Z2); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                P2 = new DPoint2D(value.X, value.Y);
                Z2 = value.Z;
            }
        }

        /// <summary>Gets or sets the p13 d.</summary>
        /// <value>The p13 d.</value>
        /// <exception cref="System.ArgumentNullException">Value cannot be null.</exception>
        public virtual DPoint3D P13D
        {
            get { return new DPoint3D(P1.X, P1.Y, Z1); }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                P1 = new DPoint2D(value.X, value.Y);
                Z1 = value.Z;
            }
        }

        /// <summary>Duplicates the type of the specified curve.</summary>
        /// <param name="other">The other curve.</param>
        /// <returns>New instance of the given.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given curve is null.</exception>
        public static DSegment2D Duplicate(DSegment2D other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Looks for a public copy constructor that takes the segment's own runtime type, so
            // each subclass must declare one to be duplicated; otherwise null is returned, not
            // thrown.
            Type[] parameters = new Type[] { other.GetType() };
            ConstructorInfo constructorInfo = other.GetType().GetConstructor(parameters);
            if (constructorInfo != null)
            {
                return (DSegment2D)constructorInfo.Invoke(new object[] { other });
            }
            else
            {
                return null;
            }
        }
        /// <summary>Duplicates the specified list of segments that represent a continually connected path.</summary>
        /// <param name="path">The path.</param>
        /// <returns>The new list.</returns>
        public static IList<DSegment2D> Duplicate(IEnumerable<DSegment2D> path)
        {
            List<DSegment2D> newCurves = new List<DSegment2D>();
            foreach (var segment in path)
            {
                // Null entries from Duplicate are kept in the list, so the result always has the
                // same count as the input.
                newCurves.Add(Duplicate(segment));
            }
            return newCurves;
        }

        /// <summary>Returns a duplicated curve without 3D attributes in typess.</summary>
        /// <param name="other">The other curve.</param>
        /// <returns>The new, duplicated, but 2D exclusive segment.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when the given curve is null.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if the given curve is neither an arc nor line (two options).</exception>
        public static DSegment2D Duplicate2D(DSegment2D other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Always builds a 2D line or arc, dropping Z even when the input is a 3D subclass.
            if (other is DLine2D item)
            {
                return new DLine2D(item);
            }
            else if (other is DArc2D arcItem)
            {
                return new DArc2D(arcItem);
            }
            else
            {
                throw new InvalidOperationException("Cannot resolve curve to arc or line.");
            }
            
        }
        /// <summary>Duplicates the specified path each to be exclusively 2D.</summary>
        /// <param name="path">The path.</param>
        /// <returns>New list, containing type of <see cref="DSegment2D"/>.</returns>
        public static IList<DSegment2D> Duplicate2D(IEnumerable<DSegment2D> path)
        {
            List<DSegment2D> newCurves = new List<DSegment2D>();
            foreach (var segment in path)
            {
                newCurves.Add(Duplicate2D(segment));
            }
            return newCurves;
        }
        /// <summary>Tests if the specified curves are equal, based on a 2D reference, and swaps if needed.</summary>
        /// <param name="segment1">1st curve.</param>
        /// <param name="segment2">2nd curve.</param>
        /// <returns>Equality.</returns>
        /// <exception cref="System.ArgumentException">Test must be a line or arc key - 1 - </exception>
        /// <exception cref="System.ArgumentException">Test must be a line or arc key - 2 - </exception>
        public static bool TwoDEquals(DSegment2D segment1, DSegment2D segment2)
        {
            // The same instance, or two nulls, counts as equal before any type check.
            if (object.ReferenceEquals(segment1, segment2))
            {
                return true;
            }
            DArc2D a1 = segment1 as DArc2D;
            DArc2D a2 = segment2 as DArc2D;
            // An arc never equals a line, even if their ends match.
            if ((a1 == null) != (a2 == null))
            {
                return false;
            }
            if (a1 != null)
            {
                // Bulge is compared exactly, with no tolerance; points use the point == operator.
                return (a1.Bulge == a2.Bulge) && (a1.P1 == a2.P1) && (a2.P2 == a1.P2);
            }
            else
            {
                if ((segment1 as DLine2D) == null)
                {
                    // The second argument is the parameter name, so "1" or "2" says which segment
                    // failed.
                    throw new ArgumentException("Test must be a line or arc key ", "1");
                }
                if ((segment2 as DLine2D) == null)
                {
                    throw new ArgumentException("Test must be a line or arc key ", "2");
                }
                // Direction matters here: a line and its reversed copy are not equal.
                return (segment1.P1 == segment2.P1 && segment2.P2 == segment1.P2);
            }
        }

        /// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>Rounds the specified path's corners.</summary>
        /// <param name="path">The path.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="isClosedPath">if set to <c>true</c> [is closed path].</param>
        /// <returns>The new curve set that is rounded.</returns>
        public static IList<DSegment2D> RoundCorners(IList<DSegment2D> path, double tolerance, bool isClosedPath)
        {
            List<DSegment2D> noShortLines = new List<DSegment2D>();
            foreach (var x in path)
            {
                // Segments whose 3D ends coincide are dropped as zero length before any fitting.
                if (x.P13D != x.P23D)
                {
                    noShortLines.Add(x);
                }
            }

            // With one segment or none left there is nothing to merge, so a copy of the original
            // path is returned, including any zero length segments.
            if (noShortLines.Count <= 1)
            {
                return new List<DSegment2D>(path);
            }

            #region PERFECT CIRCLE TEST
            if (isClosedPath)
            {
                // A closed path of exactly three arcs whose start points and midpoints all lie
                // within tolerance of one circle is kept as it is. The centre is only the mean of
                // the three start points, which is the true centre when they are evenly spaced.
                if ((path.Count == 3) && ((path[0] as DArc2D) is DArc2D) &&
                    ((path[1] as DArc2D) is DArc2D) && ((path[2] as DArc2D) is DArc2D))
                {
                    Vector2D center = new Vector2D((path[0].P1.X + path[1].P1.X + path[2].P1.X) / 3, (path[0].P1.Y + path[1].P1.Y + path[2].P1.Y) / 3);
                    double radius = (path[0].P1.ToVector2D() - center).Length;
                    if (Math.Abs((path[1].P1.ToVector2D() - center).Length - radius) < tolerance)
                    {
                        if (Math.Abs((path[2].P1.ToVector2D() - center).Length - radius) < tolerance)
                        {
                            if (Math.Abs((path[0].Midpoint.ToVector2D() - center).Length - radius) < tolerance)
                            {
                                if (Math.Abs((path[1].Midpoint.ToVector2D() - center).Length - radius) < tolerance)
                                {
                                    if (Math.Abs((path[2].Midpoint.ToVector2D() - center).Length - radius) < tolerance)
                                    {
                                        return new List<DSegment2D>(path);
                                    }
                                }
                            }
                        }
                    }
                }

                // Circle fitting uses every start point plus each arc's midpoint, so arcs add a
                // point on their curve beyond their ends.
                List<Vector2D> points = new List<Vector2D>();
                foreach (var item in noShortLines)
                {
                    points.Add(item.P1.ToVector2D());
                    if (item is DArc2D arc)
                    {
                        points.Add(arc.Midpoint.ToVector2D());
                    }
                }
                DCircle2D circ = Enclosures.CircleApproximation(points, tolerance);
                if (circ != null)
                {
                    bool circleFits = true;
                    foreach (var item in noShortLines)
                    {
                        // Each segment's start and midpoint must lie within tolerance of the
                        // fitted circle, otherwise the circle is rejected and partial fitting runs
                        // instead.
                        if ((Math.Abs((item.P1.ToVector2D() - circ.Centre.ToVector2D()).Length - circ.Radius) <= tolerance) &&
                            (Math.Abs((item.Midpoint.ToVector2D() - circ.Centre.ToVector2D()).Length - circ.Radius) <= tolerance))
                        {
                            continue;
                        }
                        else
                        {
                            circleFits = false;
                            break;
                        }
                    }
                    if (circleFits)
                    {
                        noShortLines.Clear();
                        // The full circle is rebuilt as three arcs of 120 degrees each, so no
                        // single arc has to represent a closed loop.
                        noShortLines.Add(new DArc2D(circ.Centre, circ.Radius, 0, Math.PI * 2 / 3, true));
                        noShortLines.Add(new DArc2D(circ.Centre, circ.Radius, Math.PI * 2 / 3, -(Math.PI * 2 / 3), true));
                        noShortLines.Add(new DArc2D(circ.Centre, circ.Radius, -(Math.PI * 2 / 3), 0, true));
                        return noShortLines;
                    }
                }
            }
            #endregion

            // Open paths, and closed paths that are not one circle, are merged run by run. This
            // list is consumed by the call.
            return PartialCircleAttempt(noShortLines, tolerance, isClosedPath);
        }
        /// <summary>Replaces runs of the given curves with single arcs or lines where they fit within the tolerance.</summary>
        /// <param name="noShortLines">The curve data.</param>
        /// <param name="tolerance">The tolernace.</param>
        /// <param name="isClosedPath">Is the path closed.</param>
        /// <returns>Enw data as option i.e. circle or multiple arcs.</returns>
        private static List<DSegment2D> PartialCircleAttempt(List<DSegment2D> noShortLines, double tolerance, bool isClosedPath)
        {
            // noShortLines is consumed from the front: each pass removes the run it turned into
            // one output segment until none remain.
            List<DSegment2D> returnValue = new List<DSegment2D>();

            int numItemsToFitIn = 0;
            double maxRadius_ValidSeg;
            // numItemsToFitIn is the index of the last segment in the first run that fits, so the
            // run holds numItemsToFitIn + 1 segments.
            GetMaxRadiusValidSeg(noShortLines, tolerance, isClosedPath, out numItemsToFitIn, out maxRadius_ValidSeg);

            List<DSegment2D> curSegs = noShortLines.GetRange(0, numItemsToFitIn + 1);
            int existRadii = 0;
            if (isClosedPath)
            {
                // On a closed path, trailing segments that also fit with the first run are moved
                // ahead of it, so a run crossing the path's start and end becomes one segment.
                // They are taken off the tail before the head is removed so the indexes from
                // GetExistRadii stay valid.
                existRadii = GetExistRadii(noShortLines, tolerance, numItemsToFitIn, ref maxRadius_ValidSeg, curSegs);

                curSegs.InsertRange(0, noShortLines.GetRange(existRadii, noShortLines.Count - existRadii));
                noShortLines.RemoveRange(existRadii, noShortLines.Count - existRadii);
            }
            noShortLines.RemoveRange(0, numItemsToFitIn + 1);

            if (curSegs.Count == 1)
            {
                returnValue.Add(curSegs[0]);
            }
            else if (maxRadius_ValidSeg == 0)
            {
                // A nonzero Z1 on the first segment makes the replacement 3D; CurveFits already
                // required the same Z throughout the run.
                if (curSegs[0].Z1 != 0)
                {
                    returnValue.Add(new DLine3D(curSegs[0].P13D, curSegs[curSegs.Count - 1].P23D));
                }
                else
                {
                    returnValue.Add(new DLine2D(curSegs[0].P1, curSegs[curSegs.Count - 1].P2));
                }
            }
            else
            {
                if (curSegs[0].Z1 != 0)
                {
                    returnValue.Add(new DArc3D(curSegs[0].P1, curSegs[curSegs.Count - 1].P2, maxRadius_ValidSeg, curSegs[0].Z1));
                }
                else
                {
                    returnValue.Add(new DArc2D(curSegs[0].P1, curSegs[curSegs.Count - 1].P2, maxRadius_ValidSeg));
                }
            }

            while (noShortLines.Count > 0)
            {
                int numItems = 0;
                double maxRadiusValidCurve;
                // Later runs are fitted as open, since only the first run can wrap around the
                // closed path.
                GetMaxRadiusValidSeg(noShortLines, tolerance, false, out numItems, out maxRadiusValidCurve);

                // Zero means no longer run fits, so the next segment passes through unchanged and
                // one item is removed below.
                if (numItems == 0)
                {
                    returnValue.Add(noShortLines[0]);
                }
                else if (maxRadiusValidCurve == 0)
                {
                    if (noShortLines[0].Z1 != 0)
                    {
                        returnValue.Add(new DLine3D(noShortLines[0].P13D, noShortLines[numItems].P23D));
                    }
                    else
                    {
                        returnValue.Add(new DLine2D(noShortLines[0].P1, noShortLines[numItems].P2));
                    }
                }
                else
                {
                    if (noShortLines[0].Z1 != 0)
                    {
                        returnValue.Add(new DArc3D(noShortLines[0].P1, noShortLines[numItems].P2, maxRadiusValidCurve, noShortLines[0].Z1));
                    }
                    else
                    {
                        returnValue.Add(new DArc2D(noShortLines[0].P1, noShortLines[numItems].P2, maxRadiusValidCurve));
                    }
                }

                // Removes the run just replaced, numItems + 1 segments, so the loop always makes
                // progress.
                noShortLines.RemoveRange(0, numItems + 1);
            }

            return returnValue;
        }

        /// <summary>Gets the existing radii.</summary>
        /// <param name="noShortLines">All curves.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="numItemsToFitIn">Amount of items to fit in.</param>
        /// <param name="maxRadius_ValidSeg">Max radius</param>
        /// <param name="curSegs">Current list.</param>
        /// <returns>Index.</returns>
        private static int GetExistRadii(List<DSegment2D> noShortLines, double tolerance, int numItemsToFitIn, ref double maxRadius_ValidSeg, List<DSegment2D> curSegs)
        {
            // Starts at Count, meaning no trailing segments are joined. It walks back from the end
            // and stops at the first tail that no longer fits, so only a continuous tail is
            // joined; the loop never reaches the run itself.
            int existRadii = noShortLines.Count;
            for (int i = noShortLines.Count - 1; i > numItemsToFitIn; i--)
            {
                double maxRadiusValidCurve1;

                List<DSegment2D> tempSegs = noShortLines.GetRange(i, noShortLines.Count - i);
                tempSegs.AddRange(curSegs);

                if (!CurveFits(tempSegs, tolerance, out maxRadiusValidCurve1))
                {
                    break;
                }

                existRadii = i;
                // The radius follows the widest tail that fitted, replacing the radius of the
                // first run alone.
                maxRadius_ValidSeg = maxRadiusValidCurve1;
            }

            return existRadii;
        }

        /// <summary>Gets the maximum radius valid seg.</summary>
        /// <param name="noShortLines">All lines.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="isClosedPath">if set to <c>true</c> [is closed path].</param>
        /// <param name="numItems">The number items.</param>
        /// <param name="maxRadius_ValidSeg">The maximum radius valid seg.</param>
        private static void GetMaxRadiusValidSeg(List<DSegment2D> noShortLines, double tolerance, bool isClosedPath, out int numItems, out double maxRadius_ValidSeg)
        {
            numItems = 0;
            maxRadius_ValidSeg = 0;
            // LoiSeg is the last index known to fit and HiSeg the last index not yet ruled out.
            int LoiSeg = 0;
            int HiSeg = noShortLines.Count - 1;
            int i;
            // Tries 2, 4, 8 ... segments from the front until a length fails; a failure at i
            // segments means at most i - 1 fit, so HiSeg becomes index i - 2. If every doubling
            // fits, HiSeg stays at the last index.
            for (i = 2; i < noShortLines.Count; i *= 2)
            {
                double maxRadiusValidCurve_;
                List<DSegment2D> temp = noShortLines.GetRange(0, i);
                if (CurveFits(temp, tolerance, out maxRadiusValidCurve_))
                {
                    LoiSeg = i - 1;
                    maxRadius_ValidSeg = maxRadiusValidCurve_;
                    continue;
                }
                else
                {
                    HiSeg = i - 2;
                    break;
                }
            }
            while (LoiSeg != HiSeg)
            {
                // Binary search between LoiSeg and HiSeg. With LoiSeg 1 and HiSeg 5 it tests (1 +
                // 5 + 1) / 2 + 1 = 4 segments, so indexes up to 3. The + 1 rounds up, so each test
                // moves one bound and the loop ends.
                int testSeg1 = (LoiSeg + HiSeg + 1) / 2 + 1;

                double maxRadiusValidCurve_;
                List<DSegment2D> temp1 = noShortLines.GetRange(0, testSeg1);
                if (CurveFits(temp1, tolerance, out maxRadiusValidCurve_))
                {
                    LoiSeg = testSeg1 - 1;
                    maxRadius_ValidSeg = maxRadiusValidCurve_;
                }
                else
                {
                    HiSeg = testSeg1 - 2;
                }
            }
            // Index of the last segment in the longest fitting run from the front; 0 means only
            // the first one.
            numItems = LoiSeg;
        }

        /// <summary>Do ALL pairs of the given curves fit in the given tolerance.</summary>
        /// <param name="curves">The curves.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="maxRadius">The maximum radius.</param>
        /// <returns><c>true</c> if the specified curve fits; otherwise, <c>false</c>.</returns>
        private static bool CurveFits(IList<DSegment2D> curves, double tolerance, out double maxRadius)
        {
            maxRadius = 0;
            // A single segment or none always fits, and radius 0 means the segment is kept as it
            // is.
            if (curves.Count <= 1)
            {
                return true;
            }
            
            // All Z values must be the same.
            // End points must connect within the tolerance.
            double bulge = curves[0].Z1;
            // Each Z2 is compared with the first Z1, so a run with any change in height is never
            // merged.
            for (int i = 0; i < curves.Count; i++)
            {
                if (curves[i].Z2 != bulge)
                {
                    return false;
                }
            }
            for (int i = 0; i < curves.Count - 1; i++)
            {
                if (!curves[i].P23D.IsWithinDistance(curves[i + 1].P13D, tolerance))
                {
                    return false;
                }
            }

            // First the run is tested against the straight chord from first start to last end. If
            // every end point, and each arc's furthest bulge on either side, stays within
            // tolerance, and no segment runs backwards, then a line fits and radius 0 is returned.
            DLine2D diameter = new DLine2D(curves[0].P1, curves[curves.Count - 1].P2);

            Vector2D direction = diameter.Displacement.Normalized();
            Vector2D normalLeft = direction.Rotate90();
            Vector2D normalRight = direction.RotateNeg90();

            #region TEST FITS
            bool inSphere = true;
            foreach (var item in curves)
            {
                if (Methods.MinDistance2D(diameter, item.P1) > tolerance)
                {
                    inSphere = false;
                    break; // that end point is not in tolerance
                }
                if (Methods.MinDistance2D(diameter, item.P2) > tolerance)
                {
                    inSphere = false;
                    break; // that end point is not in tolerance
                }
                // A segment whose end lies behind its start along the chord by more than tolerance
                // doubles back, so it cannot be replaced by the line.
                if (item.P2.ToVector2D().Dot(direction) + tolerance < item.P1.ToVector2D().Dot(direction))
                {
                    inSphere = false;
                    break; // START IS TOO FAR AHEAD
                }

                if (item is DArc2D arc)
                {
                    if (arc.Bulge != 0)
                    {
                        if (arc.IsWithinAngle(normalLeft.Direction))
                        {
                            if (Methods.MinDistance2D(diameter, new DPoint2D(arc.Centre.ToVector2D().Plus(normalLeft.Times(arc.Radius)))) > tolerance)
                            {
                                inSphere = false;
                                break; // that end point is not in tolerance
                            }
                        }
                        if (arc.IsWithinAngle(normalRight.Direction))
                        {
                            if (Methods.MinDistance2D(diameter, new DPoint2D(arc.Centre.ToVector2D().Plus(normalRight.Times(arc.Radius)))) > tolerance)
                            {
                                inSphere = false;
                                break; // that end point is not in tolerance
                            }
                        }
                    }
                }
            }
            if (inSphere)
            {
                return true;
            }
            #endregion

            #region MAIN CALCULATION AREA
            IList<CyclicRange> ranges = new List<CyclicRange>();
            // Starts from all radii, then each point that must stay on the arc narrows the allowed
            // set.
            ranges.Add(new CyclicRange(double.NegativeInfinity, double.PositiveInfinity));

            DPoint2D start = curves[0].P1;
            DPoint2D end = curves[curves.Count - 1].P2;

            DArc2D initialStartArc = curves[0] as DArc2D;
            if (initialStartArc != null)
            {
                // The first segment's start is the arc's own start, so only its midpoint
                // constrains; later segments add their start point and, for arcs, their midpoint.
                ranges = CircleRange(start, end, initialStartArc.Midpoint, tolerance).Intersect(ranges);
            }
            for (int i = 1; i < curves.Count; i++)
            {
                ranges = CircleRange(start, end, curves[i].P1, tolerance).Intersect(ranges);

                DArc2D arc = curves[i] as DArc2D;
                if (arc != null)
                {
                    ranges = CircleRange(start, end, arc.Midpoint, tolerance).Intersect(ranges);
                }
            }
            while ((ranges.Count > 0))
            {
                for (int i = ranges.Count - 1; i >= 0; i--)
                {
                    if (!ranges[i].IsEmpty)
                    {
                        if (ranges[i].Minimum != ranges[i].Maximum)
                        {
                            continue;
                        }
                        if (!double.IsInfinity(ranges[i].Minimum))
                        {
                            continue;
                        }
                    }

                    // Empty ranges are removed, as are ranges that shrink to one finite value; a
                    // single value at infinity is kept.
                    ranges.RemoveAt(i);
                }
                if (ranges.Count == 0)
                {
                    break;
                }

                // The widest range is tried, so its middle radius leaves the most room on both
                // sides.
                CyclicRange bestRange = ranges[0];
                for (int i = 1; i < ranges.Count; i++)
                {
                    if ((ranges[i].Maximum - ranges[i].Minimum) > (bestRange.Maximum - bestRange.Minimum))
                    {
                        bestRange = ranges[i];
                    }
                }
                // A range that wraps through infinity takes the end with the smaller magnitude,
                // since its middle would not lie inside it.
                if (bestRange.CrossesInfinity)
                {
                    if (Math.Abs(bestRange.Minimum) < Math.Abs(bestRange.Maximum))
                    {
                        maxRadius = bestRange.Minimum;
                    }
                    else
                    {
                        maxRadius = bestRange.Maximum;
                    }
                }
                else
                {
                    maxRadius = (bestRange.Maximum + bestRange.Minimum) / 2;
                    // Midpoint of negative and positive infinity is NaN, which is taken as radius
                    // 0.
                    if (double.IsNaN(maxRadius))
                    {
                        maxRadius = 0;
                    }
                    if (double.IsInfinity(maxRadius))
                    {
                        if (Math.Abs(bestRange.Minimum) < Math.Abs(bestRange.Maximum))
                        {
                            maxRadius = bestRange.Minimum;
                        }
                        else
                        {
                            maxRadius = bestRange.Maximum;
                        }
                    }
                }

                DArc2D arcc = new DArc2D(curves[0].P1, curves[curves.Count - 1].P2, maxRadius);
                Vector2D arcCenter = arcc.Centre.ToVector2D();
                double arcR = arcc.Radius;

                bool rangesNarrowed = false;

                #region BestRange Validation
                // The candidate arc is checked against every segment. An end off the arc, or a
                // segment that runs backwards along it, rejects the whole run. Any other point
                // found beyond tolerance narrows the ranges and the loop tries again.
                foreach (var item in curves)
                {
                    if (Methods.MinDistance2D(arcc, item.P1) > tolerance)
                    {
                        return false;
                    }
                    if (Methods.MinDistance2D(arcc, item.P2) > tolerance)
                    {
                        return false;
                    }

                    double offset;
                    double p1dist;
                    double p2dist;
                    Methods.FindNearestPoint2D(arcc, item.P1, out offset, out p1dist);
                    Methods.FindNearestPoint2D(arcc, item.P2, out offset, out p2dist);
                    if (p2dist + tolerance < p1dist)
                    {
                        return false;
                    }

                    if (item is DArc2D darcItem && darcItem.Bulge != 0)
                    {
                        Vector2D cent1 = darcItem.Centre.ToVector2D();
                        double rad1 = darcItem.Radius;
                        Vector2D cent2Cent1 = cent1 - arcCenter;
                        // An arc sharing the candidate's centre is concentric, so it has no point
                        // further out along the centre line to test.
                        if (cent2Cent1.Length == 0)
                        {
                            continue;
                        }
                        cent2Cent1 = cent2Cent1.Normalized();

                        // Checks the points of the item arc nearest to and furthest from the
                        // candidate's centre, where the two arcs are furthest apart, when they lie
                        // inside the item's sweep.
                        if (darcItem.IsWithinAngle(cent2Cent1.Direction))
                        {
                            DPoint2D radPoint = new DPoint2D(cent1.Plus(cent2Cent1.Times(rad1)));
                            if (Methods.MinDistance2D(arcc, radPoint) > tolerance)
                            {
                                ranges = CircleRange(start, end, radPoint, tolerance).Intersect(ranges);
                                rangesNarrowed = true;
                                break;
                            }
                        }
                    
                        cent2Cent1 = cent2Cent1.Negate();
                        if (darcItem.IsWithinAngle(cent2Cent1.Direction))
                        {
                            DPoint2D radPoint = new DPoint2D(cent1.Plus(cent2Cent1.Times(rad1)));
                            if (Methods.MinDistance2D(arcc, radPoint) > tolerance)
                            {
                                ranges = CircleRange(start, end, radPoint, tolerance).Intersect(ranges);
                                rangesNarrowed = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // For a line, the candidate arc is split at the points where it crosses
                        // lines parallel to the item, and each piece is searched for the point
                        // furthest across from the item.
                        direction = (item.P2.ToVector2D() - item.P1.ToVector2D()).Normalized();
                        normalLeft = direction.Rotate90();

                        var coords = arcc.FindCrossCoordinatesFromAPointOnAnArbitraryAxis(item.P2.ToVector2D().Dot(normalLeft), normalLeft, tolerance);
                        List<double> distances = new List<double>();
                        foreach (var coord in coords)
                        {
                            double distance;
                            Methods.FindNearestPoint2D(arcc, new DPoint2D(coord), out offset, out distance);
                            distances.Add(distance);
                        }
                        var sorter = coords.ToArray();
                        // Coordinates are sorted by their offset along the arc so the arc can be
                        // split in order.
                        Array.Sort(distances.ToArray(), sorter);
                        coords.Clear();
                        coords.AddRange(sorter);
                        distances.Sort();


                        List<DArc2D> arcs = new List<DArc2D>();
                        var sweeper = arcc;
                        distances.Reverse();
                        while (distances.Count > 0)
                        {
                            var pCoord = distances[0];
                            distances.RemoveAt(0);
                            var remaining = (Methods.GetRemainderAfter2D(sweeper, pCoord) as DArc2D);
                            if (remaining != null)
                            {
                                arcs.Insert(0, remaining);
                            }
                            sweeper = (Methods.GetUntil2D(sweeper, pCoord) as DArc2D);
                            if (sweeper == null)
                            {
                                break;
                            }
                        }
                        if (sweeper != null)
                        {
                            arcs.Insert(0, sweeper);
                        }

                        double bestWidth = double.PositiveInfinity;
                        DPoint2D bestPoint = null;

                        foreach (var subArc in arcs)
                        {
                            double arcBestWidth = double.NegativeInfinity;
                            DPoint2D arcBestPoint = null;
                            foreach (var newValidArc in Methods.GetMaxCrossSectionWidthCandidates(item, subArc, normalLeft, tolerance))
                            {
                                DPoint2D temp = new DPoint2D(newValidArc.Key);
                                if (Methods.MinDistance2D(arcc, temp) < tolerance)
                                {
                                    continue;
                                }

                                double width = (newValidArc.Key - newValidArc.Value).Length;
                                if (width > arcBestWidth)
                                {
                                    arcBestWidth = width;
                                    arcBestPoint = new DPoint2D(newValidArc.Key);
                                }
                            }
                            if ((arcBestPoint != null) && (arcBestWidth < bestWidth))
                            {
                                bestWidth = arcBestWidth;
                                bestPoint = arcBestPoint;
                            }
                        }
                        // Only a gap wider than tolerance narrows the ranges; smaller gaps count
                        // as a fit.
                        if ((bestPoint != null) && (bestWidth > tolerance))
                        {
                            ranges = CircleRange(start, end, bestPoint, tolerance).Intersect(ranges);
                            rangesNarrowed = true;
                            break;
                        }
                    }
                }
                #endregion
                if (rangesNarrowed)
                {
                    continue;
                }
                // Every check passed without narrowing, so the fit is accepted once the
                // candidate's midpoint is also within tolerance of the run.
                return Methods.MinDistance2D(curves, arcc.Midpoint) < tolerance;
            }
            #endregion
            // All ranges were used up without finding a radius that fits.
            return false;
        }
        /// <summary>Finds the cyclic range about various angles for a rounded arc.</summary>
        /// <param name="start">Start Curve.</param>
        /// <param name="end">End Curve.</param>
        /// <param name="test">Test Curves.</param>
        /// <param name="tolerance">Tolerance.</param>
        /// <returns>The cyclic range of radii.</returns>
        /// <remarks>2D ONLY for the radius range, ignores bulge.</remarks>
        private static CyclicRange CircleRange(DPoint2D start, DPoint2D end, DPoint2D test, double tolerance)
        {
            // The direction runs from end to start; the radius sign depends on it, so it must
            // match how DArc2D reads a signed radius from two points.
            Vector2D startToEnd = (start.ToVector2D() - end.ToVector2D()).Normalized();

            // d is half the chord. Radii are returned divided by d, as multiples of the half
            // chord.
            double d = (DPoint2D.Distance(start, end) / 2);
            Vector2D mid = (start.ToVector2D().Plus(end.ToVector2D())).Times(0.5);
            double alongStartToEnd = (test.ToVector2D() - mid).Dot(startToEnd);
            double normalStartToEnd = (test.ToVector2D() - mid).Dot(startToEnd.Rotate90());

            // Solves for the radii whose circle through start and end passes at distance tolerance
            // from the test point, one on each side, giving the limits of the range.
            double b = normalStartToEnd - tolerance;
            double underRoot = (d * d) + (tolerance * tolerance) - (alongStartToEnd * alongStartToEnd)
                - (normalStartToEnd * normalStartToEnd);
            double c = -(d * d) * (normalStartToEnd + tolerance);

            double maxCrossRadius = Quadratics.AutoSolution1(b, underRoot, c);
            
            b = normalStartToEnd + tolerance;
            c = -(d * d) * (normalStartToEnd - tolerance);

            double minCrossRadius = Quadratics.AutoSolution1(b, underRoot, c);

            return new CyclicRange(minCrossRadius / d, maxCrossRadius / d);
        }

        /// <summary>Finds the range of bulges of the arcs from start to end that pass within tolerance of the test point.</summary>
        /// <param name="start">Start point of the arcs.</param>
        /// <param name="end">End point of the arcs.</param>
        /// <param name="test">The point the arcs must pass near.</param>
        /// <param name="tolerance">The largest distance between an arc and the test point.</param>
        /// <returns>The cyclic range of bulges; it crosses infinity when arcs of nearly a full turn qualify,
        /// and it is full when the test point lies within tolerance of start or end.</returns>
        public static CyclicRange CalculateBulgeLimits(DPoint2D start, DPoint2D end, DPoint2D test, double tolerance)
        {
            // Local frame: origin at the middle of the chord, x from start to end, y to its left.
            // Every circle through both ends has its centre at (0, k).
            double d = DPoint2D.Distance(start, end) / 2;
            Vector2D ux = (end.ToVector2D() - start.ToVector2D()).Normalized();
            Vector2D uy = ux.Rotate90();
            Vector2D mid = (start.ToVector2D().Plus(end.ToVector2D())).Times(0.5);
            Vector2D p = new Vector2D((test.ToVector2D() - mid).Dot(ux), (test.ToVector2D() - mid).Dot(uy));
            Vector2D a = new Vector2D(-d, 0);
            Vector2D b = new Vector2D(d, 0);
            double t = Math.Abs(tolerance);
            if ((p - a).Length <= t || (p - b).Length <= t)
            {
                return CyclicRange.Full;
            }

            // The circles of the family that touch the tolerance circle around the test point bound
            // the range. Touching means |p - c| = r +- t, which gives
            // 4(py^2 - t^2) k^2 - 4 L py k + (L^2 - 4 t^2 d^2) = 0, with L = px^2 + py^2 - d^2 - t^2.
            double L = p.X * p.X + p.Y * p.Y - d * d - t * t;
            double qa = 4 * (p.Y * p.Y - t * t);
            double qb = -4 * L * p.Y;
            double qc = L * L - 4 * t * t * d * d;
            List<Vector2D> touching = new List<Vector2D>();
            if (Math.Abs(qa) <= 1e-12 * Math.Max(1.0, Math.Abs(qb)))
            {
                // The chord's own line is one of the touching circles.
                touching.Add(new Vector2D(p.X, 0));
                if (qb != 0)
                {
                    touching.Add(TouchingPoint(p, t, d, -qc / qb));
                }
            }
            else
            {
                double root = Math.Sqrt(Math.Max(0.0, qb * qb - 4 * qa * qc));
                touching.Add(TouchingPoint(p, t, d, (-qb + root) / (2 * qa)));
                touching.Add(TouchingPoint(p, t, d, (-qb - root) / (2 * qa)));
            }

            double lower = double.PositiveInfinity;
            double upper = double.NegativeInfinity;
            foreach (Vector2D q in touching)
            {
                double bulge = ThreePointBulge(a, q, b);
                lower = Math.Min(lower, bulge);
                upper = Math.Max(upper, bulge);
            }
            // The arc through the test point itself lies inside the range; when it is not between
            // the two limits the range runs through infinity.
            double own = ThreePointBulge(a, p, b);
            if (own >= lower && own <= upper)
            {
                return new CyclicRange(lower, upper);
            }
            return new CyclicRange(upper, lower);
        }

        /// <summary>The point where the circle through (-d, 0) and (d, 0) with centre (0, k) touches the circle of radius t around p.</summary>
        private static Vector2D TouchingPoint(Vector2D p, double t, double d, double k)
        {
            Vector2D centre = new Vector2D(0, k);
            Vector2D toCentre = centre - p;
            double r = Math.Sqrt(d * d + k * k);
            double distance = toCentre.Length;
            if (distance == 0)
            {
                return p;
            }
            // Outside the circle the touching point faces the centre, inside it faces away.
            return distance >= r ? p + toCentre * (t / distance) : p - toCentre * (t / distance);
        }

        /// <summary>The bulge of the arc from a through q to b: positive when q lies right of a to b (counterclockwise arc).</summary>
        private static double ThreePointBulge(Vector2D a, Vector2D q, Vector2D b)
        {
            Vector2D qa = a - q;
            Vector2D qb = b - q;
            double cross = qb.Y * qa.X - qb.X * qa.Y;
            double dot = qb.X * qa.X + qb.Y * qa.Y;
            if (cross == 0)
            {
                // On the chord's line: between the ends the arc is flat, beyond them it is a full turn.
                return dot < 0 ? 0 : double.PositiveInfinity;
            }
            return -(qa.Length * qb.Length + dot) / cross;
        }

        /// <summary>Tests if the specified segments share both end points and, for arcs, the bulge.</summary>
        /// <param name="seg1">1st segment.</param>
        /// <param name="seg2">2nd segment.</param>
        /// <returns>Equality.</returns>
        public static bool EqualSegments(DSegment2D seg1, DSegment2D seg2)
        {
            // Ends are compared in 3D, with direction, so a reversed segment or one at another
            // height is not equal.
            if (seg1.P13D != seg2.P13D)
            {
                return false;
            }
            if (seg1.P23D != seg2.P23D)
            {
                return false;
            }

            DArc2D arc1 = seg1 as DArc2D;
            DArc2D arc2 = seg2 as DArc2D;
            if ((arc1 == null) != (arc2 == null))
            {
                return false;
            }

            // Lines need only matching ends; arcs also need exactly equal bulge.
            return arc1 == null || arc1.Bulge == arc2.Bulge;
        }
    }
}
