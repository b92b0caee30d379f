using System;

using ArtCollections;
using CaldaRen;

using SettingsData;

namespace ArtControlLibrary
{
    /// <summary>
    /// Decides whether a click on a control may proceed
    /// </summary>
    public delegate bool CheckClickAllowedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Item that supplies its own display style
    /// </summary>
    public interface IItemCustomStyle
    {
        ItemCustomStyle GetItemStyle();
    }

    /// <summary>
    /// Snapping angles in tenths of a degree
    /// </summary>
    public enum SnappingAngles
    {
        /// <summary>
        /// Divide by 10 for degrees: 225 is 22.5°.
        /// </summary>
        Five = 50,
        Ten = 100,
        Fifteen = 150,
        Eighteen = 180,
        TwentyTwoPointFive = 225,
        Thirty = 300,
        FortyFive = 450,
        Ninety = 900
    }
}
