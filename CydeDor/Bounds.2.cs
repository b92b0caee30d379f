/*
 * Represents an axis-aligned 3D box as six min/max extents plus an unbounded flag; when the flag
 * is set, the extents are not treated as real limits. Combine, Pad, Shift and GetIntersection each
 * return a new box, and Pad changes only its own fresh copy, so existing instances behave as
 * values. The shared NoBounds instance is the starting value for accumulation. When one side is
 * unbounded, Combine and operator + take the other side's extents, so folding boxes or points from
 * NoBounds gives their union. Equality, hashing, the intersection tests and the combine methods
 * check the flag before reading any extents.
 */
namespace CydeDor {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    public partial class Bounds {
        /// <summary>
        /// Set for boxes with no usable extents. When a stream lacks this field, deserialization
        /// leaves it false, so such boxes load as bounded.
        /// </summary>
        [OptionalField]
        private bool isUnbounded;

        /// <summary>
        /// Extents held as given; the six-value constructor does not check that each minimum is at
        /// most its maximum.
        /// </summary>
        private double _minx, _miny, _minz, _maxx, _maxy, _maxz;

        /// <summary>
        /// Cache of the four edge segments, filled on first read of Lines. The copy constructor
        /// does not copy it, so each new box builds its own cache from its own extents.
        /// </summary>
        [OptionalField]
        private List<DSegment2D> _lines;

        /// <summary>
        /// Shared unbounded instance, returned directly by GetIntersection and GetBounds rather
        /// than copied.
        /// </summary>
        public static Bounds NoBounds;

        public Bounds(double minx, double miny, double minz, double maxx, double maxy, double maxz)
        {
            _minx = minx;
            _miny = miny;
            _minz = minz;
            _maxx = maxx;
            _maxy = maxy;
            _maxz = maxz;
        }

        /// <summary>
        /// A null argument yields an unbounded box. Otherwise the extents and the flag are copied,
        /// so copying NoBounds gives another unbounded box.
        /// </summary>
        public Bounds(Bounds bounds)
        {
            if (bounds == null)
            {
                isUnbounded = true;
                return;
            }

            _minx = bounds._minx;
            _maxx = bounds._maxx;
            _miny = bounds._miny;
            _maxy = bounds._maxy;
            _minz = bounds._minz;
            _maxz = bounds._maxz;
            isUnbounded = bounds.isUnbounded;
        }

        /// <summary>
        /// Sorts each pair of corner values, so a rectangle given as X1=5, X2=2 yields XMin 2 and
        /// XMax 5.
        /// </summary>
        public Bounds(DRectangle rectangle, double minz, double maxz) {
            if (rectangle == null) {
                throw new ArgumentNullException("rectangle");
            }

            _minx = Math.Min(rectangle.X1, rectangle.X2);
            _maxx = Math.Max(rectangle.X1, rectangle.X2);
            _miny = Math.Min(rectangle.Y1, rectangle.Y2);
            _maxy = Math.Max(rectangle.Y1, rectangle.Y2);
            _minz = minz;
            _maxz = maxz;
        }

        /// <summary>
        /// Takes X1 and Y1 as the minimum corner exactly as given, without reordering, and flattens
        /// the box to z = 0.
        /// </summary>
        public Bounds(DRectangle rectangle)
        {
            if (rectangle == null)
            {
                throw new ArgumentNullException("rectangle");
            }

            _minx = rectangle.X1;
            _maxx = rectangle.X2;
            _miny = rectangle.Y1;
            _maxy = rectangle.Y2;
            _minz = 0;
            _maxz = 0;
        }

        static Bounds()
        {
            // Sets the flag after construction; every check that reads isUnbounded depends on this
            // assignment.
            NoBounds = new Bounds();
            NoBounds.isUnbounded = true;
        }

        // the minimal X value.
        public double XMin => _minx;

        // the minimal Y value.
        public double YMin => _miny;

        // the minimal Z value.
        public double ZMin => _minz;

        // the maximal X value.
        public double XMax => _maxx;

        // the maximal Y value.
        public double YMax => _maxy;

        // the maximal Z value.
        public double ZMax => _maxz;

        // The width of x coordinates, XMax - XMin.
        public double Width => _maxx - _minx;

        // The height of y coordinates, YMax - YMin.
        public double Height => _maxy - _miny;

        // The area of x,y coordinates Width * Height.
        public double Area => Width * Height;

