using System;
using System.Collections.Generic;

using CaldaRen;
using CaldaRen.UITypeEditing;
using CaldaRen.UITypeEditing.PropertyEditing;
using CaldaRen.Json;
using CydeDor;

namespace ArtDraw.ParametricShapes
{
    /// <summary>
    /// Represents a parametric shape that makes polygons.
    /// </summary>
    public class ParaPolygon : ParametricShape
    {
        private int _Sides;
        /// <summary>
        /// The number of sides on the polygon.
        /// </summary>
        [Minimum(3)]
        public int Sides
        {
            get
            {
                return _Sides;
            }
            set
            {
                if (_Sides != value)
                {
                    hasChanged = true;
                }
                _Sides = value;
            }
        }
        /// <summary>
        /// Function that does the calculation of the segments of the polygon.
        /// </summary>
        /// <param name="targetRef">The reference the of the polygon.</param>
        /// <returns>The list of segments.</returns>
        internal override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            List<DSegment2D> segs = new List<DSegment2D>();

            double r1 = Width / 2;
            double r2 = Height / 2;
            DPoint3D p1 = new DPoint3D();
            // Vertices lie on the ellipse inscribed in the Width by Height box, starting at the
            // top and going clockwise; the extra pass repeats the first vertex to close the
            // outline. Example: Sides 4 gives a diamond touching all four box edges, while Sides 6
            // reaches only ±4.33 across a width of 10.
            for (int i = 0; i <= Sides; i++)
            {
                float A = ((float)Math.PI * 2) / Sides * i;
                DPoint3D p2 = new DPoint3D(Math.Sin(A), Math.Cos(A), 0);
                p2.X *= r1;
                p2.Y *= r2;
                // p1 at the origin means there is no previous vertex yet.
                if (p1.X == 0 && p1.Y == 0)
                {
                    p1 = p2;
                    continue;
                }
                segs.Add(new DLine3D(p1.X, p1.Y, 0, p2.X, p2.Y, 0));
                p1 = p2;
            }
            segs = OffsetSegments(ConvertRef(segs,ReferenceLocation.CC,targetRef));
            return segs;
        }
    }
}
