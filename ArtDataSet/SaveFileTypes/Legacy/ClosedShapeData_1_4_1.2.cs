/*
 * Load-only record of a 1.4.1 closed shape, since it has no constructor that takes a live shape.
 * It rebuilds a ClosedShape from stored hole and open-contour entity records and from toolpath
 * records. This format carries no engravings or cleanup-pass indices.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using System;
using System.Collections;

namespace ArtDataSet.SaveFileTypes.Legacy
{
	[Serializable]
	internal sealed class ClosedShapeData_1_4_1
	{
		private ArrayList holes;

		private ArrayList openContours;

		private ArrayList toolPaths;

		public ClosedShapeData_1_4_1()
		{
			this.holes = new ArrayList();
			this.openContours = new ArrayList();
			this.toolPaths = new ArrayList();
		}

		public ClosedShape CreateClosedShape()
		{
			ClosedShape closedShape = new ClosedShape();
			foreach (object hole in this.holes)
			{
				closedShape.Holes.Add((ClosedShape)((EntityData_1_4_1)hole).CreateEntity());
				// Count - 1 addresses the child just added, which is then marked as inner and
				// parented to the new shape.
				closedShape.Holes[closedShape.Holes.Count - 1].IsOutsideShape = false;
				closedShape.Holes[closedShape.Holes.Count - 1].SetOutsideShape(closedShape);
			}
			foreach (object openContour in this.openContours)
			{
				closedShape.OpenContours.Add((OpenContour)((EntityData_1_4_1)openContour).CreateEntity());
				closedShape.OpenContours[closedShape.OpenContours.Count - 1].IsOutsideShape = false;
				closedShape.OpenContours[closedShape.OpenContours.Count - 1].SetOutsideShape(closedShape);
			}
			foreach (object toolPath in this.toolPaths)
			{
				// Toolpaths get the new shape as their parent, so holes and contours are rebuilt
				// before them.
				closedShape.ToolPaths.Add((ClosedToolPath)((ToolPathData_1_4_1)toolPath).ToToolpath(closedShape));
			}
			return closedShape;
		}
	}
}
