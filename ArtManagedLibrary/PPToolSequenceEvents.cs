/*
 * Holds overrides of post-processor code blocks, each keyed by a tool type and an export event
 * name. An entry with an empty tool type acts as the generic fallback for every tool type.
 * GetCodeBlock looks for the tool-specific entry first, then the generic entry, then the built-in
 * default from GetDefaultCodeBlock, and returns an empty string if none applies. UpdateEvent keeps
 * the list small by dropping entries that add nothing over the default or the generic entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArtManagedLibrary
{
    [Serializable]
    public class PPToolSequenceEvents
    {
        public List<ToolSequenceEvent> Events = new List<ToolSequenceEvent>();

        /// <summary>
        /// Converts the enum to its member name, which is the same key form stored in Events.
        /// </summary>
        public void UpdateEvent(string Tooltype, PPExportEvents ExportEvent, string CodeBlock)
        {
            UpdateEvent(Tooltype, Enum.GetName(typeof(PPExportEvents), ExportEvent), CodeBlock);
        }


        /// <summary>
        /// Enum.Parse throws ArgumentException when ExportEvent is not a PPExportEvents member
        /// name.
        /// </summary>
        public void UpdateEvent(string Tooltype, string ExportEvent, string CodeBlock)
        {
            ToolSequenceEvent tse = GetTSE(Tooltype, ExportEvent);
            if (tse != null)
            {
                tse.CodeBlock = CodeBlock;
                // Example: setting FirstRapid back to PPFormatTexts.RapidMove deletes the entry,
                // so lookups fall through to the default again.
                if (CodeBlock == GetDefaultCodeBlock((PPExportEvents)Enum.Parse(typeof(PPExportEvents), ExportEvent)))
                {
                    Events.Remove(tse);                                             // Reset to default (codeblock) removes entry
                    return;
                }
                // Example: if "Drill" is given the same block as the "" entry for FirstToolChange,
                // it is removed, and GetCodeBlock("Drill", ...) then returns the generic block.
                if (Tooltype != string.Empty)                                       // If it's not a generic event, check to see if it's equal to the generic event
                {
                    ToolSequenceEvent GenericEvent = GetTSE(string.Empty, ExportEvent);
                    if (GenericEvent != null)
                        if (CodeBlock == GenericEvent.CodeBlock)                    // Matches generic event, might as well reset to default and remove entry
                        {
                            Events.Remove(tse);
                            return;
                        }
                }
            }
            else
            {
                // A null block on a new entry means the event's default text is stored.
                if (CodeBlock == null)
                    CodeBlock = GetDefaultCodeBlock((PPExportEvents)Enum.Parse(typeof(PPExportEvents), ExportEvent));
                Events.Add(new ToolSequenceEvent(Tooltype, ExportEvent, CodeBlock));
            }
        }

        public string GetCodeBlock(string Tooltype, PPExportEvents ExportEvent)
        {
            return GetCodeBlock(Tooltype, Enum.GetName(typeof(PPExportEvents), ExportEvent));
        }

        /// <summary>
        /// The Contains check means an unknown event name returns an empty string instead of
        /// reaching Enum.Parse. The name match is case-sensitive.
        /// </summary>
        public string GetCodeBlock(string Tooltype, string ExportEvent)
        {
            ToolSequenceEvent tse = GetTSE(Tooltype, ExportEvent);
            if (tse != null)
                return tse.CodeBlock;

            // Get the "General" event if there was no specific one
            ToolSequenceEvent toolSequenceEvent = GetTSE(string.Empty, ExportEvent);
            if (toolSequenceEvent != null)
                return toolSequenceEvent.CodeBlock;

            if (Enum.GetNames(typeof(PPExportEvents)).Contains(ExportEvent))
                return GetDefaultCodeBlock((PPExportEvents)Enum.Parse(typeof(PPExportEvents), ExportEvent));
         
            return string.Empty;
        }

        /// <summary>
        /// Events with no case here, such as None, BeforeFirstToolChange or AfterLastCutMove,
        /// default to an empty block.
        /// </summary>
        public static string GetDefaultCodeBlock(PPExportEvents ExportEvent)
        {
            switch (ExportEvent)
            {
                case PPExportEvents.FirstCutMoveLine: case PPExportEvents.SubsequentCutMoveLine: 
                    return PPFormatTexts.GeneralLineMove;

                case PPExportEvents.FirstCutMoveArc: case PPExportEvents.SubsequentCutMoveArc:
                    return PPFormatTexts.ArcMove;

                case PPExportEvents.FirstRapid: case PPExportEvents.SubsequentRapid:
                    return PPFormatTexts.RapidMove;

                case PPExportEvents.FirstToolChange: 
                    return PPFormatTexts.ToolLoad;

                case PPExportEvents.SubsequentToolChange: 
                    return PPFormatTexts.SubsequentToolLoad;

            }

            return string.Empty;
        }






        public ToolSequenceEvent GetTSE(string Tooltype, PPExportEvents ExportEvent)
        {
            return GetTSE(Tooltype, Enum.GetName(typeof(PPExportEvents), ExportEvent));
        }

        /// <summary>
        /// Tool types match after trimming and lowercasing on both sides, so " Mill " matches
        /// "mill". Event names must match exactly. Neither the argument nor a stored Tooltype may
        /// be null, because Trim would throw. When several entries match, the first one wins.
        /// </summary>
        public ToolSequenceEvent GetTSE(string Tooltype, string ExportEvent)
        {
            Tooltype = Tooltype.Trim().ToLower();                               // Trim whitespace and convert to lower case for comparison
            return Events.FirstOrDefault(tse => tse.Tooltype.Trim().ToLower() == Tooltype && tse.ExportEvent == ExportEvent);
        }

            
        /// <summary>
        /// A serializable record in which ExportEvent holds a PPExportEvents member name as a
        /// string.
        /// </summary>
        [Serializable]
        public class ToolSequenceEvent
        {
            public ToolSequenceEvent(string tooltype, string exportEvent, string codeblock)
            {
                Tooltype = tooltype;
                ExportEvent = exportEvent;
                CodeBlock = codeblock;
            }
            public string Tooltype;
            public string ExportEvent;
            public string CodeBlock;
        }
    }
}
