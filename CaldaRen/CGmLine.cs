/*
 * Represents a segment from pt0 to pt1 and answers planar questions about it, mostly in x and y
 * only. ClassifyPoint places a point against the segment's direction with a 2D cross product.
 * ClassifyLine uses ClassifyPoint for the parallel case and otherwise returns the parameter where
 * another line crosses this one. GetIntersection runs ClassifyLine in both directions to decide
 * whether two segments actually meet. The static fields are scratch space shared by every instance
 * and overwritten by each classify call.
 */
namespace CaldaRen
{
    using System;

    public class CGmLine
    {
        /// <summary>
        /// Static scratch shared by all instances. ClassifyPoint and ClassifyLine write these
        /// before reading them, so their values between calls carry no meaning.
        /// </summary>
        private static double ax;

        private static double ay;

        private static double bx;

        private static double by;

        private static double dc;

        private static double cdDy;

        private static double cdDx;

        private static double r;

        private static double s;

        private static EnPntPos pos;

        /// <summary>
        /// The constructor taking points and Set(ref, ref) assign the passed points to these
        /// fields, while Set(double...) writes into the existing ones.
        /// </summary>
        public CGmPoint pt0 = new CGmPoint();

        public CGmPoint pt1 = new CGmPoint();

        public CGmLine(ref CGmPoint p0, ref CGmPoint p1)
        {
            this.pt0 = p0;
            this.pt1 = p1;
        }

        public CGmLine()
        {
        }

        public void Set(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            this.pt0.Set(x0, y0, z0);
            this.pt1.Set(x1, y1, z1);
        }

        public void Set(ref CGmPoint p0, ref CGmPoint p1)
        {
            this.pt0 = p0;
            this.pt1 = p1;
        }

        public double Length(EnPlane Plane)
        {
            return this.pt0.Distance(this.pt1, Plane);
        }

        public double Angle(EnPlane Plane)
        {
            return this.pt0.Angle(this.pt1, Plane);
        }

        public EnPntPos ClassifyPoint(ref CGmPoint Pnt)
        {
            ax = this.pt1.x - this.pt0.x;
            ay = this.pt1.y - this.pt0.y;
            bx = Pnt.x - this.pt0.x;
            by = Pnt.y - this.pt0.y;
            // Cross product of the direction and the offset to Pnt, compared with zero exactly and
            // with no tolerance. For pt0 (0,0), pt1 (2,0) and Pnt (1,1): ax is 2, by is 1 and dc
            // is 2, so the result is GM_LEFT. Pnt (1,-1) gives -2 and GM_RIGHT.
            dc = ax * by - bx * ay;
            if (dc > 0)
            {
                return EnPntPos.GM_LEFT;
            }
            if (dc < 0)
            {
                return EnPntPos.GM_RIGHT;
            }
            // From here Pnt lies on the infinite line. An opposite sign in either coordinate puts
            // it before pt0: (-1,0) gives ax*bx = -2 and GM_BEHIND.
            if (((ax * bx) < 0) || ((ay * by) < 0))
            {
                return EnPntPos.GM_BEHIND;
            }
            // Farther from pt0 than pt1 is, for example (3,0) at 3 against a length of 2.
            if (Math.Sqrt(ax * ax + ay * ay) < Math.Sqrt(bx * bx + by * by))
            {
                return EnPntPos.GM_BEYOND;
            }
            // Points reaching here lie within the segment: (0,0) and (2,0) match the endpoints,
            // and (1,0) falls through to GM_BETWEEN.
            if ((Pnt.x == this.pt0.x) && (Pnt.y == this.pt0.y))
            {
                return EnPntPos.GM_ORIGIN;
            }
            if ((Pnt.x == this.pt1.x) && (Pnt.y == this.pt1.y))
            {
                return EnPntPos.GM_DESTINATION;
            }
            return EnPntPos.GM_BETWEEN;
        }

        /// <summary>
        /// (cdDy, cdDx) is a normal of CD, so r is zero exactly when this line runs parallel to CD.
        /// Otherwise T is the parameter along this line, 0 at pt0 and 1 at pt1, where it meets CD's
        /// infinite line. For this line (0,0)-(2,0) and CD (1,-1)-(1,1): cdDy is 2, cdDx is 0, r is
        /// 4, s is -2, and T is 0.5, giving the point (1,0).
        /// </summary>
        public EnIntersec ClassifyLine(CGmLine CD, ref double T)
        {
            cdDy = CD.pt1.y - CD.pt0.y;
            cdDx = CD.pt0.x - CD.pt1.x;
            r = cdDy * (this.pt1.x - this.pt0.x) + cdDx * (this.pt1.y - this.pt0.y);

            if (r == 0)
            {
                // With parallel directions, a start point off CD's line means the lines never
                // meet, and a start point on it means they overlap; T is left unchanged.
                pos = CD.ClassifyPoint(ref this.pt0);
                if ((pos == EnPntPos.GM_LEFT) || (pos == EnPntPos.GM_RIGHT))
                {
                    return EnIntersec.GM_PARALLEL;
                }
                return EnIntersec.GM_COLLINEAR;
            }

            s = cdDy * (this.pt0.x - CD.pt0.x) + cdDx * (this.pt0.y - CD.pt0.y);
            T = -s / r;
            return EnIntersec.GM_SKEW;
        }

