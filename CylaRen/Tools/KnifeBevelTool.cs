/*
 * Tool subclass adding a knife bevel angle, shown as Bevel Angle in property editors.
 */
using System.ComponentModel;

namespace CylaRen.Tools
{
    public class KnifeBevelTool : Tool
    {
        double ix;

        [DisplayName("Bevel Angle")]
        [Description("Angle of the knife")]
        public double BevelAngle { get { return ix; } set { ix = value; } }
    }
}
