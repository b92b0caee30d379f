using System;
using System.Globalization;
using System.Reflection;

namespace SettingsData.Toolpathing
{
    /// <summary>The type of a tool parameter's value.</summary>
    public enum ParameterTypes
    {
        String = 0,
        Bool = 1,
        Boolean = 1,
        Int = 2,
        Integer = 2,
        RealNumber = 3,
        Double = 3
    }

    /// <summary>
    /// One parameter of a tool type: its property name on the tools built for the type (see
    /// ToolTypeBuilder), how it is shown, the machine code letter it is read from ("--" for none),
    /// its value type and its default. The static fields are the parameters the program knows.
    /// </summary>
    [Serializable]
    public class ToolParameter
    {
        /// <summary>The code letter of the tool number in machine files.</summary>
        public const string IDLetter = "T";

        public static readonly ToolParameter ToolName = new ToolParameter("ToolName", "Tool Name", "The name of the tool.", "--", ParameterTypes.String, 1);
        public static readonly ToolParameter ToolNumber = new ToolParameter("ToolNumber", "Tool Number", "The tool's place in the tool changer.", "--", ParameterTypes.Int, 2);
        public static readonly ToolParameter CutWidth = new ToolParameter("CutWidth", "Cut Width", "The width of the cut the tool makes.", "D", ParameterTypes.RealNumber, 3);
        public static readonly ToolParameter Depth = new ToolParameter("Depth", "Depth", "How deep the tool cuts.", "Z", ParameterTypes.RealNumber, 4);
        public static readonly ToolParameter StartDepth = new ToolParameter("StartDepth", "Start Depth", "The depth the first pass starts at.", "--", ParameterTypes.RealNumber, 5);
        public static readonly ToolParameter FinishDepth = new ToolParameter("FinishDepth", "Finish Depth", "The depth the last pass ends at.", "--", ParameterTypes.RealNumber, 6);
        public static readonly ToolParameter XYFeedRate = new ToolParameter("XYFeedRate", "XY Feed Rate", "The speed across the sheet.", "F", ParameterTypes.RealNumber, 7);
        public static readonly ToolParameter ZFeedRate = new ToolParameter("ZFeedRate", "Z Feed Rate", "The speed into the sheet.", "--", ParameterTypes.RealNumber, 8);
        public static readonly ToolParameter MaxZFeedRate = new ToolParameter("MaxZFeedRate", "Maximum Z Feed Rate", "The highest speed into the sheet.", "--", ParameterTypes.RealNumber, 9);
        public static readonly ToolParameter Dwell = new ToolParameter("Dwell", "Dwell", "How long the tool waits before it moves.", "P", ParameterTypes.RealNumber, 10);
        public static readonly ToolParameter SpindleSpeed = new ToolParameter("SpindleSpeed", "Spindle Speed", "The speed of the spindle.", "S", ParameterTypes.RealNumber, 11);
        public static readonly ToolParameter Spindle = new ToolParameter("Spindle", "Spindle", "Whether the tool turns a spindle.", "--", ParameterTypes.Bool, 12);
        public static readonly ToolParameter NumberOfPasses = new ToolParameter("NumberOfPasses", "Number of Passes", "How many passes make the full depth.", "--", ParameterTypes.Int, 13);
        public static readonly ToolParameter MaxDepthPerPass = new ToolParameter("MaxDepthPerPass", "Maximum Depth per Pass", "The most one pass may cut.", "--", ParameterTypes.RealNumber, 14);
        public static readonly ToolParameter ContinuousSpiral = new ToolParameter("ContinuousSpiral", "Continuous Spiral", "Go down in one spiral instead of pass by pass.", "--", ParameterTypes.Bool, 15);
        public static readonly ToolParameter Overburn = new ToolParameter("Overburn", "Overburn", "How far the cut runs past its start.", "--", ParameterTypes.RealNumber, 16);
        public static readonly ToolParameter RampLeadin = new ToolParameter("RampLeadin", "Ramp Lead-in", "Go down along the lead-in.", "--", ParameterTypes.Bool, 17);
        public static readonly ToolParameter ReverseDirection = new ToolParameter("ReverseDirection", "Reverse Direction", "Cut the other way round.", "--", ParameterTypes.Bool, 18);
        public static readonly ToolParameter HasLeadin = new ToolParameter("HasLeadin", "Lead-in", "The tool enters by a lead-in.", "--", ParameterTypes.Bool, 19);
        public static readonly ToolParameter HasLeadout = new ToolParameter("HasLeadout", "Lead-out", "The tool leaves by a lead-out.", "--", ParameterTypes.Bool, 20);
        public static readonly ToolParameter SharpCorners = new ToolParameter("SharpCorners", "Sharp Corners", "Cut corners sharp instead of round.", "--", ParameterTypes.Bool, 21);
        public static readonly ToolParameter MaxCornerLength = new ToolParameter("MaxCornerLength", "Maximum Corner Length", "The longest extra move at a sharp corner.", "--", ParameterTypes.RealNumber, 22);
        public static readonly ToolParameter PrepierceOffset = new ToolParameter("PrepierceOffset", "Prepierce Offset", "How far from the path the sheet is pierced.", "--", ParameterTypes.RealNumber, 23);
        public static readonly ToolParameter ArcVolts = new ToolParameter("ArcVolts", "Arc Volts", "The arc voltage of the torch.", "--", ParameterTypes.RealNumber, 24);
        public static readonly ToolParameter PierceDelay = new ToolParameter("PierceDelay", "Pierce Delay", "How long piercing takes.", "--", ParameterTypes.RealNumber, 25);
        public static readonly ToolParameter PierceHeight = new ToolParameter("PierceHeight", "Pierce Height", "The height the sheet is pierced from.", "--", ParameterTypes.RealNumber, 26);
        public static readonly ToolParameter RedrawHeight = new ToolParameter("RedrawHeight", "Redraw Height", "The height the tool goes back up to.", "--", ParameterTypes.RealNumber, 27);
        public static readonly ToolParameter IsDrillingTool = new ToolParameter("IsDrillingTool", "Drilling Tool", "The tool drills holes.", "--", ParameterTypes.Bool, 28);
        public static readonly ToolParameter IsThreadMillingTool = new ToolParameter("IsThreadMillingTool", "Thread Milling Tool", "The tool mills threads.", "--", ParameterTypes.Bool, 29);
        public static readonly ToolParameter TextWidthRatio = new ToolParameter("TextWidthRatio", "Text Width Ratio", "How wide the printed letters are.", "--", ParameterTypes.RealNumber, 30);
        public static readonly ToolParameter ExtraSpaces = new ToolParameter("ExtraSpaces", "Extra Spaces", "Spaces added between printed words.", "--", ParameterTypes.Int, 31);
        public static readonly ToolParameter PrinterText = new ToolParameter("PrinterText", "Printer Text", "The text the printer prints.", "--", ParameterTypes.String, 32);
        public static readonly ToolParameter ThreadPitch = new ToolParameter("ThreadPitch", "Thread Pitch", "The distance between thread turns.", "--", ParameterTypes.RealNumber, 33);
        public static readonly ToolParameter ThreadCutInDepthAtTop = new ToolParameter("ThreadCutInDepthAtTop", "Thread Cut-in Depth at Top", "How deep the thread is at the top.", "--", ParameterTypes.RealNumber, 34);
        public static readonly ToolParameter ThreadCutInDepthAtBottom = new ToolParameter("ThreadCutInDepthAtBottom", "Thread Cut-in Depth at Bottom", "How deep the thread is at the bottom.", "--", ParameterTypes.RealNumber, 35);
        public static readonly ToolParameter ThreadHasTaper = new ToolParameter("ThreadHasTaper", "Thread Has Taper", "The thread narrows.", "--", ParameterTypes.Bool, 36);
        public static readonly ToolParameter ThreadTaperAngle = new ToolParameter("ThreadTaperAngle", "Thread Taper Angle", "The angle the thread narrows by.", "--", ParameterTypes.RealNumber, 37);
        public static readonly ToolParameter HasRightHandThread = new ToolParameter("HasRightHandThread", "Right-hand Thread", "The thread turns right-handed.", "--", ParameterTypes.Bool, 38);
        public static readonly ToolParameter CutOutsideMill = new ToolParameter("CutOutsideMill", "Cut Outside", "Mill the thread on the outside.", "--", ParameterTypes.Bool, 39);
        public static readonly ToolParameter TopToBottom = new ToolParameter("TopToBottom", "Top to Bottom", "Mill from the top down.", "--", ParameterTypes.Bool, 40);
        public static readonly ToolParameter ExactStart = new ToolParameter("ExactStart", "Exact Start", "Start exactly at the start point.", "--", ParameterTypes.Bool, 41);