        /// <summary>
        /// Gets the 3D point value between the minimum and maximum values in the bounding box.
        /// </summary>
        public DPoint3D Center
        {
            get
            {
                var cx = (XMin + XMax) / 2;
                return new DPoint3D(cx, (YMin + YMax) / 2, (ZMin + ZMax) / 2);
            }
        }

        /// <summary>
        /// Builds the edges once from the current extents, as left, top, right, then bottom. Each
        /// edge ends where the next begins, so the four form a closed loop. Later reads return the
        /// same cached list object.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public List<DSegment2D> Lines
        {
            get
            {
                if (_lines == null)
                {
                    _lines = new List<DSegment2D>();
                    _lines.Add(new DLine2D(_minx, _miny, _minx, _maxy));
                    _lines.Add(new DLine2D(_minx, _maxy, _maxx, _maxy));
                    _lines.Add(new DLine2D(_maxx, _maxy, _maxx, _miny));
                    _lines.Add(new DLine2D(_maxx, _miny, _minx, _miny));
                }

                return _lines;
            }
        }

        /// <summary>
        /// Passing this box itself or an unbounded box returns a copy of this, and an unbounded
        /// this returns a copy of the argument. Otherwise each axis takes the wider extent:
        /// (0,0,0)-(1,1,1) combined with (2,-1,0)-(3,0,5) gives (0,-1,0)-(3,1,5).
        /// </summary>
        public Bounds Combine(Bounds bounds)
        {
            if (bounds == null || bounds.isUnbounded || ReferenceEquals(this, bounds))
            {
                return new Bounds(this);
            }

            if (isUnbounded)
            {
                return new Bounds(bounds);
            }

            var minx = Math.Min(_minx, bounds._minx);
            var maxx = Math.Max(_maxx, bounds._maxx);
            var miny = Math.Min(_miny, bounds._miny);
            var maxy = Math.Max(_maxy, bounds._maxy);
            var minz = Math.Min(_minz, bounds._minz);
            var maxz = Math.Max(_maxz, bounds._maxz);

            return new Bounds(minx, miny, minz, maxx, maxy, maxz);
        }

        /// <summary>
        /// Only x and y grow; z is kept. Combining NoBounds with a point gives a flat box at that
        /// point with z from 0 to 0.
        /// </summary>
        public Bounds Combine(DPoint2D point2D)
        {
            if (point2D == null)
            {
                return new Bounds(this);
            }

            if (isUnbounded)
            {
                return new Bounds(point2D.X, point2D.Y, 0, point2D.X, point2D.Y, 0);
            }

            var minx = Math.Min(_minx, point2D.X);
            var maxx = Math.Max(_maxx, point2D.X);
            var miny = Math.Min(_miny, point2D.Y);
            var maxy = Math.Max(_maxy, point2D.Y);

            return new Bounds(minx, miny, _minz, maxx, maxy, _maxz);
        }

        /// <summary>
        /// An unbounded box turns into a zero-size box at the point, which is bounded from then on.
        /// </summary>
        public Bounds Combine(DPoint3D point3D)
        {
            if (point3D == null)
            {
                return new Bounds(this);
            }

            if (isUnbounded)
            {
                return new Bounds(point3D.X, point3D.Y, point3D.Z, point3D.X, point3D.Y, point3D.Z);
            }

            var minx = Math.Min(_minx, point3D.X);
            var maxx = Math.Max(_maxx, point3D.X);
            var miny = Math.Min(_miny, point3D.Y);
            var maxy = Math.Max(_maxy, point3D.Y);
            var minz = Math.Min(_minz, point3D.Z);
            var maxz = Math.Max(_maxz, point3D.Z);

            return new Bounds(minx, miny, minz, maxx, maxy, maxz);
        }

        /// <summary>
        /// An unbounded box is seeded from the first point, so the old placeholder extents do not
        /// leak into the result. A bounded box starts from its own extents. The loop then widens
        /// across all points, including the seed again.
        /// </summary>
        public Bounds Combine(IList<DPoint3D> points)
        {
            if (points == null || points.Count == 0)
            {
                return new Bounds(this);
            }

            var p1 = points[0];
            var minx = _minx;
            var maxx = _maxx;
            var miny = _miny;
            var maxy = _maxy;
            var minz = _minz;
            var maxz = _maxz;

            if (isUnbounded)
            {
                maxx = minx = p1.X;
                maxy = miny = p1.Y;
                maxz = minz = p1.Z;
            }

            foreach (var p2 in points)
            {
                minx = Math.Min(minx, p2.X);
                maxx = Math.Max(maxx, p2.X);
                miny = Math.Min(miny, p2.Y);
                maxy = Math.Max(maxy, p2.Y);
                minz = Math.Min(minz, p2.Z);
                maxz = Math.Max(maxz, p2.Z);
            }

            return new Bounds(minx, miny, minz, maxx, maxy, maxz);
        }

