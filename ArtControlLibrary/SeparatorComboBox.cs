using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Owner-drawn combo box that draws a line between groups of entries. AddSeparator(n) puts a
    /// line after the first n entries, that is under entry n - 1. With AutoAdjustItemHeight the
    /// entry above a line is made taller by the line and its margins.
    /// </summary>
    public class SeparatorComboBox : ComboBox
    {
        private readonly List<int> separators = new List<int>();
        private int separatorMargin = 1;
        private int separatorWidth = 1;
        private DashStyle separatorStyle = DashStyle.Solid;
        private Color separatorColor = Color.Black;
        private bool autoAdjustItemHeight = false;

        public SeparatorComboBox()
        {
            this.DrawMode = DrawMode.OwnerDrawVariable;
        }

        public int SeparatorMargin
        {
            get { return separatorMargin; }
            set { separatorMargin = value; }
        }

        public int SeparatorWidth
        {
            get { return separatorWidth; }
            set { separatorWidth = value; }
        }

        public DashStyle SeparatorStyle
        {
            get { return separatorStyle; }
            set { separatorStyle = value; }
        }

        public Color SeparatorColor
        {
            get { return separatorColor; }
            set { separatorColor = value; }
        }

        public bool AutoAdjustItemHeight
        {
            get { return autoAdjustItemHeight; }
            set { autoAdjustItemHeight = value; }
        }

        public void AddSeparator(int index)
        {
            if (!separators.Contains(index))
            {
                separators.Add(index);
            }
        }

        public void ClearSeperators()
        {
            separators.Clear();
        }

        /// <summary>
        /// True when a line is drawn under the entry at index.
        /// </summary>
        public bool HasSeparatorAfter(int index)
        {
            return separators.Contains(index + 1);
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            e.ItemHeight = this.ItemHeight;
            if (autoAdjustItemHeight && HasSeparatorAfter(e.Index))
            {
                e.ItemHeight += 2 * separatorMargin + separatorWidth;
            }
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no entry to draw.
            if (e.Index >= 0)
            {
                e.DrawBackground();
                using (SolidBrush brush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(this.GetItemText(this.Items[e.Index]), e.Font, brush, e.Bounds.X, e.Bounds.Y);
                }
                // The edit area shows the chosen entry alone, without its line.
                if ((e.State & DrawItemState.ComboBoxEdit) == 0 && HasSeparatorAfter(e.Index))
                {
                    int y = e.Bounds.Bottom - separatorMargin - (separatorWidth + 1) / 2;
                    using (Pen pen = new Pen(separatorColor, separatorWidth))
                    {
                        pen.DashStyle = separatorStyle;
                        e.Graphics.DrawLine(pen, e.Bounds.Left + separatorMargin, y, e.Bounds.Right - separatorMargin, y);
                    }
                }
                e.DrawFocusRectangle();
            }
            base.OnDrawItem(e);
        }
    }
}
