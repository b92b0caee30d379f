using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Combo box of the installed font family names, each entry drawn in its own typeface when
    /// owner drawn. Entries that are not installed families (the text tool adds its stroke font
    /// files) are drawn in the control's font.
    /// </summary>
    public class FontComboBox : ComboBox
    {
        private readonly HashSet<string> installedFamilies = new HashSet<string>();

        public FontComboBox()
        {
        }

        public void ReloadFonts()
        {
            // Clearing the items also drops the current selection.
            this.Items.Clear();
            installedFamilies.Clear();

            foreach (FontFamily fontFamily in FontFamily.Families)
            {
                installedFamilies.Add(fontFamily.Name);
                this.Items.Add(fontFamily.Name);
            }
        }

        /// <summary>
        /// The entry's own typeface at 14 pixels, in the first of Regular, Bold and Italic the
        /// family has; null when the entry is no installed family.
        /// </summary>
        private Font EntryFont(string text)
        {
            if (!installedFamilies.Contains(text))
            {
                return null;
            }
            FontFamily fontFamily = new FontFamily(text);
            if (fontFamily.IsStyleAvailable(FontStyle.Regular))
            {
                return new Font(fontFamily, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            }
            if (fontFamily.IsStyleAvailable(FontStyle.Bold))
            {
                return new Font(fontFamily, 14, FontStyle.Bold, GraphicsUnit.Pixel);
            }
            if (fontFamily.IsStyleAvailable(FontStyle.Italic))
            {
                return new Font(fontFamily, 14, FontStyle.Italic, GraphicsUnit.Pixel);
            }
            return null;
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Room for a 14-pixel typeface or the control's own font, whichever is taller.
            e.ItemHeight = Math.Max(20, this.Font.Height + 4);
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no entry to draw.
            if (e.Index >= 0)
            {
                string text = this.GetItemText(this.Items[e.Index]);
                Font font = null;
                // The edit area keeps the control's own font.
                if ((e.State & DrawItemState.ComboBoxEdit) == 0)
                {
                    font = EntryFont(text);
                }
                e.DrawBackground();
                e.DrawFocusRectangle();
                using (SolidBrush brush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(text, font ?? e.Font, brush, e.Bounds.X, e.Bounds.Y);
                }
                if (font != null)
                {
                    font.Dispose();
                }
            }
            base.OnDrawItem(e);
        }
    }
}
