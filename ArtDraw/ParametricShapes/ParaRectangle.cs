using System.Collections.Generic;

using CaldaRen;
using CaldaRen.UITypeEditing;
using CaldaRen.UITypeEditing.PropertyEditing;
using CaldaRen.Json;
using ArtDataSet;
using CydeDor;

namespace ArtDraw.ParametricShapes
{
    /// <summary>
    /// Represents a parametric rectangle.
    /// </summary>
    public class ParaRectangle : ParametricShape
    {
        /// <summary>
        /// Creates a list of segments for the rectangle.
        /// </summary>
        /// <param name="targetRef">The location to use for reference point.</param>
        /// <returns>A list of segments.</returns>
        internal override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            // Corners run counterclockwise from the bottom-left at the origin, so the outline is
            // converted from BL to the target anchor.
            List<DSegment2D> segs = new List<DSegment2D>();

            //
            // Add a line for each side.
            //
            segs.Add(new DLine3D(0, 0, 0, Width, 0, 0));
            segs.Add(new DLine3D(Width, 0, 0, Width, Height, 0));
            segs.Add(new DLine3D(Width, Height, 0, 0, Height, 0));
            segs.Add(new DLine3D(0, Height, 0, 0, 0, 0));
            segs = OffsetSegments(ConvertRef(segs,ReferenceLocation.BL,targetRef));

            return segs;
        }
    }
}
