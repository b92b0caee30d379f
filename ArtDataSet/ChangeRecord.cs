/*
 * Holds a fixed set of values as auto-properties with no constructor, logic or checks, so nothing
 * here links one property to another. Until code assigns them, every reference property is null,
 * every number is zero and Type is the zero value of ChangeType. Most setters are internal, so
 * code outside the assembly can read a record but can write only a few of its properties.
 */
namespace ArtDataSet
{
    using CaldaRen;
    using CydeDor;
    using SettingsData;
    using SettingsData.Toolpathing;
    using System;
    using System.Collections.Generic;

    public class ChangeRecord
    {
        /// <summary>
        /// These first six properties have public setters, so any caller can change them after a
        /// record is created.
        /// </summary>
        public LeadoutParameters PreviousLeadoutParameters { get; set; }
        public LeadinParameters PreviousLeadinParameters { get; set; }
        public IList<ToolPath> NonCleanupPaths { get; set; }
        public bool WasCleanupPath { get; set; }
        public int PreviousIndex { get; set; }
        public int BridgeIndex { get; set; }
        public IList<DSegment2D> PreviousSegments { get; internal set; }
        public LinkData LinkData { get; internal set; }
        public int PreviousToolpathIndex { get; internal set; }
        public string PreviousLayer { get; internal set; }
        public Group CurrentGroup { get; internal set; }
        public Group PreviousGroup { get; internal set; }
        public Group[] PreviousGroups { get; internal set; }
        public double PreviousPositionOnSegment { get; internal set; }
        public int PreviousSegmentIndex { get; internal set; }
        public Bridge Bridge { get; internal set; }
        public Bridge PreviousBridge { get; internal set; }
        public SimpleObjectData PreviousValues { get; internal set; }
        public Entity ChildEntity { get; internal set; }
        public IEnumerable<ClosedShape> PreviousHoles { get; internal set; }
        public IEnumerable<OpenContour> PreviousOpenContours { get; internal set; }
        /// <summary>
        /// Pairs each entity with an int; because this is an IEnumerable, it may be evaluated
        /// lazily, and enumerating it more than once can repeat any work behind it.
        /// </summary>
        public IEnumerable<KeyValuePair<Entity, int>> PreviousCutOrder { get; internal set; }
        /// <summary>
        /// These eight values also have internal getters, so they are entirely hidden outside the
        /// assembly, unlike the public Previous values around them.
        /// </summary>
        internal double PreviousRadians { get; set; }
        internal double PreviousH { get; set; }
        internal double PreviousCY { get; set; }
        internal double PreviousW { get; set; }
        internal double PreviousCX { get; set; }
        internal double PreviousT { get; set; }
        internal double PreviousLength { get; set; }
        internal double PreviousDepth { get; set; }
        public ToolPath ToolPath { get; internal set; }
        public int ToolpathIndex { get; internal set; }
        public double PreviousDX { get; internal set; }
        public double PreviousDY { get; internal set; }
        public double PreviousDZ { get; internal set; }
        public double PreviousDTheta { get; internal set; }
        /// <summary>
        /// These are array forms of the single offsets above; nothing here makes their lengths
        /// match each other or any entity count.
        /// </summary>
        public double[] PreviousDXs { get; internal set; }
        public double[] PreviousDYs { get; internal set; }
        public double[] PreviousDZs { get; internal set; }
        public double[] PreviousDThetas { get; internal set; }
        public IEnumerable<ToolPath> PreviousToolPaths { get; internal set; }
        public ToolPath PreviousToolPath { get; internal set; }
        public ChangeType Type { get; internal set; }
        public Entity Entity { get; internal set; }
        public Entity[] PreviousEntities { get; internal set; }
        public int PreviousSheetNumber { get; internal set; }
    }
}
