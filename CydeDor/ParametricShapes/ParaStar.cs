using System;
using System.Collections.Generic;
using System.Linq;
using CydeDor;
using ArtCollections;
using System.ComponentModel;

namespace CydeDor.ParametricShapes
{
    // Class for a parametric star
    public class ParaStar : ParametricShape, ISquareParametricShape
    {
        public ParaStar()
        {
            NumberOfPoints = 5;
        }

        public ParaStar(double width, double height) : this()
        {
            Width = width;
            Height = height;
            InnerDiameter = width / 2;
        }

        public ParaStar(ParametricShape other) : this()
        {
            ConvertShape(this, other);
        }

        // Inner diameter
        private double _InnerDiameter;
        // Number of points
        private int _NumberOfPoints;

        // Overall diameter
        [DisplayName("Diameter")]
        public override double Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Zero or negative diameters are raised to 0.001, so the outline never collapses
                // to a point.
                if (value < 0.001) value = 0.001;
                base.Width = value;
            }
        }

        // Hide the height
        [Browsable(false)]
        public override double Height
        {
            // Height always mirrors Width and ignores writes, which keeps the star square.
            get { return Width; }
            set { }
        }

        // Get/set the inner diameter
        public double InnerDiameter
        {
            get { return _InnerDiameter; }
            set
            {
                if (value < 0.001) value = 0.001;
                if (_InnerDiameter != value) hasChanged = true;
                _InnerDiameter = value;
            }
        }

        // Get/set the number of points
        public int NumberOfPoints
        {
            get { return _NumberOfPoints; }
            set
            {
                // A star needs at least 2 points, which gives 4 outline vertices.
                if (value < 2) value = 2;
                if (_NumberOfPoints != value) hasChanged = true;
                _NumberOfPoints = value;
            }
        }

        // Rescale uniformly
        public override void Scale(double scaleX, double scaleY)
        {
            if (scaleX > 0)
            {
                // Scaling is forced uniform. A positive scaleX keeps the larger factor, otherwise
                // the smaller one is kept. For example, (2,3) becomes (3,3) and (-2,1) becomes
                // (-2,-2).
                scaleY = scaleX = Math.Max(scaleX, scaleY);
            }
            else
            {
                scaleX = scaleY = Math.Min(scaleX, scaleY);
            }
            if (scaleX < 0)
            {
                // A negative factor mirrors the shape by shifting its position by Width times the
                // factor, and then only the magnitude is applied. For example, Width 10, scale -2
                // and a left reference (k=1) give X -= 20; a right reference moves it right.
                int k = (Ref.Code().EndsWith("R"))? -1 : 1;
                X += Width * scaleX * k;
                scaleX = Math.Abs(scaleX);
            }
            if (scaleY < 0)
            {
                // A bottom reference moves Y down, as a left one moves X left.
                int k = (Ref.Code().StartsWith("B")) ? 1 : -1;
                Y += Width * scaleY * k;
                scaleY = Math.Abs(scaleY);
            }

            // Both diameters use the same factor, so their ratio is kept.
            InnerDiameter *= Math.Min(scaleX, scaleY);
            Width *= Math.Min(scaleX, scaleY);
        }

        // Generate the segments for the parametric shape
        // <param name="targetRef">The optioned reference location of the parametric shape</param>
        // <returns>Returns the generated segments</returns>
        public override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            List<DSegment2D> result = new List<DSegment2D>();
            // Even-indexed vertices lie on the outer radius and odd ones on the inner radius. For
            // example, 5 points give 10 vertices 36° apart. Because the loop includes np, it
            // returns to the start angle and closes the outline with 10 lines.
            int np = NumberOfPoints * 2;
            float astep = (float)(Math.PI * 2) / np;
            double so = Height / 2D; // Saved outer
            double si = InnerDiameter / 2D; // Saved inner
            DPoint3D prev = new DPoint3D();
            for (int i = 0; i <= np; i++)
            {
                float a = astep * i;
                // Sin gives X and Cos gives Y, so vertex 0 sits at the top at (0, outer radius).
                DPoint3D cur = new DPoint3D(Math.Sin(a), Math.Cos(a), 0);
                if ((i & 1) == 0)
                {
                    cur.X *= so;
                    cur.Y *= so;
                }
                else
                {
                    cur.X *= si;
                    cur.Y *= si;
                }
                // A prev with zero X and Y is treated as having no earlier vertex, so the first
                // vertex only seeds prev.
                if (prev.X == 0 && prev.Y == 0)
                    prev = cur;
                else
                {
                    result.Add(new DLine3D(prev.X, prev.Y, 0, cur.X, cur.Y, 0));
                    prev = cur;
                }
            }
            // Segments are built around the centre (CC), then moved to the requested reference and
            // offset.
            result = OffsetSegments(ConvertRef(result, ReferenceLocation.CC, targetRef));
            return result;
        }
    }
}
