/*
 * Shows a bold, centered label inside a track bar, choosing its text from a list of strings by
 * where the current value falls within the range. The label refreshes on resize or value change
 * and stays hidden unless the list holds at least two strings.
 */
#region

using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System;

#endregion

namespace CaldaRen {
    #region Class: TextTrackbar

    public class TextTrackbar : TrackBar {
        /// <summary>
        /// Read only when the label updates, so a newly assigned list shows at the next resize or
        /// value change.
        /// </summary>
        public List<string> Strings;
        private Label label = new Label();

        public TextTrackbar() {
            label.Text = "";
            label.Refresh();
            label.Width = Width;
            label.Left = 0;
            // Top is set once here from the initial heights; later resizing changes only the
            // width.
            label.Top = Height - label.Height;
            label.TextAlign = ContentAlignment.TopCenter;
            label.Font = new Font(label.Font, FontStyle.Bold);
            Controls.Add(label);
            // Strings is still null at this point, so this call hides the label.
            UpdateLabel();
        }

        protected override void OnResize(EventArgs e) {
            label.Width = Width;
            UpdateLabel();
            base.OnResize(e);
        }

        protected override void OnValueChanged(EventArgs e) {
            UpdateLabel();
            base.OnValueChanged(e);
        }

        private void UpdateLabel() {
            if (Strings != null && Strings.Count > 1) {
                // Example: 3 strings, range 0..100, value 50 gives p 0.5, Math.Floor(1.5) is 1, so
                // index 1; value 100 gives 3, lowered to 2 below.
                double p = (double) (Value - Minimum)/(Maximum - Minimum);
                var index = (int) Math.Floor(Strings.Count*p);
                // Clamping keeps the index inside the list, because a value at Maximum maps one
                // past the last string.
                index = Math.Min(Strings.Count - 1, Math.Max(0, index));

                var text = Strings[index];
                label.Text = text;
                label.Width = Width;
                label.Visible = true;
            }
            else {
                label.Visible = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            base.OnPaintBackground(e);
        }
    }

    #endregion
}
