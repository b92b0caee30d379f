/*
 * Lets the user steer the point being drawn in FormDraw.Instance by typing three values, either X,
 * Y and Z or angle, distance and Z, which are converted and sent through Execute as text commands.
 * Edits send live position commands while the mouse is over the window. The Set button sends a
 * node-adding command and then rewrites the fields in a canonical form. A timer works in the other
 * direction, reading the line type and the position back into the buttons and fields. Every path
 * reads the mode radios and the pin check box to decide what to send or show.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CydeDor;
using SettingsData;

namespace ArtDraw
{
    /// <summary>
    /// Tool window that feeds typed coordinates to FormDraw.Instance and, on every timer tick,
    /// copies the live drawing state back into its fields and buttons.
    /// </summary>
    public class DynDrawingTools : Form
    {
        /// <summary>
        /// Stays between -1 and 1, so each move of the mouse into or out of the window triggers at
        /// most two focus changes instead of one on every tick.
        /// </summary>
        private int _lostFocusCount;
        /// <summary>
        /// Owns the error provider and the timer, so disposing it in Dispose releases both.
        /// </summary>
        private System.ComponentModel.IContainer _components;
        private System.Windows.Forms.TextBox _xInput;
        private System.Windows.Forms.Button _setCommandButton;
        private System.Windows.Forms.RadioButton _splineButton;
        private System.Windows.Forms.RadioButton _arcEndPointButton;
        private System.Windows.Forms.Button _finishShapeCommand;
        private System.Windows.Forms.Button _finishShapeAndJoinCommandButton;
        private System.Windows.Forms.Button _cancelShapeCommand;
        private System.Windows.Forms.Button _deleteLastNodeButton;
        private System.Windows.Forms.RadioButton _lineTypeButton;
        private System.Windows.Forms.TextBox _zInput;
        private System.Windows.Forms.TextBox _yInput;
        private System.Windows.Forms.Label _zLabel;
        private System.Windows.Forms.Label _distanceLabel;
        private System.Windows.Forms.Label _axisLabel;
        private System.Windows.Forms.ErrorProvider _potentialErrorProvider;
        private System.Windows.Forms.CheckBox _pinAxesCheck;
        private System.Windows.Forms.RadioButton _polarRadio;
        private System.Windows.Forms.RadioButton _cartesianRadio;
        private System.Windows.Forms.Panel _lineTypePanel;
        /// <summary>
        /// No Interval is set, so the Windows Forms default of 100 ms applies. The timer is enabled
        /// in InitializeComponent, so ticks start with the message loop and do not wait for Load.
        /// </summary>
        private System.Windows.Forms.Timer _updateTimer;
        private System.Windows.Forms.Button _cancelCommandButton;

        /// <summary>
        /// Builds the controls only. Load attaches the edit handlers and picks polar mode.
        /// </summary>
        public DynDrawingTools()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both mode radios raise this on every switch, one unchecking and one checking, but both
        /// calls read _cartesianRadio and so set the same texts.
        /// </summary>
        private void _selectCanRadio_CheckedChanged(object sender, EventArgs e)
        {
            // _zLabel gets the same text in both modes; only the first two captions and the pin
            // caption differ.
            if (_cartesianRadio.Checked)
            {
                _axisLabel.Text = UIStrings.X_STR;
                _distanceLabel.Text = UIStrings.Y_STR;
                _zLabel.Text = UIStrings.Z_STR;
                _pinAxesCheck.Text = UIStrings.PIN_AXES;
            }
            else
            {
                _axisLabel.Text = UIStrings.ANGLE_STR;
                _distanceLabel.Text = UIStrings.DISTANCE_STR;
                _zLabel.Text = UIStrings.Z_STR;
                _pinAxesCheck.Text = UIStrings.PIN_LENGTH;
            }
        }

        private void DynDrawingTools_Load(object sender, EventArgs e)
        {
            // Handlers are attached here once, before the mode is set. Every later Clear must be
            // matched by exactly one Restore, or each edit would be sent twice or not at all.
            RestoreDynamicParameterEvents();
            // The radios start unchecked, so this changes the state and raises
            // _selectCanRadio_CheckedChanged. That replaces the designer's label captions and sets
            // the pin caption, which in turn re-centres the check box.
            _polarRadio.Checked = true;
        }

        private void _xInput_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            bool success = false;
            double d = 0;
            // Validation uses double.TryParse, while the send paths parse with
            // SettingsData.Units.TryParse, so the two checks are separate calls.
            success = (double.TryParse(tb.Text, out d));
            if (!success)
            {
                // Focus stays in the box until double.TryParse accepts its text.
                e.Cancel = true; // this will stop the input of other control invalid values
                tb.SelectAll();
                _potentialErrorProvider.SetError(tb, UIStrings.ERROR_NUMBER_MUST_BE_SUPPLIED);
            }
        }

        private void _xInput_Validated(object sender, EventArgs e)
        {
            // Clears the error on every control, not only the sender.
            _potentialErrorProvider.Clear();
        }

        /// <summary>
        /// Removing a handler that is not attached leaves the event unchanged, so an extra Clear
        /// does no harm. An extra Restore adds a second subscription.
        /// </summary>
        private void ClearDynamicParameterEvents()
        {
            _xInput.TextChanged -= new EventHandler(Point_TextChanged);
            _yInput.TextChanged -= new EventHandler(Point_TextChanged);
            _zInput.TextChanged -= new EventHandler(Point_TextChanged);
        }

        private void RestoreDynamicParameterEvents()
        {
            _xInput.TextChanged += new EventHandler(Point_TextChanged);
            _yInput.TextChanged += new EventHandler(Point_TextChanged);
            _zInput.TextChanged += new EventHandler(Point_TextChanged);
        }

        /// <summary>
        /// Sends nothing unless all three fields parse.
        /// </summary>
        private void Point_TextChanged(object sender, EventArgs e)
        {
            // not a key stroke
            if (!Bounds.Contains(Control.MousePosition))
                return;
            // spurious event at loadup
            if (FormDraw.Instance == null)
                return;

            // The three values come from all three fields, not just the sender, so typing in any
            // one box resends the whole point.
            double d1, d2, d3;

            if (SettingsData.Units.TryParse(_xInput.Text, out d1)
                && SettingsData.Units.TryParse(_yInput.Text, out d2)
                && SettingsData.Units.TryParse(_zInput.Text, out d3))
            {
                bool pin = _pinAxesCheck.Checked;
                // Y and Z are lengths in both modes. X is converted only in Cartesian mode,
                // because in polar mode it is an angle and is sent as typed, in the same degrees
                // the timer shows.
                d2 = SettingsData.Units.toMM(d2);
                d3 = SettingsData.Units.toMM(d3);

                if (_cartesianRadio.Checked)
                {
                    d1 = SettingsData.Units.toMM(d1);
                    // string.Format writes the pin flag as True or False. For example, pinned
                    // Cartesian input sends "SETRECTPOS x,y,z,True" with the millimetre values.
                    FormDraw.Instance.Execute(string.Format("SETRECTPOS {0},{1},{2},{3}",
                        d1, d2, d3, pin));
                }
                else
                {
                    FormDraw.Instance.Execute(string.Format("SETRADIIPOS {0},{1},{2},{3}",
                        d1, d2, d3, pin));
                }
            }
        }

        /// <summary>
        /// The check box auto-sizes when its text switches between the pin captions, so it is
        /// re-centred in its parent. With the designer sizes, 229 / 2 - 118 / 2 = 114 - 59 = 55,
        /// which matches its initial Left.
        /// </summary>
        private void _pinAxesCheck_TextChanged(object sender, EventArgs e)
        {
            Rectangle r = _pinAxesCheck.Parent.DisplayRectangle;
            _pinAxesCheck.Left = r.Width / 2 - _pinAxesCheck.Width / 2;
        }

        private void _lineTypeButton_CheckedChanged(object sender, EventArgs e)
        {
            object o = sender;
            // A radio change fires for the button losing its check as well, so only the newly
            // checked one sends the command. The command ends with the button text.
            if (((RadioButton)o).Checked)
            {
                // A programmatic check from the timer also lands here. When FormDraw reports a
                // type whose button was not already checked, that type is sent back once as a
                // command.
                object r = FormDraw.Instance.Execute(UIStrings.CHANGE_LINE_TYPE_CMD + ((RadioButton)sender).Text);
            }
        }

        /// <summary>
        /// Uses the same parsing and conversion as Point_TextChanged, but adds a node instead of
        /// moving the live point, and does not depend on where the mouse is.
        /// </summary>
        private void _setLinearCommandButton_Click(object sender, EventArgs e)
        {
            if (FormDraw.Instance == null)
                return;

            double d1, d2, d3;

            if (SettingsData.Units.TryParse(_xInput.Text, out d1)
                && SettingsData.Units.TryParse(_yInput.Text, out d2)
                && SettingsData.Units.TryParse(_zInput.Text, out d3))
            {
                bool pin = _pinAxesCheck.Checked;
                d2 = SettingsData.Units.toMM(d2);
                d3 = SettingsData.Units.toMM(d3);
                if (_cartesianRadio.Checked)
                {
                    d1 = SettingsData.Units.toMM(d1);
                    FormDraw.Instance.Execute(string.Format("NODEADD {0},{1},{2},{3}",
                        d1, d2, d3, pin));
                }
                else
                {
                    FormDraw.Instance.Execute(string.Format("NODEADDRADII {0},{1},{2},{3}",
                        d1, d2, d3, pin));
                }
                // put a canonical string in the text boxes
                _xInput.Text = _cartesianRadio.Checked ? SettingsData.Units.GetFString(d1) : d1.ToString("0.00#");
                _yInput.Text = SettingsData.Units.GetFString(d2);
                _zInput.Text = SettingsData.Units.GetFString(d3);
                
                // Each Text assignment above already raised TextChanged with a mix of new and old
                // values. This call sends the final, consistent triple once more. Like the event
                // path, it only sends if the mouse is over the window.
                Point_TextChanged(_xInput, null);
                // X gets focus with its text selected, so the next value can be typed straight
                // over it.
                _xInput.Focus();
                _xInput.SelectAll();
            }
        }

        private void _finishShapeCommand_Click(object sender, EventArgs e)
        {
            // Wired to the Finish Shape And Join Image button, which passes true. The plain Finish
            // Shape button goes through _finishShapeNoCommand_Click with false.
            FormDraw.Instance.FinishShape(true);
        }

        private void _cancelShapeCommand_Click(object sender, EventArgs e)
        {
            FormDraw.Instance.CancelShapeCreation();
        }

        private void _cancelCommandButton_Click(object sender, EventArgs e)
        {
            // Escape also comes here through CancelButton. Either way, Close raises FormClosing,
            // which hands control back to the drawing form.
            this.Close();
        }

        private void _deleteLastNodeButton_Click(object sender, EventArgs e)
        {
            FormDraw.Instance.DeleteLastNode();
        }

        private void _finishShapeNoCommand_Click(object sender, EventArgs e)
        {
            FormDraw.Instance.FinishShape(false);
        }

        private void DynDrawingTools_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether from the button, Escape or the frame. It tells FormDraw
            // it is losing activation, then invokes Globals.ActivateSelect with the MDI parent and
            // null.
            FormDraw.Instance.OnLoseActivation();
            SettingsData.Globals.ActivateSelect.Invoke(SettingsData.Globals.MdiParent, null);
        }

        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            // Both arc kinds check the same button. Only the end-point kind also gets the
            // highlight below.
            if (FormDraw.Instance.currentLineType == DrawingLineType.Line)
                _lineTypeButton.Checked = true;
            else if (FormDraw.Instance.currentLineType == DrawingLineType.ArcMidPoint
                || FormDraw.Instance.currentLineType == DrawingLineType.ArcEndPoint)
                _arcEndPointButton.Checked = true;
            else if (FormDraw.Instance.currentLineType == DrawingLineType.Spline)
                _splineButton.Checked = true;

            // Alpha 200 white marks the end-point arc. A mid-point arc leaves the shared button
            // unhighlighted.
            _arcEndPointButton.BackColor = FormDraw.Instance.currentLineType == DrawingLineType.ArcEndPoint
                ? Color.FromArgb(200, 255, 255, 255) : Color.Transparent;

            if (_polarRadio.Checked)
            {
                // GetAngleOrientation takes the pin flag and can return null. In that case the
                // fields keep their last text.
                DPoint3D p = FormDraw.Instance.GetAngleOrientation(_pinAxesCheck.Checked);
                if (null != p)
                {
                    // Detached while the fields are rewritten, so displaying the live values is
                    // not sent back as a new point. A field the user is typing in is left
                    // untouched.
                    ClearDynamicParameterEvents();
                    if (_xInput.Focused == false)
                        _xInput.Text = (57.29577951308232 * p.X).ToString("0.00#");
                    if (_yInput.Focused == false)
                        _yInput.Text = SettingsData.Units.GetFString(p.Y);
                    if (_zInput.Focused == false)
                        _zInput.Text = SettingsData.Units.GetFString(p.Z);
                    RestoreDynamicParameterEvents();
                }
            }
            else if (_cartesianRadio.Checked)
            {
                // Execute returns object, so the mouse position is cast to DPoint3D. Its null
                // check covers an empty result.
                DPoint3D p = (DPoint3D)FormDraw.Instance.Execute("GETMOUSE3DPOS");
                if (null != p)
                {
                    // With pinning on, the fields show the offset from the previous node rather
                    // than the full value.
                    if (_pinAxesCheck.Checked)
                    {
                        DPoint3D prevPoint = (DPoint3D)FormDraw.Instance.Execute("GETRECTPREV");
                        // For example, a mouse at (30, 40, 0) with the previous node at (10, 10,
                        // 0) shows 20, 30 and 0. Point_TextChanged then sends such offsets with
                        // the pin flag set to True.
                        p -= prevPoint;
                    }

                    ClearDynamicParameterEvents();
                    if (_xInput.Focused == false)
                        _xInput.Text = SettingsData.Units.GetFString(p.X);
                    if (_yInput.Focused == false)
                        _yInput.Text = SettingsData.Units.GetFString(p.Y);
                    if (_zInput.Focused == false)
                        _zInput.Text = SettingsData.Units.GetFString(p.Z);
                    RestoreDynamicParameterEvents();
                }
            }
            // Hands focus to the MDI parent when the mouse leaves and takes it back when it
            // returns, with _lostFocusCount limiting the repeats.
            if (!Bounds.Contains(Control.MousePosition))
            {
                // From the start value 0, one tick outside focuses the parent and sets 1, and
                // later outside ticks do nothing. Coming back in, two inside ticks call Focus,
                // stepping 1 to 0 to -1, and then the window stops refocusing itself.
                if (_lostFocusCount < 1)
                {
                    SettingsData.Globals.MdiParent.Focus();
                    ++_lostFocusCount;
                }
            }
            else
            {
                if (_lostFocusCount > -1)
                {
                    Focus();
                    --_lostFocusCount;
                }
            }
        }

        private void DynDrawingTools_MouseLeave(object sender, EventArgs e)
        {
        }

        private void DynDrawingTools_MouseEnter(object sender, EventArgs e)
        {
        }

        private void _xInput_GotFocus(object sender, EventArgs e)
        {
            // Wired to both Click and Enter, so clicking into a box selects its whole text instead
            // of placing the caret.
            TextBox tb = sender as TextBox;
            // The handler is shared by all three fields for both Click and Enter, and the as-cast
            // skips any sender that is not a TextBox.
            if (tb != null)
            {
                tb.SelectAll();
                tb.SelectionStart = 0;
                tb.SelectionLength = tb.Text.Length;
            }
        }

        private void _xInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lower-case a, l and s switch the segment type and never reach the text box. Other
            // keys pass through.
            e.Handled = true;
            switch (e.KeyChar)
            {
                // PerformClick on a button-style radio checks it, which raises
                // _lineTypeButton_CheckedChanged and so sends the line-type command. Upper-case A,
                // L and S are typed normally.
                case 'a': _arcEndPointButton.PerformClick(); break;
                case 'l': _lineTypeButton.PerformClick(); break;
                case 's': _splineButton.PerformClick(); break;
                default: e.Handled = false; break;
            }
        }

        private void _helpButton_Click(object sender, HelpEventArgs e)
        {
            // Raised by HelpRequested, for example on F1. It opens the help file at its keyword
            // index on this window's entry.
            Help.ShowHelp(
                this, UIStrings.HELP_FILE, HelpNavigator.KeywordIndex, UIStrings.DyndrawHtmHelpName);
            // Marking the event handled keeps it from reaching parent controls, which could
            // otherwise show help a second time.
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the container also disposes the timer, which stops further ticks.
                if (this._components != null)
                {
                    this._components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The two mode radios sit directly on the form and the three line-type
        /// radios sit in _lineTypePanel, so they form two separate exclusive groups. The label
        /// texts set here are replaced once Load checks polar mode. Most buttons have TabStop off,
        /// and the three fields hold tab indices 0 to 2.
        /// </summary>
        private void InitializeComponent()
        {
            this._components = new System.ComponentModel.Container();
            this._xInput = new System.Windows.Forms.TextBox();
            this._setCommandButton = new System.Windows.Forms.Button();
            this._splineButton = new System.Windows.Forms.RadioButton();
            this._arcEndPointButton = new System.Windows.Forms.RadioButton();
            this._finishShapeCommand = new System.Windows.Forms.Button();
            this._finishShapeAndJoinCommandButton = new System.Windows.Forms.Button();
            this._cancelShapeCommand = new System.Windows.Forms.Button();
            this._deleteLastNodeButton = new System.Windows.Forms.Button();
            this._lineTypeButton = new System.Windows.Forms.RadioButton();
            this._zInput = new System.Windows.Forms.TextBox();
            this._yInput = new System.Windows.Forms.TextBox();
            this._zLabel = new System.Windows.Forms.Label();
            this._distanceLabel = new System.Windows.Forms.Label();
            this._axisLabel = new System.Windows.Forms.Label();
            this._potentialErrorProvider = new System.Windows.Forms.ErrorProvider(this._components);
            this._cartesianRadio = new System.Windows.Forms.RadioButton();
            this._polarRadio = new System.Windows.Forms.RadioButton();
            this._pinAxesCheck = new System.Windows.Forms.CheckBox();
            this._lineTypePanel = new System.Windows.Forms.Panel();
            this._updateTimer = new System.Windows.Forms.Timer(this._components);
            this._cancelCommandButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._potentialErrorProvider)).BeginInit();
            this._lineTypePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _xInput
            // 
            this._xInput.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._xInput.Location = new System.Drawing.Point(37, 64);
            this._xInput.Name = "_xInput";
            this._xInput.Size = new System.Drawing.Size(173, 24);
            this._xInput.TabIndex = 0;
            this._xInput.Click += new System.EventHandler(this._xInput_GotFocus);
            this._xInput.Enter += new System.EventHandler(this._xInput_GotFocus);
            this._xInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._xInput_KeyPress);
            this._xInput.Validating += new System.ComponentModel.CancelEventHandler(this._xInput_Validating);
            this._xInput.Validated += new System.EventHandler(this._xInput_Validated);
            // 
            // _setCommandButton
            // 
            this._setCommandButton.Image = ButtonImages.circle1;
            this._setCommandButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._setCommandButton.Location = new System.Drawing.Point(118, 184);
            this._setCommandButton.Name = "_setCommandButton";
            this._setCommandButton.Size = new System.Drawing.Size(92, 24);
            this._setCommandButton.TabIndex = 11;
            this._setCommandButton.TabStop = false;
            this._setCommandButton.Text = "Set";
            this._setCommandButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._setCommandButton.UseVisualStyleBackColor = true;
            this._setCommandButton.Click += new System.EventHandler(this._setLinearCommandButton_Click);
            // 
            // _splineButton
            // 
            this._splineButton.Appearance = System.Windows.Forms.Appearance.Button;
            this._splineButton.Image = ButtonImages.spline1;
            this._splineButton.Location = new System.Drawing.Point(150, 3);
            this._splineButton.Name = "_splineButton";
            this._splineButton.Size = new System.Drawing.Size(60, 24);
            this._splineButton.TabIndex = 2;
            this._splineButton.Text = "S";
            this._splineButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._splineButton.UseVisualStyleBackColor = true;
            this._splineButton.CheckedChanged += new System.EventHandler(this._lineTypeButton_CheckedChanged);
            // 
            // _arcEndPointButton
            // 
            this._arcEndPointButton.Appearance = System.Windows.Forms.Appearance.Button;
            this._arcEndPointButton.Image = ButtonImages.arc1;
            this._arcEndPointButton.Location = new System.Drawing.Point(84, 3);
            this._arcEndPointButton.Name = "_arcEndPointButton";
            this._arcEndPointButton.Size = new System.Drawing.Size(60, 24);
            this._arcEndPointButton.TabIndex = 1;
            this._arcEndPointButton.Text = "A";
            this._arcEndPointButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._arcEndPointButton.UseVisualStyleBackColor = true;
            this._arcEndPointButton.CheckedChanged += new System.EventHandler(this._lineTypeButton_CheckedChanged);
            // 
            // _finishShapeCommand
            // 
            this._finishShapeCommand.Image = ButtonImages.percent1;
            this._finishShapeCommand.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._finishShapeCommand.Location = new System.Drawing.Point(18, 280);
            this._finishShapeCommand.Name = "_finishShapeCommand";
            this._finishShapeCommand.Size = new System.Drawing.Size(192, 24);
            this._finishShapeCommand.TabIndex = 14;
            this._finishShapeCommand.TabStop = false;
            this._finishShapeCommand.Text = "Finish Shape";
            this._finishShapeCommand.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._finishShapeCommand.UseVisualStyleBackColor = true;
            this._finishShapeCommand.Click += new System.EventHandler(this._finishShapeNoCommand_Click);
            // 
            // _finishShapeAndJoinCommandButton
            // 
            this._finishShapeAndJoinCommandButton.Image = ButtonImages.join2;
            this._finishShapeAndJoinCommandButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._finishShapeAndJoinCommandButton.Location = new System.Drawing.Point(18, 250);
            this._finishShapeAndJoinCommandButton.Name = "_finishShapeAndJoinCommandButton";
            this._finishShapeAndJoinCommandButton.Size = new System.Drawing.Size(192, 24);
            this._finishShapeAndJoinCommandButton.TabIndex = 13;
            this._finishShapeAndJoinCommandButton.TabStop = false;
            this._finishShapeAndJoinCommandButton.Text = "Finish Shape And Join Image";
            this._finishShapeAndJoinCommandButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._finishShapeAndJoinCommandButton.UseVisualStyleBackColor = true;
            this._finishShapeAndJoinCommandButton.Click += new System.EventHandler(this._finishShapeCommand_Click);
            // 
            // _cancelShapeCommand
            // 
            this._cancelShapeCommand.Image = ButtonImages.cancel1;
            this._cancelShapeCommand.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._cancelShapeCommand.Location = new System.Drawing.Point(18, 184);
            this._cancelShapeCommand.Name = "_cancelShapeCommand";
            this._cancelShapeCommand.Size = new System.Drawing.Size(92, 24);
            this._cancelShapeCommand.TabIndex = 10;
            this._cancelShapeCommand.TabStop = false;
            this._cancelShapeCommand.Text = "Cancel";
            this._cancelShapeCommand.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._cancelShapeCommand.UseVisualStyleBackColor = true;
            this._cancelShapeCommand.Click += new System.EventHandler(this._cancelShapeCommand_Click);
            // 
            // _deleteLastNodeButton
            // 
            this._deleteLastNodeButton.Image = ButtonImages.halt32;
            this._deleteLastNodeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._deleteLastNodeButton.Location = new System.Drawing.Point(18, 220);
            this._deleteLastNodeButton.Name = "_deleteLastNodeButton";
            this._deleteLastNodeButton.Size = new System.Drawing.Size(192, 24);
            this._deleteLastNodeButton.TabIndex = 12;
            this._deleteLastNodeButton.TabStop = false;
            this._deleteLastNodeButton.Text = "Delete Last Point";
            this._deleteLastNodeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._deleteLastNodeButton.UseVisualStyleBackColor = true;
            this._deleteLastNodeButton.Click += new System.EventHandler(this._deleteLastNodeButton_Click);
            // 
            // _lineTypeButton
            // 
            this._lineTypeButton.Appearance = System.Windows.Forms.Appearance.Button;
            this._lineTypeButton.Image = ButtonImages.line1;
            this._lineTypeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._lineTypeButton.Location = new System.Drawing.Point(18, 3);
            this._lineTypeButton.Name = "_lineTypeButton";
            this._lineTypeButton.Size = new System.Drawing.Size(60, 24);
            this._lineTypeButton.TabIndex = 0;
            this._lineTypeButton.Text = "L";
            this._lineTypeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._lineTypeButton.UseVisualStyleBackColor = true;
            this._lineTypeButton.CheckedChanged += new System.EventHandler(this._lineTypeButton_CheckedChanged);
            // 
            // _zInput
            // 
            this._zInput.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._zInput.Location = new System.Drawing.Point(37, 124);
            this._zInput.Name = "_zInput";
            this._zInput.Size = new System.Drawing.Size(173, 24);
            this._zInput.TabIndex = 2;
            this._zInput.Click += new System.EventHandler(this._xInput_GotFocus);
            this._zInput.Enter += new System.EventHandler(this._xInput_GotFocus);
            this._zInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._xInput_KeyPress);
            this._zInput.Validating += new System.ComponentModel.CancelEventHandler(this._xInput_Validating);
            this._zInput.Validated += new System.EventHandler(this._xInput_Validated);
            // 
            // _yInput
            // 
            this._yInput.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._yInput.Location = new System.Drawing.Point(37, 94);
            this._yInput.Name = "_yInput";
            this._yInput.Size = new System.Drawing.Size(173, 24);
            this._yInput.TabIndex = 1;
            this._yInput.Click += new System.EventHandler(this._xInput_GotFocus);
            this._yInput.Enter += new System.EventHandler(this._xInput_GotFocus);
            this._yInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._xInput_KeyPress);
            this._yInput.Validating += new System.ComponentModel.CancelEventHandler(this._xInput_Validating);
            this._yInput.Validated += new System.EventHandler(this._xInput_Validated);
            // 
            // _zLabel
            // 
            this._zLabel.BackColor = System.Drawing.Color.Transparent;
            this._zLabel.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._zLabel.Location = new System.Drawing.Point(-2, 127);
            this._zLabel.Name = "_zLabel";
            this._zLabel.Size = new System.Drawing.Size(42, 18);
            this._zLabel.TabIndex = 5;
            this._zLabel.Text = "X:";
            this._zLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _distanceLabel
            // 
            this._distanceLabel.BackColor = System.Drawing.Color.Transparent;
            this._distanceLabel.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._distanceLabel.Location = new System.Drawing.Point(1, 97);
            this._distanceLabel.Name = "_distanceLabel";
            this._distanceLabel.Size = new System.Drawing.Size(39, 18);
            this._distanceLabel.TabIndex = 4;
            this._distanceLabel.Text = "Y:";
            this._distanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _axisLabel
            // 
            this._axisLabel.BackColor = System.Drawing.Color.Transparent;
            this._axisLabel.Font = new System.Drawing.Font("Consolas", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._axisLabel.Location = new System.Drawing.Point(1, 66);
            this._axisLabel.Name = "_axisLabel";
            this._axisLabel.Size = new System.Drawing.Size(39, 18);
            this._axisLabel.TabIndex = 3;
            this._axisLabel.Text = "Z:";
            this._axisLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _potentialErrorProvider
            // 
            this._potentialErrorProvider.ContainerControl = this;
            // 
            // _cartesianRadio
            // 
            this._cartesianRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this._cartesianRadio.Location = new System.Drawing.Point(118, 11);
            this._cartesianRadio.Name = "_cartesianRadio";
            this._cartesianRadio.Size = new System.Drawing.Size(92, 24);
            this._cartesianRadio.TabIndex = 7;
            this._cartesianRadio.Text = "Cartesian";
            this._cartesianRadio.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._cartesianRadio.UseVisualStyleBackColor = true;
            this._cartesianRadio.CheckedChanged += new System.EventHandler(this._selectCanRadio_CheckedChanged);
            // 
            // _polarRadio
            // 
            this._polarRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this._polarRadio.Location = new System.Drawing.Point(18, 11);
            this._polarRadio.Name = "_polarRadio";
            this._polarRadio.Size = new System.Drawing.Size(92, 24);
            this._polarRadio.TabIndex = 6;
            this._polarRadio.Text = "Polar";
            this._polarRadio.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._polarRadio.UseVisualStyleBackColor = true;
            this._polarRadio.CheckedChanged += new System.EventHandler(this._selectCanRadio_CheckedChanged);
            // 
            // _pinAxesCheck
            // 
            this._pinAxesCheck.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this._pinAxesCheck.AutoSize = true;
            this._pinAxesCheck.Location = new System.Drawing.Point(55, 41);
            this._pinAxesCheck.Name = "_pinAxesCheck";
            this._pinAxesCheck.Size = new System.Drawing.Size(118, 17);
            this._pinAxesCheck.TabIndex = 8;
            this._pinAxesCheck.TabStop = false;
            this._pinAxesCheck.Text = "Pin Length";
            this._pinAxesCheck.UseVisualStyleBackColor = true;
            this._pinAxesCheck.TextChanged += new System.EventHandler(this._pinAxesCheck_TextChanged);
            // 
            // _lineTypePanel
            // 
            this._lineTypePanel.Controls.Add(this._splineButton);
            this._lineTypePanel.Controls.Add(this._arcEndPointButton);
            this._lineTypePanel.Controls.Add(this._lineTypeButton);
            this._lineTypePanel.Location = new System.Drawing.Point(0, 151);
            this._lineTypePanel.Name = "_lineTypePanel";
            this._lineTypePanel.Size = new System.Drawing.Size(229, 30);
            this._lineTypePanel.TabIndex = 9;
            // 
            // _updateTimer
            // 
            this._updateTimer.Enabled = true;
            this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
            // 
            // _cancelCommandButton
            // 
            this._cancelCommandButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelCommandButton.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._cancelCommandButton.Location = new System.Drawing.Point(18, 315);
            this._cancelCommandButton.Name = "_cancelCommandButton";
            this._cancelCommandButton.Size = new System.Drawing.Size(192, 24);
            this._cancelCommandButton.TabIndex = 15;
            this._cancelCommandButton.TabStop = false;
            this._cancelCommandButton.Text = "Cancel Command";
            this._cancelCommandButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this._cancelCommandButton.UseVisualStyleBackColor = true;
            this._cancelCommandButton.Click += new System.EventHandler(this._cancelCommandButton_Click);
            // 
            // DynDrawingTools
            // 
            this.AcceptButton = this._cancelShapeCommand;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this._cancelCommandButton;
            this.ClientSize = new System.Drawing.Size(229, 347);
            this.Controls.Add(this._pinAxesCheck);
            this.Controls.Add(this._xInput);
            this.Controls.Add(this._axisLabel);
            this.Controls.Add(this._polarRadio);
            this.Controls.Add(this._cartesianRadio);
            this.Controls.Add(this._distanceLabel);
            this.Controls.Add(this._zLabel);
            this.Controls.Add(this._setCommandButton);
            this.Controls.Add(this._yInput);
            this.Controls.Add(this._zInput);
            this.Controls.Add(this._cancelCommandButton);
            this.Controls.Add(this._finishShapeCommand);
            this.Controls.Add(this._deleteLastNodeButton);
            this.Controls.Add(this._finishShapeAndJoinCommandButton);
            this.Controls.Add(this._cancelShapeCommand);
            this.Controls.Add(this._lineTypePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DynDrawingTools";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Arcs, Lines ...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DynDrawingTools_FormClosing);
            this.Load += new System.EventHandler(this.DynDrawingTools_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this._helpButton_Click);
            this.MouseEnter += new System.EventHandler(this.DynDrawingTools_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.DynDrawingTools_MouseLeave);
            ((System.ComponentModel.ISupportInitialize)(this._potentialErrorProvider)).EndInit();
            this._lineTypePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
