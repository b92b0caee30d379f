/*
 * Points in an export where post-processor code blocks can be emitted, most with Description text
 * for display. PPToolSequenceEvents stores and looks up these events by member name through
 * Enum.GetName and Enum.Parse, so renaming a member stops saved entries with the old name from
 * matching.
 */
using System.ComponentModel;

namespace ArtManagedLibrary
{
    public enum PPExportEvents
    {
        /// <summary>
        /// Zero value, so an unset PPExportEvents field reads as None.
        /// </summary>
        [Description("Not Used")]
        None = 0,
        [Description("Output before loading first tool in job")]
        BeforeFirstToolChange,
        [Description("Output before any subsequent tool change")]
        BeforeSubsequentToolChange,
        [Description("Output when loading first tool in job")]
        FirstToolChange,
        [Description("Output any subsequent tool change")]
        SubsequentToolChange,
        [Description("Output first rapid in a sequence")]
        FirstRapid,
        [Description("Output a subsequent rapid" )]
        SubsequentRapid,
        FirstCutMoveLine,
        SubsequentCutMoveLine,
        FirstCutMoveArc,
        SubsequentCutMoveArc,
        [Description("Fired before the first cut move of a shape")]
        BeforeFirstCutMove,
        [Description("Fired after the last cut move of a shape")]
        AfterLastCutMove					
    }
}
