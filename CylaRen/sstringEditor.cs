/*
 * Property-grid editor for pstring values: it edits their text through an on-screen keyboard and
 * draws a keyboard picture in the value cell. EditValue changes the given pstring's Value in place
 * and returns that same object. Because GetPaintValueSupported returns true, the grid calls
 * PaintValue to draw the thumbnail.
 */
using ArtTouch;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using CylaRen.Properties;

namespace CylaRen
{
    public class sstringEditor : UITypeEditor
    {
        private static Rectangle paintBounds = Rectangle.Empty;


        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService iwindowsFormsEditorService = null;
            pstring pstring = null;

            iwindowsFormsEditorService = (provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService);
            pstring = (value as pstring);
            // Editing runs only when a forms editor service is present and the value is a pstring;
            // a value of any other type comes back as null.
            if (iwindowsFormsEditorService != null && pstring != null)
            {

              // The keyboard starts from the current text, and whatever it returns replaces that
              // text.
              pstring.Value = DynKeyboard.GetValue(pstring.Value, false, true);
            }

            return pstring;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {

            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            string text = Convert.ToString(e.Value);
            Bitmap bitmap = Resources.Keyboard_pic;
            Rectangle bounds = e.Bounds;
            bitmap.MakeTransparent();
            float ratio = (float)bitmap.Height / (float)bitmap.Width;
            // Fills the cell with black, then draws the picture 3 pixels in from the corner,
            // sizing each side as the cell side less 4, times the height-to-width ratio: a 32x16
            // bitmap in a 20x20 cell gives a ratio of 0.5 and draws at 8x8.
            e.Graphics.FillRectangle(Brushes.Black, e.Bounds);
            e.Graphics.DrawImage(bitmap, e.Bounds.X + 3f, e.Bounds.Y + 3f, (e.Bounds.Width - 4) * ratio, (float)(e.Bounds.Height - 4) * ratio);
        }

    }
}
