using System.Collections.Generic;
using System.ComponentModel;

using CaldaRen;
using CaldaRen.UITypeEditing;
using CaldaRen.UITypeEditing.PropertyEditing;
using CaldaRen.Json;
using ArtDataSet;
using CydeDor;

namespace ArtDraw.ParametricShapes
{
    /// <summary>
    /// A rectangle with rounded corners.
    /// </summary>
    [TypeDescriptionProvider(typeof(ParaRoundedRectangleTypeDescriptionProvider))]
    public class ParaRoundedRectangle : ParametricShape
    {
        private bool _MatchingCorners;
        private double _TopLeftRadius;
        private double _TopRightRadius;
        private double _BottomLeftRadius;
        private double _BottomRightRadius;

        /// <summary>
        /// The the corners to all be the same.
        /// </summary>
        public bool MatchingCorners
        {
            get
            {
                return _MatchingCorners;
            }
            set
            {
                if (_MatchingCorners != value)
                {
                    hasChanged = true;
                }
                _MatchingCorners = value;
            }
        }
        /// <summary>
        /// Gets/Sets the radius of the top left corner
        /// </summary>
        /// <remarks>
        /// This Property will also set all of the corners to the same value, if that option is set to true.
        /// </remarks>
        public double TopLeftRadius
        {
            get
            {
                return _TopLeftRadius;
            }
            set
            {
                if (_TopLeftRadius != value)
                {
                    hasChanged = true;
                }
                _TopLeftRadius = value;
                if (_MatchingCorners)
                {
                    // With MatchingCorners on, setting the top-left radius also copies it into the
                    // other three fields.
                    this._BottomLeftRadius = this._TopRightRadius = this._BottomRightRadius = value;
                }
            }
        }
        /// <summary>
        /// Gets/Sets the radius of the top right corner
        /// </summary>
        public double TopRightRadius
        {
            get
            {
                return _TopRightRadius;
            }
            set
            {
                if (_TopRightRadius != value)
                {
                    hasChanged = true;
                }
                _TopRightRadius = value;
            }
        }
        /// <summary>
        /// Gets/Sets the radius of the bottom left corner
        /// </summary>
        public double BottomLeftRadius
        {
            get
            {
                return _BottomLeftRadius;
            }
            set
            {
                if (_BottomLeftRadius != value)
                {
                    hasChanged = true;
                }
                _BottomLeftRadius = value;
            }
        }
        /// <summary>
        /// Gets/Sets the radius of the bottom right corner
        /// </summary>
        public double BottomRightRadius
        {
            get
            {
                return _BottomRightRadius;
            }
            set
            {
                if (_BottomRightRadius != value)
                {
                    hasChanged = true;
                }
                _BottomRightRadius = value;
            }
        }
        /// <summary>
        /// Limits the corners to a size that will fit on the side.
        /// </summary>
        /// <param name="cornerA">The corner on the side.</param>
        /// <param name="cornerB">The other corner on the side.</param>
        /// <param name="sideLength">The length of the side.</param>
        private void LimitCornersToSize(ref double cornerA, ref double cornerB, double sideLength)
        {
            // Makes the two radii on one side add up to no more than its length, only ever
            // lowering them. Example: side 10 with radii 8 and 3 gives 7 and 3, while 8 and 6 give
            // 5 and 5. If neither radius exceeds half the side, the sum already fits.
            if (cornerA + cornerB > sideLength)
            {
                double midHeight = sideLength / 2;
                if (cornerA > midHeight && cornerB > midHeight)
                {
                    cornerA = midHeight;
                    cornerB = midHeight;
                    return;
                }
                if (cornerA > midHeight)
                {
                    cornerA = sideLength - cornerB;
                    return;
                }
                if (cornerB > midHeight)
                {
                    cornerB = sideLength - cornerA;
                    return;
                }
            }
        }
        /// <summary>
        /// Calculates the list of segments for the rounded rectangle.
        /// </summary>
        /// <param name="targetRef">The target reference location.</param>
        /// <returns>A list of segments.</returns>
        internal override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            double curTopLeftRadius = TopLeftRadius;
            // With MatchingCorners on, the top-left radius stands for all four corners, whatever
            // the other fields hold.
            double curTopRightRadius = _MatchingCorners ? TopLeftRadius : TopRightRadius;
            double curBottomLeftRadius = _MatchingCorners ? TopLeftRadius : BottomLeftRadius;
            double curBottomRightRadius = _MatchingCorners ? TopLeftRadius : BottomRightRadius;

