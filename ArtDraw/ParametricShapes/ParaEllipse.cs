using System;
using System.Collections.Generic;

using CaldaRen;
using CaldaRen.Json;
using CaldaRen.UITypeEditing.PropertyEditing;
using CaldaRen.UITypeEditing;
using ArtDataSet;
using CydeDor;

namespace ArtDraw.ParametricShapes
{
    /// <summary>
    /// A parametric ellipse.
    /// </summary>
    public class ParaEllipse : ParametricShape
    {
        /// <summary>
        /// When true, the width drives both sizes and the stored height is ignored.
        /// </summary>
        private bool _MaintainRatio;

        /// <summary>
        /// The width of the ellipse
        /// </summary>
        public override double Width
        {
            get
            {
                return base.Width;
            }
            set
            { 
                // With MaintainRatio on, the width is also stored as the height, so turning the
                // option off later keeps a circle of this size.
                if (MaintainRatio)
                {
                    base.Height = value;
                }
                base.Width = value;
            }
        }
        /// <summary>
        /// The height of the ellispe.
        /// </summary>
        public override double Height
        {
            get
            {
                // While MaintainRatio is on, the height always reads as the width and writes to it
                // are ignored.
                if(!MaintainRatio)
                    return base.Height;
                return Width;
            }
            set
            {
                if(!MaintainRatio)
                    base.Height = value;
            }
        }
        /// <summary>
        /// Maintains the ratio of the ellipse.
        /// </summary>
        public bool MaintainRatio
        {
            get
            {
                return _MaintainRatio;
            }
            set
            {
                if (_MaintainRatio != value)
                {
                    hasChanged = true;
                }
                _MaintainRatio = value;
            }
        }
        /// <summary>
        /// Generates the list of segments in the parametric shape.
        /// </summary>
        /// <param name="targetRef">The reference point</param>
        /// <returns>The list of segments.</returns>
        internal override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            List<DSegment2D> segs = new List<DSegment2D>();

            // A circle is drawn as three arcs of a third of a turn each (0 to 2π/3, 2π/3 to -2π/3,
            // -2π/3 to 0), so no single arc starts and ends at the same point.
            if (Width == Height || MaintainRatio)
            {
                DPoint2D center = new DPoint2D();
                double r = Width / 2.0;
                segs.Add(new DArc3D(center, r, 0, Math.PI * 2 / 3, true, 0));
                segs.Add(new DArc3D(center, r, Math.PI * 2 / 3, -Math.PI * 2 / 3, true, 0));
                segs.Add(new DArc3D(center, r, -Math.PI * 2 / 3, 0, true, 0));
                segs = OffsetSegments(ConvertRef(segs,ReferenceLocation.CC,targetRef));
            }
            else
            {
                // Other ellipses become a closed run of straight lines, two per unit of width: a
                // width of 10 gives 20 lines, and never fewer than three.
                int numberOfSegments = Math.Max((int)(Width*2), 3);
                double radiusX = Width / 2;
                double radiusY = Height / 2;
                if (MaintainRatio)
                {
                    radiusX = radiusY = Math.Min(radiusX, radiusY);
                }
                // p1 at the origin means there is no previous point yet. The first point, at angle
                // 0, is the top (0, radiusY). The last point, at a full turn, repeats it to close
                // the outline.
                DPoint3D p1 = new DPoint3D();
                for (int i = 0; i <= numberOfSegments; i++)
                {
                    float A = ((float)Math.PI * 2) / numberOfSegments * i;
                    // Sine on X and cosine on Y start at the top and run clockwise.
                    DPoint3D p2 = new DPoint3D(Math.Sin(A), Math.Cos(A), 0);
                    p2.X *= radiusX;
                    p2.Y *= radiusY;
                    if (p1.X == 0 && p1.Y == 0)
                    {
                        p1 = p2;
                        continue;
                    }
                    segs.Add(new DLine3D(p1.X, p1.Y, 0, p2.X, p2.Y, 0));
                    p1 = p2;
                }
                // Points are built around the centre, so they are moved from CC to the target
                // anchor.
                segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.CC, targetRef));
            }
            return segs;
        }
    }
}
