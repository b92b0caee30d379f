using System.Collections.Generic;
using ArtDataSet;
using CydeDor;
using SettingsData;
using SettingsData.Toolpathing;

namespace ArtToolPath
{
    /// <summary>
    /// Builds the toolpath of a closed shape for a strategy: the path the main tool's centre follows,
    /// offset by half its cut width to the outside of an outside shape and to the inside of a hole.
    /// </summary>
    public static class SegmentPathHandler
    {
        public static SegmentPath CreateTransformedPath2(ToolpathingStrategy strategy, double tolerance, ClosedShape shape, out IList<IList<Bridge>> bridges)
        {
            double cutWidth = 0;
            object value = ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
            if (value != null)
                cutWidth = (double)value;
            bool sharpCorners = false;
            value = ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.SharpCorners.Name, typeof(bool));
            if (value != null)
                sharpCorners = (bool)value;
            // A tool with a maximum corner length extends sharp corners by that many times the offset.
            double? maxCornerLength = null;
            value = ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.MaxCornerLength.Name, typeof(double));
            if (value != null)
                maxCornerLength = (double)value;

            int numVCutForwardCuts;
            SegmentPath path = SegmentPath.CreatePathWorker2(cutWidth, maxCornerLength, sharpCorners, strategy.ToolpathOpenContours, PathOffset.Left,
                tolerance, shape.Segments, shape.IsOutsideShape, false, false, out numVCutForwardCuts);

            // No bridges are placed on these paths: one empty list per route.
            bridges = new List<IList<Bridge>>();
            if (path != null && path.Routes != null)
            {
                foreach (IList<DSegment2D> route in path.Routes)
                    bridges.Add(new List<Bridge>());
            }
            return path;
        }
    }
}
