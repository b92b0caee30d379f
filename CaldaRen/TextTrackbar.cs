/*
 * A trackbar that shows, below its track, one label from Strings picked by where Value falls in
 * the range. The label is a child control, and UpdateText refreshes its text after construction,
 * each resize and each value change. The label stays hidden unless Strings holds at least two
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace CaldaRen
{
    public class TextTrackbar : TrackBar
    {
        public List<string> Strings;
        private Label labeltext = new Label();
        public TextTrackbar()
        {
            labeltext.Text = string.Empty;
            labeltext.Refresh();
            labeltext.Width = Width;
            labeltext.Left = 0;
            // The label sits on the bottom edge. OnResize later updates only its width.
            labeltext.Top = Height - labeltext.Height;
            labeltext.TextAlign = ContentAlignment.TopCenter;
            labeltext.Font = new Font(labeltext.Font, FontStyle.Bold);
            Controls.Add(labeltext);
            UpdateText();
        }

        protected override void OnResize(EventArgs e)
        {
            labeltext.Width = Width;
            UpdateText();
            base.OnResize(e);
        }

        protected override void OnValueChanged(EventArgs e)
        {
            UpdateText();
            base.OnValueChanged(e);
        }

        private void UpdateText()
        {
            // With a null list or fewer than two strings there is nothing to choose between, so
            // the label is hidden.
            if (Strings != null && Strings.Count >1)
            {
                double pct = (double)(Value - Minimum) / (Maximum - Minimum);
                // The strings split the range into equal parts. With 4 strings over 0–100, value
                // 60 gives floor(2.4) = 2, the third string.
                int idx = (int)Math.Floor(Strings.Count * pct);
                // The clamp is needed at the top of the range: with 4 strings over 0–100, value
                // 100 gives floor(4.0) = 4, past the end, so it becomes 3.
                idx = Math.Min(Strings.Count - 1, Math.Max(0, idx));
                string str = Strings[idx];

                labeltext.Text = str;
                labeltext.Width = Width;
                labeltext.Visible = true;
            }
            else
                labeltext.Visible = false;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }
    }
}
