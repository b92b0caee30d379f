using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

using CaldaRen;
using CaldaRen.UITypeEditing;
using CaldaRen.UITypeEditing.PropertyEditing;
using CaldaRen.Json;
using ArtDataSet;
using CydeDor;

namespace ArtDraw.ParametricShapes
{
    /// <summary>
    /// Base class for parametric shapes.
    /// </summary>
    [Browsable(false)]
    public class ParametricShape
    {
        /// <summary>
        /// Every setter sets this, and GetShape clears it after regenerating; while it is false,
        /// GetShape returns LastGenerated as it is.
        /// </summary>
        public bool hasChanged = false;
        /// <summary>
        /// Holds null until the first regeneration.
        /// </summary>
        private List<DSegment2D> LastGenerated;
        private ReferenceLocation LastGeneratedRef;

        private double _Width;
        private double _Height;
        private double _X;
        private double _Y;
        private double _Z;
        /// <summary>
        /// (X, Y) is where this anchor of the bounding box sits; bottom-left by default.
        /// </summary>
        private ReferenceLocation _Ref = ReferenceLocation.BL;

        public ParametricShape() { }
        public ParametricShape(ParametricShape other)
        {
            // The copy goes through the setters, so the Width setter leaves hasChanged set and the
            // copy regenerates on first use.
            ConvertShape(this,other);
        }

