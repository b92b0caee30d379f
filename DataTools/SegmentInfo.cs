/*
 * Holds one numbered segment of a path: its geometry, its distance along the path and flags for
 * free cutting and rail cutting. The main job is splitting a segment in two at a distance or a
 * fraction. A split measures in 2D or 3D and creates two new SegmentInfo objects with the same
 * number and type. Each half gets the right start position and, for lines and arcs, Z values that
 * agree with the original. Free-cutting segments cannot be split.
 */
using CaldaRen;
using ArtDataSet;
using CydeDor;
using System;

namespace DataTools
{
	public partial class SegmentInfo
	{
		private int m_SegNum;

		private double m_position;

		private DSegment2D m_segment;

		private SegmentType m_segType;

		private bool m_IsFreeCutting;

		private bool m_IsRailCutting;

		public SegmentType SegmentType
		{
			get
			{
				return this.m_segType;
			}
			set
			{
				this.m_segType = value;
			}
		}

		public DSegment2D CurrentSegment
		{
			get
			{
				return this.m_segment;
			}
			set
			{
				this.m_segment = value;
			}
		}

		/// <summary>
		/// Only the number, position and geometry are set here; type and both cutting flags keep
		/// their defaults until assigned.
		/// </summary>
		public SegmentInfo(int segnum, double pos, DSegment2D seg)
		{
			this.m_SegNum = segnum;
			this.m_position = pos;
			this.m_segment = seg;
		}

		internal bool IsRailCutting
		{
			get
			{
				return this.m_IsRailCutting;
			}
			set
			{
				this.m_IsRailCutting = value;
			}
		}

		internal bool IsFreeCutting
		{
			get
			{
				return this.m_IsFreeCutting;
			}
			set
			{
				this.m_IsFreeCutting = value;
			}
		}

		internal int SegmentNumber
		{
			get
			{
				return this.m_SegNum;
			}
			set
			{
				this.m_SegNum = value;
			}
		}

		internal double Position
		{
			get
			{
				return this.m_position;
			}
			set
			{
				this.m_position = value;
			}
		}

		/// <summary>
		/// Plan-view length only; a sloped line reports its horizontal extent, not its true length.
		/// </summary>
		public double GetLength()
		{
			return this.m_segment.Length2D();
		}

		/// <summary>
		/// Measures the break distance along the plan view.
		/// </summary>
		public void BreakSegmentAt(double position, out SegmentInfo segment1, out SegmentInfo segment2)
		{
			this.BreakSegmentAt(position, out segment1, out segment2, false);
		}

		/// <summary>
		/// Measures the break distance along the true 3D length.
		/// </summary>
		public void BreakSegmentAt3D(double position, out SegmentInfo segment1, out SegmentInfo segment2)
		{
			this.BreakSegmentAt(position, out segment1, out segment2, true);
		}

		private void BreakSegmentAt(double position, out SegmentInfo segment1, out SegmentInfo segment2, bool threeD)
		{
			// Splitting a free-cutting segment is refused outright, before any output is built.
			if (this.m_IsFreeCutting)
			{
				throw new InvalidOperationException();
			}
			segment1 = new SegmentInfo();
			segment2 = new SegmentInfo();
			segment1.m_position = this.m_position;
			// The second half starts where the break falls along the path, for example 100 + 5 =
			// 105 when this segment starts at 100 and is broken 5 units in.
			segment2.m_position = this.m_position + position;
			if (threeD)
			{
				segment1.CurrentSegment = this.m_segment.GetUntil3D(position);
				segment2.CurrentSegment = this.m_segment.GetRemainderAfter3D(position);
			}
			else
			{
				segment1.CurrentSegment = this.m_segment.GetUntil2D(position);
				segment2.CurrentSegment = this.m_segment.GetRemainderAfter2D(position);
			}
			segment1.m_IsFreeCutting = this.m_IsFreeCutting;
			segment2.m_IsFreeCutting = this.m_IsFreeCutting;
			segment1.m_SegNum = this.m_SegNum;
			segment2.m_SegNum = this.m_SegNum;
			segment1.m_segType = this.m_segType;
			segment2.m_segType = this.m_segType;
			// The GetUntil/GetRemainderAfter halves are rebuilt so that their Z values continue
			// the original line or arc; other segment kinds keep the halves as returned.
			DLine3D segment = this.m_segment as DLine3D;
			if (segment != null)
			{
				double length = (!threeD) ? this.m_segment.Length2D() : this.m_segment.Length3D();
				double startZ = this.m_segment.Z1;
				double endZ = this.m_segment.Z2;
				// A zero-length line would make the ratio divide by zero, so that case skips
				// interpolation.
				if (length > 0.0)
				{
					double firstLength = ((!threeD) ? segment1.CurrentSegment.Length2D() : segment1.CurrentSegment.Length3D());
					// Z is interpolated by the share of length before the break: startZ 0, endZ
					// 10, length 20, first half 5 gives splitZ = 0 + 5/20 * 10 = 2.5.
					double splitZ = startZ + firstLength / length * (endZ - startZ);
					segment1.CurrentSegment = new DLine3D(segment1.CurrentSegment.P1.X, segment1.CurrentSegment.P1.Y, startZ, segment1.CurrentSegment.P2.X, segment1.CurrentSegment.P2.Y, splitZ);
					segment2.CurrentSegment = new DLine3D(segment2.CurrentSegment.P1.X, segment2.CurrentSegment.P1.Y, splitZ, segment2.CurrentSegment.P2.X, segment2.CurrentSegment.P2.Y, endZ);
				}
				else
				{
					// With no length, the first half stays flat at startZ and the second runs from
					// startZ to endZ.
					segment1.CurrentSegment = new DLine3D(segment1.CurrentSegment.P1.X, segment1.CurrentSegment.P1.Y, startZ, segment1.CurrentSegment.P2.X, segment1.CurrentSegment.P2.Y, startZ);
					segment2.CurrentSegment = new DLine3D(segment2.CurrentSegment.P1.X, segment2.CurrentSegment.P1.Y, startZ, segment2.CurrentSegment.P2.X, segment2.CurrentSegment.P2.Y, endZ);
				}
				return;
			}
			DArc3D arc = this.m_segment as DArc3D;
			if (arc != null)
			{
				double arcZ = this.m_segment.Z1;
				// Both arc halves are given the original's Z1, so an arc is treated as lying at
				// one height.
				segment1.CurrentSegment = new DArc3D((DArc2D)segment1.CurrentSegment, arcZ);
				segment2.CurrentSegment = new DArc3D((DArc2D)segment2.CurrentSegment, arcZ);
			}
		}

		public void BreakSegmentAtPercent(double percent, out SegmentInfo segment1, out SegmentInfo segment2, bool threeD)
		{
			if (this.m_IsFreeCutting)
			{
				throw new InvalidOperationException();
			}
			// Percent is used as a fraction of the segment length, measured the same way as the
			// split: 0.5 with length 20 splits at 10.
			double length = ((!threeD) ? this.m_segment.Length2D() : this.m_segment.Length3D()) * percent;
			if (threeD)
			{
				this.BreakSegmentAt3D(length, out segment1, out segment2);
			}
			else
			{
				this.BreakSegmentAt(length, out segment1, out segment2);
			}
		}
	}
}