        private string name;
        private string displayName;
        private string description;
        private string code;
        private ParameterTypes parameterType;
        private int sequenceNumber;
        private double defaultD;
        private bool canHaveDefault;

        /// <summary>Raised when anything about the parameter changes.</summary>
        [field: NonSerialized]
        public event EventHandler ParameterChanged;

        public ToolParameter()
        {
            this.code = "--";
        }

        private ToolParameter(string name, string displayName, string description, string code, ParameterTypes parameterType, int sequenceNumber)
        {
            this.name = name;
            this.displayName = displayName;
            this.description = description;
            this.code = code;
            this.parameterType = parameterType;
            this.sequenceNumber = sequenceNumber;
        }

        /// <summary>A copy of another parameter, without its listeners.</summary>
        public ToolParameter(ToolParameter other)
        {
            this.name = other.name;
            this.displayName = other.displayName;
            this.description = other.description;
            this.code = other.code;
            this.parameterType = other.parameterType;
            this.sequenceNumber = other.sequenceNumber;
            this.defaultD = other.defaultD;
            this.canHaveDefault = other.canHaveDefault;
        }

        /// <summary>The name of the property the tools carry for this parameter.</summary>
        public string Name
        {
            get { return name; }
            set { name = value; OnParameterChanged(); }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; OnParameterChanged(); }
        }

