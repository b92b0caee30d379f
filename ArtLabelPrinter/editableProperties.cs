using System.ComponentModel; // Defining attributes on class library components.
using System.Drawing;
using SettingsData; // For loading global settings

namespace ArtLabelPrinter
{
    /// <summary>
    /// Defines a class of properties that are only to be dsplayed and  edited in a PropertyGrid. Encapsulates the external class and its static properties.
    /// </summary>
    [DefaultProperty("NormalLineWidth")]
    public class editableProperties
    {
        [Description("The width of the lines that are drawn in the nest image.")]
        [DisplayName("Nest Line Width")]
        [Category("Nest Settings")]
        public int NormalLineWidth
        {
            // These accessors read and write the static Globals directly, so a grid edit takes
            // effect at once for every reader of those settings. No copy is kept to undo it, and
            // values are stored without range checks.
            get { return SettingsData.Globals.NstRptLineWidth; }
            set { SettingsData.Globals.NstRptLineWidth = value; }
        }

        [Description("The color of the lines that are drawn in the nest image.")]
        [DisplayName("Nest Line Color")]
        [Category("Nest Settings")]
        public Color NormalLineColor
        {
            get { return SettingsData.Globals.NstRptLineColor; }
            set { SettingsData.Globals.NstRptLineColor = value; }
        }

        [Description("Show part filenames in the nest image.")]
        [DisplayName("Nest Show Part Filenames")]
        [Category("Nest Settings")]
        public bool ShowPartFilenames
        {
            get { return SettingsData.Globals.NstRptShowPartFilenames; }
            set { SettingsData.Globals.NstRptShowPartFilenames = value; }
        }
    }
}
