/*
 * Saves a thread mill in [Serializable] form by copying its strategy, optional prefill strategy,
 * base circle, cleanup flag and prefill toolpath indices. It rebuilds the mill through
 * ThreadMill.GenerateThreadMill.
 */
using System;
using System.Collections;
using System.Linq;
using CydeDor;
using SettingsData.Engraving;
using SettingsData.Toolpathing;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable]
    internal sealed partial class ThreadMillData_1_5_1
    {
        private ToolpathingStrategy strategy;
        private EngravingStrategy preFillStrategy;
        private DCircle2D baseCircle;
        private bool isCleanupPass;
        private ArrayList preFillToolpathIndicies;

        public ThreadMillData_1_5_1(ThreadMill mill)
        {
            strategy = new ToolpathingStrategy(mill.Strategy);
            // A null prefill strategy stays null and is passed on as null when rebuilding.
            if (mill.PrefillStrategy != null)
                preFillStrategy = new EngravingStrategy(mill.PrefillStrategy);
            baseCircle = new DCircle2D(mill.BaseCircle);
            isCleanupPass = mill.IsCleanupPass;
            preFillToolpathIndicies = new ArrayList(mill.PrefillToolpathIndicies.ToList());
        }

        public ThreadMill ToThreadMill()
        {
            // The indices are stored boxed in an ArrayList and unboxed here with Cast<int>.
            return ThreadMill.GenerateThreadMill(strategy, preFillStrategy, baseCircle, isCleanupPass,
                                                 preFillToolpathIndicies.Cast<int>().ToList());
        }
    }
}
