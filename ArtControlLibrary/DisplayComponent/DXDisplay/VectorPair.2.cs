/*
 * Holds three coordinate triples (near, far and real) as public floats. Every conversion method
 * reads only the real triple, and the Point conversions drop the fractional part.
 */
using System;
using Microsoft.DirectX;
using System.Drawing;
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class VectorPair
    {
        public float xnear;
        public float ynear;
        public float znear;
        public float xfar;
        public float yfar;
        public float zfar;
        public float xreal;
        public float yreal;
        public float zreal;

    
        public Point RealToPoint()
        {
            int x = (int)xreal;
            return new Point(x, (int)yreal);
        }
        /// <summary>
        /// Rounds up instead of truncating: an xreal of 2.3 gives 3 here but 2 in RealToPoint,
        /// while -2.7 gives -2 in both.
        /// </summary>
        public Point RealToPointCeiling()
        {
            int x = (int)Math.Ceiling(xreal);
            return new Point(x, (int)Math.Ceiling(yreal));
        }
        public Vector2 RealToVector2()
        {
            float x = xreal;
            return new Vector2(x, yreal);
        }

        public Vector3 RealToVector3()
        {
            float x = xreal;
            float y = yreal;
            return new Vector3(x, y, zreal);

        }

    }
}
