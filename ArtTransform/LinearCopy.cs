/*
 * Reference point plus a copy Quantity; the base constructor sets X, Y and Z, and this constructor
 * sets them again.
 */
using System;

namespace ArtTransform
{
    public class LinearCopy : RefPoint
    {
        public Double Quantity;

        public LinearCopy(Double XO, Double YO, Double ZO, Double quantity) : base(XO, YO, ZO)
        {
            this.X = XO;
            this.Y = YO;
            this.Z = ZO;
            this.Quantity = quantity;
        }
    }
}
