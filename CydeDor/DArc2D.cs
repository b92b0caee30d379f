using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using RalbeTec;

namespace CydeDor {
    /// <summary>
    /// A planar arc, where the curve instance methods are relative to the arc's plane.
    /// The arc is represented by two points (start and end) and a bulge. Bounds are computed lazily.
    /// This arc is described in a right-hand coordinate system where X axis is to the right and the Y axis is up.
    /// Angles are in degrees. Directions start at zero and increase counterclockwise.
    /// </summary>
    [ProtoBuf.ProtoContract(UseProtoMembersOnly=true)] [ProtoBuf.ProtoInclude(7,typeof(DArc3D))]
    [Serializable]
    public class DArc2D:DSegment2D {
        /// <summary>
        /// Arcs with |bulge| at or below this value count as nearly flat in the intersection code,
        /// which then uses the chord-based search instead of centre and radius. The field is static
        /// and writable, so a change affects every arc.
        /// </summary>
        public static double SmallBulgeThreshhold = 0.0001;

		private const double TWOPI = 2.0 * Math.PI;

        /// <summary>
        /// Protobuf numbers 1 and 2, plus 7 for DArc3D, identify stored data; renumbering breaks
        /// reading data written earlier.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        private Bounds _bounds = null;

        /// <summary>
        /// The tangent of a quarter of the included angle.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        private double _bulge = 0.0;

