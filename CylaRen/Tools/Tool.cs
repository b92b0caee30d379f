/*
 * Holds the settings of one machining tool as properties that XmlSerializer, binary serialization
 * and the property grid can see, and turns moves into G-code lines. FromObj builds a Tool from an
 * external tool-settings object. It reads that object's properties by name through
 * getTSToolProperty, and ApplyToolObject copies the values in. CutSegment and the CutRapid/CutLine
 * overloads build "G00"/"G01" strings with three-decimal X/Y/Z words and an F word, all in
 * invariant culture. They record the target in DynAuto.Instance and FormCylaRen.I.MeshBufferCoord,
 * then pass the string to MachController.I.SendCode. WaitTillCodeDone paces sending through the
 * ToolInJob flag that it shares with MachController.
 */
using System;
using System.Collections.Generic;
using CydeDor;
using System.ComponentModel;
using SettingsData.Toolpathing;
using System.Xml.Serialization;
using System.Reflection;
using ArtControlLibrary.DisplayComponent.DXDisplay;
using System.Windows.Forms;
using System.Globalization;

namespace CylaRen.Tools
{
    /// <summary>
    /// XmlSerializer only accepts derived types listed here when a member declared as Tool holds
    /// them, so a new subclass needs its own XmlInclude entry here, or serializing an instance of
    /// it throws InvalidOperationException.
    /// </summary>
    [XmlInclude(typeof(CuttingWheelTool))]
    [XmlInclude(typeof(PlasmaHiDefTorch))]
    [XmlInclude(typeof(LaserPointerTool))]
    [XmlInclude(typeof(CameraTool))]
    [XmlInclude(typeof(RouterSquareTool))]
    [XmlInclude(typeof(PlasmaFloatingTorch))]
    [XmlInclude(typeof(DrillEncoderTool))]
    [XmlInclude(typeof(RouterVTool))]
    [XmlInclude(typeof(PlasmaBevelTorch))]
    [XmlInclude(typeof(DrillTool))]
    [XmlInclude(typeof(PlasmaTorch))]
    [XmlInclude(typeof(PrintingTool))]
    [XmlInclude(typeof(SawTool))]
    [XmlInclude(typeof(RouterRoundTool))]
    [XmlInclude(typeof(KnifeSteeredTool))]
    [XmlInclude(typeof(KnifeBevelTool))]
    [XmlInclude(typeof(RigidTapTool))]
    [XmlInclude(typeof(WaterJetTool))]
    [XmlInclude(typeof(Tool))]
    [XmlInclude(typeof(DrillSensorTool))]
    [XmlInclude(typeof(KnifeRecipTool))]
    [XmlInclude(typeof(DrillSensorEncoderTool))]
    [XmlInclude(typeof(MarkerTool))]
    [XmlInclude(typeof(GasTorch))]
    [Serializable]
    public class Tool : AccessoryNameDescriptor
    {
        /// <summary>
        /// Kept out of both binary and XML serialization. It is the backing store of
        /// ToolPathSettings, which FromObj fills with the source object.
        /// </summary>
        [NonSerialized] [XmlIgnore] [Browsable(false)] public object _ToolPathSettings=null;

        /// <summary>
        /// Only Acceleration gets a starting value, 50; every other numeric setting starts at 0 and
        /// the strings at null.
        /// </summary>
        public Tool()
        {
            Acceleration = 50;
        }

        int _ToolNumber;
        /// <summary>
        /// Not written to XML, so after loading from XML it is 0 until ApplyToolObject sets it from
        /// the source object's ToolNumber property.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public int ToolNumber
        {
            get { return _ToolNumber; }
            set { _ToolNumber = value; }
        }

        [Browsable(false)]
        public object ToolPathSettings
        {
            get { return _ToolPathSettings; }
            set { _ToolPathSettings = value; }
        }

        string _Name;
        [Description("Display name of tool")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        ToolbitType _Type;
        [Description("Defines what kind of tool it is")]
        [ReadOnly(true)]
        [DontCopy(true)]
        public ToolbitType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }


