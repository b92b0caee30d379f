/*
 * Holds one header variable read from a file, with its name, group codes and values. It formats
 * them together with a description looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CaldaRen.Dxf
{
    /// <summary>
    /// a class that represents a DXF header variable loaded from a file
    /// </summary>
    public class DXFHeaderVariable
    {
        public string Name;
        /// <summary>
        /// Both lists start empty and are filled from outside, and ToString reads only Values.
        /// </summary>
        public List<int> GroupCodes = new List<int>();
        public List<string> Values = new List<string>();

        public string Description
        {
            get
            {
                DXFStandardVariableDescription desc = DXFStandardVariableDescription.ByName(Name);
                // When no standard description matches Name, a fixed placeholder text is returned
                // instead, so a description lookup never fails here.
                if (desc == null)
                {
                    return "!!! No Description Available !!!";
                }

                return desc.Description;
            }
        }

        public string ValueAndDescription
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Each value is trimmed and followed by a comma before the description is added. For
        /// example, Name "X" with values " 1 " and "2" gives "(X, 1, 2, &lt;description&gt;)".
        /// </summary>
        public override string ToString()
        {
            string lastVal = "";
            StringBuilder sb = new StringBuilder();
            sb.Append('(');
            sb.Append(Name);
            sb.Append(", ");
            foreach (string val in Values)
            {
                lastVal = val;
                sb.Append(lastVal.Trim());
                sb.Append(", ");
            }
            sb.Append(Description);
            sb.Append(')');
            return sb.ToString();
        }
    }
}
