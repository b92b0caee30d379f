/*
 * Imports data from two Access .mdb files, a machine database and a tool database, into the
 * application's tool library, motor configuration, accessories, work cells, pendant users,
 * settings and accessory buttons. The user fills the two path boxes by typing or by Browse, and
 * comboBoxDB_TextChanged checks each path into the static MachFile and ToolFile and enables Import
 * only when both are valid. Import calls CreateDBConnections to open both OleDb connections, then
 * runs each checked importer in a fixed order. Each importer reads its table, may first back up
 * and clear the existing data after a Yes/No/Cancel prompt, and appends a summary line to Report.
 * When Report is not empty at the end, settings are saved and the report is shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using CaldaRen;
using CylaRen.Tools;
using ArtControlLibrary;
using ArtDataSet;
using CydeDor;
using ArtManagedLibrary;
using ArtMessageBox;
using ArtTouch;
using FormControlLibrary;
using CylaRen.Properties;
using System.Data.OleDb;
using System.Linq;
using ArtControlLibrary.Helpers;


namespace CylaRen
{
    public partial class DynImportV3 : Form
    {
        /// <summary>
        /// Static, so the last valid paths outlive this form instance and are put back into the
        /// boxes by DynImportV3_Load the next time the dialog opens. An empty string means no valid
        /// file is known.
        /// </summary>
        static string MachFile = string.Empty;
        static string ToolFile = string.Empty;
        /// <summary>
        /// Collects one line from each importer that runs to its end. A cancelled importer adds
        /// nothing. Import uses an empty Report to mean nothing was imported, and clears it after
        /// showing it.
        /// </summary>
        string Report = string.Empty;

        /// <summary>
        /// Opened on demand by CreateDBConnections and shared by all the importers.
        /// comboBoxDB_TextChanged disposes them but leaves the fields set. A disposed connection
        /// reports Closed, so the State check in CreateDBConnections reopens it against the current
        /// paths.
        /// </summary>
        OleDbConnection machConnection, toolAccessDB;


        /// <summary>
        /// Each line ends with Environment.NewLine, so two calls give two lines in the final
        /// message box.
        /// </summary>
        void Report_Line(string line)
        {
            Report += line + Environment.NewLine;
        }

        /// <summary>
        /// Handles both Browse buttons, using sender to choose the filter and the box that gets the
        /// chosen path. After an OK, if the other box is still empty, it looks in the folder of the
        /// chosen file for the companion file. For example, choosing toolbit.mdb in some folder
        /// with the machine box empty fills the machine box with machsnap.mdb from that folder, if
        /// that file exists there. Cancelling the dialog changes nothing.
        /// </summary>
        void buttonDBSearch_Click(object sender, EventArgs e)
        {
            OpenFileDialogTouch ofd = new OpenFileDialogTouch();
            if (sender == btnMachDB)
            {
                ofd.Filter = "Any mdb file (*.mdb)|*.mdb";
            }
            else if (sender == btnToolDB)
            {
                // This filter shows only files named ToolBit.MDB, while the machine filter accepts
                // any .mdb file.
                ofd.Filter = "Tool File (ToolBit.MDB)|ToolBit.MDB";
            }
            ofd.FilterIndex = 1;
            ofd.InitialDirectory = "C:\\Program Files (x86)\\ART\\SystSnap\\";
            DialogResult res = ofd.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                if (sender == btnMachDB)
                {
                    // Setting Text raises comboBoxDB_TextChanged, which checks both boxes again
                    // and updates the static paths and the Import button.
                    comboBoxMachDB.Text = ofd.FileName;
                }
                else if (sender == btnToolDB)
                {
                    comboBoxToolDB.Text = ofd.FileName;
                }

                // This runs only when the machine box is empty, so at this point the tool box
                // holds the path that was just chosen. Path.Combine is not used; the separator is
                // added by hand.
                if (comboBoxMachDB.Text == string.Empty)
                {
                    string mdb = Path.GetDirectoryName(comboBoxToolDB.Text) + Path.DirectorySeparatorChar + "machsnap.mdb";
                    if (File.Exists(mdb))
                    {
                        comboBoxMachDB.Text = mdb;
                        MachFile = mdb;
                    }
                }
                // This mirrors the lookup above, in the other direction: the tool box is empty, so
                // the folder comes from the machine path that was just chosen.
                if (comboBoxToolDB.Text == string.Empty)
                {
                    string mdb = Path.GetDirectoryName(comboBoxMachDB.Text) + Path.DirectorySeparatorChar + "toolbit.mdb";
                    if (File.Exists(mdb))
                    {
                        comboBoxToolDB.Text = mdb;
                        ToolFile = mdb;
                    }
                }
            }


        }

        public DynImportV3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies each stored path into its box only if the file still exists, counting each one.
        /// Import is enabled only when the count reaches 2. Each Text assignment raises
        /// comboBoxDB_TextChanged, which works out both static paths again from what the boxes hold
        /// at that moment, before the next check here runs.
        /// </summary>
        void DynImportV3_Load(object sender, EventArgs e)
        {

            int valid = 0;
            if (MachFile != string.Empty)
            {
                if (File.Exists(MachFile))
                {
                    comboBoxMachDB.Text = MachFile;
                    valid++;
                }
            }
            if (ToolFile != string.Empty && File.Exists(ToolFile))
            {
                comboBoxToolDB.Text = ToolFile;
                valid++;
            }
            btnImport.Enabled = (valid >= 2);

        }

        /// <summary>
        /// Wired to both path boxes. It first drops any open connections so that the next Import
        /// opens the newly named files. A path counts as valid only when its extension equals
        /// ".mdb" without regard to case (".MDB" passes) and the file exists. Otherwise the static
        /// path is reset to empty, and Import is enabled only when both paths are valid.
        /// </summary>
        void comboBoxDB_TextChanged(object sender, EventArgs e)
        {
            if (machConnection != null) machConnection.Dispose();
            if (toolAccessDB != null) toolAccessDB.Dispose();
            if (Path.GetExtension(comboBoxMachDB.Text).ToLower() == ".mdb" && File.Exists(comboBoxMachDB.Text))
            { MachFile = comboBoxMachDB.Text; }
            else { MachFile = string.Empty; }

            if (Path.GetExtension(comboBoxToolDB.Text).ToLower() == ".mdb" && File.Exists(comboBoxToolDB.Text))
            { ToolFile = comboBoxToolDB.Text; }
            else { ToolFile = string.Empty; }

            btnImport.Enabled = (ToolFile != string.Empty && MachFile != string.Empty);
        }

        /// <summary>
        /// Returns null on success, or the exception that stopped it. The tool database is opened
        /// first, and a failure there returns at once, so the machine database is not tried. Each
        /// connection string puts the path between MDBCONNECTIONSTRING and SECURITYINFO. A
        /// connection that is already open is reused.
        /// </summary>
        object CreateDBConnections()
        {
           
            try
            {
                if (toolAccessDB == null || toolAccessDB.State != ConnectionState.Open)
                {
                    toolAccessDB = new OleDbConnection()
                    {
                        ConnectionString = MDBCONNECTIONSTRING + ToolFile + SECURITYINFO
                    };
                    toolAccessDB.Open();

                    // A query against ToolBitParms is run right after opening, so a file without
                    // that table fails here, inside the try, instead of partway through an import.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM ToolBitParms", toolAccessDB);
                    cmd.ExecuteReader();
                }
            }
            catch (Exception ex)
            {
                // The field is reset to null so the next call builds a new connection instead of
                // reusing a half-opened one.
                toolAccessDB = null;
                return ex;
            }

            try
            {
                if (machConnection == null || machConnection.State != ConnectionState.Open)
                {
                    machConnection = new OleDbConnection()
                    {
                        ConnectionString = MDBCONNECTIONSTRING + MachFile + SECURITYINFO
                    };
                    machConnection.Open();
                    // This does for the machine database what the ToolBitParms query does for the
                    // tool database: it fails early when the mvars table is missing.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM mvars", machConnection);
                    cmd.ExecuteReader();

                }
            }
            catch (Exception ex)
            {
                machConnection = null;
                return ex;
            }

            return null;
        }

        /// <summary>
        /// Import button handler. It runs no importer unless both connections open.
        /// </summary>
        void Import(object sender, EventArgs e)
        {
            object result = CreateDBConnections();
            if (result != null)
            {
                // When opening fails and either folder path contains a '.', such as a relative
                // path with "..", the folder warning is shown in place of the exception text.
                // Otherwise the exception message from CreateDBConnections is shown.
                if (Path.GetDirectoryName(MachFile).Contains('.') || Path.GetDirectoryName(ToolFile).Contains('.'))
                {
                    MessageBoxEx.Show("Don't put the .mdb files in the NetworkFiles\\.. folder", "Data Directory Issues");
                }
                else
                {
                    MessageBoxEx.Show("Unable to open Tool database." + Environment.NewLine + ((Exception)result).Message, "Database Error");
                }
                return;
            }

            // if toolbit checked
            if (cbToolBits.Checked)
            {
                ImportTools();
            }
            if (cbPendant.Checked)
            {
                ImportPendant();
            }
            if (cbMotors.Checked)
            {
                ImportMotors();
            }
            if (cbAccessories.Checked)
            {
                ImportAccessories();
            }
            if (cbWorkCells.Checked)
            {
                ImportWorkCells();
            }
            if (cbSettings.Checked)
            {
                ImportSettings();
            }
            if (cbAccButtons.Checked)
            {
                ImportButtons();
            }

            // MachController.I.SaveSettings(false) is called only when at least one importer
            // reached its Report_Line. Report is then cleared, so a second click does not show the
            // old lines again.
            if (Report != string.Empty)
            {
                MachController.I.SaveSettings(false);
                MessageBoxEx.Show("Report:" + Environment.NewLine + Report);
                Report = string.Empty;
            }
            else
            {
                MessageBoxEx.Show("There were no imports", "Done", MessageBoxButtons.OK);
            }

        }

        /// <summary>
        /// Reads the tool database rows that have Ltubnum 0, joined to Tooling and Materials. The
        /// rows are sorted by tool number and then by GAUGESPACIN, or by GAUGESPACOUT when
        /// Machinist is selected. Each row becomes a Tool that is added to ToolLibrary.I.
        /// </summary>
        void ImportTools()
        {

            string Gwindow = "GAUGESPACIN";

            if (rbMachinist.Checked) Gwindow = "GAUGESPACOUT";
            OleDbCommand mvars = new OleDbCommand("SELECT * FROM Toolbits l INNER JOIN Tooling t ON l.ToolBit_Number=t.TOOLNAME INNER JOIN Materials m ON m.MAT_Code=t.MATERIALCODE " +
                        "WHERE l.Ltubnum = 0 ORDER BY l.ToolBit_Number, " + Gwindow, toolAccessDB);

            OleDbDataReader toolreader = mvars.ExecuteReader();

            // Remembers what was decided for each lowercased, trimmed tool type during this call.
            // The value is the ToolbitType when the type was mapped or chosen, and null when the
            // user skipped it. Because "null is ToolbitType" is false, later rows of a skipped
            // type are passed over without asking again.
            Dictionary<string, object> failedtype = new Dictionary<string, object>();

            // Yes backs up the tool library and clears it before rows are added. No adds to the
            // existing library. Cancel returns before any row is read, so no report line is
            // written.
            DynMessageBox backup = new DynMessageBox("Also delete your existing tool and object library?", new string[] { "Yes", "No", "Cancel" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            backup.ShowDialog();

            if (backup.Value.ToLower() == "cancel") return;
            if (backup.Value.ToLower().Contains("yes"))
            {
                ToolLibrary.I.CreateBackup();
                ToolLibrary.I.Items.Clear();
            }



            int successcount = 0;
            int counter = 0;
            while (toolreader.Read())
            {
                counter++;
                string asnaptype = toolreader["ToolType"].ToString().ToLower().Trim();
                ToolbitType type = ToolbitType.None;

                if (failedtype.ContainsKey(asnaptype))
                {
                    if (!(failedtype[asnaptype] is ToolbitType)) continue;
                    type = (ToolbitType)failedtype[asnaptype];
                }
                else
                {
                    type = Functions.ToolTypeToEnum(asnaptype);
                    // "exitup" is allowed through with ToolbitType.None and no prompt. Any other
                    // type that does not map asks the user whether to assign one.
                    if (type == ToolbitType.None && asnaptype != "exitup")
                    {
                        
                        if (MessageBoxEx.Show(asnaptype + Environment.NewLine +
                      "Do you want to assign a type?", "I don't know this tool type", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        {
                            using (DynListInput list = new DynListInput())
                            {
                                list.CloseOnButton = true;
                                list.Text = "Select a type";
                                
                                // Fills the list with the description of every ToolbitType value.
                                // GetEnumValue later maps the chosen description back to its
                                // value.
                                foreach (ToolbitType item in Enum.GetValues(typeof(ToolbitType)))
                                {
                                    list.ListBoxMember.Items.Add(ToolbitTypeTypeConverter.GetEnumDescription(item));
                                }

                                list.TopMost = true;
                                bool selected = false;
                                // The list is shown again while the follow-up question is answered
                                // No. An OK from the list breaks out with selected true. Answering
                                // Yes to the follow-up leaves selected false, so the type is
                                // cached as null and skipped.
                                do
                                {
                                    if (list.ShowDialog() == DialogResult.OK)
                                    {
                                        type = (ToolbitType)ToolbitTypeTypeConverter.GetEnumValue(typeof(ToolbitType), list.ListBoxMember.SelectedItem.ToString());
                                        selected = true;
                                        break;
                                    }
                                } while (MessageBoxEx.Show("You almost did it, you did it, you forgot to select a tool?" +
                                    "if this is a valid error and you click ok to try again.  You can disregard this message and disregard this tool type.  Disregard will not be saved", "I forgot to make a selection",
                                    MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes);
                                if (!selected)
                                {
                                    failedtype.Add(asnaptype, null); //this will make future checks for this type fail without rchecking
                                    continue;
                                }
                            }
                            
                        }
                        else
                        {
                            failedtype.Add(asnaptype, null); //this will make future checks for this type fail without rchecking
                            continue;
                        }
                    }
                    // Caches the mapped or chosen type, including None for "exitup", so later rows
                    // of the same type reuse it without another lookup.
                    failedtype.Add(asnaptype, type);
                }

                #region tool import
                // Creates the tool object for the type. The fields shared by all tools are filled
                // in next, and the plasma fields are added only when the object is a PlasmaTorch.
                CylaRen.Tools.Tool tool = ToolLibrary.ToolFromToolbitType(type);

                #region update all tools
                tool.Acceleration = ConvertToDouble(toolreader["accel"]);
                tool.DefaultFeed = ConvertToDouble(toolreader["feed"]);
                tool.MaximumFeed = ConvertToDouble(toolreader["MAXFEED"]);
                tool.DefaultPlunge = ConvertToDouble(toolreader["plunge"]);
                tool.MaximumPlunge = ConvertToDouble(toolreader["MAXPLUNGE"]);
                tool.DefaultPower = ConvertToDouble(toolreader["power"]);
                tool.MaximumPower = ConvertToDouble(toolreader["MAXPOWER"]);
                // Enum.Parse ignores case but throws ArgumentException on empty or unknown text.
                // Nothing in ImportTools or Import catches it, so one such row ends the whole
                // import.
                tool.KerfDirection = (DirectionSide)Enum.Parse(typeof(DirectionSide), toolreader["directio"].ToString(), true);
                tool.KerfDistance = ConvertToDouble(toolreader["kerfdist"]);
                tool.LengthCompensation = ConvertToDouble(toolreader["lencomp"]);
                tool.MaterialThickness = ConvertToDouble(toolreader["thick"]);
                tool.MaterialType = toolreader["MAT_Name"].ToString();
                tool.Name = toolreader["TOOLNAME"].ToString();
                tool.TotalLength = ConvertToDouble(toolreader["tlength"]);
                tool.Width = ConvertToDouble(toolreader["twidth"]); 
                #endregion
                if(tool is PlasmaTorch)
                {
                    PlasmaTorch Ptool = (PlasmaTorch)tool;
                    #region plasma specific
                    // The columns named "avs..." are stored in the AVC properties, and the
                    // "ihs..." columns in the IHS, pierce and cut height properties.
                    Ptool.AVCSpeed = ConvertToDouble(toolreader["avsspeed"]);
                    Ptool.AVCVolts = ConvertToDouble(toolreader["avsvolts"]);
                    Ptool.AVCOff = ConvertToDouble(toolreader["avsoff"]);
                    Ptool.AVCMinimumRadius = ConvertToDouble(toolreader["avsminrad"]);
                    Ptool.AVCBackup = ConvertToDouble(toolreader["avsback"]);
                    Ptool.AVCCreep = ConvertToDouble(toolreader["avscreep"]);
                    Ptool.AVCAccel = ConvertToDouble(toolreader["avsaccel"]);
                    Ptool.IHSAcceleration = ConvertToDouble(toolreader["ihsaccel"]);
                    Ptool.IHSSpeed = ConvertToDouble(toolreader["ihsspeed"]);
                    Ptool.PierceHeight = ConvertToDouble(toolreader["ihspierce"]);
                    Ptool.CutHeight = ConvertToDouble(toolreader["ihscut"]);

                    Ptool.CornerCurrent = ConvertToDouble(toolreader["currcorner"]);

                    Ptool.PlasmaGas = (GasType)Enum.Parse(typeof(GasType), toolreader["PlasmaGas"].ToString(), true);
                    Ptool.ShieldGas = (GasType)Enum.Parse(typeof(GasType), toolreader["ShieldGas"].ToString(), true);

                    Ptool.PlasmaCutflow = ConvertToDouble(toolreader["cutflow"]);
                    Ptool.PlasmaPreflow = ConvertToDouble(toolreader["preflow"]);

                    Ptool.ShieldCutflow = ConvertToDouble(toolreader["cutflow"]);
                    Ptool.ShieldPreflow = ConvertToDouble(toolreader["shieldpreflow"]);

                    Ptool.N2MixSetPoint = ConvertToDouble(toolreader["MixSetPoint"]);
                    Ptool.Gas2MixSetPoint = ConvertToDouble(toolreader["Gas2SetPoint"]);

                    Ptool.ArcSlowRadius = ConvertToDouble(toolreader["CornerR"]);
                    Ptool.ArcSlowPercent = ConvertToDouble(toolreader["DecelPerc"]);

                    Ptool.CornerDwellAngle = ConvertToDouble(toolreader["ConAngle"]);
                    Ptool.CornerDwellTime = ConvertToDouble(toolreader["CornerDwel"]); 
                    #endregion
                    

                }
                #region accessories

                // Columns m1 to m20 fill Accessories[0] to Accessories[19]. For example, column m3
                // goes to index 2. An empty value leaves that slot as the new tool had it. Other
                // text is parsed into AccessoryMode, ignoring case.
                for (int i = 0; i < 20; i++)
                {
                    string accessory = toolreader["m" + (i + 1).ToString()].ToString();
                    if (accessory != string.Empty)
                    {
                        tool.Accessories[i] = (AccessoryMode)Enum.Parse(typeof(AccessoryMode), accessory, true);
                    }
                }
                #endregion

                
                ToolLibrary.I.Items.Add(tool);
                successcount++;
                #endregion

            }

            // counter counts every row read, including skipped ones, so a result such as "Tools:
            // 12 Of 15 From: GAUGESPACIN" means 3 rows were skipped.
            Report_Line(string.Format("Tools: {0} Of {1} From: {2}", successcount, counter, Gwindow));
        }

        /// <summary>
        /// Reads every row of [Axis Config] into a Motor that is added to the current motor
        /// configuration. Yes backs up the motor configurations, then replaces them with one new
        /// empty MotorConfiguration and makes it current. No adds the motors to whichever
        /// configuration is already current.
        /// </summary>
        void ImportMotors()
        {
            OleDbCommand mvars = new OleDbCommand("SELECT * FROM [Axis Config]", machConnection);
            OleDbDataReader motorsreader = mvars.ExecuteReader();

            DynMessageBox backup = new DynMessageBox("Delete existing Motor configuration?", new string[] { "Yes", "No", "Cancel" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            backup.ShowDialog();

            if (backup.Value.ToLower() == "cancel") return;
            if (backup.Value.ToLower().Contains("yes"))
            {
                MachController.I.BackupMotorConfig();
                MachController.I.MotorConfigurations.Clear();
                MachController.I.MotorConfigurations.Add(new MotorConfiguration());
                MachController.I.CurrentMotorConfig = MachController.I.MotorConfigurations.FirstOrDefault();
            }
            
            int successcount = 0;
            while (motorsreader.Read())
            {
                Motor mot = new Motor();

                mot.Number = ConvertToInt(motorsreader["AXIS_Number"]);
                mot.Active = ConvertToBool(motorsreader["AXIS_Active"]);
                mot.CoordSys = ConvertToInt(motorsreader["AXIS_CoordSys"]);
                mot.AxisDefinition = Functions.StringToAxis(motorsreader["AXIS_Name"].ToString());
                mot.Scale = ConvertToDouble(motorsreader["AXIS_Scale"]);
                mot.AxisOffset = ConvertToDouble(motorsreader["AXIS_offset"]);
                mot.AxisPrimary = ConvertToBool(motorsreader["AXIS_PrimaryAxis"]);
                mot.DisplayAs = motorsreader["AXIS_DisplayAs"].ToString();
                mot.DisplayPosition = ConvertToInt(motorsreader["AXIS_DisplayPosition"]);
                mot.Show = ConvertToBool(motorsreader["AXIS_Show"]);
                mot.MaximumAcceleration = ConvertToDouble(motorsreader["Maximum_Accel"]);
                mot.JogAcceleration = ConvertToDouble(motorsreader["JOG_Accel"]);
                mot.MaximumFeed = ConvertToDouble(motorsreader["Maximum_Velocity"]);
                mot.JogFeed = ConvertToDouble(motorsreader["JOG_Velocity"]);
                mot.HomeFeed = ConvertToDouble(motorsreader["HOME_Search_Vel"]);
                mot.HomeSeq = ConvertToInt(motorsreader["HOME_Sequence"]);
                // The integer in the database is cast straight to HomingActiveState, with no check
                // that it names a defined value.
                mot.HomeActiveState = (HomingActiveState)ConvertToInt(motorsreader["HOME_Active_State"]);
                mot.HomeOffset = ConvertToDouble(motorsreader["HOmeOffset"]);
                mot.MaximumPosition = ConvertToDouble(motorsreader["MAX_Travel_Limit"]);
                mot.MinimumPosition = ConvertToDouble(motorsreader["MIN_Travel_Limit"]);
                mot.OffsetNumber = ConvertToInt(motorsreader["AXIS_OFFSET_NUMBER"]);
                mot.UseMaterialOffset = ConvertToBool(motorsreader["Axis_OFFSET_Thick"]);
                mot.UseToolOffset = ConvertToBool(motorsreader["AXIS_OFFSET_Tool"]);
                mot.UseCellOffset = ConvertToBool(motorsreader["AXIS_OFFSET_Cell"]);
                mot.IdleGain = ConvertToInt(motorsreader["Idle_Gain"]);
                mot.ActiveGain = ConvertToInt(motorsreader["MoveGain"]);
                mot.RolloverPosition = ConvertToDouble(motorsreader["MOT_ROLLOVERPOS"]);

                MachController.I.CurrentMotorConfig.Motors.Add(mot);

                successcount++;
            }

            Report_Line(string.Format("Motors: {0}", successcount)); 

        }

        /// <summary>
        /// Copies the first row of [miscsettings] into the Settings.I singleton. Before that, the
        /// prompt can back up and clear MachController.I.AccessoryManager.Accessories. Cancel
        /// returns before anything is read.
        /// </summary>
        void ImportSettings()
        {
            OleDbCommand mvars = new OleDbCommand("SELECT * FROM [miscsettings]", machConnection);
            OleDbDataReader miscreader = mvars.ExecuteReader();

            DynMessageBox backup = new DynMessageBox("Also delete your existing accessory library?", new string[] { "Yes", "No", "Cancel" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            backup.ShowDialog();

            if (backup.Value.ToLower() == "cancel") return;
            if (backup.Value.ToLower().Contains("yes"))
            {
                MachController.I.AccessoryManager.BackupAccessories();
                MachController.I.AccessoryManager.Accessories.Clear();
            }

            // The result of Read() is not checked. With an empty table, the first column access
            // after it throws InvalidOperationException.
            miscreader.Read();

            Settings.I.PendantPort = ConvertToInt(miscreader["Pend_Com_Port"]);
            Settings.I.PendantBaud = ConvertToInt(miscreader["Pend_Com_Port"]);

            Settings.I.TableXDimension = ConvertToInt(miscreader["TableXDimension"]);
            Settings.I.TableYDimension = ConvertToInt(miscreader["Y-Max-Travel"]);
            Settings.I.TableZDimension = ConvertToInt(miscreader["Z-Max-Travel"]);

            Settings.I.CornerSmoothing = ConvertToInt(miscreader["RoughCorner"]);

            Settings.I.ActiveWorkcell = ConvertToInt(miscreader["WrkZone_Active"]);
            Settings.I.BufferSize = ConvertToInt(miscreader["BufferSize"]);
            Settings.I.RotarySize = ConvertToInt(miscreader["RotarySize"]);
            Settings.I.MVarSize = ConvertToInt(miscreader["MVarSize"]);

            Settings.I.HasRotaryChanger = ConvertToBool(miscreader["HasRotaryChanger"]);
            Settings.I.AutoCellCycle = ConvertToBool(miscreader["AutoCellCycle"]);

            Settings.I.ADC1Offset = ConvertToInt(miscreader["ADC_1Offset"]);
            Settings.I.ADC1Scale = ConvertToInt(miscreader["ADC_1Scale"]);
            Settings.I.ADC2Offset = ConvertToInt(miscreader["ADC_2Offset"]);
            Settings.I.ADC2Scale = ConvertToInt(miscreader["ADC_2Scale"]);

            Settings.I.DAC1Offset = ConvertToInt(miscreader["DAC_1Offset"]);
            Settings.I.DAC1Scale = ConvertToInt(miscreader["DAC_1Scale"]);

            Settings.I.Text1Port = ConvertToInt(miscreader["OutputCom1"]);
            Settings.I.Text2Port = ConvertToInt(miscreader["OutputCom2"]);

            Settings.I.Text3Port = ConvertToInt(miscreader["OutputCom3"]);
            Settings.I.Text4Port = ConvertToInt(miscreader["OutputCom4"]);

            Settings.I.Text1Baud = ConvertToInt(miscreader["Baud1"]);
            Settings.I.Text2Baud = ConvertToInt(miscreader["Baud2"]);

            Settings.I.Text3Baud = ConvertToInt(miscreader["Baud3"]);
            Settings.I.Text4Baud = ConvertToInt(miscreader["Baud4"]);

            Settings.I.Text1Prefix = miscreader["Prefix1"].ToString();
            Settings.I.Text2Prefix = miscreader["Prefix2"].ToString();

            Settings.I.Text3Prefix = miscreader["Prefix3"].ToString();
            Settings.I.Text4Prefix = miscreader["Prefix4"].ToString();

            Settings.I.Text1Suffix = miscreader["Suffix1"].ToString();
            Settings.I.Text2Suffix = miscreader["Suffix2"].ToString();
            Settings.I.Text3Suffix = miscreader["Suffix3"].ToString();
            Settings.I.Text4Suffix = miscreader["Suffix4"].ToString();

            Settings.I.ParkPointAutoReset = ConvertToBool(miscreader["ParkPointAutoReset"]);

            Settings.I.FeedScaleMode = ConvertToInt(miscreader["FeedScaleMode"]);

            // PendantVer is read only when the schema table lists that column, so a database
            // without it leaves Settings.I.PendantVer unchanged.
            if (miscreader.GetSchemaTable().Select("ColumnName = 'PendantVer'").Length > 0)
            {
                Settings.I.PendantVer = ConvertToInt(miscreader["PendantVer"]);
            }


            Report_Line("Settings From Machsnap");
        }

        /// <summary>
        /// Adds every [ManualUser] row as a user through FormCylaRen.I.UAC, passing the user name,
        /// password and level. The prompt has no Cancel button.
        /// </summary>
        void ImportPendant()
        {
            //Pendant Users

            OleDbCommand mvars = new OleDbCommand("SELECT * FROM [ManualUser]", machConnection);
            OleDbDataReader manualreader = mvars.ExecuteReader();

            DynMessageBox backup = new DynMessageBox("Pendant Import", new string[] { "Yes", "No" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            // All existing users are deleted first only when the dialog result equals
            // DialogResult.Yes. Any other result keeps them and adds the imported users alongside.
            if (backup.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
            {
                FormCylaRen.I.UAC.DeleteAllUsers();
            }

            int successcount = 0;
            while (manualreader.Read())
            {
                string user = manualreader["User"].ToString();
                string pw = manualreader["Password"].ToString();
                int level = ConvertToInt(manualreader["Level"]);

                FormCylaRen.I.UAC.AddUser(user, pw, level);
                successcount++;
            }


            Report_Line("Pendant Users: " + successcount + " from Machine Snap");
        }

        /// <summary>
        /// Turns each [peripheralxref] row into an Accessory whose macro fields are
        /// ArtMacro.CodeBlock followed by a block ID taken from the row. Yes backs up and clears
        /// the accessory list, and Cancel returns before any row is read.
        /// </summary>
        void ImportAccessories()
        {
            OleDbCommand mvars = new OleDbCommand("SELECT * FROM [peripheralxref]", machConnection);
            OleDbDataReader accessoryreader = mvars.ExecuteReader();

            DynMessageBox backup = new DynMessageBox("Also delete your existing accessory library?", new string[] { "Yes", "No", "Cancel" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            backup.ShowDialog();

            if (backup.Value.ToLower() == "cancel") return;
            if (backup.Value.ToLower().Contains("yes"))
            {
                MachController.I.AccessoryManager.BackupAccessories();
                MachController.I.AccessoryManager.Accessories.Clear();
            }

            int successes = 0;
            while (accessoryreader.Read())
            {
                Accessory acc = new Accessory();
                // Picks the suffix of the end-of-job column. PeriphTyp 1 reads
                // OnJobBlockEndAlwaysOffFalseID, and any other value reads
                // OnJobBlockEndAlwaysOnTrueID. EndJob On, Auto and Off all come from that one
                // column.
                string zeroOrNegative = (ConvertToInt(accessoryreader["PeriphTyp"]) == 1) ? "AlwaysOffFalse" : "AlwaysOnTrue";
                acc.Number = ConvertToInt(accessoryreader["PeriphNum"]);
                acc.Name = accessoryreader["PeriphName"].ToString();
                acc.StartJob.On = ArtMacro.CodeBlock + accessoryreader["OnJobBlockStrt"].ToString();
                acc.EndJob.On = ArtMacro.CodeBlock + accessoryreader["OnJobBlockEnd" + zeroOrNegative + "ID"].ToString();

                // StartJob.Auto is set to empty with no CodeBlock prefix, unlike every other macro
                // field here.
                acc.StartJob.Auto = string.Empty;
                acc.StartShape.Auto = ArtMacro.CodeBlock + accessoryreader["AutShapeBlockStr"].ToString();
                acc.EndShape.Auto = ArtMacro.CodeBlock + accessoryreader["AutShapeBlockEnd"].ToString();
                acc.EndJob.Auto = ArtMacro.CodeBlock + accessoryreader["OnJobBlockEnd" + zeroOrNegative + "ID"].ToString();

                // The three Off fields for start of job, start of shape and end of shape all take
                // the same OffJobBlockID value.
                acc.StartJob.Off = ArtMacro.CodeBlock + accessoryreader["OffJobBlockID"].ToString();
                acc.StartShape.Off = ArtMacro.CodeBlock + accessoryreader["OffJobBlockID"].ToString();
                acc.EndShape.Off = ArtMacro.CodeBlock + accessoryreader["OffJobBlockID"].ToString();
                acc.EndJob.Off = ArtMacro.CodeBlock + accessoryreader["OnJobBlockEnd" + zeroOrNegative + "ID"].ToString();

                MachController.I.AccessoryManager.Accessories.Add(acc);
                successes++;
            }

            Report_Line(string.Format("Accessories: {0}", successes));
        }

        /// <summary>
        /// Builds a Cell from each [WorkCellTyp] row and adds it to MachController.I.Cells. Yes
        /// clears the existing cells without making a backup.
        /// </summary>
        void ImportWorkCells()
        {
            OleDbCommand mvars = new OleDbCommand("SELECT * FROM [WorkCellTyp]", machConnection);
            OleDbDataReader accessoryreader = mvars.ExecuteReader();

            DynMessageBox backup = new DynMessageBox("Also delete your existing accessory library?", new string[] { "Yes", "No", "Cancel" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            backup.ShowDialog();

            if (backup.Value.ToLower() == "cancel") return;
            if (backup.Value.ToLower().Contains("yes"))
            {
                MachController.I.Cells.Clear();
            }
            #region Version 2 Workcell

            int successcount = 0;
            while (accessoryreader.Read())
            {
                int zone = ConvertToInt(accessoryreader["WkCellNumber"]);
               


                Cell z = new Cell(zone);
                z.Gcode = accessoryreader["WkCellGcode"].ToString();
                z.Degrees = ConvertToDouble(accessoryreader["AngleDegrees"]);
                z.AlwaysVisible = ConvertToBool(accessoryreader["VisibleALW"]);
                // The columns are numbered from 1 and the arrays from 0, so Offset1 is stored at
                // Offset[0] and Pos8 at Park[7]. Each array must hold at least 8 entries.
                for (int i = 1; i <= 8; i++)
                {
                    z.Offset[i - 1] = ConvertToDouble(accessoryreader["Offset" + i]);
                    z.OffsetName[i - 1] = accessoryreader["OffsetName" + i].ToString();
                    z.Size[i - 1] = ConvertToDouble(accessoryreader["Size" + i]);
                    z.SizeName[i - 1] = accessoryreader["SizeName" + i].ToString();
                    z.Park[i - 1] = ConvertToDouble(accessoryreader["Pos" + i]);
                    z.ParkName[i - 1] = accessoryreader["PosName" + i].ToString();
                }
                z.NextCell = ConvertToInt(accessoryreader["NextCell"]);
                z.MaterialType = accessoryreader["WkCellMat"].ToString();

                MachController.I.Cells.Add(z);
                successcount++;
            }

            #endregion
            Report_Line(string.Format("WorkCells: {0}", successcount));
        }

        /// <summary>
        /// Builds an AccessoryButton from each [ManButtn] row and adds it to
        /// MachController.I.ButtonManager. Yes backs up and clears the existing buttons, and Cancel
        /// returns before any row is read.
        /// </summary>
        void ImportButtons()
        {
            OleDbCommand mvars = new OleDbCommand("SELECT * FROM [ManButtn]", machConnection);
            OleDbDataReader accessoryreader = mvars.ExecuteReader();

            DynMessageBox backup = new DynMessageBox("Also delete your existing accessory library?", new string[] { "Yes", "No", "Cancel" });
            backup.LockoutTime = 1000;
            backup.EnableLockOut = true;
            backup.ShowDialog();

            if (backup.Value.ToLower() == "cancel") return;
            if (backup.Value.ToLower().Contains("yes"))
            {
                MachController.I.ButtonManager.CreateBackup();
                MachController.I.ButtonManager.Items.Clear();
            }

            int successes = 0;
            while (accessoryreader.Read())
            {
                AccessoryButton acc = new AccessoryButton();
                acc.Name = accessoryreader["ButNam"].ToString();
                // The stored positions and sizes go through Scales.TwipsToPixels with a direction that
                // matches the axis. Y and height use Vertical, and X and width use Horizontal.
                acc.Top = Scales.TwipsToPixels(ConvertToInt(accessoryreader["ButPosY"]), TwipsMeasureDirection.Vertical);
                acc.Left = Scales.TwipsToPixels(ConvertToInt(accessoryreader["ButPosX"]), TwipsMeasureDirection.Horizontal);
                acc.Width = Scales.TwipsToPixels(ConvertToInt(accessoryreader["ButSizX"]), TwipsMeasureDirection.Horizontal);
                acc.Height = Scales.TwipsToPixels(ConvertToInt(accessoryreader["ButSizY"]), TwipsMeasureDirection.Vertical);
                acc.OutputStatusBit = ConvertToInt(accessoryreader["ButOutBit"]);
                acc.TriggerStatusBit = ConvertToInt(accessoryreader["ButTrgBit"]);
                acc.TurnsOnButton = accessoryreader["ButOnBut"].ToString();
                acc.TurnsOffButton = accessoryreader["ButOffBut"].ToString();
                acc.TurnOnCommand = ArtMacro.CodeBlock + accessoryreader["OnBlocID"].ToString();
                acc.TurnOffCommand = ArtMacro.CodeBlock + accessoryreader["OffBlocID"].ToString();
                // The integer in ButTyp is cast straight to AccessoryButtonType, with no check
                // that it names a defined value.
                acc.Type = (AccessoryButtonType)ConvertToInt(accessoryreader["ButTyp"]);

                MachController.I.ButtonManager.Items.Add(acc);
                successes++;
            }

            Report_Line(string.Format("Buttons: {0}", successes));
        }

        /// <summary>
        /// A null or DBNull value becomes 0. Anything else goes through Convert.ToInt32, which
        /// rounds a double to the nearest even integer (2.5 gives 2, 3.5 gives 4) and throws
        /// FormatException on text that is not a number.
        /// </summary>
        int ConvertToInt(Object value)
        {
            if (value == null || value is DBNull) return 0;
            return Convert.ToInt32(value);
        }
        double ConvertToDouble(Object value)
        {
            if (value == null || value is DBNull) return 0;
            return Convert.ToDouble(value);
        }
        /// <summary>
        /// A null or DBNull value becomes false. A numeric value converts to true when it is not
        /// zero, and text must read "True" or "False", ignoring case, or Convert.ToBoolean throws.
        /// </summary>
        bool ConvertToBool(Object value)
        {
            if (value == null || value is DBNull) return false;
            return Convert.ToBoolean(value);
        }



        /// <summary>
        /// Hooked to cbPendant.CheckedChanged, and it does nothing. The checkbox matters only when
        /// Import reads its Checked value.
        /// </summary>
        void tbMachDB_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hooked to cbToolBits.CheckedChanged, and it does nothing. ImportTools runs only when
        /// Import finds the box checked.
        /// </summary>
        void cbToolBits_CheckedChanged(object sender, EventArgs e)
        {

        }
    }

}
