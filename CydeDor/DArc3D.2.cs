/*
 * Places a 2D arc at one height: Z1 and Z2 both read Height, and Bounds keeps the base XY extents
 * with Height as both Z limits.
 */
using System;

namespace CydeDor
{
	[Serializable]
	public partial class DArc3D : DArc2D
	{
		private double _height;

		public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

		public override double Z1 
        { 
            get { return Height; } 
            set { Height = value; } 
        }

		public override double Z2 
        { 
            get { return Height; } 
            // Writes are dropped, so the height changes only through Z1 or Height.
            set { }
        }

		public override Bounds Bounds
        {
            get
            {
                return new Bounds(base.Bounds.XMin, base.Bounds.YMin, Height, base.Bounds.XMax, base.Bounds.YMax, Height);
            }
        }
	}
}
