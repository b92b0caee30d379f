/*
 * Base for shapes described by a size, a position and a reference point, turned into outline
 * segments on demand. Setters raise hasChanged. GetShape regenerates through the subclass's
 * GenerateSegments only when that flag is set or another reference is asked for, and keeps the
 * result. Subclasses build segments around a local origin, then pass them through ConvertRef and
 * OffsetSegments, which put the chosen reference point at X, Y and Z.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CydeDor.ParametricShapes {
	[Browsable(false)]
	public class ParametricShape {
		#region Fields
		
		private ReferenceLocation _Ref = ReferenceLocation.BL;
		/// <summary>
		/// Set by every setter and cleared in this code only by GetShape after regenerating.
		/// </summary>
		public bool hasChanged = false;

		private List<DSegment2D> LastGenerated;
		private ReferenceLocation LastGeneratedRef;

		private double _Width;
		private double _Height;

		private double _X;
		private double _Y;
		private double _Z;
		#endregion

		#region Ctors

		public ParametricShape() {
		}

		public ParametricShape(ParametricShape other) {
			ConvertShape(this, other);
		}

		#endregion

		#region Props

		public virtual double Width {
			get {
				return _Width;
			}
			// Base setters flag a change even when the value is unchanged.
			set {
				_Width = value;
				hasChanged = true;
			}
		}

		public virtual double Height {
			get {
				return _Height;
			}
			set {
				_Height = value;
				hasChanged = true;
			}
		}

		public double X {
			get {
				return _X;
			}
			set {
				_X = value;
				hasChanged = true;
			}
		}

		public double Y {
			get {
				return _Y;
			}
			set {
				_Y = value;
				hasChanged = true;
			}
		}

		public double Z {
			get {
				return _Z;
			}
			set {
				_Z = value;
				hasChanged = true;
			}
		}

		public ReferenceLocation Ref {
			get {
				return _Ref;
			}
			set {
				_Ref = value;
				hasChanged = true;
			}
		}
				/// <summary>
		/// The bounds of the shape at its current location (BL ref)
		/// </summary>
		public Bounds Bounds {
			// X and Y hold the Ref point, so the bottom-left corner lies Ref's fraction of the
			// size before it. With Ref CC, a 10 by 4 shape at (5, 2) has bounds from (0, 0) to
			// (10, 4).
			get {
				DPoint2D curPoint = GetRefOffset(ReferenceLocation.BL);
				DPoint2D wantedPoint = GetRefOffset(Ref);

				DPoint2D offset = new DPoint2D();
				if(wantedPoint.X != curPoint.X) {
					offset.X = curPoint.X - wantedPoint.X;
				}
				if(wantedPoint.Y != curPoint.Y) {
					offset.Y = curPoint.Y - wantedPoint.Y;
				}
				offset *= new DPoint2D(Width, Height);
				offset.X = X + offset.X;
				offset.Y = Y + offset.Y;

				return new Bounds(offset.X, offset.Y, Z, offset.X + Width, offset.Y + Height, Z);
			}
		}

		#endregion Props

		#region Methods

		/// <summary>
		/// A negative factor mirrors the shape by moving X or Y one scaled size before the
		/// magnitude is applied. With Ref BL, Width 10 and scaleX -1, X drops by 10.
		/// </summary>
		public virtual void Scale(double scaleX, double scaleY) {
			//Fix things if negative
			if(scaleX < 0) {
				int pd = Ref.Code().EndsWith("R") ? -1 : 1;
				X += Width * scaleX * pd;
				scaleX = Math.Abs(scaleX);
			}
			if(scaleY < 0) {
				// A bottom reference moves Y down, as a left one moves X left.
				int pd = Ref.Code().StartsWith("B") ? 1 : -1;
				Y += Height * scaleY * pd;
				scaleY = Math.Abs(scaleY);
			}
			Width *= scaleX;
			Height *= scaleY;
		}

		public virtual List<DSegment2D> GenerateSegments(ReferenceLocation targetRef) {
			return new List<DSegment2D>();
		}

		/// <summary>
		/// Converts the shape segments from one reference location to another
		/// </summary>
		/// <param name="segs">The segments to convert</param>
		/// <param name="segsRef">The reference location that the segments are currently set to</param>
		/// <param name="target">The reference location that they should be converted to</param>
		/// <returns>The converted segments</returns>
		protected List<DSegment2D> ConvertRef(List<DSegment2D> segs, ReferenceLocation segsRef, ReferenceLocation target) {
			// The shift is the source reference fraction minus the target one, times the size.
			// Going from CC to BL moves every segment up and right by half the size.
			DPoint2D curPoint = GetRefOffset(segsRef);
			DPoint2D wantedPoint = GetRefOffset(target);

			DPoint2D offset = new DPoint2D();
			if(wantedPoint.X != curPoint.X) {
				offset.X = curPoint.X - wantedPoint.X;
			}
			if(wantedPoint.Y != curPoint.Y) {
				offset.Y = curPoint.Y - wantedPoint.Y;
			}
			offset *= new DPoint2D(Width, Height);
			double? bulge;
			foreach(DSegment2D seg in segs) {
				// Bulge is read before the endpoints move and written back afterwards, so arcs
				// keep the bulge they had.
				bulge = null;
				if(seg is DArc2D) {
					bulge = ((DArc2D)seg).Bulge;
				}
				seg.P1 += offset;
				seg.P2 += offset;
				if(bulge != null) {
					((DArc2D)seg).Bulge = (double)bulge;
				}
			}
			return segs;
		}

		public static DPoint2D GetRefOffset(ReferenceLocation Ref) {
			DPoint2D v = new DPoint2D();
			string refstr = Ref.Code();
			// Only the first two characters of the code are read: the first sets the height
			// fraction, the second the width fraction. Any other letter leaves 0.
			if(refstr[0] == 'T') {
				v.Y = 1;
			} else if(refstr[0] == 'C') {
				v.Y = 0.5;
			} else if(refstr[0] == 'B') {
				v.Y = 0;
			}
			if(refstr[1] == 'L') {
				v.X = 0;
			} else if(refstr[1] == 'C') {
				v.X = 0.5;
			} else if(refstr[1] == 'R') {
				v.X = 1;
			}
			return v;
		}

		internal List<DSegment2D> OffsetSegments(List<DSegment2D> segs) {
			DSegment2D lastseg = null;
			DPoint2D offset = new DPoint2D(X, Y);
			double? bulge;
			foreach(DSegment2D seg in segs) {
				lastseg = seg;
				bulge = null;
				if(lastseg is DArc2D) {
					bulge = ((DArc2D)lastseg).Bulge;
				}
				seg.P1 += offset;
				seg.P2 += offset;
				seg.Z1 += Z;
				seg.Z2 += Z;
				if(bulge != null) {
					((DArc2D)seg).Bulge = (double)bulge;
				}
			}
			return segs;
		}

		public virtual List<DSegment2D> GetShape() {
			return GetShape(Ref);
		}

		public virtual List<DSegment2D> GetShape(ReferenceLocation targetRef) {
			// The cached list is returned as is unless it was built for another targetRef.
			if(hasChanged || (LastGenerated != null && LastGeneratedRef != targetRef)) {
				LastGenerated = GenerateSegments(targetRef);
				LastGeneratedRef = targetRef;
				hasChanged = false;
			}
			// Callers get the cached list itself, so changes they make to it last until the next
			// regeneration.
			return LastGenerated;
		}

		public void ConvertShape(ParametricShape target, ParametricShape other) {
			if(other == null || target == null) {
				throw new NullReferenceException("Shape Conversion cannot occur with a null parameter");
			}
			Type otherType = other.GetType();

			// Each public instance property of target whose namesake on other can be read and
			// written gets copied, with Convert.ChangeType converting the value. Values are set in
			// the order reflection lists them, so setters with side effects, such as a radius
			// copied to other corners, run in that order.
			PropertyInfo[] tprops = target.GetType().GetProperties(BindingFlags.GetProperty | BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance);
			PropertyInfo tempOtherProp;
			object tempOtherValue;
			foreach(PropertyInfo pi in tprops) {
				tempOtherProp = otherType.GetProperty(pi.Name);
				if(tempOtherProp != null && tempOtherProp.CanRead && tempOtherProp.CanWrite) {
					tempOtherValue = tempOtherProp.GetValue(other, null);
					tempOtherValue = System.Convert.ChangeType(tempOtherValue, pi.PropertyType);
					pi.SetValue(target, tempOtherValue, null);
				}
			}
		}
		#endregion

	}
}
