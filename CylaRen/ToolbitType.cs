/*
 * Enumerates tool bit kinds in numeric blocks of ten per family: routers at 1 to 3, plasma at 10
 * to 13, drills at 50 to 53, and so on. Every member except None carries a Description attribute
 * holding its readable name. The enum names ToolbitTypeTypeConverter as its TypeConverter, so
 * component-model consumers route string conversion through that class.
 */
using System.ComponentModel;
using System.Text;

#pragma warning disable 1591

namespace CylaRen
{
    /// <summary>
    /// Enumeration of tool bit types
    /// </summary>
    [TypeConverter(typeof(ToolbitTypeTypeConverter))]
    public enum ToolbitType
    {
        /// <summary>
        /// None is zero and has no Description, so it is the value of any uninitialised field of
        /// this type.
        /// </summary>
        None = 0,

        // Router
        [Description("Router Bit Sqaure")]
        RouterSquareTool = 1,
        [Description("Router Bit Round")]
        RouterRoundTool = 2,
        [Description("Router V Cutter")]
        RouterVTool = 3,

        // Plasma
        [Description("Plasma Torch")]
        PlasmaTorch = 10,
        [Description("Plasma Torch Hi-Def")]
        PlasmaHiDefTorch = 11,
        [Description("Plasma Torch Floating")]
        PlasmaFloatingTorch = 12,
        /// <summary>
        /// The plasma block ends at 13, leaving 14 to 19 unassigned before the laser block.
        /// </summary>
        [Description("Plasma Bevel Torch")]
        PlasmaBevelTorch = 13,

        // Laser
        [Description("Laser Pointer")]
        LaserPointerTool = 20,

        // Knife
        [Description("Knife Beveled")]
        KnifeBevelTool = 30,
        [Description("Knife Reciprocating")]
        KnifeRecipTool = 31,
        [Description("Knife Steered")]
        KnifeSteeredTool = 32,

        // Printing
        [Description("Inkjet Printer")]
        PrintingTool = 40,

        // Drill
        [Description("Drill")]
        DrillTool = 50,
        /// <summary>
        /// The drill block distinguishes sensor, encoder, or both, all within 50 to 53.
        /// </summary>
        [Description("Sensor Encoder Drill")]
        DrillSensorEncoderTool = 51,
        [Description("Sensor Drill")]
        DrillSensorTool = 52,
        [Description("Encoder Drill")]
        DrillEncoderTool = 53,

        /// <summary>
        /// Rigid tap takes its own block at 60, apart from the drills.
        /// </summary>
        [Description("Rigid Tap")]
        RigidTapTool = 60,

        // Marker
        [Description("Marker")]
        MarkerTool = 70,

        // Saw
        [Description("Saw")]
        SawTool = 80,
        /// <summary>
        /// Water jet, gas torch and cutting wheel each open a new block at 90, 100 and 110.
        /// </summary>
        [Description("Water Jet")]
        WaterJetTool = 90,
        [Description("Gas Torch")]
        GasTorch = 100,
        [Description("Cutting Wheel")]
        CuttingWheelTool = 110,

        // Camera
        [Description("Camera")]
        CameraTool = 120,
    }
}
