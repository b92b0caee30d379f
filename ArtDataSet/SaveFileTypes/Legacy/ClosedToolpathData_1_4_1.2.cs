/*
 * Earlier closed-toolpath record holding only lead-in, lead-out and the start segment and
 * position; it rebuilds a ClosedToolPath under a parent shape. Like the 1.5.1 record, it does not
 * store the outgoing link but appends it to entityLinks as a LinkData_1_5_0.
 */
using CydeDor;
using SettingsData.Toolpathing;
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes.Legacy
{
	[Serializable]
	internal sealed class ClosedToolpathData_1_4_1
	{
		private LeadinParameters leadin;

		/// <summary>
		/// Optional, so it is null in streams that predate it, and ToClosedToolpath then leaves the
		/// lead-out unset.
		/// </summary>
		[OptionalField]
		private LeadoutParameters leadout;

		private int startSegmentNumber;

		private double startPositionOnSegment;

		public ClosedToolpathData_1_4_1(ClosedToolPath toolpath, ArrayList entityLinks)
		{
			if (toolpath.Leadin != null)
			{
				this.leadin = new LeadinParameters(toolpath.Leadin);
			}
			if (toolpath.Leadout != null)
			{
				this.leadout = new LeadoutParameters(toolpath.Leadout);
			}
			this.startSegmentNumber = toolpath.StartSegmentNumber;
			this.startPositionOnSegment = toolpath.StartPositionOnSegment;
			if (toolpath.NextLink != null)
			{
				entityLinks.Add(new LinkData_1_5_0(toolpath.NextLink));
			}
		}

		/// <summary>
		/// Links are not restored here; the rebuilt toolpath gets only lead-in, lead-out and start
		/// position.
		/// </summary>
		public ClosedToolPath ToClosedToolpath(ClosedShape parentShape)
		{
			ClosedToolPath closedToolPath = new ClosedToolPath(parentShape);
			if (this.leadin != null)
			{
				closedToolPath.SetLeadin(new LeadinParameters(this.leadin));
			}
			if (this.leadout != null)
			{
				closedToolPath.SetLeadout(new LeadoutParameters(this.leadout));
			}
			closedToolPath.StartSegmentNumber = this.startSegmentNumber;
			closedToolPath.StartPositionOnSegment = this.startPositionOnSegment;
			return closedToolPath;
		}
	}
}
