/*
 * Holds a circle as a centre point and a radius, and fixes its flat bounding box (Z zero) when it
 * is built; with no setters, the box stays in step with them.
 */
using System;

namespace CydeDor
{
	[Serializable]
	public class DCircle2D
	{
		private DPoint2D _centre;
		private double _radius;
		private Bounds _bounds;

		public DCircle2D()
		{
			_centre = new DPoint2D(0, 0);
			_radius = 0;
			_bounds = new Bounds();
		}

		public DCircle2D(double centreX, double centreY, double radius)
		{
			_centre = new DPoint2D(centreX, centreY);
			_radius = radius;
			// For example, centre (2, 3) with radius 1 gives X from 1 to 3 and Y from 2 to 4.
			_bounds = new Bounds(_centre.X - _radius, _centre.Y - _radius, 0.0, _centre.X + _radius, _centre.Y + _radius, 0.0);
		}

		public DCircle2D(DPoint2D centre, double radius)
		{
			if (centre == null) throw new ArgumentNullException("centre");
            _centre = new DPoint2D(centre);
			_radius = radius;
			_bounds = new Bounds(_centre.X - _radius, _centre.Y - _radius, 0.0, _centre.X + _radius, _centre.Y + _radius, 0.0);
		}

		public DCircle2D(DCircle2D circle)
		{
			if (circle == null) throw new ArgumentNullException("circle");
			// The copy shares the source's centre object, while its bounds get a new Bounds.
			_centre = circle.Centre;
			_radius = circle.Radius;
			_bounds = new Bounds(circle.Bounds);
		}

		public DPoint2D Centre { get { return _centre; } }
		public double Radius { get { return _radius; } }
		public Bounds Bounds { get { return _bounds; } }
	}
}
