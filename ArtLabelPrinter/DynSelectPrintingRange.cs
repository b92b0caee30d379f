/*
 * Lets the user pick a print range and exposes the choice in the public PrintRange field. Each
 * radio button's CheckedChanged event keeps that field in step. The two-argument constructor
 * preselects a button and, for any range other than Selection, disables the selection option. Load
 * then falls back to "All" if Selection is current but disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace ArtLabelPrinter
{
	public class DynSelectPrintingRange : Form
	{
		private System.ComponentModel.IContainer components;
		private Label lblPrintRange;
		private RadioButton oAllButton;
		private RadioButton oPageButton;
		private RadioButton oSelectionButton;
		private Button btnOk;
		private Button btnCancel;

		/// <summary>
		/// Starts as Selection, matching the radio button the designer checks.
		/// </summary>
		public PrintRange PrintRange = PrintRange.Selection;
		public DynSelectPrintingRange(string caption)
		{
			InitializeComponent();
			// A null or empty caption keeps the designer title.
			if (caption != null)
			{
				if (caption.Length > 0)
					Text = caption;
			}
		}
		public DynSelectPrintingRange(PrintRange PrintingRange, string caption) : this (caption)
		{
			PrintRange = PrintingRange;
			// Setting Checked raises CheckedChanged, so RangeRadioClick runs and writes the same
			// value back.
			switch (PrintRange)
			{
				case PrintRange.AllPages:
					oAllButton.Checked = true;
					break;
				case PrintRange.Selection:
					oSelectionButton.Checked = true;
					break;
				case PrintRange.CurrentPage:
					oPageButton.Checked = true;
					break;
			}
			if (PrintRange != PrintRange.Selection)
			{
				SelectionText = "< This function is not implemented >";
				AllowSelection = false;
			}
		}
		
		public bool AllowSelection
		{
			set {oSelectionButton.Enabled = value;}
			get { return oSelectionButton.Enabled;}
		}

		public string SelectionText
		{
			set { oSelectionButton.Text = value;}
			get { return oSelectionButton.Text;}
		}

		public string PrintingObject
		{
			set { oAllButton.Text = "All " + value + "s"; oPageButton.Text = "Current " + value;}
			// Substring(4) drops the "All " prefix. For example, setting "label" gives "All
			// labels", and the getter returns "labels".
			get { return oAllButton.Text.Substring(4);}
		}

		void BtnOkClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		void BtnCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Events: Select the range of printing to be handled by print routine
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void RangeRadioClick(object sender, EventArgs e)
		{
			RadioButton rb = sender as RadioButton;
			// CheckedChanged fires both on the button losing the check and on the one gaining it;
			// only the gaining button updates PrintRange.
			if (rb != null && rb.Checked)
			{
				if (rb == oAllButton) {
				  	PrintRange = PrintRange.AllPages;
				}
				else if (rb == oPageButton) {
				  	PrintRange = PrintRange.CurrentPage;
				}
				else if (rb == oSelectionButton) {
				    PrintRange = PrintRange.Selection;
				}
			}
		}

		void DynSelectPrintingRangeLoad(object sender, EventArgs e)
		{
			// For example, if the caller disables selection while the range is still Selection,
			// checking All here also sets PrintRange to AllPages through CheckedChanged.
			if (PrintRange == PrintRange.Selection && !AllowSelection)
			{
				oAllButton.Checked = true;
			}
		}

		void DynSelectPrintingRangeHelpRequested(object sender, HelpEventArgs e)
		{
			// F1 opens the help file's keyword index at "Printing Range"; setting Handled stops
			// the request from going further.
			Help.ShowHelp(this, "ArtLabelPrinter.chm", HelpNavigator.KeywordIndex, "Printing Range");
			e.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			lblPrintRange = new Label();
			oAllButton = new RadioButton();
			oPageButton = new RadioButton();
			oSelectionButton = new RadioButton();
			btnOk = new Button();
			btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblPrintRange
			// 
			lblPrintRange.AutoSize = true;
			lblPrintRange.Location = new Point(12, 9);
			lblPrintRange.Name = "lblPrintRange";
			lblPrintRange.Size = new Size(113, 13);
			lblPrintRange.TabIndex = 0;
			lblPrintRange.Text = "Select printing range:";
			// 
			// oAllButton
			// 
			oAllButton.AutoSize = true;
			oAllButton.Location = new Point(22, 25);
			oAllButton.Name = "oAllButton";
			oAllButton.Size = new Size(72, 17);
			oAllButton.TabIndex = 1;
			oAllButton.Text = "All pages";
			oAllButton.UseVisualStyleBackColor = true;
			oAllButton.CheckedChanged += new EventHandler(RangeRadioClick);
			// 
			// oPageButton
			// 
			oPageButton.AutoSize = true;
			oPageButton.Location = new Point(22, 48);
			oPageButton.Name = "oPageButton";
			oPageButton.Size = new Size(90, 17);
			oPageButton.TabIndex = 1;
			oPageButton.Text = "Current page";
			oPageButton.UseVisualStyleBackColor = true;
			oPageButton.CheckedChanged += new EventHandler(RangeRadioClick);
			// 
			// oSelectionButton
			// 
			oSelectionButton.AutoSize = true;
			oSelectionButton.Checked = true;
			oSelectionButton.Location = new Point(22, 71);
			oSelectionButton.Name = "oSelectionButton";
			oSelectionButton.Size = new Size(126, 17);
			oSelectionButton.TabIndex = 1;
			oSelectionButton.TabStop = true;
			oSelectionButton.Text = "Current Selection";
			oSelectionButton.UseVisualStyleBackColor = true;
			oSelectionButton.CheckedChanged += new EventHandler(RangeRadioClick);
			// 
			// btnOk
			// 
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Location = new Point(67, 100);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 2;
			btnOk.Text = "OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += new EventHandler(BtnOkClick);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(148, 100);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(BtnCancelClick);
			// 
			// DynSelectPrintingRange
			// 
			this.AcceptButton = btnOk;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.CancelButton = btnCancel;
			this.ClientSize = new Size(291, 133);
			this.ControlBox = false;
			this.Controls.Add(btnCancel);
			this.Controls.Add(btnOk);
			this.Controls.Add(oSelectionButton);
			this.Controls.Add(oPageButton);
			this.Controls.Add(oAllButton);
			this.Controls.Add(lblPrintRange);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DynSelectPrintingRange";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Printing Range";
			this.Load += new EventHandler(DynSelectPrintingRangeLoad);
			this.HelpRequested += new HelpEventHandler(DynSelectPrintingRangeHelpRequested);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
