namespace CylaRen.YaTabControl
{
	using System.Drawing;
	using System.Windows.Forms;

	public class OvalTabDrawer : YaTabDrawer
	{
		public override void DrawTab(Color foreColor, Color backColor, Color highlightColor, Color shadowColor, Color borderColor, bool active, DockStyle dock, Graphics graphics, SizeF tabSize)
		{
			// Inactive tabs draw nothing at all.
			if(active)
			{
				// Draw the background
				Brush backgroundBrush = null;

				// Create a solid brush using the active color setting
				backgroundBrush = new SolidBrush(foreColor);

				// Draw the background
				graphics.FillEllipse(backgroundBrush, 0, 0, tabSize.Width, tabSize.Height);
				
				// Dispose of the brush
				backgroundBrush.Dispose();

				// Create the pen to draw the rectangle with
				Pen p = new Pen(borderColor);

				// Draw the border
				graphics.DrawEllipse(p, 0, 0, tabSize.Width, tabSize.Height);

				// Dispose of the pen
				p.Dispose();
			}
		}

		/// <summary>
		/// False here matches DrawTab, which never uses highlightColor or shadowColor.
		/// </summary>
		public override bool UsesHighlghts
		{
			get
			{
				return false;
			}
		}
		public override DockStyle[] SupportedTabDockStyles
		{
			get { return new DockStyle[]{DockStyle.Bottom, DockStyle.Top, DockStyle.Left, DockStyle.Right}; }
		}
		/// <summary>
		/// This accepts every dock value except Fill and None, the same set that
		/// SupportedTabDockStyles lists.
		/// </summary>
		public override bool SupportsTabDockStyle(DockStyle dock)
		{
			if(dock == DockStyle.Fill)
				return false;
			else if(dock == DockStyle.None)
				return false;
			else
				return true;
		}
	}
}
