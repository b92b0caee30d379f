using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using SettingsData.Toolpathing;

namespace SettingsData.Engraving
{
    /// <summary>What an engraving does to the surface.</summary>
    public enum EngravingType
    {
        /// <summary>The tool follows the area at a constant depth.</summary>
        Flat,
        /// <summary>A V-shaped tool cuts deeper where the area is wider.</summary>
        VCarve
    }

    /// <summary>How the tool fills the area.</summary>
    public enum EngravingPattern
    {
        /// <summary>Rings that follow the outline inwards.</summary>
        Offset,
        /// <summary>Parallel lines across the area.</summary>
        Raster
    }

    /// <summary>
    /// How an area is engraved: the tool and its tool changer place, the type and the pattern,
    /// and the layer and material the strategy was made for. The tool is saved as its parameters
    /// and values under "TOOL_" and the parameter's name; a read strategy keeps what it was read
    /// from in its info field.
    /// </summary>
    [Serializable]
    public class EngravingStrategy : ISerializable
    {
        internal const string ToolPrefix = "TOOL_";

        private object tool;

        /// <summary>What the strategy was read from; null for one made here.</summary>
        [NonSerialized]
        private SerializationInfo info;

        public EngravingStrategy()
        {
            this.ToolChangerNumber = 1;
        }

        /// <summary>A copy: the tool is copied, not shared.</summary>
        public EngravingStrategy(EngravingStrategy other)
        {
            this.tool = ToolpathingStrategy.CopyTool(other.tool);
            this.ToolChangerNumber = other.ToolChangerNumber;
            this.EngravingType = other.EngravingType;
            this.EngravingPattern = other.EngravingPattern;
            this.LayerName = other.LayerName;
            this.MaterialName = other.MaterialName;
            this.MaterialThickness = other.MaterialThickness;
            this.info = other.info;
        }

        /// <summary>A strategy read from its protobuf form.</summary>
        public EngravingStrategy(EngravingStrategy_Proto_2_0 proto)
            : this(proto.ToStrategy())
        {
        }

        protected EngravingStrategy(SerializationInfo info, StreamingContext context)
        {
            this.info = info;
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "ToolChangerNumber": this.ToolChangerNumber = (int)entry.Value; break;
                    case "EngravingType": this.EngravingType = (EngravingType)entry.Value; break;
                    case "EngravingPattern": this.EngravingPattern = (EngravingPattern)entry.Value; break;
                    case "LayerName": this.LayerName = (string)entry.Value; break;
                    case "MaterialName": this.MaterialName = (string)entry.Value; break;
                    case "MaterialThickness": this.MaterialThickness = (double?)entry.Value; break;
                }
            }
            this.tool = ToolpathingStrategy.ReadTool(info, ToolPrefix);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ToolChangerNumber", ToolChangerNumber);
            info.AddValue("EngravingType", EngravingType);
            info.AddValue("EngravingPattern", EngravingPattern);
            info.AddValue("LayerName", LayerName);
            info.AddValue("MaterialName", MaterialName);
            info.AddValue("MaterialThickness", MaterialThickness, typeof(double?));
            ToolpathingStrategy.WriteTool(info, ToolPrefix, tool);
        }

        /// <summary>The engraving tool.</summary>
        public object Tool
        {
            get { return tool; }
            set { tool = value; }
        }

        public int ToolChangerNumber { get; set; }

        public EngravingType EngravingType { get; set; }

        public EngravingPattern EngravingPattern { get; set; }

        public string LayerName { get; set; }

        public string MaterialName { get; set; }

        /// <summary>The thickness the strategy was made for, or null for any.</summary>
        public double? MaterialThickness { get; set; }
    }

    /// <summary>An engraving strategy as protobuf-net writes it in the 1.6.0 job files.</summary>
    [ProtoContract]
    public class EngravingStrategy_Proto_2_0
    {
        [ProtoMember(1)] private ToolData_Proto tool;
        [ProtoMember(2)] private int toolChangerNumber;
        [ProtoMember(3)] private int engravingType;
        [ProtoMember(4)] private int engravingPattern;
        [ProtoMember(5)] private string layerName;
        [ProtoMember(6)] private string materialName;
        [ProtoMember(7)] private double? materialThickness;

        public EngravingStrategy_Proto_2_0()
        {
        }

        public EngravingStrategy_Proto_2_0(EngravingStrategy strategy)
        {
            tool = ToolData_Proto.FromTool(strategy.Tool);
            toolChangerNumber = strategy.ToolChangerNumber;
            engravingType = (int)strategy.EngravingType;
            engravingPattern = (int)strategy.EngravingPattern;
            layerName = strategy.LayerName;
            materialName = strategy.MaterialName;
            materialThickness = strategy.MaterialThickness;
        }

        internal EngravingStrategy ToStrategy()
        {
            EngravingStrategy strategy = new EngravingStrategy();
            strategy.Tool = tool == null ? null : tool.ToTool();
            strategy.ToolChangerNumber = toolChangerNumber;
            strategy.EngravingType = (EngravingType)engravingType;
            strategy.EngravingPattern = (EngravingPattern)engravingPattern;
            strategy.LayerName = layerName;
            strategy.MaterialName = materialName;
            strategy.MaterialThickness = materialThickness;
            return strategy;
        }
    }
}
