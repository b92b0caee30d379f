using System;
using System.Linq;

namespace CydeDor
{
    /// <summary>
    /// Represents a Rectangle data type with double values.
    /// This behaves nearly identical to the System.Windows.Rectangle data type, with the difference being this is
    /// fully portable across .Net platforms and also uses doubles instead of floats.
    /// </summary>
    public partial class DRectangle
    {
        double x1;

        double y1;

        double x2;

        double y2;

        /// <summary>
        /// Constructor.  Construct a DRectangle with the given points.
        /// </summary>
        /// <param name="x1">The left side</param>
        /// <param name="y1">The top</param>
        /// <param name="x2">The right side</param>
        /// <param name="y2">The bottom</param>
        public DRectangle(double x1, double y1, double x2, double y2)
        {
            // No ordering check is made here, so x1 > x2 or y1 > y2 can be stored, unlike in the
            // two-point constructor.
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }

        /// <summary>
        /// Constructor.  Creates a new rectangle based on 2 points.
        /// </summary>
        /// <param name="point1">The first point</param>
        /// <param name="point2">The second point.</param>
        /// <exception cref="ArgumentNullException">If either parameter are null</exception>
        /// <exception cref="ArgumentException">If point1 is to the right and/or towards the bottom of point2.</exception>
        public DRectangle(DPoint2D point1, DPoint2D point2)
        {
            if (point1 == null) { throw new ArgumentNullException(@"point1"); }
            if (point2 == null) { throw new ArgumentNullException(@"point2"); }
            // Points must already be ordered; they are not swapped. Equal coordinates are allowed,
            // which gives a zero-width or zero-height rectangle.
            if (point1.X > point2.X) { throw new ArgumentException(@"point1.X", @"point1"); }
            if (point1.Y > point2.Y) { throw new ArgumentException(@"point1.Y", @"point1"); }

            this.x1 = point1.X;
            this.x2 = point2.X;
            this.y1 = point1.Y;
            this.y2 = point2.Y;
        }

        /// <summary>
        /// Copy Constructor.  Copies the DRectangle from another one.
        /// </summary>
        /// <param name="rectangle"></param>
        /// <exception cref="ArgumentNullException">If rectangle is null</exception>
        public DRectangle(DRectangle rectangle)
        {
            if (rectangle == null) { throw new ArgumentNullException(@"rectangle"); }

            this.x1 = rectangle.x1;
            this.x2 = rectangle.x2;
            this.y1 = rectangle.y1;
            this.y2 = rectangle.y2;
        }

        /// <summary>
        /// Combines this DRectangle with another DRectangle, so the resulting rectangle envelopes both.
        /// </summary>
        /// <param name="rectangle"></param>
        /// <returns>A new DRectangle that envelopes both this one and the other rectangle.</returns>
        /// <exception cref="ArgumentNullException">If rectangle is null</exception>
        public DRectangle Combine(DRectangle rectangle)
        {
            if (rectangle == null) { throw new ArgumentNullException(@"rectangle"); }
            // Every field is overwritten below, so whatever the parameterless constructor sets
            // does not matter. The result is a new object, and neither input is changed.
            DRectangle result = new DRectangle();
            // Takes the minimum of the first corners and the maximum of the second corners, which
            // assumes both rectangles are ordered. Example: (0,0,2,2) combined with (1,-1,3,1)
            // gives (0,-1,3,2).
            result.x1 = Math.Min(x1, rectangle.x1);
            result.y1 = Math.Min(y1, rectangle.y1);
            result.x2 = Math.Max(x2, rectangle.x2);
            result.y2 = Math.Max(y2, rectangle.y2);
            return result;
        }

        /// <summary>
        /// The top-left most x-coordinate.
        /// </summary>
        public double X1 { get { return x1; } set { x1 = value; } }

        /// <summary>
        /// The top-left most y-coordinate
        /// </summary>
        public double Y1 { get { return y1; } set { y1 = value; } }

        /// <summary>
        /// The bottom-right most x-coordinate
        /// </summary>
        public double X2 { get { return x2; } set { x2 = value; } }

        /// <summary>
        /// The bottom-right most y-coordinate
        /// </summary>
        public double Y2 { get { return y2; } set { y2 = value; } }        
    }
}
