/*
 * protobuf-net form of the 1.5.1 linear tool-path record: bridges, strategy, V-cut reverse flag
 * and optional closed tool-path data, each under a fixed tag that must stay stable for stored
 * files to read back. The strategy is stored as a ToolpathingStrategy_Proto and converted back
 * into a ToolpathingStrategy on restore.
 */
using System;
using System.Collections;
using ProtoBuf;
using System.Runtime.Serialization;

using SettingsData;
using SettingsData.Toolpathing;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable]
    [ProtoContract(UseProtoMembersOnly = true)]
    internal sealed class LinearToolPathData_1_5_1_Proto
    {
        [ProtoMember(2)]private ToolpathingStrategy_Proto strategy_proto;

        /// <summary>
        /// Tag 3 may be absent from the stream, which leaves the flag false.
        /// </summary>
        [OptionalField]
        [ProtoMember(3, IsRequired=false)]private bool isReverseDirection;
        [ProtoMember(4)]private ClosedToolpathData_1_5_1_Proto closedToolpathData_proto;

        /// <summary>
        /// DynamicType writes each bridge's type with it so the concrete type is restored, and
        /// AsReference keeps shared instances as a single object.
        /// </summary>
        [ProtoMember(1, DynamicType = true, AsReference = true)]private ArrayList bridges = new ArrayList();
        
        public LinearToolPathData_1_5_1_Proto(LinearToolPath p, ArrayList l)
        {
            this.bridges.AddRange(p.Bridges);
            this.strategy_proto = new ToolpathingStrategy_Proto(p.Strategy);
            this.isReverseDirection = p.IsVCutReversePath;
            ClosedToolPath closedToolPath = p as ClosedToolPath;
            if (closedToolPath != null)
            {
                this.closedToolpathData_proto = new ClosedToolpathData_1_5_1_Proto(closedToolPath, l);
            }
        }
        
        /// <summary>
        /// Required by protobuf-net.
        /// </summary>
        public LinearToolPathData_1_5_1_Proto()
        {
        }
        
        /// <summary>
        /// Mirrors the binary variant: closed data requires e to be a ClosedShape, then bridges,
        /// the converted strategy and the reverse flag are applied to the new path.
        /// </summary>
        public LinearToolPath GetLinearToolPath(Entity e)
        {
            LinearToolPath linearToolPath;
            if (this.closedToolpathData_proto == null)
            {
                linearToolPath = new LinearToolPath();
            }
            else
            {
                linearToolPath = this.closedToolpathData_proto.GetClosedToolPath((ClosedShape)e);
            }
            foreach (object x in bridges)
            {
                linearToolPath.Bridges.Add((Bridge)x);
            }
            linearToolPath.Strategy = new ToolpathingStrategy(this.strategy_proto);
            linearToolPath.IsVCutReversePath = isReverseDirection;
            return linearToolPath;
        }
    }
}
