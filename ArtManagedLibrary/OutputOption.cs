using System;
using System.Collections.Generic;
using System.Reflection;

namespace ArtManagedLibrary
{
    // The output options of a tool that the post-processor's <OP_name> tokens read, missing from the
    // tree and written from that one caller (PostProcessorSettings): each public property of the tool
    // is an option of that name, its mode the property's value as text.

    /// <summary>
    /// One output option of a tool: its name and the mode it is set to.
    /// </summary>
    public class OutputOptionsMode
    {
        public string Name { get; set; }
        public string Mode { get; set; }
    }

    /// <summary>
    /// The output options of one tool.
    /// </summary>
    public class OutputOptionsModeList : List<OutputOptionsMode>
    {
        /// <summary>
        /// The option of this name, without regard to case; null when the tool has none.
        /// </summary>
        public OutputOptionsMode Find(string name)
        {
            return Find(delegate(OutputOptionsMode mode) { return string.Equals(mode.Name, name, StringComparison.OrdinalIgnoreCase); });
        }
    }

    public static class OutputOption
    {
        /// <summary>
        /// The tool's options, one per readable public property; null when there is no tool.
        /// </summary>
        public static OutputOptionsModeList GetToolOutputOptionModes(object tool)
        {
            if (tool == null)
                return null;
            OutputOptionsModeList modes = new OutputOptionsModeList();
            foreach (PropertyInfo property in tool.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                object value = property.GetValue(tool, null);
                modes.Add(new OutputOptionsMode() { Name = property.Name, Mode = value == null ? string.Empty : value.ToString() });
            }
            return modes;
        }
    }
}
