/*
 * Captures a closed toolpath's lead-in, lead-out, start point, inner and true-hole flags and
 * true-hole circle, and rebuilds a ClosedToolPath under a given parent shape. The toolpath's
 * outgoing link is not kept in this record. Instead it is appended to the shared entityLinks list
 * as a LinkData_1_5_0.
 */
using ArtDataSet.SaveFileTypes.Legacy;
using CydeDor;
using SettingsData.Toolpathing;
using System;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class ClosedToolpathData_1_5_1
	{
		private LeadinParameters leadin;

		[OptionalField]
		private LeadoutParameters leadout;

		private int startSegmentNumber;

		private double startPositionOnSegment;

		/// <summary>
		/// Optional fields default to false or null when read from a stream that predates them.
		/// </summary>
		[OptionalField]
		private bool isInnerToolpath;

		[OptionalField]
		private bool isTrueHole;

		[OptionalField]
		private DCircle2D trueHoleCircle;

		public ClosedToolpathData_1_5_1(ClosedToolPath toolpath, System.Collections.ArrayList entityLinks)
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
			// Only the link leaving this toolpath is recorded; the caller's list gathers links
			// from every toolpath saved.
			if (toolpath.NextLink != null)
			{
				entityLinks.Add(new LinkData_1_5_0(toolpath.NextLink));
			}
			this.isInnerToolpath = toolpath.IsInnerToolpath();
			this.isTrueHole = toolpath.IsTrueHole();
			if (toolpath.GetTrueHoleCircle() != null)
			{
				this.trueHoleCircle = new DCircle2D(toolpath.GetTrueHoleCircle());
			}
		}

		public ClosedToolPath ToClosedToolpath(ClosedShape parentShape)
		{
			ClosedToolPath closedToolPath = new ClosedToolPath(parentShape);
			// A new LeadinParameters is built from the stored one instead of handing the stored
			// instance to the toolpath.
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
			closedToolPath.SetInnerToolpath(this.isInnerToolpath);
			// When present, the circle is applied before the true-hole flag, the reverse of how
			// they are read in the constructor.
			if (this.trueHoleCircle != null)
			{
				closedToolPath.SetTrueHoleCircle(new DCircle2D(this.trueHoleCircle));
			}
			closedToolPath.SetTrueHole(this.isTrueHole);
			return closedToolPath;
		}
	}
}
