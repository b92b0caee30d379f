using System;
using System.Windows.Forms;

namespace ArtLabelPrinter
{
	/// <summary>
	/// The nest report settings of the label designer: line width, line colour and part file
	/// names of the nest image, edited in a property grid over editableProperties, which writes
	/// the Globals at once. OK saves them with the program's properties.
	/// </summary>
	public class DynNestReportSettings : Form
	{
		private PropertyGrid propertyGrid;
		private Button btnOk;

		public DynNestReportSettings()
		{
			Text = "Nest Report Settings";
			ClientSize = new System.Drawing.Size(360, 260);
			StartPosition = FormStartPosition.CenterParent;
			propertyGrid = new PropertyGrid();
			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.SelectedObject = new editableProperties();
			btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.Dock = DockStyle.Bottom;
			btnOk.Click += new EventHandler(BtnOkClick);
			Controls.Add(propertyGrid);
			Controls.Add(btnOk);
			AcceptButton = btnOk;
		}

		void BtnOkClick(object sender, EventArgs e)
		{
			SettingsData.Globals.SaveToolShopProperties();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
