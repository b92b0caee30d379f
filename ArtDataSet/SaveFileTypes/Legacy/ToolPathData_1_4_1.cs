/*
 * Stores a LinearToolPath for the 1.4.1 format as its segments, its bridges and a strategy copy,
 * plus closed tool-path data when the path is a ClosedToolPath. GetLinearToolPath recreates either
 * a plain or a closed path and refills it in that order.
 */
namespace ArtDataSet.SaveFileTypes.Legacy
{
    using CydeDor;
    using SettingsData;
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;

    using SettingsData.Toolpathing;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed class ToolPathData_1_4_1
    {
        private ToolpathingStrategy strategy;
        private ClosedToolpathData_1_4_1 closedToolpathData;

        private ArrayList segments = new ArrayList();

        private ArrayList bridges = new ArrayList();

        /// <summary>
        /// The path itself is enumerated for its segments. For a ClosedToolPath, building the
        /// closed data may also append link data to l.
        /// </summary>
        public ToolPathData_1_4_1(LinearToolPath p, ArrayList l)
        {
            this.segments.AddRange(p);
            this.bridges.AddRange(p.Bridges);
            this.strategy = new ToolpathingStrategy(p.Strategy);
            ClosedToolPath closedToolPath = p as ClosedToolPath;
            if (closedToolPath != null)
            {
                this.closedToolpathData = new ClosedToolpathData_1_4_1(closedToolPath, l);
            }
        }

        public ToolPathData_1_4_1()
        {
        }

        /// <summary>
        /// With closed data present, e must be a ClosedShape or the cast throws. Segments and
        /// bridges are re-added in their saved order, and the strategy is rebuilt as a new object
        /// from the stored one.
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
            foreach (object x in this.segments)
            {
                linearToolPath.Add((DSegment2D)x);
            }
            foreach (object x in this.bridges)
            {
                linearToolPath.Bridges.Add((Bridge)x);
            }
            linearToolPath.Strategy = new ToolpathingStrategy(this.strategy);
            return linearToolPath;
        }
    }
}
