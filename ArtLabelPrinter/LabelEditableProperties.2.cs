/*
 * Exposes the nest preview line styles and compass drawing options as editable properties, with
 * display names, categories and descriptions for a property-grid style editor. Every getter and
 * setter passes straight through to the shared Settings.Default object, so the class keeps no
 * state of its own and all instances see the same values. A setter changes only the in-memory
 * settings; nothing in this class saves them.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Makes HighlightedLineWidth the property a property grid selects first when an instance is
    /// shown.
    /// </summary>
    [DefaultProperty("HighlightedLineWidth")]
    public class LabelEditableProperties
    {
        #region Nest Highlighting Settings

        [DisplayName("Highlighted Line Width")]
        [Category("Nest Settings")]
        [Description("Nest Preview Highlighted Shape Line Width")]
        public Int32 HighlightedLineWidth
        {
            get { return ArtLabelPrinter.Properties.Settings.Default.nestHighlightWidth; }
            // No range check is made, so zero or negative widths pass unchanged into the setting.
            set { ArtLabelPrinter.Properties.Settings.Default.nestHighlightWidth = value; }
        }

        [Description("Nest Preview Highlighted Shape Line Color")]
        [DisplayName("Highlighted Line Color")]
        [Category("Nest Settings")]
        public Color HighlightedLineColor
        {
            get { return ArtLabelPrinter.Properties.Settings.Default.nestHighlightColor; }
            // Any Color, including Color.Empty, is stored exactly as given.
            set { ArtLabelPrinter.Properties.Settings.Default.nestHighlightColor = value; }
        }

        [Description("Nest Preview Normal Shape Line Width")]
        [DisplayName("Normal Line Width")]
        [Category("Nest Settings")]
        public Int32 NormalLineWidth
        {
            get { return ArtLabelPrinter.Properties.Settings.Default.nestNormalWidth; }
            set { ArtLabelPrinter.Properties.Settings.Default.nestNormalWidth = value; }
        }

        [DisplayName("Normal Line Color")]
        [Category("Nest Settings")]
        [Description("Nest Preview Normal Shape Line Color")]
        public Color NormalLineColor
        {
            get { return ArtLabelPrinter.Properties.Settings.Default.nestNormalColor; }
            set { ArtLabelPrinter.Properties.Settings.Default.nestNormalColor = value; }
        }
        #endregion

        #region Compass Settings

        [DisplayName("Use Simple Compass")]
        [Category("Compass Settings")]
        [Description("Whether or not to use the simple compass image instead of the standard")]
        public Boolean UseSimpleCompass
        {
            // True selects the simple compass image; false keeps the standard one.
            get { return ArtLabelPrinter.Properties.Settings.Default.useSimpleCompass; }
            set { ArtLabelPrinter.Properties.Settings.Default.useSimpleCompass = value; }
        }

        [Category("Compass Settings")]
        [DisplayName("Draw Edging Symbols")]
        [Description("Show edging Symbols on the compass?")]
        public Boolean DrawCompassEdgingSymbols
        {
            get { return ArtLabelPrinter.Properties.Settings.Default.drawEdgingSymbols; }
            set { ArtLabelPrinter.Properties.Settings.Default.drawEdgingSymbols = value; }
        }
        #endregion
    }
}
