/*
 * Holds the lead-in, lead-out and start point of a closed tool path for the 1.4.1 save format. The
 * constructor also records the path's next link, if it has one, by appending a LinkData_1_5_0 to
 * the caller's list, so links are stored apart from the path. GetClosedToolPath restores only the
 * path's own settings, on a given shape.
 */
namespace ArtDataSet.SaveFileTypes.Legacy
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    using SettingsData.Toolpathing;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed class ClosedToolpathData_1_4_1
    {
        private LeadinParameters leadin;

        /// <summary>
        /// Optional so that older streams without a lead-out still load. It then stays null, and no
        /// lead-out is set on restore.
        /// </summary>
        [OptionalField]
        private LeadoutParameters leadout;

        private int startSegmentNumber;
        private double startPositionOnSegment;

        public ClosedToolpathData_1_4_1(ClosedToolPath t, ArrayList l)
        {
            if (t.Leadin != null)
            {
                this.leadin = new LeadinParameters(t.Leadin);
            }
            if (t.Leadout != null)
            {
                this.leadout = new LeadoutParameters(t.Leadout);
            }
            this.startSegmentNumber = t.StartSegmentNumber;
            this.startPositionOnSegment = t.StartPositionOnSegment;
            if (t.NextLink != null)
            {
                l.Add(new LinkData_1_5_0(t.NextLink));
            }
        }

        /// <summary>
        /// Lead-in and lead-out are set only when stored, each built as a new parameters object
        /// from the saved one. The start segment number and the position on that segment are copied
        /// without checks.
        /// </summary>
        public ClosedToolPath GetClosedToolPath(ClosedShape s)
        {
            ClosedToolPath closedToolPath = new ClosedToolPath(s);
            if (leadin != null)
            {
                closedToolPath.SetLeadin(new LeadinParameters(leadin));
            }
            if (leadout != null)
            {
                closedToolPath.SetLeadout(new LeadoutParameters(leadout));
            }

            closedToolPath.StartSegmentNumber = startSegmentNumber;
            closedToolPath.StartPositionOnSegment = this.startPositionOnSegment;

            return closedToolPath;
        }
    }
}