        /// <summary>
        /// ApplyToolObject fills this from the source object's CutWidth property, and LoadedTool
        /// passes half of it to the display.
        /// </summary>
        double _Width;
        [Description("Width of tools cut used for calculating compensations")]
        public double Width
        {
            get { return _Width; }
            set { _Width = value; }
        }

        /// <summary>
        /// ApplyToolObject sets this to twice the source Depth, with a floor of 30. LoadedTool
        /// passes it to the display as the bit length.
        /// </summary>
        private double _TotalLength;
        [Description("Length of tool")]
        [DisplayName("Total Length")]
        public double TotalLength
        {
            get { return _TotalLength; }
            set { _TotalLength = value; }
        }

        private string _MaterialType;
        [Description("Name of material used. Must match materials library.")]
        [DisplayName("Material Type")]
        public string MaterialType
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _MaterialType; }
            set { _MaterialType = value; }
        }



        double _MaterialThickness;
        [Description("Thickness of the material these settings are based on")]
        [DisplayName("Material Thickness")]
        public double MaterialThickness
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _MaterialThickness; }
            set { _MaterialThickness = value; }
        }

        double _KerfDistance;
        [Description("Distance in units away from the kerf")]
        [DisplayName("Kerf Distance")]
        public double KerfDistance
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _KerfDistance; }
            set { _KerfDistance = value; }
        }

        private DirectionSide _KerfDirection;
        [Description("Which side of the kerf to use")]
        [DisplayName("Kerf Direction")]
        public DirectionSide KerfDirection
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _KerfDirection; }
            set { _KerfDirection = value; }
        }

        double _LengthCompensation;
        [Description("Compensation of tool length")]
        [DisplayName("Length Compensation")]
        public double LengthCompensation
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _LengthCompensation; }
            set { _LengthCompensation = value; }
        }

        double _MaximumFeed;
        [Description("Maximum feedrate allowed in units per minute")]
        [DisplayName("Maximum Feed")]
        public double MaximumFeed
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _MaximumFeed; }
            set { _MaximumFeed = value; }
        }

        double _DefaultFeed;
        [Description("Default feedrate used in units per minute")]
        [DisplayName("Default Feed")]
        public double DefaultFeed
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _DefaultFeed; }
            set { _DefaultFeed = value; }
        }

        double _DefaultPower;
        [Description("Default power for the tool")]
        [DisplayName("Default Power")]
        public double DefaultPower
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _DefaultPower; }
            set { _DefaultPower = value; }
        }

        double _MaximumPower;
        [Description("Default feedrate used in units per minute")]
        [DisplayName("Maximum Power")]
        public double MaximumPower
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _MaximumPower; }
            set { _MaximumPower = value; }
        }

        /// <summary>
        /// The constructor and ApplyToolObject both set this to 50, so values copied from a source
        /// object never change it.
        /// </summary>
        double _Acceleration;
        [Description("Percentage of maximum acceleration")]
        public double Acceleration
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _Acceleration; }
            set { _Acceleration = value; }
        }

        double _DefaultPlunge;
        [Description("Percentage of maximum acceleration")]
        [DisplayName("Default Plunge")]
        public double DefaultPlunge
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _DefaultPlunge; }
            set { _DefaultPlunge = value; }
        }

        double _MaximumPlunge;
        [Description("Percentage of maximum acceleration")]
        [DisplayName("Maximum Plunge")]
        public double MaximumPlunge
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return _MaximumPlunge; }
            set { _MaximumPlunge = value; }
        }



        /// <summary>
        /// Twenty slots, read and written through Accessory1 to Accessory20, which map to indexes 0
        /// to 19. The array is hidden from the grid, so each slot appears as its own property. The
        /// array is public and can be replaced; one shorter than 20 makes the higher-numbered
        /// properties throw IndexOutOfRangeException.
        /// </summary>
        [Browsable(false)]
        public AccessoryMode[] Accessories = new AccessoryMode[20];
        /// <summary>
        /// Slot 0; each following property moves one slot up, ending with Accessory20 on slot 19.
        /// </summary>
        public AccessoryMode Accessory1
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[0]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[0] = value; }
        }
        public AccessoryMode Accessory2
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[1]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[1] = value; }
        }
        public AccessoryMode Accessory3
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[2]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[2] = value; }
        }
        public AccessoryMode Accessory4
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[3]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[3] = value; }
        }
        public AccessoryMode Accessory5
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[4]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[4] = value; }
        }
        public AccessoryMode Accessory6
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[5]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[5] = value; }
        }
        public AccessoryMode Accessory7
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[6]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[6] = value; }
        }
        public AccessoryMode Accessory8
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[7]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[7] = value; }
        }
        public AccessoryMode Accessory9
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[8]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[8] = value; }
        }
        public AccessoryMode Accessory10
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[9]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[9] = value; }
        }
        public AccessoryMode Accessory11
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[10]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[10] = value; }
        }
        public AccessoryMode Accessory12
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[11]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[11] = value; }
        }
        public AccessoryMode Accessory13
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[12]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[12] = value; }
        }
        public AccessoryMode Accessory14
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[13]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[13] = value; }
        }
        public AccessoryMode Accessory15
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[14]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[14] = value; }
        }
        public AccessoryMode Accessory16
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[15]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[15] = value; }
        }
        public AccessoryMode Accessory17
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[16]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[16] = value; }
        }
        public AccessoryMode Accessory18
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[17]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[17] = value; }
        }
        public AccessoryMode Accessory19
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[18]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[18] = value; }
        }
        public AccessoryMode Accessory20
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get { return Accessories[19]; }
            [System.Diagnostics.DebuggerStepThrough()]
            set { Accessories[19] = value; }
        }

        /// <summary>
        /// Finds the key of the tool-type template that matches the source object's defaults, or
        /// returns an empty string. It reads the object's "Type" property and looks up ToolDefaults
        /// under that string. It then returns the key of the first entry in CurrentToolTypes whose
        /// template EquivalentTemplates judges equal to defaults.Parameters. A Type property that
        /// is not a string makes the cast throw, and a missing one gives null and an empty result.
        /// </summary>
        public static string getToolType(object TSTool)
        {
            ToolTypes toolTypes = ToolTypeBuilder.GetToolTypes();
            string keyStr = (string)getTSToolProperty(TSTool, "Type");
            var dicReport = ToolDefaults.GetDefaults();
            // Substituting an empty dictionary makes a null defaults table fall through to the
            // empty-string return instead of throwing on TryGetValue.
            if (dicReport == null) dicReport = new Dictionary<string, ToolDefaults>();
            ToolDefaults defaults;
            if (keyStr == null || !dicReport.TryGetValue(keyStr, out defaults)) return string.Empty;
            IList<ToolParameter> templateA = defaults.Parameters;
            // Entries are tried in the dictionary's enumeration order, and the first match wins.
            foreach (KeyValuePair<string, IList<ToolParameter>> kv in toolTypes.CurrentToolTypes)
            {
                if (ToolTypeBuilder.EquivalentTemplates(templateA, kv.Value))
                {
                    return kv.Key;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Always returns a plain Tool rather than one of the subclasses. The source object is kept
        /// as ToolPathSettings before its values are copied in.
        /// </summary>
        public static Tool FromObj(object TSTool)
        {
            Tool t = null;
            string managedType = getToolType(TSTool);
            t = new Tool();
            t.ToolPathSettings = TSTool;
            t.ApplyToolObject(TSTool);
            return t;
        }
        /// <summary>
        /// Width, MaximumFeed and ToolNumber need the source properties to exist and to be boxed as
        /// exactly double, double and int. A missing property comes back as null and the unboxing
        /// cast throws, leaving the fields assigned before it changed. Only TotalLength is guarded.
        /// </summary>
        public void ApplyToolObject(object TSTool)
        {
            Width = (double)getTSToolProperty(TSTool, ToolParameter.CutWidth.Name);
            MaximumFeed = (double)getTSToolProperty(TSTool, ToolParameter.XYFeedRate.Name);
            ToolNumber = (int)getTSToolProperty(TSTool, ToolParameter.ToolNumber.Name);
            try
            {
                // Depth 10 gives Max(30, 20) = 30, and depth 25 gives 50. If Depth is missing or
                // not a double, the catch leaves TotalLength unchanged.
                TotalLength = Math.Max(30,(double)getTSToolProperty(TSTool, ToolParameter.Depth.Name) * 2);
            }
            catch { }
            Acceleration = 50;
        }
        /// <summary>
        /// Reads a public instance property by name through reflection. Any failure returns null: a
        /// null toolRef, no such property (GetProperty returns null and GetValue then throws),
        /// several matches, or a getter that throws. Callers can't tell these cases from a property
        /// whose value is null.
        /// </summary>
        public static object getTSToolProperty(object toolRef, string property)
        {
            object value;

            try
            {
                value = toolRef.GetType().GetProperty(property).GetValue(toolRef, null);
            }
            catch
            {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// Picks a feed from the primary X, Y and Z motors and sends one G01 move to the segment's
        /// end point P2; the start point P1 is not sent. With X max 3000, Y max 2000 and Z max 500,
        /// a move at constant Z gets F2000. A move that changes Z along with X or Y gets F500. A
        /// pure vertical move uses Z JogFeed when Z rises and Z MaximumFeed when it falls. The Z
        /// and XY comparisons use exact floating-point equality.
        /// </summary>
        public void CutSegment(DSegment2D segment)
        {
            string code = "";
            double f = 0.0;
            Motor xphis = MachController.I.getPrimaryMotorByAxis(AxisType.X);
            Motor yphis = MachController.I.getPrimaryMotorByAxis(AxisType.Y);
            Motor zphis = MachController.I.getPrimaryMotorByAxis(AxisType.Z);
            bool IsArc=segment is DArc2D || segment is DArc3D;
            if (segment.P13D.Z == segment.P23D.Z)
            {
                f = Math.Min(xphis.MaximumFeed, yphis.MaximumFeed);
            }
            else
            {
                if ((segment.P13D.X == segment.P23D.X) && (segment.P13D.Y == segment.P23D.Y) && (segment.P13D.Z != segment.P23D.Z))
                {
                    if (segment.P13D.Z < segment.P23D.Z)
                    {
                        f = zphis.JogFeed;
                    }
                    else
                    {
                        f = zphis.MaximumFeed;
                    }

                }
                else
                {
                    f = Math.Min(zphis.MaximumFeed, Math.Min(xphis.MaximumFeed, yphis.MaximumFeed));
                }
            }
            // Both branches build the same text, so arcs are sent as one straight G01 to P2.
            if (IsArc)
            {
                code = "G01X" + segment.P23D.X.ToString("F3", CultureInfo.InvariantCulture) + "Y" + segment.P23D.Y.ToString("F3", CultureInfo.InvariantCulture) + "Z" + segment.P23D.Z.ToString("F3", CultureInfo.InvariantCulture) + "F" + f.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                code = "G01X" + segment.P23D.X.ToString("F3", CultureInfo.InvariantCulture) + "Y" + segment.P23D.Y.ToString("F3", CultureInfo.InvariantCulture) + "Z" + segment.P23D.Z.ToString("F3", CultureInfo.InvariantCulture) + "F" + f.ToString(CultureInfo.InvariantCulture);
            }
            // Replaces the mesh buffer coordinate with a new object before the code is sent.
            // CutRapid instead changes the fields of the existing object.
            FormCylaRen.I.MeshBufferCoord = new MeshCoord((float)segment.P23D.X, (float)segment.P23D.Y, (float)segment.P23D.Z);
            MachController.I.SendCode(code);
        }


        /// <summary>
        /// The display takes the length and the radius, so the width is halved here; both are
        /// narrowed to float.
        /// </summary>
        public void LoadedTool()
        {
            FormCylaRen.I.setRouterBitLength((float)TotalLength, (float)Width / 2);
        }

        public void UnloadedTool()
        {
        }

        /// <summary>
        /// Sends a rapid Z-only move to Settings.I.ZLiftHeight at the Z motor's jog feed. When
        /// waiting, dontSend is true, so the string is only built here and then sent by
        /// WaitTillCodeDone. Otherwise it is sent at once and the method returns without waiting.
        /// </summary>
        public void LiftTool(bool waitTillDone)
        {
            Motor zphis = MachController.I.getPrimaryMotorByAxis(AxisType.Z);
            string code = CutRapid(null, null, Settings.I.ZLiftHeight, zphis.JogFeed, waitTillDone);
            if (waitTillDone)
                WaitTillCodeDone(code);
        }
        /// <summary>
        /// Each loop pumps Windows messages with Application.DoEvents, so the UI keeps running and
        /// code reached during pumping can change ToolInJob. Steps: wait until the flag is false,
        /// set it true and send the code, then spin while it is false. After that, clear it and
        /// spin while it is true. No loop has a timeout, so a flag that never changes keeps the
        /// caller here forever.
        /// </summary>
        public void WaitTillCodeDone(string OUTcode)
        {
            do
                Application.DoEvents();
            while (MachController.I.ToolInJob);
            MachController.I.ToolInJob = true;
            MachController.I.SendCode(OUTcode);
            do Application.DoEvents(); while (!MachController.I.ToolInJob);
            Application.DoEvents();
            MachController.I.ToolInJob = false;
            do
                Application.DoEvents();
            while (MachController.I.ToolInJob);
        }
        /// <summary>
        /// point is dereferenced, so it must not be null. The move is always sent as G00.
        /// </summary>
        public string CutRapid(DPoint3D point, double feedrate, bool dontSend)
        {
            return CutRapid(point.X, point.Y, point.Z, feedrate, "G00", dontSend);
        }
        /// <summary>
        /// Same as the nullable CutRapid but emits G01, so the controller makes a feed move rather
        /// than a rapid.
        /// </summary>
        public string CutLine(double? xpos, double? ypos, double? zpos, double feedrate, bool dontSend)
        {
            return CutRapid(xpos, ypos, zpos, feedrate, "G01", dontSend);
        }
        /// <summary>
        /// A null coordinate leaves that axis out of the code line. For example, (null, null, 5.0,
        /// 1200, false) sends "G00Z5.000F1200".
        /// </summary>
        public string CutRapid(double? xpos, double? ypos, double? zpos, double feedrate, bool dontSend)
        {
            return CutRapid(xpos, ypos, zpos, feedrate, "G00", dontSend);
        }


        /// <summary>
        /// Builds g followed by axis words for the non-null coordinates, in X, Y, Z order, then
        /// always an F word using the feed's default invariant formatting. The given axes and the
        /// feed are written to DynAuto.Instance, and the axes to the mesh buffer coordinate. This
        /// happens even when dontSend is true, so a built-but-unsent line still moves the recorded
        /// position. Axes left null keep their previous recorded values.
        /// </summary>
        private string CutRapid(double? xpos, double? ypos, double? zpos, double feedrate, string g,bool dontSend)
        {
            double x = 0;
            string outc = g;
            if (xpos != null)
            {
                x = (double)xpos;
                outc = outc + "X" + x.ToString("F3", CultureInfo.InvariantCulture);
                DynAuto.Instance.nowX = (double)xpos;
                FormCylaRen.I.MeshBufferCoord.X =(float)xpos;
            }

            if (ypos != null)
            {
                DynAuto.Instance.nowY = (double)ypos;
                outc = outc + "Y" + ((double)ypos).ToString("F3", CultureInfo.InvariantCulture);
                FormCylaRen.I.MeshBufferCoord.Y = (float)ypos;
            }
            if (zpos != null)
            {
                outc = outc + "Z" + ((double)zpos).ToString("F3", CultureInfo.InvariantCulture);
                DynAuto.Instance.nowZ = (double)zpos; ;
                FormCylaRen.I.MeshBufferCoord.Z = (float)zpos;
            }
            outc = outc + "F" + feedrate.ToString(CultureInfo.InvariantCulture);
            DynAuto.Instance.nowFeed = feedrate;
            if (!dontSend)
                MachController.I.SendCode(outc);
            return outc;
        }
        /// <summary>
        /// Ends a tool path by asking MachController to lift to the top.
        /// </summary>
        public void FinishedToolPath()
        {
            MachController.I.LiftTop();
        }

        public void StopCutting()
        {

        }





    }

}
