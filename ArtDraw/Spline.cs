using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDraw
{
    /// <summary>
    /// A smooth curve through the data points (a Catmull-Rom spline, which passes through every
    /// point), sampled in steps of about Precision along each span.
    /// </summary>
    public class Spline
    {
        private List<DPoint3D> dataPoints = new List<DPoint3D>();
        private double precision = 1d;

        /// <summary>
        /// The points the curve passes through, in order.
        /// </summary>
        public List<DPoint3D> ListDataPoint
        {
            get { return dataPoints; }
            set { dataPoints = value ?? new List<DPoint3D>(); }
        }

        /// <summary>
        /// The length of one sampled step; each span gets at least one step.
        /// </summary>
        public double Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        /// <summary>
        /// The sampled curve from the first data point up to, but not including, the last one.
        /// </summary>
        public IList<DPoint3D> SplinePoint
        {
            get
            {
                List<DPoint3D> points = new List<DPoint3D>();
                int count = dataPoints.Count;
                for (int i = 0; i < count - 1; i++)
                {
                    DPoint3D p0 = dataPoints[Math.Max(i - 1, 0)];
                    DPoint3D p1 = dataPoints[i];
                    DPoint3D p2 = dataPoints[i + 1];
                    DPoint3D p3 = dataPoints[Math.Min(i + 2, count - 1)];
                    double chord = Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y) + (p2.Z - p1.Z) * (p2.Z - p1.Z));
                    int steps = (precision > 0) ? Math.Max(1, (int)Math.Ceiling(chord / precision)) : 1;
                    for (int s = 0; s < steps; s++)
                    {
                        double t = (double)s / steps;
                        points.Add(new DPoint3D(
                            CatmullRom(p0.X, p1.X, p2.X, p3.X, t),
                            CatmullRom(p0.Y, p1.Y, p2.Y, p3.Y, t),
                            CatmullRom(p0.Z, p1.Z, p2.Z, p3.Z, t)));
                    }
                }
                return points;
            }
        }

        /// <summary>
        /// The whole sampled curve, last data point included, as vertices for drawing.
        /// </summary>
        public Microsoft.DirectX.Vector3[] SplineVector3
        {
            get
            {
                List<Microsoft.DirectX.Vector3> vertices = new List<Microsoft.DirectX.Vector3>();
                foreach (DPoint3D p in SplinePoint)
                    vertices.Add(new Microsoft.DirectX.Vector3((float)p.X, (float)p.Y, (float)p.Z));
                if (dataPoints.Count > 0)
                {
                    DPoint3D last = dataPoints[dataPoints.Count - 1];
                    vertices.Add(new Microsoft.DirectX.Vector3((float)last.X, (float)last.Y, (float)last.Z));
                }
                return vertices.ToArray();
            }
        }

        private static double CatmullRom(double p0, double p1, double p2, double p3, double t)
        {
            double t2 = t * t;
            double t3 = t2 * t;
            return 0.5 * ((2 * p1) + (-p0 + p2) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (-p0 + 3 * p1 - 3 * p2 + p3) * t3);
        }
    }
}
