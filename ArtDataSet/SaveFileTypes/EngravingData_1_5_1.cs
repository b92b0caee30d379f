/*
 * Saves an engraving's strategy and its list of segment types, and rebuilds an Engraving from
 * them, once for binary serialization and once for protobuf-net. The protobuf form stores the
 * strategy as EngravingStrategy_Proto_2_0 and turns it back into an EngravingStrategy on load,
 * while the binary form keeps an EngravingStrategy directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable()]
    internal sealed partial class EngravingData_1_5_1
    {
        SettingsData.Engraving.EngravingStrategy strategy;
        /// <summary>
        /// Stays null when the source engraving had no segment types; otherwise it holds each
        /// SegmentType boxed, in source order.
        /// </summary>
        [OptionalField]
        System.Collections.ArrayList segmentTypes;
        /// <summary>
        /// Constructs an instance with the given Engraving instance.
        /// </summary>
        /// <param name="e">The engraving to construct from.</param>
        public EngravingData_1_5_1(Engraving e) 
        {
            strategy = new SettingsData.Engraving.EngravingStrategy(e.Strategy);
            if (e.SegmentTypes != null) 
            {
                segmentTypes = new System.Collections.ArrayList();
                foreach(SegmentType st in e.SegmentTypes) 
                {
                    segmentTypes.Add(st);
                }
            }
        }
        /// <summary>
        /// Gets the Engraving instance.
        /// </summary>
        /// <returns>The Engraving instance.</returns>
        public Engraving getEngraving() 
        {
            Engraving e = new Engraving();
            e.Strategy = new SettingsData.Engraving.EngravingStrategy(strategy);
            // The loaded engraving is always given a fresh list through setSegmentTypes, even when
            // nothing was saved; saved entries are then appended in order.
            e.setSegmentTypes(new List<SegmentType>());
            if (segmentTypes !=null) 
            {
                for(int j=0;j<segmentTypes.Count;j++) 
                {
                    // Unboxes each entry back to SegmentType; the cast throws InvalidCastException
                    // if the list holds anything else.
                    e.SegmentTypes.Add((SegmentType) segmentTypes[j]);
                }
            }
            return e;
        }
    }

    [Serializable()]
    [ProtoBuf.ProtoContract(UseProtoMembersOnly = true)]
    internal sealed partial class EngravingData_1_5_1_Proto
    {
        /// <summary>
        /// Tag 1 holds the strategy in its protobuf form; tag 2 may be absent from the stream, in
        /// which case segmentTypes is null and the loaded engraving gets an empty list.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        SettingsData.Engraving.EngravingStrategy_Proto_2_0 strategy_proto;
        [OptionalField]
        [ProtoBuf.ProtoMember(2, IsRequired = false)]
        List<SegmentType> segmentTypes;
        /// <summary>
        /// Constructs an instance with the given Engraving instance.
        /// </summary>
        /// <param name="e">The engraving to construct from.</param>
        public EngravingData_1_5_1_Proto(Engraving e)
        {
            strategy_proto = new SettingsData.Engraving.
                                EngravingStrategy_Proto_2_0(e.Strategy);
            if (e.SegmentTypes != null)
            {
                segmentTypes = new List<SegmentType>();
                foreach (SegmentType st in e.SegmentTypes)
                {
                    segmentTypes.Add(st);
                }
            }
        }
        /// <summary>
        /// Gets the Engraving instance.
        /// </summary>
        /// <returns>The Engraving instance.</returns>
        public Engraving getEngraving()
        {
            Engraving e = new Engraving();
            // Converts the protobuf strategy back with the EngravingStrategy constructor that
            // takes an EngravingStrategy_Proto_2_0.
            e.Strategy = new SettingsData.Engraving.EngravingStrategy(strategy_proto);
            e.setSegmentTypes(new List<SegmentType>());
            if (segmentTypes != null)
            {
                for (int j = 0; j < segmentTypes.Count; j++)
                {
                    e.SegmentTypes.Add(segmentTypes[j]);
                }
            }
            return e;
        }
    }
}
