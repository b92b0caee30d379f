/*
 * Models a toolpath as a list of 2D segments whose length, endpoints and bounds are recomputed
 * from the current segments on each read. A toolpath can link to a separate cleanup pass and holds
 * a bounds-dirty flag that derived types can override. GetNextPoint walks a signed distance along
 * the path from a segment index and offset, wrapping for ClosedToolPath and clamping at the ends
 * otherwise. CheckToolpathValidity checks the cleanup pass first, then the segments and the tools
 * that an Engraving, LinearToolPath or ThreadMill strategy needs.
 */
using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
	public abstract class ToolPath : List<DSegment2D>
	{
		#region Fields

		private ToolPath mCleanupPass;
		private bool mIsCleanupPass;
		private bool mBoundsNeedUpdate = true;
		
		#endregion

		#region Constructors

		public ToolPath() { }
		public ToolPath( IEnumerable<DSegment2D> segments ) : base( segments ) { }

		#endregion

		/// <summary>
		/// Gets the length in mm of this toolpath.
		/// </summary>
		public virtual double Length2D
		{
			get
			{
				// The sum is recomputed on every read, because segments can be added or removed at any time.
				double length = 0;
				foreach ( DSegment2D segment in this )
					length += segment.Length2D();
				return length;
			}
		}

		public bool IsCleanupPass 
		{
			get { return mIsCleanupPass; }
			set { mIsCleanupPass = value; }
		}

		public ToolPath CleanupPass
		{
			get { return mCleanupPass; }
			set { mCleanupPass = value; }
		}

		protected internal virtual bool BoundsNeedUpdate 
		{
			get { return mBoundsNeedUpdate; }
			set { mBoundsNeedUpdate = value; }
		}

		/// <summary>
		/// Both throw on an empty toolpath, since they index the first or last segment directly.
		/// </summary>
		public virtual DPoint3D StartPoint { get { return this[ 0 ].P13D; } }
		public virtual DPoint3D EndPoint { get { return this[ Count - 1 ].P23D; } }

		public virtual Bounds Bounds { get { return CydeDor.Bounds.GetBounds( this ); } }
		/// <summary>
		/// In this base class it returns the full Bounds, unless a derived type overrides it.
		/// </summary>
		public virtual Bounds BoundsNoLeadins { get { return Bounds; } }

		#region Helper Methods 

		/// <summary>
		/// startDisplacement is the distance already travelled along segment startIndex, and the
		/// returned point lies endDisplacement along segment endIndex.
		/// </summary>
		public static DPoint2D GetNextPoint( ToolPath toolPath, int startIndex,
			double startDisplacement, double inputLength, out int endIndex,
			out double endDisplacement )
		{
			if ( inputLength >= 0 )
			{
				double remainingInputLength = inputLength;
				endIndex = startIndex;
				double segmentLength = toolPath[ startIndex ].Length2D();

				// Forward example with two 10-long segments, startIndex 0, startDisplacement 4 and
				// inputLength 9: 13 > 10, so 3 remains and the point is 3 along segment 1.
				if ( ( remainingInputLength + startDisplacement ) > segmentLength )
				{
					remainingInputLength -= ( segmentLength - startDisplacement );
					endIndex++;

					// On an open path, running past the end clamps to the last segment's end point
					// instead of wrapping.
					if ( endIndex == toolPath.Count )
					{
						if ( toolPath is ClosedToolPath )
							endIndex = 0;
						else
						{
							endIndex--;
							endDisplacement = toolPath[ endIndex ].Length2D();
							return toolPath[ endIndex ].P2;
						}
					}

					segmentLength = toolPath[ endIndex ].Length2D();
					// The comparison is strict, so a distance landing exactly on a segment end
					// stays on that segment at its full length.
					while ( segmentLength < remainingInputLength )
					{
						remainingInputLength -= segmentLength;
						endIndex++;

						if ( endIndex == toolPath.Count )
						{
							if ( toolPath is ClosedToolPath )
								endIndex = 0;
							else
							{
								endIndex--;
								endDisplacement = toolPath[ endIndex ].Length2D();
								return toolPath[ endIndex ].P2;
							}
						}

						segmentLength = toolPath[ endIndex ].Length2D();
					}
					endDisplacement = remainingInputLength;
				}
				else
					endDisplacement = remainingInputLength + startDisplacement;
			}
			else
			{
				double remainingInputLength = -inputLength;
				endIndex = startIndex;

				// Backward example with 10-long segments, startIndex 1, startDisplacement 4 and
				// inputLength -9: 9 > 4, so 5 remains and the point is 10 - 5 = 5 along segment 0.
				if ( remainingInputLength > startDisplacement )
				{
					remainingInputLength -= startDisplacement;
					endIndex--;
					if ( endIndex < 0 )
					{
						if ( toolPath is ClosedToolPath )
							endIndex = toolPath.Count - 1;
						else
						{
							endIndex = 0;
							endDisplacement = 0;
							return toolPath[ 0 ].P1;
						}
					}

					double segmentLength = toolPath[ endIndex ].Length2D();
					while ( segmentLength < remainingInputLength )
					{
						remainingInputLength -= segmentLength;
						endIndex--;
						if ( endIndex < 0 )
						{
							if ( toolPath is ClosedToolPath )
								endIndex = toolPath.Count - 1;
							else
							{
								endIndex = 0;
								endDisplacement = 0;
								return toolPath[ 0 ].P1;
							}
						}

						segmentLength = toolPath[ endIndex ].Length2D();
					}
					endDisplacement = segmentLength - remainingInputLength;
				}
				else
					endDisplacement = startDisplacement - remainingInputLength;
			}

			return toolPath[ endIndex ].GetPoint2D( endDisplacement );
		}

		/// <summary>
		/// Checks this ToolPath to see if it will cause a crash like a NullReferenceException.
		/// </summary>
		public bool CheckToolpathValidity()
		{
			// A failing cleanup pass makes its parent fail too, even when the parent's own checks
			// would pass.
			if ( CleanupPass != null )
			{
				bool valid = CleanupPass.CheckToolpathValidity();
				if ( !valid )
					return false;
			}

			if ( Count == 0 )
				return false;

			Engraving engraving = this as Engraving;
			if ( engraving != null )
			{
				if ( engraving.Strategy.Tool == null )
					return false;

				return true;
			}

			LinearToolPath linearToolpath = this as LinearToolPath;
			if ( linearToolpath != null )
			{
				if ( linearToolpath.Strategy.MainTool == null )
					return false;

				// The prepiercing tool is required only when the strategy enables prepiercing.
				if ( linearToolpath.Strategy.HasPrePiercing && linearToolpath.Strategy.PrepiercingTool == null )
					return false;

				return true;
			}

			ThreadMill threadMill = this as ThreadMill;
			if ( threadMill != null )
				return threadMill.Strategy.MainTool != null;

			// Any ToolPath that is not an Engraving, LinearToolPath or ThreadMill is reported
			// invalid.
			return false;
		}

		#endregion
	}
}