        public string Description
        {
            get { return description; }
            set { description = value; OnParameterChanged(); }
        }

        /// <summary>The code letter the value is read from in machine files; "--" or empty for none.</summary>
        public string Code
        {
            get { return code; }
            set { code = value; OnParameterChanged(); }
        }

        public ParameterTypes ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; OnParameterChanged(); }
        }

        /// <summary>Where the parameter stands in the lists.</summary>
        public int SequenceNumber
        {
            get { return sequenceNumber; }
            set { sequenceNumber = value; OnParameterChanged(); }
        }

        /// <summary>The value a new tool gets when CanHaveDefault is set.</summary>
        public double DefaultD
        {
            get { return defaultD; }
            set { defaultD = value; OnParameterChanged(); }
        }

        public bool CanHaveDefault
        {
            get { return canHaveDefault; }
            set { canHaveDefault = value; OnParameterChanged(); }
        }

        /// <summary>The .NET type of the parameter's value.</summary>
        internal Type ValueType
        {
            get
            {
                switch (parameterType)
                {
                    case ParameterTypes.Bool: return typeof(bool);
                    case ParameterTypes.Int: return typeof(int);
                    case ParameterTypes.RealNumber: return typeof(double);
                    default: return typeof(string);
                }
            }
        }

        private void OnParameterChanged()
        {
            EventHandler handler = ParameterChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return displayName ?? name;
        }

        /// <summary>
        /// The value of a tool's property as the type asked for (a nullable type gives its
        /// underlying type). Null when there is no tool, the tool has no such property, the value
        /// is null or it cannot be made that type.
        /// </summary>
        public static object GetPropertyValue(object tool, string propertyName, Type type)
        {
            if (tool == null || propertyName == null)
                return null;
            PropertyInfo property = tool.GetType().GetProperty(propertyName);
            if (property == null)
                return null;
            object value = property.GetValue(tool, null);
            if (value == null)
                return null;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;
            try
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
