/*
 * Holds three float triples named near, far and real, all public fields that start at zero. Only
 * the real triple is used by the conversion methods, which turn it into a GDI Point or a DirectX
 * Vector2 or Vector3.
 */
using System;

using Microsoft.DirectX;
using System.Drawing;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Class for 3 dimensional points
    /// </summary>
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

        /// <summary>
        /// The int casts truncate toward zero: 2.7 becomes 2 and -2.7 becomes -2.
        /// </summary>
        public Point RealToPoint()
        {
            return new Point((int)xreal, (int)yreal);
        }

        /// <summary>
        /// Rounds each coordinate up before casting: 2.1 becomes 3 and -2.7 becomes -2.
        /// </summary>
        public Point RealToPointCeiling()
        {
            return new Point((int)Math.Ceiling(xreal), (int)Math.Ceiling(yreal));
        }

        /// <summary>
        /// Drops zreal.
        /// </summary>
        public Vector2 RealToVector2()
        {
            return new Vector2(xreal, yreal);
        }

        public Vector3 RealToVector3()
        {
            return new Vector3(xreal, yreal, zreal);
        }
    }
}
