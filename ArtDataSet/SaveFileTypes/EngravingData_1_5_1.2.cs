/*
 * Saves an engraving's strategy and segment types and rebuilds an Engraving from them. ToToolpath
 * gives the rebuilt engraving a fresh segment-type list, which is left empty when none were saved.
 */
using SettingsData.Engraving;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class EngravingData_1_5_1
	{
		private EngravingStrategy strategy;

		/// <summary>
		/// Null when the source engraving had no segment types or when the stream predates this
		/// field.
		/// </summary>
		[OptionalField]
		private ArrayList segmentTypes;

		public EngravingData_1_5_1(Engraving engraving)
		{
			this.strategy = new EngravingStrategy(engraving.Strategy);
			if (engraving.SegmentTypes != null)
			{
				this.segmentTypes = new ArrayList();
				foreach (SegmentType segmentType in engraving.SegmentTypes)
				{
					this.segmentTypes.Add(segmentType);
				}
			}
		}

		public Engraving ToToolpath()
		{
			Engraving engraving = new Engraving();
			engraving.Strategy = new EngravingStrategy(this.strategy);
			// A list is set first so that the later Add calls, and readers of SegmentTypes, never
			// see null.
			engraving.SetSegmentTypes(new List<SegmentType>());
			if (this.segmentTypes != null)
			{
				for (int i = 0; i < this.segmentTypes.Count; i++)
				{
					engraving.SegmentTypes.Add((SegmentType)this.segmentTypes[i]);
				}
			}
			return engraving;
		}
	}
}
