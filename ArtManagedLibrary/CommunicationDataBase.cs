/*
 * Stores post-processor variables and, per tool type and export event, the script code blocks
 * emitted during export. Lookups fall back from a tool-specific entry to a general entry (empty
 * tool type) and then to a built-in default. UpdateEvent writes entries and prunes any that equal
 * what the fallback would return, so only real overrides stay in Events. UpdateEvent and
 * GetCodeBlock both find entries through GetTSE. ResultParameters carries a bool result together
 * with an export dialog object.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Linq;
using System.ComponentModel;
using CydeDor;

namespace ArtManagedLibrary
{
    [Serializable]
    public class PostProcessorVariable
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }

    [Serializable]
    public class PPToolSequenceEvents
    {
        [Serializable]
        public class ToolSequenceEvent
        {
            public string Tooltype;
            public string ExportEvent;
            public string CodeBlock;

            // The XML serializer of the post-processor definition builds each entry empty first.
            public ToolSequenceEvent() { }
            public ToolSequenceEvent(string tooltype, string exportEvent, string codeblock)
            { Tooltype = tooltype; ExportEvent = exportEvent; CodeBlock = codeblock; }

        }
        public List<ToolSequenceEvent> Events = new List<ToolSequenceEvent>();
        public PPToolSequenceEvents() { }
        /// <summary>
        /// Converts the enum value to its name, because entries store and match the event as a
        /// string.
        /// </summary>
        public void UpdateEvent(string Tooltype, PPExportEvents ExportEvent, string CodeBlock)
        {
            UpdateEvent(Tooltype, Enum.GetName(typeof(PPExportEvents), ExportEvent), CodeBlock);
        }

        /// <summary>
        /// Enum.Parse throws for an event name that is not a PPExportEvents member, so a non-null
        /// match must carry a valid name.
        /// </summary>
        public void UpdateEvent(string Tooltype, string ExportEvent, string CodeBlock)
        {
            ToolSequenceEvent tse = GetTSE(Tooltype, ExportEvent);
            if (tse != null)
            {
                tse.CodeBlock = CodeBlock;
                // Example: setting FirstRapid to "sMotion = \"G00\";" deletes the entry, and
                // GetCodeBlock then returns that same default.
                if (CodeBlock == GetDefaultCodeBlock((PPExportEvents)Enum.Parse(typeof(PPExportEvents), ExportEvent)))
                {   // do not save default values in project
                    Events.Remove(tse);
                    return;
                }
                // A tool-specific entry equal to the general entry adds nothing, because lookup
                // already falls back to the general one.
                if (Tooltype != string.Empty)
                {
                    // remove tool specific section if it is the same as the default
                    ToolSequenceEvent tse_Default = GetTSE(string.Empty, ExportEvent);
                    if (tse_Default != null)
                    {
                        if (CodeBlock == tse_Default.CodeBlock)
                        {   // do not save default values in project
                            Events.Remove(tse);
                            return;
                        }
                    }
                }
            }
            else
            {
                // Null means "use the default", so the new entry holds the default text
                // explicitly; no pruning is done on this path.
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
        /// Resolution order is exact tool type, then the general entry, then the built-in default,
        /// else an empty string. Example: tool type "Plasma" with only a general FirstRapid entry
        /// returns the general block.
        /// </summary>
        public string GetCodeBlock(string Tooltype, string ExportEvent)
        {
            ToolSequenceEvent tse = GetTSE(Tooltype, ExportEvent);
            if (tse != null)
                return tse.CodeBlock;

            ToolSequenceEvent tse_General = GetTSE(string.Empty, ExportEvent);
            if (tse_General != null)
                return tse_General.CodeBlock;

            // This check stops Enum.Parse from throwing on names outside the enum; such names end
            // with an empty string.
            if (Enum.GetNames(typeof(PPExportEvents)).Contains(ExportEvent))
                return GetDefaultCodeBlock((PPExportEvents)Enum.Parse(typeof(PPExportEvents), ExportEvent));

            return string.Empty;
        }


        /// <summary>
        /// Returns script text, not G-code, that is run at export; it uses variables such as
        /// sMotion, bCW and textCombinedOut. Events without a case, such as None,
        /// BeforeFirstToolChange or AfterLastCutMove, have an empty default.
        /// </summary>
        public static string GetDefaultCodeBlock(PPExportEvents ExportEvent)
        {
            switch (ExportEvent)
            {
                case PPExportEvents.FirstCutMoveLine:
                case PPExportEvents.SubsequentCutMoveLine:
                    return "sMotion = \"G01\";";

                case PPExportEvents.FirstCutMoveArc:
                case PPExportEvents.SubsequentCutMoveArc:
                    return "sMotion = \"\";\n" +
                               "if (!bCW)\n" +
                               "\tsMotion = \"G02\";\n" +
                               "else\n" +
                               "\tsMotion = \"G03\";";

                case PPExportEvents.FirstRapid:
                case PPExportEvents.SubsequentRapid:
                    return "sMotion = \"G00\";";

                case PPExportEvents.FirstToolChange:
                    return "textCombinedOut = textCombinedOut ^ addString(\"N\", nLineNumber/2) ^ addString(\"T\", iToolNumber) ^ addLineEnd;";

                case PPExportEvents.SubsequentToolChange:
                    return "textCombinedOut = textCombinedOut ^ addString(\"N\", nLineNumber/2) ^ addString(\"M\", iAuxCommand) ^ addString(\"T\", iToolNumber) ^ addLineEnd;";
            } 
           return string.Empty;
        }

        public ToolSequenceEvent GetTSE(string Tooltype, PPExportEvents ExportEvent)
        {
            return GetTSE(Tooltype, Enum.GetName(typeof(PPExportEvents), ExportEvent));
        }


        /// <summary>
        /// Tool types match after trimming and lowercasing both sides, so " Plasma" equals
        /// "plasma". Event names must match exactly and case-sensitively. A null Tooltype argument
        /// or stored Tooltype throws. With duplicates, the first entry in Events wins.
        /// </summary>
        public ToolSequenceEvent GetTSE(string Tooltype, string ExportEvent)
        {
            Tooltype = Tooltype.Trim().ToLower();
            return Events.FirstOrDefault(x => x.Tooltype.Trim().ToLower() == Tooltype && x.ExportEvent == ExportEvent);
        }
    }

    /// <summary>
    /// Member names are stored as strings in ToolSequenceEvent.ExportEvent, so renaming a member
    /// stops saved entries from matching.
    /// </summary>
    public enum PPExportEvents
    {
        [Description("Not Used")]                               None,

        [Description("Output before loading first tool in job")]                            BeforeFirstToolChange,
        [Description("Output before any subsequent tool change")]                           BeforeSubsequentToolChange,
        [Description("Output when loading first tool in job")]                              FirstToolChange,
        [Description("Output any subsequent tool change")]                                  SubsequentToolChange,
        [Description("Output first rapid in a sequence")]                                   FirstRapid,
        [Description("Output a subsequent rapid")]                                          SubsequentRapid,
        FirstCutMoveLine,
        SubsequentCutMoveLine,
        FirstCutMoveArc,
        SubsequentCutMoveArc,
        [Description("Fired before the first cut move of a shape")]                         BeforeFirstCutMove,
        [Description("Fired after the last cut move of a shape")]                           AfterLastCutMove,
    }

    /// <summary>
    /// Immutable pair set only through the constructor.
    /// </summary>
    public class ResultParameters
    {
        private bool m_retVal;
        private object m_ExportDialog;
        public ResultParameters(bool val, object dlgExportDialog)
        {
            m_retVal = val;
            m_ExportDialog = dlgExportDialog;
        }
        public bool RetVal { get { return m_retVal; } }
        public object ExportDialog { get { return m_ExportDialog; } }
    }
}
