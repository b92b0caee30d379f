#region using directives

using System.Collections.Generic;
using System.Diagnostics;

using CydeDor;

#endregion

namespace ArtDataSet
{
	/// <summary>
	/// Defines a collection of 2D segments and related properties specific to engraving.
	/// </summary>
	public partial class Engraving : ToolPath
	{



		#region Constructors


		/// <summary>
		/// Default ctor.
		/// </summary>
		[DebuggerStepThrough]
		public Engraving() : base()
		{
		}

		

		/// <summary>
		/// Copy ctor.
		/// </summary>
		/// <param name="other"></param>
		public Engraving(Engraving other)  
		{
			Strategy = new SettingsData.Engraving.EngravingStrategy(other.Strategy);

			foreach (DSegment2D seg in other)
				this.Add(DSegment2D.Duplicate(seg));//important to clone the contents, not the reference to the contents...

			// Segments are added first, so Count here matches the copied segments and each gets
			// one Ordinary type.
			_SegmentTypes = new List<SegmentType>();
			if (other._SegmentTypes == null)
			{
				// Default to ordinary
				for (int i = 0; i < Count; ++i)
					_SegmentTypes.Add(SegmentType.Ordinary);
			}
			else
			{
				// Values go into a new list, so editing this engraving's types never changes the
				// other's.
				foreach (SegmentType type in other._SegmentTypes)
					this._SegmentTypes.Add(type);
			}

			this.IsCleanupPass = other.IsCleanupPass;
		}


		/// <summary>
		/// ctor for an Engraving with segments and SegmentTypes.
		/// </summary>
		/// <param name="segments"></param>
		/// <param name="segmentTypes"></param>
		public Engraving(IEnumerable<DSegment2D> segments, IEnumerable<SegmentType> segmentTypes)
			: base(segments)
		{
			// The sequence is copied; its length is not checked against the segment count.
			_SegmentTypes = new List<SegmentType>(segmentTypes);
		}


		/// <summary>
		/// ctor for an Engraving with segments, but no types given.
		/// The segment types will all be default to ordinary.
		/// </summary>
		/// <param name="segments"></param>
		public Engraving(IEnumerable<DSegment2D> segments)
			: base(segments)
		{
			_SegmentTypes = new List<SegmentType>();
			// One Ordinary entry per segment keeps indices aligned with segments.
			for (int i = 0; i < this.Count; ++i)
				_SegmentTypes.Add(SegmentType.Ordinary);
		}


		#endregion Constructors






		#region Properties


		/// <summary>
		/// Engraving needs to handle its own BoundsNeedUpdate addressing Strategy and such
		/// whenever they're changed.
		/// </summary>
		protected override internal bool BoundsNeedUpdate
		{
			// Uses its own flag rather than the base one. It starts false, but _bounds starts as
			// NoBounds, so the first read still computes.
			get { return _boundsNeedUpdate; }
			set { _boundsNeedUpdate = value; }
		}
		bool _boundsNeedUpdate;



		/// <summary>
		/// Holds per-segment information about the type of move the engraver will make to
		/// the end of each segment. This is redundant for the Profiler, which really only
		/// needs to distinguish between G00 and G01 moves. The Engraver needs to be able
		/// to distinguish between G00, G01, G02, and G03 moves. Note that types are per-segment,
		/// not per-leadin or per-leadout...this is getting handled elsewhere.
		/// </summary>
		/// <remarks>note that there can be only types of Ordinary and Cut in a segment. All
		/// leadin travels become Ordinary, as do all cleanup cutter comp segments.</remarks>
		/// <permission cref="public">readonly</permission>
		public IList<SegmentType> SegmentTypes
		{
			get { return _SegmentTypes; }
		}
		internal void SetSegmentTypes(IList<SegmentType> segmentTypes)
		{
			// Stores the caller's list itself, so later edits to that list show up here.
			_SegmentTypes = segmentTypes;
		}



		/// <summary>
		/// The EngravingStrategy that contains how this engraving was made.
		/// </summary>
		/// <permission cref="public">read/write</permission>
		public SettingsData.Engraving.EngravingStrategy Strategy
		{
			[DebuggerStepThrough]
			get { return _Strategy; }
			[DebuggerStepThrough]
			set { _Strategy = value; }
		}



		/// <summary>
		/// Returns the Engraving's bounding box in the local coordinate space 
		/// (i.e. not accounting for translatePoint/translateDegrees), including leadins 
		/// and leadouts.
		/// </summary>
		/// <permission cref="public">readonly</permission>
		public override Bounds Bounds
		{
			get
			{
				// NoBounds marks a value never computed.
				if (this.BoundsNeedUpdate || _bounds == Bounds.NoBounds)
				{
					// Pad by CutWidth/2
					double CutWidth = 0;
					// CutWidth stays 0 without a strategy, tool or width value, so no padding is
					// added.
					if (_Strategy != null)
						if (_Strategy.Tool != null)
						{
							object cutWidthValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(_Strategy.Tool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
							if (cutWidthValue != null)
								CutWidth = (double)cutWidthValue;
						}

					// A cut width of 0.25 gives a pad of 0.125.
					_bounds = base.Bounds.Pad2D(CutWidth / 2.0);
					// Cleared so later reads reuse the cached value until the flag is set again.
					BoundsNeedUpdate = false;
				}
				return _bounds;
			}
		}



		/// <summary>
		/// Returns the Engraving's bounding box in the local coordinate space, without including 
		/// leadins or leadouts.
		/// </summary>
		/// <permission cref="public">readonly</permission>
		public override Bounds BoundsNoLeadins
		{
			get
			{
				// Returns the same padded Bounds, leadins included.
				return this.Bounds;
			}
		}



		#endregion Properties



		#region Private Members


		private Bounds _bounds = Bounds.NoBounds;
		private IList<SegmentType> _SegmentTypes;
		private SettingsData.Engraving.EngravingStrategy _Strategy;


		#endregion Private Members


	}
}
