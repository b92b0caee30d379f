using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Office2007Renderer
{
    /// <summary>
    /// Tool strip renderer in the blue Office 2007 look: rounded, anti-aliased button and menu
    /// highlights and ClearType text, drawn with UseAntiAlias, UseClipping and UseClearTypeGridFit.
    /// </summary>
    public class Office2007Renderer : ToolStripProfessionalRenderer
    {
        private static readonly Color HighlightLight = Color.FromArgb(255, 244, 204);
        private static readonly Color HighlightDark = Color.FromArgb(255, 214, 78);
        private static readonly Color HighlightBorder = Color.FromArgb(219, 206, 153);
        private static readonly Color BackLight = Color.FromArgb(227, 239, 255);
        private static readonly Color BackDark = Color.FromArgb(173, 209, 255);

        public Office2007Renderer()
        {
            RoundedEdges = true;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBackground(e);
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(e.AffectedBounds, BackLight, BackDark, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            if (e.Item.Selected || e.Item.Pressed || (button != null && button.Checked))
                DrawHighlight(e.Graphics, new Rectangle(Point.Empty, e.Item.Size), e.Item.Pressed);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Selected && e.Item.Enabled)
                DrawHighlight(e.Graphics, new Rectangle(2, 0, e.Item.Width - 3, e.Item.Height), e.Item.Pressed);
            else
                base.OnRenderMenuItemBackground(e);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            using (new UseClearTypeGridFit(e.Graphics))
                base.OnRenderItemText(e);
        }

        private static void DrawHighlight(Graphics g, Rectangle rect, bool pressed)
        {
            if (rect.Width < 2 || rect.Height < 2)
                return;
            rect.Width -= 1;
            rect.Height -= 1;
            using (GraphicsPath path = RoundedRectangle(rect, 2))
            using (new UseAntiAlias(g))
            {
                using (new UseClipping(g, path))
                using (LinearGradientBrush brush = new LinearGradientBrush(rect,
                    pressed ? HighlightDark : HighlightLight, pressed ? HighlightLight : HighlightDark, LinearGradientMode.Vertical))
                    g.FillPath(brush, path);
                using (Pen pen = new Pen(HighlightBorder))
                    g.DrawPath(pen, path);
            }
        }

        private static GraphicsPath RoundedRectangle(Rectangle rect, int radius)
        {
            int d = radius * 2;
            GraphicsPath path = new GraphicsPath();
            path.AddArc(rect.X, rect.Y, d, d, 180, 90);
            path.AddArc(rect.Right - d, rect.Y, d, d, 270, 90);
            path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
            path.AddArc(rect.X, rect.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