        /// <summary>
        /// For parallel or collinear lines Pint is reset to (0,0). In other cases it is written
        /// from CD's parameter even when the result is GM_SKEW_NO_CROSS.
        /// </summary>
        public EnIntersec GetIntersection(ref CGmLine CD, ref CGmPoint Pint)
        {
            double T = 0;
            // T becomes the parameter along CD where this line crosses it.
            EnIntersec icase = CD.ClassifyLine(this, ref T);
            if ((icase == EnIntersec.GM_COLLINEAR) || (icase == EnIntersec.GM_PARALLEL))
            {
                Pint.x = Pint.y = 0;
                return icase;
            }
            Pint.x = CD.pt0.x + T * (CD.pt1.x - CD.pt0.x);
            Pint.y = CD.pt0.y + T * (CD.pt1.y - CD.pt0.y);
            // The 1e-8 margin counts crossings that rounding puts at or just past an endpoint as
            // inside.
            if ((T < -1.0E-8) || (T > 1.00000001))
            {
                return EnIntersec.GM_SKEW_NO_CROSS;
            }
            // T is overwritten with the parameter along this line, because both segments must
            // contain the point for GM_SKEW_CROSS.
            ClassifyLine(CD, ref T);
            if ((-1.0E-8 <= T) && (T <= (1.00000001)))
            {
                return EnIntersec.GM_SKEW_CROSS;
            }
            return EnIntersec.GM_SKEW_NO_CROSS;
        }

        public void Inflate(double len)
        {
            // The angle is taken once, before either endpoint moves, so both offsets use the
            // original direction.
            double ang = this.pt0.Angle(this.pt1, EnPlane.GM_PLANE_XY);
            this.pt0.Polar(ang, -len, EnPlane.GM_PLANE_XY);
            this.pt1.Polar(ang, len, EnPlane.GM_PLANE_XY);
        }

        public CGmPoint Centre()
        {
            return this.pt0.Centre(this.pt1);
        }

        /// <summary>
        /// Gives slope A and intercept B of y = A·x + B. A vertical segment (x equal within 1e-11)
        /// gets the slope 1e11, and a horizontal one gets 1e-11 rather than 0. For example,
        /// (0,1)-(2,5) gives A 2 and B 1, while (3,0)-(3,4) gives A 1e11 and B -3e11. The vertical
        /// test runs first, so a zero-length segment counts as vertical.
        /// </summary>
        public void GetParamAB(EnPlane Plane, ref double pA1, ref double pB1)
        {
            double Tol = 1E-11;

            if ((((this.pt1.x - Tol) < this.pt0.x) && (this.pt0.x < (this.pt1.x + Tol))))
            {
                pA1 = 1 / Tol;
            }
            else if (((this.pt1.y - Tol) < this.pt0.y) && (this.pt0.y < (this.pt1.y + Tol)))
            {
                pA1 = Tol;
            }
            else
            {
                pA1 = (this.pt1.y - this.pt0.y) / (this.pt1.x - this.pt0.x);
            }
            pB1 = this.pt0.y - this.pt0.x * pA1;
        }

        /// <summary>
        /// Signed distance from Pnt to the infinite line through pt0 and pt1, not clamped to the
        /// segment. For (0,0)-(2,0), Pnt (1,1) gives CrossPrd -2 and a distance of -1, while Pnt
        /// (1,-1) gives +1, so points that ClassifyPoint calls left come out negative.
        /// </summary>
        public double DistToPoint(ref CGmPoint Pnt)
        {
            double DistDot, CrossPrd, Dist0;
            DistDot = Math.Sqrt(Math.Pow((this.pt0.x - this.pt1.x), 2) + Math.Pow((this.pt0.y - this.pt1.y), 2));
            // A zero-length segment has no direction, so this falls back to pt0.Distance in the XY
            // plane.
            if (DistDot == 0)
            {
                return this.pt0.Distance(Pnt, EnPlane.GM_PLANE_XY);
            }
            else
            {
                CrossPrd = (this.pt0.y - Pnt.y) * (this.pt1.x - this.pt0.x) - (this.pt0.x - Pnt.x) * (this.pt1.y - this.pt0.y);
                Dist0 = CrossPrd / DistDot;
                return Dist0;
            }
        }


    }
}
