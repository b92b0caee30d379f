/*
 * Captures the settings of one closed tool path (its lead-in and lead-out, start segment and
 * position, inner and true-hole flags and true-hole circle) and rebuilds a ClosedToolPath from
 * them. It comes in a binary-serializable form and a protobuf-net form with the same logic. The
 * constructor does not store NextLink; instead it appends a LinkData_1_5_0 for it to the caller's
 * links list, so getClosedToolPath restores everything except the link.
 */
using System;
using System.Runtime.Serialization;
using CydeDor;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable()]
    internal sealed partial class ClosedToolpathData_1_5_1
    {
        /// <summary>
        /// Null when the source path had no lead-in; getClosedToolPath then leaves the new path's
        /// Leadin as ClosedToolPath sets it.
        /// </summary>
        private SettingsData.Toolpathing.LeadinParameters leadin;
        [OptionalField]
        private SettingsData.Toolpathing.LeadoutParameters leadout;
        private int startSegmentNumber;
        private double startPositionOnSegment;
        [OptionalField]
        private bool isInnerToolpath;
        [OptionalField]
        private bool isTrueHole;
        [OptionalField]
        private DCircle2D trueHoleCircle;

        /// <summary>
        /// links must be non-null whenever ct.NextLink is set, because the link is added to it;
        /// entries from several paths accumulate in the order those paths are saved.
        /// </summary>
        public ClosedToolpathData_1_5_1(ClosedToolPath ct, 
            System.Collections.ArrayList links)
        {
            if (ct.Leadin != null) 
                leadin = new SettingsData.Toolpathing.LeadinParameters(ct.Leadin);
            if (ct.Leadout != null) 
                leadout = new SettingsData.Toolpathing.LeadoutParameters(ct.Leadout);
            this.startSegmentNumber = ct.StartSegmentNumber;
            this.startPositionOnSegment = ct.StartPositionOnSegment;
            if (ct.NextLink != null) 
                links.Add(new LinkData_1_5_0(ct.NextLink));
            isInnerToolpath = ct.IsInnerToolpath;
            isTrueHole = ct.IsTrueHole;
            // Each reference-type value is wrapped in a new instance both here and in
            // getClosedToolPath, so the saved data and the live path hold distinct
            // LeadinParameters, LeadoutParameters and DCircle2D objects.
            if (ct.TrueHoleCircle != null) trueHoleCircle = new DCircle2D(ct.TrueHoleCircle);
        }

        public ClosedToolPath getClosedToolPath(ClosedShape cs)
        {
            // The new path is constructed for cs, the shape being rebuilt; NextLink is not set
            // here.
            ClosedToolPath ct = new ClosedToolPath(cs);
            if (this.leadin != null) 
                ct.Leadin = new SettingsData.Toolpathing.LeadinParameters(this.leadin);
            if (this.leadout != null) 
                ct.Leadout = new SettingsData.Toolpathing.LeadoutParameters(this.leadout);
            ct.StartSegmentNumber = this.startSegmentNumber;
            ct.StartPositionOnSegment = this.startPositionOnSegment;
            ct.IsInnerToolpath = isInnerToolpath;
            if (trueHoleCircle != null) 
                ct.TrueHoleCircle = new DCircle2D(this.trueHoleCircle);
            ct.IsTrueHole = isTrueHole;
            return ct;
        }
    }

    [Serializable()]
    [ProtoBuf.ProtoContract(UseProtoMembersOnly = true, SkipConstructor = true)]
    internal sealed partial class ClosedToolpathData_1_5_1_Proto
    {
        /// <summary>
        /// SkipConstructor makes protobuf-net create instances without running a constructor, so
        /// any field missing from the stream keeps its default: null, zero or false.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        private SettingsData.Toolpathing.LeadinParameters leadin;
        [OptionalField]
        [ProtoBuf.ProtoMember(2, IsRequired=false)]
        private SettingsData.Toolpathing.LeadoutParameters leadout;
        /// <summary>
        /// Tags 1 to 7 fix each field's place in the protobuf stream, and leadout and the later
        /// fields are optional for both serializers.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        private int startSegmentNumber;
        [ProtoBuf.ProtoMember(4)]
        private double startPositionOnSegment;
        [OptionalField]
        [ProtoBuf.ProtoMember(5, IsRequired = false)]
        private bool isInnerToolpath;
        [OptionalField]
        [ProtoBuf.ProtoMember(6, IsRequired = false)]
        private bool isTrueHole;
        [OptionalField]
        [ProtoBuf.ProtoMember(7, IsRequired = false)]
        private DCircle2D trueHoleCircle;

        public ClosedToolpathData_1_5_1_Proto(ClosedToolPath ct,
            System.Collections.ArrayList links)
        {
            if (ct.Leadin != null)
                leadin = new SettingsData.Toolpathing.LeadinParameters(ct.Leadin);
            if (ct.Leadout != null)
                leadout = new SettingsData.Toolpathing.LeadoutParameters(ct.Leadout);
            this.startSegmentNumber = ct.StartSegmentNumber;
            this.startPositionOnSegment = ct.StartPositionOnSegment;
            if (ct.NextLink != null)
                links.Add(new LinkData_1_5_0(ct.NextLink));
            isInnerToolpath = ct.IsInnerToolpath;
            isTrueHole = ct.IsTrueHole;
            if (ct.TrueHoleCircle != null) trueHoleCircle = new DCircle2D(ct.TrueHoleCircle);
        }

        public ClosedToolPath getClosedToolPath(ClosedShape cs)
        {
            ClosedToolPath ct = new ClosedToolPath(cs);
            if (this.leadin != null)
                ct.Leadin = new SettingsData.Toolpathing.LeadinParameters(this.leadin);
            if (this.leadout != null)
                ct.Leadout = new SettingsData.Toolpathing.LeadoutParameters(this.leadout);
            ct.StartSegmentNumber = this.startSegmentNumber;
            ct.StartPositionOnSegment = this.startPositionOnSegment;
            ct.IsInnerToolpath = isInnerToolpath;
            if (trueHoleCircle != null)
                ct.TrueHoleCircle = new DCircle2D(this.trueHoleCircle);
            ct.IsTrueHole = isTrueHole;
            return ct;
        }
    }
}
