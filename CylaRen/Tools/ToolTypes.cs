namespace CylaRen.Tools
{
    // The tool classes ToolLibrary.ToolFromToolbitType creates by the name of their ToolbitType
    // member and Tool's XmlInclude list names. These kinds of tool have no settings beyond
    // Tool's own.

    public class RouterSquareTool : Tool { }

    public class RouterRoundTool : Tool { }

    public class RouterVTool : Tool { }

    public class PlasmaHiDefTorch : PlasmaTorch { }

    public class PlasmaBevelTorch : PlasmaTorch { }

    public class LaserPointerTool : Tool { }

    public class KnifeRecipTool : Tool { }

    public class KnifeSteeredTool : Tool { }

    public class PrintingTool : Tool { }

    public class DrillTool : Tool { }

    public class DrillSensorEncoderTool : DrillTool { }

    public class DrillSensorTool : DrillTool { }

    public class DrillEncoderTool : DrillTool { }

    public class RigidTapTool : Tool { }

    public class MarkerTool : Tool { }

    public class SawTool : Tool { }

    public class WaterJetTool : Tool { }

    public class GasTorch : Tool { }

    public class CuttingWheelTool : Tool { }
}
