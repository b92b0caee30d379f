using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Combo box whose entries carry an image drawn left of their text (square, the item height)
    /// and a data string the caller keeps with them. Set DrawMode to an owner-draw mode to show
    /// the images.
    /// </summary>
    public class IconComboBox : ComboBox
    {
        private ToolTip toolTip;
        private string toolTipText = String.Empty;

        /// <summary>
        /// One entry: Text is shown (and found by FindString), Data is the caller's, ItemImage the
        /// picture.
        /// </summary>
        public class IconComboItem
        {
            public IconComboItem(string text, string data)
            {
                Text = text;
                Data = data;
            }

            public string Text { get; set; }

            public string Data { get; set; }

            public Image ItemImage { get; set; }

            public override string ToString()
            {
                return Text;
            }
        }

        public IconComboBox()
        {
            toolTip = new ToolTip();
        }

        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value ?? String.Empty;
                toolTip.SetToolTip(this, toolTipText);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no entry to draw.
            if (e.Index >= 0)
            {
                object entry = this.Items[e.Index];
                IconComboItem item = entry as IconComboItem;
                e.DrawBackground();
                int textLeft = e.Bounds.X + 2;
                if (item != null && item.ItemImage != null)
                {
                    int side = e.Bounds.Height - 2;
                    e.Graphics.DrawImage(item.ItemImage, new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, side, side));
                    textLeft = e.Bounds.X + side + 4;
                }
                using (SolidBrush brush = new SolidBrush(e.ForeColor))
                {
                    SizeF size = e.Graphics.MeasureString(this.GetItemText(entry), e.Font);
                    float top = e.Bounds.Y + (e.Bounds.Height - size.Height) / 2;
                    e.Graphics.DrawString(this.GetItemText(entry), e.Font, brush, textLeft, top);
                }
                e.DrawFocusRectangle();
            }
            base.OnDrawItem(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