        /// <summary>
        /// The width of the parametric shape.
        /// </summary>
        public virtual double Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
                hasChanged = true;
            }
        }
        /// <summary>
        /// The height of the parametric shape.
        /// </summary>
        public virtual double Height
        {
            get
            {
                return _Height;
            }
            set
            {
                _Height = value;
                hasChanged = true;
            }
        }
        /// <summary>
        /// The X position of the parametric shape.
        /// </summary>
        public double X
        {
            get
            {
                return _X;
            }
            set
            {
                _X = value;
                hasChanged = true;
            }
        }
        /// <summary>
        /// The Y position of the parametric shape.
        /// </summary>
        public double Y
        {
            get
            {
                return _Y;
            }
            set
            {
                _Y = value;
                hasChanged = true;
            }
        }
        /// <summary>
        /// The Z position of the parametric shape.
        /// </summary>
        public double Z
        {
            get
            {
                return _Z;
            }
            set
            {
                _Z = value;
                hasChanged = true;
            }
        }
        /// <summary>
        /// The reference location to place the shape.
        /// </summary>
        public ReferenceLocation Ref
        {
            get
            {
                return _Ref;
            }
            set
            {
                _Ref = value;
                hasChanged = true;
            }
        }
        /// <summary>
        /// The bound that contain the parametric shape.
        /// </summary>
        public Bounds Bounds
        {
            get
            {
                // The anchor at (X, Y) is moved back to the bottom-left corner. Example: Ref CC
                // with a 10 by 4 box at (5, 5) gives diff (-5, -2) and bounds from (0, 3) to (10,
                // 7).
                DPoint2D orgRef = GetRefOffset(ReferenceLocation.BL);
                DPoint2D newRef = GetRefOffset(Ref);
                DPoint2D diff = new DPoint2D();
                if(newRef.X != orgRef.X)
                    diff.X = orgRef.X - newRef.X;
                if (newRef.Y != orgRef.Y)
                    diff.Y = orgRef.Y - newRef.Y;

                diff *= new DPoint2D(Width, Height);

                DPoint2D LL = new DPoint2D(0 + X + diff.X, 0 + Y + diff.Y);
                return new Bounds(LL.X, LL.Y, Z, LL.X + Width,LL.Y + Height, Z);
            }
        }
        /// <summary>
        /// Scales the parametric shape.
        /// </summary>
        /// <param name="scaleX">The scale on the X axis.</param>
        /// <param name="scaleY">The scale on the Y axis.</param>
        public virtual void Scale(double scaleX, double scaleY)
        {
            // A negative scale moves the anchor by the scaled size, then the absolute scale is
            // used. Example: with Ref BL, Width 10 and scaleX -1, X drops by 10 and the box ends
            // up mirrored about its old left edge.
            if (scaleX < 0)
            {
                int modX = Ref.ToString().EndsWith("R") ? -1 : 1;
                X += Width * scaleX * modX;
                scaleX = Math.Abs(scaleX);
            }
            if (scaleY < 0)
            {
                // Bottom anchors move down; top and centre anchors move up.
                int modY = Ref.ToString().StartsWith("B") ? 1 : -1;
                Y += Height * scaleY * modY;
                scaleY = Math.Abs(scaleY);
            }
            // Sizes go through the property setters, so overrides that link width and height apply
            // here too.
            Width *= scaleX;
            Height *= scaleY;
        }
        /// <summary>
        /// Virtual function to generate the list of segments in the shape.
        /// </summary>
        /// <param name="targetRef">The target reference.</param>
        /// <returns>The list of segments in the shape.</returns>
        internal virtual List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            // The base shape yields no segments; derived shapes supply the outline.
            return new List<DSegment2D>();
        }
        /// <summary>
        /// Converts a list of segments at one reference to the a different reference.
        /// </summary>
        /// <param name="segs">The segments.</param>
        /// <param name="segsRef">The reference the segments are in.</param>
        /// <param name="target">The target reference.</param>
        /// <returns>The list of segments at the new reference.</returns>
        internal List<DSegment2D> ConvertRef(List<DSegment2D> segs, ReferenceLocation segsRef, ReferenceLocation target)
        {
            // The offset is the difference between the two anchors as fractions of the box, times
            // its size. Example: a 10 by 4 outline built around CC and wanted at BL moves by (5,
            // 2), so its bottom-left corner lands at the origin.
            DPoint2D start = GetRefOffset(segsRef);
            DPoint2D end = GetRefOffset(target);

            DPoint2D offset = new DPoint2D();
            if (end.X != start.X)
                offset.X = start.X - end.X;

            if (end.Y != start.Y)
                offset.Y = start.Y - end.Y;

            offset *= new DPoint2D(Width, Height);

            // Segments are changed in place, and the same list is returned.
            foreach (DSegment2D seg in segs)
            {
                // Bulge is saved before the end points move and restored after, so each arc keeps
                // its curvature.
                double? bulge = null;
                if (seg is DArc2D)
                    bulge = ((DArc2D)seg).Bulge;
                seg.P1 += offset;
                seg.P2 += offset;
                if (bulge.HasValue)
                    ((DArc2D)seg).Bulge = bulge.Value;
            }
            return segs;
        }
        /// <summary>
        /// Returns the reference offset for the specified reference.
        /// </summary>
        /// <param name="Ref">The reference.</param>
        /// <returns>The pont offset of the reference.</returns>
        public static DPoint2D GetRefOffset(ReferenceLocation Ref)
        {
            DPoint2D offset = new DPoint2D();
            // The first letter picks the height (T 1, C 0.5, B 0) and the second the width (L 0, C
            // 0.5, R 1); other letters leave 0. Example: TR gives (1, 1). An undefined value
            // yields a null name and throws here.
            String refName = Enum.GetName(typeof(ReferenceLocation), Ref);
            if (refName[0] == 'T')
                offset.Y = 1;
            else if (refName[0] == 'C')
                offset.Y = 0.5;
            else if (refName[0] == 'B')
                offset.Y = 0;

            if (refName[1] == 'L')
                offset.X = 0;
            else if (refName[1] == 'C')
                offset.X = 0.5;
            else if (refName[1] == 'R')
                offset.X = 1;

            return offset;
        }
        /// <summary>
        /// Offsets a list of segments to the X and Y of the ParametricShape.
        /// </summary>
        /// <param name="segs">The list of segments to offset.</param>
        /// <returns>The offset list of segments.</returns>
        internal List<DSegment2D> OffsetSegments(List<DSegment2D> segs)
        {
            DSegment2D seg;
            // Moves the outline so its anchor lands on (X, Y), and raises both ends of each
            // segment by Z. Segments are changed in place.
            DPoint2D offset = new DPoint2D(X, Y);
            foreach (DSegment2D s in segs)
            {
                seg = s;
                double? bulge = null;
                if (seg is DArc2D)
                    bulge = ((DArc2D)seg).Bulge;
                seg.P1 += offset;
                seg.P2 += offset;

                seg.Z1 += this.Z;
                seg.Z2 += this.Z;
                if (bulge.HasValue)
                    ((DArc2D)seg).Bulge = bulge.Value;
            }
            return segs;
        }
        /// <summary>
        /// Returns the shape in a list of segments.
        /// </summary>
        /// <returns>The list of segments.</returns>
        public virtual List<DSegment2D> GetShape()
        {
            return GetShape(Ref);
        }
        /// <summary>
        /// Returns the shape in a list of segments at a new reference.
        /// </summary>
        /// <param name="targetRef">The reference we want the shape to be at.</param>
        /// <returns>The list of segments</returns>
        public virtual List<DSegment2D> GetShape(ReferenceLocation targetRef)
        {
            // The cache is rebuilt for another targetRef. The cached list itself is returned, so
            // a caller's edits to it persist.
            if (hasChanged || (LastGenerated != null && LastGeneratedRef != targetRef))
            {
                LastGenerated = GenerateSegments(targetRef);
                LastGeneratedRef = targetRef;
                hasChanged = false;
            }
            return LastGenerated;
        }
        /// <summary>
        /// Copies the properties from one shape to another.
        /// </summary>
        /// <param name="target">The target object.</param>
        /// <param name="other">The object to copy properties from.</param>
        public void ConvertShape(ParametricShape target, ParametricShape other)
        {
            if(other == null || target == null)
                throw new NullReferenceException("Shape instances cannot be null.");
            Type T = other.GetType();
            PropertyInfo[] targetProperties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.GetProperty | BindingFlags.Instance);
            // Each public target property that the source has by name and can both read and write
            // is copied through ChangeType and the setter, so setter side effects apply.
            // Reflection returns properties in no set order, so linked setters may run in either
            // order.
            foreach (PropertyInfo p in targetProperties)
            {
                PropertyInfo Op = T.GetProperty(p.Name);
                if(Op == null)
                    continue;
                if(!Op.CanRead || !Op.CanWrite)
                    continue;
                object value = Op.GetValue(other, null);
                value = Convert.ChangeType(value, p.PropertyType);
                p.SetValue(target, value, null);
            }
        }
    }
}
