namespace CylaRen.YaTabControl.Design
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Drawing;

	public class YaTabPageDesigner : ScrollableControlDesigner
	{
		private YaTabPage ytp;

		#region YaTabPage Properties
		/// <summary>
		/// PreFilterProperties routes the page's Text property here, so property grid edits run
		/// this setter.
		/// </summary>
		public string Text
		{
			get { return ytp.Text; }
			set
			{
				ytp.Text = value;

				// Notify the designer that the text of the TabPage
				// has been changed.
				IComponentChangeService ccs = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if(ccs != null)
				{
					YaTabControl ytc = ytp.Parent as YaTabControl;
					if(ytc != null)
					{
						// The unchanged index is reassigned so the parent's setter runs again for
						// the new caption. This only happens when the change service exists and
						// the page is inside a YaTabControl.
						ytc.SelectedIndex = ytc.SelectedIndex;
					}
				}
			}
		}
		#endregion

		protected override void OnPaintAdornments(PaintEventArgs pea)
		{
			base.OnPaintAdornments (pea);

			// Ok, we are in design mode, so we need a border drawn around the whole page.
			using(Pen p = new Pen(SystemColors.ControlDark, 1))
			{
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				// DrawRectangle covers width + 1 pixels, so subtracting 1 keeps the right and
				// bottom edges visible.
				pea.Graphics.DrawRectangle(p, 0, 0, ytp.Width - 1, ytp.Height - 1);
			}
		}

		public override void Initialize(IComponent component)
		{
			ytp = component as YaTabPage;
			if(ytp == null)
			{
				DisplayError(new Exception("Your component must be a YaTabPage"));
			}
			base.Initialize (component);
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties (properties);

			// Route the Text property through this designer.
			properties["Text"] = TypeDescriptor.CreateProperty(typeof(YaTabPageDesigner),
				(PropertyDescriptor)properties["Text"]);
		}
	}
}
