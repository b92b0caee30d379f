using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
	/// <summary>
	/// An base class for toolpaths that do not contain any visual specifics.
	/// </summary>
	public abstract class ToolPath : List<DSegment2D>
	{
		private ToolPath cleanupPass;
		private bool isCleanupPass;
		/// <summary>
		/// Cached on first read and never reset here, so adding or removing segments afterwards
		/// leaves a stale length.
		/// </summary>
		private double? length2D;

		private bool boundsNeedUpdate = true;

		/// <summary>
		/// Creates a new toolpath with no metatadata and an empty collection of segments.
		/// </summary>
		public ToolPath()
			: base()
		{
		}

		/// <summary>
		/// Creates a new toolpath with no metadata and the specified segments.
		/// </summary>
		/// <param name="segments">The collection of <see cref="DSegment2D"/> to be contained in this ToolPath.</param>
		public ToolPath(IEnumerable<DSegment2D> segments)
			: base(segments)
		{
		}

		/// <summary>
		/// Gets the total 2D distance, in inches, that the laser travels.
		/// </summary>
		/// <value>The total 2D distance, in inches, that the laser travels when cutting.</value>
		public virtual double Length2D
		{
			get
			{
				if (!this.length2D.HasValue)
				{
					double length = 0;
					foreach (DSegment2D segment in this)
					{
						length += segment.Length2D();
					}

					this.length2D = length;

				}
				return this.length2D.Value;
			}
		}

		public bool IsCleanupPass
		{
			get
			{
				return this.isCleanupPass;
			}
			set
			{
				this.isCleanupPass = value;
			}
		}

		/// <summary>
		/// Holds another ToolPath that is cut after this one; IsCleanupPass marks a path that is
		/// itself such a pass.
		/// </summary>
		public ToolPath CleanupPass
		{
			get
			{
				return this.cleanupPass;
			}
			set
			{
				this.cleanupPass = value;
			}
		}

		protected internal virtual bool BoundsNeedUpdate
		{
			get
			{
				return this.boundsNeedUpdate;
			}
			set
			{
				this.boundsNeedUpdate = value;
			}
		}

		/// <summary>
		/// Gets the starting point of the path. This is usually in beginning of the first segment.
		/// </summary>
		public virtual DPoint3D StartPoint
		{
			get
			{
				// Throws on an empty path; the same applies to EndPoint.
				return this[0].P13D;
			}
		}

		/// <summary>
		/// Gets the ending point of the path. This is usually in end of the last segment.
		/// </summary>
		public virtual DPoint3D EndPoint
		{
			get
			{
				return this[this.Count - 1].P23D;
			}
		}

		/// <summary>
		/// Gets the <see cref="Bounds"/> of this ToolPath. The maximum and minimum values of all axis.
		/// </summary>
		/// <value>The bounds of toolpath.</value>
		public virtual Bounds Bounds
		{
			get
			{
				return Bounds.GetBounds(this);
			}
		}

		/// <summary>
		/// Gets the <see cref="Bounds"/> of this ToolPath, excluding the leadins and leadouts. The maximum and minimum values of all axis.
		/// </summary>
		/// <value>The bounds ignoring leadins and leadouts.</value>
		public virtual Bounds BoundsNoLeadins
		{
			get
			{
				{
					return Bounds;
				}
			}
		}

		/// <summary>
		/// Walks a closed path by a signed distance from a position given as a segment index plus a
		/// displacement along that segment, wrapping past either end. Example: segments of lengths
		/// 3 and 4, start index 0 at displacement 2, input 3: one unit finishes segment 0, so the
		/// result is index 1 at displacement 2.
		/// </summary>
		public static DPoint2D GetNextPoint(ToolPath toolPath, int startIndex, double startDisplacement, double inputLength, out int endIndex, out double endDisplacement)
		{
			if (inputLength >= 0)
			{
				double length = inputLength;
				endIndex = startIndex;
				double segLength = toolPath[startIndex].Length2D();
				// Landing exactly on the segment end stays on this segment rather than moving to
				// the next one.
				if (length + startDisplacement > segLength)
				{
					length -= segLength - startDisplacement;
					endIndex++;
					if (endIndex == toolPath.Count)
					{
						//LOOP - move to the start of the path and continue
						endIndex = 0;
					}
					segLength = toolPath[endIndex].Length2D();
					// Loops until a segment can hold the remaining length, so a path whose
					// segments all have zero length never exits this loop.
					while (segLength < length)
					{
						length -= segLength;
						endIndex++;
						if (endIndex == toolPath.Count)
						{
							//LOOP - move to the start of the path and continue
							endIndex = 0;
						}
						segLength = toolPath[endIndex].Length2D();
					}
					endDisplacement = length;
				}
				else
				{
					endDisplacement = length + startDisplacement;
				}
			}
			else
			{
				double length = -inputLength;
				endIndex = startIndex;
				//as we are in the reverse path, the startDisplacement needs to be looked at differently
				if (length > startDisplacement)
				{
					length -= startDisplacement;
					endIndex--;
					if (endIndex < 0)
					{
						//LOOP - move to the end of the path and continue
						endIndex = toolPath.Count - 1;
					}
					double segLength = toolPath[endIndex].Length2D();
					while (segLength < length)
					{
						length -= segLength;
						endIndex--;
						if (endIndex < 0)
						{
							//LOOP - move to the end of the path and continue
							endIndex = toolPath.Count - 1;
						}
						segLength = toolPath[endIndex].Length2D();
					}
					// The remainder is measured back from the segment's far end, so it is
					// converted to a displacement from its start.
					endDisplacement = segLength - length;
				}
				else
				{
					endDisplacement = startDisplacement - length;
				}
			}
			return Methods.GetPoint2D(toolPath[endIndex], endDisplacement);
		}
	}
}
