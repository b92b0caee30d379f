// Stand-in for FakeDPI, the host library's helper that 011's DynFileDialog calls to let a text box
// be typed on by touch. It is not in the tree: here a click on the box opens ArtTouch.DynKeyboard
// on its text and writes the result back, as 019's FormCylaRen.EnableTouchKeyboard does.
using System.Windows.Forms;

namespace ArtTouch
{
    public static class FakeDPI
    {
        public static void EnableTouchKeyboard(TextBox textBox)
        {
            textBox.MouseClick += (sender, e) =>
            {
                // A click with Ctrl held edits the box directly.
                if (Control.ModifierKeys == Keys.Control)
                    return;
                TextBox tb = (TextBox)sender;
                tb.Text = DynKeyboard.GetValue(tb.Text, false, tb.Multiline);
            };
        }
    }
}
