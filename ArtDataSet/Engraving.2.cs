using System.Collections.Generic;
using CydeDor;
using SettingsData;

namespace ArtDataSet
{
	/// <summary>
	/// A set of vectors that represents everything that gets engraved.
	/// </summary>
	public class Engraving : ToolPath
	{
		#region Private and Internal Fields

		/// <summary>
		/// The bounds including the lead-outs.
		/// </summary>
		private Bounds _bounds = Bounds.NoBounds;

		private IList<SegmentType> _segmentTypes;

		private bool _boundsNeedUpdate;

		private SettingsData.Engraving.EngravingStrategy _strategy;

		#endregion

		#region Protected and Internal Methods

		/// <summary>
		/// Whether or not the <see cref="ArtDataSet.ToolPath.Bounds">Bounds</see> need to
		/// be updated.
		/// </summary>
		protected internal override bool BoundsNeedUpdate
		{
			get { return _boundsNeedUpdate; }
			set { _boundsNeedUpdate = value; }
		}

		public IList<SegmentType> SegmentTypes
		{
			get { return _segmentTypes; }
		}

		internal void SetSegmentTypes(IList<SegmentType> value)
		{
			_segmentTypes = value;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the strategy that will be used to machine this
		/// <see cref="Engraving"/>.
		/// </summary>
		public SettingsData.Engraving.EngravingStrategy Strategy
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _strategy; }
			[System.Diagnostics.DebuggerStepThrough]
			set { _strategy = value; }
		}

		/// <summary>
		/// Gets the overall bounds of this <see cref="Engraving"/>.
		/// </summary>
		/// <note>
		/// This value already takes into account <see cref="Strategy"/>'s
		/// tool cutting width, because a segment with only a single point
		/// engraved will have <i>Strategy.Tool.CutWidth</i> large, centered
		/// on the point.
		/// </note>
		public override Bounds Bounds
		{
			get
			{
				// The padded bounds are cached and recomputed only when flagged stale or never
				// computed.
				if (BoundsNeedUpdate || _bounds == Bounds.NoBounds)
				{
					// With no strategy, no tool or no cut width, the padding is zero and the
					// bounds equal the base bounds.
					double x = 0.0;
					if (_strategy != null)
					{
						if (_strategy.Tool != null)
						{
							object obj = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(_strategy.Tool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
							if (obj != null)
							{
								x = (double)obj;
							}
						}
					}

					// Half the cut width on each side, so a width of 0.5 pads by 0.25 and widens
					// each axis by 0.5 in total.
					_bounds = base.Bounds.Pad2D(x / 2.0);
					// Cleared only after the cache is refilled, so a failure above leaves the flag
					// set.
					BoundsNeedUpdate = false;
				}

				return _bounds;
			}
		}

		/// <summary>
		/// Gets the overall bounds of this <see cref="Engraving"/>, without
		/// including lead-ins, but lead-outs WILL be included, because they
		/// maintain the same orientation as the path.
		/// </summary>
		public override Bounds BoundsNoLeadins
		{
			// Lead-ins are not excluded here; this returns the same padded bounds.
			get { return Bounds; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize an engraving object from another.
		/// </summary>
		/// <param name="other">The object to initialize from.</param>
		public Engraving(Engraving other)
		{
			// The strategy and segments are copied rather than shared, so edits to the copy leave
			// the source unchanged.
			_strategy = new SettingsData.Engraving.EngravingStrategy(other._strategy);
			foreach (DSegment2D seg in other)
			{
				Add(DSegment2D.Duplicate(seg));
			}

			_segmentTypes = new List<SegmentType>();
			// A source without types gets one Ordinary entry per copied segment, keeping the list
			// the same length as the segments.
			if (other._segmentTypes == null)
			{
				for (int i = 0; i < Count; ++i)
				{
					_segmentTypes.Add(SegmentType.Ordinary);
				}
			}
			else
			{
                foreach (var st in other._segmentTypes)
                {
                    _segmentTypes.Add(st);
                }
			}
            IsCleanupPass = other.IsCleanupPass;
		}

		public Engraving(IEnumerable<DSegment2D> segments, IEnumerable<SegmentType> segmentTypes)
			: base(segments)
		{
            // The types are copied as given; nothing checks that their count matches the segments.
            _segmentTypes = new List<SegmentType>(segmentTypes);
		}

        public Engraving(IEnumerable<DSegment2D> segments)
            : base(segments)
        {
            // Every segment is Ordinary by default, one entry each.
            _segmentTypes = new List<SegmentType>();
            for (var i = 0; i < Count; i++) _segmentTypes.Add(SegmentType.Ordinary);
        }

		/// <summary>
		/// Initialize a new Engraving object.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public Engraving()
		{
		}

		#endregion
	}
}
