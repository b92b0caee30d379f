/*
 * Holds a segment between two CGmPoint ends and does plane geometry on it, mostly on x and y only.
 * It classifies a point against the segment and finds the crossing parameter with another line.
 * GetIntersection runs that parameter test in both directions to decide whether two segments
 * really cross. Other methods give slope and intercept, a signed distance to a point, and extend
 * the ends. Set with numbers writes into the existing end points, while Set with points replaces
 * them.
 */
using System;

namespace CaldaRen
{
    public class CGmLine
    {
        public CGmPoint Start = new CGmPoint();
        public CGmPoint End = new CGmPoint();

        public CGmLine(ref CGmPoint p0, ref CGmPoint p1)
        {
            Start = p0;
            End = p1;
        }
        public CGmLine(){}

        public void Set(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            Start.Set(x0,y0,z0);
            End.Set(x1,y1,z1);
        }

        public void Set(ref CGmPoint p0, ref CGmPoint p1)
        {
            Start = p0;
            End = p1;
        }

        public double Length(EnPlane Plane)
        {return Start.Distance(End, Plane);}

        public double Angle(EnPlane Plane)
        {return Start.Angle(End, Plane);}

        /// <summary>
        /// The sign of the cross product of (End-Start) and (Pnt-Start) gives the side. For
        /// Start(0,0), End(1,0) and Pnt(0,1), cp=1, so the result is GM_LEFT.
        /// </summary>
        public EnPntPos ClassifyPoint(ref CGmPoint Pnt)
        {
            double ax = End.x - Start.x;
            double ay = End.y - Start.y;
            double bx = Pnt.x - Start.x;
            double by = Pnt.y - Start.y;
            double cp = ax * by - bx * ay;

            // Return the point classification
            if (cp > 0) return EnPntPos.GM_LEFT;
            if (cp < 0) return EnPntPos.GM_RIGHT;
            // These tests are reached only for collinear points. An opposite-signed component
            // means the point lies before Start; a longer vector, such as Pnt(2,0) on the segment
            // above, gives GM_BEYOND.
            if (ax * bx < 0 || ay * by < 0) return EnPntPos.GM_BEHIND;
            if (System.Math.Sqrt(ax * ax + ay * ay) < System.Math.Sqrt(bx * bx + by * by)) return EnPntPos.GM_BEYOND;
            // Exact equality is used here, with no tolerance.
            if ((Pnt.x == Start.x) && (Pnt.y == Start.y)) return EnPntPos.GM_ORIGIN;
            if ((Pnt.x == End.x) && (Pnt.y == End.y)) return EnPntPos.GM_DESTINATION;
            return EnPntPos.GM_BETWEEN;
        }

        public EnIntersec ClassifyLine(CGmLine CD, ref double T)
        {
            double AX, AY, CX, AB;
            EnPntPos Flag;

            // (AX, AY) is a normal to CD, and AB is its dot product with this line's direction, so
            // AB is zero when the two lines are parallel.
            AX = (CD.End.y - CD.Start.y);
            AY = (CD.Start.x - CD.End.x);
            AB = AX * (End.x - Start.x) + AY * (End.y - Start.y);
            //Если отрезки параллельны
            if (AB == 0)
            {
                Flag = CD.ClassifyPoint(ref Start);
                // An off-line Start means parallel; otherwise the lines are collinear. T is left
                // untouched in both cases.
                if ((Flag == EnPntPos.GM_LEFT) || (Flag == EnPntPos.GM_RIGHT)) return EnIntersec.GM_PARALLEL;
                else return EnIntersec.GM_COLLINEAR;
            }
            //Вычисляем опорную точку из DistToPointX
            CX = AX * (Start.x - CD.Start.x) + AY * (Start.y - CD.Start.y);
            // T is the parameter along this line where it meets CD's infinite line. For this
            // (0,0)-(2,0) and CD (1,-1)-(1,1): AX=2, AB=4, CX=-2, so T=0.5, which gives the point
            // (1,0).
            T = -CX / AB;
            return EnIntersec.GM_SKEW;
        }

        public EnIntersec GetIntersection(ref CGmLine CD, ref CGmPoint Pint)
        {
            double ua = 0;
            EnIntersec Code;

            // Called on CD, the result ua is the parameter along CD, not along this line.
            Code = CD.ClassifyLine(this, ref ua);

            if ((Code == EnIntersec.GM_SKEW_NO_CROSS) || (Code == EnIntersec.GM_PARALLEL) || (Code == EnIntersec.GM_COLLINEAR))
            {
                Pint.x = Pint.y = 0;
                return Code;
            }

            Pint.x = CD.Start.x + ua * (CD.End.x - CD.Start.x);
            Pint.y = CD.Start.y + ua * (CD.End.y - CD.Start.y);
            // The 1e-8 margin lets crossings exactly at an end point count.
            if (ua < -0.00000001 || ua > 1.00000001) return EnIntersec.GM_SKEW_NO_CROSS;
            // ua is reused, now holding the parameter along this line, so both segments must
            // contain the crossing.
            ClassifyLine(CD, ref ua);
            if ((-0.00000001 <= ua) && (ua <= 1.00000001)) return EnIntersec.GM_SKEW_CROSS;
            return EnIntersec.GM_SKEW_NO_CROSS;
        }

        public void Inflate(double len)
        {
            double Angle;

            // Start is passed -len and End is passed len at the same Start-to-End angle, so the
            // two ends shift in opposite directions along the line.
            Angle = Start.Angle(End, EnPlane.GM_PLANE_XY);
            Start.Polar(Angle, -len, EnPlane.GM_PLANE_XY);
            End.Polar(Angle, len, EnPlane.GM_PLANE_XY);
        }
        public CGmPoint Centre()
        {return Start.Centre(End);}

        public void GetParamAB(EnPlane Plane, ref double pA1, ref double pB1)
        {
            double delta = 0.00000000001;
            // A vertical line gets slope 1/delta (1e11) so that no division by zero occurs. A
            // horizontal one gets delta rather than zero.
            if ((((End.x - delta) < Start.x) && (Start.x < (End.x + delta))))
            {
                pA1 = 1 / delta;
            }
            else
            {
                if (((End.y - delta) < Start.y) && (Start.y < (End.y + delta)))
                {
                    pA1 = delta;
                }
                else
                {
                    pA1 = ((End.y - Start.y) / (End.x - Start.x));
                }
            }
            // The result is the intercept of y = A*x + B. For (0,1)-(2,5), A=2 and B=1.
            pB1 = Start.y - Start.x * pA1;
        }

    public double DistToPoint(ref CGmPoint Pnt)
    {
                double tt = Math.Sqrt(Math.Pow((Start.x - End.x), 2) + Math.Pow((Start.y - End.y), 2));
                // A segment of zero length falls back to the plain distance from Start.
                if (tt == 0)
                    return Start.Distance(Pnt, EnPlane.GM_PLANE_XY);
                else
                {
                    double shl = (Start.y - Pnt.y) * (End.x - Start.x) - (Start.x - Pnt.x) * (End.y - Start.y);
                    // The result is signed. For Start(0,0), End(1,0) and Pnt(0,1), shl=-1 and the
                    // result is -1, so points on the left come out negative.
                    return shl / tt;
                }
    }
 }
}
