using System;
using System.Linq;
using ProtoBuf;
namespace CydeDor
{
	[Serializable]
	[ProtoContract(UseProtoMembersOnly=true)]
	[ProtoInclude(7,typeof(DLine3D))]
	public partial class DLine2D : DSegment2D
	{
		[ProtoMember(1)]
		private Bounds _bounds;
		
		#region Operations
		// Returns true if point is on the line
		public bool IsOnLine(DPoint2D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			// Exact zero test with no tolerance, so rounding can make a nearly collinear point
			// fail.
			return Determinant(point)==0.0;
		}
		
		// Returns true if point is to the left of the line
		public bool IsLeftOfLine(DPoint2D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			return Determinant(point)>0.0;
		}
		
		// Returns true if point is to the left of or on the line
		public bool IsLeftOfOrOnLine(DPoint2D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			return Determinant(point)>=0.0;
		}
		
		// Returns true if point is to the right of the line
		public bool IsRightOfLine(DPoint2D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			return Determinant(point)<0.0;
		}
		
		// Returns true if point is to the right of or on the line
		public bool IsRightOfOrOnLine(DPoint2D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			return Determinant(point)<=0.0;
		}
		
		// Returns the displacement vector between the start and end points of the line
		public Vector2D Displacement
		{
			get
			{
				return P2.ToVector2D().Minus(P1.ToVector2D());
			}
		}
		
		// Returns the displacement vector between the start and end points of the line
		public Vector3D Displacement3D
		{
			get
			{
				return P23D.ToVector3D().Minus(P13D.ToVector3D());
			}
		}
		
		#endregion Operations
		
		
		#region Properties
		public Vector2D Position {get {return P1.ToVector2D();}}
		
		public override DSegment2D Duplicate()
		{
			return new DLine2D(this);
		}
		public override Bounds Bounds
		{
			get
			{
				// The bounds are computed lazily and cached. The P1 and P2 setters clear the cache
				// so the next read recomputes it.
				if(_bounds == null)
				{
					_bounds = new Bounds(Math.Min(P1.X,P2.X),Math.Min(P1.Y,P2.Y),0,Math.Max(P1.X,P2.X),Math.Max(P1.Y,P2.Y),0);
				}
				return _bounds;
			}
		}
		
		/// <summary>
		/// This is the cross product of the line's direction with (point - P1). A positive result
		/// means left, a negative one right, and zero means collinear. For example, P1 (0,0), P2
		/// (1,0) and point (0,1) give 1*1 - 0*0 = 1, so the point is on the left.
		/// </summary>
		private double Determinant(DPoint2D point)
		{
			if(point == null) {throw new ArgumentNullException("point");}
			Vector2D disp = Displacement;
			Vector2D _point = point.ToVector2D().Minus(P1.ToVector2D());
			return (disp.X * _point.Y) - (disp.Y * _point.X);
		}
		
		/// <summary>
		/// True when the point's projection onto the infinite line falls between P1 and P2,
		/// endpoints included.
		/// </summary>
		public bool IsWithinLength(DPoint2D point)
		{
			Vector2D _point = point.ToVector2D();
			Vector2D disp = Displacement;
			Vector2D distAP = _point.Minus(P1.ToVector2D());
			if(distAP.Dot(disp) >= 0.0)
			{
				Vector2D distBP = P2.ToVector2D();
				return distBP.Minus(_point).Dot(disp) >= 0.0;
			}
			return false;
		}
		
		public override DPoint2D P1
		{
			get {return base.P1;}
			set
			{
				_bounds = null;
				base.P1 = value;
			}
		}
		public override DPoint2D P2
		{
			get {return base.P2;}
			set
			{
				_bounds = null;
				base.P2 = value;
			}
		}
		public override DSegment2D Translate(double dx, double dy)
		{
			var rtn = new DLine2D(new DPoint2D(P1.X+dx,P1.Y+dy),new DPoint2D(P2.X+dx,P2.Y+dy));
			// The cached box is shifted rather than recomputed. A null cache is left for the copy
			// to build on demand.
			if(_bounds != null)
			{
				rtn._bounds = new Bounds(_bounds.XMin+dx,_bounds.YMin+dy,0,_bounds.XMax+dx,_bounds.YMax+dy,0);
			}
			return rtn;
		}
		
		/// <summary>
		/// Both tangents point away from the segment: Tangent1 backward from P1, Tangent2 forward
		/// from P2.
		/// </summary>
		public override Vector2D Tangent1()
		{
			Vector2D disp = Displacement;
			return disp.Normalized().Negate();
		}
		
		public override Vector2D Tangent2()
		{
			return Displacement.Normalized();
		}
		#endregion Properties
		
		#region Object overrides
		public override string ToString()
		{
			return P1 + " —> " + P2;
		}
		#endregion Object overrides
		
		
	}
}
