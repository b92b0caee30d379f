using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace SettingsData.Toolpathing
{
    /// <summary>
    /// How a shape is cut: the main tool (and the pre-piercing tool), the tool changer places
    /// they sit in, the lead-in and lead-out, the passes and the kind of path, and the layer and
    /// material the strategy was made for.
    ///
    /// The tools are objects of classes built at run time (ToolTypeBuilder), so a strategy saves
    /// each tool as its parameters and values: "MAIN_" or "PREPIERCE_" and the parameter's name.
    /// A read strategy keeps what it was read from in its info field.
    /// </summary>
    [Serializable]
    public class ToolpathingStrategy : ISerializable
    {
        internal const string MainPrefix = "MAIN_";
        internal const string PrepiercePrefix = "PREPIERCE_";
        internal const string ParametersKey = "PARAMETERS";

        private object mainTool;
        private object prepiercingTool;
        private LeadinParameters leadin;
        private LeadoutParameters leadout;
        private CleanupPassParameters cleanupPassParameters;

        /// <summary>What the strategy was read from; null for one made here.</summary>
        [NonSerialized]
        private SerializationInfo info;

        public ToolpathingStrategy()
        {
            this.MainToolChangerNumber = 1;
        }

        /// <summary>A copy: the tools, lead-in, lead-out and cleanup pass are copied, not shared.</summary>
        public ToolpathingStrategy(ToolpathingStrategy other)
        {
            this.mainTool = CopyTool(other.mainTool);
            this.prepiercingTool = CopyTool(other.prepiercingTool);
            this.leadin = other.leadin == null ? null : new LeadinParameters(other.leadin);
            this.leadout = other.leadout == null ? null : new LeadoutParameters(other.leadout);
            this.cleanupPassParameters = other.cleanupPassParameters == null ? null : new CleanupPassParameters(other.cleanupPassParameters);
            this.MainToolChangerNumber = other.MainToolChangerNumber;
            this.PrepiercingToolChangerNumber = other.PrepiercingToolChangerNumber;
            this.HasPrePiercing = other.HasPrePiercing;
            this.AutoPlaceBridges = other.AutoPlaceBridges;
            this.CentreLineEngraving = other.CentreLineEngraving;
            this.DrillPointToolPathing = other.DrillPointToolPathing;
            this.HasInlay = other.HasInlay;
            this.IsReconstructed = other.IsReconstructed;
            this.TextToolPathing = other.TextToolPathing;
            this.ThreadMilling = other.ThreadMilling;
            this.ToolpathOpenContours = other.ToolpathOpenContours;
            this.OpenContourOffset = other.OpenContourOffset;
            this.RampingAngle = other.RampingAngle;
            this.RampingOption = other.RampingOption;
            this.StartingDepthAbsolute = other.StartingDepthAbsolute;
            this.LayerName = other.LayerName;
            this.MaterialName = other.MaterialName;
            this.MaterialThickness = other.MaterialThickness;
            this.info = other.info;
        }

        /// <summary>A strategy read from its protobuf form.</summary>
        public ToolpathingStrategy(ToolpathingStrategy_Proto proto)
            : this(proto.ToStrategy())
        {
        }

        protected ToolpathingStrategy(SerializationInfo info, StreamingContext context)
        {
            this.info = info;
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "Leadin": this.leadin = (LeadinParameters)entry.Value; break;
                    case "Leadout": this.leadout = (LeadoutParameters)entry.Value; break;
                    case "CleanupPassParameters": this.cleanupPassParameters = (CleanupPassParameters)entry.Value; break;
                    case "MainToolChangerNumber": this.MainToolChangerNumber = info.GetInt32(entry.Name); break;
                    case "PrepiercingToolChangerNumber": this.PrepiercingToolChangerNumber = info.GetInt32(entry.Name); break;
                    case "HasPrePiercing": this.HasPrePiercing = info.GetBoolean(entry.Name); break;
                    case "AutoPlaceBridges": this.AutoPlaceBridges = info.GetBoolean(entry.Name); break;
                    case "CentreLineEngraving": this.CentreLineEngraving = info.GetBoolean(entry.Name); break;
                    case "DrillPointToolPathing": this.DrillPointToolPathing = info.GetBoolean(entry.Name); break;
                    case "HasInlay": this.HasInlay = info.GetBoolean(entry.Name); break;
                    case "IsReconstructed": this.IsReconstructed = info.GetBoolean(entry.Name); break;
                    case "TextToolPathing": this.TextToolPathing = info.GetBoolean(entry.Name); break;
                    case "ThreadMilling": this.ThreadMilling = info.GetBoolean(entry.Name); break;
                    case "ToolpathOpenContours": this.ToolpathOpenContours = info.GetBoolean(entry.Name); break;
                    case "OpenContourOffset": this.OpenContourOffset = (ToolpathOffset)entry.Value; break;
                    case "RampingAngle": this.RampingAngle = info.GetDouble(entry.Name); break;
                    case "RampingOption": this.RampingOption = (RampingOptions)entry.Value; break;
                    case "StartingDepthAbsolute": this.StartingDepthAbsolute = info.GetDouble(entry.Name); break;
                    case "LayerName": this.LayerName = (string)entry.Value; break;
                    case "MaterialName": this.MaterialName = (string)entry.Value; break;
                    case "MaterialThickness": this.MaterialThickness = entry.Value == null ? (double?)null : info.GetDouble(entry.Name); break;
                }
            }
            this.mainTool = ReadTool(info, MainPrefix);
            this.prepiercingTool = ReadTool(info, PrepiercePrefix);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Leadin", leadin);
            info.AddValue("Leadout", leadout);
            info.AddValue("CleanupPassParameters", cleanupPassParameters);
            info.AddValue("MainToolChangerNumber", MainToolChangerNumber);
            info.AddValue("PrepiercingToolChangerNumber", PrepiercingToolChangerNumber);
            info.AddValue("HasPrePiercing", HasPrePiercing);
            info.AddValue("AutoPlaceBridges", AutoPlaceBridges);
            info.AddValue("CentreLineEngraving", CentreLineEngraving);
            info.AddValue("DrillPointToolPathing", DrillPointToolPathing);
            info.AddValue("HasInlay", HasInlay);
            info.AddValue("IsReconstructed", IsReconstructed);
            info.AddValue("TextToolPathing", TextToolPathing);
            info.AddValue("ThreadMilling", ThreadMilling);
            info.AddValue("ToolpathOpenContours", ToolpathOpenContours);
            info.AddValue("OpenContourOffset", OpenContourOffset);
            info.AddValue("RampingAngle", RampingAngle);
            info.AddValue("RampingOption", RampingOption);
            info.AddValue("StartingDepthAbsolute", StartingDepthAbsolute);
            info.AddValue("LayerName", LayerName);
            info.AddValue("MaterialName", MaterialName);
            info.AddValue("MaterialThickness", MaterialThickness, typeof(double?));
            WriteTool(info, MainPrefix, mainTool);
            WriteTool(info, PrepiercePrefix, prepiercingTool);
        }

        /// <summary>Writes a tool's parameters and each value under the prefix.</summary>
        internal static void WriteTool(SerializationInfo info, string prefix, object tool)
        {
            IList<ToolParameter> parameters = ToolTypeBuilder.GetToolParameters(tool);
            if (parameters == null)
                return;
            info.AddValue(prefix + ParametersKey, new List<ToolParameter>(parameters));
            foreach (ToolParameter parameter in parameters)
            {
                PropertyInfo property = tool.GetType().GetProperty(parameter.Name);
                info.AddValue(prefix + parameter.Name, property.GetValue(tool, null), property.PropertyType);
            }
        }

        /// <summary>Builds the tool written under the prefix again; null when none was written.</summary>
        internal static object ReadTool(SerializationInfo info, string prefix)
        {
            List<ToolParameter> parameters = null;
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == prefix + ParametersKey)
                    parameters = entry.Value as List<ToolParameter>;
            }
            if (parameters == null)
                return null;
            Type type = ToolTypeBuilder.GenerateToolType(parameters, 1);
            object tool = Activator.CreateInstance(type);
            foreach (ToolParameter parameter in parameters)
            {
                PropertyInfo property = type.GetProperty(parameter.Name);
                property.SetValue(tool, info.GetValue(prefix + parameter.Name, property.PropertyType), null);
            }
            return tool;
        }

        /// <summary>A tool of the same class with the same values; null for none.</summary>
        internal static object CopyTool(object tool)
        {
            if (tool == null)
                return null;
            object copy = Activator.CreateInstance(tool.GetType());
            foreach (PropertyInfo property in tool.GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                    property.SetValue(copy, property.GetValue(tool, null), null);
            }
            return copy;
        }

        /// <summary>The tool that cuts.</summary>
        public object MainTool
        {
            get { return mainTool; }
            set { mainTool = value; }
        }

        /// <summary>The tool changer place of the main tool.</summary>
        public int MainToolChangerNumber { get; set; }

        /// <summary>The tool that pierces the sheet before the cut, when HasPrePiercing.</summary>
        public object PrepiercingTool
        {
            get { return prepiercingTool; }
            set { prepiercingTool = value; }
        }

        public int PrepiercingToolChangerNumber { get; set; }

        public bool HasPrePiercing { get; set; }

        public LeadinParameters Leadin
        {
            get { return leadin; }
            set { leadin = value; }
        }

        public LeadoutParameters Leadout
        {
            get { return leadout; }
            set { leadout = value; }
        }

        public CleanupPassParameters CleanupPassParameters
        {
            get { return cleanupPassParameters; }
            set { cleanupPassParameters = value; }
        }

        public bool AutoPlaceBridges { get; set; }

        public bool CentreLineEngraving { get; set; }

        public bool DrillPointToolPathing { get; set; }

        public bool HasInlay { get; set; }

        /// <summary>The toolpath was rebuilt from a machine file.</summary>
        public bool IsReconstructed { get; set; }

        public bool TextToolPathing { get; set; }

        public bool ThreadMilling { get; set; }

        public bool ToolpathOpenContours { get; set; }

        /// <summary>Where the tool runs on an open contour.</summary>
        public ToolpathOffset OpenContourOffset { get; set; }

        /// <summary>The angle the tool ramps down at, in degrees.</summary>
        public double RampingAngle { get; set; }

        public RampingOptions RampingOption { get; set; }

        /// <summary>The height the first pass starts at.</summary>
        public double StartingDepthAbsolute { get; set; }

        /// <summary>The layer the strategy was made for, or null.</summary>
        public string LayerName { get; set; }

        /// <summary>The material the strategy was made for, or null.</summary>
        public string MaterialName { get; set; }

        /// <summary>The thickness the strategy was made for, or null for any.</summary>
        public double? MaterialThickness { get; set; }
    }
}
