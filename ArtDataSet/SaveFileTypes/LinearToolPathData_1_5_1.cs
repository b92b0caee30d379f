/*
 * Stores a LinearToolPath for the 1.5.1 format as its bridges, a strategy, a V-cut reverse flag
 * and, for closed paths, closed tool-path data. No segments are recorded here, so the restored
 * path holds only what GetLinearToolPath and the closed data set.
 */
namespace ArtDataSet.SaveFileTypes
{
    using SettingsData;
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    using SettingsData.Toolpathing;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed class LinearToolPathData_1_5_1
    {
        private ToolpathingStrategy strategy;

        /// <summary>
        /// Optional so that older streams still load; a missing value reads as false, meaning a
        /// forward path.
        /// </summary>
        [OptionalField]
        private bool isReverseDirection;

        private ClosedToolpathData_1_5_1 closedToolpathData;

        private ArrayList bridges = new ArrayList();

        public LinearToolPathData_1_5_1(LinearToolPath p, ArrayList l)
        {
            this.bridges.AddRange(p.Bridges);
            this.strategy = new ToolpathingStrategy(p.Strategy);
            this.isReverseDirection = p.IsVCutReversePath;
            ClosedToolPath closedToolPath = p as ClosedToolPath;
            if (closedToolPath != null)
            {
                this.closedToolpathData = new ClosedToolpathData_1_5_1(closedToolPath, l);
            }
        }

        public LinearToolPathData_1_5_1()
        {
        }

        /// <summary>
        /// Without closed data, a plain LinearToolPath is made; otherwise e must be a ClosedShape.
        /// Bridges, a new strategy built from the stored one, and the reverse flag are then
        /// applied.
        /// </summary>
        public LinearToolPath GetLinearToolPath(Entity e)
        {
            LinearToolPath linearToolPath;
            if (this.closedToolpathData == null)
            {
                linearToolPath = new LinearToolPath();
            }
            else
            {
                linearToolPath = this.closedToolpathData.GetClosedToolPath((ClosedShape)e);
            }
            foreach (object x in bridges)
            {
                linearToolPath.Bridges.Add((Bridge)x);
            }
            linearToolPath.Strategy = new ToolpathingStrategy(this.strategy);
            linearToolPath.IsVCutReversePath = isReverseDirection;
            return linearToolPath;
        }
    }
}
