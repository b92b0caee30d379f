using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArtMessageBox;

namespace ArtControlLibrary
{
    /// <summary>
    /// Combo box that lists the installed font families and draws each one in its own face.
    /// </summary>
    public class ToolStripFontComboBox : ToolStripComboBox
    {
        /// <summary>
        /// Handles drawing the fonts.  When actually drawing the items, use the specific font,
        /// otherwise use the standard font for the combo box.
        /// </summary>
        private void myFontCombo_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // An index of -1 means there is no item to draw, for example an empty edit area.
            if (e.Index >= 0)
            {
                // The drop-down portion of the combo box shows the actual font so
                // that you can choose a font visually.

                // Get the font family from the items list.
                string fontStr = this.Items[e.Index].ToString();
                // Fallback font for families that offer none of the styles checked below.
                Font displayFont = new Font(e.Font.Name, 14, FontStyle.Bold);

                // Draw with the specific family and a fixed size, normal style.
                if ((e.State & DrawItemState.ComboBoxEdit) != 0)
                {
                    // The edit portion keeps the control's font. Only drop-down rows use the
                    // family's own face.
                    displayFont = e.Font;
                }
                else
                {
                    try
                    {
                        System.Drawing.FontFamily item = new FontFamily(fontStr);
                        // Some families lack a Regular style, and creating a Font in a missing
                        // style throws, so the styles are tried in order.
                        if (item.IsStyleAvailable(System.Drawing.FontStyle.Regular))
                        {
                            displayFont = new Font(item.Name, 14, FontStyle.Regular, GraphicsUnit.Pixel);
                        }
                        else if (item.IsStyleAvailable(System.Drawing.FontStyle.Bold))
                        {
                            displayFont = new Font(item.Name, 14, FontStyle.Bold, GraphicsUnit.Pixel);
                        }
                        else if (item.IsStyleAvailable(System.Drawing.FontStyle.Italic))
                        {
                            displayFont = new Font(item.Name, 14, FontStyle.Italic, GraphicsUnit.Pixel);
                        }
                    }
                    catch (Exception exp)
                    {
                        // An invalid family name shows a message box from inside the paint
                        // handler, and the item is drawn in the fallback font.
                        MessageBoxEx.Show(exp.Message);
                    }
                }

                // Drawing errors are swallowed so one bad font does not break painting of the
                // list.
                try
                {
                    e.DrawBackground();
                    e.DrawFocusRectangle();
                    e.Graphics.DrawString(fontStr, displayFont, new SolidBrush(e.ForeColor), e.Bounds.X, e.Bounds.Y);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Retrieve the installed fonts and
        /// add them to the combo box.
        /// </summary>
        public void ReloadFonts()
        {
            //Retrieve the installed fonts and
            //add them to the combo box.
            Items.Clear();
            // Lists every family installed on the system, using its name as the item text.
            foreach (FontFamily oneFontFamily in FontFamily.Families)
                Items.Add(oneFontFamily.Name);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code

        #region Fields
        IContainer components;

        #endregion 
    }
}
