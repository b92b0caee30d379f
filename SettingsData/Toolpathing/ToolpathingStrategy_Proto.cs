using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ProtoBuf;

namespace SettingsData.Toolpathing
{
    /// <summary>A toolpathing strategy as protobuf-net writes it in the 1.6.0 job files.</summary>
    [ProtoContract]
    public class ToolpathingStrategy_Proto
    {
        [ProtoMember(1)] private ToolData_Proto mainTool;
        [ProtoMember(2)] private ToolData_Proto prepiercingTool;
        [ProtoMember(3)] private LeadData_Proto leadin;
        [ProtoMember(4)] private LeadData_Proto leadout;
        [ProtoMember(5)] private bool hasCleanupPass;
        [ProtoMember(6)] private double cleanupPassThickness;
        [ProtoMember(7)] private bool hasCleanupPassParameters;
        [ProtoMember(8)] private int mainToolChangerNumber;
        [ProtoMember(9)] private int prepiercingToolChangerNumber;
        [ProtoMember(10)] private bool hasPrePiercing;
        [ProtoMember(11)] private bool autoPlaceBridges;
        [ProtoMember(12)] private bool centreLineEngraving;
        [ProtoMember(13)] private bool drillPointToolPathing;
        [ProtoMember(14)] private bool hasInlay;
        [ProtoMember(15)] private bool isReconstructed;
        [ProtoMember(16)] private bool textToolPathing;
        [ProtoMember(17)] private bool threadMilling;
        [ProtoMember(18)] private bool toolpathOpenContours;
        [ProtoMember(19)] private int openContourOffset;
        [ProtoMember(20)] private double rampingAngle;
        [ProtoMember(21)] private int rampingOption;
        [ProtoMember(22)] private double startingDepthAbsolute;
        [ProtoMember(23)] private string layerName;
        [ProtoMember(24)] private string materialName;
        [ProtoMember(25)] private double? materialThickness;

        public ToolpathingStrategy_Proto()
        {
        }

        public ToolpathingStrategy_Proto(ToolpathingStrategy strategy)
        {
            mainTool = ToolData_Proto.FromTool(strategy.MainTool);
            prepiercingTool = ToolData_Proto.FromTool(strategy.PrepiercingTool);
            leadin = LeadData_Proto.FromLead(strategy.Leadin);
            leadout = LeadData_Proto.FromLead(strategy.Leadout);
            hasCleanupPassParameters = strategy.CleanupPassParameters != null;
            if (hasCleanupPassParameters)
            {
                hasCleanupPass = strategy.CleanupPassParameters.HasCleanupPass;
                cleanupPassThickness = strategy.CleanupPassParameters.CleanupPassThickness;
            }
            mainToolChangerNumber = strategy.MainToolChangerNumber;
            prepiercingToolChangerNumber = strategy.PrepiercingToolChangerNumber;
            hasPrePiercing = strategy.HasPrePiercing;
            autoPlaceBridges = strategy.AutoPlaceBridges;
            centreLineEngraving = strategy.CentreLineEngraving;
            drillPointToolPathing = strategy.DrillPointToolPathing;
            hasInlay = strategy.HasInlay;
            isReconstructed = strategy.IsReconstructed;
            textToolPathing = strategy.TextToolPathing;
            threadMilling = strategy.ThreadMilling;
            toolpathOpenContours = strategy.ToolpathOpenContours;
            openContourOffset = (int)strategy.OpenContourOffset;
            rampingAngle = strategy.RampingAngle;
            rampingOption = (int)strategy.RampingOption;
            startingDepthAbsolute = strategy.StartingDepthAbsolute;
            layerName = strategy.LayerName;
            materialName = strategy.MaterialName;
            materialThickness = strategy.MaterialThickness;
        }

        internal ToolpathingStrategy ToStrategy()
        {
            ToolpathingStrategy strategy = new ToolpathingStrategy();
            strategy.MainTool = mainTool == null ? null : mainTool.ToTool();
            strategy.PrepiercingTool = prepiercingTool == null ? null : prepiercingTool.ToTool();
            strategy.Leadin = leadin == null ? null : leadin.ToLead(new LeadinParameters());
            strategy.Leadout = leadout == null ? null : (LeadoutParameters)leadout.ToLead(new LeadoutParameters());
            if (hasCleanupPassParameters)
                strategy.CleanupPassParameters = new CleanupPassParameters { HasCleanupPass = hasCleanupPass, CleanupPassThickness = cleanupPassThickness };
            strategy.MainToolChangerNumber = mainToolChangerNumber;
            strategy.PrepiercingToolChangerNumber = prepiercingToolChangerNumber;
            strategy.HasPrePiercing = hasPrePiercing;
            strategy.AutoPlaceBridges = autoPlaceBridges;
            strategy.CentreLineEngraving = centreLineEngraving;
            strategy.DrillPointToolPathing = drillPointToolPathing;
            strategy.HasInlay = hasInlay;
            strategy.IsReconstructed = isReconstructed;
            strategy.TextToolPathing = textToolPathing;
            strategy.ThreadMilling = threadMilling;
            strategy.ToolpathOpenContours = toolpathOpenContours;
            strategy.OpenContourOffset = (ToolpathOffset)openContourOffset;
            strategy.RampingAngle = rampingAngle;
            strategy.RampingOption = (RampingOptions)rampingOption;
            strategy.StartingDepthAbsolute = startingDepthAbsolute;
            strategy.LayerName = layerName;
            strategy.MaterialName = materialName;
            strategy.MaterialThickness = materialThickness;
            return strategy;
        }
    }

