/*
 * Carries the input values for a change as plain auto-properties with no logic or validation.
 * Unset references stay null, numbers stay zero and Type keeps the zero value of ChangeType.
 */
namespace ArtDataSet
{
    using CaldaRen;
    using CydeDor;
    using SettingsData;
    using SettingsData.Toolpathing;
    using System;
    using System.Collections.Generic;

    public class ChangeRequest
    {
        public LeadoutParameters LeadoutParameters { get; set; }
        public LeadinParameters LeadinParameters { get; set; }
        public int BridgeIndex { get; set; }
        public IList<DSegment2D> Path { get; set; }
        public double Radians { get; set; }
        public double CentreY { get; set; }
        public double CentreX { get; set; }
        public double Tolerance { get; set; }
        public int ToolpathIndex { get; set; }
        public int DestinationToolpathIndex { get; set; }
        public string Layer { get; set; }
        public Group Group { get; set; }
        public Group[] Groups { get; set; }
        public double PositionOnSegment { get; set; }
        public int SegmentIndex { get; set; }
        /// <summary>
        /// Bridge is the only property with an internal setter, so callers outside the assembly
        /// cannot supply it, although every other property is publicly writable.
        /// </summary>
        public Bridge Bridge { get; internal set; }
        public SimpleObjectData Values { get; set; }
        public Entity ChildEntity { get; set; }
        public IEnumerable<KeyValuePair<Entity, int>> CutOrder { get; set; }
        public ToolPath ToolPath { get; set; }
        public double DX { get; set; }
        public double DY { get; set; }
        public double DZ { get; set; }
        public ChangeType Type { get; set; }
        public Entity Entity { get; set; }
        public Entity Destination { get; set; }
        /// <summary>
        /// Entities, Entity and Destination are independent properties, and nothing here checks one
        /// against another.
        /// </summary>
        public Entity[] Entities { get; set; }
        public int SheetNumber { get; set; }
    }
}
