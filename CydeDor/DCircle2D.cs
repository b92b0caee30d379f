/*
 * Holds a circle as a centre, a radius and axis-aligned bounds precomputed from them, and fits a
 * circle to a chain of segments. The fit averages the arc centres when every segment is an arc and
 * those centres agree within the tolerance. Otherwise it samples each segment's start, midpoint
 * and end and passes those points to the enclosure optimizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
namespace CydeDor
{
	[Serializable]
	[ProtoContract(UseProtoMembersOnly=true)]
	public class DCircle2D
	{
		[ProtoMember(1)]
		private DPoint2D _centre = default(DPoint2D);
		[ProtoMember(2)]
		private double _radius = default(double);
		[ProtoMember(3)]
		private Bounds _bounds = default(Bounds);
		public DCircle2D()
		{
			_centre = new DPoint2D(0,0);
			_radius = 0;
			_bounds = new Bounds();
		}
		public DCircle2D(double centreX, double centreY, double radius)
		{
			_centre = new DPoint2D(centreX,centreY);
			_radius = radius;
			// The bounds are the square around the circle at Z zero; for example, centre (2,3)
			// with radius 1 gives X from 1 to 3 and Y from 2 to 4.
			_bounds = new Bounds(
				_centre.X - _radius,
				_centre.Y - _radius,
				0,
				_centre.X + _radius,
				_centre.Y + _radius,
				0
			);
		}
		public DCircle2D(DPoint2D centre, double radius)
		{
			if(centre == null) {throw new ArgumentNullException("centre");}
			_centre = new DPoint2D(centre);
			_radius = radius;
			
			_bounds = new Bounds(
					_centre.X - _radius,
					_centre.Y - _radius,
					0,
					_centre.X + _radius,
					_centre.Y + _radius,
					0
			);
		}
		
		public DCircle2D(DCircle2D circle)
		{
			if(circle == null) {throw new ArgumentNullException("circle");}
			_centre = circle.Centre;
			_radius = circle.Radius;
			_bounds = new Bounds(circle.Bounds);
		}
		
		
		public DPoint2D Centre{get {return _centre;}}
		public double Radius{get {return _radius;}}
		public Bounds Bounds{get {return _bounds;}}
		
		public static DCircle2D CircleApproximation(IList<DSegment2D> circleCandidate, double tolerance)
		{
			// The arc-centre fit applies only when every candidate is an arc.
			if(circleCandidate.Where(d=>(d is DArc2D)).Count() == circleCandidate.Count)
			{
				var centers = circleCandidate.Select(d=>((DArc2D)d).Centre.ToVector2D()).ToList();
				var centroid = centers.Aggregate(Vector2D.Zero,(d,f)=>(d+f))/centers.Count;
				// The fit is accepted only if no centre lies farther than the tolerance from the
				// centroid. The radius is then the mean distance from each segment's start point
				// to that centroid.
				if(centers.Where(d=>(d-centroid).Length > tolerance).Take(1).Count() == 0)
				{
					return new DCircle2D(new DPoint2D(centroid),circleCandidate.Select(d=>(d.P1.ToVector2D()-centroid).Length).Average());
				}
			}
			// As a fallback, each segment contributes three sample points: its start, its midpoint
			// and its end.
			var cornerPoints = circleCandidate.SelectMany(d=> new[]{d.P1.ToVector2D(),d.Midpoint.ToVector2D(),d.P2.ToVector2D()});
			return CydeDor.Optimizations.Enclosures.CircleApproximation(cornerPoints.ToList(), tolerance);
		}
	}
}
