using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtTouch;
using CaldaRen;

namespace CylaRen
{
    partial class DynToolChangerManager
    {
        private FormCylaRen AC { get { return FormCylaRen.I; } }
        private MachController MC { get { return MachController.I; } }
        private SerializableDictionary<int, TCPositions> posInstructions { get { return MC.ToolChanger.PositionInstructions; } }

        protected override CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x200; // CS_NOCLOSE
                return cp;
            }
        }

        private void loadMachToolChanger()
        {
            this.cb_Gantry.DataSource = new BindingSource(MC.ToolChanger.PositionInstructions, null);
            this.cb_Gantry.DisplayMember = "Key";
            this.cb_Gantry.ValueMember = "Key";
        }

        private void saveMachToolChanger()
        {
            object oldKey = this.cb_Gantry.SelectedValue;
            MC.ToolChanger.RebuildKeysFromToolNumbers();
            loadMachToolChanger();
            this.cb_Gantry.SelectedValue = oldKey;
        }

        private void SelectGantry(object sender, EventArgs e)
        {
            if (this.cb_Gantry.Items.Count == 0) return;
            int i = this.cb_Gantry.SelectedIndex;
            if (sender == this.bt_GantryUp)
            {
                i = (i-1+this.cb_Gantry.Items.Count) % this.cb_Gantry.Items.Count;
            }
            else
            {
                i = (i+1) % this.cb_Gantry.Items.Count;
            }
            if (i < 0) i = i + this.cb_Gantry.Items.Count;
            this.cb_Gantry.SelectedIndex = i;
        }

        int lastTCNumber = 0;
        TCPositions selectedPositions;
        private void this_Indexchanged(object sender, EventArgs e)
        {
            if (this.cb_Gantry.SelectedValue == null)
            {
                return;
            }
            pg_GantryDetail.Assistant.Refreshing = true;
            TCPositions selected = null;
            if (this.cb_Gantry.SelectedValue is KeyValuePair<int, TCPositions>)
            {
                selected = ((KeyValuePair<int, TCPositions>)this.cb_Gantry.SelectedValue).Value;
            }
            else
            {
                selected = posInstructions[(int)this.cb_Gantry.SelectedValue];
            }
            selectedPositions = selected;
            lastTCNumber = selected.ToolNumber;
            this.pg_GantryDetail.SelectedObject = selected;
            pg_GantryDetail.Assistant.Refreshing = false;
        }

        private void pg_GantryDetail_enter(object sender, EventArgs e)
        {
        }

        private void bt_Add_Click(object sender, EventArgs e)
        {
            int i;
            for (i = 1; posInstructions.ContainsKey(i); i++) ;
            DynNumericKeypad dnp = new DynNumericKeypad(i, "New Tool #");
            if (dnp.ShowDialog() == DialogResult.OK)
            {
                if (!int.TryParse(dnp.Value, out i))
                {
                    if(ArtMessageBox.MessageBoxEx.Show("Tool number could not be parsed.", 
                                                       "Invalid Input", 
                                                       MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                    {
                        bt_Add_Click(sender, e);
                    }
                    return;
                }

                if (posInstructions.ContainsKey(i))
                {
                    if (ArtMessageBox.MessageBoxEx.Show("Tool number is already in the dictionary, try another.", 
                                                        "Duplicate Tool Number", 
                                                        MessageBoxButtons.RetryCancel) == DialogResult.Retry)
                    {
                        bt_Add_Click(sender, e);
                    }
                    return;
                }
                posInstructions.Add(i, new TCPositions(i));
                loadMachToolChanger();
            }
        }

        private void measJogPad1_Load(object sender, EventArgs e)
        {
        }

        private void ToFromEmpty_Touchup(object sender, EventArgs e)
        {
        }

        private void ToFromEmpty_mousedown(object sender, MouseEventArgs e)
        {
            double distance = 11;
            if (sender == this.JogGantryDown)
            {
                distance = -1;
            }
            MachController.I.getPrimaryMotorByAxis(AxisType.W);
            MachController.I.AJogAxisto(distance, AxisType.W, default(double?), default(double?), default(bool?), default(bool?));
        }

        private void JogGantry_MouseUp(object sender, MouseEventArgs e)
        {
            MC.JogAxisStop(AxisType.W);
        }

        private void da_Close(object sender, EventArgs e)
        {
            MC.ToolChanger.SaveTCPositions();
            this.Close();
        }

        private void but_LoadCurrent_Click(Object sender, EventArgs e)
        {
            var Positions = MC.CurrentMotorConfig.Motors;
            foreach (Motor m in Positions)
                try
                {
                    this.selectedPositions.MLoad[m.Number] = m.Position;
                }
                catch
                {
                }
        }

        private void but_PreloadMotors_Click(Object sender, EventArgs e)
        {
            var Positions = MC.CurrentMotorConfig.Motors;
            foreach (Motor m in Positions)
                try
                {
                    this.selectedPositions.MPreLoad[m.Number] = m.Position;
                }
                catch
                {
                }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cb_Gantry = new System.Windows.Forms.ComboBox();
            this.bt_GantryUp = new System.Windows.Forms.Button();
            this.bt_GantryDown = new System.Windows.Forms.Button();
            this.pg_GantryDetail = new ArtTouch.PropertyGridTouch();
            this.bt_Add = new System.Windows.Forms.Button();
            this.but_Remove = new System.Windows.Forms.Button();
            this.groupBoxGantry = new System.Windows.Forms.GroupBox();
            this.JogGantryUp = new System.Windows.Forms.Button();
            this.JogGantryDown = new System.Windows.Forms.Button();
            this.measJogPad1 = new CylaRen.ctlJogPad();
            this.groupBoxBottom = new System.Windows.Forms.GroupBox();
            this.but_Close = new System.Windows.Forms.Button();
            this.buttonDisableTouch = new System.Windows.Forms.Button();
            this.but_LoadCurrent = new System.Windows.Forms.Button();
            this.but_PreloadMotors = new System.Windows.Forms.Button();
            this.groupBoxGantry.SuspendLayout();
            this.groupBoxBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // cb_Gantry
            // 
            this.cb_Gantry.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb_Gantry.FormattingEnabled = true;
            this.cb_Gantry.Location = new System.Drawing.Point(12, 12);
            this.cb_Gantry.Name = "cb_Gantry";
            this.cb_Gantry.Size = new System.Drawing.Size(258, 33);
            this.cb_Gantry.TabIndex = 0;
            this.cb_Gantry.SelectedIndexChanged += new System.EventHandler(this.this_Indexchanged);
            // 
            // bt_GantryUp
            // 
            this.bt_GantryUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_GantryUp.Location = new System.Drawing.Point(276, 13);
            this.bt_GantryUp.Name = "bt_GantryUp";
            this.bt_GantryUp.Size = new System.Drawing.Size(46, 33);
            this.bt_GantryUp.TabIndex = 1;
            this.bt_GantryUp.Text = "<";
            this.bt_GantryUp.UseVisualStyleBackColor = true;
            this.bt_GantryUp.Click += new System.EventHandler(this.SelectGantry);
            // 
            // bt_GantryDown
            // 
            this.bt_GantryDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_GantryDown.Location = new System.Drawing.Point(328, 12);
            this.bt_GantryDown.Name = "bt_GantryDown";
            this.bt_GantryDown.Size = new System.Drawing.Size(46, 33);
            this.bt_GantryDown.TabIndex = 1;
            this.bt_GantryDown.Text = ">";
            this.bt_GantryDown.UseVisualStyleBackColor = true;
            this.bt_GantryDown.Click += new System.EventHandler(this.SelectGantry);
            // 
            // pg_GantryDetail
            // 
            this.pg_GantryDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pg_GantryDetail.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pg_GantryDetail.LargeButtons = true;
            this.pg_GantryDetail.Location = new System.Drawing.Point(380, 12);
            this.pg_GantryDetail.Name = "pg_GantryDetail";
            this.pg_GantryDetail.Size = new System.Drawing.Size(330, 329);
            this.pg_GantryDetail.TabIndex = 2;
            this.pg_GantryDetail.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(
                (Object obj, SelectedGridItemChangedEventArgs args) =>
                {
                    if (pg_GantryDetail.Assistant.Refreshing) return;

                    if (args.NewSelection.GridItemType == GridItemType.Property &&
                        args.NewSelection.Expandable == false &&
                        args.NewSelection.Label == "Tool Num")
                    {
                        String newValue = DynNumericKeypad.GetNewValue(Convert.ToInt32(args.NewSelection.Value), "Tool ID");
                        if (args.NewSelection.Value.ToString() != newValue)
                        {
                            this.pg_GantryDetail.Assistant.Refreshing = true;
                            selectedPositions.ToolNumber = Convert.ToInt32(newValue);
                            saveMachToolChanger();
                            this.cb_Gantry.SelectedItem = MC.ToolChanger.PositionInstructions[Convert.ToInt32(newValue)];
                            this.pg_GantryDetail.Assistant.Refreshing = false;
                        }
                    }
                }
            );
            this.pg_GantryDetail.Click += new System.EventHandler(this.pg_GantryDetail_enter);
            // 
            // bt_Add
            // 
            this.bt_Add.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bt_Add.Location = new System.Drawing.Point(12, 51);
            this.bt_Add.Name = "bt_Add";
            this.bt_Add.Size = new System.Drawing.Size(126, 33);
            this.bt_Add.TabIndex = 3;
            this.bt_Add.Text = "Add";
            this.bt_Add.UseVisualStyleBackColor = true;
            this.bt_Add.Click += new System.EventHandler(this.bt_Add_Click);
            // 
            // but_Remove
            // 
            this.but_Remove.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.but_Remove.Location = new System.Drawing.Point(144, 51);
            this.but_Remove.Name = "but_Remove";
            this.but_Remove.Size = new System.Drawing.Size(126, 33);
            this.but_Remove.TabIndex = 3;
            this.but_Remove.Text = "Remove";
            this.but_Remove.UseVisualStyleBackColor = true;
            this.but_Remove.Click += new System.EventHandler((Object obj, EventArgs args) =>
                {
                    if (lastTCNumber != 0 && posInstructions.ContainsKey(lastTCNumber)) posInstructions.Remove(lastTCNumber);
                    loadMachToolChanger();
                }
            );
            // 
            // groupBoxGantry
            // 
            this.groupBoxGantry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxGantry.Controls.Add(this.JogGantryUp);
            this.groupBoxGantry.Controls.Add(this.JogGantryDown);
            this.groupBoxGantry.Controls.Add(this.measJogPad1);
            this.groupBoxGantry.Location = new System.Drawing.Point(12, 90);
            this.groupBoxGantry.Name = "groupBoxGantry";
            this.groupBoxGantry.Size = new System.Drawing.Size(362, 251);
            this.groupBoxGantry.TabIndex = 5;
            this.groupBoxGantry.TabStop = false;
            this.groupBoxGantry.Text = "Gantry";
            // 
            // JogGantryUp
            // 
            this.JogGantryUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.JogGantryUp.Location = new System.Drawing.Point(77, 198);
            this.JogGantryUp.Name = "JogGantryUp";
            this.JogGantryUp.Size = new System.Drawing.Size(82, 33);
            this.JogGantryUp.TabIndex = 5;
            this.JogGantryUp.Text = "to empty";
            this.JogGantryUp.UseVisualStyleBackColor = true;
            this.JogGantryUp.Click += new System.EventHandler(this.ToFromEmpty_Touchup);
            this.JogGantryUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ToFromEmpty_mousedown);
            this.JogGantryUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.JogGantry_MouseUp);
            // 
            // JogGantryDown
            // 
            this.JogGantryDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.JogGantryDown.Location = new System.Drawing.Point(203, 198);
            this.JogGantryDown.Name = "JogGantryDown";
            this.JogGantryDown.Size = new System.Drawing.Size(82, 33);
            this.JogGantryDown.TabIndex = 5;
            this.JogGantryDown.Text = "from empty";
            this.JogGantryDown.UseVisualStyleBackColor = true;
            this.JogGantryDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ToFromEmpty_mousedown);
            this.JogGantryDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.JogGantry_MouseUp);
            // 
            // measJogPad1
            // 
            this.measJogPad1.Location = new System.Drawing.Point(77, 19);
            this.measJogPad1.Name = "measJogPad1";
            this.measJogPad1.Size = new System.Drawing.Size(208, 173);
            this.measJogPad1.TabIndex = 4;
            this.measJogPad1.Load += new System.EventHandler(this.measJogPad1_Load);
            // 
            // groupBoxBottom
            // 
            this.groupBoxBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxBottom.Controls.Add(this.but_Close);
            this.groupBoxBottom.Controls.Add(this.buttonDisableTouch);
            this.groupBoxBottom.Controls.Add(this.but_LoadCurrent);
            this.groupBoxBottom.Controls.Add(this.but_PreloadMotors);
            this.groupBoxBottom.Location = new System.Drawing.Point(12, 347);
            this.groupBoxBottom.Name = "groupBoxBottom";
            this.groupBoxBottom.Padding = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.groupBoxBottom.Size = new System.Drawing.Size(698, 61);
            this.groupBoxBottom.TabIndex = 6;
            this.groupBoxBottom.TabStop = false;
            this.groupBoxBottom.Text = "Detail";
            // 
            // but_Close
            // 
            this.but_Close.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.but_Close.Location = new System.Drawing.Point(582, 19);
            this.but_Close.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.but_Close.Name = "but_Close";
            this.but_Close.Size = new System.Drawing.Size(100, 33);
            this.but_Close.TabIndex = 5;
            this.but_Close.Text = "Save and Close";
            this.but_Close.UseVisualStyleBackColor = true;
            this.but_Close.Click += new System.EventHandler(this.da_Close);
            // 
            // buttonDisableTouch
            // 
            this.buttonDisableTouch.Enabled = false;
            this.buttonDisableTouch.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDisableTouch.Location = new System.Drawing.Point(240, 19);
            this.buttonDisableTouch.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.buttonDisableTouch.Name = "buttonDisableTouch";
            this.buttonDisableTouch.Size = new System.Drawing.Size(100, 33);
            this.buttonDisableTouch.TabIndex = 5;
            this.buttonDisableTouch.Text = "Capture";
            this.buttonDisableTouch.UseVisualStyleBackColor = true;
            // 
            // but_LoadCurrent
            // 
            this.but_LoadCurrent.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.but_LoadCurrent.Location = new System.Drawing.Point(128, 19);
            this.but_LoadCurrent.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.but_LoadCurrent.Name = "but_LoadCurrent";
            this.but_LoadCurrent.Size = new System.Drawing.Size(100, 33);
            this.but_LoadCurrent.TabIndex = 5;
            this.but_LoadCurrent.Text = "Current";
            this.but_LoadCurrent.UseVisualStyleBackColor = true;
            this.but_LoadCurrent.Click += new System.EventHandler(this.but_LoadCurrent_Click);
            // 
            // but_PreloadMotors
            // 
            this.but_PreloadMotors.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.but_PreloadMotors.Location = new System.Drawing.Point(16, 19);
            this.but_PreloadMotors.Margin = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.but_PreloadMotors.Name = "but_PreloadMotors";
            this.but_PreloadMotors.Size = new System.Drawing.Size(100, 33);
            this.but_PreloadMotors.TabIndex = 5;
            this.but_PreloadMotors.Text = "Preload Motors";
            this.but_PreloadMotors.UseVisualStyleBackColor = true;
            this.but_PreloadMotors.Click += new System.EventHandler(this.but_PreloadMotors_Click);
            // 
            // DynToolChangerManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(722, 420);
            this.Controls.Add(this.groupBoxBottom);
            this.Controls.Add(this.groupBoxGantry);
            this.Controls.Add(this.but_Remove);
            this.Controls.Add(this.bt_Add);
            this.Controls.Add(this.pg_GantryDetail);
            this.Controls.Add(this.bt_GantryDown);
            this.Controls.Add(this.bt_GantryUp);
            this.Controls.Add(this.cb_Gantry);
            this.MinimizeBox = false;
            this.Name = "DynToolChangerManager";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TC Manager";
            this.Load += new System.EventHandler((Object obj, EventArgs args) =>
            {
                loadMachToolChanger();
            }
            );
            this.groupBoxGantry.ResumeLayout(false);
            this.groupBoxBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ctlJogPad measJogPad1;
        private ComboBox cb_Gantry;
        private Button bt_GantryUp;
        private Button bt_GantryDown;
        private PropertyGridTouch pg_GantryDetail;
        private Button bt_Add;
        private Button but_Remove;
        private GroupBox groupBoxGantry;
        private Button JogGantryUp;
        private Button JogGantryDown;
        private GroupBox groupBoxBottom;
        private Button buttonDisableTouch;
        private Button but_LoadCurrent;
        private Button but_PreloadMotors;
        private Button but_Close;
    }
}
