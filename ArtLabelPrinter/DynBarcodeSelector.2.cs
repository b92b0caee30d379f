/*
 * Shows a modal dialog where the user picks a barcode symbology from six preview panels and their
 * radio buttons, and returns the choice in Result. The constructor builds the controls and checks
 * the button that matches the passed symbology. It then sets each panel's symbology from the
 * checked buttons and its text from the example text box. Radio changes and panel clicks both go
 * through radioButton_CheckedChanged, which refreshes the previews and recomputes Result. Typed
 * text reaches the panels only when the update button is pressed, and OK and Cancel set
 * DialogResult and close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using CaldaRen.Barcode;
using ArtControlLibrary;

namespace ArtLabelPrinter
{
    public class DynBarcodeSelector : Form
    {
        private IContainer components = null;
        private BarcodePanel barcodePanel1;
        private RadioButton radioButtonUPCA;
        private RadioButton radioButtonUPCA_2;
        private BarcodePanel barcodePanel2;
        private RadioButton radioButtonCODE39;
        private BarcodePanel barcodePanel3;
        private RadioButton radioButtonCODE93;
        private BarcodePanel barcodePanel4;
        private RadioButton radioButtonUPCE;
        private BarcodePanel barcodePanel5;
        private RadioButton radioButtonEAN128;
        private RadioButton radioButtonSpare;
        private RadioButton radioButtonUPCE_2;
        private BarcodePanel barcodePanel6;
        private RadioButton radioButtonCCA;
        private RadioButton radioButtonCCB;
        private RadioButton radioButtonCCC;
        private TextBox textBox1;
        private Button buttonUpdate;
        private Button buttonOK;
        private Button buttonCancel;
        private Label label1;
        private Label label3;
        private Label label2;
        private Label label4;
        private Label label5;
        private Label label6;
        /// <summary>
        /// Backing store for Result. It is set from the constructor argument first, then
        /// overwritten whenever a radio button becomes checked or OK is pressed.
        /// </summary>
        private BarcodeSymbology _Result;

        public DynBarcodeSelector(BarcodeSymbology Symbology, string ExampleText)
        {
            InitializeComponent();

            // A null example falls back to a fixed sample, so UpdateTexts always copies a non-null
            // string into the panels.
            if (ExampleText == null) ExampleText = "12345";
            
            // Result is assigned before SetInitialValues because checking a different button there
            // raises radioButton_CheckedChanged, which overwrites Result from the buttons. If the
            // symbology matches no button, the UPCA button checked at layout stays checked and
            // Result keeps the passed value.
            Result = Symbology;
            SetInitialValues(Symbology);

            textBox1.Text = ExampleText;
            UpdatePreviews();
            UpdateTexts();
        }

        public BarcodeSymbology Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        /// <summary>
        /// Checks at most one button. All radio buttons share the form as parent, so checking one
        /// unchecks the others automatically, and a value with no matching button leaves the
        /// current check unchanged.
        /// </summary>
        private void SetInitialValues(BarcodeSymbology symbology)
        {
            if (symbology == BarcodeSymbology.UPCE_plus2) { radioButtonUPCE_2.Checked = true; return; }
            if (symbology == BarcodeSymbology.UPCE)       { radioButtonUPCE.Checked = true; return; }
            if (symbology == BarcodeSymbology.GS1_128_UCC128_CCC)  { radioButtonCCC.Checked = true; return; }
            if (symbology == BarcodeSymbology.GS1_128_UCC128_CCB)  { radioButtonCCB.Checked = true; return; }
            if (symbology == BarcodeSymbology.GS1_128_UCC128_CCA)  { radioButtonCCA.Checked = true; return; }
            if (symbology == BarcodeSymbology.GS1_128_UCC128_EAN128) { radioButtonEAN128.Checked = true; return; }
            if (symbology == BarcodeSymbology.UPCA_plus2) { radioButtonUPCA_2.Checked = true; return; }
            if (symbology == BarcodeSymbology.UPCA)       { radioButtonUPCA.Checked = true; return; }
            if (symbology == BarcodeSymbology.CODE39)     { radioButtonCODE39.Checked = true; return; }
            if (symbology == BarcodeSymbology.CODE93)     { radioButtonCODE93.Checked = true; return; }
        }

        private BarcodeSymbology CheckedBarcodeSymbology()
        {
            // CODE128_B is returned when none of the tested buttons is checked; since the buttons
            // form one group, at most one branch matches.
            BarcodeSymbology result = BarcodeSymbology.CODE128_B;

            if (radioButtonUPCE_2.Checked) result = BarcodeSymbology.UPCE_plus2;
            else if (radioButtonUPCE.Checked) result = BarcodeSymbology.UPCE;
            else if (radioButtonCCC.Checked) result = BarcodeSymbology.GS1_128_UCC128_CCC;
            else if (radioButtonCCB.Checked) result = BarcodeSymbology.GS1_128_UCC128_CCB;
            else if (radioButtonCCA.Checked) result = BarcodeSymbology.GS1_128_UCC128_CCA;
            else if (radioButtonEAN128.Checked) result = BarcodeSymbology.GS1_128_UCC128_EAN128;
            else if (radioButtonUPCA_2.Checked) result = BarcodeSymbology.UPCA_plus2;
            else if (radioButtonUPCA.Checked) result = BarcodeSymbology.UPCA;
            else if (radioButtonCODE39.Checked) result = BarcodeSymbology.CODE39;
            else if (radioButtonCODE93.Checked) result = BarcodeSymbology.CODE93;

            return result;
        }

        private void UpdatePreviews()
        {
            // Each paired panel shows the variant whose button is checked and otherwise its base
            // variant. For example, checking radioButtonCCA switches barcodePanel5 from
            // GS1_128_UCC128_EAN128 to GS1_128_UCC128_CCA, and checking anything else puts it
            // back.
            barcodePanel4.Symbology = (radioButtonUPCE_2.Checked) ? BarcodeSymbology.UPCE_plus2 : BarcodeSymbology.UPCE;
            barcodePanel1.Symbology = (radioButtonUPCA_2.Checked) ? BarcodeSymbology.UPCA_plus2 : BarcodeSymbology.UPCA;
            barcodePanel5.Symbology = (radioButtonCCA.Checked) ? BarcodeSymbology.GS1_128_UCC128_CCA : BarcodeSymbology.GS1_128_UCC128_EAN128;
            barcodePanel6.Symbology = (radioButtonCCC.Checked) ? BarcodeSymbology.GS1_128_UCC128_CCC : BarcodeSymbology.GS1_128_UCC128_CCB;
            barcodePanel2.Symbology = BarcodeSymbology.CODE39;
            barcodePanel3.Symbology = BarcodeSymbology.CODE93;
        }
       
        /// <summary>
        /// Copies the text box into every panel. It is called only from the constructor and the
        /// update button, so typing alone does not refresh the previews.
        /// </summary>
        private void UpdateTexts()
        {
            barcodePanel4.Text = textBox1.Text;
            barcodePanel6.Text = textBox1.Text;
            barcodePanel5.Text = textBox1.Text;
            barcodePanel1.Text = textBox1.Text;
            barcodePanel2.Text = textBox1.Text;
            barcodePanel3.Text = textBox1.Text;
        }

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (null != rb)
            {
                // CheckedChanged fires both on the button losing the check and on the one gaining
                // it; acting only on the checked one runs the refresh once per change.
                if (rb.Checked)
                {
                    UpdatePreviews();
                    Result = CheckedBarcodeSymbology();
                }
            }
        }

        private void NewBarcodeControl_Click(object sender, EventArgs e)
        {
            // Result is recomputed here so OK returns the checked button even if no change event
            // ran, e.g. when SetInitialValues left the UPCA button checked for an unmatched
            // symbology.
            Result = CheckedBarcodeSymbology();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void barcodePanel_Click(object sender, EventArgs e)
        {
            object s = sender;

            // A panel click checks the base button under that panel, never its plus-2 or composite
            // variant, and the resulting CheckedChanged then updates the previews and Result.
            if (s == barcodePanel4)
            {
                radioButtonUPCE.Checked = true;
            }
            else if (s == barcodePanel3)
            {
                radioButtonCODE93.Checked = true;                
            }
            else if (s == barcodePanel6)
            {
                radioButtonCCB.Checked = true;
            }
            else if (s == barcodePanel5)
            {
                radioButtonEAN128.Checked = true;
            }
            else if (s == barcodePanel1)
            {
                radioButtonUPCA.Checked = true;
            }
            else if (s == barcodePanel2)
            {
                radioButtonCODE39.Checked = true;
            }
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lowercase letters are uppercased by hand: the selection is removed, the capital is
            // inserted at the caret, the caret moves past it and the original key is swallowed.
            // E.g. text AB with the caret at 1 and key c gives ACB with the caret at 2.
            if (char.IsLetter(e.KeyChar) && char.IsLower(e.KeyChar))
            {
                string text = textBox1.Text;
                int selectionStart = textBox1.SelectionStart;
                if (textBox1.SelectionLength != 0)
                {
                    text = text.Remove(selectionStart, textBox1.SelectionLength);
                }
                textBox1.Text = text.Insert(textBox1.SelectionStart, char.ToUpper(e.KeyChar).ToString());
                textBox1.SelectionStart = selectionStart + 1;
                e.Handled = true;
            }
            // Every key other than letters, digits and control keys such as Backspace is
            // discarded.
            if (!char.IsNumber(e.KeyChar) && !char.IsLetter(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            UpdateTexts();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Repeats the DialogResult this button already gets at layout, then closes explicitly.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All radio buttons are added straight to the form, so they form one exclusive group. The
        /// ITF symbology and text set on each panel here are replaced by the constructor's calls to
        /// UpdatePreviews and UpdateTexts.
        /// </summary>
        private void InitializeComponent()
        {
            this.barcodePanel1 = new BarcodePanel();
            this.label1 = new Label();
            this.radioButtonUPCA = new RadioButton();
            this.radioButtonUPCA_2 = new RadioButton();
            this.barcodePanel2 = new BarcodePanel();
            this.label2 = new Label();
            this.radioButtonCODE39 = new RadioButton();
            this.barcodePanel3 = new BarcodePanel();
            this.label3 = new Label();
            this.radioButtonCODE93 = new RadioButton();
            this.barcodePanel4 = new BarcodePanel();
            this.label4 = new Label();
            this.radioButtonUPCE = new RadioButton();
            this.barcodePanel5 = new BarcodePanel();
            this.label5 = new Label();
            this.radioButtonEAN128 = new RadioButton();
            this.radioButtonSpare = new RadioButton();
            this.radioButtonUPCE_2 = new RadioButton();
            this.barcodePanel6 = new BarcodePanel();
            this.label6 = new Label();
            this.radioButtonCCA = new RadioButton();
            this.radioButtonCCB = new RadioButton();
            this.radioButtonCCC = new RadioButton();
            this.textBox1 = new TextBox();
            this.buttonUpdate = new Button();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.barcodePanel1.SuspendLayout();
            this.barcodePanel2.SuspendLayout();
            this.barcodePanel3.SuspendLayout();
            this.barcodePanel4.SuspendLayout();
            this.barcodePanel5.SuspendLayout();
            this.barcodePanel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // barcodePanel1
            // 
            this.barcodePanel1.AutoScroll = true;
            this.barcodePanel1.BackColor = Color.White;
            this.barcodePanel1.BackgroundImageLayout = ImageLayout.Center;
            this.barcodePanel1.BorderStyle = BorderStyle.FixedSingle;
            this.barcodePanel1.Controls.Add(this.label1);
            this.barcodePanel1.Location = new Point(12, 12);
            this.barcodePanel1.Name = StringLookup.am(1617967956);
            this.barcodePanel1.Size = new Size(195, 116);
            this.barcodePanel1.Symbology = BarcodeSymbology.ITF;
            this.barcodePanel1.TabIndex = 0;
            this.barcodePanel1.Text = StringLookup.am(1617967972);
            this.barcodePanel1.Click += new EventHandler(this.barcodePanel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = SystemColors.Highlight;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = StringLookup.am(1617967873);
            this.label1.Size = new Size(31, 9);
            this.label1.TabIndex = 4;
            this.label1.Text = StringLookup.am(1617967894);
            // 
            // radioButtonUPCA
            // 
            this.radioButtonUPCA.AutoSize = true;
            this.radioButtonUPCA.Checked = true;
            this.radioButtonUPCA.Location = new Point(12, 134);
            this.radioButtonUPCA.Name = StringLookup.am(1617967908);
            this.radioButtonUPCA.Size = new Size(65, 17);
            this.radioButtonUPCA.TabIndex = 1;
            this.radioButtonUPCA.TabStop = true;
            this.radioButtonUPCA.Text = StringLookup.am(1617967912);
            this.radioButtonUPCA.UseVisualStyleBackColor = true;
            this.radioButtonUPCA.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonUPCA_2
            // 
            this.radioButtonUPCA_2.AutoSize = true;
            this.radioButtonUPCA_2.Location = new Point(83, 134);
            this.radioButtonUPCA_2.Name = StringLookup.am(1617967934);
            this.radioButtonUPCA_2.Size = new Size(96, 17);
            this.radioButtonUPCA_2.TabIndex = 1;
            this.radioButtonUPCA_2.Text = StringLookup.am(1617968067);
            this.radioButtonUPCA_2.UseVisualStyleBackColor = true;
            this.radioButtonUPCA_2.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // barcodePanel2
            // 
            this.barcodePanel2.AutoScroll = true;
            this.barcodePanel2.BackColor = Color.White;
            this.barcodePanel2.BackgroundImageLayout = ImageLayout.Center;
            this.barcodePanel2.BorderStyle = BorderStyle.FixedSingle;
            this.barcodePanel2.Controls.Add(this.label2);
            this.barcodePanel2.Location = new Point(213, 12);
            this.barcodePanel2.Name = StringLookup.am(1617968095);
            this.barcodePanel2.Size = new Size(195, 116);
            this.barcodePanel2.Symbology = BarcodeSymbology.ITF;
            this.barcodePanel2.TabIndex = 0;
            this.barcodePanel2.Text = StringLookup.am(1617967972);
            this.barcodePanel2.Click += new EventHandler(this.barcodePanel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = SystemColors.Highlight;
            this.label2.Location = new Point(0, 0);
            this.label2.Name = StringLookup.am(1617968111);
            this.label2.Size = new Size(31, 9);
            this.label2.TabIndex = 4;
            this.label2.Text = StringLookup.am(1617967894);
            // 
            // radioButtonCODE39
            // 
            this.radioButtonCODE39.AutoSize = true;
            this.radioButtonCODE39.Location = new Point(213, 134);
            this.radioButtonCODE39.Name = StringLookup.am(1617968124);
            this.radioButtonCODE39.Size = new Size(139, 17);
            this.radioButtonCODE39.TabIndex = 1;
            this.radioButtonCODE39.Text = StringLookup.am(1617968001);
            this.radioButtonCODE39.UseVisualStyleBackColor = true;
            this.radioButtonCODE39.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // barcodePanel3
            // 
            this.barcodePanel3.AutoScroll = true;
            this.barcodePanel3.BackColor = Color.White;
            this.barcodePanel3.BackgroundImageLayout = ImageLayout.Center;
            this.barcodePanel3.BorderStyle = BorderStyle.FixedSingle;
            this.barcodePanel3.Controls.Add(this.label3);
            this.barcodePanel3.Location = new Point(414, 12);
            this.barcodePanel3.Name = StringLookup.am(1617968037);
            this.barcodePanel3.Size = new Size(195, 116);
            this.barcodePanel3.Symbology = BarcodeSymbology.ITF;
            this.barcodePanel3.TabIndex = 0;
            this.barcodePanel3.Text = StringLookup.am(1617967972);
            this.barcodePanel3.Click += new EventHandler(this.barcodePanel_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = SystemColors.Highlight;
            this.label3.Location = new Point(0, 0);
            this.label3.Name = StringLookup.am(1617968054);
            this.label3.Size = new Size(31, 9);
            this.label3.TabIndex = 4;
            this.label3.Text = StringLookup.am(1617967894);
            // 
            // radioButtonCODE93
            // 
            this.radioButtonCODE93.AutoSize = true;
            this.radioButtonCODE93.Location = new Point(414, 134);
            this.radioButtonCODE93.Name = StringLookup.am(1617968059);
            this.radioButtonCODE93.Size = new Size(145, 17);
            this.radioButtonCODE93.TabIndex = 1;
            this.radioButtonCODE93.Text = StringLookup.am(1617967689);
            this.radioButtonCODE93.UseVisualStyleBackColor = true;
            this.radioButtonCODE93.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // barcodePanel4
            // 
            this.barcodePanel4.AutoScroll = true;
            this.barcodePanel4.BackColor = Color.White;
            this.barcodePanel4.BackgroundImageLayout = ImageLayout.Center;
            this.barcodePanel4.BorderStyle = BorderStyle.FixedSingle;
            this.barcodePanel4.Controls.Add(this.label4);
            this.barcodePanel4.Location = new Point(12, 157);
            this.barcodePanel4.Name = StringLookup.am(1617967726);
            this.barcodePanel4.Size = new Size(195, 116);
            this.barcodePanel4.Symbology = BarcodeSymbology.ITF;
            this.barcodePanel4.TabIndex = 0;
            this.barcodePanel4.Text = StringLookup.am(1617967972);
            this.barcodePanel4.Click += new EventHandler(this.barcodePanel_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = SystemColors.Highlight;
            this.label4.Location = new Point(0, 0);
            this.label4.Name = StringLookup.am(1617967742);
            this.label4.Size = new Size(16, 9);
            this.label4.TabIndex = 4;
            this.label4.Text = StringLookup.am(1617967619);
            // 
            // radioButtonUPCE
            // 
            this.radioButtonUPCE.AutoSize = true;
            this.radioButtonUPCE.Location = new Point(12, 279);
            this.radioButtonUPCE.Name = StringLookup.am(1617967637);
            this.radioButtonUPCE.Size = new Size(65, 17);
            this.radioButtonUPCE.TabIndex = 1;
            this.radioButtonUPCE.Text = StringLookup.am(1617967641);
            this.radioButtonUPCE.UseVisualStyleBackColor = true;
            this.radioButtonUPCE.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // barcodePanel5
            // 
            this.barcodePanel5.AutoScroll = true;
            this.barcodePanel5.BackColor = Color.White;
            this.barcodePanel5.BackgroundImageLayout = ImageLayout.Center;
            this.barcodePanel5.BorderStyle = BorderStyle.FixedSingle;
            this.barcodePanel5.Controls.Add(this.label5);
            this.barcodePanel5.Location = new Point(213, 157);
            this.barcodePanel5.Name = StringLookup.am(1617967663);
            this.barcodePanel5.Size = new Size(195, 116);
            this.barcodePanel5.Symbology = BarcodeSymbology.ITF;
            this.barcodePanel5.TabIndex = 0;
            this.barcodePanel5.Text = StringLookup.am(1617967972);
            this.barcodePanel5.Click += new EventHandler(this.barcodePanel_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = SystemColors.Highlight;
            this.label5.Location = new Point(0, 0);
            this.label5.Name = StringLookup.am(1617967674);
            this.label5.Size = new Size(16, 9);
            this.label5.TabIndex = 4;
            this.label5.Text = StringLookup.am(1617967619);
            // 
            // radioButtonEAN128
            // 
            this.radioButtonEAN128.AutoSize = true;
            this.radioButtonEAN128.Location = new Point(213, 279);
            this.radioButtonEAN128.Name = StringLookup.am(1617967823);
            this.radioButtonEAN128.Size = new Size(84, 17);
            this.radioButtonEAN128.TabIndex = 1;
            this.radioButtonEAN128.Text = StringLookup.am(1617967838);
            this.radioButtonEAN128.UseVisualStyleBackColor = true;
            this.radioButtonEAN128.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonSpare
            // 
            this.radioButtonSpare.AutoSize = true;
            this.radioButtonSpare.Location = new Point(83, 279);
            this.radioButtonSpare.Name = StringLookup.am(1617967848);
            this.radioButtonSpare.Size = new Size(96, 17);
            this.radioButtonSpare.TabIndex = 1;
            this.radioButtonSpare.TabStop = true;
            this.radioButtonSpare.Text = StringLookup.am(1617968067);
            this.radioButtonSpare.UseVisualStyleBackColor = true;
            // 
            // radioButtonUPCE_2
            // 
            this.radioButtonUPCE_2.AutoSize = true;
            this.radioButtonUPCE_2.Location = new Point(83, 279);
            this.radioButtonUPCE_2.Name = StringLookup.am(1617967867);
            this.radioButtonUPCE_2.Size = new Size(96, 17);
            this.radioButtonUPCE_2.TabIndex = 1;
            this.radioButtonUPCE_2.Text = StringLookup.am(1617968067);
            this.radioButtonUPCE_2.UseVisualStyleBackColor = true;
            this.radioButtonUPCE_2.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // barcodePanel6
            // 
            this.barcodePanel6.AutoScroll = true;
            this.barcodePanel6.BackColor = Color.White;
            this.barcodePanel6.BackgroundImageLayout = ImageLayout.Center;
            this.barcodePanel6.BorderStyle = BorderStyle.FixedSingle;
            this.barcodePanel6.Controls.Add(this.label6);
            this.barcodePanel6.Location = new Point(414, 157);
            this.barcodePanel6.Name = StringLookup.am(1617967752);
            this.barcodePanel6.Size = new Size(195, 116);
            this.barcodePanel6.Symbology = BarcodeSymbology.ITF;
            this.barcodePanel6.TabIndex = 0;
            this.barcodePanel6.Text = StringLookup.am(1617967972);
            this.barcodePanel6.Click += new EventHandler(this.barcodePanel_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = SystemColors.Highlight;
            this.label6.Location = new Point(0, 0);
            this.label6.Name = StringLookup.am(1617967771);
            this.label6.Size = new Size(16, 9);
            this.label6.TabIndex = 4;
            this.label6.Text = StringLookup.am(1617967619);
            // 
            // radioButtonCCA
            // 
            this.radioButtonCCA.AutoSize = true;
            this.radioButtonCCA.Location = new Point(303, 279);
            this.radioButtonCCA.Name = StringLookup.am(1617967784);
            this.radioButtonCCA.Size = new Size(96, 17);
            this.radioButtonCCA.TabIndex = 1;
            this.radioButtonCCA.Text = StringLookup.am(1617968067);
            this.radioButtonCCA.UseVisualStyleBackColor = true;
            this.radioButtonCCA.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonCCB
            // 
            this.radioButtonCCB.AutoSize = true;
            this.radioButtonCCB.Location = new Point(414, 279);
            this.radioButtonCCB.Name = StringLookup.am(1617967800);
            this.radioButtonCCB.Size = new Size(115, 17);
            this.radioButtonCCB.TabIndex = 1;
            this.radioButtonCCB.Text = StringLookup.am(1617967439);
            this.radioButtonCCB.UseVisualStyleBackColor = true;
            this.radioButtonCCB.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonCCC
            // 
            this.radioButtonCCC.AutoSize = true;
            this.radioButtonCCC.Location = new Point(529, 279);
            this.radioButtonCCC.Name = StringLookup.am(1617967456);
            this.radioButtonCCC.Size = new Size(85, 17);
            this.radioButtonCCC.TabIndex = 1;
            this.radioButtonCCC.Text = StringLookup.am(1617967472);
            this.radioButtonCCC.UseVisualStyleBackColor = true;
            this.radioButtonCCC.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);
            // 
            // textBox1
            // 
            this.textBox1.Font = new Font(StringLookup.am(1617967982), 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new Point(12, 311);
            this.textBox1.Name = StringLookup.am(1617967361);
            this.textBox1.Size = new Size(180, 23);
            this.textBox1.TabIndex = 2;
            this.textBox1.Text = StringLookup.am(1617967378);
            this.textBox1.KeyPress += new KeyPressEventHandler(this.textBox1_KeyPress);
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonUpdate.Location = new Point(198, 311);
            this.buttonUpdate.Name = StringLookup.am(1617967392);
            this.buttonUpdate.Size = new Size(97, 23);
            this.buttonUpdate.TabIndex = 3;
            this.buttonUpdate.Text = StringLookup.am(1617967423);
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new EventHandler(this.buttonUpdate_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonOK.Location = new Point(512, 311);
            this.buttonOK.Name = StringLookup.am(1617967566);
            this.buttonOK.Size = new Size(97, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = StringLookup.am(1617967570);
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.NewBarcodeControl_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Font = new Font(StringLookup.am(1617967982), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new Point(409, 312);
            this.buttonCancel.Name = StringLookup.am(1617967588);
            this.buttonCancel.Size = new Size(97, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = StringLookup.am(1617967604);
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // DynBarcodeSelector
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(621, 346);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.radioButtonUPCE_2);
            this.Controls.Add(this.radioButtonSpare);
            this.Controls.Add(this.radioButtonCCC);
            this.Controls.Add(this.radioButtonCCA);
            this.Controls.Add(this.radioButtonUPCA_2);
            this.Controls.Add(this.radioButtonCCB);
            this.Controls.Add(this.radioButtonEAN128);
            this.Controls.Add(this.radioButtonUPCE);
            this.Controls.Add(this.radioButtonCODE93);
            this.Controls.Add(this.radioButtonCODE39);
            this.Controls.Add(this.radioButtonUPCA);
            this.Controls.Add(this.barcodePanel6);
            this.Controls.Add(this.barcodePanel5);
            this.Controls.Add(this.barcodePanel4);
            this.Controls.Add(this.barcodePanel3);
            this.Controls.Add(this.barcodePanel2);
            this.Controls.Add(this.barcodePanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringLookup.am(1617967610);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringLookup.am(1617967507);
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
            this.barcodePanel6.ResumeLayout(false);
            this.barcodePanel6.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
