/*
 * Exposes a handful of application settings as editable properties, with category, description and
 * display-name attributes that a PropertyGrid uses to group and label them. Each getter reads
 * straight from Properties.Settings.Default and each setter writes straight back, so the object
 * holds no state of its own. Any number of instances all see and change the same values. Nothing
 * here saves the settings, so edits only change the in-memory values.
 */
using System.ComponentModel;
using System.Drawing;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Makes a property grid select HighlightedLineWidth first when an instance is shown; this
    /// string must match a property name here.
    /// </summary>
    [DefaultProperty("HighlightedLineWidth")]
    public class LabelEditableProperties
    {
        [Category("Nest Settings")]
        [Description("Nest Preview Highlighted Shape Line Width")]
        [DisplayName("Highlighted Line Width")]
        public int HighlightedLineWidth
        {
            // No range check: any int, including zero or negative, is passed through to the
            // setting unchanged.
            get { return Properties.Settings.Default.nestHighlightWidth; }
            set { Properties.Settings.Default.nestHighlightWidth = value; }
        }

        [Category("Nest Settings")]
        [Description("Nest Preview Highlighted Shape Line Color")]
        [DisplayName("Highlighted Line Color")]
        public Color HighlightedLineColor 
        {
            get { return Properties.Settings.Default.nestHighlightColor; }
            set { Properties.Settings.Default.nestHighlightColor = value; }
        }

        [Category("Nest Settings")]
        [Description("Nest Preview Normal Shape Line Width")]
        [DisplayName("Normal Line Width")]
        public int NormalLineWidth
        {
            get { return Properties.Settings.Default.nestNormalWidth; }
            set { Properties.Settings.Default.nestNormalWidth = value; }
        }

        [Category("Nest Settings")]
        [Description("Nest Preview Normal Shape Line Color")]
        [DisplayName("Normal Line Color")]
        public Color NormalLineColor
        {
            get { return Properties.Settings.Default.nestNormalColor; }
            set { Properties.Settings.Default.nestNormalColor = value; }
        }

        /// <summary>
        /// Both compass options are plain toggles, which a property grid shows as True/False
        /// choices.
        /// </summary>
        [Category("Compass Settings")]
        [Description("Whether or not to use the simple compass image instead of the standard")]
        [DisplayName("Use Simple Compass")]
        public bool UseSimpleCompass
        {
            get { return Properties.Settings.Default.useSimpleCompass; }
            set { Properties.Settings.Default.useSimpleCompass = value; }
        }

        [Category("Compass Settings")]
        [Description("Show edging Symbols on the compass?")]
        [DisplayName("Draw Edging Symbols")]
        public bool DrawCompassEdgingSymbols
        {
            get { return Properties.Settings.Default.drawEdgingSymbols; }
            set { Properties.Settings.Default.drawEdgingSymbols = value; }
        }
    }
}
