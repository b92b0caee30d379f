/*
 * Builds a curve segment through a start point and a list of intermediate points, and breaks it
 * into straight segments for drawing. The copy constructor and Duplicate copy each intermediate
 * point. GenerateSegments feeds the start point and the points to a Spline, sets its precision
 * from the bounds, converts the sampled points to segments, and closes with a line to the last
 * data point.
 */
namespace ArtDraw
{
    using CydeDor;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public partial class DSpline2D : EnumerableSegment
    {
        public DSpline2D(DSegment2D other)
            : this()
        {
            // Points are copied only when the source is an EnumerableSegment; the endpoints are
            // always taken.
            EnumerableSegment Seg = other as EnumerableSegment;
            if (Seg != null)
            {
                DPoint3D RefPoint = default(DPoint3D);
                foreach (DPoint3D p in Seg.MidPoints)
                {
                    RefPoint = p;
                    MidPoints.Add(new DPoint3D(RefPoint));
                }
            }
            this.P13D = other.P13D;
            this.P23D = other.P23D;
        }


        public override DSegment2D Duplicate()
        {
            // Every intermediate point is cloned, so editing the copy leaves this spline's points
            // unchanged.
            return new DSpline2D(P13D, P23D) { MidPoints = new HookedList<DPoint3D>(MidPoints.Select(p => new DPoint3D(p))) };
        }
        public override IList<DSegment2D> GenerateSegments()
        {
            // With no intermediate points, the base class builds the segments.
            if (MidPoints.Count == 0)
            {
                return base.GenerateSegments();
            }
            // The flag stays set while segments are built and is cleared at the end.
            segmentGenerationDisabled = true;
            Spline SplinePoints = new Spline();
            List<DPoint3D> Points = new List<DPoint3D>(MidPoints);
            Points.Insert(0, P13D);
            SplinePoints.ListDataPoint = Points;
            if (this.Bounds != (CydeDor.Bounds)null && Points.Count > 2)
            {
                CydeDor.Bounds bd = Bounds;
                // NoBounds is replaced by a box around the intermediate points and the start
                // point.
                if (bd == CydeDor.Bounds.NoBounds)
                {
                    foreach (DPoint3D p in MidPoints) bd = bd.Combine(p);
                    bd = bd.Combine(P13D);
                }
                // Precision is one tenth of the larger side plus 0.1, clamped to [0.001, 1]. A 5
                // by 3 box gives 0.1 × 5.1 = 0.51, and a 20-wide box is clamped to 1.
                SplinePoints.Precision = Math.Max(1e-3, Math.Min(1d, 1e-1 * (Math.Max(bd.Width, bd.Height) + 1e-1)));
            }
            else
            {
                SplinePoints.Precision = 1d;
            }
            {
                IList<DSegment2D> Segments = CydeDor.Methods.ConvertPointsToSegments(SplinePoints.SplinePoint.ToList());

                if (Segments.Count > 0)
                {
                    // This line joins the last sampled point to the last data point.
                    Segments.Add(new DLine3D(Segments.Last().P23D, Points.Last()));
                }
                this.segmentGenerationDisabled = false;
                return Segments;
            }
        }
    }
}