        #region Construction methods. convert 3-point to arc. add Swap();
        /// <summary>
        /// Initializes a new instance of the DArc2D class.
        /// </summary>
        /// <param name="point1">x and y coordinates of the start point.</param>
        /// <param name="point2">x and y coordinates of the end point.</param>
        /// <param name="bulge">The tangent of a quarter of the included angle.</param>
        public DArc2D(DPoint2D point1,DPoint2D point2,double bulge) {
            if(point1==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
            if(point2==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
            // The base setters are used so the overridden P1/P2, which would recompute the bulge
            // from the current one, are bypassed while the arc is built.
            base.P1=new DPoint2D(point1);
            base.P2=new DPoint2D(point2);
            _bulge=bulge;
        }

        /// <summary>
        /// Initializes a new instance of the DArc2D class.
        /// </summary>
        /// <param name="centre">The center point of arc.</param>
        /// <param name="radius">The radius of the arc.</param>
        /// <param name="startAngleRadians">The angle in radians from the positive X axis to the start of the arc.</param>
        /// <param name="endAngleRadians">The angle in radians from the positive X axis to the end of the arc.</param>
        /// <param name="counterclockwise">True for arcs that sweep counterclockwise.</param>
        public DArc2D(DPoint2D centre,
                      double radius,
            double startAngleRadians,
            double endAngleRadians,
            bool counterclockwise) {
            if(centre==null) throw new ArgumentNullException(Resource_CydeDor.CenterCannotBeNull);
            // The sweep is wrapped to be non-negative for counterclockwise and non-positive for
            // clockwise, so the bulge's sign carries the direction. Equal start and end angles
            // give a zero sweep and bulge, not a full circle.
            double included=endAngleRadians-startAngleRadians;
            if(counterclockwise) {
                while(included<0.0) included+=TWOPI;
            } else {
                while(included>0.0) included-=TWOPI;
            }
            _bulge=Math.Tan(included/4.0);
            base.P1=new DPoint2D(centre.X+radius*Math.Cos(startAngleRadians),
            centre.Y+radius*Math.Sin(startAngleRadians));
            base.P2=new DPoint2D(centre.X+radius*Math.Cos(endAngleRadians),
            centre.Y+radius*Math.Sin(endAngleRadians));
        }

        /// <summary>
        /// Construct an DArc2D from intersections
        /// </summary>
        /// <param name="centre">The center of the arc.</param>
        /// <param name="point1">The start point.</param>
        /// <param name="point2">The end point.</param>
        /// <param name="counterclockwise">Specify the direction of the arc. True is CCW.</param>
        public DArc2D(DPoint2D centre,
                      DPoint2D point1,
            DPoint2D point2,
            bool counterclockwise) {
            if(centre==null) throw new ArgumentNullException(Resource_CydeDor.CenterCannotBeNull);
            if(point1==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
            if(point2==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
            base.P1=new DPoint2D(point1);
            base.P2=new DPoint2D(point2);
            // angle1 is moved by whole turns until angle2-angle1 has the requested sign. Ends at
            // the same angle give a zero bulge.
            var angle1=Math.Atan2(point1.Y-centre.Y,point1.X-centre.X);
            var angle2=Math.Atan2(point2.Y-centre.Y,point2.X-centre.X);
            if(counterclockwise) {
                while(angle1>angle2) angle1-=TWOPI;
            } else {
                while(angle1<angle2) angle1+=TWOPI;
            }
            var incl=angle2-angle1;
            _bulge=Math.Tan(incl/4.0);

        }

        /// <summary>
        /// Construct an DArc2D from a given centerpoint, start angle and the included angle
        /// </summary>
        /// <param name="centre">The center of the arc.</param>
        /// <param name="radius">The radius of the arc.</param>
        /// <param name="startAngleRadians">The angle in radians from the positive X axis to the start of the arc.</param>
        /// <param name="inclAngleRadians">The included angle in radians.</param>
        public DArc2D(DPoint2D centre,
                      double radius,
            double startAngleRadians,
            double inclAngleRadians) {
            if(centre==null) throw new ArgumentNullException(Resource_CydeDor.CenterCannotBeNull);
            // The included angle is used as given, so its sign sets the direction.
            _bulge=Math.Tan(inclAngleRadians/4.0);
            var endandle=startAngleRadians+inclAngleRadians;
            base.P1=new DPoint2D(centre.X+radius*Math.Cos(startAngleRadians),
                            centre.Y+radius*Math.Sin(startAngleRadians));
            base.P2=new DPoint2D(centre.X+radius*Math.Cos(endandle),
                            centre.Y+radius*Math.Sin(endandle));
        }

        /// <summary>
        /// Construct an DArc2D from the point1, point2 and signed radius
        /// </summary>
        /// <param name="point1">Point1.</param>
        /// <param name="point2">Point2.</param>
        /// <param name="radius">Radius.</param>
        /// <param name="theta">The polarity of theta is used to determine if the arc is clockwise or counter-
        /// clockwise.</param>
        public DArc2D(DPoint2D point1,DPoint2D point2,double radius,double theta) {
            // halfdist is the sine of half the sweep: half chord over radius. Asin keeps it within
            // ±90 degrees, so only arcs up to a half circle result, and |halfdist| above 1 gives
            // NaN. Example: chord 2 and radius 1 give Asin(1) = 90°, so the bulge is tan 45° = 1.
            double halfdist=DPoint2D.Distance(point1,point2)/2.0/radius;

            // A negative theta reverses the direction, as does a negative radius; both negative
            // cancel.
            if(theta<0) halfdist=-halfdist;
            base.P1=new DPoint2D(point1);
            base.P2=new DPoint2D(point2);
            _bulge=Math.Tan(Math.Asin(halfdist)/2.0);
        }

        /// <summary>
        /// Construct an DArc2D from the three given points (start, mid, end)
        /// </summary>
        /// <param name="point1">Start point.</param>
        /// <param name="midPoint">Mid point.</param>
        /// <param name="point2">End point.</param>
        public DArc2D(DPoint2D point1,DPoint2D midPoint,DPoint2D point2) {
            if(point1==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
            if(point2==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
            if(midPoint==null) throw new ArgumentNullException(Resource_CydeDor.MidPointCannotBeNull);

            base.P1=point1.Clone();
            base.P2=point2.Clone();
            _bulge=Get3PointBulgeV2(point1,midPoint,point2);
        }

        /// <summary>
        /// Initializes a new instance of the DArc2D class using the given DArc2D as a model.
        /// </summary>
        /// <param name="arc">The arc.</param>
        public DArc2D(DArc2D arc) {
            // The cached bounds are not copied, so the copy builds its own on first use.
            if(arc==null) throw new ArgumentNullException(Resource_CydeDor.ArcCannotBeNull);
            base.P1=new DPoint2D(arc.P1);
            base.P2=new DPoint2D(arc.P2);
            _bulge=arc._bulge;
        }

        /// <summary>
        /// Makes a new object of two zero points and a zero bulge.
        /// </summary>
        public DArc2D() {
            base.P1=new DPoint2D();
            base.P2=new DPoint2D();
            _bulge=0.0;
        }
        #endregion Construction methods

        #region Basic Manipulation -- Swap();
        /// <summary>
        /// Swaps the start and end point and negates the bulge.
        /// Notes: This does not affect the end points bounds because they stay where they are.
        /// Also Swap() does not affect the arc's plane because Z1 Z2 have not been swapped.
        /// </summary>
        public override void Swap() {
            base.Swap();
            // Running from P2 to P1 covers the same points in the opposite sense, so the sweep
            // changes sign.
            _bulge= -_bulge;
        }
        #endregion

        #region Scale Mirror overwrite
        /// <summary>
        /// overwrite;
        /// scale from your scale reference point, like origin or dimension's midPoint
        /// Warning: this will reset '_bounds=null;'
        /// </summary>
        /// <param name="referenceLocation"></param>
        /// <param name="scale"></param>
        public override void ScaleFrom(DPoint3D referenceLocation,DPoint3D scale) {

            var bulgeInverted=Bulge;
            base.ScaleFrom(referenceLocation,scale);
            // A negative factor on one axis is a reflection, which reverses the sweep; two
            // negative factors cancel. The bulge is read before the base call and written after
            // it, so only the factor signs decide it.
            if(scale.X<0.0)  bulgeInverted= -bulgeInverted;
            if(scale.Y<0.0)  bulgeInverted= -bulgeInverted;
            Bulge=bulgeInverted;
        }

        /// <summary>
        /// Mirror object about the x axis. Reflect points about X axis and negate bulge.
        /// Warning: this will reset '_bounds=null;'
        /// </summary>
        public override void MirrorX() {
            base.MirrorX();
            // A reflection reverses the sweep while the end points keep their roles.
            _bulge= -_bulge;
        }

        /// <summary>
        /// Mirror object about the y axis. Reflect points about y axis and negate bulge.
        /// Warning: this will reset '_bounds=null;'
        /// </summary>
        public override void MirrorY() {
            base.MirrorY();
            _bulge= -_bulge;
        }
        #endregion

        #region Variables -- public DPoint2D Centre{get;} , public double Radius{get;}
        /// <summary>
        /// the end point Angle vector, end minus Center
        /// </summary>
        public Vector2D EndAngleAsVector {
            get {
                if(_bulge==0.0)
                    return -CentreDividedByRadius;
                return (P2.ToVector2D()/Radius-CentreDividedByRadius).Normalized();
            }
        }

        /// <summary>
        /// Gets the angle of the end of the arc in Radians measured as Atan2(EndAngleAsVector.Y,EndAngleAsVector.X)
        /// </summary>
        /// <value>The angle of the end of the arc in Radians measured as
        /// Atan2(EndAngleAsVector.Y,EndAngleAsVector.X).</value>
        public double EndAngleInRadians {
            get {
                var v=EndAngleAsVector;
                return Math.Atan2(v.Y,v.X);
            }
        }

        /// <summary>
        /// the start point Angle vector, start minus Center
        /// </summary>
        public Vector2D StartAngleAsVector {
            get {
                if(_bulge==0.0)
                    return -CentreDividedByRadius;
                return (P1.ToVector2D()/Radius-CentreDividedByRadius).Normalized();
            }
        }

        /// <summary>
        /// Gets the angle of the start of the arc in Radians measured as
        /// Atan2(StartAngleAsVector.Y,StartAngleAsVector.X).
        /// </summary>
        /// <value>The angle of the start of the arc in Radians measured as
        /// Atan2(StartAngleAsVector.Y,StartAngleAsVector.X).</value>
        public double StartAngleInRadians {
            get {
                var v=StartAngleAsVector;
                return Math.Atan2(v.Y,v.X);
            }
        }

        /// <summary>
        /// Gets the included angle in radians.
        /// </summary>
        /// <value>The angle of the arc's sweep in Radians.</value>
        public double IncludedAngleInRadians {
            get {
                // A bulge b gives 4*atan(b), strictly between -360 and 360 degrees; b 1 is 180
                // degrees, and a negative b sweeps clockwise.
                return 4*Math.Atan(_bulge);
            }
        }

        /// <summary>
        /// Gets the angle of the end of the arc in degrees measured as Atan2(EndAngleAsVector.Y,EndAngleAsVector.X).
        /// </summary>
        /// <value>The angle of the end of the arc in degrees measured as
        /// Atan2(EndAngleAsVector.Y,EndAngleAsVector.X).</value>
        public double EndAngleInDegrees {
            get {
                return EndAngleInRadians*180/Math.PI;
            }
        }

        /// <summary>
        /// Gets the angle of the start of the arc in degrees measured as
        /// Atan2(StartAngleAsVector.Y,StartAngleAsVector.X).
        /// </summary>
        /// <value>The angle of the start of the arc in degrees measured as
        /// Atan2(StartAngleAsVector.Y,StartAngleAsVector.X).</value>
        public double StartAngleInDegrees {
            get {
                return StartAngleInRadians*180/Math.PI;
            }
        }

        /// <summary>
        /// Gets the inclusive angle in degrees.
        /// </summary>
        /// <value>The angle of the arc's sweep in degrees.</value>
        public double IncludedAngleInDegrees {
            get {
                return IncludedAngleInRadians*180/Math.PI;
            }
        }

        /// <summary>
        /// Gets the center of the arc.
        /// </summary>
        public DPoint2D Centre {
            get {
                // A zero bulge has no finite centre; NaN marks that case, and
                // IsWithinAngle(Vector2D) tests for it.
                if(_bulge==0.0) return new DPoint2D(double.NaN,double.NaN);
                // h = (1-b^2)/(2b) is the centre's distance from the chord midpoint in half-chord
                // units, along the half chord turned by 90 degrees. It follows from R =
                // m(1+b^2)/(2b) minus the sagitta b*m. Its sign flips for |b| above 1 (sweeps
                // beyond 180 degrees), which put the centre on the far side of the chord. Example:
                // P1 (0,0), P2 (2,0) and bulge 1 give h 0 and centre (1,0).
                var h=(1.0-_bulge*_bulge)/_bulge/2;
                var p1=P1.ToVector2D();
                var p2=P2.ToVector2D();
                var chordMid=(p1+p2)/2.0;
                var centre=(chordMid+(p2-chordMid).Rotate90()*h);
                return new DPoint2D(centre);
            }
        }

        /// <summary>
        /// Gets the radius of the arc.
        /// </summary>
        public double Radius {
            get {
                var chordLength=DPoint2D.Distance(P1,P2);
                // Half the sweep is 2*atan(bulge), and the half chord is R times its sine.
                // Example: chord 2 and bulge 1 give sin 90° = 1, so the radius is 1. A zero bulge
                // makes the divisor zero, giving infinity for a nonzero chord.
                var sinClosed=Math.Sin(Math.Atan(_bulge)*2.0);
                return Math.Abs(chordLength/2.0/sinClosed);
            }
        }

        /// <summary>
        /// the vector from start to end and normalized
        /// see the result of
        /// this.Center=this.Radius*this.CenterDividedByRadius
        /// </summary>
        public Vector2D CentreDividedByRadius {
            get {
                var p1=P1.ToVector2D();
                var p2=P2.ToVector2D();
                var chord=p2-p1;
                var length=chord.Length;
                // vecToCenter is the chord's unit normal; a zero-length chord divides by zero
                // here.
                var vecToCenter=chord.Rotate90()/length;
                if(_bulge==0.0) return vecToCenter;
                // fullAngle is half the sweep. After dividing by R, the midpoint term is
                // (p1+p2)*|sin|/length, and the centre's offset from the midpoint is
                // cos(fullAngle) along the normal. The result stays finite as the bulge goes to
                // zero, where it becomes the unit normal. Example: (0,0) to (2,0) with bulge 1
                // gives (1,0), the centre over radius 1.
                var fullAngle=Math.Atan(_bulge)*2.0;
                var common1=(p1+p2)*Math.Abs(Math.Sin(fullAngle))/length;
                var common2=vecToCenter*Math.Cos(fullAngle);
                if(_bulge<0.0)
                    common2=-common2;
                return common1+common2;
            }
        }

        /// <summary>
        /// Gets or sets the tangent of a quarter of the arc's angle.
        /// </summary>
        public double Bulge {
            get {
                return _bulge;
            }
            set {
                _bulge=value;
                _bounds=null;
            }
        }

        /// <summary>
        /// Gets or sets the x and y coordinates of the arc's start point. The Z coordinates of the start and end
        /// points are shared.
        /// NOTE: this setter is not appropriate to you passing arcs around and then changing the start point.
        /// This should be used only while creating the arc. Subsequent changes to the coordinates of either start or
        /// end point will necessarily destroy the arc.
        /// this will renew the Bulge
        /// </summary>
        /// <value>The x and y coordinates of the start point.</value>
        /// <exception cref="ArgumentNullException"></exception>
        public override DPoint2D P1 {
            set {
                if(value==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
                // The cached bounds depend on both ends and are rebuilt on next use.
                _bounds=null;

                // A start placed on the end point (by DPoint2D's ==) leaves no sweep, so the bulge
                // becomes zero.
                if(value==P2) {
                    _bulge=0.0;
                } else if(_bulge!=0.0) {
                    // The bulge is recomputed before base.P1 changes, because Centre and the end
                    // angle are read from the current points. The arc keeps its centre, end point
                    // and direction, and the new start counts by its angle about the centre.
                    var centre=Centre;
                    var angIncl=IncludedAngleInRadians;
                    var angEnd=EndAngleInRadians;
                    var isCCW=angIncl>=0;
                    var angNew=Math.Atan2(value.Y-centre.Y,value.X-centre.X);
                    // The new angle is brought to within one turn before angEnd on the sweep's
                    // side. The new sweep angEnd-angNew is then in [0, 2pi) for counterclockwise
                    // and (-2pi, 0] for clockwise.
                    if(isCCW) {
                        angNew+=TWOPI;
                        while(angNew>angEnd) angNew-=TWOPI;
                    } else {
                        angNew-=TWOPI;
                        while(angNew<angEnd) angNew+=TWOPI;
                    }
                    var lowerAngle=angEnd-angNew;
                    var newBulge=Math.Tan(lowerAngle/4.0);
                    // A new bulge more than 100000 times the old one in magnitude becomes zero;
                    // tan(sweep/4) grows without bound as the new sweep nears a full turn.
                    if(Math.Abs(newBulge)/Math.Abs(_bulge)>100000.0) {
                        newBulge=0.0;
                    }
                    _bulge=newBulge;
                }
                base.P1=new DPoint2D(value);
            }
        }

        /// <summary>
        ///  P1/P2 means Start/End point
        ///  use them only to setting up a new DArc2D
        /// </summary>
        public override DPoint2D P2 {
            set {
                var valueCache=value;
                if(valueCache==null) throw new ArgumentNullException(Resource_CydeDor.PointCannotBeNull);
                // Swapping makes the end the start, so the P1 logic keeps the centre and the other
                // end fixed. The second Swap restores the order and flips the recomputed bulge
                // back to the original direction.
                Swap();
                P1=value;
                Swap();
            }
        }
        #endregion Variables

        #region Methods for arcs,C3PArc,DLine, overwrite and changed!!!
        /// <summary>
        /// Gets the midpoint of the arc.
        /// </summary>
        /// <value>A DPoint2d that defines the midpoint of the arc.</value>
        public override DPoint2D Midpoint {
            get {
                if(_bulge==0.0)
                    return base.Midpoint;
                var p1=P1.ToVector2D();
                var p2=P2.ToVector2D();
                // The arc's middle lies off the chord midpoint by the sagitta, which is the bulge
                // times half the chord; p12 has length half the chord. Example: chord 2 and bulge
                // 1 give 1, the radius of that half circle.
                var mid=(p1+p2)/2;
                var p12=p2-mid;
                var mid1=mid+(p12.RotateNeg90()*_bulge);
                return new DPoint2D(mid1);
            }
        }

        /// <summary>
        /// compute the arc's bulge, Arc Include Angle=4.0*Atan(Bulge)
        /// </summary>
        /// <param name="ArcStart"></param>
        /// <param name="RefPoint"></param>
        /// <param name="ArcEnd"></param>
        /// <returns></returns>
        public static double Get3PointBulgeV2(DPoint2D ArcStart,DPoint2D RefPoint,DPoint2D ArcEnd) {

            //1.compute two vector, use the MF and MFverb
            var MF=(ArcStart.ToVector2D()-ArcEnd.ToVector2D()).Normalized();

            //2.compute all your points' distance to the MF line

            //Radiu=(d^2+2*Bulge*MFDistance*MFDistanceVerb+Bulge^2*MFDistance*MFDistance)/(2*(d+Bulge*MFDistanceVerb))
            //<=>
            //Bulge^2*MFDistance*MFDistance-2*MFDistance*MFDistanceVerb*Radiu*Bulge+(d*d)-(Radiu*2*(d+MFDistanceVerb)=0
            var MFDistance=DPoint2D.Distance(ArcStart,ArcEnd)/2.0;

            //compute the mid point
            var ArcMid=(ArcStart.ToVector2D()+ArcEnd.ToVector2D()).Times(0.5);

            //compute the RefPoint's Distance to ArcMid
            var PointDistance=RefPoint.ToVector2D().Minus(ArcMid).Dot(MF);

            // PointDistance and PointDistanceVerb are the reference point's coordinates p and q
            // along and across the chord, with the chord midpoint as origin.
            var PointDistanceVerb=RefPoint.ToVector2D().Minus(ArcMid).Dot(MF.Rotate90());

            var MFDistanceVerb=PointDistanceVerb;

            // With half chord m and the reference point at (p, q), a = m^2-p^2-q^2. A circle
            // through (-m,0), (m,0) and (p,q) has its centre on the cross axis, and the point z
            // where it meets that axis satisfies q*z^2 + a*z - m^2*q = 0. The three arguments
            // below are these coefficients.
            var a=MFDistance*MFDistance-PointDistance*PointDistance-PointDistanceVerb*PointDistanceVerb;

            var b= -MFDistance*MFDistance*PointDistanceVerb;

            // Dividing the sagitta z by the half chord gives the bulge. Example: half chord 1 and
            // the point at distance 1 across the chord midpoint give a = 0 and z = ±1, so the
            // bulge magnitude is 1, a half circle. A point on the chord line makes q zero and
            // reduces the equation to a*z = 0.
            var Radiu=RalbeTec.Quadratics.AutoSolution1(MFDistanceVerb,a,b)/MFDistance;

            return Radiu;
        }

        /// <summary>
        /// returns a copy of this geometry
        ///
        /// notes about DArc2D
        ///
        /// this function is important for wpf changing, whitch this geometry's instence is malloced in a normal c++-like list;
        ///
        /// don't change from virtual to other types
        /// </summary>
        /// <returns></returns>
        public override DSegment2D Duplicate() {
            // This goes through the copy constructor, so the cached bounds are not carried over.
            return new DArc2D(this);
        }

        //overwrite Get3PointBulge static method from IArc
        public static double Get3PointBulge(DPoint2D ArcStart,DPoint2D RefPoint,DPoint2D ArcEnd) {
            //computer arc center
            //y1-y0/(x1-x0)=-(x1-x0)/(y1-y0)
            //(y1-y0)*(y2-y1)=(x1-x0)*(x2-x1)
            DPoint3D center=new DPoint3D();

            // The centre is where the perpendicular bisectors cross, found from the slopes l and
            // rl of the chords start-ref and ref-end. x = (l*rl*(y0-y2) + rl*(x0+x1) - l*(x1+x2))
            // / (2*(rl-l)), and y comes from the same formula with the axes exchanged.
            double x0=ArcStart.X;
            double x1=RefPoint.X;
            double x2=ArcEnd.X;

            double y0=ArcStart.Y;
            double y1=RefPoint.Y;
            double y2=ArcEnd.Y;

            //if any confusion,
            if(x0==x1) x0+=1e-13;
            // Equal coordinates are nudged by 1e-13 so a slope never divides by zero.
            if(x2==x1) x2+=1e-13;

            //when the arc is straight
            double l=(y1-y0)/(x1-x0);
            double rl=(y2-y1)/(x2-x1);
            // Zero or equal slopes are nudged so the denominator 2*(rl-l) stays nonzero.
            if(l==0) l=1.0e-12;
            if(rl==0) rl=1.0e-12;
            if(rl==l) l+=1.0e-12;
            center.X=(l*rl*(y0-y2)+rl*(x0+x1)-l*(x1+x2))/(2.0*(rl-l));
            //if any confusion,
            if(y0==y1) y0+=1e-13;
            if(y2==y1) y2+=1e-13;

            //when the arc is straight
            l=(x1-x0)/(y1-y0);
            rl=(x2-x1)/(y2-y1);
            if(l==0) l=1.0e-12;
            if(rl==0) rl=1.0e-12;
            if(rl==l) l+=1.0e-12;
            center.Y=(l* rl* (x0-x2)+rl* (y0+y1)-l* (y1+y2))/ (2.0 *(rl-l));

            //compute angle
            double angle1=Math.Atan2(ArcStart.Y-center.Y,ArcStart.X-center.X); //returned value in radians
            double angle3=Math.Atan2(ArcEnd.Y-center.Y,ArcEnd.X-center.X);

            //makes the angle larger than zero
            //CCW:maked the angle larger than zero,else=smaller
            bool ccw=false;

            // The sign of the cross product of end-start and ref-start picks the direction. Zero,
            // from collinear points, takes the ccw branch.
            ccw=Math.Sign((x2-x0)*(y1-y0)-(y2-y0)*(x1-x0))<=0;
            // angle1 is moved by whole turns so that angle3-angle1 is non-negative for ccw and
            // non-positive otherwise. The bulge is the tangent of a quarter of that difference.
            if(ccw) {
                while(angle1>angle3) angle1-=TWOPI;
            } else {
                while(angle1<angle3) angle1+=TWOPI;
            }

            var angle2=angle3-angle1;

            //compute the result
            //_bulge=tan(angle/4)
            var result=Math.Tan(angle2/4.0);

            //if is too large,
            if(Double.IsNaN(result)) {
                // A NaN result is replaced by a fixed magnitude carrying the direction's sign.
                result=0.5774986495569472;
                if(!ccw) result= -result;
            }

            return result;
        }

        /// <summary>
        /// Determines whether an angle (in radians) is within the sweep of a specific arc.
        /// </summary>
        /// <param name="angle">The angle in radians.</param>
        /// <returns>True if the angle is within the angular bounds of the arc.</returns>
        public bool IsWithinAngle(double angle) {
            return Methods.IsWithinAngle(StartAngleInRadians,IncludedAngleInRadians,angle);
        }

        /// <summary>
        /// Determines whether a site is within the angular bounds of the arc. For a circle passes through the point
        /// and the center, returns
        /// true if the location is along P1,Centre,P2; or located between Start and End points in case of straight line.
        /// </summary>
        /// <param name="position">The location.</param>
        /// <returns>True if the location is within the angular bounds of the arc.</returns>
        public bool IsWithinAngle(Vector2D position) {
            var centre=Centre.ToVector2D();
            // A non-finite centre marks a straight arc. The point then passes if its projection on
            // the chord lies between the ends, and a zero-length chord accepts only its own point.
            if(Double.IsNaN(centre.X)||Double.IsInfinity(centre.X)||Double.IsNaN(centre.Y)||Double.IsInfinity(centre.Y)
            ) {
                var start=P1.ToVector2D();
                var end=P2.ToVector2D();
                if(start==end) return position==start;
                var vec=end-start;
                var dir=vec.Normalized();
                return dir.Dot(position-start)>=0.0&&dir.Dot(position-end)<=0.0;
            } else {
                var vec=position-centre;
                return IsWithinAngle(Math.Atan2(vec.Y,vec.X));
            }
        }

        /// <summary>
        /// Gets bounds for this arc.
        /// </summary>
        /// <returns>Minimum and maximum x, y and z coordinates of the arc.</returns>
        public override Bounds Bounds {
            get {
                if(_bounds==(Bounds)null) {
                    var bounds=new Bounds(Math.Min(P1.X,P2.X),Math.Min(P1.Y,P2.Y),0.0,
                    Math.Max(P1.X,P2.X),Math.Max(P1.Y,P2.Y),0.0);
                    // A straight arc returns the end-point box without caching it.
                    if(Bulge==0.0) return bounds;
                    var centre=Centre;
                    var radius=Radius;
                    var right=new DPoint2D(centre.X+radius,centre.Y);
                    var left=new DPoint2D(centre.X-radius,centre.Y);
                    var top=new DPoint2D(centre.X,centre.Y+radius);
                    var bottom=new DPoint2D(centre.X,centre.Y-radius);
                    var startAngle=StartAngleInRadians;
                    var included=IncludedAngleInRadians;
                    var axisAngles=new double[] { Math.PI,Math.PI/2.0,0.0,-Math.PI/2.0 };
                    var axisPoints=new DPoint2D[] { left,top,right,bottom };
                    // For a counterclockwise sweep, the start is moved to the largest equivalent
                    // angle not above each axis angle, so the axis is reached if start+included
                    // gets there. Example: start 80° and included 20°. For 90° the test is 100 >=
                    // 90, so the top point is added. For 0° the start becomes -280°, and -260 < 0.
                    if(included>=0.0) {
                        for(int i=0;i<4;i++) {
                            while(startAngle<axisAngles[i]) startAngle+=TWOPI;
                            while(startAngle>axisAngles[i]) startAngle-=TWOPI;
                            if(startAngle+included>=axisAngles[i])
                                bounds=bounds.Combine(new Bounds(new DRectangle(axisPoints[i],axisPoints[i]),0.0,0.0));
                        }
                    } else {
                        // Clockwise sweeps mirror this, using the smallest equivalent angle not
                        // below each axis angle and a negative included angle.
                        for(int i=0;i<4;i++) {
                            while(startAngle>axisAngles[i]) startAngle-=TWOPI;
                            while(startAngle<axisAngles[i]) startAngle+=TWOPI;
                            if(startAngle+included<=axisAngles[i])
                                bounds=bounds.Combine(new Bounds(new DRectangle(axisPoints[i],axisPoints[i]),0.0,0.0));
                        }
                    }
                    // The cache is cleared by the P1 setter (and so by P2) and carried over,
                    // shifted, by Translate.
                    _bounds=bounds;
                }
                return _bounds;
            }
        }

        /// <summary>
        /// Makes an arc defined by each point in the list, presumably defining an arc. The method will analyze the
        /// list to see if it ressembles an arc.
        /// Not all die-simulation arcs can be represented as arcs.
        /// Conversely, some lists defined by each site in the list are not true arcs.
        /// Essentially we try to fit an arc to the first, last and middle points of the list.
        /// We compute the radius and center of the circle.
        /// We ensure each point in the list is the same distance from the radius, or return null if the arc is
        /// invalid.
        /// </summary>
        /// <param name="list">The list of points comprising the polygonal approximation of the arc.</param>
        /// <param name="precisionTolerance">All points must ressemble the computed arc to within this number of units.
        /// </param>
        /// <param name="gapTolerance">All points must have no more than this number of units between successive
        /// points.</param>
        /// <returns>An DArc2D, else null.</returns>
        public static DArc2D MakeArc(IList<DPoint2D> list,double precisionTolerance,double gapTolerance) {
            // At least three points are needed, and a null list throws on Count. The circle is
            // fitted through the first (D), middle (F) and last (E) points, and every point is
            // then checked against it.
            if(list.Count<=2) return null;
            var D=list[0];
            var E=list[list.Count-1];
            var F=list[(list.Count-1)/2];
            var theta=DPoint2D.AngleRadians(D,F,E);
            // On a circle, the angle D-F-E is 180 degrees minus half the sweep. Requiring at least
            // 120 degrees therefore accepts sweeps up to 120 degrees.
            if(theta>Math.PI) theta=2.0*Math.PI-theta;
            if(theta<2.0*Math.PI/3.0) return null;

            // shift coordinate system to mid-point of chord to improve precision;
            var x021=2*(E.X-D.X);
            var y021=2*(E.Y-D.Y);
            var x022=2*(E.X-F.X);
            var y022=2*(E.Y-F.Y);
            // det is the determinant of 2(E-D)·c = |E|^2-|D|^2 and 2(E-F)·c = |E|^2-|F|^2 for the
            // centre c, solved by Cramer's rule below. A small det means D, F and E are nearly
            // collinear.
            var det=x021*y022-y021*x022;
            var d=D.ToVector2D();
            var e=E.ToVector2D();

            // if arc is actually a straight-line, then build accordingly
            if(det*det<precisionTolerance) {
                var vd=d;
                var vf=e;

                var vector1=vf-vd;
                if(vector1.Length<precisionTolerance) return null;
                var pvector1=vector1.Normalized().Rotate90();

                //test all the points:
                for(int i=1;i<(list.Count-1);i++) {
                    var v=list[i].ToVector2D();
                    var v1=v-vd;
                    if(v1.Dot(vector1)<0.0) return null;
                    if(Math.Abs(pvector1.Dot(v1))>precisionTolerance) return null;
                    if(v1.Dot(vector1)>vector1.Dot(vector1)) return null;
                }
                return new DArc2D(D,E,0.0);
            }
            var denom1=E.X*E.X-D.X*D.X+E.Y*E.Y-D.Y*D.Y;
            var denom2=E.X*E.X-F.X*F.X+E.Y*E.Y-F.Y*F.Y;
            var centre=new DPoint2D((y022*denom1-y021*denom2)/det,(-x022*denom1+x021*denom2)/det);
            var centerMidDist=DPoint2D.Distance(centre,F);
            // Segment lengths are compared as log10 values against the first segment, so the test
            // limits their ratio rather than their difference.
            var minDist=Math.Log10(DPoint2D.Distance(list[1],list[0]));
            for(int j=1;j<list.Count;j++) {

                // check angular distance:
                var jth=DPoint2D.AngleRadians(list[j-1],centre,list[j]);
                if(jth>Math.PI) jth=2.0*Math.PI-jth;
                // Each step may turn at most 22.5 degrees about the centre.
                if(jth>Math.PI/8.0) return null;

                // verify distance from center
                var r=DPoint2D.Distance(centre,list[j]);
                // Every point must be within precisionTolerance of the distance from the centre to
                // F.
                if(Math.Abs(r-centerMidDist)>precisionTolerance) return null;

                // verify gap:
                var mid2j=list[j]/list[j-1];
                if(Math.Abs(DPoint2D.Distance(mid2j,centre)-centerMidDist)>gapTolerance)
                    return null;

                // verify segment length consistency against neighors:
                if(j>1) {
                    var segLength=Math.Log10(DPoint2D.Distance(list[j],list[j-1]));
                    if(Math.Abs(segLength-minDist)>0.477) return null;
                }
            }
            //fix arc direction:
            var ccw=DPoint2D.AngleRadians(D,centre,E)<Math.PI;
            return new DArc2D(centre,D,E,ccw);
        }
        #endregion

        #region with nessacery Changes
        public override DSegment2D Translate(double dx,double dy) {
            var result=new DArc2D(new DPoint2D(P1.X+dx,P1.Y+dy),
            new DPoint2D(P2.X+dx,P2.Y+dy),_bulge);
            // Translation moves the box by the same offsets, so a cached box is shifted instead of
            // recomputed.
            if(_bounds!=(Bounds)null)
                result._bounds=new Bounds(
                _bounds.XMin+dx,_bounds.YMin+dy,0.0,
                _bounds.XMax+dx,_bounds.YMax+dy,0.0);
            return result;
        }

        public override Vector2D Tangent1() {
            // Relative to the direction of travel, Tangent1 and Tangent2 turn their radial vectors
            // opposite ways, so one runs with the travel and the other against it. The sense flips
            // with the bulge sign.
            return _bulge>=0?StartAngleAsVector.RotateNeg90():StartAngleAsVector.Rotate90();
        }

        public override Vector2D Tangent2() {
            return _bulge>=0?EndAngleAsVector.Rotate90():EndAngleAsVector.RotateNeg90();
        }

        public override string ToString() {
            return P1+" to "+P2+" with bulge "+Bulge;
        }
        #endregion

        #region FindXCoordinate FindYCoordinate
        /// <summary>
        /// Finds the Y coordinates of the intersection between a line defined by a point and an axis, and and arc.C3P
        /// the arc Must be Z parallel to the line samy others are X axis
        /// </summary>
        /// <param name="nontransformedReferenceLocation">the point must be a refference point to the plane's origan</param>
        /// <param name="axisDir">the axis line</param>
        /// <param name="tolerance">More often it's https://www.autodesk.com/techPubs/html/DevGuide/GUID-A9C063AF-DD23-4775-83DF-26791ADF6DA7.htm </param>
        /// <returns></returns>
        public List<Vector2D> FindCrossCoordinatesFromAPointOnAnArbitraryAxis(
        Vector2D nontransformedReferenceLocation,
        Vector2D axisDir,double tolerance)
        {
            // The reference point is reduced to its coordinate along axisDir, which is the X used
            // in the rotated frame.
            return FindCrossCoordinatesFromAPointOnAnArbitraryAxis(
            nontransformedReferenceLocation.Dot(axisDir.Normalized()),
            axisDir,tolerance);
        }

        public List<Vector2D> FindCrossCoordinatesFromAPointOnAnArbitraryAxis(
        double X,
        Vector2D axisDir,
        double tolerance) {
            // The axis is normalised so the frame (axisDir, axisVerb) is orthonormal. Lengths and
            // angles are kept, the bulge passes unchanged, and results map back by the same two
            // vectors.
            axisDir=axisDir.Normalized();
            var axisVerb=axisDir.Rotate90();

            var start=P1.ToVector2D();
            var end=P2.ToVector2D();

            var tempArc=new DArc2D(
            new DPoint2D(start.Dot(axisDir),start.Dot(axisVerb)),
            new DPoint2D(end.Dot(axisDir),end.Dot(axisVerb)),
            Bulge
            );

            var transformed=tempArc.FindYCoordinates(X,tolerance);

            var result=new List<Vector2D>();

            foreach(var p in transformed) {
                //change the Vector to arbitray line axis
                result.Add(axisDir*p.X+axisVerb*p.Y);
            }

            return result;
        }

        /// <summary>
        /// find the Z or Y coordination by the X coordination, offset axis' X coordination while arc need to offset
        /// and axis' Y coordination not to,when your arc's Z coordination is int floating point, you do this before
        /// the excitation of this method
        /// </summary>
        /// <param name="x"> notice: your world coordination must be transformed into this arc's Plane!!! use the
        /// MatrixTransform.Transform</param>
        /// <param name="tolerance"> More often it's
        /// https://www.autodesk.com/techPubs/html/DevGuide/GUID-A9C063AF-DD23-4775-83DF-26791ADF6DA7.htm </param>
        /// <returns></returns>
        public List<Vector2D> FindYCoordinates(double x,double tolerance) {
            //if arc is out of bound
            var result=new List<Vector2D>();
            // Returns the arc's crossings with the vertical line at x, each one once. A line
            // outside the arc's X extent, widened by tolerance, has no crossing, and the empty
            // list is returned.
            if(Bounds.XMin-tolerance>x||Bounds.XMax+tolerance<x) {
                return result;
            }

            var p1=P1.ToVector2D();
            var p2=P2.ToVector2D();
            //if x is on the left of the arc.
            if(x<=Math.Min(p1.X,p2.X)) {
                // x is at or left of both end X values, so any crossing lies on the part of the
                // arc that bulges toward smaller X.
                if(x==p1.X) {
                    result.Add(p1);
                    if(x==p2.X) {
                        result.Add(p2);
                    } else {
                        var tan1=Tangent1();
                        // The second crossing of a vertical line through an end point is that
                        // point reflected across the horizontal through the centre, at the negated
                        // angle. It is tried only when the end tangent points toward larger X.
                        if(tan1.X>0.0) { try { result.Add(PointAtAngle(-StartAngleInRadians,x,tolerance)); } catch(InvalidGeometryException) { } }
                    }
                } else if(x==p2.X) {
                    result.Add(p2);
                    var tan2=Tangent2();
                    if(tan2.X>0.0) { try { result.Add(PointAtAngle(-EndAngleInRadians,x,tolerance)); } catch(InvalidGeometryException) { } }
                } else if(Math.Abs(_bulge)>SmallBulgeThreshhold) {
                    var centre=Centre.ToVector2D();
                    var radius=Radius;
                    var dx=centre.X-x;
                    // A radius equal to dx is the tangent case, a single point.
                    if(radius>dx) {
                        var h=Math.Sqrt(radius*radius-dx*dx);
                        result.Add(centre-Vector2D.I*dx+Vector2D.J*h);
                        result.Add(centre-Vector2D.I*dx-Vector2D.J*h);
                    } else if(radius==dx) {
                        result.Add(centre-Vector2D.I*radius);
                    }
                } else{
                    // For a nearly flat arc, centre and radius are avoided, and the search starts
                    // from each end of the chord.
                    try{ result.Add(RefineIntersection(x,0.0,tolerance));}
                    catch(InvalidGeometryException){}
                    try{ result.Add(RefineIntersection(x,1.0,tolerance));}
                    catch(InvalidGeometryException){}
                }
            }
            //if x is on the right of the arc
            else if(x>=Math.Max(P1.X,P2.X)) {
                // This mirrors the left-hand case; extra crossings are tried when the end tangent
                // points toward smaller X.
                if(x==p1.X) {
                    result.Add(p1);
                    var tan1=Tangent1();
                    if(tan1.X<0.0) { try { result.Add(PointAtAngle(-StartAngleInRadians,x,tolerance)); } catch(InvalidGeometryException) { } }
                } else if(x==p2.X) {
                    result.Add(p2);
                    var tan2=Tangent2();
                    if(tan2.X<0.0) { try { result.Add(PointAtAngle(-EndAngleInRadians,x,tolerance)); } catch(InvalidGeometryException) { } }
                } else if(Math.Abs(_bulge)>SmallBulgeThreshhold) {
                    var centre=Centre.ToVector2D();
                    var radius=Radius;
                    var dx=x-centre.X;
                    if(radius>dx) {
                        var h=Math.Sqrt(radius*radius-dx*dx);
                        result.Add(centre+Vector2D.I*dx+Vector2D.J*h);
                        result.Add(centre+Vector2D.I*dx-Vector2D.J*h);
                    } else if(radius==dx) {
                        result.Add(centre+Vector2D.I*radius);
                    }
                } else {
                    try { result.Add(RefineIntersection(x,0.0,tolerance)); } catch(InvalidGeometryException) { }
                    try { result.Add(RefineIntersection(x,1.0,tolerance)); } catch(InvalidGeometryException) { }
                }
            }
            //if x within the x bounds of the arc
            else {
                // With x strictly between the end X values, the arc crosses the line exactly once.
                // The upper circle point is used if its angle lies in the sweep, and the lower one
                // otherwise.
                if(Math.Abs(_bulge)>SmallBulgeThreshhold) {
                    var centre=Centre.ToVector2D();
                    var dx=x-centre.X;
                    var radius=Radius;
                    var dy=Math.Sqrt(radius*radius-dx*dx);
                    if(IsWithinAngle(Math.Atan2(dy,dx)))
                        result.Add(centre+new Vector2D(dx,dy));
                    else
                        result.Add(centre+new Vector2D(dx,-dy));
                } else{
                    try{ result.Add(IntersectionAtX(x,tolerance));}
                    catch(InvalidGeometryException){}
                }
            }
            //remove duplicates:
            for(int i=result.Count-1;i>=0;i--) {
                //if it is a duplicate, remove it
                for(int j=i-1;j>=0;j--) {
                    // Scanning from the end keeps the first of equal points, and RemoveAt(i) does
                    // not shift the entries still to be checked.
                    if(result[i]==result[j]) {
                        result.RemoveAt(i);
                        break;
                    }
                }
            }
            // Candidates taken from the full circle or from refinement may lie outside the sweep;
            // they are removed here.
            for(int i=result.Count-1;i>=0;i--) {
                //if it is not within the angle, remove it
                if(!IsWithinAngle(result[i])) result.RemoveAt(i);
            }
            return result;
        }

        /// <summary>
        /// Point on the arc's circle at pAngle. Below SmallBulgeThreshhold, centre and radius grow
        /// without bound and are avoided. Instead, the chord fraction is estimated by interpolating
        /// between the start and end radial vectors along the chord, then refined to X = pX.
        /// </summary>
        internal Vector2D PointAtAngle(double pAngle,double pX,double ptolerance) {
            //the arc center:
            if(Math.Abs(_bulge)>SmallBulgeThreshhold)
                return Centre.ToVector2D()+new Vector2D(pAngle)*Radius;

            var through=new Vector2D(pAngle);
            var v=StartAngleAsVector-through;
            var w=EndAngleAsVector-through;
            var dir=(P2.ToVector2D()-P1.ToVector2D()).Normalized();
            var tv=dir.Dot(v);
            var tw=dir.Dot(w);

            var t=-tv/(tw-tv);
            return RefineIntersection(pX,t,ptolerance);
        }
        #endregion

        #region Intersection Methods

        /// <summary>
        /// https://www.autodesk.com/techPubs/html/DevGuide/GUID-A9C063AF-DD23-4775-83DF-26791ADF6DA7.htm
        /// </summary>
        /// <param name="x">the straight line's vertical coordinate in the local plane</param>
        /// <param name="pAxis">the axis vector</param>
        /// <param name="ptolerance">tolerence</param>
        /// <returns>the intersection between the line and the arc</returns>
        internal Vector2D IntersectionOnAxis(double x,Vector2D pAxis,double ptolerance) {
            // The ends are rewritten in the orthonormal frame (axis, normal) with the same bulge,
            // intersected at X = x, and mapped back.
            var axis=pAxis.Normalized();
            var normal=axis.Rotate90();
            var start=P1.ToVector2D();
            var end=P2.ToVector2D();

            //transform the two point into local axis
            var tempArc=new DArc2D(
            new DPoint2D(start.Dot(axis),start.Dot(normal)),
            new DPoint2D(end.Dot(axis),end.Dot(normal)),
            Bulge
            );

            var transformed=tempArc.IntersectionAtX(x,ptolerance);

            var result=axis*transformed.X+normal*transformed.Y;

            return result;
        }

        /// <summary>
        ///https://www.autodesk.com/techPubs/html/DevGuide/GUID-A9C063AF-DD23-4775-83DF-26791ADF6DA7.htm
        /// </summary>
        /// <param name="x">the straight line's vertical coordinate in the local plane</param>
        /// <param name="ptolerance">tolerence</param>
        /// <returns>the intersection between the line and the arc</returns>
        internal Vector2D IntersectionAtX(double x,double ptolerance) {

            // The search starts from linear interpolation of x between the end X values; for
            // example, ends at X 0 and 4 with x 1 give t 0.25.
            var t0=(x-P1.X)/(P2.X-P1.X);
            return RefineIntersection(x,t0,ptolerance);
        }
        /// <summary>
        /// Finds the point of the arc whose X equals x, starting from chord fraction t (0 at P1, 1
        /// at P2). A point is parameterised by s, the distance along the chord from P1, and lifted
        /// off the chord by distance(). g = x - X is the residual, and the search stops once |g| is
        /// below ptolerance. It throws InvalidGeometryException when the iteration stalls or yields
        /// non-finite values; callers catch it and drop that candidate.
        /// </summary>
        internal Vector2D RefineIntersection(double x,double t,double ptolerance) {
            var p1=P1.ToVector2D();
            var p2=P2.ToVector2D();
            // Coincident end points leave no chord direction, so NaN is returned instead of a
            // point.
            if(p1==p2) return new Vector2D(double.NaN,double.NaN);
            var vec=p2-p1;
            var chord=vec.Length;
            // With a zero bulge the arc is its chord and is solved directly; a non-finite result
            // ends in the exception.
            if(_bulge==0.0) {
                //straight line
                Vector2D v=p1+vec*(x-p1.X)/vec.X;
                if(v.IsFinite) return v;
                else throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
            }
            //SPESIFY the bulge is not 0.0;
            var nor=vec.Normalized();
            var prerp=nor.RotateNeg90();
            var b=Math.Abs(_bulge);
            var xx=t;
            var s=chord*xx;

            //height
            var u=xx*chord-chord/2;
            var h=distance(u,chord,b);
            // A negative bulge puts the arc on the other side of the chord.
            if(_bulge<0.0) h= -h;

            //point on chord
            var c=p1.Plus(nor.Times(xx*chord));

            //point on arc
            var ptc=c.Plus(prerp.Times(h));

            //gap
            var g=x-ptc.X;

            if(Math.Abs(g)<ptolerance) return ptc;

            //recompute two more points for secant method:
            var g0=g;
            var s0=s;
            // A second sample, a tenth of the chord further on and capped at 0.1 units, gives the
            // first slope.
            s+=Math.Min(.1,chord/10);
            // When s is so large that the step is lost in rounding, the step is built from the
            // residual and doubled until s actually moves. Its sign follows the chord's Y
            // direction.
            if(s==s0) {
                var edir=p2.Y>=p1.Y?g:-g;
                do {
                    edir*=2.0; s+=edir;
                } while(s==s0);
            }

            //point on chord
            xx=s/chord;
            u=xx*chord-chord/2;
            h=distance(u,chord,b);
            if(_bulge<0.0) h= -h;

            //point on chord
            c=p1.Plus(nor.Times(xx*chord));

            //point on arc
            ptc=c.Plus(prerp.Times(h));

            g=x-ptc.X;
            if(Math.Abs(g)<ptolerance) return ptc;

            var g00=g0;
            g0=g;
            var s00=s0;
            s0=s;
            // The third sample is normally taken on the other side of the first, so the three s
            // values are distinct.
            s-=Math.Min(.2,chord/5);

            //point on chord
            xx=s/chord;
            u=xx*chord-chord/2;
            h=distance(u,chord,b);
            if(_bulge<0.0) h= -h;

            //point on chord
            c=p1.Plus(nor.Times(xx*chord));

            //point on arc
            ptc=c.Plus(prerp.Times(h));

            g=x-ptc.X;

            while(Math.Abs(g)>=ptolerance) {
                // Equal residuals with an s step below tolerance mean no further progress, so the
                // search gives up.
                if(g==g0&&Math.Abs(s-s0)<ptolerance) throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
                // sp is the second divided difference of g over the three latest samples (s00, s0,
                // s), that is, the s^2 coefficient of the parabola through them.
                var sp=(s00*g0-s0*g00+s0*g-s*g0+s*g00-s00*g)/(s00-s0)/(s0-s)/(s-s00);
                // A nearly flat or very sharp parabola is not used. The step falls back to a
                // secant through the two latest samples, or to their midpoint when their residuals
                // are equal.
                if(Math.Abs(sp)<1.0/1000.0||Math.Abs(sp)>1000.0) {
                    //find a new position for secant method:
                    double ssp;
                    if(g==g0) {
                        ssp=(s+s0)/2.0;
                        if(ssp==s) throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
                    } else{
                        ssp=s-(s0-s)*g/(g0-g);
                        if(Double.IsNaN(ssp)||Double.IsInfinity(ssp))
                            throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
                    }

                    xx=ssp/chord;
                    u=xx*chord-chord/2;
                    h=distance(u,chord,b);
                    if(_bulge<0.0) h= -h;

                    //point on chord
                    c=p1.Plus(nor.Times(xx*chord));

                    //point on arc
                    ptc=c.Plus(prerp.Times(h));

                    s00=s0;
                    s0=s;
                    s=ssp;
                    g00=g0;
                    g0=g;
                    g=x-ptc.X;
                } else {
                    //verify
                    double ssp;
                    // a and b2 complete the parabola sp*s^2 + a*s + b2 through the three samples;
                    // its roots are the candidate s values.
                    var a=(g00-g0)/(s00-s0)-sp*(s00+s0);
                    var b2=g00-sp*s00*s00-a*s00;
                    var d=a*a-4*sp*b2;
                    // With no real root, the next sample is the parabola's vertex, where the
                    // fitted |g| is smallest.
                    if(d<=0.0) {
                        //find a new position for secant method:
                        ssp=-a/2/sp;
                        if(Double.IsNaN(ssp)||Double.IsInfinity(ssp))
                            throw new
                            InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
                        s00=s0;
                        s0=s;
                        s=ssp;

                        xx=s/chord;
                        u=xx*chord-chord/2;
                        h=distance(u,chord,b);
                        if(_bulge<0.0) h= -h;

                        //point on chord
                        c=p1.Plus(nor.Times(xx*chord));

                        //point on arc
                        ptc=c.Plus(prerp.Times(h));

                        g00=g0;
                        g0=g;
                        g=x-ptc.X;
                    } else{
                        //find new position for secant solution:
                        var sd=Math.Sqrt(d);
                        Vector2D ptc1;
                        double g1;

                        var s1=(-a+sd)/2/sp;
                        xx=s1/chord;
                        u=xx*chord-chord/2;
                        if(Double.IsNaN(u)||Double.IsInfinity(u))
                            throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
                        // A root more than one chord length beyond either end (fraction above 2 or
                        // below -1) is ruled out by an infinite residual.
                        if(xx>2.0||xx<-1.0) {
                            g1=double.PositiveInfinity;
                            ptc1=default(Vector2D);
                        } else{
                            h=distance(u,chord,b);
                            if(_bulge<0.0) h= -h;

                            //point on chord
                            c=p1.Plus(nor.Times(xx*chord));

                            //point on arc
                            ptc1=c.Plus(prerp.Times(h));

                            g1=x-ptc1.X;

                        }
                        Vector2D ptc2;
                        double g2;

                        var s2=(-a-sd)/2/sp;
                        xx=s2/chord;
                        u=xx*chord-chord/2;
                        if(Double.IsNaN(u)||Double.IsInfinity(u))
                            throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);

                        if(xx>2.0||xx<-1.0) {
                            g2=double.PositiveInfinity;
                            ptc2=default(Vector2D);
                        }
                        else{
                            h=distance(u,chord,b);
                            if(_bulge<0.0) h= -h;

                            //point on chord
                            c=p1.Plus(nor.Times(xx*chord));

                            ptc2=c.Plus(prerp.Times(h));

                            g2=x-ptc2.X;
                        }

                        double gNew;
                        // Of the two roots, the one with the smaller |g| is kept, and the oldest
                        // sample is dropped.
                        if(Math.Abs(g1)<Math.Abs(g2)) {
                            ptc=ptc1;
                            gNew=g1;
                            ssp=s1;
                        } else{
                            ptc=ptc2;
                            gNew=g2;
                            ssp=s2;
                        }
                        s00=s0;
                        s0=s;
                        s=ssp;
                        g00=g0;
                        g0=g;
                        g=gNew;
                    }
                    if(Double.IsNaN(ssp)||Double.IsInfinity(ssp))
                        throw new InvalidGeometryException(Resource_CydeDor.UnableToRefineIntersection);
                }
            }
            return ptc;
        }
        #endregion

        #region othe solutions
        /// <summary>
        /// Up to three points come directly from the ends and Midpoint.
        /// </summary>
        public static IList<Vector2D> SmallBulgePlotLowAccuracy(DArc2D arc,int numberOfPoints) {
            var result=new List<Vector2D>();
            if(numberOfPoints<0) return result;
            result.Add(arc.P1.ToVector2D());
            if(numberOfPoints==1) return result;
            if(numberOfPoints==2) {
                result.Add(arc.P2.ToVector2D());
                return result;
            }
            if(numberOfPoints==3) {
                result.Add(arc.Midpoint.ToVector2D());
                result.Add(arc.P2.ToVector2D());
                return result;
            }
            // Points are spaced evenly along the chord, not along the arc, and lifted by
            // distance(). For n points the inner ones sit at i/(n-1) of the chord; for example, n
            // 5 gives 1/4, 1/2 and 3/4.
            var chord=DPoint2D.Distance(arc.P1,arc.P2);
            var b=Math.Abs(arc.Bulge);

            var start=arc.P1.ToVector2D();
            var dir=(arc.P2.ToVector2D()-start).Normalized();
            var np=dir.RotateNeg90();
            var numSegments=numberOfPoints-1;
            if(arc.Bulge>0.0) {
                for(int i=1;i<numSegments;i++) {
                    // The offset is taken as an absolute value because the height is symmetric
                    // about the chord midpoint.
                    var d=Math.Abs(((double)i)/((double)numSegments)*chord-chord/2.0);
                    var h=distance(d,chord,b);
                    var p11=start+dir*(((double)i)/((double)numSegments)*chord);
                    result.Add(p11+np*h);
                }
            } else{
                for(int i=1;i<numSegments;i++) {
                    var d=Math.Abs(((double)i)/((double)numSegments)*chord-chord/2.0);
                    var h= - distance(d,chord,b);
                    var p11=start+dir*(((double)i)/((double)numSegments)*chord);
                    result.Add(p11+np*h);
                }
            }
            result.Add(arc.P2.ToVector2D());
            return result;
        }

        /// <summary>
        /// Height of the arc above its chord at offset d from the chord midpoint, for chord length
        /// chord and bulge magnitude b. The sagitta is chord*b/2, and bac is 1/R, since R =
        /// chord*(1+b*b)/(4*b). The loop subtracts the Maclaurin series of R*(1-sqrt(1-(d/R)^2)),
        /// so the result is the sagitta minus the circle's drop at d. The series converges only for
        /// |d| below R. Example: chord 2 and b 1 give R 1 and sagitta 1; at d 0.6 the height is
        /// 1-(1-0.8) = 0.8.
        /// </summary>
        static double distance(double d,double chord,double b) {
            // A zero chord returns before bac would divide by zero.
            if(chord==0.0) return 0.0;
            var h=chord*b/2.0;
            var previous=0.0;
            var sum=0.0;
            var bac=4*b/chord/(1+b*b);
            int i=1;
            do {
                previous=sum;
                //we are computing the nth taylor or maxlaurin series:
                // y=h+h * (1-A *d /chord)^ (.5)
                // Binomial Expansion
                // (a+b)^n or get
                // (1+x)^a=
                // 1+a1!(x)+a(a-1)20!(x^2)+a(a-1)(a-2)3!(x^3)+a(a-1)(a-2)(a-3)4!(x4)+...
                // Therefore we have: Ad (1 - Ad)
                // (1-A  d/l)^(.5)= 1 - ----  - -------  + ...
                // 1 (2)  l       1 1*2 (2*2)  l
                var f=(double)nComb_C_r_n(i);
                // Each term f*(d/R)^(2i-1)*d equals R*f*(d/R)^(2i), the i-th term of the series
                // times R.
                sum-=f*Math.Pow(d*bac,2*i-1)*d;
                i++;
            } while(previous!=sum);
            // previous equals sum here, because the loop exits only when they match.
            return h+previous;
        }

        /// <summary>
        /// Binomial Expansion
        /// (a+b)^n or get
        /// (1+x)^a=
        /// 1+a1!(x)+a(a-1)20!(x^2)+a(a-1)(a-2)3!(x^3)+a(a-1)(a-2)(a-3)4!(x4)+...
        /// Therefore we have: Ad (1 - Ad)
        /// (1-A  d/l)^(.5)= 1 - ----  - -------  + ...
        /// 1 (2)  l       1 1*2 (2*2)  l
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        static double nComb_C_r_n(int r) {
            // Returns the coefficient f_r of x^(2r) in 1-sqrt(1-x^2), which is
            // (2r)!/((r!)^2*4^r*(2r-1)). The numerators collect 1*2*...*(2r). The denominators
            // hold 2r-1, r! twice and r fours. Example: r 1 gives 2/4 = 1/2, and r 2 gives 24/192
            // = 1/8.
            var no=new List<int>();
            var denom=new List<int>();
            denom.Add(2*r-1);
            for(int i=1;i<=r;i++) {
                no.Add(2*i-1);
                no.Add(2*i);

                denom.Add(i);
                denom.Add(i);
                denom.Add(4);
            }
            Primes.Simplify(no,denom);
            var result=1.0;
            // The loop multiplies while the running value is below 1 and divides otherwise, so it
            // stays near 1 and the large factorial products never build up on their own. Leftover
            // factors of the longer list are applied afterwards.
            while(no.Count>0&&denom.Count>0) {
                if(result<1.0) {
                    result*=no[0];
                    no.RemoveAt(0);
                } else{
                    result/=denom[0];
                    denom.RemoveAt(0);
                }
            }
            foreach(var i in no) {
                result*=i;
            }
            foreach(var i in denom) {
                result/=i;
            }
            return result;
        }

        static double newDistance(double d,double chord,double b) {
            var bac=4*b/chord/(1+b*b);
            var sum=0.0;
            var addedSegments=new List<double>();
            double added;
            for(int i=1;true;i++) {
                var f=(double)nComb_C_r_n(i);
                addedSegments.Add(added=f*Math.Pow(d*bac,2*i-1)*d);
                if(added==0.0) break;
            }
            for(int i=addedSegments.Count-1;i>=0;i--)
                sum+=addedSegments[i];
            sum+=chord*b/2.0;
            return sum;
        }
        #endregion
        public virtual bool IsValid() {
            return P1.IsValid()
            &&!Double.IsNaN(Z1)
            &&!Double.IsNaN(Z2)
            &&!Double.IsNaN(_bulge)
            &&Centre.IsValid();
        }

        /// <summary>
        /// this method creates a linear approximation of a DArc3D using a number of points.
        /// </summary>
        /// <param name="scaleFactor">The ratio of desired points to plot to total length of the dimension:
        /// points/units. The recommended value is 1.</param>
        /// <returns></returns>
        public IList<DPoint3D> ConvertToPoints(double scaleFactor) {
            double height=0.0;
            // A DArc3D supplies a constant Z from its Height; any other arc uses 0.
            if(typeof(DArc3D).IsInstanceOfType(this)) height=(float)((DArc3D)this).Height;
            var result=new List<DPoint3D>();
            double arclength=0.0;
            double delta=0.0;
            double deltaS=0.0;
            double x0=0.0;
            double y0=0.0;
            double rd=0.0;
            // Each step turns by scaleFactor/R radians, which is scaleFactor units of arc. The
            // start is emitted, then one point per whole step, then the exact end. Example: radius
            // 10, scaleFactor 1 and a 90-degree sweep give steps of 0.1 rad, 15 steps and 17
            // points.
            var increasing=IncludedAngleInRadians>0.0;
            double angle1=(float)StartAngleInRadians;
            double angle2=(float)EndAngleInRadians;
            double rInitial=(float)Radius;
            var r=rInitial;
            var centr=Centre;
            double centerX=(float)centr.X;
            double centerY=(float)centr.Y;
            var x=0.0;
            var y=0.0;
            var z=0.0;

            var lastx=centerX+r*(float)Math.Cos(angle2);
            var lasty=centerY+r*(float)Math.Sin(angle2);
            var lastz=height;

            // angle2 is wrapped to within one turn of angle1 on the sweep's side, so the remaining
            // angle follows the direction.
            if(increasing) {
                while(angle2>angle1) angle2-=TWOPI;
                while(angle2<angle1) angle2+=TWOPI;
                arclength=Math.Abs(angle2-angle1);
                delta=1.0/rInitial;
                delta*=scaleFactor;
            } else{
                while(angle2<angle1) angle2+=TWOPI;
                while(angle2>angle1) angle2-=TWOPI;
                arclength=Math.Abs(angle2-angle1);
                delta= -1.0/rInitial;
                delta*=scaleFactor;
            }
            deltaS=(r-rInitial)/(arclength/Math.Abs(delta));

            x=x0=centerX+rInitial*(float)Math.Cos(angle1);
            y=y0=centerY+rInitial*(float)Math.Sin(angle1);
            z=rd=lastz;
            result.Add(new DPoint3D(x0,y0,rd));
            while(arclength>=Math.Abs(delta)) {
                angle1+=delta;
                rInitial+=deltaS;
                arclength-=Math.Abs(delta);
                x=centerX+(float)Math.Cos(angle1)*rInitial;
                y=centerY+(float)Math.Sin(angle1)*rInitial;
                result.Add(new DPoint3D(x,y,z));
                x0=x;
                y0=y;
                rd=z;
            }
            result.Add(new DPoint3D(lastx,lasty,lastz));
            return result;
        }
    }
}