            // Each radius sits on one horizontal and one vertical side and is clamped for both.
            // Clamping only lowers radii, so pairs fixed earlier still fit. The longer side is
            // clamped first.
            if (Width > Height || Width == Height)
            {
                LimitCornersToSize(ref curBottomRightRadius, ref curBottomLeftRadius, Width);
                LimitCornersToSize(ref curTopLeftRadius, ref curTopRightRadius, Width);
                LimitCornersToSize(ref curBottomLeftRadius, ref curTopLeftRadius, Height);
                LimitCornersToSize(ref curTopRightRadius, ref curBottomRightRadius, Height);
            }
            else
            {
                LimitCornersToSize(ref curBottomLeftRadius, ref curTopLeftRadius, Height);
                LimitCornersToSize(ref curTopRightRadius, ref curBottomRightRadius, Height);
                LimitCornersToSize(ref curBottomRightRadius, ref curBottomLeftRadius, Width);
                LimitCornersToSize(ref curTopLeftRadius, ref curTopRightRadius, Width);
            }

            // The outline runs counterclockwise. Each arc takes the corner centre, the end of the
            // line before it and the start of the next side, so consecutive segments share end
            // points.
            List<DSegment2D> segs = new List<DSegment2D>();

            segs.Add(new DLine3D(curBottomLeftRadius, 0, 0, Width - curBottomRightRadius, 0, 0));
            // A zero radius adds no arc, and the two sides meet at the corner. Example: for the
            // bottom-right corner the centre is (Width - r, r) and the arc ends at (Width, r).
            if (curBottomRightRadius != 0)
                segs.Add(new DArc3D(segs[segs.Count - 1].P2 + new DPoint2D(0, curBottomRightRadius), segs[segs.Count - 1].P2, segs[segs.Count - 1].P2 + new DPoint2D(curBottomRightRadius, curBottomRightRadius), true, 0));

            segs.Add(new DLine3D(Width, curBottomRightRadius, 0, Width, Height - curTopRightRadius, 0));
            if (curTopRightRadius != 0)
                segs.Add(new DArc3D(segs[segs.Count - 1].P2 - new DPoint2D(curTopRightRadius, 0), segs[segs.Count - 1].P2, segs[segs.Count - 1].P2 + new DPoint2D(-curTopRightRadius, curTopRightRadius), true, 0));

            segs.Add(new DLine3D(Width - curTopRightRadius, Height, 0, curTopLeftRadius, Height, 0));
            if (curTopLeftRadius != 0)
                segs.Add(new DArc3D(segs[segs.Count - 1].P2 - new DPoint2D(0, curTopLeftRadius), segs[segs.Count - 1].P2, segs[segs.Count - 1].P2 - new DPoint2D(curTopLeftRadius, curTopLeftRadius), true, 0));

            //
            // The left side
            //
            segs.Add(new DLine3D(0, Height - curTopLeftRadius, 0, 0, curBottomLeftRadius, 0));
            // The last arc ends on the first line's start, closing the outline.
            if (curBottomLeftRadius != 0)
                segs.Add(new DArc3D(segs[segs.Count - 1].P2 + new DPoint2D(curBottomLeftRadius, 0), segs[segs.Count - 1].P2, segs[0].P1, true, 0));


            // The outline is built from the bottom-left at the origin with Z 0; the offset step
            // adds Z.
            segs = OffsetSegments(ConvertRef(segs, ReferenceLocation.BL, targetRef));

            return segs;
        }
    }
}
