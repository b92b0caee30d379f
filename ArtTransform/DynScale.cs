/*
 * Shows a dialog where the user sets a new width, height and depth for a selection's bounding box
 * and picks one of nine reference points on it. Widths can be given as percentages of the current
 * extents or as absolute values. The constructor stores the extents, builds the nine points and
 * seeds the targets with the extents, so every scale starts at 1. Each text box's Validating
 * handler parses its text into a target length, and ScaleX, ScaleY and ScaleZ divide those targets
 * by the stored extents. The chosen method index is saved only when OK passes validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SettingsData;
using CaldaRen;
using ArtMessageBox;
namespace ArtTransform
{
        /// <summary>
        /// Speficy dynamic scale factors of the selected data based on the x,y,z dimensions
        /// </summary>
        /// <param name="p"> object to be scaled</param>
        /// <param name="Xmin">minimum x-dimension of the selected data</param>
        /// <param name="Ymin">minimum y-dimension of the selected data</param>
        /// <param name="Zmin">minumum z-dimension of the selected data</param>
        /// <param name="Xmax">maximum x-dimension of the selected data</param>
        /// <param name="Ymax">maximum y-dimension of the selected data</param>
        /// <param name="Zmax">maximum z-dimension of the selected data</param>
        public class DynScale : Form
        {
            #region Fields

            /// <summary>
            /// Extents of the selection, set once in the constructor; they are the denominators of
            /// the Scale properties and the base that percentage input is multiplied by.
            /// </summary>
            private double SizeOfXAxis = 0;
            private double SizeOfYAxis = 0;
            private double SizeOfZAxis = 0;
			/// <summary>
			/// Desired width of selected data
			/// </summary>
			public double TargetWidth;
            /// <summary>
            /// Desired Height of Selected data
            /// </summary>
            public double TargetHeight;
            /// <summary>
            /// Desired depth of selected data
            /// </summary>
            public double TargetDepth;
            public double ResultingMultiplerY;
            public double ResultingMultiplerZ;

            object owner;

            /// <summary>
            /// Candidate reference points built in the constructor; each button's click handler
            /// copies one of them into SetRefPointToMasterLow.
            /// </summary>
            RefPoint toplow = null; RefPoint topmid = null; RefPoint toptop = null;
            RefPoint midlow = null; RefPoint midmid = null; RefPoint midtop = null;
            RefPoint low = null; RefPoint lowmid = null; RefPoint lowtop = null;

            /// <summary>
            /// Wrappers around the nine grid buttons, used only to find which button to highlight
            /// and to keep each wrapper's selected flag.
            /// </summary>
            RefPoint[] RefList;
            /// <summary>
            /// Last button that went through RefPointSelection with a Button sender, restored when
            /// the sender is not a Button.
            /// </summary>
            private Button myPrevButton;
            /// <summary>
            /// SetRefPointToMasterLow is the current choice returned by SelectedRefPoint;
            /// SetRefPointToMasterNow keeps the choice made with the last button press, so a
            /// non-button call can roll back to it.
            /// </summary>
            private RefPoint SetRefPointToMasterLow;
            private RefPoint SetRefPointToMasterNow;
            /// <summary>
            /// Unhighlighted button colour, captured from the designer colour of toplowBtn.
            /// </summary>
            private Color myColor;
            /// <summary>
            /// Set only by OK after validation succeeds; FormClosed checks it before saving
            /// settings.
            /// </summary>
            private bool accepted;
            #endregion 

            /// <summary>
            /// The nine points form a three-by-three grid over the x-y rectangle: rows at Ymax, the
            /// y midpoint and Ymin, columns at Xmin, the x midpoint and Xmax.
            /// </summary>
            public DynScale(object p, double Xmin, double Ymin, double Zmin,
                            double Xmax, double Ymax, double Zmax)
            {
                InitializeComponent();

                owner = p;

				//Points TOP - y axis swapped
				toplow = new RefPoint(Xmin, Ymax, Zmin);
				// Midpoint example: Xmin 10 and Xmax 30 give 10 + (30 - 10) / 2 = 20.
				topmid = new RefPoint((Xmin + ((Xmax - Xmin) / 2)), Ymax, 0);
				toptop = new RefPoint(Xmax, Ymax, 0);

				//Points MIDLE
				midlow = new RefPoint(Xmin, Ymin + ((Ymax - Ymin) / 2), 0);
				midmid = new RefPoint((Xmin + ((Xmax - Xmin) / 2)), Ymin + ((Ymax - Ymin) / 2), 0);
				midtop = new RefPoint(Xmax, Ymin + ((Ymax - Ymin) / 2), 0);

				//Points LOW
				low = new RefPoint(Xmin, Ymin, 0);
				lowmid = new RefPoint((Xmin + ((Xmax - Xmin) / 2)), Ymin, 0);
				lowtop = new RefPoint(Xmax, Ymin, 0);
                
                // Targets start equal to the extents, so for Xmin 10 and Xmax 30 TargetWidth is 20
                // and ScaleX is 20 / 20 = 1.
                this.TargetWidth = SizeOfXAxis = Xmax - Xmin;
                this.TargetHeight = SizeOfYAxis = Ymax - Ymin;
                this.TargetDepth = SizeOfZAxis = Zmax - Zmin;
                
                // Read after InitializeComponent so the designer colour is already set.
                myColor = toplowBtn.BackColor;

                // Slot order mirrors the grid rows top, middle, low; RefPointSelection compares
                // buttons, not indexes.
                RefList = new RefPoint[9];
                RefList[0] = new RefPoint(toplowBtn, false);
                RefList[1] = new RefPoint(topmidBtn, false);
                RefList[2] = new RefPoint(toptopBtn, false);
                RefList[3] = new RefPoint(midlowBtn, false);
                RefList[4] = new RefPoint(midmidBtn, false);
                RefList[5] = new RefPoint(midtopBtn, false);
                RefList[6] = new RefPoint(lowlowBtn, false);
                RefList[7] = new RefPoint(lowmidBtn, false);
                RefList[8] = new RefPoint(lowtopBtn, false);

                // Matches the initial point low set below, so both start on the same corner until
                // Load clicks the centre button.
                myPrevButton = lowlowBtn;

                //Setting the current ref to retrieve selected button when it looses focus
                SetRefPointToMasterLow = low;
                SetRefPointToMasterNow = low;
                // The designer already added "%" as item 0, so the unit description becomes item
                // 1.
                methodComboBox.Items.Add(
                        CaldaRen.Enum<UnitType>.Description(SettingsData.Globals.UIUnits));
                // Setting the index raises SelectedIndexChanged, which fills the three text boxes;
                // the stored index must be 0 or 1, or the setter throws
                // ArgumentOutOfRangeException.
                methodComboBox.SelectedIndex = Properties.Settings.Default.DynScaleMethodIndex;
                accepted = false;
                
            }

            /// <summary>
            /// Gets the calculated scale X factor
            /// </summary>
            public double ScaleX
            {
                // A zero target returns 1. That is also the starting target for a zero-length
                // axis, so the division by a zero extent is not reached from the initial state.
                get {
                    if (TargetWidth == 0)
                        return 1;
                    
                    // Example: target 10 over extent 20 gives 0.5.
                    return TargetWidth / SizeOfXAxis;
                }
            }
            

            /// <summary>
            /// Gets the calculated scale Y factor
            /// </summary>
            public double ScaleY
            {
                get
                {
                    if (TargetHeight == 0 )
                        return 1;

                    return TargetHeight / SizeOfYAxis;
                    
                }
            }

            /// <summary>
            /// Gets the calculated scale Z factor
            /// </summary>
            public double ScaleZ
            {
                get
                {
                    if (TargetDepth == 0)
                        return 1;
                    
                    return TargetDepth / SizeOfZAxis;
                }
            }



            /// <summary>
            /// Gets the UNIT UN-AWARE SelectedRefPoint
            /// </summary>
            public RefPoint SelectedRefPoint
            {
                // Returns one of the nine RefPoint objects built in the constructor, in the same
                // coordinates as the bounds passed in.
                get { return this.SetRefPointToMasterLow; }
            }

            #region Events Handlers
            /// <summary>
            /// Axes with zero extent cannot be scaled, so their boxes are disabled; the first box
            /// that can be edited gets its text selected.
            /// </summary>
            private void DynScale_Load(object sender, EventArgs e)
            {
                #region Disable Dimension when zero
                if (SizeOfXAxis == 0)
                    txtWidth.Enabled = false;

                if (SizeOfYAxis == 0)
                    txtHeight.Enabled = false;
                #endregion

                if (SizeOfZAxis == 0)
                    txtDepth.Enabled = false;

                if (SizeOfXAxis != 0)
                    txtWidth.SelectAll();
                else if (SizeOfYAxis != 0)
                    txtHeight.SelectAll();
                else if (SizeOfZAxis != 0)
                    txtDepth.SelectAll();
                else
                {
                    // Every extent is zero, so the dialog closes with Cancel.
                    MessageBoxEx.Show("Nothing to transform.");
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }

                // Selects the centre point as the default and highlights its button through the
                // midmidBtn click handler.
                midmidBtn.PerformClick();
            }

            /// <summary>
            /// Highlights the chosen button in red and resets the rest. A Button sender commits the
            /// new point; any other sender restores the button and point from the last button
            /// press.
            /// </summary>
            private void RefPointSelection(object sender)
            {
                Button LowSender = (sender as Button);

                //Assigning that last button that was pressed
                if (LowSender != null)
                {
                    myPrevButton = LowSender;
                    // Records the point just set by the click handler, which is why each handler
                    // must assign SetRefPointToMasterLow before calling this.
                    SetRefPointToMasterNow = SetRefPointToMasterLow;
                }
                else
                {
                    LowSender = myPrevButton;
                    // Undoes whatever point was assigned before this call, since no button
                    // confirmed it.
                    SetRefPointToMasterLow = SetRefPointToMasterNow;
                }

                // Only the wrapper holding LowSender ends up selected; all others are cleared.
                foreach (RefPoint Li in RefList)
                {
                    if (Li.refbutton == LowSender)
                    {
                        Li.refbutton.BackColor = Color.Red;
                        Li.selected = true;
                    }
                    else
                    {
                        Li.refbutton.BackColor = myColor;
                        Li.selected = false;
                    }
                }
            }

            /// <summary>
            /// Each of the nine click handlers sets its own grid point first and then calls
            /// RefPointSelection, which relies on that order.
            /// </summary>
            private void lowlowBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = low;
                RefPointSelection(sender);
            }

            private void lowmidBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = lowmid;
                RefPointSelection(sender);
            }

            private void lowtopBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = lowtop;
                RefPointSelection(sender);
            }

            private void midlowBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = midlow;
                RefPointSelection(sender);
            }

            private void midmidBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = midmid;
                RefPointSelection(sender);
            }

            private void midtopBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = midtop;
                RefPointSelection(sender);
            }

            private void toplowBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = toplow;
                RefPointSelection(sender);
            }

            private void topmidBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = topmid;
                RefPointSelection(sender);
            }

            private void toptopBtn_Click(object sender, EventArgs e)
            {
                SetRefPointToMasterLow = toptop;
                RefPointSelection(sender);
            }

            /// <summary>
            /// Handles txtWidth. Parses its text into TargetWidth: with "%" the value is a
            /// percentage of the x extent, e.g. 50 with an extent of 20 gives 10. Otherwise the
            /// value goes through Units.toMM.
            /// </summary>
            private void ScaleHeighttxt_Validating(object sender, System.ComponentModel.CancelEventArgs e)
            {
                double p;
                if (!double.TryParse(txtWidth.Text, out p))
                {
                    // Cancelling keeps focus in the box and makes ValidateChildren fail, so OK
                    // cannot set accepted while the text is not a number.
                    e.Cancel = true;
                    txtWidth.SelectAll();
                    errorProvider1.SetError(txtWidth, "You must specify numbers only");
                }
                else
                {
                    // The item is either "%" or the unit description added in the constructor;
                    // ToUpper leaves "%" unchanged.
                    string methodText = methodComboBox.SelectedItem.ToString().ToUpper();

                    if (methodText == "%")
                        this.TargetWidth = (p / 100)*SizeOfXAxis;
                    else
                        this.TargetWidth = SettingsData.Units.toMM(p);
                }
            }

            /// <summary>
            /// Handles txtHeight, setting TargetHeight in the same way from the y extent.
            /// </summary>
            private void ScaleWidthtxt_Validating(object sender, System.ComponentModel.CancelEventArgs e)
            {
                double p;
                if (!double.TryParse(txtHeight.Text, out p))
                {
                    e.Cancel = true;
                    txtHeight.SelectAll();
                    errorProvider1.SetError(txtHeight, "You must specify numbers only");
                }
                else
                {
                    string methodText = methodComboBox.SelectedItem.ToString().ToUpper();

                    if (methodText == "%")
                        this.TargetHeight = (p / 100) * SizeOfYAxis;
                    else
                        this.TargetHeight = SettingsData.Units.toMM(p);
                    
                }
            }

            /// <summary>
            /// Wired to txtWidth; clears the error set by a failed Validating once the box passes.
            /// </summary>
            private void ScaleDepthtxt_Validated(object sender, System.EventArgs e)
            {
                Control p = sender as Control;
                if (p != null)
                {
                    errorProvider1.SetError(p, string.Empty);
                }

            }
            
            /// <summary>
            /// Wired to txtHeight; clears its error after a successful validation.
            /// </summary>
            private void ScaleHeighttxt_Validated(object sender, System.EventArgs e)
            {
                Control p = sender as Control;
                if (p != null)
                {
                    errorProvider1.SetError(p, string.Empty);
                }

            }

            /// <summary>
            /// Handles txtDepth, setting TargetDepth from the z extent or through Units.toMM.
            /// </summary>
            private void ScaleDepthtxt_Validating(object sender, System.ComponentModel.CancelEventArgs e)
            {
                double p;
                if (!double.TryParse(txtDepth.Text, out p))
                {
                    e.Cancel = true;
                    txtDepth.SelectAll();
                    errorProvider1.SetError(txtDepth, "You must specify numbers only");
                }
                else
                {

                    string methodText = methodComboBox.SelectedItem.ToString().ToUpper();

                    if (methodText == "%")
                        this.TargetDepth = (p / 100) * SizeOfZAxis;
                    else
                        this.TargetDepth = SettingsData.Units.toMM(p);
                }
            }

            /// <summary>
            /// Wired to txtWidth's Enter event, so the whole value is replaced when typing starts.
            /// </summary>
            private void ScaleHeighttxt_Enter(object sender, EventArgs e)
            {
                this.txtWidth.SelectAll();

            }

            private void ScaleWidthtxt_Enter(object sender, EventArgs e)
            {
                this.txtHeight.SelectAll();

            }

            private void ScaleDepthtxt_Enter(object sender, EventArgs e)
            {
                this.txtDepth.SelectAll();

            }

            /// <summary>
            /// ValidateChildren runs every enabled box's Validating handler, so the targets reflect
            /// the current text before accepted is set.
            /// </summary>
            private void OKbtn_Click(object sender, EventArgs e)
            {
                if (this.ValidateChildren())
                {
                    accepted = true;
                    this.Close();
                }
            }

            /// <summary>
            /// Cancelbtn has CausesValidation false, so it closes the dialog even while a box holds
            /// text that is not a number.
            /// </summary>
            private void Cancelbtn_Click(object sender, EventArgs e)
            {
                accepted = false;
                this.Close();
            }

            /// <summary>
            /// Rewrites the boxes in the new method from the current targets. Example: in "%" mode
            /// with TargetWidth 10 and extent 20, ScaleX is 0.5 and the box shows 50.
            /// </summary>
            private void methodComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                string methodText = methodComboBox.SelectedItem.ToString().ToUpper();

                if (methodText == "%")
                {
                    // A zero extent shows "100.0" instead of reading a scale for an axis that
                    // cannot change.
                    if (SizeOfXAxis == 0)
                        txtWidth.Text = "100.0";
                    else
                        txtWidth.Text = (ScaleX * 100).ToString();

                    if (SizeOfYAxis == 0)
                        txtHeight.Text = "100.0";
                    else
                        txtHeight.Text = (ScaleY * 100).ToString();

                    if (SizeOfZAxis == 0)
                        txtDepth.Text = "100.0";
                    else
                        txtDepth.Text = (ScaleZ * 100).ToString();
                }
                else
                {
                    // Absolute mode shows the targets through Units.GetString, the display
                    // counterpart of the toMM conversion used when parsing.
                    txtWidth.Text = SettingsData.Units.GetString(TargetWidth);
                    txtHeight.Text = SettingsData.Units.GetString(TargetHeight);
                    txtDepth.Text = SettingsData.Units.GetString(TargetDepth);
                }
            }

            /// <summary>
            /// Marks the request handled so it is not passed on to the parent.
            /// </summary>
            private void DynScale_HelpRequested(object sender, HelpEventArgs hlpevent)
            {
                Help.ShowHelp(this, "<help file>", HelpNavigator.KeywordIndex, "<help keyword>");
                hlpevent.Handled = true;
            }


            /// <summary>
            /// Saving only on accept means Cancel leaves the stored method index for the next
            /// dialog unchanged.
            /// </summary>
            private void DynScale_FormClosed(object sender, FormClosedEventArgs e)
            {
                if (accepted)
                {
                    Properties.Settings.Default.DynScaleMethodIndex = methodComboBox.SelectedIndex;
                    Properties.Settings.Default.Save();
                }
            }
            #endregion

            /// <summary>
            /// Disposes the designer container, which holds errorProvider1.
            /// </summary>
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
            /// Designer controls. The text boxes' Name strings and handler names do not match their
            /// roles; the wiring in InitializeComponent decides which handler serves which box.
            /// </summary>
            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.MaskedTextBox txtDepth;
            private System.Windows.Forms.GroupBox RefPointsearch;
            private System.Windows.Forms.Button lowtopBtn;
            private System.Windows.Forms.Button lowmidBtn;
            private System.Windows.Forms.Button lowlowBtn;
            private System.Windows.Forms.Button midtopBtn;
            private System.Windows.Forms.Button midmidBtn;
            private System.Windows.Forms.Button midlowBtn;
            private System.Windows.Forms.Button toptopBtn;
            private System.Windows.Forms.Button topmidBtn;
            private System.Windows.Forms.Button toplowBtn;
            private System.Windows.Forms.GroupBox ttop;
            private System.Windows.Forms.Button OKbtn;
            private System.Windows.Forms.Label heightlbl;
            private System.Windows.Forms.Label widthlbl;
            private System.Windows.Forms.MaskedTextBox txtHeight;
            private System.Windows.Forms.Button Cancelbtn;
            private System.Windows.Forms.MaskedTextBox txtWidth;
            private System.Windows.Forms.Label depthlbl;
            private System.Windows.Forms.ErrorProvider errorProvider1;
            private System.Windows.Forms.GroupBox ScaleGroup;
            private System.Windows.Forms.ComboBox methodComboBox;

            /// <summary>
            ///     Required method for Designer support - do not modify
            ///     the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                this.txtDepth = new System.Windows.Forms.MaskedTextBox();
                this.RefPointsearch = new System.Windows.Forms.GroupBox();
                this.lowtopBtn = new System.Windows.Forms.Button();
                this.lowmidBtn = new System.Windows.Forms.Button();
                this.lowlowBtn = new System.Windows.Forms.Button();
                this.midtopBtn = new System.Windows.Forms.Button();
                this.midmidBtn = new System.Windows.Forms.Button();
                this.midlowBtn = new System.Windows.Forms.Button();
                this.toptopBtn = new System.Windows.Forms.Button();
                this.topmidBtn = new System.Windows.Forms.Button();
                this.toplowBtn = new System.Windows.Forms.Button();
                this.ttop = new System.Windows.Forms.GroupBox();
                this.OKbtn = new System.Windows.Forms.Button();
                this.heightlbl = new System.Windows.Forms.Label();
                this.widthlbl = new System.Windows.Forms.Label();
                this.txtHeight = new System.Windows.Forms.MaskedTextBox();
                this.Cancelbtn = new System.Windows.Forms.Button();
                this.txtWidth = new System.Windows.Forms.MaskedTextBox();
                this.depthlbl = new System.Windows.Forms.Label();
                this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
                this.ScaleGroup = new System.Windows.Forms.GroupBox();
                this.methodComboBox = new System.Windows.Forms.ComboBox();
                this.RefPointsearch.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
                this.ScaleGroup.SuspendLayout();
                this.SuspendLayout();
                // 
                // txtDepth
                // 
                this.txtDepth.Location = new System.Drawing.Point(22, 76);
                this.txtDepth.Name = "ScaleHeighttxt";
                this.txtDepth.Size = new System.Drawing.Size(106, 20);
                this.txtDepth.TabIndex = 2;
                this.txtDepth.Text = "100.0";
                this.txtDepth.Enter += new System.EventHandler(this.ScaleDepthtxt_Enter);
                this.txtDepth.Validating += new System.ComponentModel.CancelEventHandler(this.ScaleDepthtxt_Validating);
                this.txtDepth.Validated += new System.EventHandler(this.ScaleDepthtxt_Validated);
                // 
                // RefPointsearch
                // 
                this.RefPointsearch.Controls.Add(this.lowtopBtn);
                this.RefPointsearch.Controls.Add(this.lowmidBtn);
                this.RefPointsearch.Controls.Add(this.lowlowBtn);
                this.RefPointsearch.Controls.Add(this.midtopBtn);
                this.RefPointsearch.Controls.Add(this.midmidBtn);
                this.RefPointsearch.Controls.Add(this.midlowBtn);
                this.RefPointsearch.Controls.Add(this.toptopBtn);
                this.RefPointsearch.Controls.Add(this.topmidBtn);
                this.RefPointsearch.Controls.Add(this.toplowBtn);
                this.RefPointsearch.Controls.Add(this.ttop);
                this.RefPointsearch.ForeColor = System.Drawing.SystemColors.ControlText;
                this.RefPointsearch.Location = new System.Drawing.Point(7, 145);
                this.RefPointsearch.Name = "RefPointsearch";
                this.RefPointsearch.Size = new System.Drawing.Size(147, 84);
                this.RefPointsearch.TabIndex = 1;
                this.RefPointsearch.TabStop = false;
                this.RefPointsearch.Text = "Reference point";
                // 
                // lowtopBtn
                // 
                this.lowtopBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.lowtopBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.lowtopBtn.FlatAppearance.BorderSize = 0;
                this.lowtopBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.lowtopBtn.Location = new System.Drawing.Point(124, 66);
                this.lowtopBtn.Name = "midtopBtn";
                this.lowtopBtn.Size = new System.Drawing.Size(10, 9);
                this.lowtopBtn.TabIndex = 8;
                this.lowtopBtn.UseVisualStyleBackColor = false;
                this.lowtopBtn.Click += new System.EventHandler(this.lowtopBtn_Click);
                // 
                // lowmidBtn
                // 
                this.lowmidBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.lowmidBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.lowmidBtn.FlatAppearance.BorderSize = 0;
                this.lowmidBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.lowmidBtn.Location = new System.Drawing.Point(67, 66);
                this.lowmidBtn.Name = "lowmidBtn";
                this.lowmidBtn.Size = new System.Drawing.Size(10, 9);
                this.lowmidBtn.TabIndex = 7;
                this.lowmidBtn.UseVisualStyleBackColor = false;
                this.lowmidBtn.Click += new System.EventHandler(this.lowmidBtn_Click);
                // 
                // lowlowBtn
                // 
                this.lowlowBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.lowlowBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.lowlowBtn.FlatAppearance.BorderSize = 0;
                this.lowlowBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.lowlowBtn.Location = new System.Drawing.Point(12, 66);
                this.lowlowBtn.Name = "lowlowBtn";
                this.lowlowBtn.Size = new System.Drawing.Size(10, 9);
                this.lowlowBtn.TabIndex = 6;
                this.lowlowBtn.UseVisualStyleBackColor = false;
                this.lowlowBtn.Click += new System.EventHandler(this.lowlowBtn_Click);
                // 
                // midtopBtn
                // 
                this.midtopBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.midtopBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.midtopBtn.FlatAppearance.BorderSize = 0;
                this.midtopBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.midtopBtn.Location = new System.Drawing.Point(124, 43);
                this.midtopBtn.Name = "lowtopBtn";
                this.midtopBtn.Size = new System.Drawing.Size(10, 9);
                this.midtopBtn.TabIndex = 5;
                this.midtopBtn.UseVisualStyleBackColor = false;
                this.midtopBtn.Click += new System.EventHandler(this.midtopBtn_Click);
                // 
                // midmidBtn
                // 
                this.midmidBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.midmidBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.midmidBtn.FlatAppearance.BorderSize = 0;
                this.midmidBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.midmidBtn.Location = new System.Drawing.Point(67, 43);
                this.midmidBtn.Name = "toplowBtn";
                this.midmidBtn.Size = new System.Drawing.Size(10, 9);
                this.midmidBtn.TabIndex = 4;
                this.midmidBtn.UseVisualStyleBackColor = false;
                this.midmidBtn.Click += new System.EventHandler(this.midmidBtn_Click);
                // 
                // midlowBtn
                // 
                this.midlowBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.midlowBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.midlowBtn.FlatAppearance.BorderSize = 0;
                this.midlowBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.midlowBtn.Location = new System.Drawing.Point(12, 43);
                this.midlowBtn.Name = "topmidBtn";
                this.midlowBtn.Size = new System.Drawing.Size(10, 9);
                this.midlowBtn.TabIndex = 3;
                this.midlowBtn.UseVisualStyleBackColor = false;
                this.midlowBtn.Click += new System.EventHandler(this.midlowBtn_Click);
                // 
                // toptopBtn
                // 
                this.toptopBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.toptopBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.toptopBtn.FlatAppearance.BorderSize = 0;
                this.toptopBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.toptopBtn.Location = new System.Drawing.Point(124, 21);
                this.toptopBtn.Name = "toptopBtn";
                this.toptopBtn.Size = new System.Drawing.Size(10, 9);
                this.toptopBtn.TabIndex = 2;
                this.toptopBtn.UseVisualStyleBackColor = false;
                this.toptopBtn.Click += new System.EventHandler(this.toptopBtn_Click);
                // 
                // topmidBtn
                // 
                this.topmidBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.topmidBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.topmidBtn.FlatAppearance.BorderSize = 0;
                this.topmidBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.topmidBtn.Location = new System.Drawing.Point(67, 21);
                this.topmidBtn.Name = "midlowBtn";
                this.topmidBtn.Size = new System.Drawing.Size(10, 9);
                this.topmidBtn.TabIndex = 1;
                this.topmidBtn.UseVisualStyleBackColor = false;
                this.topmidBtn.Click += new System.EventHandler(this.topmidBtn_Click);
                // 
                // toplowBtn
                // 
                this.toplowBtn.BackColor = System.Drawing.SystemColors.ControlDark;
                this.toplowBtn.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
                this.toplowBtn.FlatAppearance.BorderSize = 0;
                this.toplowBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                this.toplowBtn.ForeColor = System.Drawing.SystemColors.Control;
                this.toplowBtn.Location = new System.Drawing.Point(12, 21);
                this.toplowBtn.Name = "midmidBtn";
                this.toplowBtn.Size = new System.Drawing.Size(10, 9);
                this.toplowBtn.TabIndex = 0;
                this.toplowBtn.UseVisualStyleBackColor = false;
                this.toplowBtn.Click += new System.EventHandler(this.toplowBtn_Click);
                // 
                // ttop
                // 
                this.ttop.Location = new System.Drawing.Point(16, 18);
                this.ttop.Name = "ttop";
                this.ttop.Size = new System.Drawing.Size(113, 52);
                this.ttop.TabIndex = 0;
                this.ttop.TabStop = false;
                // 
                // OKbtn
                // 
                this.OKbtn.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.OKbtn.Location = new System.Drawing.Point(7, 235);
                this.OKbtn.Name = "OKbtn";
                this.OKbtn.Size = new System.Drawing.Size(70, 22);
                this.OKbtn.TabIndex = 2;
                this.OKbtn.Text = "OK";
                this.OKbtn.UseVisualStyleBackColor = true;
                this.OKbtn.Click += new System.EventHandler(this.OKbtn_Click);
                // 
                // heightlbl
                // 
                this.heightlbl.AutoSize = true;
                this.heightlbl.Location = new System.Drawing.Point(3, 20);
                this.heightlbl.Name = "heightlbl";
                this.heightlbl.Size = new System.Drawing.Size(17, 13);
                this.heightlbl.TabIndex = 0;
                this.heightlbl.Text = "Width:";
                // 
                // widthlbl
                // 
                this.widthlbl.AutoSize = true;
                this.widthlbl.ForeColor = System.Drawing.SystemColors.ControlText;
                this.widthlbl.Location = new System.Drawing.Point(3, 79);
                this.widthlbl.Name = "widthlbl";
                this.widthlbl.Size = new System.Drawing.Size(17, 13);
                this.widthlbl.TabIndex = 4;
                this.widthlbl.Text = "Depth:";
                // 
                // txtHeight
                // 
                this.txtHeight.Location = new System.Drawing.Point(22, 47);
                this.txtHeight.Name = "ScaleWidthtxt";
                this.txtHeight.Size = new System.Drawing.Size(106, 20);
                this.txtHeight.TabIndex = 1;
                this.txtHeight.Text = "100.0";
                this.txtHeight.Enter += new System.EventHandler(this.ScaleWidthtxt_Enter);
                this.txtHeight.Validating += new System.ComponentModel.CancelEventHandler(this.ScaleWidthtxt_Validating);
                this.txtHeight.Validated += new System.EventHandler(this.ScaleHeighttxt_Validated);
                // 
                // Cancelbtn
                // 
                this.Cancelbtn.CausesValidation = false;
                this.Cancelbtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Cancelbtn.Location = new System.Drawing.Point(84, 235);
                this.Cancelbtn.Name = "Cancelbtn";
                this.Cancelbtn.Size = new System.Drawing.Size(70, 22);
                this.Cancelbtn.TabIndex = 3;
                this.Cancelbtn.Text = "Cancel";
                this.Cancelbtn.UseVisualStyleBackColor = true;
                this.Cancelbtn.Click += new System.EventHandler(this.Cancelbtn_Click);
                // 
                // txtWidth
                // 
                this.txtWidth.Location = new System.Drawing.Point(22, 17);
                this.txtWidth.Name = "ScaleDepthtxt";
                this.txtWidth.Size = new System.Drawing.Size(106, 20);
                this.txtWidth.TabIndex = 0;
                this.txtWidth.Text = "100.0";
                this.txtWidth.Enter += new System.EventHandler(this.ScaleHeighttxt_Enter);
                this.txtWidth.Validating += new System.ComponentModel.CancelEventHandler(this.ScaleHeighttxt_Validating);
                this.txtWidth.Validated += new System.EventHandler(this.ScaleDepthtxt_Validated);
                // 
                // depthlbl
                // 
                this.depthlbl.AutoSize = true;
                this.depthlbl.Location = new System.Drawing.Point(3, 50);
                this.depthlbl.Name = "depthlbl";
                this.depthlbl.Size = new System.Drawing.Size(17, 13);
                this.depthlbl.TabIndex = 2;
                this.depthlbl.Text = "Height:";
                // 
                // errorProvider1
                // 
                this.errorProvider1.ContainerControl = this;
                // 
                // ScaleGroup
                // 
                this.ScaleGroup.Controls.Add(this.methodComboBox);
                this.ScaleGroup.Controls.Add(this.txtDepth);
                this.ScaleGroup.Controls.Add(this.txtHeight);
                this.ScaleGroup.Controls.Add(this.txtWidth);
                this.ScaleGroup.Controls.Add(this.depthlbl);
                this.ScaleGroup.Controls.Add(this.heightlbl);
                this.ScaleGroup.Controls.Add(this.widthlbl);
                this.ScaleGroup.Location = new System.Drawing.Point(7, 4);
                this.ScaleGroup.Name = "ScaleGroup";
                this.ScaleGroup.Size = new System.Drawing.Size(147, 135);
                this.ScaleGroup.TabIndex = 0;
                this.ScaleGroup.TabStop = false;
                this.ScaleGroup.Text = "Scale X, Y, Z";
                // 
                // methodComboBox
                // 
                this.methodComboBox.FormattingEnabled = true;
                this.methodComboBox.Items.AddRange(new object[] {
            "%"});
                this.methodComboBox.Location = new System.Drawing.Point(22, 102);
                this.methodComboBox.Name = "methodComboBox";
                this.methodComboBox.Size = new System.Drawing.Size(106, 21);
                this.methodComboBox.TabIndex = 5;
                this.methodComboBox.SelectedIndexChanged += new System.EventHandler(this.methodComboBox_SelectedIndexChanged);
                // 
                // DynScale
                // 
                this.AcceptButton = this.OKbtn;
                this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                this.AutoSize = true;
                this.CancelButton = this.Cancelbtn;
                this.ClientSize = new System.Drawing.Size(163, 269);
                this.ControlBox = false;
                this.Controls.Add(this.RefPointsearch);
                this.Controls.Add(this.OKbtn);
                this.Controls.Add(this.Cancelbtn);
                this.Controls.Add(this.ScaleGroup);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                this.Name = "DynScale";
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                this.Text = "Scale X, Y, Z";
                this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynScale_FormClosed);
                this.Load += new System.EventHandler(this.DynScale_Load);
                this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynScale_HelpRequested);
                this.RefPointsearch.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
                this.ScaleGroup.ResumeLayout(false);
                this.ScaleGroup.PerformLayout();
                this.ResumeLayout(false);

            }
            #endregion
        }

}
