/*
 * A fixed dialog that lets the user pick one barcode symbology, either from radio buttons or by
 * clicking one of six preview panels that draw the entered text. The constructor checks the button
 * for the given symbology, sets each panel's symbology from the checked buttons, then pushes the
 * text to all panels. Result is the shared state: the constructor argument seeds it,
 * Radio_CheckedChanged overwrites it whenever a wired button gains the check, and btnOK_Click
 * reads it from the buttons once more. Panel clicks only check a button, so they reach Result
 * through that same handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaldaRen.Barcode;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Four panels switch between two symbologies depending on which of their two buttons is
    /// checked, and two panels show one fixed symbology. That pairing must match across setCheck,
    /// getCheck, updateBarcodeType and Barcode_Click.
    /// </summary>
    public class DynBarcodeSelector : Form
    {
        #region Designer code

        private System.ComponentModel.IContainer components = null;
        private ArtControlLibrary.BarcodePanel barcodePanel1;
        private RadioButton radio1;
        private RadioButton radio2;
        private ArtControlLibrary.BarcodePanel barcodePanel2;
        private RadioButton radio3;
        private ArtControlLibrary.BarcodePanel barcodePanel3;
        private RadioButton radio4;
        private ArtControlLibrary.BarcodePanel barcodePanel4;
        private RadioButton radio5;
        private ArtControlLibrary.BarcodePanel barcodePanel5;
        private RadioButton radio6;
        /// <summary>
        /// Not wired to Radio_CheckedChanged, so checking it leaves Result unchanged until OK,
        /// where getCheck turns it into None.
        /// </summary>
        private RadioButton rdoPZN;
        private RadioButton rdoUpcExtension16;
        private RadioButton rdoUpcExtension8;
        private ArtControlLibrary.BarcodePanel bpExt16;
        private RadioButton rdoEanExtension;
        private RadioButton rdoUpcExtension2;
        private TextBox txtText;
        private System.Windows.Forms.Button btnCode;
        private System.Windows.Forms.Button btnOK;
        private Button btnCancel;
        private Label label2;
        private Label label4;
        private Label label5;
        private Label label7;
        private Label label9;
        private Label label10;

        #endregion

        /// <summary>
        /// setCheck must run before updateBarcodeType, because the preview symbologies are read
        /// from the buttons' Checked states.
        /// </summary>
        public DynBarcodeSelector(BarcodeSymbology Symbology, string ExampleText = null)
        {
            // Must run first because it creates the controls. It checks radio1 before attaching
            // Radio_CheckedChanged, so no handler runs and Result is untouched during it.
            InitializeComponent();

            // A null example falls back to a fixed sample, which replaces the designer's text.
            if (ExampleText == null)
                ExampleText = "012341234";

            // Set before setCheck so that an unlisted symbology is kept. Passing EAN8 raises no
            // event, because radio1 is already checked. Passing UPCA checks radio3 and unchecks
            // radio1, and the handler then sets Result to UPCA again.
            Result = Symbology;
            setCheck(Symbology);
            txtText.Text = ExampleText;

            // Replaces the designer's Codabar symbology and placeholder text on all six panels.
            updateBarcodeType();
            updatePreviewCodes();
        }

        #region Properties

        public CaldaRen.Barcode.BarcodeSymbology Result { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Must stay the exact inverse of getCheck, and Barcode_Click must use the same button per
        /// symbology. Checking a button here raises CheckedChanged, which overwrites Result with
        /// getCheck. An unlisted symbology leaves the designer default radio1 checked, while Result
        /// keeps the passed value.
        /// </summary>
        private void setCheck(BarcodeSymbology Code)
        {
            if (Code == BarcodeSymbology.Code39)
                rdoUpcExtension16.Checked = true;
            else if (Code == BarcodeSymbology.Code39X)
                radio5.Checked = true;
            else if (Code == BarcodeSymbology.UPCExtension5)
                rdoUpcExtension2.Checked = true;
            else if (Code == BarcodeSymbology.UPCExtension2)
                rdoUpcExtension8.Checked = true;
            else if (Code == BarcodeSymbology.Code93)
                rdoEanExtension.Checked = true;
            else if (Code == BarcodeSymbology.Code93X)
                radio6.Checked = true;
            else if (Code == BarcodeSymbology.EAN13)
                radio2.Checked = true;
            else if (Code == BarcodeSymbology.EAN8)
                radio1.Checked = true;
            else if (Code == BarcodeSymbology.UPCA)
                radio3.Checked = true;
            else if (Code == BarcodeSymbology.UPCE)
                radio4.Checked = true;
        }

        /// <summary>
        /// Returns None when none of the listed buttons is checked, for example when rdoPZN is.
        /// </summary>
        private BarcodeSymbology getCheck()
        {
            BarcodeSymbology erg = BarcodeSymbology.None;
            if (rdoUpcExtension16.Checked) erg = BarcodeSymbology.Code39;
            else if (radio5.Checked) erg = BarcodeSymbology.Code39X;
            else if (rdoUpcExtension2.Checked) erg = BarcodeSymbology.UPCExtension5;
            else if (rdoUpcExtension8.Checked) erg = BarcodeSymbology.UPCExtension2;
            else if (rdoEanExtension.Checked) erg = BarcodeSymbology.Code93;
            else if (radio6.Checked) erg = BarcodeSymbology.Code93X;
            else if (radio2.Checked) erg = BarcodeSymbology.EAN13;
            else if (radio1.Checked) erg = BarcodeSymbology.EAN8;
            else if (radio3.Checked) erg = BarcodeSymbology.UPCA;
            else if (radio4.Checked) erg = BarcodeSymbology.UPCE;
            return erg;
        }

        /// <summary>
        /// After construction, this is the only path that pushes edited text to the previews.
        /// </summary>
        private void btnCode_Click(object sender, EventArgs e)
        {
            updatePreviewCodes();
        }


        /// <summary>
        /// Each paired panel shows its first variant only while that variant's button is checked.
        /// Otherwise it shows the second variant, whichever button is checked.
        /// </summary>
        private void updateBarcodeType()
        {
            // Example: with radio5 checked this gives Code39X, and with rdoUpcExtension16 checked
            // it gives Code39.
            barcodePanel4.Symbology = rdoUpcExtension16.Checked ? BarcodeSymbology.Code39 : BarcodeSymbology.Code39X;
            barcodePanel1.Symbology = radio2.Checked ? BarcodeSymbology.EAN13 : BarcodeSymbology.EAN8;
            barcodePanel5.Symbology = rdoEanExtension.Checked ? BarcodeSymbology.Code93 : BarcodeSymbology.Code93X;
            bpExt16.Symbology = rdoUpcExtension2.Checked ? BarcodeSymbology.UPCExtension5 : BarcodeSymbology.UPCExtension2;
            barcodePanel2.Symbology = BarcodeSymbology.UPCA;
            barcodePanel3.Symbology = BarcodeSymbology.UPCE;
        }
      

        /// <summary>
        /// Previews take the text only here, from the constructor and btnCode. Typing alone does
        /// not redraw them.
        /// </summary>
        private void updatePreviewCodes()
        {
            barcodePanel4.Text = txtText.Text;
            bpExt16.Text = txtText.Text;
            barcodePanel5.Text = txtText.Text;
            barcodePanel1.Text = txtText.Text;
            barcodePanel2.Text = txtText.Text;
            barcodePanel3.Text = txtText.Text;
        }

        /// <summary>
        /// CheckedChanged fires for the button losing the check and for the one gaining it. The
        /// Checked test handles each change once.
        /// </summary>
        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            // A sender that is not a RadioButton gives null and is ignored.
            RadioButton Radio = sender as RadioButton;
            if (Radio != null)
                if (Radio.Checked)
                {
                    // Both calls read the same Checked states, so the preview symbology and Result
                    // agree after each change.
                    updateBarcodeType();
                    Result = getCheck();
                }
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            // Reads the buttons again rather than relying on Result.
            Result = getCheck();
            // Enter also ends up here, because the form's AcceptButton is btnOK.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives btnCancel DialogResult.Cancel and makes it the CancelButton,
            // so Escape ends up here too.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Each panel always selects one fixed button, which for paired panels is the second
        /// variant. Setting Checked updates Result through Radio_CheckedChanged. Clicks on a
        /// panel's inner label are not forwarded here.
        /// </summary>
        private void Barcode_Click(object sender, EventArgs e)
        {
            if (sender == this.barcodePanel5)
            {
                radio6.Checked = true;
                return;
            }
            if (sender == bpExt16)
            {
                rdoUpcExtension8.Checked = true;
                return;
            }
            if (sender == this.barcodePanel4)
            {
                radio5.Checked = true;
                return;
            }
            if (sender == this.barcodePanel3)
            {
                radio4.Checked = true;
                return;
            }
            if (sender == this.barcodePanel1)
            {
                // Example: checking radio1 unchecks radio2, so updateBarcodeType switches
                // barcodePanel1 to EAN8 and Result becomes EAN8.
                radio1.Checked = true;
                return;
            }
            if (sender == this.barcodePanel2)
            {
                radio3.Checked = true;
            }
        }

        /// <summary>
        /// Letters are uppercased and everything else except digits, letters and control keys (such
        /// as Backspace) is dropped.
        /// </summary>
        private void txtText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsLetter(e.KeyChar) && char.IsLower(e.KeyChar))
            {
                // The char is inserted by hand because KeyChar cannot be changed. Example: "AB"
                // plus selected "C" with 'x' typed gives "ABX", caret at 3.
                string s = txtText.Text;
                int selStart = txtText.SelectionStart;
                if (txtText.SelectionLength > 0)
                    s = s.Remove(selStart, txtText.SelectionLength);
                // SelectionStart still equals selStart, since Text has not been assigned yet.
                txtText.Text = s.Insert(txtText.SelectionStart, char.ToUpper(e.KeyChar).ToString());
                // Assigning Text moves the caret to the start, so it is put back just after the
                // inserted character.
                txtText.SelectionStart = selStart + 1;
                e.Handled = true;
            }
            // Letters reaching this test were already handled by the branch above, while digits
            // and control keys pass. char.IsNumber also admits other Unicode numerals such as '½'.
            // Pasted text raises no KeyPress and skips this filter.
            if (!char.IsNumber(e.KeyChar) && !char.IsLetter(e.KeyChar) && !char.IsControl(e.KeyChar))
                e.Handled = true;

        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code


        /// <summary>
        /// Builds the layout. Panels start as Codabar with placeholder text and radio1 starts
        /// checked. Each handler is attached after its control's Checked value is set. Enter and
        /// Escape map to btnOK and btnCancel through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.barcodePanel1 = new ArtControlLibrary.BarcodePanel();
            this.label2 = new System.Windows.Forms.Label();
            this.radio1 = new System.Windows.Forms.RadioButton();
            this.radio2 = new System.Windows.Forms.RadioButton();
            this.barcodePanel2 = new ArtControlLibrary.BarcodePanel();
            this.label4 = new System.Windows.Forms.Label();
            this.radio3 = new System.Windows.Forms.RadioButton();
            this.barcodePanel3 = new ArtControlLibrary.BarcodePanel();
            this.label5 = new System.Windows.Forms.Label();
            this.radio4 = new System.Windows.Forms.RadioButton();
            this.barcodePanel4 = new ArtControlLibrary.BarcodePanel();
            this.label7 = new System.Windows.Forms.Label();
            this.radio5 = new System.Windows.Forms.RadioButton();
            this.barcodePanel5 = new ArtControlLibrary.BarcodePanel();
            this.label9 = new System.Windows.Forms.Label();
            this.radio6 = new System.Windows.Forms.RadioButton();
            this.rdoPZN = new System.Windows.Forms.RadioButton();
            this.rdoUpcExtension16 = new System.Windows.Forms.RadioButton();
            this.bpExt16 = new ArtControlLibrary.BarcodePanel();
            this.label10 = new System.Windows.Forms.Label();
            this.rdoEanExtension = new System.Windows.Forms.RadioButton();
            this.rdoUpcExtension8 = new System.Windows.Forms.RadioButton();
            this.rdoUpcExtension2 = new System.Windows.Forms.RadioButton();
            this.txtText = new System.Windows.Forms.TextBox();
            this.btnCode = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.barcodePanel1.SuspendLayout();
            this.barcodePanel2.SuspendLayout();
            this.barcodePanel3.SuspendLayout();
            this.barcodePanel4.SuspendLayout();
            this.barcodePanel5.SuspendLayout();
            this.bpExt16.SuspendLayout();
            this.SuspendLayout();
            // 
            // barcodePanel1
            // 
            this.barcodePanel1.AutoScroll = true;
            this.barcodePanel1.BackColor = System.Drawing.Color.White;
            this.barcodePanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.barcodePanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.barcodePanel1.Controls.Add(this.label2);
            this.barcodePanel1.Location = new System.Drawing.Point(12, 12);
            this.barcodePanel1.Name = "barcodePanel1";
            this.barcodePanel1.Size = new System.Drawing.Size(195, 116);
            this.barcodePanel1.Symbology = CaldaRen.Barcode.BarcodeSymbology.Codabar;
            this.barcodePanel1.TabIndex = 0;
            this.barcodePanel1.Text = "barcodePanel";
            this.barcodePanel1.Click += new System.EventHandler(this.Barcode_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 9);
            this.label2.TabIndex = 4;
            this.label2.Text = "Dynamic";
            // 
            // radio1
            // 
            this.radio1.AutoSize = true;
            this.radio1.Checked = true;
            this.radio1.Location = new System.Drawing.Point(12, 134);
            this.radio1.Name = "radio1";
            this.radio1.Size = new System.Drawing.Size(65, 17);
            this.radio1.TabIndex = 1;
            this.radio1.TabStop = true;
            this.radio1.Text = "EAN-8";
            this.radio1.UseVisualStyleBackColor = true;
            this.radio1.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // radio2
            // 
            this.radio2.AutoSize = true;
            this.radio2.Location = new System.Drawing.Point(83, 134);
            this.radio2.Name = "radio2";
            this.radio2.Size = new System.Drawing.Size(96, 17);
            this.radio2.TabIndex = 1;
            this.radio2.Text = "EAN-13 / UPC";
            this.radio2.UseVisualStyleBackColor = true;
            this.radio2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // barcodePanel2
            // 
            this.barcodePanel2.AutoScroll = true;
            this.barcodePanel2.BackColor = System.Drawing.Color.White;
            this.barcodePanel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.barcodePanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.barcodePanel2.Controls.Add(this.label4);
            this.barcodePanel2.Location = new System.Drawing.Point(213, 12);
            this.barcodePanel2.Name = "barcodePanel2";
            this.barcodePanel2.Size = new System.Drawing.Size(195, 116);
            this.barcodePanel2.Symbology = CaldaRen.Barcode.BarcodeSymbology.Codabar;
            this.barcodePanel2.TabIndex = 0;
            this.barcodePanel2.Text = "barcodePanel";
            this.barcodePanel2.Click += new System.EventHandler(this.Barcode_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label4.Location = new System.Drawing.Point(0, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(31, 9);
            this.label4.TabIndex = 4;
            this.label4.Text = "Dynamic";
            // 
            // radio3
            // 
            this.radio3.AutoSize = true;
            this.radio3.Location = new System.Drawing.Point(213, 134);
            this.radio3.Name = "radio3";
            this.radio3.Size = new System.Drawing.Size(139, 17);
            this.radio3.TabIndex = 1;
            this.radio3.Text = "UPC-A / UPC-A mit EAN";
            this.radio3.UseVisualStyleBackColor = true;
            this.radio3.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // barcodePanel3
            // 
            this.barcodePanel3.AutoScroll = true;
            this.barcodePanel3.BackColor = System.Drawing.Color.White;
            this.barcodePanel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.barcodePanel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.barcodePanel3.Controls.Add(this.label5);
            this.barcodePanel3.Location = new System.Drawing.Point(414, 12);
            this.barcodePanel3.Name = "barcodePanel3";
            this.barcodePanel3.Size = new System.Drawing.Size(195, 116);
            this.barcodePanel3.Symbology = CaldaRen.Barcode.BarcodeSymbology.Codabar;
            this.barcodePanel3.TabIndex = 0;
            this.barcodePanel3.Text = "barcodePanel";
            this.barcodePanel3.Click += new System.EventHandler(this.Barcode_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label5.Location = new System.Drawing.Point(0, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 9);
            this.label5.TabIndex = 4;
            this.label5.Text = "Dynamic";
            // 
            // radio4
            // 
            this.radio4.AutoSize = true;
            this.radio4.Location = new System.Drawing.Point(414, 134);
            this.radio4.Name = "radio4";
            this.radio4.Size = new System.Drawing.Size(145, 17);
            this.radio4.TabIndex = 1;
            this.radio4.Text = "UPC-E / UPC-E mit EAN";
            this.radio4.UseVisualStyleBackColor = true;
            this.radio4.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // barcodePanel4
            // 
            this.barcodePanel4.AutoScroll = true;
            this.barcodePanel4.BackColor = System.Drawing.Color.White;
            this.barcodePanel4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.barcodePanel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.barcodePanel4.Controls.Add(this.label7);
            this.barcodePanel4.Location = new System.Drawing.Point(12, 157);
            this.barcodePanel4.Name = "barcodePanel4";
            this.barcodePanel4.Size = new System.Drawing.Size(195, 116);
            this.barcodePanel4.Symbology = CaldaRen.Barcode.BarcodeSymbology.Codabar;
            this.barcodePanel4.TabIndex = 0;
            this.barcodePanel4.Text = "barcodePanel";
            this.barcodePanel4.Click += new System.EventHandler(this.Barcode_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(16, 9);
            this.label7.TabIndex = 4;
            this.label7.Text = "Leer";
            // 
            // radio5
            // 
            this.radio5.AutoSize = true;
            this.radio5.Location = new System.Drawing.Point(12, 279);
            this.radio5.Name = "radio5";
            this.radio5.Size = new System.Drawing.Size(65, 17);
            this.radio5.TabIndex = 1;
            this.radio5.Text = "PZN 8";
            this.radio5.UseVisualStyleBackColor = true;
            this.radio5.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // barcodePanel5
            // 
            this.barcodePanel5.AutoScroll = true;
            this.barcodePanel5.BackColor = System.Drawing.Color.White;
            this.barcodePanel5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.barcodePanel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.barcodePanel5.Controls.Add(this.label9);
            this.barcodePanel5.Location = new System.Drawing.Point(213, 157);
            this.barcodePanel5.Name = "barcodePanel5";
            this.barcodePanel5.Size = new System.Drawing.Size(195, 116);
            this.barcodePanel5.Symbology = CaldaRen.Barcode.BarcodeSymbology.Codabar;
            this.barcodePanel5.TabIndex = 0;
            this.barcodePanel5.Text = "barcodePanel";
            this.barcodePanel5.Click += new System.EventHandler(this.Barcode_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label9.Location = new System.Drawing.Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(16, 9);
            this.label9.TabIndex = 4;
            this.label9.Text = "Leer";
            // 
            // radio6
            // 
            this.radio6.AutoSize = true;
            this.radio6.Location = new System.Drawing.Point(213, 279);
            this.radio6.Name = "radio6";
            this.radio6.Size = new System.Drawing.Size(84, 17);
            this.radio6.TabIndex = 1;
            this.radio6.Text = "PZN 13 / 9";
            this.radio6.UseVisualStyleBackColor = true;
            this.radio6.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rdoPZN
            // 
            this.rdoPZN.AutoSize = true;
            this.rdoPZN.Location = new System.Drawing.Point(83, 279);
            this.rdoPZN.Name = "rdoPZN";
            this.rdoPZN.Size = new System.Drawing.Size(96, 17);
            this.rdoPZN.TabIndex = 1;
            this.rdoPZN.TabStop = true;
            this.rdoPZN.Text = "EAN-13 / UPC";
            this.rdoPZN.UseVisualStyleBackColor = true;
            // 
            // rdoUpcExtension16
            // 
            this.rdoUpcExtension16.AutoSize = true;
            this.rdoUpcExtension16.Location = new System.Drawing.Point(83, 279);
            this.rdoUpcExtension16.Name = "rdoUpcExtension16";
            this.rdoUpcExtension16.Size = new System.Drawing.Size(96, 17);
            this.rdoUpcExtension16.TabIndex = 1;
            this.rdoUpcExtension16.Text = "EAN-13 / UPC";
            this.rdoUpcExtension16.UseVisualStyleBackColor = true;
            this.rdoUpcExtension16.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // bpExt16
            // 
            this.bpExt16.AutoScroll = true;
            this.bpExt16.BackColor = System.Drawing.Color.White;
            this.bpExt16.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.bpExt16.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.bpExt16.Controls.Add(this.label10);
            this.bpExt16.Location = new System.Drawing.Point(414, 157);
            this.bpExt16.Name = "bpExt16";
            this.bpExt16.Size = new System.Drawing.Size(195, 116);
            this.bpExt16.Symbology = CaldaRen.Barcode.BarcodeSymbology.Codabar;
            this.bpExt16.TabIndex = 0;
            this.bpExt16.Text = "barcodePanel";
            this.bpExt16.Click += new System.EventHandler(this.Barcode_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.SystemColors.Highlight;
            this.label10.Location = new System.Drawing.Point(0, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(16, 9);
            this.label10.TabIndex = 4;
            this.label10.Text = "Leer";
            // 
            // rdoEanExtension
            // 
            this.rdoEanExtension.AutoSize = true;
            this.rdoEanExtension.Location = new System.Drawing.Point(303, 279);
            this.rdoEanExtension.Name = "rdoEanExtension";
            this.rdoEanExtension.Size = new System.Drawing.Size(96, 17);
            this.rdoEanExtension.TabIndex = 1;
            this.rdoEanExtension.Text = "EAN-13 / UPC";
            this.rdoEanExtension.UseVisualStyleBackColor = true;
            this.rdoEanExtension.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rdoUpcExtension8
            // 
            this.rdoUpcExtension8.AutoSize = true;
            this.rdoUpcExtension8.Location = new System.Drawing.Point(414, 279);
            this.rdoUpcExtension8.Name = "rdoUpcExtension8";
            this.rdoUpcExtension8.Size = new System.Drawing.Size(115, 17);
            this.rdoUpcExtension8.TabIndex = 1;
            this.rdoUpcExtension8.Text = "UPC-A Extension 2";
            this.rdoUpcExtension8.UseVisualStyleBackColor = true;
            this.rdoUpcExtension8.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rdoUpcExtension2
            // 
            this.rdoUpcExtension2.AutoSize = true;
            this.rdoUpcExtension2.Location = new System.Drawing.Point(529, 279);
            this.rdoUpcExtension2.Name = "rdoUpcExtension2";
            this.rdoUpcExtension2.Size = new System.Drawing.Size(85, 17);
            this.rdoUpcExtension2.TabIndex = 1;
            this.rdoUpcExtension2.Text = "UPCA 2 Add";
            this.rdoUpcExtension2.UseVisualStyleBackColor = true;
            this.rdoUpcExtension2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // txtText
            // 
            this.txtText.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtText.Location = new System.Drawing.Point(12, 311);
            this.txtText.Name = "txtText";
            this.txtText.Size = new System.Drawing.Size(180, 23);
            this.txtText.TabIndex = 2;
            this.txtText.Text = "012345678901";
            this.txtText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtText_KeyPress);
            // 
            // btnCode
            // 
            this.btnCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCode.Location = new System.Drawing.Point(198, 311);
            this.btnCode.Name = "btnCode";
            this.btnCode.Size = new System.Drawing.Size(97, 23);
            this.btnCode.TabIndex = 3;
            this.btnCode.Text = "&Codes updaten";
            this.btnCode.UseVisualStyleBackColor = true;
            this.btnCode.Click += new System.EventHandler(this.btnCode_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(512, 311);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(97, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(409, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(97, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // DynBarcodeSelector
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(621, 346);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCode);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.rdoUpcExtension16);
            this.Controls.Add(this.rdoPZN);
            this.Controls.Add(this.rdoUpcExtension2);
            this.Controls.Add(this.rdoEanExtension);
            this.Controls.Add(this.radio2);
            this.Controls.Add(this.rdoUpcExtension8);
            this.Controls.Add(this.radio6);
            this.Controls.Add(this.radio5);
            this.Controls.Add(this.radio4);
            this.Controls.Add(this.radio3);
            this.Controls.Add(this.radio1);
            this.Controls.Add(this.bpExt16);
            this.Controls.Add(this.barcodePanel5);
            this.Controls.Add(this.barcodePanel4);
            this.Controls.Add(this.barcodePanel3);
            this.Controls.Add(this.barcodePanel2);
            this.Controls.Add(this.barcodePanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBarcodeSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Barcode-Type wählen";
            this.barcodePanel1.ResumeLayout(false);
            this.barcodePanel1.PerformLayout();
            this.barcodePanel2.ResumeLayout(false);
            this.barcodePanel2.PerformLayout();
            this.barcodePanel3.ResumeLayout(false);
            this.barcodePanel3.PerformLayout();
            this.barcodePanel4.ResumeLayout(false);
            this.barcodePanel4.PerformLayout();
            this.barcodePanel5.ResumeLayout(false);
            this.barcodePanel5.PerformLayout();
            this.bpExt16.ResumeLayout(false);
            this.bpExt16.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
