/*
 * Rebuilds an OpenContour from the 1.4.1 save format by turning each stored tool-path record back
 * into a LinearToolPath and adding it while holding the contour's tool-path lock.
 */
namespace ArtDataSet.SaveFileTypes.Legacy
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed class OpenContourData_1_4_1
    {
        private ArrayList toolPaths = new ArrayList();

        public OpenContourData_1_4_1()
        {
        }

        public OpenContour GetOpenContour()
        {
            OpenContour openContour = new OpenContour();
            lock (openContour.ToolPathLockObject)
            {
                foreach (object x in toolPaths)
                {
                    // The contour is passed as the owner. Since it is not a ClosedShape, a record
                    // carrying closed tool-path data fails on the cast inside GetLinearToolPath.
                    openContour.AddRawLinearToolPath(((ToolPathData_1_4_1)x).GetLinearToolPath(openContour));
                }
            }
            return openContour;
        }
    }
}
