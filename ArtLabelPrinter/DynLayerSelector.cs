using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace ArtLabelPrinter
{
	/// <summary>
	/// Chooses the label layers (PRNLAYERSELECTOR): the part label documents print a label for
	/// each part on these layers. Lists the layers of the label printer's job, checks those in
	/// Settings.LabelLayers and on OK stores the checked ones.
	/// </summary>
	public class DynLayerSelector : Form
	{
		private CheckedListBox clbLayers;
		private Button btnOk;
		private Button btnCancel;

		public DynLayerSelector(FormArtLabelPrinter labelPrinter)
		{
			Text = "Label Layers";
			ClientSize = new System.Drawing.Size(280, 320);
			StartPosition = FormStartPosition.CenterParent;
			clbLayers = new CheckedListBox();
			clbLayers.Dock = DockStyle.Fill;
			clbLayers.CheckOnClick = true;
			btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.Dock = DockStyle.Bottom;
			btnOk.Click += new EventHandler(BtnOkClick);
			btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.Dock = DockStyle.Bottom;
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.Add(clbLayers);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			AcceptButton = btnOk;
			CancelButton = btnCancel;

			StringCollection chosen = Properties.Settings.Default.LabelLayers;
			foreach (string layer in labelPrinter.dataBase.LayerSet.Keys)
				clbLayers.Items.Add(layer, chosen != null && chosen.Contains(layer));
			// A chosen layer the job does not have stays chosen.
			if (chosen != null)
				foreach (string layer in chosen)
					if (!clbLayers.Items.Contains(layer))
						clbLayers.Items.Add(layer, true);
		}

		void BtnOkClick(object sender, EventArgs e)
		{
			StringCollection layers = new StringCollection();
			foreach (object item in clbLayers.CheckedItems)
				layers.Add((string)item);
			Properties.Settings.Default.LabelLayers = layers;
			Properties.Settings.Default.Save();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
