using System;
using System.Collections.Generic;
using RalbeTec;

namespace CydeDor
{
	[Serializable]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes")]
	public class DArc2D : DSegment2D
	{
		private Bounds _bounds;
		private double _bulge;

		public static double SmallBulgeThreshhold = 1e-4;

		//================================================================================
		// Constructors
		//================================================================================

		/// <summary>
		/// Initialises a new arc from coordinate and bulge.
		/// </summary>
		/// <param name="point1">The start point of the arc.</param>
		/// <param name="point2">The end point of the arc.</param>
		/// <param name="bulge">The bulge of the arc.</param>
		/// <exception cref="ArgumentNullException"><paramref name="point1"/> is null.
		/// <para>-or-</para>
		/// <paramref name="point2"/> is null.</exception>
		public DArc2D(DPoint2D point1, DPoint2D point2, double bulge)
		{
			if (point1 == null) throw new ArgumentNullException("point1");
			if (point2 == null) throw new ArgumentNullException("point2");

			base.P1 = new DPoint2D(point1);
			base.P2 = new DPoint2D(point2);
			this._bulge = bulge;

			return;
		}

		/// <summary>
		/// Initialises a partial circle starting at <paramref name="startAngleRadians"/> and ending at
		/// <paramref name="endAngleRadians"/> from a point, a radius and two angles measured in radians.
		/// </summary>
		/// <param name="centre">The centre of the circle.</param>
		/// <param name="radius">The radius of the circle.</param>
		/// <param name="startAngleRadians">The angle measured in radians at which the partial circle starts. </param>
		/// <param name="endAngleRadians">The angle measured in radians at which the partial circle ends.</param>
		/// <param name="counterclockwise"><see langword="true" /> for the arc to be completed counterclockwise; <see langword="false" /> otherwise.</param>
		/// <exception cref="ArgumentNullException"><paramref name="centre"/> is <see langword="null"/>.</exception>
		public DArc2D(DPoint2D centre, double radius, double startAngleRadians, double endAngleRadians, bool counterclockwise)
		{
			if (centre == null) throw new ArgumentNullException("centre");

			// The loops wrap theta into [0, 2*pi) when counterclockwise and into (-2*pi, 0]
			// otherwise; equal angles give theta 0 and so a bulge of 0.
			double theta = endAngleRadians - startAngleRadians;
			if (counterclockwise)
				for (; theta < 0; theta += 2 * Math.PI) ;
			else
				for (; theta > 0; theta -= 2 * Math.PI) ;
			// Bulge is the tangent of a quarter of the included angle, so a half circle (pi) gives
			// 1, a quarter circle gives tan(pi/8) of about 0.414, and the sign gives the turning
			// direction.
			this._bulge = Math.Tan(theta / 4);

			base.P1 = new DPoint2D(centre.X + radius * Math.Cos(startAngleRadians), centre.Y + radius * Math.Sin(startAngleRadians));
			base.P2 = new DPoint2D(centre.X + radius * Math.Cos(endAngleRadians), centre.Y + radius * Math.Sin(endAngleRadians));
			return;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DArc2D" /> class by taking the parameters
		/// defining each point on the arc along with the centre used to define the arc.
		/// </summary>
		/// <param name="centre">The centre of the circle used to construct the arc.</param>
		/// <param name="point1">The starting point of the arc.</param>
		/// <param name="point2">The end point of the arc.</param>
		/// <param name="counterclockwise"><see langword="true" /> for the arc to be completed counterclockwise; <see langword="false" /> otherwise.</param>
		public DArc2D(DPoint2D centre, DPoint2D point1, DPoint2D point2, bool counterclockwise)
		{
			if (centre == null) throw new ArgumentNullException("centre");
			if (point1 == null) throw new ArgumentNullException("point1");
			if (point2 == null) throw new ArgumentNullException("point2");

			base.P1 = new DPoint2D(point1);
			base.P2 = new DPoint2D(point2);
			var StartAngle = Math.Atan2(point1.Y - centre.Y, point1.X - centre.X);
			var EndAngle = Math.Atan2(point2.Y - centre.Y, point2.X - centre.X);
			// Start is shifted by whole turns until it is at or below End (counterclockwise) or at
			// or above it (clockwise), so theta takes the sign of the direction.
			if (counterclockwise)
				for (; StartAngle > EndAngle; StartAngle -= 2 * Math.PI) ;
			else
				for (; StartAngle < EndAngle; StartAngle += 2 * Math.PI) ;
			var theta = EndAngle - StartAngle;
			this._bulge = Math.Tan(theta / 4);
			return;
		}

		/// <summary>
		/// Initialises a circular segment from a centre, a radius, a start angle (in radians) and an included angle (in radians).
		/// </summary>
		/// <param name="centre">The centre of the circle of which this segment is part.</param>
		/// <param name="radius">The radius of the circle of which this segment is part.</param>
		/// <param name="startAngleRadians">The angle from the x-axis to the start of the segment measured in radians.</param>
		/// <param name="inclAngleRadians">The angle from the start of the segment to the end of the segment measured in radians.</param>
		public DArc2D(DPoint2D centre, double radius, double startAngleRadians, double inclAngleRadians)
		{
			if (centre == null) throw new ArgumentNullException("centre");

			this._bulge = Math.Tan(inclAngleRadians / 4);
			double endAngleInRadians = startAngleRadians + inclAngleRadians;

			base.P1 = new DPoint2D(centre.X + radius * Math.Cos(startAngleRadians), centre.Y + radius * Math.Sin(startAngleRadians));
			base.P2 = new DPoint2D(centre.X + radius * Math.Cos(endAngleInRadians), centre.Y + radius * Math.Sin(endAngleInRadians));
			return;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DArc2D" /> class by taking two points 
		/// as start and end points and the radius of the arc as well as the included angle of 
		/// the arc.
		/// </summary>
		/// <param name="point1">The start <see cref="DPoint2D" /> of the arc.</param>
		/// <param name="point2">The end <see cref="DPoint2D" /> of the arc.</param>
		/// <param name="radius">The radius of the arc.</param>
		/// <param name="theta">The included angle of the arc measured in radians.</param>
		public DArc2D(DPoint2D point1, DPoint2D point2, double radius, double theta)
		{
			// This is half the chord over the radius, i.e. sin(theta/2); Asin only returns up to
			// pi/2, so this constructor yields arcs of at most a half circle, and a radius below
			// half the chord gives NaN.
			double chordLengthOverRadius = DPoint2D.Distance(point1, point2) / 2 / radius;
			// Only the sign of theta is used; its size is implied by the chord and the radius.
			if (theta < 0) chordLengthOverRadius = -chordLengthOverRadius;
			base.P1 = new DPoint2D(point1);
			base.P2 = new DPoint2D(point2);
			this._bulge = Math.Tan(Math.Asin(chordLengthOverRadius) / 2);
			return;
		}

		/// <summary>
		/// Initialises a new arc from another arc.
		/// </summary>
		/// <param name="arc">The arc on which this instance will be based.</param>
		/// <exception cref="ArgumentNullException"><paramref name="arc"/> is <see langword="null"/>.</exception>
		public DArc2D(DArc2D arc)
		{
			if (arc == null) throw new ArgumentNullException("arc");

			base.P1 = new DPoint2D(arc.P1);
			base.P2 = new DPoint2D(arc.P2);
			this._bulge = arc._bulge;
			return;
		}

		/// <summary>Initialises a new instance of the <see cref="DArc2D" /> class.</summary>
		public DArc2D() : base()
		{
			base.P1 = new DPoint2D();
			base.P2 = new DPoint2D();
			_bulge = 0;
		}
		
		public override void Swap()
		{
			base.Swap();
			// Reversing direction flips the sense of turning, so the bulge changes sign while the
			// shape stays the same.
			_bulge = -_bulge;
			return;
		}

		/// <summary>
		/// Scales the segment about a reference location by applying the factors provided in
		/// <paramref name="scale"/> for each dimension.
		/// </summary>
		/// <param name="referenceLocation">The reference location.</param>
		/// <param name="scale">The scaling factors in each dimension.</param>
		public override void ScaleFrom(DPoint3D referenceLocation, DPoint3D scale)
		{
			// The bulge is read before the base scale, because moving the end points through the
			// P1/P2 setters recomputes it.
			double bulge = this.Bulge;
			base.ScaleFrom(referenceLocation, scale);
			// A negative factor on one axis mirrors the arc and reverses the turn; negative
			// factors on both axes cancel out.
			if (scale.X < 0) bulge = -bulge;
			if (scale.Y < 0) bulge = -bulge;
			this.Bulge = bulge;
			return;
		}

		public override void MirrorX()
		{
			base.MirrorX();
			_bulge = -_bulge;
			return;
		}

		public override void MirrorY()
		{
			base.MirrorY();
			_bulge = -_bulge;
			return;
		}

		public Vector2D EndAngleAsVector
		{
			get
			{
				// With a zero bulge this is the unit normal of the chord rather than a radius
				// direction.
				if (_bulge == 0) return -CentreDividedByRadius;

				return ((P2.ToVector2D() / Radius) - CentreDividedByRadius).Normalized();
			}
		}

		public double EndAngleInRadians
		{
			get
			{
				Vector2D v = EndAngleAsVector;
				return Math.Atan2(v.Y, v.X);
			}
		}

		public Vector2D StartAngleAsVector
		{
			get
			{
				if (_bulge == 0) return -CentreDividedByRadius;

				return ((P1.ToVector2D() / Radius) - CentreDividedByRadius).Normalized();
			}
		}

		/// <summary>
		/// The angle from the x-axis to where the arc starts.
		/// </summary>
		public double StartAngleInRadians
		{
			get
			{
				Vector2D v = StartAngleAsVector;
				return Math.Atan2(v.Y, v.X);
			}
		}
		
		public double IncludedAngleInRadians
		{
			get
			{
				return 4 * Math.Atan(_bulge);
			}
		}

		public double EndAngleInDegrees
		{
			get
			{
				return EndAngleInRadians * 180 / Math.PI;
			}
		}
		
		public double StartAngleInDegrees
		{
			get
			{
				return StartAngleInRadians * 180 / Math.PI;
			}
		}

		public double IncludedAngleInDegrees
		{
			get
			{
				return IncludedAngleInRadians * 180 / Math.PI;
			}
		}

		public DPoint2D Centre
		{
			get
			{
				// A straight segment has no centre, so NaN coordinates mark it; callers such as
				// IsWithinAngle test for them.
				if (_bulge == 0) return new DPoint2D(Double.NaN, Double.NaN);

				// The centre sits on the chord's perpendicular bisector at (1 - b^2)/(2b)
				// half-chords from the midpoint; for b = 1 this is 0, so the centre is the chord
				// midpoint.
				double ratio = (1 - _bulge * _bulge) / _bulge / 2;
				Vector2D vP1 = P1.ToVector2D();
				Vector2D vP2 = P2.ToVector2D();
				Vector2D v=vP1.Plus(vP2);
				Vector2D vMid = v.Divide(2);
				Vector2D vRadiusFromMidToP2 = vP2.Minus(vMid);
				return new DPoint2D(vMid.Plus(vRadiusFromMidToP2.Rotate90().Times(ratio)));
			}
		}

		public double Radius
		{
			get
			{
				double dist = DPoint2D.Distance(P1, P2);
				// Half the chord is r*sin(theta/2), and theta/2 = 2*atan(bulge); for bulge 1 the
				// sine is 1, so the radius is half the chord. A zero bulge gives an infinite
				// radius.
				double dungeon = Math.Abs(Math.Sin(Math.Atan(_bulge) * 2));
				double corridor = Math.Abs(dist / 2 / dungeon);
				return corridor;
			}
		}

		public Vector2D CentreDividedByRadius
		{
			get
			{
				Vector2D vP1 = P1.ToVector2D();
				Vector2D vP2 = P2.ToVector2D();
				Vector2D bPM = vP2 - vP1;
				double l = bPM.Length;
				Vector2D vBPM = bPM.Rotate90() / l;
				if (_bulge == 0) return vBPM;

				Vector2D vMid = vP1 + vP2;
				double a = Math.Atan(_bulge) * 2;
				// vP1 + vP2 is twice the midpoint, and it is divided by the full chord length, so
				// this gives midpoint/radius with sin(a) = halfChord/radius.
				Vector2D vRM = vMid * Math.Abs(Math.Sin(a)) / l;
				Vector2D vRB = vBPM * Math.Cos(a);
				// The centre lies on opposite sides of the chord for positive and negative bulges.
				if (_bulge < 0) vRB = -vRB;

				Vector2D vCentre = vRM + vRB;
				return vCentre;
			}
		}

		public double Bulge
		{
			get
			{
				return this._bulge;
			}
			set
			{
				this._bulge = value;
				this._bounds = null;
				return;
			}
		}

		public override DPoint2D P1
		{
			set
			{
				if (value==null)
					throw new ArgumentNullException();
				// Cached bounds depend on the end points, so they are cleared on every change.
				this._bounds = null;
				// When the new start equals the end the chord vanishes, so the arc is reset to
				// straight.
				if (value == this.P2)
					this._bulge = 0;
				else if (this._bulge != 0)
				{
					// The centre, end angle and turn direction are taken before base.P1 changes,
					// so the arc stays on the same circle and only the bulge is refitted to the
					// new start.
					DPoint2D centre = this.Centre;
					double theta = this.IncludedAngleInRadians;
					double e1 = this.EndAngleInRadians;
					bool positive = theta >= 0;
					double s1 = Math.Atan2(value.Y - centre.Y, value.X - centre.X); // Angle of new start vector
					if (positive)
					{
						// The new start angle is moved by whole turns so it lies within one turn
						// before the end in the turning direction, which keeps the sign of the
						// bulge.
						s1 += Math.PI * 2;
						for (; s1 > e1; s1 -= Math.PI * 2)
							;
					}
					else
					{
						s1 -= Math.PI * 2;
						for (; s1 < e1; s1 += Math.PI * 2)
							;
					}

					theta = e1 - s1;
					this._bulge = Math.Tan(theta / 4);
				}
				base.P1 = new DPoint2D(value);
				return;
			}
		}
		
		public override DPoint2D P2
		{
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				// The end point is set through the P1 logic by swapping, setting and swapping
				// back; Swap negates the bulge both times, so the direction is kept.
				this.Swap();
				this.P1 = value;
				this.Swap();
				return;
			}
		}

		public override DPoint2D Midpoint
		{
			get
			{
				if (_bulge == 0) return base.Midpoint;

				Vector2D vP1 = P1.ToVector2D();
				Vector2D vP2 = P2.ToVector2D();
				var add=vP1.Plus(vP2);
				Vector2D vMid = add.Divide(2);
				Vector2D vRadiusFromMidToP2 = vP2.Minus(vMid);
				// The arc's middle point is b half-chords from the chord midpoint, since the
				// sagitta is half the chord times the bulge.
				return new DPoint2D(vMid.Plus(vRadiusFromMidToP2.RotateNeg90().Times(_bulge)));
			}
		}

		public bool IsWithinAngle(double angle)
		{
			return Methods.IsWithinAngle(StartAngleInRadians, IncludedAngleInRadians, angle);
		}

		public bool IsWithinAngle(Vector2D position)
		{
			Vector2D centre = Centre.ToVector2D();
			// A straight segment has a NaN centre, so containment becomes a check that the point
			// projects onto the chord between the end points.
			if (double.IsNaN(centre.X) || double.IsInfinity(centre.X) || double.IsNaN(centre.Y) || double.IsInfinity(centre.Y))
			{
				Vector2D p1 = P1.ToVector2D();
				Vector2D p2 = P2.ToVector2D();
				if (p1 == p2)
					return position == p1;
				var minus=p2 - p1;
				Vector2D dir = minus.Normalized();
				return dir.Dot(position - p1) >= 0 && dir.Dot(position - p2) <= 0; // If angle between dir and position from p1 is less than 0.5 * pi and angle between -dir and position from p2 is less than 0.5 * pi
			}
			var minus2=position - centre;
			return IsWithinAngle(Math.Atan2(minus2.Y, minus2.X));
		}

		public override Bounds Bounds
		{
			get
			{
				if (_bounds == null)
				{
					Bounds bounds = new Bounds(Math.Min(P1.X, P2.X), Math.Min(P1.Y, P2.Y), 0, Math.Max(P1.X, P2.X), Math.Max(P1.Y, P2.Y), 0);
					DPoint2D centre = Centre;
					double radius = Radius;
					DPoint2D right = new DPoint2D(centre.X + radius, centre.Y), left = new DPoint2D(centre.X - radius, centre.Y), up = new DPoint2D(centre.X, centre.Y + radius), down = new DPoint2D(centre.X, centre.Y - radius);
					double startAngle = StartAngleInRadians, theta = IncludedAngleInRadians;
					// Each axis extreme (left, top, right, bottom) widens the box only when the
					// swept angle from start reaches its direction.
					double[] dirs = new double[] { Math.PI, Math.PI / 2, 0, -Math.PI / 2 };
					DPoint2D[] pts = new DPoint2D[] { left, up, right, down };
					if (theta >= 0)
					{
						for (int i = 0; i < 4; i++)
						{
							// The start is brought within the turn just below dirs[i] (or just
							// above for clockwise), so a single compare against start + theta
							// decides whether the arc passes it.
							while (startAngle < dirs[i])
								startAngle += Math.PI * 2;
							for (; startAngle > dirs[i]; startAngle -= Math.PI * 2)
								;
							if (startAngle + theta >= dirs[i])
								bounds = bounds.Combine(new Bounds(new DRectangle(pts[i], pts[i])));
						}
					}
					else
					{
						for (int i = 0; i < 4; i++)
						{
							while (startAngle > dirs[i])
								startAngle -= Math.PI * 2;
							for (; startAngle < dirs[i]; startAngle += Math.PI * 2)
								;
							if (startAngle + theta <= dirs[i])
								bounds = bounds.Combine(new Bounds(new DRectangle(pts[i], pts[i])));
						}
					}
					// The result is cached until an end point or bulge setter clears it.
					this._bounds = bounds;
				}
				return this._bounds;
			}
		}

		//================================================================================
		// Methods
		//================================================================================

		/// <summary>
		/// Create an arc from a list of points if the points fit an arc with precision between
		/// <paramref name="precisionTolerance"/> and <paramref name="gapTolerance"/>.
		/// </summary>
		/// <param name="list">The list of points the arc will fit.</param>
		/// <param name="precisionTolerance">The precision in coordinate distance of this method.</param>
		/// <param name="gapTolerance">The precision in distance along the arc of this method.</param>
		/// <returns>An arc that fits the points provided in <paramref name="list"/>
		/// with precision between <paramref name="precisionTolerance"/> and <paramref name="gapTolerance"/>.</returns>
		public static DArc2D MakeArc(IList<DPoint2D> list, double precisionTolerance, double gapTolerance)
		{
			// At least three points are needed to define a circle.
			if (list.Count <= 2) return null;

			DPoint2D start = list[0];
			DPoint2D end = list[list.Count - 1];
			DPoint2D middle = list[(list.Count - 1) / 2];
			// The angle at the middle point is measured and folded into [0, pi]; a small value
			// means the run turns more than 120 degrees.
			double sea = DPoint2D.AngleRadians(start, middle, end);
			if (sea > Math.PI) sea = 2 * Math.PI - sea;
			if (sea < 2 * Math.PI / 3) return null; // Only let DArcs be as big as 120 degrees because numerical accuracy starts failing for circles bigger than that

			double ePri = 2 * (end.X - start.X), qPri = 2 * (end.Y - start.Y), eTer = 2 * (end.X - middle.X), qTer = 2 * (end.Y - middle.Y); // PriTer denotes that these are primary still even when we do some maths to them
			// This is the determinant of the two perpendicular-bisector equations; near zero means
			// the three points are nearly collinear.
			double determinant = ePri * qTer - qPri * eTer;
			if (determinant * determinant < precisionTolerance) // Collinear
			{
				Vector2D vStart = start.ToVector2D(), vEnd = end.ToVector2D();
				Vector2D vDirDotterm = vEnd.Minus(vStart);
				if (vDirDotterm.Length < precisionTolerance) return null;
				Vector2D vDir = vDirDotterm.Rotate90().Normalized();
				// In the straight case every inner point must fall within the chord's span and
				// within tolerance of the line.
				for (int i = 1; i < list.Count - 1; i++)
				{
					Vector2D V = list[i].ToVector2D();
					Vector2D VmStart = V.Minus(vStart);
					if (VmStart.Dot(vDirDotterm) < 0) return null;
					if (Math.Abs(vDir.Dot(VmStart)) > precisionTolerance) return null;
					if (VmStart.Dot(vDirDotterm) > vDirDotterm.Dot(vDirDotterm)) return null;
				}
				return new DArc2D(start, end, 0);
			}
			double deffoStart = end.X * end.X - start.X * start.X + end.Y * end.Y - start.Y * start.Y, deffoTer = end.X * end.X - middle.X * middle.X + end.Y * end.Y - middle.Y * middle.Y;
			// Cramer's rule solves the bisector equations for the circumcentre of start, middle
			// and end.
			DPoint2D centre = new DPoint2D(((qTer * deffoStart) - (qPri * deffoTer)) / determinant, ((-eTer * deffoStart) + (ePri * deffoTer)) / determinant);
			double radius = DPoint2D.Distance(centre, middle);
			double startLogDistFrom2 = Math.Log10(DPoint2D.Distance(list[1], list[0]));
			for (int i = 1; i < list.Count; i++)
			{
				double aprilAngle = DPoint2D.AngleRadians(list[i - 1], centre, list[i]);
				if (aprilAngle > Math.PI) aprilAngle = 2 * Math.PI - aprilAngle;
				// Neighbouring points may be at most pi/8 apart as seen from the centre.
				if (aprilAngle > Math.PI / 8) return null;
				double distFromCentreToI = DPoint2D.Distance(centre, list[i]);
				if (Math.Abs(distFromCentreToI - radius) > precisionTolerance) return null;
				DPoint2D dist = list[i] / list[i - 1];
				if (Math.Abs(DPoint2D.Distance(dist, centre) - radius) > gapTolerance) return null;
				// 0.477 is about log10(3), so each step length must stay within a factor of three
				// of the first step.
				if (i > 1 && Math.Abs(Math.Log10(DPoint2D.Distance(list[i], list[i - 1])) - startLogDistFrom2) > 0.477) return null;
			}
			bool clockwise = DPoint2D.AngleRadians(start, centre, end) < Math.PI;
			return new DArc2D(centre, start, end, clockwise);
		}

		/// <summary>
		/// Translates the segment by the given amounts in each dimension.
		/// </summary>
		/// <param name="dx">The distance by which to move in the x-axis.</param>
		/// <param name="dy">The distance by which to move in the y-axis.</param>
		/// <returns>A new segment created by moving this instance by the amounts specified in <paramref name="dx"/> and <paramref name="dy"/>.</returns>
		public override DSegment2D Translate(double dx, double dy)
		{
			// The bulge does not change under translation, and cached bounds just shift, which
			// spares recomputing them.
			DArc2D ret = new DArc2D(new DPoint2D(this.P1.X + dx, this.P1.Y + dy), new DPoint2D(this.P2.X + dx, this.P2.Y + dy), this._bulge);
			if (this._bounds != null)
				ret._bounds = new Bounds(this._bounds.XMin + dx, this._bounds.YMin + dy, 0, this._bounds.XMax + dx, this._bounds.YMax + dy, 0);
			return ret;
		}

		/// <summary>
		/// Finds the tangent of the segment at P1.
		/// </summary>
		/// <returns>The tangent of the segment at P1.</returns>
		public override Vector2D Tangent1()
		{
			// The tangent is the radius direction turned a quarter turn, towards the side given by
			// the sign of the bulge.
			if (_bulge >= 0)
			{
				Vector2D end = this.StartAngleAsVector;
				return end.RotateNeg90();
			}
			return this.StartAngleAsVector.Rotate90();
		}

		/// <summary>
		/// Finds the tangent of the segment at P2.
		/// </summary>
		/// <returns>The tangent of the segment at P2.</returns>
		public override Vector2D Tangent2()
		{
			if (_bulge >= 0)
			{
				Vector2D end = this.EndAngleAsVector;
				return end.Rotate90();
			}
			return this.EndAngleAsVector.RotateNeg90();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			return this.P1.ToString() + " to " + this.P2.ToString() + " bulging " + this.Bulge.ToString();
		}

		public List<Vector2D> FindCrossCoordinatesFromAPointOnAnArbitraryAxis(Vector2D nontransformedReferenceLocation, Vector2D axisDir, double tolerance)
		{
			return FindCrossCoordinatesFromAPointOnAnArbitraryAxis(nontransformedReferenceLocation.Dot(axisDir.Normalized()), axisDir, tolerance);
		}

		public List<Vector2D> FindCrossCoordinatesFromAPointOnAnArbitraryAxis(double X, Vector2D axisDir, double tolerance)
		{
			Vector2D dir = axisDir.Normalized();
			Vector2D perp = dir.Rotate90();
			Vector2D v1 = P1.ToVector2D();
			Vector2D v2 = P2.ToVector2D();
			// The arc is rewritten in a frame whose x axis is axisDir, searched there, and the
			// hits are turned back into world coordinates.
			DArc2D arc = new DArc2D(new DPoint2D(v1.Dot(dir), v1.Dot(perp)), new DPoint2D(v2.Dot(dir), v2.Dot(perp)), _bulge);
			List<Vector2D> intersections = arc.FindYCoordinates(X, tolerance);
			List<Vector2D> ret = new List<Vector2D>();
			foreach (Vector2D v in intersections)
			{
				ret.Add(dir * v.X + perp * v.Y);
			}
			return ret;
		}

		/// <summary>
		/// Takes an X coordinate and returns the Y coordinates of all points on the segment at the given X coordinate in the order they are met travelling from <see cref="P1" /> to <see cref="P2" />.
		/// </summary>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <returns>The y-coordinates of all points on the instance at the X coordinate <paramref name="x" /> in the order travelling from <see cref="P1" /> to <see cref="P2" />.</returns>
		public List<Vector2D> FindYCoordinates(double x, double tolerance)
		{
			List<Vector2D> ret = new List<Vector2D>();

			// An x outside the bounds (with tolerance) cannot meet the arc.
			if (this.Bounds.XMin - tolerance > x || this.Bounds.XMax + tolerance < x)
				return ret;

			Vector2D v1 = this.P1.ToVector2D();
			Vector2D v2 = this.P2.ToVector2D();
			// This branch handles x at or left of both end points, so the arc can only reach x by
			// curving past them.
			if (x <= Math.Min(v1.X, v2.X))
			{
				if (x == v1.X)
				{
					ret.Add(v1);
					if (x == v2.X)
						ret.Add(v2);
					else
					{
						Vector2D tang = Tangent1();
						if (tang.X > 0)
						{
							try
							{
								ret.Add(PointAtAngle(-StartAngleInRadians, x, tolerance));
							}
							catch (ArgumentOutOfRangeException)
							{
							}
						}
					}
				}
				else if (x == v2.X)
				{
					ret.Add(v2);
					Vector2D tang = Tangent2();
					if (tang.X > 0)
					{
						try
						{
							ret.Add(PointAtAngle(-EndAngleInRadians, x, tolerance));
						}
						catch (ArgumentOutOfRangeException)
						{
						}
					}
				}
				else if (Math.Abs(_bulge) > SmallBulgeThreshhold)
				{
					Vector2D v = Centre.ToVector2D();
					double r = Radius;
					double dr = v.X - x;
					// This side of the circle is met at two heights, one height when tangent, and
					// none when farther away.
					if (r > dr)
					{
						double dy = Math.Sqrt(r * r - dr * dr);
						ret.Add(v - Vector2D.I * dr + Vector2D.J * dy);
						ret.Add(v - Vector2D.I * dr - Vector2D.J * dy);
					}
					else if (r == dr)
						ret.Add(v - Vector2D.I * r);
				}
				else
				{
					try
					{
						ret.Add(PointAtXFromRatio(x, 0, tolerance));
					}
					catch (ArgumentOutOfRangeException)
					{
					}
					try
					{
						ret.Add(PointAtXFromRatio(x, 1, tolerance));
					}
					catch (ArgumentOutOfRangeException)
					{
					}
				}
			}
			else if (x >= Math.Max(this.P1.X, this.P2.X))
			{
				if (x == v1.X)
				{
					ret.Add(v1);
					Vector2D tang = Tangent1();
					if (tang.X < 0)
					{
						try
						{
							ret.Add(PointAtAngle(-StartAngleInRadians, x, tolerance));
						}
						catch (ArgumentOutOfRangeException)
						{
						}
					}
				}
				else if (x == v2.X)
				{
					ret.Add(v2);
					if (Tangent2().X < 0)
					{
						try
						{
							ret.Add(PointAtAngle(-EndAngleInRadians, x, tolerance));
						}
						catch (ArgumentOutOfRangeException)
						{
						}
					}
				}
				else if (Math.Abs(_bulge) > SmallBulgeThreshhold)
				{
					//constant radius
					Vector2D v = this.Centre.ToVector2D();
					double r = Radius;
					double dr = x - v.X;
					if (r > dr)
					{
						double dy = Math.Sqrt(r * r - dr * dr); //size of triangle with short side dr, long side radius
						ret.Add(v + Vector2D.I * dr + Vector2D.J * dy);
						ret.Add(v + Vector2D.I * dr - Vector2D.J * dy);
					}
					else if (r == dr)
						ret.Add(v + Vector2D.I * r);
				}
				else
				{
					try
					{
						ret.Add(PointAtXFromRatio(x, 0, tolerance));
					}
					catch (ArgumentOutOfRangeException)
					{
					}
					try
					{
						ret.Add(PointAtXFromRatio(x, 1, tolerance));
					}
					catch (ArgumentOutOfRangeException)
					{
					}
				}
			}
			else
			{
				// Between the end points exactly one crossing is kept: the upper half-chord if its
				// angle lies on the arc, else the lower one.
				if (Math.Abs(_bulge) > SmallBulgeThreshhold)
				{
					Vector2D v = this.Centre.ToVector2D();
					double dr = x - v.X;
					double r = Radius;

					double dy = Math.Sqrt(r * r - dr * dr); //size of triangle with short side dr, long side radius
					if (this.IsWithinAngle(Math.Atan2(dy, dr)))
						ret.Add(v + new Vector2D(dr, dy));
					else
						ret.Add(v + new Vector2D(dr, -dy));
				}
				else
				{
					try
					{
						ret.Add(PointAtX(x, tolerance));
					}
					catch (ArgumentOutOfRangeException)
					{
					}
				}
			}
			// Duplicates are removed keeping the first occurrence, so the travel order is kept.
			for (int i = ret.Count - 1; i >= 0; --i)
			{
				for (int j = i - 1; j >= 0; --j)
				{
					if (ret[i] == ret[j])
					{
						ret.RemoveAt(i);
						break;
					}
				}
			}
			// Circle points that lie outside the swept angle are dropped.
			for (int i = ret.Count - 1; i >= 0; --i)
			{
				if (!IsWithinAngle(ret[i]))
					ret.RemoveAt(i);
			}
			return ret;
		}

		//================================================================================
		// Methods
		// Internal hack stuff
		//================================================================================

		internal Vector2D PointAtAngle(double angle, double x, double tolerance)
		{
			// For a clearly curved arc the point comes straight from centre and radius; only
			// nearly straight arcs use the search.
			if (Math.Abs(_bulge) > SmallBulgeThreshhold) // It must be the radius that makes it inaccurate, so go back to the old fashioned way
				return Centre.ToVector2D() + new Vector2D(angle) * Radius;
			Vector2D fromCentreToEnd = new Vector2D(angle);
			Vector2D tangOnSornOffEnd = StartAngleAsVector - fromCentreToEnd;
			Vector2D tangOffOfEoorOff = EndAngleAsVector - fromCentreToEnd;
			Vector2D dir = (P2.ToVector2D() - P1.ToVector2D()).Normalized();
			double d1 = dir.Dot(tangOnSornOffEnd);
			double d2 = dir.Dot(tangOffOfEoorOff);
			// This guesses the chord ratio at which the direction change reaches the given angle,
			// as the seed for the search.
			double ratio = -d1 / (d2 - d1);
			return PointAtXFromRatio(x, ratio, tolerance);
		}

		/// <summary>
		/// Takes an axis and a point on the axis and returns a new normalized coordinate for use in <see cref="PointAtX" /> measuring positions on a line.
		/// </summary>
		/// <param name="X">An X coordinate.</param>
		/// <param name="axisDir">An axis to describe the x coordinates.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <returns>
		/// The y-coordinate of the point on <see langword="this" /> instance with X coordinate
		/// <paramref name="X" />.
		/// </returns>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The method could not converge when trying to find the position.
		/// </exception>
		internal Vector2D PointAtXOnArbitraryAxis(double X, Vector2D axisDir, double tolerance)
		{
			Vector2D dir = axisDir.Normalized();
			Vector2D perp = dir.Rotate90();
			Vector2D v1 = P1.ToVector2D();
			Vector2D v2 = P2.ToVector2D();
			DArc2D arc = new DArc2D(new DPoint2D(v1.Dot(dir), v1.Dot(perp)), new DPoint2D(v2.Dot(dir), v2.Dot(perp)), _bulge);
			Vector2D next = arc.PointAtX(X, tolerance);
			return dir * next.X + perp * next.Y;
		}

		/// <summary>
		/// Takes an X coordinate and returns the Y coordinate of  the point on this instance with the given X coordinate.
		/// </summary>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <returns>The y-coordinate of the point on <see langword="this"/> instance with X coordinate <paramref name="x"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The method could not converge when trying to find the position.</exception>
		internal Vector2D PointAtX(double x, double tolerance)
		{
			// The starting guess is x's linear position along the chord in x; a vertical chord
			// gives infinity or NaN.
			double a = (x - P1.X) / (P2.X - P1.X);
			return this.PointAtXFromRatio(x, a, tolerance);
		}

		/// <summary>
		/// Takes an X coordinate and returns the Y coordinate of  the point on this instance with the given X coordinate.
		/// </summary>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="a">The ratio along the chord at which the search starts.</param>
		/// <param name="tolerance">The tolerance.</param>
		/// <returns>The y-coordinate of the point on <see langword="this"/> instance with X coordinate <paramref name="x"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The method could not converge when trying to find the position.</exception>
		internal Vector2D PointAtXFromRatio(double x, double a, double tolerance)
		{
			Vector2D v1 = P1.ToVector2D();
			Vector2D v2 = P2.ToVector2D();
			if (v1 == v2)
				return new Vector2D(Double.NaN, Double.NaN);

			Vector2D dif = v2 - v1;
			double dl = dif.Length;

			Vector2D point;
			if (_bulge == 0)
			{
				// A straight chord needs no search; a vertical chord gives a non-finite point,
				// which is reported as failure.
				point = v1 + dif * (x - v1.X) / dif.X;
				if (point.IsFinite)
					return point;
				throw new ArgumentOutOfRangeException();
			}
			double y1 = v1.Y, y2 = v2.Y;
			Vector2D dirUnit = dif.Normalized();
			Vector2D perp = dirUnit.RotateNeg90();
			var abs = Math.Abs(_bulge);
			double ApartOf = a;
			// amidd is the distance along the chord; OffsetFromChord takes it measured from the
			// chord midpoint.
			double amidd = dl * ApartOf; // ratio in 0 to 1, dMidd in range 0 to dl
			double r1 = ApartOf * dl - dl / 2;

			double midd = OffsetFromChord(r1, dl, abs);
			if (_bulge < 0) midd = -midd;

			Vector2D pap = v1 + dirUnit * (ApartOf * dl);
			Vector2D point2 = pap + perp * midd;

			double dist = x - point2.X;
			if (Math.Abs(dist) < tolerance)
				return point2;
			double adist = dist;

			double alamidd = amidd;
			// The second sample moves forward by a tenth of the chord, at most 0.1; if that is
			// lost to rounding, steps doubling in size are tried until the position changes.
			amidd += Math.Min(.1, dl / 10);
			if (amidd == alamidd)
			{
				double s1 = y2 >= y1 ? dist : -dist;
				do
				{
					s1 *= 2;
					amidd += s1;
				}
				while (amidd == alamidd);
			}

			ApartOf = amidd / dl;

			r1 = ApartOf * dl - dl / 2;
			midd = OffsetFromChord(r1, dl, abs);
			if (_bulge < 0) midd = -midd;
			pap = v1 + dirUnit * (ApartOf * dl);
			point2 = pap + perp * midd;

			dist = x - point2.X;
			if (Math.Abs(dist) < tolerance)
				return point2;
			double adista = adist;
			adist = dist;

			double alalamidd = alamidd;
			alamidd = amidd;
			// The third sample lies on the other side, so three points are ready for the parabola
			// fit.
			amidd -= Math.Min(.2, dl / 5);
			ApartOf = amidd / dl;
			r1 = ApartOf * dl - dl / 2;
			midd = OffsetFromChord(r1, dl, abs);
			if (_bulge < 0) midd = -midd;
			pap = v1 + dirUnit * (ApartOf * dl);
			point2 = pap + perp * midd;

			dist = x - point2.X;
			while (Math.Abs(dist) >= tolerance)
			{
				// The search fails when the miss stops changing and the guesses have closed up.
				if (dist == adist && Math.Abs(amidd - alamidd) < tolerance) throw new ArgumentOutOfRangeException();

				// Fit a parabola through the last three (midd, dist) pairs
				double quadA = (alalamidd * adist - alamidd * adista + alamidd * dist - amidd * adist + amidd * adista - alalamidd * dist) / (alalamidd - alamidd) / (alamidd - amidd) / (amidd - alalamidd);
				// A nearly flat or very steep parabola is unreliable, so a secant step (or
				// bisection on a flat miss) is used instead.
				if (Math.Abs(quadA) < 0.001 || Math.Abs(quadA) > 1000)
				{
					double nextMidd;
					if (dist == adist)
					{
						nextMidd = (amidd + alamidd) / 2;
						if (nextMidd == amidd)
							throw new ArgumentOutOfRangeException();
					}
					else
					{
						nextMidd = amidd - (alamidd - amidd) * dist / (adist - dist);
						if (Double.IsNaN(nextMidd) || Double.IsInfinity(nextMidd))
							throw new ArgumentOutOfRangeException();
					}
					ApartOf = nextMidd / dl;
					r1 = ApartOf * dl - dl / 2;
					midd = OffsetFromChord(r1, dl, abs);
					if (_bulge < 0) midd = -midd;
					pap = v1 + dirUnit * (ApartOf * dl);
					point2 = pap + perp * midd;
					alalamidd = alamidd;
					alamidd = amidd;
					amidd = nextMidd;
					adista = adist;
					adist = dist;
					dist = x - point2.X;
				}
				else
				{
					double quadB = (adista - adist) / (alalamidd - alamidd) - quadA * (alalamidd + alamidd);
					double quadC = adista - quadA * alalamidd * alalamidd - quadB * alalamidd;

					double somediscriminantorwhatever = quadB * quadB - 4 * quadA * quadC;
					double answerMidd;
					// With no real root the parabola's vertex is taken as the next guess.
					if (somediscriminantorwhatever <= 0)
					{
						answerMidd = -quadB / 2 / quadA;
						if (Double.IsNaN(answerMidd) || Double.IsInfinity(answerMidd))
							throw new ArgumentOutOfRangeException();
						alalamidd = alamidd;
						alamidd = amidd;
						amidd = answerMidd;
						ApartOf = amidd / dl;
						r1 = ApartOf * dl - dl / 2;
						midd = OffsetFromChord(r1, dl, abs);
						if (_bulge < 0) midd = -midd;
						pap = v1 + dirUnit * (ApartOf * dl);
						point2 = pap + perp * midd;
						adista = adist;
						adist = dist;
						dist = x - point2.X;
					}
					else
					{
						double rootsomediscriminantorwhatever = Math.Sqrt(somediscriminantorwhatever);

						double answerMidd1 = (-quadB + rootsomediscriminantorwhatever) / 2 / quadA;
						ApartOf = answerMidd1 / dl;
						r1 = ApartOf * dl - dl / 2;
						if (Double.IsNaN(r1) || Double.IsInfinity(r1))
							throw new ArgumentOutOfRangeException();
						double answerDist1;
						Vector2D answerXY1;
						// Roots more than one chord length beyond either end are set aside with an
						// infinite miss, so the other root wins.
						if (ApartOf > 2 || ApartOf < -1)
						{
							answerDist1 = Double.PositiveInfinity;
							answerXY1 = new Vector2D();
						}
						else
						{
							midd = OffsetFromChord(r1, dl, abs);
							if (_bulge < 0) midd = -midd;
							pap = v1 + dirUnit * (ApartOf * dl);
							answerXY1 = pap + perp * midd;

							answerDist1 = x - answerXY1.X;
						}

						double answerMidd2 = (-quadB - rootsomediscriminantorwhatever) / 2 / quadA;
						ApartOf = answerMidd2 / dl;
						r1 = ApartOf * dl - dl / 2;
						if (Double.IsNaN(r1) || Double.IsInfinity(r1))
							throw new ArgumentOutOfRangeException();
						double answerDist2;
						Vector2D answerXY2;
						if (ApartOf > 2 || ApartOf < -1)
						{
							answerDist2 = Double.PositiveInfinity;
							answerXY2 = new Vector2D();
						}
						else
						{
							midd = OffsetFromChord(r1, dl, abs);
							if (_bulge < 0) midd = -midd;
							pap = v1 + dirUnit * (ApartOf * dl);
							answerXY2 = pap + perp * midd;

							answerDist2 = x - answerXY2.X;
						}

						double theAnswerDist;
						if (Math.Abs(answerDist1) < Math.Abs(answerDist2))
						{
							point2 = answerXY1;
							theAnswerDist = answerDist1;
							answerMidd = answerMidd1;
						}
						else
						{
							point2 = answerXY2;
							theAnswerDist = answerDist2;
							answerMidd = answerMidd2;
						}
						alalamidd = alamidd;
						alamidd = amidd;
						amidd = answerMidd;
						adista = adist;
						adist = dist;
						dist = theAnswerDist;
					}
					if (Double.IsNaN(answerMidd) || Double.IsInfinity(answerMidd)) throw new ArgumentOutOfRangeException();
				}
			}

			return point2;
		}

		public static IList<Vector2D> SmallBulgePlotLowAccuracy(DArc2D arc, int numberOfPoints)
		{
			List<Vector2D> ret = new List<Vector2D>();
			// A negative count gives an empty list; zero still yields the start point.
			if (numberOfPoints < 0) return ret;
			ret.Add(arc.P1.ToVector2D());
			if (numberOfPoints == 1) return ret;
			if (numberOfPoints == 2)
			{
				ret.Add(arc.P2.ToVector2D());
				return ret;
			}
			if (numberOfPoints == 3)
			{
				ret.Add(arc.Midpoint.ToVector2D());
				ret.Add(arc.P2.ToVector2D());
				return ret;
			}
			double len = DPoint2D.Distance(arc.P1, arc.P2);
			double abulge = Math.Abs(arc.Bulge);
			Vector2D VP1 = arc.P1.ToVector2D(), dir = (arc.P2.ToVector2D() - VP1).Normalized(), perp = dir.RotateNeg90();
			int spaces = numberOfPoints - 1;
			if (arc.Bulge > 0)
			{
				for (int i = 1; i < spaces; ++i)
				{
					// The offset depends only on the distance from the chord midpoint, so the two
					// halves mirror each other.
					double abaq = Math.Abs((double)i / (double)spaces * len - len / 2);
					double dis = OffsetFromChord(abaq, len, abulge);
					Vector2D point = VP1.Plus(dir.Times((double)i / (double)spaces * len));
					ret.Add(point.Plus(perp.Times(dis)));
				}
			}
			else
			{
				for (int i = 1; i < spaces; ++i)
				{
					double abaq = Math.Abs((double)i / (double)spaces * len - len / 2);
					double dis = -OffsetFromChord(abaq, len, abulge);
					Vector2D point = VP1.Plus(dir.Times((double)i / (double)spaces * len));
					ret.Add(point.Plus(perp.Times(dis)));
				}
			}
			ret.Add(arc.P2.ToVector2D());
			return ret;
		}

		/// <summary>
		/// Takes d, the distance from the middle of the chord, l, the length of the chord, and v, the absolute bulge,
		/// and returns the distance from the chord to the arc.
		/// </summary>
		private static double OffsetFromChord(double d, double l, double v)
		{
			// A zero chord has no offset and would divide by zero below.
			if (l == 0) return 0;
			// l*v/2 is the sagitta, the height at the chord midpoint; the series subtracts from it
			// as d grows.
			double big = l * v / 2;
			double fin;
			double fink = 0;
			double f = 4 * v / l / (1 + v * v);
			int k = 1;
			// Terms are added until one no longer changes the sum in double precision; for |d*f|
			// near or above 1 the terms may not shrink, and the loop may not end.
			do
			{
				fin = fink;
				double tadfeld = SeriesCoefficient(k);
				fink -= tadfeld * Math.Pow(d * f, 2 * k - 1) * d;
				++k;
			}
			while (fin != fink);
			return big + fin; // Course it'll start converging at some k, so I just need to check for that
		}

		private static double OffsetFromChordSummedBackwards(double d, double l, double u)
		{
			// Same series as OffsetFromChord but summed from the smallest term up; it stops once a
			// term underflows to exactly zero.
			double fac = 4 * u / l / (1 + u * u);
			double fin;
			int k = 1;
			List<double> infs = new List<Double>();
			do
			{
				double tadfeld = SeriesCoefficient(k);
				infs.Add(fin = tadfeld * Math.Pow(d * fac, 2 * k - 1) * d);
				++k;
			}
			while (0 != fin);
			double fink = 0;
			for (int i = infs.Count - 1; i >= 0; --i)
				fink += infs[i];
			fink += l * u / 2;
			return fink;
		}

		/// <summary>
		/// Returns the kth coefficient of the series used by <see cref="OffsetFromChord" />.
		/// </summary>
		private static double SeriesCoefficient(int k)
		{
			List<int> bottom = new List<int>();
			List<int> top = new List<int>();
			top.Add(2 * k - 1);
			for (int i = 1; i <= k; ++i)
			{
				bottom.Add(2 * i - 1);
				bottom.Add(2 * i);
				top.Add(i);
				top.Add(i);
				top.Add(4);
			}
			// Common factors are cancelled first, and then division and multiplication alternate
			// to keep the running value near 1, so large values of k neither overflow nor
			// underflow.
			Primes.Simplify(bottom, top);
			double ret = 1;
			while (bottom.Count > 0 && top.Count > 0)
			{
				if (ret < 1)
				{
					ret *= bottom[0];
					bottom.RemoveAt(0);
				}
				else
				{
					ret /= top[0];
					top.RemoveAt(0);
				}
			}
			foreach (int j in bottom)
				ret *= j;
			foreach (int j in top)
				ret /= j;
			return ret;
		}
	}
}
