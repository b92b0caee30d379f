/*
 * Enumerations for post-processor settings: arc centre and output formats, coordinate origin,
 * plane, block delimiter, export scope, modal value kinds, CNC command kinds and coordinate
 * relativity.
 */
using System;
using System.Xml.Serialization;

namespace ArtManagedLibrary
{
    [Serializable]
    public enum ArcCenterType : int
    {
        Absolute = 0,
        VectorFromCenterToStart = 1,
        VectorFromStartToCenter = 2,
        UnsignedVectorFromStartToCenter = 3
    }

    [Serializable]
    public enum ArcOutputFormat : int
    {
        IJKR = 0,
        IJK = 1,
        R = 2
    }

    /// <summary>
    /// Top origins use even values and bottom origins odd values. Halving the value gives the
    /// corner: SW 0, NW 1, SE 2, NE 3, Center 4.
    /// </summary>
    [Serializable]
    public enum CoordinateOrigin : int
    {
        SWTop = 0,
        NWTop = 2,
        SETop = 4,
        NETop = 6,
        CenterTop = 8,
        SWBottom = 1,
        NWBottom = 3,
        SEBottom = 5,
        NEBottom = 7,
        CenterBottom = 9
    }

    [Serializable]
    public enum PlaneType : int
    {
        XY = 0,
        ZX = 1,
        YZ = 2
    }

    [Serializable]
    public enum BlockDelimiterEnum : int
    {
        /// <summary>
        /// XmlEnum makes XML serialization write and read the digits "0" to "3" instead of the
        /// member names.
        /// </summary>
        [XmlEnum("0")]
        None = 0,
        [XmlEnum("1")]
        Space = 1,
        [XmlEnum("2")]
        Tabs = 2,
        [XmlEnum("3")]
        UserDef = 3
    }

    public enum ExportModeEnum : int
    {
        Selection = 0,
        CurrentSheet = 1,
        AllSheets = 2
    }

    public enum ModalNumberType : int
    {
        None,
        MotionX,
        MotionY,
        MotionZ,
        ArcI,
        ArcJ,
        ArcK,
        ArcR,
        ArcB,
        AxisMotion,
        Feedrate,
        FeedrateZ,
        Spindle,
    }

    public enum CNCCommandTypeEnum : int
    {
        None,
        Comment,
        GCode,
        MCode,
        FCode,
        GeneralCode,
        MaterialSetting,
        ThicknessSetting,
        SheetSizeSetting,
        InvalidCommand
    }

    public enum CoordRelativity : int
    {
        Absolute,
        StartToEnd,
        EndToStart,
        UnsignedStartToEnd
    }
}
