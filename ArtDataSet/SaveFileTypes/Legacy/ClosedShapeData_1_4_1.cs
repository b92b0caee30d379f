/*
 * Rebuilds a ClosedShape from the 1.4.1 save format, in which holes and open contours are nested
 * entity records and tool paths are nested tool-path records. The class only reads this format; it
 * has no constructor that captures a live shape.
 */
namespace ArtDataSet.SaveFileTypes.Legacy
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed class ClosedShapeData_1_4_1
    {
        private ArrayList holes = new ArrayList();
        private ArrayList openContours = new ArrayList();
       private ArrayList toolPaths = new ArrayList();

        public ClosedShapeData_1_4_1()
        {
        }

        /// <summary>
        /// Each hole and open contour is rebuilt through EntityData_1_4_1.GetEntity, then forced to
        /// IsOutsideShape false and linked to the new shape, overriding whatever the record stored.
        /// Each tool path is cast to ClosedToolPath, so a record without closed tool-path data
        /// fails with InvalidCastException.
        /// </summary>
        public ClosedShape GetClosedShape()
        {
            ClosedShape closedShape = new ClosedShape();
            foreach (object x in this.holes)
            {
                closedShape.Holes.Add((ClosedShape)((EntityData_1_4_1)x).GetEntity());
                closedShape.Holes[closedShape.Holes.Count-1].IsOutsideShape = false;
                closedShape.Holes[closedShape.Holes.Count-1].OutsideShape = closedShape;
            }
            foreach (object x in this.openContours)
            {
                closedShape.OpenContours.Add((OpenContour)((EntityData_1_4_1)x).GetEntity());
                closedShape.OpenContours[closedShape.OpenContours.Count-1].IsOutsideShape = false;
                closedShape.OpenContours[closedShape.OpenContours.Count-1].OutsideShape = closedShape;
            }
            // Tool paths are appended while holding the shape's tool-path lock.
            lock (closedShape.ToolPathLockObject)
            {
                foreach (object x in toolPaths)
                {
                    closedShape.AppendRawToolpath((ClosedToolPath)((ToolPathData_1_4_1)x).GetLinearToolPath(closedShape));
                }
            }
            return closedShape;
        }
    }
}
