using System;
using System.Collections.Generic;

namespace ArtDataSet.SaveFileTypes
{
    // The save-file readers reach each other's converters and ids under several names (each
    // reader was written against its own copy of its neighbours). These are those names, each
    // leading to the one converter or field the class has. None of them adds saved data.

    internal sealed partial class ToolPathData_1_5_1
    {
        internal ToolPath getToolPath(Entity e) { return GetToolPath(e); }
        internal ToolPath ToMemory(Entity e) { return GetToolPath(e); }
        internal ToolPath ToToolPath(Entity e) { return GetToolPath(e); }
    }

    internal sealed partial class ToolPathData_1_5_1_Proto
    {
        internal ToolPath getToolPath(Entity e) { return GetToolPath(e); }
        internal ToolPath ToMemory(Entity e) { return GetToolPath(e); }
        internal ToolPath ToToolPath(Entity e) { return GetToolPath(e); }
    }

    internal sealed partial class EngravingData_1_5_1
    {
        internal Engraving GetEngraving() { return getEngraving(); }
    }

    internal sealed partial class EngravingData_1_5_1_Proto
    {
        /// <summary>For protobuf-net, which fills the fields after.</summary>
        public EngravingData_1_5_1_Proto() { }

        internal Engraving GetEngraving() { return getEngraving(); }
    }

    internal sealed partial class ThreadMillData_1_5_1
    {
        internal ThreadMill GetThreadMill() { return ToThreadMill(); }
    }

    internal sealed partial class ThreadMillData_1_5_1_Proto
    {
        /// <summary>For protobuf-net, which fills the fields after.</summary>
        public ThreadMillData_1_5_1_Proto() { }

        internal ThreadMill GetThreadMill() { return ToThreadMill(); }
    }

    internal sealed partial class ClosedToolpathData_1_5_1
    {
        internal ClosedToolPath GetClosedToolPath(ClosedShape cs) { return getClosedToolPath(cs); }
    }

    internal sealed partial class ClosedToolpathData_1_5_1_Proto
    {
        internal ClosedToolPath GetClosedToolPath(ClosedShape cs) { return getClosedToolPath(cs); }
    }

    internal sealed partial class OpenContourData_1_5_1
    {
        internal OpenContour getOpenContour() { return ToMemory(); }
        internal OpenContour GetOpenContour() { return ToMemory(); }
    }

    internal sealed partial class OpenContourData_1_5_1_Proto
    {
        internal OpenContour getOpenContour() { return ToMemory(); }
        internal OpenContour GetOpenContour() { return ToMemory(); }
    }

    internal sealed partial class ClosedShapeData_1_5_1
    {
        internal ClosedShape GetClosedShape() { return getClosedShape(); }
    }

    internal sealed partial class ClosedShapeData_1_5_1_Proto
    {
        internal ClosedShape GetClosedShape() { return getClosedShape(); }
    }

    internal sealed partial class ComplexShapeData_1_6_0
    {
        internal Entity GetComplexShape() { return getEntity(); }
    }

    internal sealed partial class ComplexShapeData_1_6_0_Proto
    {
        internal Entity GetComplexShape() { return getEntity(); }
    }

    internal sealed partial class SimpleTextData_1_6_0
    {
        internal Entity getEntity() { return ToSimpleText(); }
    }

    internal sealed partial class SimpleTextData_1_6_0_Proto
    {
        internal Entity getEntity() { return ToSimpleText(); }
    }

    internal sealed partial class EntityData_1_6_0
    {
        internal Entity ToEntity() { return GetEntity(); }
    }

    internal sealed partial class EntityData_1_6_0_Proto
    {
        internal Entity ToEntity() { return GetEntity(); }
        internal int GetEntityID() { return id; }
        internal bool IsDependent() { return hasContainingShape; }
        internal int GetOutsideShapeID() { return containingShape; }
    }

    internal sealed partial class EntityData_1_5_1
    {
        internal Entity ToMemoryData() { return getEntity(); }
        internal int ID() { return getOriginalID(); }
        internal bool IsPendingOrphan() { return hasContainingEntity(); }
        internal int ParentID() { return getContainingEntityID(); }
    }

    internal sealed partial class GroupData_1_4_1
    {
        internal IList<Entity> ToMemoryData(IDictionary<int, Entity> l) { return GetEntities(l); }
    }

    internal sealed partial class GroupData_1_4_1_Proto
    {
        internal IList<Entity> ToEntities(IDictionary<int, Entity> l) { return GetEntities(l); }
    }

    /// <summary>
    /// A link's two shapes and its two root entities (-1 for none), and the link itself, under the
    /// names of the 1.5.0 and 1.6.0 protobuf readers.
    /// </summary>
    internal sealed partial class LinkData_1_5_0
    {
        internal LinkData GetLinkData(ClosedShape e, ClosedShape c, Entity r, Entity d) { return ToMemoryData(e, c, r, d); }
        internal LinkData ToLinkData(ClosedShape e, ClosedShape c, Entity r, Entity d) { return ToMemoryData(e, c, r, d); }

        internal int PreviousEntityID { get { return PreviousEntity; } }
        internal int NextEntityID { get { return NextEntity; } }
        internal int PreviousSubPathID { get { return SourceRootEntity; } }
        internal int NextSubPathID { get { return DestinationRootEntity; } }
        internal int GetFirstShapeID() { return PreviousEntity; }
        internal int GetSecondShapeID() { return NextEntity; }
        internal int GetFirstEntityID() { return SourceRootEntity; }
        internal int GetSecondEntityID() { return DestinationRootEntity; }
    }
}
