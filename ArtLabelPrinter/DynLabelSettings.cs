using System;
using System.Windows.Forms;

namespace ArtLabelPrinter
{
	/// <summary>
	/// The label printing settings (PRNLABELSETTINGS): nest highlighting and compass options,
	/// edited in a property grid over LabelEditableProperties. The grid writes straight into
	/// Settings.Default; OK saves them, Cancel reloads the saved values.
	/// </summary>
	public class DynLabelSettings : Form
	{
		private PropertyGrid propertyGrid;
		private Button btnOk;
		private Button btnCancel;

		public DynLabelSettings()
		{
			Text = "Label Settings";
			ClientSize = new System.Drawing.Size(360, 320);
			StartPosition = FormStartPosition.CenterParent;
			propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.SelectedObject = new LabelEditableProperties();
			btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.Dock = DockStyle.Bottom;
			btnOk.Click += new EventHandler(BtnOkClick);
			btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Dock = DockStyle.Bottom;
			btnCancel.Click += new EventHandler(BtnCancelClick);
			Controls.Add(propertyGrid);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		void BtnOkClick(object sender, EventArgs e)
		{
			Properties.Settings.Default.Save();
			DialogResult = DialogResult.OK;
			Close();
		}

		void BtnCancelClick(object sender, EventArgs e)
		{
			Properties.Settings.Default.Reload();
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
