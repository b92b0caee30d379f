/*
 * Three scroll button styles; Always is zero, so it is the default.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using CylaRen.YaTabControl.Design;

namespace CylaRen.YaTabControl
{
    public enum YaScrollButtonStyle
    {
        Always,
        Auto,
        Never,
    }
}
