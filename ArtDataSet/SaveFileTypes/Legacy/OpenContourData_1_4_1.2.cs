/*
 * Load-only record that rebuilds an OpenContour, converting each stored 1.4.1 toolpath record with
 * the new contour as its parent and adding it to RawToolPaths in stored order.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using System;
using System.Collections;

namespace ArtDataSet.SaveFileTypes.Legacy
{
	[Serializable]
	internal sealed class OpenContourData_1_4_1
	{
		private ArrayList toolPaths;

		public OpenContourData_1_4_1()
		{
			this.toolPaths = new ArrayList();
		}

		public OpenContour ToOpenContour()
		{
			OpenContour openContour = new OpenContour();
			foreach (object toolPath in this.toolPaths)
			{
				openContour.RawToolPaths.Add(((ToolPathData_1_4_1)toolPath).ToToolpath(openContour));
			}
			return openContour;
		}
	}
}
