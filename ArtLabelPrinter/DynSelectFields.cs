/*
 * Shows a checklist of dynamic label fields and returns the checked ones to the caller. On Load,
 * the list is filled in a fixed order of groups, and the print mode passed to the constructor
 * decides which optional groups appear. Empty strings act as visual separators. For bin labels,
 * the list ends with bracketed property names: a fixed operator/bin set plus each entity's own
 * properties, merged by name. OK copies the checked non-empty strings into SelectedItems, which
 * the caller reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SettingsData;
using ArtDataSet;
namespace ArtLabelPrinter
{
	/// <summary>
	/// Provides for the selection of the dynamic text fields that will be allowed in a label
	/// </summary>
	public class DynSelectFields : Form
	{
		/// <summary>
		/// Set by the constructor and read only by the Load handler to choose which field groups
		/// are listed.
		/// </summary>
		SettingsData.PrintMode PrintMode;
		ArtDataSet.ArtTSDataBase ArtTSDataBase;

		private System.ComponentModel.IContainer components;
		private Button btnCancel;
		private Button btnOk;
		private OpenFileDialog openFileDialog;
		private CheckedListBox clbSelectedItems;
		private Button btnOpen;
		private TableLayoutPanel tableLayoutPanel;

		/// <summary>
		/// Replaced by a new list only when OK is clicked, so after Cancel it still holds its
		/// starting (empty) list.
		/// </summary>
		public List<string> SelectedItems = new List<string>();

		public DynSelectFields(ArtDataSet.ArtTSDataBase DataSet, SettingsData.PrintMode PrintingMode)
		{
			PrintMode = PrintingMode;
			ArtTSDataBase = DataSet;
			InitializeComponent();
		}

		/// <summary>
		/// Items are appended in code order, so the on-screen order is exactly the order of these
		/// Add calls.
		/// </summary>
		void DynSelectFieldsLoad(object sender, EventArgs e)
		{
			if (PrintMode == SettingsData.PrintMode.PrintBinLabel)
			{
				clbSelectedItems.Items.Add("Miscellaneous");
				// Blank entries only separate groups visually; BtnOkClick discards them even if
				// checked.
				clbSelectedItems.Items.Add("");
				clbSelectedItems.Items.Add("Unique ID");
				clbSelectedItems.Items.Add("Jobsite");
				clbSelectedItems.Items.Add("Jobsite name");
				clbSelectedItems.Items.Add("Current Date");
				clbSelectedItems.Items.Add("");
			}
			else if (PrintMode == SettingsData.PrintMode.PrintBundleLabel ||
			         PrintMode == SettingsData.PrintMode.PrintBundleBarCode)
			{
				clbSelectedItems.Items.Add("Bundle Label");
				clbSelectedItems.Items.Add("Bundle Barcode");
				clbSelectedItems.Items.Add("Bundle piece Count");
				clbSelectedItems.Items.Add("Bundle piece Weight");
				clbSelectedItems.Items.Add("Bundle Werght");
				clbSelectedItems.Items.Add("");
			}
			
			clbSelectedItems.Items.Add("Workorder");
			if (PrintMode == SettingsData.PrintMode.PrintBinLabel ||
			    PrintMode == SettingsData.PrintMode.PrintBundleLabel ||
			    PrintMode == SettingsData.PrintMode.PrintBundleBarCode) {
				clbSelectedItems.Items.Add("Current Workorder");
			}
			clbSelectedItems.Items.Add("Ship date");
			clbSelectedItems.Items.Add("Current ship date");
			clbSelectedItems.Items.Add("Job nbr");
			clbSelectedItems.Items.Add("Current Job number");
			clbSelectedItems.Items.Add("Pieces per");
			// Piece Count is listed for message, bar code and bundle modes, but not for bin
			// labels.
			if (PrintMode == SettingsData.PrintMode.PrintMessage ||
			    PrintMode == SettingsData.PrintMode.PrintBarCode ||
			    PrintMode == SettingsData.PrintMode.PrintBundleLabel ||
			    PrintMode == SettingsData.PrintMode.PrintBundleBarCode)
				clbSelectedItems.Items.Add("Piece Count");
			clbSelectedItems.Items.Add("");

			if (PrintMode == SettingsData.PrintMode.PrintBinLabel || 
			    PrintMode == SettingsData.PrintMode.PrintBundleLabel || 
			    PrintMode == SettingsData.PrintMode.PrintBundleBarCode)
			{
				clbSelectedItems.Items.Add("Part");
				clbSelectedItems.Items.Add("Part design name");
				clbSelectedItems.Items.Add("");
			}
			
			clbSelectedItems.Items.Add("Raw Material");
			clbSelectedItems.Items.Add("Material label");
			clbSelectedItems.Items.Add("Elongated length");
			clbSelectedItems.Items.Add("Elongated per length");
			clbSelectedItems.Items.Add("Net length");
			clbSelectedItems.Items.Add("Net per length");
			clbSelectedItems.Items.Add("Length");
			clbSelectedItems.Items.Add("Material label");
			clbSelectedItems.Items.Add("");
			
			clbSelectedItems.Items.Add("Fabrication Instructions");
			clbSelectedItems.Items.Add("Notes");
			clbSelectedItems.Items.Add("Date");
			clbSelectedItems.Items.Add("Time");
			clbSelectedItems.Items.Add("");

			if (PrintMode == SettingsData.PrintMode.PrintBinLabel)
			{
				// Seeded with these names so that an entity property of the same name is not
				// listed a second time.
				List<CProp> cprops = new List<CProp>();
				cprops.Add(new CProp("Operator", ""));
				cprops.Add(new CProp("Operator Title", ""));
				cprops.Add(new CProp("Operator Badge", ""));
				cprops.Add(new CProp("Operator Group", ""));
				cprops.Add(new CProp("Bin Type", ""));
				cprops.Add(new CProp("PO nbr", ""));
				
				foreach (ArtDataSet.Entity entity in ArtTSDataBase.Entities)
				{
					foreach (CProp cp in entity.Properties.Values) {
						if (cp != null) {
							ArtDataSet.CProp cprop = null;
							if (cprops.Count > 0) {
								// Matching uses == on Name, so it is case-sensitive: "Operator"
								// from an entity is skipped, but "operator" would be added.
								cprop = cprops.Find(p => p.Name == cp.Name);
							}
							if (cprop == null) {
								cprops.Add(cp);
							}
						}
					}
				}
				
				foreach (CProp cp in cprops)
				{
					// Brackets set custom property names apart from the built-in field names
					// above.
					clbSelectedItems.Items.Add("[" + cp.Name + "]");
				}
			}
		}

		void BtnOkClick(object sender, EventArgs e)
		{
			SelectedItems = new List<string>();
			object obj = null;
			foreach (object ci in clbSelectedItems.CheckedItems) {
				obj = ci;
				if (obj == null)
					continue;
				// Drops the blank separator rows, so only real field names reach SelectedItems.
				if (obj is string && obj.ToString() != string.Empty)
					SelectedItems.Add((string)obj);
			}
			
			DialogResult = DialogResult.OK;
			Close();
		}

		void BtnCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		void BtnOpenClick(object sender, EventArgs e)
		{
			Stream aStream = null;
			OpenFileDialog ofd = new OpenFileDialog();
			// Whatever file is picked is read as XML into a DataSet below.
			ofd.Filter = "SQL Server|*.mdf";
			ofd.FilterIndex = 0;
			ofd.Multiselect = false;
			ofd.RestoreDirectory = true;

			if (ofd.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// The stream only confirms the file can be opened; reading goes through
					// XmlReader by file name, and the finally block disposes the stream.
					if ((aStream = ofd.OpenFile()) != null)
					{
						//Open Xml file
						foreach (string fname in ofd.FileNames)
						{
							DataSet aDataSet = new DataSet();
							XmlReaderSettings readerSettings = new XmlReaderSettings();
							// The reader refuses DTDs and, with no resolver, fetches no external
							// resources.
							readerSettings.DtdProcessing = DtdProcessing.Prohibit;
							readerSettings.XmlResolver = null;
							using (XmlReader reader = XmlReader.Create(fname, readerSettings))
							{
								aDataSet.ReadXml(reader);
							}

							// Expects tables named Global_Settings and Entity_Properties. Column 0
							// holds the name, and a row is listed only when column 2 converts to
							// 0. A non-numeric value throws, and the exception leaves this handler
							// after the finally block runs.
							DataTable aDataTable = aDataSet.Tables["Global_Settings"];
							foreach (DataRow dr in aDataTable.Rows)
							{
								if (Convert.ToInt16(dr[2]) == 0)
								{
									clbSelectedItems.Items.Add("[" + dr[0].ToString() + "]");
								}
							}
							aDataTable = aDataSet.Tables["Entity_Properties"];
							foreach (DataRow dr in aDataTable.Rows)
							{
								if (Convert.ToInt16(dr[2]) == 0)
								{
									clbSelectedItems.Items.Add("[" + dr[0].ToString() + "]");
								}
							}
						}
					}
				} finally {
					if (aStream != null) {
						aStream.Dispose();
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list spans all three columns of the stretching first row; the buttons sit in the
		/// second row, and Open starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			btnCancel = new Button();
			btnOk = new Button();
			openFileDialog = new OpenFileDialog();
			clbSelectedItems = new CheckedListBox();
			btnOpen = new Button();
			tableLayoutPanel = new TableLayoutPanel();
			tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Right;
			btnCancel.Location = new System.Drawing.Point(246, 355);
			btnCancel.Margin = new Padding(3, 6, 3, 6);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(94, 33);
			btnCancel.TabIndex = 1;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(BtnCancelClick);
			// 
			// btnOk
			// 
			btnOk.Anchor = AnchorStyles.Right;
			btnOk.Location = new System.Drawing.Point(146, 355);
			btnOk.Margin = new Padding(3, 6, 3, 6);
			btnOk.Name = "btnOk";
			btnOk.Size = new System.Drawing.Size(94, 33);
			btnOk.TabIndex = 2;
			btnOk.Text = "OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new EventHandler(BtnOkClick);
			// 
			// openFileDialog
			// 
			openFileDialog.FileName = "openFileDialog";
			// 
			// clbSelectedItems
			// 
			clbSelectedItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			clbSelectedItems.CheckOnClick = true;
			tableLayoutPanel.SetColumnSpan(clbSelectedItems, 3);
			clbSelectedItems.FormattingEnabled = true;
			clbSelectedItems.Location = new System.Drawing.Point(0, 0);
			clbSelectedItems.Margin = new Padding(0);
			clbSelectedItems.Name = "clbSelectedItems";
			clbSelectedItems.Size = new System.Drawing.Size(343, 349);
			clbSelectedItems.TabIndex = 3;
			// 
			// btnOpen
			// 
			btnOpen.Anchor = AnchorStyles.Right;
			btnOpen.Location = new System.Drawing.Point(46, 355);
			btnOpen.Margin = new Padding(3, 6, 3, 6);
			btnOpen.Name = "btnOpen";
			btnOpen.Size = new System.Drawing.Size(94, 33);
			btnOpen.TabIndex = 4;
			btnOpen.Text = "Open";
			btnOpen.UseVisualStyleBackColor = true;
			btnOpen.Visible = false;
			btnOpen.Click += new EventHandler(BtnOpenClick);
			// 
			// tableLayoutPanel
			// 
			tableLayoutPanel.ColumnCount = 3;
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			tableLayoutPanel.Controls.Add(clbSelectedItems, 0, 0);
			tableLayoutPanel.Controls.Add(btnCancel, 2, 1);
			tableLayoutPanel.Controls.Add(btnOk, 1, 1);
			tableLayoutPanel.Controls.Add(btnOpen, 0, 1);
			tableLayoutPanel.Dock = DockStyle.Fill;
			tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel.Name = "tableLayoutPanel";
			tableLayoutPanel.RowCount = 2;
			tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel.RowStyles.Add(new RowStyle());
			tableLayoutPanel.Size = new System.Drawing.Size(343, 394);
			tableLayoutPanel.TabIndex = 5;
			// 
			// DynSelectFields
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(343, 394);
			this.ControlBox = false;
			this.Controls.Add(tableLayoutPanel);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(352, 179);
			this.Name = "DynSelectFields";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select Dynamic Fields";
			this.Load += new EventHandler(DynSelectFieldsLoad);
			tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
