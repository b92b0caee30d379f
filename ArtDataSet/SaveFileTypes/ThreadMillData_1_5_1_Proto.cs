/*
 * protobuf-net form of the thread-mill save data. Strategies are stored as their proto types and
 * converted back in ToThreadMill, while the circle, cleanup flag and prefill indices are kept as
 * they are.
 */
using System;
using System.Collections.Generic;
using CydeDor;
using ProtoBuf;
using SettingsData.Engraving;
using SettingsData.Toolpathing;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable]
    [ProtoContract(UseProtoMembersOnly = true)]
    internal sealed partial class ThreadMillData_1_5_1_Proto
    {
        [ProtoMember(1)]
        private ToolpathingStrategy_Proto strategy_proto;
        [ProtoMember(2)]
        private EngravingStrategy_Proto_2_0 preFillStrategy_proto;
        [ProtoMember(3)]
        private DCircle2D baseCircle;
        [ProtoMember(4)]
        private bool isCleanupPass;
        [ProtoMember(5)]
        private List<int> preFillToolpathIndicies;

        public ThreadMillData_1_5_1_Proto(ThreadMill mill)
        {
            strategy_proto = new ToolpathingStrategy_Proto(mill.Strategy);
            // Left unset when the mill has no prefill strategy; ToThreadMill maps that null back
            // to null.
            if (mill.PrefillStrategy != null)
                preFillStrategy_proto = new EngravingStrategy_Proto_2_0(mill.PrefillStrategy);
            baseCircle = new DCircle2D(mill.BaseCircle);
            isCleanupPass = mill.IsCleanupPass;
            // Stores a separate copy of the mill's index sequence.
            preFillToolpathIndicies = new List<int>(mill.PrefillToolpathIndicies);
        }

        public ThreadMill ToThreadMill()
        {
            // The stored index list itself is handed to GenerateThreadMill, not a copy.
            return ThreadMill.GenerateThreadMill(
                new ToolpathingStrategy(strategy_proto),
                (preFillStrategy_proto == null) ? null : new EngravingStrategy(preFillStrategy_proto),
                baseCircle, isCleanupPass,
                preFillToolpathIndicies);
        }
    }
}