    /// <summary>A lead-in or lead-out as protobuf-net writes it.</summary>
    [ProtoContract]
    public class LeadData_Proto
    {
        [ProtoMember(1)] public int Type;
        [ProtoMember(2)] public double Length;
        [ProtoMember(3)] public double Radius;
        [ProtoMember(4)] public double Angle;
        [ProtoMember(5)] public double ArcAngle;
        [ProtoMember(6)] public bool IgnoreRestrictions;

        internal static LeadData_Proto FromLead(LeadinParameters lead)
        {
            if (lead == null)
                return null;
            return new LeadData_Proto
            {
                Type = (int)lead.Type,
                Length = lead.Length,
                Radius = lead.Radius,
                Angle = lead.Angle,
                ArcAngle = lead.ArcAngle,
                IgnoreRestrictions = lead.IgnoreRestrictions
            };
        }

        internal LeadinParameters ToLead(LeadinParameters lead)
        {
            lead.Type = (LeadinType)Type;
            lead.Length = Length;
            lead.Radius = Radius;
            lead.Angle = Angle;
            lead.ArcAngle = ArcAngle;
            lead.IgnoreRestrictions = IgnoreRestrictions;
            return lead;
        }
    }

    /// <summary>A tool as protobuf-net writes it: its parameters and each value as text.</summary>
    [ProtoContract]
    public class ToolData_Proto
    {
        [ProtoMember(1)] public List<string> Names = new List<string>();
        [ProtoMember(2)] public List<string> DisplayNames = new List<string>();
        [ProtoMember(3)] public List<string> Descriptions = new List<string>();
        [ProtoMember(4)] public List<string> Codes = new List<string>();
        [ProtoMember(5)] public List<int> Types = new List<int>();
        [ProtoMember(6)] public List<int> SequenceNumbers = new List<int>();
        [ProtoMember(7)] public List<double> Defaults = new List<double>();
        [ProtoMember(8)] public List<bool> CanHaveDefaults = new List<bool>();
        [ProtoMember(9)] public List<string> Values = new List<string>();
        [ProtoMember(10)] public List<bool> HasValues = new List<bool>();

        internal static ToolData_Proto FromTool(object tool)
        {
            IList<ToolParameter> parameters = ToolTypeBuilder.GetToolParameters(tool);
            if (parameters == null)
                return null;
            ToolData_Proto data = new ToolData_Proto();
            foreach (ToolParameter parameter in parameters)
            {
                data.Names.Add(parameter.Name);
                data.DisplayNames.Add(parameter.DisplayName ?? string.Empty);
                data.Descriptions.Add(parameter.Description ?? string.Empty);
                data.Codes.Add(parameter.Code ?? string.Empty);
                data.Types.Add((int)parameter.ParameterType);
                data.SequenceNumbers.Add(parameter.SequenceNumber);
                data.Defaults.Add(parameter.DefaultD);
                data.CanHaveDefaults.Add(parameter.CanHaveDefault);
                object value = tool.GetType().GetProperty(parameter.Name).GetValue(tool, null);
                data.HasValues.Add(value != null);
                data.Values.Add(value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            return data;
        }

        internal object ToTool()
        {
            List<ToolParameter> parameters = new List<ToolParameter>();
            for (int i = 0; i < Names.Count; i++)
            {
                parameters.Add(new ToolParameter
                {
                    Name = Names[i],
                    DisplayName = DisplayNames[i],
                    Description = Descriptions[i],
                    Code = Codes[i],
                    ParameterType = (ParameterTypes)Types[i],
                    SequenceNumber = SequenceNumbers[i],
                    DefaultD = Defaults[i],
                    CanHaveDefault = CanHaveDefaults[i]
                });
            }
            Type type = ToolTypeBuilder.GenerateToolType(parameters, 1);
            object tool = Activator.CreateInstance(type);
            for (int i = 0; i < Names.Count; i++)
            {
                if (i >= Values.Count || !HasValues[i])
                    continue;
                PropertyInfo property = type.GetProperty(Names[i]);
                property.SetValue(tool, Convert.ChangeType(Values[i], property.PropertyType, CultureInfo.InvariantCulture), null);
            }
            return tool;
        }
    }
}
