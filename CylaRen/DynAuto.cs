/*
 * Sets up a motion controller and cuts the shapes on the current work sheet, one segment at a
 * time, from a borderless job panel. PrepareBuffer sends plane, buffer, per-motor scale, feed and
 * acceleration limits, and rotary settings. CutJob then takes the sheet's cut order, turns it into
 * sorted geometric data, and walks it by shape, then toolpath, then segment, sending each segment
 * to the current tool. The shape, toolpath and segment indices are instance fields that outlive a
 * call, so a stopped job can resume where it stopped. The static cutdirection, the controller's
 * abort flag and its ActiveFunctions count tie the Replay and Stop button handlers to the job
 * loop. All controller, settings and GUI access goes through static singletons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ArtDataSet;
using CydeDor;
using SettingsData.Toolpathing;
using CylaRen.Tools;
using ArtManagedLibrary;
using ArtMessageBox;
using SettingsData;


namespace CylaRen
{
    /// <summary>
    /// Job panel that prepares the motion controller and cuts the current work sheet. Instance
    /// always refers to the most recently constructed form.
    /// </summary>
    public class DynAuto : Form
    {
        public DynAuto(FormCylaRen Controller)
        {
            InitializeComponent();
            Instance = this;
        }

        public static DynAuto Instance;
        private int cuttimes;
        private bool TriggerReCutNeeded;

        /// <summary>
        /// Replay sets this just before each CutJob pass, so after a re-cut it holds the start of
        /// the latest pass.
        /// </summary>
        public static DateTime CutStartTime;
        /// <summary>
        /// Stays below the sorted list's count while a job runs, and CutJob sets it back to 0 only
        /// when every shape is finished.
        /// </summary>
        public int currentShape = 0;
        public int currentToolPath = 0;
        public int currentSegment = 0; //saves off the current machine position
        public double nowX, nowY, nowZ;
        public double nowI, nowJ, nowK;
        public double nowFeed;
        public double lastX, lastY, lastZ;
        public double lastI, lastJ, lastK;
        public double lastFeed;
        
        /// <summary>
        /// Static, so every instance shares it. Replay sets Forward before each pass, and both
        /// CutJob's END block and the Stop handler set it back to Still.
        /// </summary>
        public static Direction cutdirection = Direction.Still;
        private FormCylaRen GUI { get { return FormCylaRen.I; } }
        private MachController GCODE { get { return MachController.I; } }
        /// <summary>
        /// The tool is resolved through the current toolhead on every access, so after CutJob calls
        /// ChangeToTool, later uses of Tool reach the newly selected tool.
        /// </summary>
        private Tool Tool { get { return MachController.I.CurrentToolhead.CurrentTool; } }
        private Pendant P { get { return Pendant.Instance; } }
        private Settings SETTINGS { get { return Settings.I; } }

        private void DynAuto_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Sends plane, offset, buffer, per-motor scale and limits, and rotary settings. Replay
        /// calls this before every CutJob run.
        /// </summary>
        public void PrepareBuffer()
        {
            Application.DoEvents();
            DateTime T1 = DateTime.Now;
            GCODE.SendCommand("G64");
            GCODE.SendCommand("G17");
            GCODE.SendCommand("G42.1 D1"); //Set default CWXYZ Cutting offset (in case anything gets messed up at startup)
            // Sends control character 1 as a one-character command; the same character goes out
            // near the end of this method, where it is marked as a position request.
            char TC = (char)1;
            GCODE.SendCommand(TC.ToString());
            // Example: BufferSize 1000 sends "($26,900------1000".
            GCODE.SendCommand("($26," + (Settings.I.BufferSize * 0.9).ToString() + "------" + Settings.I.BufferSize.ToString());
            GCODE.SendCommand("G81"); //Set flag to "regenerate buffer needed after a wait"
            GCODE.SendCommand("G92.3"); //zero out roll variable
            GCODE.SendCommand("G92.4"); //zero out pitch variable
            GCODE.SendCommand("G92.5"); //zero out yaw variable
            GCODE.SendCommand("G92.6");

            DateTime T2 = DateTime.Now;
            TimeSpan S1 = T2 - T1;

            GCODE.SendCommand("G40");   //turn off cutcomp
            Application.DoEvents();
            GCODE.SendCommand("G17");  //xy plane

            {
                
                // Each motor gets exactly one of two command sets: the full scale, feed,
                // acceleration and limit set if it is active, or only the scale and S1 pair if it
                // is not.
                foreach (Motor m in GCODE.CurrentMotorConfig.Motors)
                {
                    Application.DoEvents();
                    if (m.Active == false) //Unused axis - turn off software limits and cancel homing just to be safe.
                    {
                        // Inactive motors get scale 1.0 and S1 and skip all limit setup. The
                        // continue above keeps active motors out of this branch.
                        goto CANCEL;
                    }
                    // Scale is formatted with the invariant culture so a comma decimal separator
                    // never reaches the controller; AxisToString appends the motor's axis
                    // definition.
                    GCODE.SendCommand("G93.1 A" + m.CoordSys.ToString() + " C" + m.Number.ToString() + " S" + m.Scale.ToString(CultureInfo.InvariantCulture) + Functions.AxisToString(m.AxisDefinition));
                    GCODE.SendCommand("G61 A" + m.Number.ToString() + " P1");
                    // Example: MaximumFeed 30000 and Scale 1000 give (30000 / 60000) * 1000 =
                    // "500.0000".
                    GCODE.SendCommand("G90.6 C" + m.Number.ToString() + " F" + ((m.MaximumFeed / 60000) * m.Scale).ToString("0.0000", CultureInfo.InvariantCulture));
                    // Tool Acceleration acts as a percentage. Example: MaximumAcceleration 2000
                    // and Acceleration 50 give "1000.0000".
                    GCODE.SendCommand("G90.7 C" + m.Number.ToString() + " A" + ((m.MaximumAcceleration / 100d) * GCODE.CurrentToolhead.CurrentTool.Acceleration).ToString("0.0000", CultureInfo.InvariantCulture)); //Reduced Limit
                    GCODE.SendCommand("G90.8 C" + m.Number.ToString() + " A" + m.MaximumAcceleration.ToString("0.0000", CultureInfo.InvariantCulture)); //Absolute Limit
                    // Uses the same feed conversion as the G90.6 line, MaximumFeed divided by
                    // 60000 and multiplied by Scale.
                    GCODE.SendCommand("G90.2 C" + m.Number.ToString() + " S" + ((m.MaximumFeed / 60000) * m.Scale).ToString("0.0000", CultureInfo.InvariantCulture));
                    GCODE.SendCommand("G51.4 C" + m.Number.ToString() + " L1"); //SOFT EXC LIM
                    GCODE.SendCommand("G51.0 C" + m.Number.ToString() + " L0"); //SOFT HOME LIM
                    // Without this, an active motor would fall through to CANCEL and have its
                    // scale overwritten with 1.0.
                    continue;
                CANCEL:
                    GCODE.SendCommand("G93.1 A" + m.CoordSys.ToString() + " C" + m.Number.ToString() + " S1.0");
                    GCODE.SendCommand("G90.2 C" + m.Number + " S1"); //Prevent divide by zero errors.
                }
                GCODE.SendCommand("G93.3 X3 Y2 Z1 D0"); //Motion Variable Application->vars to settings
                //(Rotary Size is default(needed for C axis), MVariableSize is for non-blade aspects)
                if (Settings.I.ControllerType.ToUpper() == "PENDANT")
                {
                    GCODE.SendCommand("K" + SETTINGS.RotarySize);
                    GCODE.SendCommand("S" + SETTINGS.CornerSmoothing);
                }
                else
                {
                    GCODE.SendCommand("R" + SETTINGS.RotarySize);
                    GCODE.SendCommand("Q" + SETTINGS.CornerSmoothing);
                }


                // Example: RotarySize 4 and MVarSize 2 send "P6".
                GCODE.SendCommand("P" + (SETTINGS.RotarySize + SETTINGS.MVarSize));
                // Sends the same two sizes separately that the P command above sent as their sum.
                GCODE.SendCommand("M1073 P" + SETTINGS.RotarySize + " Q" + SETTINGS.MVarSize);
                //#P & #Q to RoLL and Pitch
                Application.DoEvents();
                GCODE.SendCode("G79"); //Sync C trajectory to Starting Offset
                GCODE.SendCommand("G92.3"); //zero out roll variable
                GCODE.SendCommand('\x01'.ToString()); //request final position
                GCODE.Wait(1);
                Application.DoEvents();
                GCODE.SendCommand("G40"); //turn off cutcomp
                GCODE.SendCommand("G17"); //xy plane.
                
           }
        }

        /// <summary>
        /// Cuts shapes, then toolpaths, then segments. currentShape, currentToolPath and
        /// currentSegment are the resume position, so an abort leaves them where cutting stopped.
        /// ActiveFunctions goes up here and comes down at END on every path out.
        /// </summary>
        public void CutJob()
        {
            bool hasDoneFirstLEAD = false; //hack to make "continue after stop" work
            // Replay raises the count too before calling this, and each caller lowers only its own
            // increment.
            GCODE.ActiveFunctions++;
            // Any nonzero index means an earlier run stopped partway. No restarts from the
            // beginning. Yes keeps the shape and toolpath, takes the segment from the controller,
            // and skips the rapid lead-in once.
            if ((currentShape != 0) || (currentToolPath != 0)|| (currentSegment != 0))
            {
                if (ArtMessageBox.MessageBoxEx.Show("T_TXT_MESSAGE_RESETCURRENTTOLPATH_NOW_OR_KEEP_IT", "T_TXT_ZERO_KEEP", MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    currentSegment = 0;
                    currentShape = 0;
                    currentToolPath = 0;
                }
                else
                {
                    // CutJob reports every segment through SETCURRENTSEGMENT before cutting it, so
                    // the value read back names the last segment handed to the tool.
                    currentSegment = MachController.I.GETCURRENTSEGMENT();
                    hasDoneFirstLEAD = true;
                }
            }

            // Cut order on the sheet becomes output data, then geometric data built with the sheet
            // thickness, then a sorted list. The resume indices index that sorted list, so a
            // resume only lines up when the sheet's data and sort order are unchanged between
            // runs.
            var outputData = MachineOutput.ExtractOutputData(GUI.dataSet.CutOrderOnSheetNumber(Globals.WorkSheet).ToList());
            IList<MachineOutput.AnnotatedGeometricData> sortedData = new List<MachineOutput.AnnotatedGeometricData>(MachineOutput.GenerateGeometricData(outputData, Globals.WorkSheetThickness));

            sortedData = new List<MachineOutput.AnnotatedGeometricData>(MachineOutput.SortData(sortedData));

            // CutJob then polls every 5 ms until the controller reports ToolInJob false before
            // cutting anything.
            GCODE.SetToolInJob(false, true);
            // An abort during this wait still jumps to END, so the cleanup and the ActiveFunctions
            // decrement always run.
            while (GCODE.ToolInJob) { Application.DoEvents(); System.Threading.Thread.Sleep(5); if (GCODE.abort) goto END; }


           
            
            // Holds the previous shape so the view can first frame the old and new shapes
            // together.
            var last_shape = default(Entity);
            // Iterate shapes.
            int nextRecutCount = 0; 
            // Each sorted entry supplies a tool and a list of toolpaths, and each toolpath is a
            // list of segments.
            while (currentShape < sortedData.Count)
            {
                var currentShapeData = sortedData[currentShape];
                var tool_id = currentShapeData.Tool;
                // The tool is changed only when its number differs, but ApplyToolObject runs for
                // every shape so each shape's settings are loaded.
                if (Tool.ToolNumber != (int)Tool.getTSToolProperty(tool_id, ToolParameter.ToolNumber.Name))
                {
                    // The tool number is looked up by the entry's tool id, and the lookup result
                    // is cast to int for both the comparison and the change.
                    GCODE.ToolChanger.ChangeToTool((int)Tool.getTSToolProperty(tool_id, ToolParameter.ToolNumber.Name));
                }
                Tool.ApplyToolObject(tool_id);

                if (GCODE.abort) goto END;
                var toolPath = currentShapeData.Path;
                currentToolPath = currentToolPath;
                while (currentToolPath < toolPath.Count)
                {
                    if (GCODE.abort) goto END;
                    var shape = GUI.dataSet[currentShapeData.IsExternal ? currentShapeData.ShapeID : currentShapeData.ExternalShapeID];
                    // Zooms to both shapes first, then to the current one alone, so the view ends
                    // framed on the shape being cut.
                    if (last_shape != null) GUI.ZoomOutToEntities(new List<Entity> { last_shape, shape });
                    last_shape = shape;
                    GUI.ZoomOutToEntities(new List<Entity> { shape });
                    // Set before the segments go out; if it is still true when the first wait
                    // below starts, that wait makes a single 0.1 pass.
                    GCODE.ToolInJob = true;
                    if (!(hasDoneFirstLEAD))
                    {
                        
                        // Moves in XY first with Z left null, then in Z alone, so the tool reaches
                        // the start point's X and Y at its current height before changing height.
                        Tool.CutRapid(toolPath[currentToolPath][currentSegment].P13D.X, toolPath[currentToolPath][currentSegment].P13D.Y, null, Tool.MaximumFeed, false);
                        Tool.CutRapid(null, null, toolPath[currentToolPath][currentSegment].P13D.Z, Tool.MaximumFeed, false);
                    }
                    // Cleared after the first toolpath so every later toolpath gets its rapid move
                    // to the start point.
                    hasDoneFirstLEAD = false;
                    currentSegment = currentSegment;
                    // Starts from currentSegment, which is nonzero only on a resume, because every
                    // later toolpath finds it reset to 0 at the bottom of this loop.
                    while (currentSegment < toolPath[currentToolPath].Count)
                    {
                        if (GCODE.abort) goto END;
                        DSegment2D Segment = toolPath[currentToolPath][currentSegment];
                        // The position is reported before the segment is cut, so a stop in
                        // mid-segment leaves the controller naming that segment and a resume cuts
                        // it again.
                        GCODE.SETCURRENTSEGMENT(currentSegment);
                        GCODE.CurrentToolhead.CurrentTool.CutSegment(Segment);
                        nextRecutCount++;
                        // The counter keeps climbing past 5, so this fires at most once per
                        // toolpath.
                        if (nextRecutCount == 5) //use magic number to break up timeout periods - 5 messages sent out
                        {
                            GCODE.SendCommand(((char)18).ToString());
                            GCODE.SendCommand(((char)18).ToString());
                           
                        }
                        Application.DoEvents();
                        currentSegment++;
                    }
                    // Short toolpaths never reach 5, so together with the check above the pair is
                    // sent exactly once per completed toolpath.
                    if (nextRecutCount < 5)
                    {
                        GCODE.SendCommand(((char)18).ToString());
                        GCODE.SendCommand(((char)18).ToString());
                    }
                    // Both waits check abort on every pass so Stop can end the job here. The first
                    // returns once ToolInJob is true, the second once it is false.
                    do
                    {
                        Application.DoEvents();
                        GCODE.Wait(.1);
                        if (GCODE.abort) goto END;
                    } while (!GCODE.ToolInJob);
                    Application.DoEvents();
                    // Cleared here, so the following wait makes at least one 0.2 pass and
                    // continues only while ToolInJob is set true again.
                    GCODE.ToolInJob = false;
                    do
                    {
                        Application.DoEvents();
                        GCODE.Wait(.2); if (GCODE.abort) goto END;
                    } while (GCODE.ToolInJob);
                    // The tool is lifted after every toolpath, before the next toolpath's rapid
                    // move to its start point.
                    Tool.LiftTool(false); Application.DoEvents();
                    currentSegment = 0;
                    nextRecutCount = 0; //reset the counter of commands received
                    currentToolPath++;
                }
                // The next shape starts at its first toolpath. A resumed toolpath index applies
                // only to the shape being resumed.
                currentToolPath = 0;
                currentShape++;

            }
            // Only a finished job reaches this line. An abort jumps past it and keeps the indices
            // for a resume. currentToolPath and currentSegment are already 0 here.
            currentShape = 0; //4.0.0.1 - Paused before this point is considered in progress
            // Runs after both completion and abort.
            END:
            DynAuto.cutdirection = Direction.Still;
            // Plane selection goes XY, then XZ, then back to XY, so the job always ends with the
            // XY plane selected.
            GCODE.SendCommand("G17");
            GCODE.SendCommand("G18");
            GCODE.SendCommand("G17");

            GCODE.SendCode("G97");
            // The Stop handler raises the same event, so a stop during a job raises it from both
            // places.
            GCODE.AccessoryManager.triggerEvent(JobEvent.EndJob);
            // Reached on completion and on every abort path, so this balances the increment at the
            // top of CutJob.
            GCODE.ActiveFunctions--;
        }

        
        private void cboPathMode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cboShapes_MouseEnter(object sender, EventArgs e)
        {
            IEnumerable<Entity> shapes;
            object s = cboShapes.SelectedValue;
            cboShapes.Items.Clear();
            shapes = GUI.dataSet.EntitiesOnSheetNumber(Globals.WorkSheet);
            foreach (Entity sh in shapes)
            {
                
            }
        }





        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region UI
        private IContainer components;

        private ctlJogPad ctlJogPad1;
        private Button btnCut;
        private Button btnPause;
        private Button btnRePlay;
        private Button btnFFwd;
        private Button button1;
        private Button btnRew;

        /// <summary>
        /// Stop acts only while cutdirection is not Still. It sets abort first so CutJob's loops
        /// exit, and repeats each stop command until MachStop reports true. Replay ignores clicks
        /// while aborted or busy, and a Tag of 1 swallows one click. cuttimes 2 allows at most one
        /// re-cut, and only when TriggerReCutNeeded is set.
        /// </summary>
        void InitializeComponent()
        {
            this.cboShapes = new System.Windows.Forms.ComboBox();
            this.cboToolPaths = new System.Windows.Forms.ComboBox();
            this.grpShape = new System.Windows.Forms.GroupBox();
            this.grpNCControls = new System.Windows.Forms.GroupBox();
            this.lblMOTORVEL = new System.Windows.Forms.Label();
            this.lblMOTOR3 = new System.Windows.Forms.Label();
            this.lblMOTOR2 = new System.Windows.Forms.Label();
            this.lblMOTOR1 = new System.Windows.Forms.Label();
            this.lblMOTOR0 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblMode = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnPause = new System.Windows.Forms.Button();
            this.btnFFwd = new System.Windows.Forms.Button();
            this.btnCut = new System.Windows.Forms.Button();
            this.btnRePlay = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.btnRew = new System.Windows.Forms.Button();
            this.ctlJogPad1 = new CylaRen.ctlJogPad();
            this.grpShape.SuspendLayout();
            this.grpNCControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboShapes
            // 
            this.cboShapes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboShapes.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboShapes.FormattingEnabled = true;
            this.cboShapes.Location = new System.Drawing.Point(6, 28);
            this.cboShapes.Name = "cboShapes";
            this.cboShapes.Size = new System.Drawing.Size(200, 33);
            this.cboShapes.TabIndex = 8;
            this.cboShapes.SelectedIndexChanged += (object a, EventArgs e) => { };
            this.cboShapes.MouseEnter += new System.EventHandler(this.cboShapes_MouseEnter);
            // 
            // cboToolPaths
            // 
            this.cboToolPaths.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboToolPaths.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboToolPaths.FormattingEnabled = true;
            this.cboToolPaths.Location = new System.Drawing.Point(6, 82);
            this.cboToolPaths.Name = "cboToolPaths";
            this.cboToolPaths.Size = new System.Drawing.Size(200, 33);
            this.cboToolPaths.TabIndex = 8;
            this.cboToolPaths.SelectedIndexChanged += new System.EventHandler(this.cboPathMode_SelectedIndexChanged);
            // 
            // grpShape
            // 
            this.grpShape.Controls.Add(this.cboToolPaths);
            this.grpShape.Controls.Add(this.cboShapes);
            this.grpShape.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpShape.ForeColor = System.Drawing.Color.White;
            this.grpShape.Location = new System.Drawing.Point(84, 12);
            this.grpShape.Name = "grpShape";
            this.grpShape.Size = new System.Drawing.Size(212, 135);
            this.grpShape.TabIndex = 9;
            this.grpShape.TabStop = false;
            this.grpShape.Text = "Cutting Selector";
            // 
            // grpNCControls
            // 
            this.grpNCControls.Controls.Add(this.lblMOTORVEL);
            this.grpNCControls.Controls.Add(this.lblMOTOR3);
            this.grpNCControls.Controls.Add(this.lblMOTOR2);
            this.grpNCControls.Controls.Add(this.lblMOTOR1);
            this.grpNCControls.Controls.Add(this.lblMOTOR0);
            this.grpNCControls.Controls.Add(this.lblStatus);
            this.grpNCControls.Controls.Add(this.lblMode);
            this.grpNCControls.Controls.Add(this.btnStop);
            this.grpNCControls.Controls.Add(this.btnPause);
            this.grpNCControls.Controls.Add(this.btnFFwd);
            this.grpNCControls.Controls.Add(this.btnCut);
            this.grpNCControls.Controls.Add(this.btnRePlay);
            this.grpNCControls.Controls.Add(this.button1);
            this.grpNCControls.Controls.Add(this.btnRew);
            this.grpNCControls.Location = new System.Drawing.Point(302, 75);
            this.grpNCControls.Name = "grpNCControls";
            this.grpNCControls.Size = new System.Drawing.Size(480, 72);
            this.grpNCControls.TabIndex = 10;
            this.grpNCControls.TabStop = false;
            // 
            // lblMOTORVEL
            // 
            this.lblMOTORVEL.AutoSize = true;
            this.lblMOTORVEL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMOTORVEL.ForeColor = System.Drawing.Color.White;
            this.lblMOTORVEL.Location = new System.Drawing.Point(416, 0);
            this.lblMOTORVEL.Name = "lblMOTORVEL";
            this.lblMOTORVEL.Size = new System.Drawing.Size(39, 16);
            this.lblMOTORVEL.TabIndex = 11;
            this.lblMOTORVEL.Text = "VEL";
            // 
            // lblMOTOR3
            // 
            this.lblMOTOR3.AutoSize = true;
            this.lblMOTOR3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMOTOR3.ForeColor = System.Drawing.Color.White;
            this.lblMOTOR3.Location = new System.Drawing.Point(340, 0);
            this.lblMOTOR3.Name = "lblMOTOR3";
            this.lblMOTOR3.Size = new System.Drawing.Size(50, 16);
            this.lblMOTOR3.TabIndex = 11;
            this.lblMOTOR3.Text = "cl(+)";
            // 
            // lblMOTOR2
            // 
            this.lblMOTOR2.AutoSize = true;
            this.lblMOTOR2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMOTOR2.ForeColor = System.Drawing.Color.White;
            this.lblMOTOR2.Location = new System.Drawing.Point(288, 0);
            this.lblMOTOR2.Name = "lblMOTOR2";
            this.lblMOTOR2.Size = new System.Drawing.Size(30, 16);
            this.lblMOTOR2.TabIndex = 11;
            this.lblMOTOR2.Text = "C(+)";
            // 
            // lblMOTOR1
            // 
            this.lblMOTOR1.AutoSize = true;
            this.lblMOTOR1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMOTOR1.ForeColor = System.Drawing.Color.White;
            this.lblMOTOR1.Location = new System.Drawing.Point(221, 0);
            this.lblMOTOR1.Name = "lblMOTOR1";
            this.lblMOTOR1.Size = new System.Drawing.Size(40, 16);
            this.lblMOTOR1.TabIndex = 11;
            this.lblMOTOR1.Text = "Y(-)";
            // 
            // lblMOTOR0
            // 
            this.lblMOTOR0.AutoSize = true;
            this.lblMOTOR0.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMOTOR0.ForeColor = System.Drawing.Color.White;
            this.lblMOTOR0.Location = new System.Drawing.Point(161, 0);
            this.lblMOTOR0.Name = "lblMOTOR0";
            this.lblMOTOR0.Size = new System.Drawing.Size(36, 16);
            this.lblMOTOR0.TabIndex = 11;
            this.lblMOTOR0.Text = "X(+)";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Location = new System.Drawing.Point(98, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(38, 16);
            this.lblStatus.TabIndex = 11;
            this.lblStatus.Text = "Stop";
            // 
            // lblMode
            // 
            this.lblMode.AutoSize = true;
            this.lblMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMode.ForeColor = System.Drawing.Color.White;
            this.lblMode.Location = new System.Drawing.Point(26, 0);
            this.lblMode.Name = "lblMode";
            this.lblMode.Size = new System.Drawing.Size(40, 16);
            this.lblMode.TabIndex = 11;
            this.lblMode.Text = "Mode";
            // 
            // btnStop
            // 
            this.btnStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnStop.Font = new System.Drawing.Font("Comic Sans MS", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStop.Image = global::CylaRen.Properties.Resources.Blue_Arrow_Alt_Left_icon;
            this.btnStop.Location = new System.Drawing.Point(213, 19);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(56, 41);
            this.btnStop.TabIndex = 3;
            this.btnStop.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += (object a, EventArgs e) => { if(DynAuto.cutdirection != Direction.Still) { 
                                GCODE.abort = true;
                                while (GCODE.MachStop()==false)
                                {
                                    GCODE.SendCommand(((char)23).ToString());
                                    GCODE.Wait(.2); Application.DoEvents();
                                }
                                this.Tool.StopCutting();
                                GCODE.abortAll();
                                while (GCODE.MachStop() == false)
                                {
                                    GCODE.SendCommand(((char)17).ToString());
                                    GCODE.Wait(.2); Application.DoEvents();
                                }
                                GCODE.AccessoryManager.triggerEvent(JobEvent.EndJob);
                                DynAuto.cutdirection = Direction.Still;
                                Application.DoEvents();
                                GCODE.Wait(.2);
                                GUI.touchStripPanel.Enabled = true;
                                }
                            };
            // 
            // btnPause
            // 
            this.btnPause.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnPause.Font = new System.Drawing.Font("Comic Sans MS", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPause.Image = global::CylaRen.Properties.Resources.Button_iconPAUSE;
            this.btnPause.Location = new System.Drawing.Point(89, 19);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(56, 41);
            this.btnPause.TabIndex = 1;
            this.btnPause.UseVisualStyleBackColor = true;
            // 
            // btnFFwd
            // 
            this.btnFFwd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnFFwd.Font = new System.Drawing.Font("Comic Sans MS", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFFwd.Image = global::CylaRen.Properties.Resources.Button_icon__FF;
            this.btnFFwd.Location = new System.Drawing.Point(337, 19);
            this.btnFFwd.Name = "btnFFwd";
            this.btnFFwd.Size = new System.Drawing.Size(56, 41);
            this.btnFFwd.TabIndex = 5;
            this.btnFFwd.UseVisualStyleBackColor = true;
            // 
            // btnCut
            // 
            this.btnCut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnCut.Font = new System.Drawing.Font("Comic Sans MS", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCut.Image = global::CylaRen.Properties.Resources.Button_icon__PLAY;
            this.btnCut.Location = new System.Drawing.Point(10, 19);
            this.btnCut.Name = "btnCut";
            this.btnCut.Size = new System.Drawing.Size(73, 41);
            this.btnCut.TabIndex = 0;
            this.btnCut.UseVisualStyleBackColor = true;
            // 
            // btnRePlay
            // 
            this.btnRePlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnRePlay.Font = new System.Drawing.Font("Comic Sans MS", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRePlay.Image = global::CylaRen.Properties.Resources.Button_icon__REPL;
            this.btnRePlay.Location = new System.Drawing.Point(275, 19);
            this.btnRePlay.Name = "btnRePlay";
            this.btnRePlay.Size = new System.Drawing.Size(56, 41);
            this.btnRePlay.TabIndex = 4;
            this.btnRePlay.Text = "TEST";
            this.btnRePlay.UseVisualStyleBackColor = true;
            this.btnRePlay.Click += (object a, EventArgs e) => { if (GCODE == null) return; if (GCODE.abort == true) return; if (GCODE.ActiveFunctions > 0) return;
                                if(btnRePlay.Tag != null && (int)btnRePlay.Tag == 1) { btnRePlay.Tag = 0; return; }
                                GCODE.ActiveFunctions++; Application.DoEvents();
                                
                                cuttimes = 2; PrepareBuffer(); GCODE.SendCommand("F12"); 
                                if (GUI.dataSet.EntitiesOnSheetNumber(Globals.WorkSheet).Count() > 0) do
                                {
                                    P.goToMenuID("SCREEN_WORK");
                                    Application.DoEvents();
                                    DynAuto.cutdirection = Direction.Forward;
                                    GUI.touchStripPanel.Enabled = false;
                                    CutStartTime = DateTime.Now;
                                    CutJob();
                                    if (!TriggerReCutNeeded) break;
                                    cuttimes--;
                                    GCODE.SendCommand("F12");
                                    GCODE.WaitForStatus(5);
                                } while (GCODE.abort == false && cuttimes > 0);
                                GUI.touchStripPanel.Enabled = true; GCODE.ActiveFunctions--;
                            };
            // 
            // button1
            // 
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.button1.Font = new System.Drawing.Font("Comic Sans MS", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Image = global::CylaRen.Properties.Resources.Button_icon__RFLX;
            this.button1.Location = new System.Drawing.Point(399, 19);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(73, 41);
            this.button1.TabIndex = 6;
            this.button1.UseVisualStyleBackColor = true;
            // 
            // btnRew
            // 
            this.btnRew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRew.Font = new System.Drawing.Font("Comic Sans MS", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRew.Image = global::CylaRen.Properties.Resources.Button_icon__REW;
            this.btnRew.Location = new System.Drawing.Point(151, 19);
            this.btnRew.Name = "btnRew";
            this.btnRew.Size = new System.Drawing.Size(56, 41);
            this.btnRew.TabIndex = 2;
            this.btnRew.UseVisualStyleBackColor = true;
            // 
            // ctlJogPad1
            // 
            this.ctlJogPad1.Location = new System.Drawing.Point(831, 2);
            this.ctlJogPad1.Name = "ctlJogPad1";
            this.ctlJogPad1.Size = new System.Drawing.Size(212, 155);
            this.ctlJogPad1.TabIndex = 7;
            // 
            // DynAuto
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(1055, 159);
            this.Controls.Add(this.grpNCControls);
            this.Controls.Add(this.grpShape);
            this.Controls.Add(this.ctlJogPad1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DynAuto";
            this.Text = "DynAuto";
            this.Load += new System.EventHandler(this.DynAuto_Load);
            this.grpShape.ResumeLayout(false);
            this.grpNCControls.ResumeLayout(false);
            this.grpNCControls.PerformLayout();
            this.ResumeLayout(false);

        }

        private ComboBox cboShapes;
        private ComboBox cboToolPaths;
        public Button btnStop;
        private GroupBox grpShape;
        private GroupBox grpNCControls;
        private Label lblMode;
        private Label lblStatus;
        private Label lblMOTOR3;
        private Label lblMOTOR2;
        private Label lblMOTOR1;
        private Label lblMOTOR0;
        private Label lblMOTORVEL;
        #endregion





   
    }
}