        /// <summary>
        /// Moves every face outward by padWidth, so each dimension grows by twice that: width 4
        /// with pad 1 becomes 6. Zero returns an equal copy. Because the copy keeps the flag,
        /// padding NoBounds still gives an unbounded box.
        /// </summary>
        public Bounds Pad(double padWidth)
        {
            if (padWidth < 0)
            {
                throw new ArgumentOutOfRangeException("padWidth", "padWidth must be non-negative");
            }

            var b = new Bounds(this);
            b._maxx += padWidth;
            b._maxy += padWidth;
            b._maxz += padWidth;
            b._minx -= padWidth;
            b._miny -= padWidth;
            b._minz -= padWidth;
            return b;
        }

        /// <summary>
        /// Same as Pad but leaves ZMin and ZMax unchanged.
        /// </summary>
        public Bounds Pad2D(double padWidth)
        {
            if (padWidth < 0)
            {
                throw new ArgumentOutOfRangeException("padWidth", "padWidth must be non-negative");
            }

            var b = new Bounds(this);
            b._maxx += padWidth;
            b._maxy += padWidth;
            b._minx -= padWidth;
            b._miny -= padWidth;
            return b;
        }

        /// <summary>
        /// Adds the vector to both corners, so size is kept. Unbounded boxes are returned as copies
        /// unmoved.
        /// </summary>
        public Bounds Shift(Vector3D movementVector)
        {
            if (isUnbounded)
            {
                return new Bounds(this);
            }

            return new Bounds(
                _minx + movementVector.X, _miny + movementVector.Y, _minz + movementVector.Z, _maxx + movementVector.X, _maxy + movementVector.Y, _maxz + movementVector.Z);
        }

        /// <summary>
        /// <see langword="true" /> if other completely contains this.
        /// </summary>
        public bool IsWithin(Bounds other)
        {
            // A null or unbounded container counts as containing anything. Touching faces count as
            // within, because each test fails only on strict excess.
            if (other == null || other.isUnbounded)
            {
                return true;
            }

            if (XMin < other.XMin)
            {
                return false;
            }

            if (XMax > other.XMax)
            {
                return false;
            }

            if (YMin < other.YMin)
            {
                return false;
            }

            if (YMax > other.YMax)
            {
                return false;
            }

            if (ZMin < other.ZMin)
            {
                return false;
            }

            if (ZMax > other.ZMax)
            {
                return false;
            }

            return true;
        }

        // Tests if bounds intersect.  Intersection is a closed set.  Thus if one intersects two bounds
        // in the corner or on the side, intersection is still considered true.
        public bool Intersects(Bounds other)
        {
            // A null other, or an unbounded box on either side, counts as overlapping.
            if (other == null || isUnbounded || other.isUnbounded)
            {
                return true;
            }

            return _minx <= other._maxx && other._minx <= _maxx && _miny <= other._maxy && other._miny <= _maxy && _minz <= other._maxz && other._minz <= _maxz;
        }

        // Tests if 2D intersect.  Intersection is a closed set.  Thus if one intersects two bounds
        // in the corner or on the side, intersection is still considered true.
        public bool Intersects2D(Bounds other)
        {
            // Same closed test as Intersects but ignores z, so boxes at different heights can
            // still report true.
            if (other == null || isUnbounded || other.isUnbounded)
            {
                return true;
            }

            return _minx <= other._maxx && other._minx <= _maxx && _miny <= other._maxy && other._miny <= _maxy;
        }

        /// <summary>
        /// Returns the intersection of two bounding boxes. The returned bounds may be the NoBounds bounds.
        /// </summary>
        /// <returns>The intersection of two bounding boxes.</returns>
        public Bounds GetIntersection(Bounds other)
        {
            // Boxes that only touch give a zero-thickness result. For x ranges 0..2 and 1..3, the
            // result spans x from 1 to 2. No overlap, null, or either side unbounded returns the
            // shared NoBounds.
            if (other == null || isUnbounded || other.isUnbounded)
            {
                return NoBounds;
            }

            return _minx <= other._maxx && other._minx <= _maxx && _miny <= other._maxy && other._miny <= _maxy && _minz <= other._maxz && other._minz <= _maxz ?
                       new Bounds(
                           Math.Max(_minx, other._minx), Math.Max(_miny, other._miny), Math.Max(_minz, other._minz), Math.Min(_maxx, other._maxx),
                           Math.Min(_maxy, other._maxy), Math.Min(_maxz, other._maxz)) :
                       NoBounds;
        }

