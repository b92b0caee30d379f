/*
 * Builds the Dynamic Move dialog, which produces an X/Y offset in one of two modes: "Move" returns
 * the typed coordinates as they are, while "Offset" subtracts a reference point from them. The
 * constructor precomputes nine compass points (corners, edge midpoints, centre) for each of three
 * bounding boxes, and the two checkboxes pick which box is used. The compass buttons set a numeric
 * ID, and refpointForCurrentActive maps that ID plus the checkbox state to one stored point. Text
 * boxes are parsed in the Validating handlers into shared fields. Mode, move values and checkbox
 * states are restored from application settings on load and written back only when the dialog is
 * closed through OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SettingsData;
using System.Diagnostics.CodeAnalysis;
using ArtDisplay;
using ArtTransform.Properties;
using CydeDor;

namespace ArtTransform
{
    public partial class DynMove : System.Windows.Forms.Form
    {
        /// <summary>
        /// Picks which of the three bounds sets passed to the constructor supplies the reference
        /// points: the basic bounds, the toolpath bounds, or the toolpath-with-lead-in bounds.
        /// </summary>
        private enum ActualBounds
        {
            Normal,
            Toolpath,
            ToolpathAndLeadin
        }

        /// <summary>
        /// Coordinates used in "Move" mode; they are read from settings on load, replaced by
        /// validated X/Y input, and saved on OK.
        /// </summary>
        private double moveX;
		private double moveY;
		private double moveZ;
		
		/// <summary>
		/// Target coordinates in "Offset" mode; CalculateAndSetOffsets resets them to the selected
		/// reference point, and the Validating handlers overwrite them with typed input.
		/// </summary>
		private double offsetX;
		private double offsetY;
		
		private object parent;
		
		/// <summary>
		/// The compass button drawn red while in offset mode; it starts as SW so a fresh dialog
		/// highlights the same point as ID 7.
		/// </summary>
		private Button currentActive;
		/// <summary>
		/// Selected compass point as 1–9, in row order NW, N, NE, W, C, E, SW, S, SE;
		/// refpointForCurrentActive throws for any other value.
		/// </summary>
		private int currentActiveSettingsID = 7;
		
		/// <summary>
		/// Points from the basic bounds; the "2" set below comes from the toolpath bounds and the
		/// "3" set from the toolpath-and-lead-in bounds.
		/// </summary>
		private RefPoint refpointNW;
		private RefPoint refpointN;
		private RefPoint refpointNE;
		
		private RefPoint refpointW;
		private RefPoint refpointC;
		private RefPoint refpointE;
		
		private RefPoint refpointSW;
		private RefPoint refpointS;
		private RefPoint refpointSE;
		

		private RefPoint refpointNW2;
		private RefPoint refpointN2;
		private RefPoint refpointNE2;
		
		private RefPoint refpointW2;
		private RefPoint refpointC2;
		private RefPoint refpointE2;
		
		private RefPoint refpointSW2;
		private RefPoint refpointS2;
		private RefPoint refpointSE2;
		

		private RefPoint refpointNW3;
		private RefPoint refpointN3;
		private RefPoint refpointNE3;
		
		private RefPoint refpointW3;
		private RefPoint refpointC3;
		private RefPoint refpointE3;
		
		private RefPoint refpointSW3;
		private RefPoint refpointS3;
		private RefPoint refpointSE3;

		/// <summary>
		/// Wraps the nine compass buttons so UpdateControls can enable and recolour them in one
		/// loop; index is the settings ID minus one.
		/// </summary>
		private RefPoint[] refpointButton;
		
		/// <summary>
		/// Captured from NW after InitializeComponent so unselected buttons can return to their
		/// designer colour.
		/// </summary>
		private System.Drawing.Color defaultColor;
		/// <summary>
		/// Set only by OK_Click after validation passes; DynMove_FormClosed writes settings only
		/// when it is true.
		/// </summary>
		private bool saveOnFormClose;
		
		public DynMove()
		{
            this.InitializeComponent();
		}

        /// <summary>
        /// Each set of nine points uses min, max and midpoint of its bounds with Z fixed at 0; for
        /// example XMin=0, XMax=100, YMin=0, YMax=50 gives N=(50,50), C=(50,25), SE=(100,0).
        /// </summary>
        public DynMove(object parent, Bounds basicBounds, Bounds toolpathBounds, Bounds toolpathAndLeadinBounds)
        {	
        	this.InitializeComponent();
            this.parent = parent;
            refpointNW = new RefPoint(basicBounds.XMin, basicBounds.YMax, 0);
            refpointN = new RefPoint((basicBounds.XMax + basicBounds.XMin) / 2, basicBounds.YMax, 0);
            refpointNE = new RefPoint(basicBounds.XMax, basicBounds.YMax, 0);

            refpointW = new RefPoint(basicBounds.XMin, (basicBounds.YMax + basicBounds.YMin) / 2, 0);
            refpointC = new RefPoint((basicBounds.XMax + basicBounds.XMin) / 2, (basicBounds.YMax + basicBounds.YMin) / 2, 0);
            refpointE = new RefPoint(basicBounds.XMax, (basicBounds.YMax + basicBounds.YMin) / 2, 0);

            refpointSW = new RefPoint(basicBounds.XMin, basicBounds.YMin, 0);
            refpointS = new RefPoint((basicBounds.XMax + basicBounds.XMin) / 2, basicBounds.YMin, 0);
            refpointSE = new RefPoint(basicBounds.XMax, basicBounds.YMin, 0);
            
            // for toolpath
            
            refpointNW2 = new RefPoint(toolpathBounds.XMin, toolpathBounds.YMax, 0);
            refpointN2 = new RefPoint((toolpathBounds.XMax + toolpathBounds.XMin) / 2, toolpathBounds.YMax, 0);
            refpointNE2 = new RefPoint(toolpathBounds.XMax, toolpathBounds.YMax, 0);

            refpointW2 = new RefPoint(toolpathBounds.XMin, (toolpathBounds.YMax + toolpathBounds.YMin) / 2, 0);
            refpointC2 = new RefPoint((toolpathBounds.XMax + toolpathBounds.XMin) / 2, (toolpathBounds.YMax + toolpathBounds.YMin) / 2, 0);
            refpointE2 = new RefPoint(toolpathBounds.XMax, (toolpathBounds.YMax + toolpathBounds.YMin) / 2, 0);

            refpointSW2 = new RefPoint(toolpathBounds.XMin, toolpathBounds.YMin, 0);
            refpointS2 = new RefPoint((toolpathBounds.XMax + toolpathBounds.XMin) / 2, toolpathBounds.YMin, 0);
            refpointSE2 = new RefPoint(toolpathBounds.XMax, toolpathBounds.YMin, 0);
            
            // for toolpath w/leadins
            
            refpointNW3 = new RefPoint(toolpathAndLeadinBounds.XMin, toolpathAndLeadinBounds.YMax, 0);
            refpointN3 = new RefPoint((toolpathAndLeadinBounds.XMax + toolpathAndLeadinBounds.XMin) / 2, toolpathAndLeadinBounds.YMax, 0);
            refpointNE3 = new RefPoint(toolpathAndLeadinBounds.XMax, toolpathAndLeadinBounds.YMax, 0);

            refpointW3 = new RefPoint(toolpathAndLeadinBounds.XMin, (toolpathAndLeadinBounds.YMax + toolpathAndLeadinBounds.YMin) / 2, 0);
            refpointC3 = new RefPoint((toolpathAndLeadinBounds.XMax + toolpathAndLeadinBounds.XMin) / 2, (toolpathAndLeadinBounds.YMax + toolpathAndLeadinBounds.YMin) / 2, 0);
            refpointE3 = new RefPoint(toolpathAndLeadinBounds.XMax, (toolpathAndLeadinBounds.YMax + toolpathAndLeadinBounds.YMin) / 2, 0);

            refpointSW3 = new RefPoint(toolpathAndLeadinBounds.XMin, toolpathAndLeadinBounds.YMin, 0);
            refpointS3 = new RefPoint((toolpathAndLeadinBounds.XMax + toolpathAndLeadinBounds.XMin) / 2, toolpathAndLeadinBounds.YMin, 0);
            refpointSE3 = new RefPoint(toolpathAndLeadinBounds.XMax, toolpathAndLeadinBounds.YMin, 0);

            moveX = 0;
            moveY = 0;
            moveZ = 0;
            
            defaultColor = NW.BackColor;
            refpointButton = new RefPoint[9];
            refpointButton[0] = new RefPoint(NW, false);
            refpointButton[1] = new RefPoint(N, false);
            refpointButton[2] = new RefPoint(NE, false);
            refpointButton[3] = new RefPoint(W, false);
            refpointButton[4] = new RefPoint(C, false);
            refpointButton[5] = new RefPoint(E, false);
            refpointButton[6] = new RefPoint(SW, false);
            refpointButton[7] = new RefPoint(S, false);
            refpointButton[8] = new RefPoint(SE, false);
            
            currentActive = SW;
            currentActiveSettingsID = 7;
            saveOnFormClose = false;
        }

		/// <summary>
		/// Lead-ins only matter when toolpaths are included; with toolpaths unchecked the result is
		/// Normal whatever the lead-in box shows.
		/// </summary>
		private DynMove.ActualBounds currentActualBounds ()
		{
			if (cbIncludeToolpaths.Checked) {
					if (cbIncludeLeadins.Checked) {
						return ActualBounds.ToolpathAndLeadin;
					}
					else {
						return ActualBounds.Toolpath;
					}
				}
				else {
					return ActualBounds.Normal;
				}
		}
		
		/// <summary>
		/// This and the eight sibling methods below return the same compass point from the set
		/// chosen by ab; the fallback after the switch returns the basic-bounds point.
		/// </summary>
		private RefPoint NWForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointNW;
				case ActualBounds.Toolpath:
					return refpointNW2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointNW3;
			}
			return refpointNW;
		}
		
		private RefPoint NForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointN;
				case ActualBounds.Toolpath:
					return refpointN2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointN3;
			}
			return refpointN;
		}
		
		private RefPoint NEForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointNE;
				case ActualBounds.Toolpath:
					return refpointNE2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointNE3;
			}
			return refpointNE;
		}
		
		private RefPoint WForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointW;
				case ActualBounds.Toolpath:
					return refpointW2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointW3;
			}
			return refpointW;
		}
		
		private RefPoint CForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointC;
				case ActualBounds.Toolpath:
					return refpointC2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointC3;
			}
			return refpointC;
		}
		
		private RefPoint EForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointE;
				case ActualBounds.Toolpath:
					return refpointE2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointE3;
			}
			return refpointE;
		}
		
		private RefPoint SWForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointSW;
				case ActualBounds.Toolpath:
					return refpointSW2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointSW3;
			}
			return refpointSW;
		}
		
		private RefPoint SForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointS;
				case ActualBounds.Toolpath:
					return refpointS2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointS3;
			}
			return refpointS;
		}
		
		private RefPoint SEForCurrentBounds(ActualBounds ab) {
			switch (ab) {
				case ActualBounds.Normal:
					return refpointSE;
				case ActualBounds.Toolpath:
					return refpointSE2;
				case ActualBounds.ToolpathAndLeadin:
					return refpointSE3;
			}
			return refpointSE;
		}
		
		/// <summary>
		/// Re-reads the checkboxes on every call, so toggling them changes the returned point
		/// without changing the selected ID.
		/// </summary>
		private RefPoint refpointForCurrentActive ()
		{
			switch(currentActiveSettingsID) {
				case 1:
					return NWForCurrentBounds(currentActualBounds());
				case 2:
					return NForCurrentBounds(currentActualBounds());
				case 3:
					return NEForCurrentBounds(currentActualBounds());
				case 4:
					return WForCurrentBounds(currentActualBounds());
				case 5:
					return CForCurrentBounds(currentActualBounds());
				case 6:
					return EForCurrentBounds(currentActualBounds());
				case 7:
					return SWForCurrentBounds(currentActualBounds());
				case 8:
					return SForCurrentBounds(currentActualBounds());
				case 9:
					return SEForCurrentBounds(currentActualBounds());
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// In offset mode the result is typed target minus reference point: with C at X=50 and
		/// offsetX 200 this returns 150; if the user edits nothing, offsetX equals the reference X
		/// and the result is 0.
		/// </summary>
		public double XOffset
        {
            get
            {
                if (rbOffset.Checked)
                {
                    return offsetX - refpointForCurrentActive ().X;
                }
                return moveX;

            }
        }

        public double YOffset
        {
            get
            {
                if (rbOffset.Checked)
                {
                    return offsetY - refpointForCurrentActive ().Y;
                }
                return moveY;

            }
        }

        /// <summary>
        /// Always 0; moveZ is loaded and saved but never returned here.
        /// </summary>
        public double ZOffset
        {
            get { return 0;}
        }
		
		public RefPoint SelectedRefPoint {
			get {
				return refpointForCurrentActive ();
			}
		}

		/// <summary>
		/// Setting the radio buttons and checkboxes here fires their change handlers, which call
		/// UpdateControls before moveX/moveY are loaded, so the final UpdateControls(null) is what
		/// shows the restored values.
		/// </summary>
		private void DynMove_Load(object sender, EventArgs e)
        {
            // The stored flag is true for absolute ("Move") mode, so the offset button gets its
            // inverse.
            rbOffset.Checked = !ArtTransform.Properties.Settings.Default.MoveOffsetOrAbsolute;
            rbAbsolute.Checked = ArtTransform.Properties.Settings.Default.MoveOffsetOrAbsolute;

            moveX = ArtTransform.Properties.Settings.Default.MoveX;
            moveY = ArtTransform.Properties.Settings.Default.MoveY;
            moveZ = ArtTransform.Properties.Settings.Default.MoveZ;
            
            cbIncludeToolpaths.Checked = ArtTransform.Properties.Settings.Default.IncludeToolpaths;
            cbIncludeLeadins.Checked = ArtTransform.Properties.Settings.Default.IncludeLeadins;
            
            UpdateControls(null);
            
            currentX.Focus();
            currentX.SelectAll();
            
        }

        /// <summary>
        /// sender is a compass button or null; null keeps the previous highlight in offset mode,
        /// while in move mode it leaves focusTo null so every button gets the default colour.
        /// </summary>
        void UpdateControls(object sender)
        {
        	Button focusTo = (Button)sender;
            if (rbOffset.Checked)
            {
            	if (sender != null) {
            		currentActive = focusTo;
            	}
            	else {
            		focusTo = currentActive;
            	}
            	// Offset mode writes the reference point into the text boxes and into
            	// offsetX/offsetY; move mode shows moveX/moveY instead.
            	gbBottom.ForeColor = gbCurrentMove.ForeColor;
                CalculateAndSetOffsets();
            }
            else
            {
            	gbBottom.ForeColor = System.Drawing.Color.Gray;
            	SetLoadValues();
            }
            
            // Buttons are enabled only in offset mode, and exactly the button matching focusTo is
            // marked red and selected.
            foreach(RefPoint r in refpointButton) {
            	r.refbutton.Enabled = rbOffset.Checked;
            	if (r.refbutton == focusTo) {
            		r.refbutton.BackColor = Color.Red;
            		r.selected = true;
            	}
            	else {
            		r.refbutton.BackColor = defaultColor;
            		r.selected = false;
            	}
            }
            
           
           
        }
        
        /// <summary>
        /// Z is blanked because the Z box is disabled and never parsed.
        /// </summary>
        void SetLoadValues()
        {
            currentX.Text = Units.GetFString(moveX);
            currentY.Text = Units.GetFString(moveY);
            currentZ.Text = string.Empty;
        }

        /// <summary>
        /// Storing the point in offsetX/offsetY as well as showing it means XOffset and YOffset
        /// return 0 until the user types a different value.
        /// </summary>
        void CalculateAndSetOffsets()
        {
            currentX.Text = Units.GetFString(refpointForCurrentActive ().X);
            currentY.Text = Units.GetFString(refpointForCurrentActive ().Y);
            currentZ.Text = string.Empty;
            offsetX = refpointForCurrentActive().X;
            offsetY = refpointForCurrentActive().Y;
        }

        /// <summary>
        /// Each compass handler records its ID, then refreshes with the clicked button as sender so
        /// it becomes the highlighted one.
        /// </summary>
        private void NW_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 1;
            UpdateControls(sender);
        }

        private void N_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 2;
            UpdateControls(sender);
        }

        private void W_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 4;
            UpdateControls(sender);
        }

        private void E_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 6;
            UpdateControls(sender);
        }

        private void SW_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 7;
            UpdateControls(sender);
        }

        private void S_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 8;
            UpdateControls(sender);
        }

        private void SE_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 9;
            UpdateControls(sender);
        }

        private void NE_Click(object sender, EventArgs e)
        {
        	currentActiveSettingsID = 3;
            UpdateControls(sender);
        }

        /// <summary>
        /// Fires for both radio buttons because only rbOffset is wired to it and unchecking either
        /// one changes rbOffset; enabling the toolpath box also triggers
        /// cbIncludeToolpaths_EnabledChanged, which sets the lead-in box.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            cbIncludeToolpaths.Enabled = rbOffset.Checked;
            if (rbOffset.Checked)
            {
                gbCurrentMove.Text = "Select offset point to calculate offset from last";
            }
            else
            {
                gbCurrentMove.Text = "Dynamic Move Coordinates";
            }
            UpdateControls(null);
        }

        private void C_Click(object sender, EventArgs e)
        {
            currentActiveSettingsID = 5;
            UpdateControls(sender);
        }

        /// <summary>
        /// ValidateChildren runs every Validating handler, which stores parsed values; if any
        /// cancels, the dialog stays open and settings are not flagged for saving.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            if (this.ValidateChildren())
            {
                saveOnFormClose = true;
                this.Close();
            }
        }
		
        /// <summary>
        /// Clears the error icon set by a failed parse once the field passes.
        /// </summary>
        void currentX_Validated(object sender, EventArgs e)
        {
        	Control ctrl = null;
        	if (sender is Control) {
        		ctrl = (Control)sender;
        	}
        	if (ctrl != null) {
        		errorProvider1.SetError(ctrl, string.Empty);
        	}
        }
		
        /// <summary>
        /// A parse failure cancels, so focus stays on the box with its text selected; Close has
        /// CausesValidation off so Cancel still works. A valid value is stored through Units.toMM
        /// into offsetX or moveX depending on the mode.
        /// </summary>
        void currentX_Validating(object sender, CancelEventArgs e)
        {
			bool result = false;
			double value;
			result = Double.TryParse(currentX.Text, out value);
			if (!result) {
				e.Cancel = true;
				currentX.SelectAll();
				errorProvider1.SetError(currentX, "Incorrect X value");
				return;
			}
			if (rbOffset.Checked) {
				offsetX = Units.toMM(value);
			}
			else {
				moveX = Units.toMM(value);
			}
        }

        void currentY_Validated(object sender, EventArgs e)
        {
        	Control ctrl = null;
        	if (sender is Control) {
        		ctrl = (Control)sender;
        	}
        	if (ctrl != null) {
        		errorProvider1.SetError(ctrl,string.Empty);
        	}
        }

        /// <summary>
        /// Same as the X handler, storing into offsetY or moveY.
        /// </summary>
        void currentY_Validating(object sender, CancelEventArgs e)
        {
			bool result = false;
			double value;
			result = Double.TryParse(currentY.Text, out value);
			if (!result) {
				e.Cancel = true;
				currentY.SelectAll();
				errorProvider1.SetError(currentY, "Incorrect Y value");
				return;
			}
			if (rbOffset.Checked) {
				offsetY = Units.toMM(value);
			}
			else {
				moveY = Units.toMM(value);
			}
        }

        private void currentY_Enter(object sender, EventArgs e)
        {
            currentY.SelectAll();
        }

        private void currentX_Enter(object sender, EventArgs e)
        {
            currentX.SelectAll();
        }

        private void currentZ_Enter(object sender, EventArgs e)
        {
            currentZ.SelectAll();
        }

        /// <summary>
        /// Clearing the flag ensures nothing is saved on cancel.
        /// </summary>
        private void Close_Click(object sender, EventArgs e)
        {
        	saveOnFormClose = false;
            this.Close();
        }

        /// <summary>
        /// In move mode both boxes are disabled again; the refresh follows because the bounds set,
        /// and so the reference point shown, depends on this box.
        /// </summary>
        private void cbIncludeToolpaths_CheckedChanged(object sender, EventArgs e)
        {
            if (rbOffset.Checked)
            {
                cbIncludeLeadins.Enabled = cbIncludeToolpaths.Checked;
            }
            else
            {
                cbIncludeToolpaths.Enabled = false;
                cbIncludeLeadins.Enabled = false;
            }
            UpdateControls(null);
        }

        private void cbIncludeLeadins_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls(null);
        }

        /// <summary>
        /// Keeps the lead-in box usable only while the toolpath box is both enabled and checked.
        /// </summary>
        private void cbIncludeToolpaths_EnabledChanged(object sender, EventArgs e)
        {
            if (cbIncludeToolpaths.Enabled)
            {
                cbIncludeLeadins.Enabled = cbIncludeToolpaths.Checked;
            }
            else
            {
                cbIncludeLeadins.Enabled = false;
            }
        }

        /// <summary>
        /// Offset-mode targets are not saved; only the mode, move coordinates and checkbox states
        /// persist.
        /// </summary>
        private void DynMove_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (saveOnFormClose)
            {
                ArtTransform.Properties.Settings.Default.MoveOffsetOrAbsolute = rbAbsolute.Checked;
                ArtTransform.Properties.Settings.Default.MoveX = moveX;
                ArtTransform.Properties.Settings.Default.MoveY = moveY;
                ArtTransform.Properties.Settings.Default.MoveZ = moveZ;
                ArtTransform.Properties.Settings.Default.IncludeToolpaths = cbIncludeToolpaths.Checked;
                ArtTransform.Properties.Settings.Default.IncludeLeadins = cbIncludeLeadins.Checked;
                ArtTransform.Properties.Settings.Default.Save();
            }
        }

        private void DynMove_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Opens the keyword index of the help file at the "Dynamic Move" entry; Handled stops
            // the event going further.
            Help.ShowHelp(this, "Help.chm", HelpNavigator.KeywordIndex, "Dynamic Move");
            hlpevent.Handled = true;
        }
		
        
    }
}
