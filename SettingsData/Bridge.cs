using System;
using System.Collections.Generic;
using ProtoBuf;

namespace SettingsData
{
    /// <summary>
    /// A bridge on a toolpath: a stretch where the tool lifts so the part stays held, given by
    /// the segment it starts on, its position along that segment and its length, with the height
    /// and slope of the lift. A bridge may be linked to bridges on the path's cleanup passes.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Bridge
    {
        [ProtoMember(1)] private int segment;
        [ProtoMember(2)] private double startPosition;
        [ProtoMember(3)] private double length;
        [ProtoMember(4)] private double height;
        [ProtoMember(5)] private double slope;
        [ProtoMember(6)] private bool is2D;
        [ProtoMember(7)] private List<int> cleanupToolpathIndicies = new List<int>();
        [ProtoMember(8)] private List<int> cleanupBridgeIndicies = new List<int>();

        public Bridge()
        {
        }

        /// <summary>A copy, with its own lists of cleanup links.</summary>
        public Bridge(Bridge other)
        {
            this.segment = other.segment;
            this.startPosition = other.startPosition;
            this.length = other.length;
            this.height = other.height;
            this.slope = other.slope;
            this.is2D = other.is2D;
            this.cleanupToolpathIndicies = new List<int>(other.CleanupToolpathIndicies);
            this.cleanupBridgeIndicies = new List<int>(other.CleanupBridgeIndicies);
        }

        /// <summary>The number of the segment the bridge starts on.</summary>
        public int Segment { get { return segment; } set { segment = value; } }

        /// <summary>Where on its segment the bridge starts.</summary>
        public double StartPosition { get { return startPosition; } set { startPosition = value; } }

        public double Length { get { return length; } set { length = value; } }

        /// <summary>How high the tool lifts over the bridge.</summary>
        public double Height { get { return height; } set { height = value; } }

        /// <summary>How steeply the tool lifts and drops at the bridge's ends.</summary>
        public double Slope { get { return slope; } set { slope = value; } }

        /// <summary>The bridge is a flat gap in the cut rather than a lift.</summary>
        public bool Is2D { get { return is2D; } set { is2D = value; } }

        /// <summary>For each link, the index of the cleanup toolpath (parallel to CleanupBridgeIndicies).</summary>
        public IList<int> CleanupToolpathIndicies
        {
            get { return cleanupToolpathIndicies ?? (cleanupToolpathIndicies = new List<int>()); }
        }

        /// <summary>For each link, the index of the bridge on that cleanup toolpath.</summary>
        public IList<int> CleanupBridgeIndicies
        {
            get { return cleanupBridgeIndicies ?? (cleanupBridgeIndicies = new List<int>()); }
        }

        public bool HasCleanupBridges
        {
            get { return CleanupBridgeIndicies.Count > 0; }
        }
    }
}