        public override bool Equals(object obj)
        {
            // A non-Bounds argument becomes null through the cast, and the operator then returns
            // false.
            return this == obj as Bounds;
        }

        /// <summary>
        /// Equal bounded boxes produce the same joined text, so this stays consistent with ==. All
        /// unbounded boxes share one hash, which matches == treating every unbounded box as equal.
        /// </summary>
        public override int GetHashCode()
        {
            if (isUnbounded)
            {
                return string.Empty.GetHashCode();
            }

            return (_maxx + "," + _maxy + "," + _maxz + "," + _minx + "," + _miny + "," + _minz).GetHashCode();
        }

        public static bool operator ==(Bounds b1, Bounds b2)
        {
            // Covers two nulls and a box compared with itself.
            if (ReferenceEquals(b1, b2))
            {
                return true;
            }

            if (ReferenceEquals(b1, null) || ReferenceEquals(b2, null))
            {
                return false;
            }

            // Two unbounded boxes are equal whatever their stored extents, and never equal to a
            // bounded box.
            if (b1.isUnbounded)
            {
                return b2.isUnbounded;
            }

            if (b2.isUnbounded)
            {
                return false;
            }

            // Exact double comparison, so boxes that differ by any rounding error are unequal.
            return b1._maxx == b2._maxx && b1._maxy == b2._maxy && b1._maxz == b2._maxz && b1._minx == b2._minx && b1._miny == b2._miny && b1._minz == b2._minz;
        }

        public static bool operator !=(Bounds b1, Bounds b2)
        {
            return !(b1 == b2);
        }

        /// <summary>
        /// Returns a new Bounds Remark: the new Bounds may be considered 'No Bounds' if the addition fails, but this fact will not be apparent.
        /// </summary>
        public static Bounds operator +(Bounds b1, Bounds b2)
        {
            // A null operand is replaced by NoBounds, so null + b gives a copy of b, and null +
            // null gives an unbounded copy of NoBounds.
            if (b1 == null)
            {
                b1 = NoBounds;
            }

            if (b2 == null)
            {
                b2 = NoBounds;
            }

            return b1.Combine(b2);
        }

        // Either specify the value on the method that extends IEnumerable, or it might return NoBounds
        public static Bounds GetBounds(IEnumerable<DSegment2D> collection)
        {
            DSegment2D item = null;
            if (collection == null)
            {
                return NoBounds;
            }

            var bounds = NoBounds;
            // Copies the sequence into a list before folding, so the source is enumerated once, up
            // front.
            foreach (var obj in new List<DSegment2D>(collection))
            {
                item = obj;
                if (item == null)
                {
                    continue;
                }

                // The first non-null item turns the NoBounds seed into a copy of its box. An item
                // whose Bounds is null adds nothing, because + treats it as NoBounds.
                bounds += item.Bounds;
            }

            // Returns the NoBounds instance itself when the sequence is empty or holds only nulls.
            return bounds;
        }

        // Either specify the value on the method that extends IEnumerable, or it might return NoBounds
        public static Bounds GetBounds(IEnumerable collection)
        {
            object item = null;
            if (collection == null)
            {
                return NoBounds;
            }

            var bounds = NoBounds;
            foreach (var obj in collection)
            {
                item = obj;
                if (item == null)
                {
                    continue;
                }

                try
                {
                    // Looks up a public instance property named Bounds on each item's runtime
                    // type. Items without one, or whose value is not a Bounds, are skipped.
                    var pInfo = item.GetType().GetProperty("Bounds");
                    if (pInfo == null)
                    {
                        continue;
                    }

                    // A getter that throws surfaces as TargetInvocationException, which the
                    // handlers below catch. That item is skipped, and the loop continues with the
                    // rest.
                    var foundBounds = pInfo.GetValue(item, null) as Bounds;
                    if (foundBounds != null)
                    {
                        bounds += foundBounds;
                    }
                }
                catch (NullReferenceException) { }
                catch (AmbiguousMatchException) { }
                catch (ArgumentNullException) { }
                catch (ArgumentException) { }
                catch (TargetException) { }
                catch (TargetParameterCountException) { }
                catch (MethodAccessException) { }
                catch (TargetInvocationException) { }
            }

            // As with the typed overload, this is NoBounds itself when no item contributed a box.
            return bounds;
        }
    }
}
