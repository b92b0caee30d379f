/*
 * A hidden child form that adds label printing, print preview and label designer commands to a
 * host MDI window, and it reaches the host's public and non-public methods by reflection. When the
 * form loads, informApps fills the MethodInfo fields from the host type, hands the toolbar, status
 * strip and ribbon to the host, and migrates stored settings. Commands come either from menu,
 * toolbar and ribbon handlers or as text through Execute, which stages extra arguments in
 * m_commands for GetPrintRange and GetMatIDs. Part and sheet paths check for a layout file and
 * then build a print document over the shared dataSet. Nest label printing is handed to the host.
 * All paths share the four PrintingSettings objects kept in application settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using System.Data;
using System.Reflection;
using System.Resources;
using System.Drawing;
using SettingsData;
using CaldaRen;
using ArtDisplay;
using CydeDor;
using ArtControlLibrary;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;

namespace ArtLabelPrinter
{
        
 /// <summary>
 /// Hosts the label printing and label designer commands of the main application.
 /// </summary>
 
 public class FormArtLabelPrinter : Form
  {      
        #region Fields
        /// <summary>
        /// Handles to members of the host window's type, looked up by name in AssignMethods. Each
        /// stays null until that method runs. Each also stays null if the host type has no public
        /// instance method of that exact name, and in that case a later Invoke on it throws
        /// NullReferenceException.
        /// </summary>
        private MethodInfo _menuItem;
        /// <summary>
        /// Every public instance property of the host type, read once in AssignMethods.
        /// </summary>
        private System.Reflection.PropertyInfo[] _properties;
        private MethodInfo _configurePrinting;
        private MethodInfo _informApps;
        private MethodInfo _activateStatusBar;
        private MethodInfo _updateCombos;
        private MethodInfo _setRibbon;
        private MethodInfo _setWorksheetText;
        private MethodInfo _setHelp;
        /// <summary>
        /// These three handles are public, unlike the others, so code outside the class can call
        /// the host's progress bar and status text methods. Like the rest, they are null until
        /// AssignMethods has run.
        /// </summary>
        public MethodInfo _UpdateProgressBar;
        public MethodInfo _ShowProgressBar;
        public MethodInfo _ShowStatusText;
        private MethodInfo _setDrawingMode;
        private MethodInfo _openMoveDialog;
        private MethodInfo _canPaste;
        private MethodInfo _clearSelectionMethod;
        private MethodInfo _isSourceDocumentActive;
        private MethodInfo _closeOtherChildren;
        private MethodInfo _setFontName;
        private MethodInfo _setFontSize;
        /// <summary>
        /// Used once in AssignMethods to get displayForm from the host.
        /// </summary>
        private MethodInfo _LabelPrinterTool;
        /// <summary>
        /// Unlike the other handles, this one is resolved on Globals.MainInterface rather than on
        /// the runtime type of the host window.
        /// </summary>
        private MethodInfo _MainInterface;
        /// <summary>
        /// Set at most once, in AssignMethods. Its null check stops a later call from replacing the
        /// form the host returned the first time.
        /// </summary>
        internal FormDisplay displayForm = null;
        /// <summary>
        /// Owned by this form. It is created here, can be replaced through SetDataBase, is handed
        /// to every print document and to the designer, and is disposed in Dispose.
        /// </summary>
        internal ArtDataSet.ArtTSDataBase dataSet = new ArtDataSet.ArtTSDataBase();
        /// <summary>
        /// Extra arguments of the command that Execute is running. GetPrintRange and GetMatIDs read
        /// them. Each branch of Execute clears the list once its command returns normally, so
        /// arguments do not reach the next command.
        /// </summary>
        private List<string> m_commands;
         #endregion

        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public FormArtLabelPrinter()
        {
            // Builds the controls and wires Load to informApps, which is where all reflection
            // setup happens.
            InitializeComponent();
            m_commands = new List<string>();
        }
        
        #endregion

        #region Private Methods
        /// <summary>
        /// Resolves each host method by its exact, case-sensitive name on the runtime type of
        /// Globals.MdiParent. It must run before any helper that invokes a handle; informApps calls
        /// it first for that reason.
        /// </summary>
        void AssignMethods()
        {
            Type t = Globals.MdiParent.GetType();
            _informApps = t.GetMethod("informApps", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _menuItem = t.GetMethod("SetMenuItem", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _properties = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            _setRibbon = t.GetMethod("setRibbon", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _activateStatusBar = t.GetMethod("ActivateStatusBar", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _updateCombos = t.GetMethod("UpdateCombos", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _setWorksheetText = t.GetMethod("SetWorksheetText", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _setHelp = t.GetMethod("SetHelp", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _setFontName = t.GetMethod("SetFontName", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _setFontSize = t.GetMethod("SetFontSize", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);

            _configurePrinting = t.GetMethod("ConfigurePrinting", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _setDrawingMode = t.GetMethod("SetDrawingMode", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _openMoveDialog = t.GetMethod("SetupMoveDialog", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _isSourceDocumentActive = t.GetMethod("IsSourceDocumentActive", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _canPaste = t.GetMethod("CanPaste", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _clearSelectionMethod = t.GetMethod("ClearSelection", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _closeOtherChildren = t.GetMethod("CloseOtherChildren", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _LabelPrinterTool = t.GetMethod("GetLabelPrinterTool", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);

            // AddFloatingForm is looked up on Globals.MainInterface, which is used here as a type.
            _MainInterface = Globals.MainInterface.GetMethod("AddFloatingForm", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _UpdateProgressBar = t.GetMethod("UpdateProgressBar", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _ShowProgressBar = t.GetMethod("ShowProgressBar", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);
            _ShowStatusText = t.GetMethod("ShowStatusText", BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod);

            // Asks the host for its label printer tool, passing one fixed string. The result is
            // cast to FormDisplay, so a host that returns another type throws InvalidCastException
            // here.
            if (displayForm == null)
                displayForm = (FormDisplay)_LabelPrinterTool.Invoke(Globals.MdiParent, new object[] { "Mimetic Morpheme" });
        }

        /// <summary>
        /// Replaces the dataset that later print documents and designers receive. Dispose disposes
        /// whichever dataset is held at that time, so the one passed in becomes owned by this form.
        /// </summary>
        public void SetDataBase(ArtDataSet.ArtTSDataBase db)
        {
            dataSet = db;
        }

        #endregion

        #region Events Handlers Methods

        /// <summary>
        /// Ticks the checkbox if it is not ticked, then passes the checkbox itself to the host's
        /// SetDrawingMode. The host can therefore read the checked state from the control it
        /// receives. It uses the form's own MdiParent, not Globals.MdiParent.
        /// </summary>
        void EnableLabelsMode()
         {
            if (!checkBoxEnableLabels.Checked)
                checkBoxEnableLabels.Checked = true;
            _setDrawingMode.Invoke(MdiParent, new object[] { checkBoxEnableLabels });
        }
        
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs CancelAllFunctions first, then unticks the labels checkbox if it is ticked.
        /// </summary>
        public void OnLoseActivation()
        {
            CancelAllFunctions();
            if (this.checkBoxEnableLabels.Checked == true)
                this.checkBoxEnableLabels.Checked = false;
        }

        public void CancelAllFunctions()
        {
        }

        public void cancelMoveDialog()
        {
        }

        /// <summary>
        /// Hands the vertical label tool strip to the host's ActivateStatusBar.
        /// </summary>
        void SetUpToolBarAndMenu()
        {
            _activateStatusBar.Invoke(MdiParent, new object[] { toolStripLabelTools });
        }
        /// <summary>
        /// Load handler. Its order matters: AssignMethods fills the handles that the next three
        /// calls invoke, so moving it later would make them throw NullReferenceException. Settings
        /// migration runs last and saves everything at the end.
        /// </summary>
        void informApps(object sender, EventArgs e)
        {
            AssignMethods();
            SetUpToolBarAndMenu();
            SetFormVisible();

            // Hands the designer-built ribbon to the host through setRibbon, so its items appear
            // in the host window.
            _setRibbon.Invoke(MdiParent, new object[] { quickRibbon });
            SanitiseAndUpdateSettings();
        }

        /// <summary>
        /// Converts previously stored label printing settings to the current format.
        /// </summary>
        public static void SanitiseAndUpdateSettings()
        {
            // The legacy migration runs only when the old single-layout setting ends with ".art".
            // The EndsWith check is case-sensitive. For example, "D:\Labels\part.art" becomes
            // "D:\Labels\part.nlbt".
            if (ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile != null && ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile.EndsWith(".art"))
            {
                // Convert old ".art" files to ".nlbt" on startup
                try
                {
                    // If Move throws, for example because the target already exists, the catch
                    // skips the assignment below, and the setting keeps its ".art" path. If the
                    // source file is absent, the setting is still pointed at the new name.
                    string newLayoutFile = System.IO.Path.ChangeExtension(ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile, ".nlbt");
                    if (System.IO.File.Exists(ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile))
                        System.IO.File.Move(ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile, newLayoutFile);

                    ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile = newLayoutFile;
                }
                catch
                {
                }

                // Renames every ".art" file under Globals.ToolShopDir, including subfolders. Each
                // file has its own try, so one locked file does not stop the rest. GetFiles sits
                // outside those tries, so an error while listing the folder leaves the method
                // before Save.
                foreach (string file in System.IO.Directory.GetFiles(Globals.ToolShopDir, "*.art", SearchOption.AllDirectories))
                {
                    try
                    {
                        System.IO.File.Move(file, System.IO.Path.ChangeExtension(file, ".nlbt"));
                    }
                    catch
                    {
                    }
                }
            }
            
            // Each of the four settings objects is created if missing. Its extension is then
            // written on every run, whatever value was stored. Parts and nest layouts both use
            // ".nlbt", sheets use ".slbt" and remnants use ".rlbt".
            if (ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings == null)
                ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings = new PrintingSettings();
            ArtLabelPrinter.Properties.Settings.Default.NestLblPrintingSettings.LayoutFileExtension = ".nlbt";
                
            if (ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings == null)
                ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings = new PrintingSettings();
            ArtLabelPrinter.Properties.Settings.Default.SheetPrintingSettings.LayoutFileExtension = ".slbt";

            if (ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings == null)
                ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings = new PrintingSettings();
            ArtLabelPrinter.Properties.Settings.Default.RemnantPrintingSettings.LayoutFileExtension = ".rlbt";

            if (ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings == null)
                ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings = new PrintingSettings();
            ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.LayoutFileExtension = ".nlbt";

            // Moves the legacy layout path into the parts settings. The Length > 2 test skips the
            // empty string this block leaves behind, so the move happens once. If
            // SetLayoutFilePath rejects the path with ArgumentException, the parts layout falls
            // back to Part.nlbt in the designer templates folder.
            if (ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile != null && ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile.Length > 2)
            {
                try
                {
                    ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.SetLayoutFilePath(ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile);
                }
                catch (ArgumentException)
                {
                    ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.SetLayoutFilePath(Path.Combine(Globals.DesignerTemplatesDir, "Part.nlbt"));
                }
                ArtLabelPrinter.Properties.Settings.Default.labelLayoutFile = String.Empty;
            }

            // Moves the legacy printer name into the parts settings and blanks it, so an empty
            // name afterwards marks it as already moved.
            if (ArtLabelPrinter.Properties.Settings.Default.PrinterName != null && ArtLabelPrinter.Properties.Settings.Default.PrinterName.Length > 0)
            {
                ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.PrinterName = ArtLabelPrinter.Properties.Settings.Default.PrinterName;
                ArtLabelPrinter.Properties.Settings.Default.PrinterName = String.Empty;
            }

            // Legacy paper size and paper source are moved in the same way, and nulling them
            // prevents a second move on the next start.
            if (ArtLabelPrinter.Properties.Settings.Default.PrintSize != null)
            {
                ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.PrintSize = ArtLabelPrinter.Properties.Settings.Default.PrintSize;
                ArtLabelPrinter.Properties.Settings.Default.PrintSize = null;
            }

            if (ArtLabelPrinter.Properties.Settings.Default.PrintSource != null)
            {
                ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings.PrintSource = ArtLabelPrinter.Properties.Settings.Default.PrintSource;
                ArtLabelPrinter.Properties.Settings.Default.PrintSource = null;
            }

            {
                // Gives each kind without a layout path a default: the templates folder, plus the
                // kind's name, plus the extension set above. For example, remnants get
                // "<DesignerTemplatesDir>\Remnant.rlbt". This runs after the legacy move, so a
                // parts path taken from the old setting is not overwritten.
                string layout = String.Empty;

                // Only a null path is replaced. An empty-string path is kept as it is.
                if (Properties.Settings.Default.RemnantPrintingSettings.LayoutFilePath == null)
                {
                    layout = Path.Combine(Globals.DesignerTemplatesDir, "Remnant" + Properties.Settings.Default.RemnantPrintingSettings.LayoutFileExtension);

                    Properties.Settings.Default.RemnantPrintingSettings.SetLayoutFilePath(layout);
                }

                if (Properties.Settings.Default.NestLblPrintingSettings.LayoutFilePath == null)
                {
                    layout = Path.Combine(Globals.DesignerTemplatesDir, "NestLbl" + Properties.Settings.Default.NestLblPrintingSettings.LayoutFileExtension);

                    Properties.Settings.Default.NestLblPrintingSettings.SetLayoutFilePath(layout);
                }

                if (Properties.Settings.Default.SheetPrintingSettings.LayoutFilePath == null)
                {
                    layout = Path.Combine(Globals.DesignerTemplatesDir, "Sheet" + Properties.Settings.Default.SheetPrintingSettings.LayoutFileExtension);

                    Properties.Settings.Default.SheetPrintingSettings.SetLayoutFilePath(layout);
                }

                // Parts come last, so a parts path set by the legacy migration above is already
                // non-null and is left alone.
                if (Properties.Settings.Default.PartsPrintingSettings.LayoutFilePath == null)
                {
                    layout = Path.Combine(Globals.DesignerTemplatesDir, "Part" + Properties.Settings.Default.PartsPrintingSettings.LayoutFileExtension);

                    Properties.Settings.Default.PartsPrintingSettings.SetLayoutFilePath(layout);
                }

                // save all changed settings
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Hands the hidden toolbar to the host's CloseOtherChildren.
        /// </summary>
        void SetFormVisible()
        {
            _closeOtherChildren.Invoke(MdiParent, new object[] { toolStripToolbar });
        }

        #endregion
        #region Command Line Methods

        /// <summary>
        /// Processes a command passed into the application
        /// </summary>
        /// <param name="cmd">Command to execute</param>
        public void Execute(string cmd)
        {
            // An empty command does nothing. A null command throws NullReferenceException on the
            // Length check.
            if (cmd.Length > 0)
            {
                string mainCommand;
                string subCommand;
                string[] args;
                // Parse the command
                DataTools.Methods.ProcessCommand(cmd, out mainCommand, out subCommand, out args);

                // Add the extra arguments to the arguments after the first one
                for (int i = 0; i < args.Length; ++i)
                {
                    // Arguments are appended, not assigned. The list is empty here only because
                    // every earlier command cleared it when it returned normally.
                    m_commands.Add(args[i]);
                }

                // The sub-command is upper-cased and trimmed before the exact comparisons below.
                // For example, " designNestLabels" matches "DESIGNNESTLABELS".
                subCommand = subCommand.ToUpper();
                subCommand = subCommand.Trim();

                if (String.Compare(subCommand, "SETTINGS") == 0)
                {
                    DynLabelSettings fp = new DynLabelSettings();
                    fp.ShowDialog();
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "LAYERS") == 0)
                {
                    DynLayerSelector fp = new DynLayerSelector(this);
                    fp.ShowDialog();
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "DESIGNPARTSLABELS") == 0)
                {
                    OpenDesigner(PrintMode.Parts);
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "DESIGNSHEETLABELS") == 0)
                {
                    OpenDesigner(PrintMode.Sheet);
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "DESIGNREMNANTLABELS") == 0)
                {
                    OpenDesigner(PrintMode.Remnant);
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "DESIGNNESTLABELS") == 0)
                {
                    OpenDesigner(PrintMode.Nest);
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTNESTLABELS") == 0)
                {
                    // With no extra arguments the user picks the range in a dialog. Otherwise the
                    // first argument names the range, for example "allpages" gives
                    // PrintRange.AllPages.
                    if (m_commands.Count == 0)
                        PrintNestLabels();
                    else
                        PrintNestLabels(GetPrintRange("PrintNestLabels"));
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTPARTLABELS") == 0)
                {
                    if (m_commands.Count == 0)
                        PrintPartLabels();
                    else
                        PrintPartLabels(GetPrintRange("PrintPartLabels"));
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTSHEETLABELS") == 0)
                {
                    // A numeric first argument makes every numeric argument a material id. With no
                    // arguments the range comes from the dialog. A non-numeric first argument
                    // matches neither branch, so nothing is printed.
                    IList<int> matIds = GetMatIDs();

                    if (matIds != null)
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintSheetLabels", PrintMode.Sheet);
                    else if (m_commands.Count == 0)
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, Globals.GetMaterialIDs(GetPrintRange("PrintSheetLabels")), "PrintSheetLabels", PrintMode.Sheet);

                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTREMNANTLABELS") == 0)
                {
                    // Unlike the sheet case, a non-numeric first argument falls through to
                    // GetPrintRange, which parses it as a range name. The sheets in that range are
                    // filtered to remnants before their material ids are taken.
                    IList<int> matIds = GetMatIDs();

                    if (matIds != null)
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintRemnantLabels", PrintMode.Remnant);
                    else
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, Globals.GetMaterialIDs(Globals.GetMaterialRemnants(GetPrintRange("PrintRemnantLabels"))), "PrintRemnantLabels", PrintMode.Remnant);

                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTPREVIEWSHEETLABELS") == 0)
                {
                    // Follows the same argument rules as PRINTSHEETLABELS, but opens a preview
                    // instead of the print dialog.
                    IList<int> matIds = GetMatIDs();

                    if (matIds != null)
                        PrintPreviewSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintPreviewSheetLabels", PrintMode.Sheet);
                    else if (m_commands.Count == 0)
                        PrintPreviewSheetLabels(Properties.Settings.Default.SheetPrintingSettings, Globals.GetMaterialIDs(GetPrintRange("PrintPreviewSheetLabels")), "PrintPreviewSheetLabels", PrintMode.Sheet);

                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTPREVIEWREMNANTLABELS") == 0)
                {
                    // Follows the same argument rules as PRINTREMNANTLABELS, but opens a preview.
                    IList<int> matIds = GetMatIDs();

                    if (matIds != null)
                        PrintPreviewSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintPreviewRemnantLabels", PrintMode.Remnant);
                    else
                        PrintPreviewSheetLabels(Properties.Settings.Default.SheetPrintingSettings, Globals.GetMaterialIDs(Globals.GetMaterialRemnants(GetPrintRange("PrintPreviewRemnantLabels"))), "PrintPreviewRemnantLabels", PrintMode.Remnant);

                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTPREVIEWPARTLABELS") == 0)
                {
                    // The part and nest previews always take their range from GetPrintRange, from
                    // the first argument or from the dialog.
                    PrintPreviewPartLabels(GetPrintRange("PrintPreviewPartLabels"));
                    m_commands.Clear();
                }
                else if (String.Compare(subCommand, "PRINTPREVIEWNESTLABELS") == 0)
                {
                    PrintPreviewNestLabels(GetPrintRange("PrintPreviewNestLabels"));
                    m_commands.Clear();
                }
                else
                {
                    // An unknown sub-command still clears the staged arguments.
                    m_commands.Clear();
                }
            }
        }

        /// <summary>
        /// With arguments, the first one is parsed case-insensitively by Enum.Parse. A numeric
        /// string such as "2" is accepted as the enum value. An unknown name throws
        /// ArgumentException out of Execute before its Clear runs. With no arguments a range dialog
        /// keyed by a is shown. Cancelling it still returns AllPages, so the caller goes on to
        /// print everything.
        /// </summary>
        PrintRange GetPrintRange(string a)
        {
            if (m_commands.Count > 0)
            {
                return (PrintRange)Enum.Parse(typeof(PrintRange), m_commands[0], true);
            }
            else
            {
                DynSelectPrintingRange range = new DynSelectPrintingRange(a);

                if (range.ShowDialog() == DialogResult.OK)
                {
                    return range.PrintRange;
                }

                return PrintRange.AllPages;
            }
        }

        /// <summary>
        /// Returns null when there are no arguments or the first one is not an integer; callers use
        /// the null to pick their other branch. Otherwise every argument that parses as an integer
        /// is kept, in order and with duplicates, and the rest are skipped. For example, "12", "x",
        /// "12", "15" gives [12, 12, 15].
        /// </summary>
        IList<int> GetMatIDs()
        {
            if (m_commands.Count > 0)
            {
                int x;

                if (int.TryParse(m_commands[0], out x))
                {
                    IList<int> ids = new List<int>();

                    foreach (string r in m_commands)
                    {
                        int maID;

                        if (int.TryParse(r, out maID))
                        {
                            ids.Add(maID);
                        }
                    }

                    return ids;
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the Label Designer tool
        /// </summary>
        public void OpenDesigner(PrintMode printMode)
        {
            // If the designer cannot be constructed, a warning with the mode's description and the
            // exception message is shown and nothing opens. Otherwise the designer runs modally
            // and is disposed when it closes.
            DynFormatLabel df = null;

            try
            {
                df = new DynFormatLabel(dataSet, printMode);
            }
            catch (Exception e)
            {
                ArtMessageBox.MessageBoxEx.Show(String.Format(StringTable.bv(-1867305681), CaldaRen.Enum<PrintMode>.Description(printMode))
                            + Environment.NewLine + Environment.NewLine + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            df.ShowDialog();
            df.Dispose();
        }
               
        /// <summary>
        /// Refreshes the current drawing
        /// </summary>
        public void refreshSelection()
        {
            // Sends the "REDRAW" command to the host through the shared Globals.Execute method.
            object[] _param = { "REDRAW" };
            Globals.Execute.Invoke(Globals.MdiParent, _param);
        }

        /// <summary>
        /// Gives the bounds of all the entities that are contained in the drawing
        /// </summary>
        /// <returns>The bounds of the parts in the drawing</returns>
        public Bounds GetBounds()
        {
            // Bounds are computed over the dataset's current selection only.
            return DataTools.Methods.GetBounds(dataSet.Selection);
        }
        void menuItemFile_Click(object sender, EventArgs e)
        {
        }
        #endregion
        #region Printing Methods
        /// <summary>
        /// Print preview parts in the drawing
        /// </summary>
        public void PrintPreviewPartLabels()
        {
            // Cancelling this dialog previews nothing, unlike GetPrintRange, which falls back to
            // AllPages.
            DynSelectPrintingRange range = new DynSelectPrintingRange("PrintPreviewPartLabels");

            if (range.ShowDialog() == DialogResult.OK)
            {
                PrintPreviewPartLabels(range.PrintRange);
            }
        }

        /// <summary>
        /// Checks for a parts layout, then builds a part label document over dataSet for the chosen
        /// range and attaches it to a preview dialog that is disposed on exit.
        /// </summary>
        public void PrintPreviewPartLabels(PrintRange printRange)
        {
            // Check we have a label layout file already
            PrintingSettings ps = ArtLabelPrinter.Properties.Settings.Default.PartsPrintingSettings;

            // A missing layout file has already been reported by CheckForLayoutFile, so the method
            // just returns.
            if (!CheckForLayoutFile(ps, "PrintPreviewPartLabels", PrintMode.Parts))
                return;

            // Collects the first error from building the document or from the delegate call below.
            // A non-null value produces one warning after the try.
            string invalidPrinterMessage = null;

            // Print part labels to print preview dialog
            using (PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog())
            {
                try
                {
                    // This document is given the preview dialog, while the one used for real
                    // printing is built without it.
                    PartLabelPrintDocument printDoc = new PartLabelPrintDocument(printPreviewDialog);

                    printDoc.DataSet = dataSet;
                    // The caller's range reaches the document through its PrinterSettings.
                    printDoc.PrinterSettings.PrintRange = printRange;
                    printPreviewDialog.Document = printDoc;

                    printPreviewDialog.UseAntiAlias = true;
                    printPreviewDialog.Text = StringTable.bv(-1867305477);

                    // Loads the application icon from a resource set in the entry assembly. If the
                    // resource is missing, GetObject returns null and the dialog gets no icon.
                    System.Resources.ResourceManager appResMan = new System.Resources.ResourceManager(StringTable.bv(-1867305583), Assembly.GetEntryAssembly());
                    object res = appResMan.GetObject("ApplicationIcon");
                    printPreviewDialog.Icon = (Icon)res;

                    // F1 in the preview opens the keyword index of the help file, and Handled
                    // stops default help processing.
                    printPreviewDialog.HelpRequested +=
                        new HelpEventHandler(delegate(object sender, HelpEventArgs e)
                        {
                            Help.ShowHelp(sender as Control, StringTable.bv(-1867316167), HelpNavigator.KeywordIndex, StringTable.bv(-1867305951));
                            e.Handled = true;
                        });

                    try
                    {
                        // The preview dialog is passed to a delegate obtained from
                        // LicenceSecurity, which is invoked with no arguments only when non-null.
                        // DynamicInvoke wraps the target's exceptions in
                        // TargetInvocationException, so the inner message is used when present.
                        Delegate scramble = LicenceSecurity.GetScrambledDelegate(StringTable.bv(-1867305908), printPreviewDialog, StringTable.bv(-1867305880));
                        if (scramble != null)
                            scramble.DynamicInvoke(new object[] { });
                    }
                    catch (Exception ex)
                    {
                        invalidPrinterMessage = ex.Message;

                        if (ex.InnerException != null)
                            invalidPrinterMessage = ex.InnerException.Message;
                    }
                }
                catch (InvalidPrinterException ex)
                {
                    invalidPrinterMessage = ex.Message;
                }

                // A single warning shows the cause under a fixed heading.
                if (invalidPrinterMessage != null)
                {
                    ArtMessageBox.MessageBoxEx.Show(StringTable.bv(-1867305858)
                                + Environment.NewLine + Environment.NewLine + invalidPrinterMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Print preview nest labels dialog to print preview dialog
        /// </summary>
        public void PrintPreviewNestLabels()
        {
            // Cancelling this dialog previews nothing.
            DynSelectPrintingRange range = new DynSelectPrintingRange("PrintPreviewNestLabels");

            if (range.ShowDialog() == DialogResult.OK)
            {
                PrintPreviewNestLabels(range.PrintRange);
            }
        }

        /// <summary>
        /// Print nest labels to print preview dialog
        /// </summary>
        public void PrintPreviewNestLabels(PrintRange range)
        {
            // Looks up the host's non-public instance method on each call and passes it the nest
            // settings, the range and PrintMode.Nest. If the host has no such method, m is null
            // and Invoke throws NullReferenceException.
            MethodInfo m = Globals.MdiParent.GetType().GetMethod("internalPrintNestLabels", BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(Globals.MdiParent, new object[]{ Properties.Settings.Default.NestLblPrintingSettings,
                                                      range,
                                                      PrintMode.Nest
                                                    });
        }

        /// <summary>
        /// Previews sheet or remnant labels for the given material ids. title serves as the dialog
        /// caption, the help and error context, and the key for CheckForLayoutFile's message. A
        /// null MaterialIDs throws on Count.
        /// </summary>
        public void PrintPreviewSheetLabels(PrintingSettings psett, ICollection<int> MaterialIDs, String title, PrintMode mode)
        {
            String invalidPrinterMessage = null;

            // An empty list returns before the layout check, so no message is shown.
            if (MaterialIDs.Count == 0)
                return; // Cancel print

            // Check we have a label layout file already
            if (!CheckForLayoutFile(psett, title, mode))
                return;

            // Print sheet labels to print preview dialog
            using (PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog())
            {
                try
                {   // Setup our print doc
                    // The document gets the settings, the material ids, the preview dialog and the
                    // mode.
                    SheetLabelPrintDocument printDoc = new SheetLabelPrintDocument(psett, MaterialIDs, printPreviewDialog, mode);

                    printDoc.DataSet = dataSet;
                    // Previews always cover all pages, whatever range was chosen before.
                    printDoc.PrinterSettings.PrintRange = PrintRange.AllPages; // preview all pages
                    printPreviewDialog.Document = printDoc;

                    printPreviewDialog.UseAntiAlias = true;
                    // The caller's title becomes the preview window's caption.
                    printPreviewDialog.Text = title;

                    System.Resources.ResourceManager appResMan = new System.Resources.ResourceManager(StringTable.bv(-1867305583), Assembly.GetEntryAssembly());
                    object res = appResMan.GetObject("ApplicationIcon");
                    printPreviewDialog.Icon = (Icon)res;

                    printPreviewDialog.HelpRequested +=
                        new HelpEventHandler(delegate(object sender, HelpEventArgs e)
                        {
                            Help.ShowHelp(sender as Control, StringTable.bv(-1867316167), HelpNavigator.KeywordIndex, StringTable.bv(-1867305806));
                            e.Handled = true;
                        });

                    try
                    {
                        // Same pattern as the part preview: the delegate gets the dialog, and an
                        // inner exception message is preferred.
                        Delegate scramble = LicenceSecurity.GetScrambledDelegate(StringTable.bv(-1867305749), printPreviewDialog, StringTable.bv(-1867305852));
                        if (scramble != null)
                            scramble.DynamicInvoke(new object[] { });
                    }
                    catch (Exception ex)
                    {
                        invalidPrinterMessage = ex.Message;

                        if (ex.InnerException != null)
                            invalidPrinterMessage = ex.InnerException.Message;
                    }
                }
                catch (InvalidPrinterException ex)
                {
                    invalidPrinterMessage = ex.Message;
                }

                if (invalidPrinterMessage != null)
                {
                    // The warning heading is formatted with the title, so each kind of sheet names
                    // itself.
                    ArtMessageBox.MessageBoxEx.Show(String.Format(StringTable.bv(-1867305829), title)
                                + Environment.NewLine + Environment.NewLine + invalidPrinterMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Print part labels dialog to print dialog
        /// </summary>
        void PrintPartLabels(object sender, EventArgs e)
        {
            // Menu Click handler that starts the interactive flow, with a range dialog first.
            PrintPartLabels();
        }

        /// <summary>
        /// Setup a print dialog and print part labels from settings to specified printer
        /// </summary>
        public void PrintPartLabels()
        {
            // Cancelling the range dialog prints nothing.
            DynSelectPrintingRange range = new DynSelectPrintingRange("PrintPartLabels");

            if (range.ShowDialog() == DialogResult.OK)
            {
                PrintPartLabels(range.PrintRange);
            }
        }

        /// <summary>
        /// Print part labels to print dialog
        /// </summary>
        public void PrintPartLabels(PrintRange range)
        {
            // Nothing is printed unless a parts layout file exists. The check reports the problem
            // itself.
            if (!CheckForLayoutFile(Properties.Settings.Default.PartsPrintingSettings, "PrintPartLabels", PrintMode.Parts))
                return;

            // Print part labels to print dialog
            using (PrintDialog printDialog = new PrintDialog())
            {
                try
                {   // Setup our print doc
                    // Built without a preview dialog, unlike the preview path.
                    PartLabelPrintDocument printDoc = new PartLabelPrintDocument();

                    printDoc.DataSet = dataSet;
                    printDialog.Document = printDoc;
                    // Current page, selection and page ranges are all offered in this print
                    // dialog, unlike the sheet print dialog.
                    printDialog.AllowCurrentPage = true;
                    printDialog.AllowSelection = true;
                    printDialog.AllowSomePages = true;
                    printDialog.UseEXDialog = true;

                    // Get worksheet part ids for printing
                    ICollection<int> partIds = Globals.GetWorkSheets();
                    // The minimum and maximum both start at the current worksheet number, so the
                    // page span always contains it. For example, with worksheet 3 and worksheets
                    // {2, 5, 7}, the span is 2 to 7. With no worksheets it is 3 to 3.
                    int maxPageId, minPageId = maxPageId = Globals.WorkSheet;

                    foreach (int partId in partIds)
                    {
                        if (partId < minPageId)
                            minPageId = partId;
                        if (partId > maxPageId)
                            maxPageId = partId;
                    }

                    // The chosen range is applied before the dialog opens, so the dialog shows it
                    // preselected.
                    printDialog.PrinterSettings.PrintRange = range;
                    printDialog.PrinterSettings.FromPage = minPageId;
                    printDialog.PrinterSettings.ToPage = maxPageId;

                    // The dialog title is set through Globals rather than on printDialog.
                    Globals.SetPrintDialogTitle("PrintPartLabels");

                    // The host window owns the modal print dialog.
                    if (printDialog.ShowDialog(Globals.MdiParent) == DialogResult.OK)
                    {
                        // StandardPrintController prints without the page progress dialog that the
                        // default controller shows. After Print, the document is passed to the
                        // LicenceSecurity delegate when that delegate is non-null.
                        printDoc.PrintController = new StandardPrintController();
                        printDoc.Print();

                        Delegate scramble = LicenceSecurity.GetScrambledDelegate(StringTable.bv(-1867305132), printDoc, StringTable.bv(-1867305880));
                        if (scramble != null)
                            scramble.DynamicInvoke(new object[] { });
                    }
                }
                catch (InvalidPrinterException ex)
                {   // Caught failure to print install messages
                    // The printer error text is shown with the command name as the caption.
                    ArtMessageBox.MessageBoxEx.Show(ex.Message, "PrintPartLabels");
                }
            }
        }

        /// <summary>
        /// Prints labels for the given material ids with the given settings. The page span is 1 to
        /// the number of ids. An empty list gives a span of 1 to 0, since this path does not check
        /// the count.
        /// </summary>
        public void PrintSheetLabels(PrintingSettings psett, ICollection<int> MaterialIDs, String title, PrintMode mode)
        {
            // Returns quietly once CheckForLayoutFile has told the user about a missing layout.
            if (!CheckForLayoutFile(psett, title, mode))
                return;   // User canceled, do nothing

            // Print sheet labels to print dialog
            using (PrintDialog printDialog = new PrintDialog())
            {
                try
                {   // Setup our print doc
                    // The null argument is where the preview path passes its dialog.
                    SheetLabelPrintDocument printDoc = new SheetLabelPrintDocument(psett, MaterialIDs, null, mode);

                    printDoc.DataSet = dataSet;
                    printDialog.Document = printDoc;
                    printDialog.AllowCurrentPage = false;   // Loaded for us so not implemented
                    printDialog.AllowSelection = false;     // Not implemented
                    printDialog.AllowSomePages = false;     // Using 1 .. count of sheets as default
                    printDialog.UseEXDialog = true;

                    printDialog.PrinterSettings.FromPage = 1;
                    printDialog.PrinterSettings.ToPage = MaterialIDs.Count;

                    Globals.SetPrintDialogTitle(title);

                    if (printDialog.ShowDialog(Globals.MdiParent) == DialogResult.OK)
                    {
                        // The print controller is set, and then the document is passed to the
                        // delegate obtained from LicenceSecurity, which is invoked only when
                        // non-null.
                        printDoc.PrintController = new StandardPrintController();

                        Delegate scramble = LicenceSecurity.GetScrambledDelegate(StringTable.bv(-1867305105), printDoc, StringTable.bv(-1867305852));
                        if (scramble != null)
                            scramble.DynamicInvoke(new object[] { });
                    }
                }
                catch (InvalidPrinterException ex)
                {   // Caught failure to print install messages
                    // The caller's title becomes the caption of the printer error message.
                    ArtMessageBox.MessageBoxEx.Show(ex.Message, title);
                }
            }
        }

        /// <summary>
        /// Returns whether the layout for this kind exists on disk, and tells the user when it does
        /// not. A stored path with a folder is checked as it is. A bare file name such as
        /// "Part.nlbt" is first resolved through Globals.GetFullPath. With no stored path, Parts
        /// fall back to Part.nlbt, and Sheet and Remnant to NestLbl.nlbt, in the templates folder.
        /// Nest mode has no fallback, so it counts as missing.
        /// </summary>
        bool CheckForLayoutFile(PrintingSettings psett, String title, PrintMode mode)
        {
            bool exists = false;
            
            // Both the stored path and its cached form must be present for the stored path to be
            // used.
            if (psett.LayoutFilePath != null && psett.LayoutFilePathCached.Length > 0)
            {
                string dir = Path.GetDirectoryName(psett.LayoutFilePath);
                    
                if (dir.Length > 0)
                {
                    exists = File.Exists(psett.LayoutFilePath);
                }
                else 
                {
                    exists = File.Exists(Globals.GetFullPath(psett.LayoutFilePath));
                }
            }
            else
            {
                if (mode == PrintMode.Parts)
                    exists = File.Exists(Path.Combine(Globals.DesignerTemplatesDir, "Part.nlbt"));
                else if (mode == PrintMode.Sheet)
                    exists = File.Exists(Path.Combine(Globals.DesignerTemplatesDir, "NestLbl.nlbt"));
                else if (mode == PrintMode.Remnant)
                    exists = File.Exists(Path.Combine(Globals.DesignerTemplatesDir, "NestLbl.nlbt"));
            }

            // The message names the kind in quotes. Nest mode leaves the name empty.
            if (!exists)
            {
                String type = String.Empty;

                if (mode == PrintMode.Parts)
                    type = "'Parts'";
                else if (mode == PrintMode.Sheet)
                    type = "'Sheets'";
                else if (mode == PrintMode.Remnant)
                    type = "'Sheets'";

                ArtMessageBox.MessageBoxEx.Show(String.Format(StringTable.bv(-1867305006), type) + Environment.NewLine +
                    StringTable.bv(-1867304965), title);
            }

            // Callers stop when this is false.
            return exists;
        }

        /// <summary>
        /// Opens the Label Designer tool on Part Label Layout
        /// </summary>
        void DesignerPartsLabels(object sender, EventArgs e)
        {
            // Menu, toolbar and ribbon handlers for the designer come through these four methods.
            OpenDesigner(PrintMode.Parts);
        }

        /// <summary>
        /// Opens the Label Designer tool on Sheet Label Layout
        /// </summary>
        void DesignerSheetsLabels(object sender, EventArgs e)
        {
            OpenDesigner(PrintMode.Sheet);
        }

        /// <summary>
        /// Opens the Label Designer tool from the remnant labels menu
        /// </summary>
        void DesignerRemnantsLabels(object sender, EventArgs e)
        {
            // Opens the designer in Sheet mode, the same layout that DesignerSheetsLabels opens.
            OpenDesigner(PrintMode.Sheet);
        }

        /// <summary>
        /// Opens the Label Designer tool on Nest Label Layout
        /// </summary>
        void DesignerNestLabels(object sender, EventArgs e)
        {
            OpenDesigner(PrintMode.Nest);
        }

        /// <summary>
        /// Collects the material id of each worksheet, skipping worksheets with no material. If
        /// none remain, PrintPreviewSheetLabels returns on the empty list with no message.
        /// </summary>
        void PrintPreviewSheetLabels_Sheet(object sender, EventArgs e)
        {
            List<int> matIds = new List<int>();

            foreach (int id in Globals.GetWorkSheets())
            {
                Material mat = Globals.GetWorkSheetMaterial(id);

                if (mat != null)
                {
                    matIds.Add(mat.Id);
                }
            }

            PrintPreviewSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintPreviewSheetLabels",
                                                    PrintMode.Sheet);
        }

        /// <summary>
        /// Keeps only worksheets whose material is a remnant. An empty result shows a message here
        /// instead of opening an empty preview.
        /// </summary>
        void PrintPreviewSheetLabels_Remnant(object sender, EventArgs e)
        {
            List<int> matIds = new List<int>();

            foreach (int id in Globals.GetWorkSheets())
            {
                Material mat = Globals.GetWorkSheetMaterial(id);

                if (mat != null && mat.IsRemnant)
                {
                    matIds.Add(mat.Id);
                }
            }

            if (matIds.Count > 0)
            {
                PrintPreviewSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintPreviewRemnantLabels",
                                                        PrintMode.Remnant);
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("No sheets are of remnant type.", "PrintPreviewRemnantLabels");
            }
        }

        /// <summary>
        /// The parameterless overload it calls asks for a range first.
        /// </summary>
        void PrintPreviewPartLabels(object sender, EventArgs e)
        {
            PrintPreviewPartLabels();
        }

        void PrintPreviewNestLabels(object sender, EventArgs e)
        {
            PrintPreviewNestLabels();
        }

        /// <summary>
        /// Print sheet labels of the current or of all worksheets
        /// </summary>
        void PrintSheetLabels(object sender, EventArgs e)
        {
            // The dialog starts on the current page and disables selection. Only CurrentPage and
            // AllPages are acted on, so any other choice prints nothing.
            DynSelectPrintingRange range = new DynSelectPrintingRange(PrintRange.CurrentPage, "PrintSheetLabels");
            range.SelectionText = StringTable.bv(-1867311280);
            range.AllowSelection = false;
            range.PrintingObject = StringTable.bv(-1867305387);

            if (range.ShowDialog() == DialogResult.OK)
            {
                if (range.PrintRange == PrintRange.CurrentPage)
                {
                    // If the current worksheet has no material, nothing is printed and no message
                    // is shown.
                    Material mat = Globals.GetWorkSheetMaterial(Globals.WorkSheet);

                    if (mat != null)
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, new int[] { mat.Id }, "PrintSheetLabels", PrintMode.Sheet);
                }
                else if (range.PrintRange == PrintRange.AllPages)
                {
                    // Material ids come from every worksheet.
                    PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, Globals.GetMaterialIDs(PrintRange.AllPages), "PrintSheetLabels", PrintMode.Sheet);
                }
            }
        }

        /// <summary>
        /// Print remnant labels of the current or of all worksheets
        /// </summary>
        void PrintRemnantLabels(object sender, EventArgs e)
        {
            // Like PrintSheetLabels, but the sheets are filtered to remnants, and either range
            // tells the user when none qualify.
            DynSelectPrintingRange range = new DynSelectPrintingRange(PrintRange.CurrentPage, "PrintRemnantLabels");
            range.SelectionText = StringTable.bv(-1867311280);
            range.AllowSelection = false;
            range.PrintingObject = StringTable.bv(-1867305372);

            if (range.ShowDialog() == DialogResult.OK)
            {
                if (range.PrintRange == PrintRange.CurrentPage)
                {
                    // The current page may contain no remnant, so the count is checked before
                    // printing.
                    IList<int> matIds = Globals.GetMaterialIDs(Globals.GetMaterialRemnants(PrintRange.CurrentPage));

                    if (matIds.Count > 0)
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintRemnantLabels", PrintMode.Remnant);
                    else
                        ArtMessageBox.MessageBoxEx.Show(StringTable.bv(-1867305352), "PrintRemnantLabels");
                }
                else if (range.PrintRange == PrintRange.AllPages)
                {
                    IList<int> matIds = Globals.GetMaterialIDs(Globals.GetMaterialRemnants(PrintRange.AllPages));

                    if (matIds.Count > 0)
                        PrintSheetLabels(Properties.Settings.Default.SheetPrintingSettings, matIds, "PrintRemnantLabels", PrintMode.Remnant);
                    else
                        ArtMessageBox.MessageBoxEx.Show("No sheets are of remnant type.", "PrintRemnantLabels");
                }
            }
        }

        /// <summary>
        /// The ribbon adapters below pass QCompositeEventArgs on as the EventArgs of the matching
        /// menu handlers, so ribbon and menu take the same paths.
        /// </summary>
        void PrintRibbonPartLabels(object sender, QCompositeEventArgs e)
        {
            PrintPartLabels(sender, e);
        }

        void PrintRibbonPartLabelsPrintPreview(object sender, QCompositeEventArgs e)
        {
            PrintPreviewPartLabels(sender, e);
        }

        void DesignerRibbonPartsLabels(object sender, QCompositeEventArgs e)
        {
            DesignerPartsLabels(sender, e);
        }

        void PrintRibbonNestLabels(object sender, QCompositeEventArgs e)
        {
            PrintNestLabels(sender, e);
        }

        void PrintRibbonNestLabelsPrintPreview(object sender, QCompositeEventArgs e)
        {
            PrintPreviewNestLabels(sender, e);
        }

        void DesignerRibbonNestLabels(object sender, QCompositeEventArgs e)
        {
            DesignerNestLabels(sender, e);
        }

        /// <summary>
        /// Calls DesignerSheetsLabels, so this ribbon item opens the sheet label designer rather
        /// than printing.
        /// </summary>
        void PrintRibbonSheetNestLabels(object sender, QCompositeEventArgs e)
        {
            DesignerSheetsLabels(sender, e);
        }

        /// <summary>
        /// Goes to the worksheet-based sheet preview, not to a range dialog.
        /// </summary>
        void PrintPreviewRibbonSheetLabels(object sender, QCompositeEventArgs e)
        {
            PrintPreviewSheetLabels_Sheet(sender, e);
        }

        void PrintRibbonSheetLabels(object sender, QCompositeEventArgs e)
        {
            PrintSheetLabels(sender, e);
        }

        private void DesignerRibbonRemnantsLabels(object sender, QCompositeEventArgs e)
        {
            DesignerRemnantsLabels(sender, e);
        }

        /// <summary>
        /// Goes to the remnant preview, which reports when no worksheet is a remnant.
        /// </summary>
        void PrintPreviewRibbonRemnantLabels(object sender, QCompositeEventArgs e)
        {
            PrintPreviewSheetLabels_Remnant(sender, e);
        }

        void PrintRibbonRemnantLabels(object sender, QCompositeEventArgs e)
        {
            PrintRemnantLabels(sender, e);
        }
        
        /// <summary>
        /// Print nest labels dialog to print dialog
        /// </summary>
        void PrintNestLabels(object sender, EventArgs e)
        {
            // Menu Click handler for nest printing.
            PrintNestLabels();
        }

        /// <summary>
        /// Print nest labels to print dialog
        /// </summary>
        public void PrintNestLabels()
        {
            // The host window owns this range dialog. Cancelling it prints nothing.
            DynSelectPrintingRange range = new DynSelectPrintingRange("PrintNestLabels");
            if (range.ShowDialog((IWin32Window)Globals.MdiParent) == DialogResult.OK)
            {
                PrintNestLabels(range.PrintRange);
            }
        }
        /// <summary>
        /// Print nest labels to print dialog
        /// </summary>
        public void PrintNestLabels(PrintRange range)
        {
            // Calls the host's non-public printNestLabels with the nest settings, the range, a
            // title and PrintMode.Nest. The method is looked up on each call, and a missing method
            // makes Invoke throw NullReferenceException.
            MethodInfo m = Globals.MdiParent.GetType().GetMethod("printNestLabels", BindingFlags.Instance | BindingFlags.NonPublic);
            m.Invoke(Globals.MdiParent, new object[] { Properties.Settings.Default.NestLblPrintingSettings,
                                                       range,
                                                       "PrintNestLabels",
                                                       PrintMode.Nest
                                                     });
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds designer components that need disposing. It stays null unless the designer adds
        /// one.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkBoxEnableLabels;
        private System.Windows.Forms.ToolStrip toolStripToolbar;
        private System.Windows.Forms.ToolStripButton toolStripButtonPreviewPartLabels;
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem menuItemFile;
        private System.Windows.Forms.ToolStripSeparator menuItemSeparator;
        private System.Windows.Forms.ToolStrip toolStripLabelTools;
        public System.Windows.Forms.ToolStripButton buttonLabel;
        private System.Windows.Forms.ToolStripButton toolStripButtonDesignPartLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemDesign;
        private System.Windows.Forms.ToolStripMenuItem menuItemDesignPartLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemDesignSheetLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemDesignRemnantLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrintPreview;
        private System.Windows.Forms.ToolStripMenuItem menuItemPreviewPartLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPreviewSheetLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrint;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrintPartLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrintSheetLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPreviewNestLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrintNestLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemDesignNestLabels;
        private QRibbon quickRibbon;
        private QRibbonPage ribbonPageLabels;
        private QRibbonPanel ribbonPanelParts;
        private QRibbonItem ribbonItemPrintParts;
        private QRibbonItemGroup ribbonGroupParts;
        private QRibbonItem ribbonItemPreviewParts;
        private QRibbonItem ribbonItemDesignParts;
        private QRibbonPanel ribbonPanelNests;
        private QRibbonItem ribbonItemPrintNests;
        private QRibbonItemGroup ribbonGroupNests;
        private QRibbonItem ribbonItemPreviewNests;
        private QRibbonItem ribbonItemDesignNests;
        private QRibbonPanel ribbonPanelSheets;
        private QRibbonItem ribbonItemPrintSheets;
        private QRibbonItemGroup ribbonGroupSheets;
        private QRibbonItem ribbonItemPreviewSheets;
        private QRibbonPanel ribbonPanelRemnants;
        private QRibbonItem ribbonItemPrintRemnants;
        private System.Windows.Forms.ToolStripMenuItem menuItemPreviewRemnantLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemPrintRemnantLabels;
        private QRibbonItem ribbonItemDesignSheets;
        private QRibbonItemGroup ribbonGroupRemnants;
        private QRibbonItem ribbonItemPreviewRemnants;
        private QRibbonItem ribbonItemDesignRemnants;

        /// <summary>
        /// The dataset is disposed whether or not disposing is true. Setting it to null keeps a
        /// second call from disposing it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (dataSet != null)
            {
                dataSet.Dispose();
                dataSet = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The form itself starts disabled, at position 10000,10000, with a
        /// manual start position, so it stays off screen while the host uses its toolbar, strips
        /// and ribbon. The File item uses MatchOnly, so it is merged with the host's File item, and
        /// its children are inserted at the given MergeIndex positions. Load is wired to
        /// informApps.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxEnableLabels = new System.Windows.Forms.CheckBox();
            this.toolStripToolbar = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonPreviewPartLabels = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDesignPartLabels = new System.Windows.Forms.ToolStripButton();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDesign = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDesignPartLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDesignNestLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDesignSheetLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDesignRemnantLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrintPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPreviewPartLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPreviewNestLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPreviewSheetLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPreviewRemnantLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrintPartLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrintNestLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrintSheetLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemPrintRemnantLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabelTools = new System.Windows.Forms.ToolStrip();
            this.buttonLabel = new System.Windows.Forms.ToolStripButton();
            this.quickRibbon = new QRibbon();
            this.ribbonPageLabels = new QRibbonPage();
            this.ribbonPanelParts = new QRibbonPanel();
            this.ribbonItemPrintParts = new QRibbonItem();
            this.ribbonGroupParts = new QRibbonItemGroup();
            this.ribbonItemPreviewParts = new QRibbonItem();
            this.ribbonItemDesignParts = new QRibbonItem();
            this.ribbonPanelNests = new QRibbonPanel();
            this.ribbonItemPrintNests = new QRibbonItem();
            this.ribbonGroupNests = new QRibbonItemGroup();
            this.ribbonItemPreviewNests = new QRibbonItem();
            this.ribbonItemDesignNests = new QRibbonItem();
            this.ribbonPanelSheets = new QRibbonPanel();
            this.ribbonItemPrintSheets = new QRibbonItem();
            this.ribbonGroupSheets = new QRibbonItemGroup();
            this.ribbonItemPreviewSheets = new QRibbonItem();
            this.ribbonItemDesignSheets = new QRibbonItem();
            this.ribbonPanelRemnants = new QRibbonPanel();
            this.ribbonItemPrintRemnants = new QRibbonItem();
            this.ribbonGroupRemnants = new QRibbonItemGroup();
            this.ribbonItemPreviewRemnants = new QRibbonItem();
            this.ribbonItemDesignRemnants = new QRibbonItem();
            this.toolStripToolbar.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            this.toolStripLabelTools.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.quickRibbon)).BeginInit();
            this.quickRibbon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonPageLabels)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxEnableLabels
            // 
            this.checkBoxEnableLabels.AutoSize = true;
            this.checkBoxEnableLabels.Location = new System.Drawing.Point(313, 249);
            this.checkBoxEnableLabels.Name = StringTable.bv(-1867305420);
            this.checkBoxEnableLabels.Size = new System.Drawing.Size(74, 17);
            this.checkBoxEnableLabels.TabIndex = 0;
            this.checkBoxEnableLabels.Text = StringTable.bv(-1867305276);
            this.checkBoxEnableLabels.UseVisualStyleBackColor = true;
            // 
            // toolStripToolbar
            // 
            this.toolStripToolbar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.toolStripToolbar.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonPreviewPartLabels,
            this.toolStripButtonDesignPartLabels});
            this.toolStripToolbar.Location = new System.Drawing.Point(655, 24);
            this.toolStripToolbar.Name = StringTable.bv(-1867305260);
            this.toolStripToolbar.Size = new System.Drawing.Size(58, 25);
            this.toolStripToolbar.TabIndex = 12;
            this.toolStripToolbar.Text = StringTable.bv(-1867305237);
            this.toolStripToolbar.Visible = false;
            // 
            // toolStripButtonPreviewPartLabels
            // 
            this.toolStripButtonPreviewPartLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPreviewPartLabels.Image = (System.Drawing.Image)CompassImages.ea();
            this.toolStripButtonPreviewPartLabels.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonPreviewPartLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPreviewPartLabels.Name = StringTable.bv(-1867305341);
            this.toolStripButtonPreviewPartLabels.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonPreviewPartLabels.Text = StringTable.bv(-1867305312);
            this.toolStripButtonPreviewPartLabels.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonPreviewPartLabels.Click += new System.EventHandler(this.PrintPreviewPartLabels);
            // 
            // toolStripButtonDesignPartLabels
            // 
            this.toolStripButtonDesignPartLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDesignPartLabels.Image = (System.Drawing.Image)CompassImages.dr();
            this.toolStripButtonDesignPartLabels.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonDesignPartLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDesignPartLabels.Name = StringTable.bv(-1867305291);
            this.toolStripButtonDesignPartLabels.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonDesignPartLabels.Text = StringTable.bv(-1867306676);
            this.toolStripButtonDesignPartLabels.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonDesignPartLabels.Click += new System.EventHandler(this.DesignerPartsLabels);
            // 
            // menuStripMain
            // 
            this.menuStripMain.Enabled = false;
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile});
            this.menuStripMain.Location = new System.Drawing.Point(0, 0);
            this.menuStripMain.Name = StringTable.bv(-1867306648);
            this.menuStripMain.Size = new System.Drawing.Size(831, 24);
            this.menuStripMain.TabIndex = 30;
            this.menuStripMain.Text = StringTable.bv(-1867309757);
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemDesign,
            this.menuItemPrintPreview,
            this.menuItemPrint,
            this.menuItemSeparator});
            this.menuItemFile.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.menuItemFile.Name = StringTable.bv(-1867306632);
            this.menuItemFile.Size = new System.Drawing.Size(37, 20);
            this.menuItemFile.Text = StringTable.bv(-1867309716);
            this.menuItemFile.Click += new System.EventHandler(this.menuItemFile_Click);
            // 
            // menuItemDesign
            // 
            this.menuItemDesign.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemDesignPartLabels,
            this.menuItemDesignNestLabels,
            this.menuItemDesignSheetLabels,
            this.menuItemDesignRemnantLabels});
            this.menuItemDesign.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemDesign.MergeIndex = 19;
            this.menuItemDesign.Name = StringTable.bv(-1867306734);
            this.menuItemDesign.Size = new System.Drawing.Size(151, 22);
            this.menuItemDesign.Text = StringTable.bv(-1867306702);
            // 
            // menuItemDesignPartLabels
            // 
            this.menuItemDesignPartLabels.Image = (System.Drawing.Image)CompassImages.dr();
            this.menuItemDesignPartLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemDesignPartLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemDesignPartLabels.MergeIndex = 16;
            this.menuItemDesignPartLabels.Name = StringTable.bv(-1867306560);
            this.menuItemDesignPartLabels.Size = new System.Drawing.Size(254, 22);
            this.menuItemDesignPartLabels.Text = StringTable.bv(-1867306530);
            this.menuItemDesignPartLabels.Click += new System.EventHandler(this.DesignerPartsLabels);
            // 
            // menuItemDesignNestLabels
            // 
            this.menuItemDesignNestLabels.Image = (System.Drawing.Image)CompassImages.dr();
            this.menuItemDesignNestLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemDesignNestLabels.Name = StringTable.bv(-1867306621);
            this.menuItemDesignNestLabels.Size = new System.Drawing.Size(254, 22);
            this.menuItemDesignNestLabels.Text = StringTable.bv(-1867306599);
            this.menuItemDesignNestLabels.Click += new System.EventHandler(this.DesignerNestLabels);
            // 
            // menuItemDesignSheetLabels
            // 
            this.menuItemDesignSheetLabels.Image = (System.Drawing.Image)CompassImages.dr();
            this.menuItemDesignSheetLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemDesignSheetLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemDesignSheetLabels.MergeIndex = 16;
            this.menuItemDesignSheetLabels.Name = StringTable.bv(-1867306563);
            this.menuItemDesignSheetLabels.Size = new System.Drawing.Size(254, 22);
            this.menuItemDesignSheetLabels.Text = StringTable.bv(-1867306920);
            this.menuItemDesignSheetLabels.Click += new System.EventHandler(this.DesignerSheetsLabels);
            // 
            // menuItemDesignRemnantLabels
            // 
            this.menuItemDesignRemnantLabels.Image = (System.Drawing.Image)CompassImages.dr();
            this.menuItemDesignRemnantLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemDesignRemnantLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemDesignRemnantLabels.MergeIndex = 16;
            this.menuItemDesignRemnantLabels.Name = StringTable.bv(-1867306883);
            this.menuItemDesignRemnantLabels.Size = new System.Drawing.Size(254, 22);
            this.menuItemDesignRemnantLabels.Text = StringTable.bv(-1867306978);
            this.menuItemDesignRemnantLabels.Click += new System.EventHandler(this.DesignerRemnantsLabels);
            // 
            // menuItemPrintPreview
            // 
            this.menuItemPrintPreview.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemPreviewPartLabels,
            this.menuItemPreviewNestLabels,
            this.menuItemPreviewSheetLabels,
            this.menuItemPreviewRemnantLabels});
            this.menuItemPrintPreview.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemPrintPreview.MergeIndex = 20;
            this.menuItemPrintPreview.Name = StringTable.bv(-1867306815);
            this.menuItemPrintPreview.Size = new System.Drawing.Size(151, 22);
            this.menuItemPrintPreview.Text = StringTable.bv(-1867306774);
            // 
            // menuItemPreviewPartLabels
            // 
            this.menuItemPreviewPartLabels.Image = (System.Drawing.Image)CompassImages.ea();
            this.menuItemPreviewPartLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPreviewPartLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemPreviewPartLabels.MergeIndex = 16;
            this.menuItemPreviewPartLabels.Name = StringTable.bv(-1867306753);
            this.menuItemPreviewPartLabels.Size = new System.Drawing.Size(211, 22);
            this.menuItemPreviewPartLabels.Text = StringTable.bv(-1867306854);
            this.menuItemPreviewPartLabels.Click += new System.EventHandler(this.PrintPreviewPartLabels);
            // 
            // menuItemPreviewNestLabels
            // 
            this.menuItemPreviewNestLabels.Image = (System.Drawing.Image)CompassImages.ea();
            this.menuItemPreviewNestLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPreviewNestLabels.Name = StringTable.bv(-1867306828);
            this.menuItemPreviewNestLabels.Size = new System.Drawing.Size(211, 22);
            this.menuItemPreviewNestLabels.Text = StringTable.bv(-1867306157);
            this.menuItemPreviewNestLabels.Click += new System.EventHandler(this.PrintPreviewNestLabels);
            // 
            // menuItemPreviewSheetLabels
            // 
            this.menuItemPreviewSheetLabels.Image = (System.Drawing.Image)CompassImages.ea();
            this.menuItemPreviewSheetLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPreviewSheetLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemPreviewSheetLabels.MergeIndex = 16;
            this.menuItemPreviewSheetLabels.Name = StringTable.bv(-1867306132);
            this.menuItemPreviewSheetLabels.Size = new System.Drawing.Size(211, 22);
            this.menuItemPreviewSheetLabels.Text = StringTable.bv(-1867306232);
            this.menuItemPreviewSheetLabels.Click += new System.EventHandler(this.PrintPreviewSheetLabels_Sheet);
            // 
            // menuItemPreviewRemnantLabels
            // 
            this.menuItemPreviewRemnantLabels.Image = (System.Drawing.Image)CompassImages.ea();
            this.menuItemPreviewRemnantLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPreviewRemnantLabels.Name = StringTable.bv(-1867306198);
            this.menuItemPreviewRemnantLabels.Size = new System.Drawing.Size(211, 22);
            this.menuItemPreviewRemnantLabels.Text = StringTable.bv(-1867306044);
            this.menuItemPreviewRemnantLabels.Click += new System.EventHandler(this.PrintPreviewSheetLabels_Remnant);
            // 
            // menuItemPrint
            // 
            this.menuItemPrint.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemPrintPartLabels,
            this.menuItemPrintNestLabels,
            this.menuItemPrintSheetLabels,
            this.menuItemPrintRemnantLabels});
            this.menuItemPrint.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemPrint.MergeIndex = 21;
            this.menuItemPrint.Name = StringTable.bv(-1867306012);
            this.menuItemPrint.Size = new System.Drawing.Size(151, 22);
            this.menuItemPrint.Text = StringTable.bv(-1867306103);
            // 
            // menuItemPrintPartLabels
            // 
            this.menuItemPrintPartLabels.Image = (System.Drawing.Image)CompassImages.dz();
            this.menuItemPrintPartLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPrintPartLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemPrintPartLabels.MergeIndex = 16;
            this.menuItemPrintPartLabels.Name = StringTable.bv(-1867306078);
            this.menuItemPrintPartLabels.Size = new System.Drawing.Size(195, 22);
            this.menuItemPrintPartLabels.Text = StringTable.bv(-1867306053);
            this.menuItemPrintPartLabels.Click += new System.EventHandler(this.PrintPartLabels);
            // 
            // menuItemPrintNestLabels
            // 
            this.menuItemPrintNestLabels.Image = (System.Drawing.Image)CompassImages.dz();
            this.menuItemPrintNestLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPrintNestLabels.Name = StringTable.bv(-1867306409);
            this.menuItemPrintNestLabels.Size = new System.Drawing.Size(195, 22);
            this.menuItemPrintNestLabels.Text = StringTable.bv(-1867306388);
            this.menuItemPrintNestLabels.Click += new System.EventHandler(this.PrintNestLabels);
            // 
            // menuItemPrintSheetLabels
            // 
            this.menuItemPrintSheetLabels.Image = (System.Drawing.Image)CompassImages.dz();
            this.menuItemPrintSheetLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPrintSheetLabels.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemPrintSheetLabels.MergeIndex = 16;
            this.menuItemPrintSheetLabels.Name = StringTable.bv(-1867306485);
            this.menuItemPrintSheetLabels.Size = new System.Drawing.Size(195, 22);
            this.menuItemPrintSheetLabels.Text = StringTable.bv(-1867306463);
            this.menuItemPrintSheetLabels.Click += new System.EventHandler(this.PrintSheetLabels);
            // 
            // menuItemPrintRemnantLabels
            // 
            this.menuItemPrintRemnantLabels.Image = (System.Drawing.Image)CompassImages.dz();
            this.menuItemPrintRemnantLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.menuItemPrintRemnantLabels.Name = StringTable.bv(-1867306435);
            this.menuItemPrintRemnantLabels.Size = new System.Drawing.Size(195, 22);
            this.menuItemPrintRemnantLabels.Text = StringTable.bv(-1867306279);
            this.menuItemPrintRemnantLabels.Click += new System.EventHandler(this.PrintRemnantLabels);
            // 
            // menuItemSeparator
            // 
            this.menuItemSeparator.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.menuItemSeparator.MergeIndex = 22;
            this.menuItemSeparator.Name = StringTable.bv(-1867306245);
            this.menuItemSeparator.Size = new System.Drawing.Size(148, 6);
            // 
            // toolStripLabelTools
            // 
            this.toolStripLabelTools.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStripLabelTools.Enabled = false;
            this.toolStripLabelTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonLabel});
            this.toolStripLabelTools.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStripLabelTools.Location = new System.Drawing.Point(0, 24);
            this.toolStripLabelTools.Name = StringTable.bv(-1867306347);
            this.toolStripLabelTools.Size = new System.Drawing.Size(32, 254);
            this.toolStripLabelTools.TabIndex = 32;
            this.toolStripLabelTools.Text = StringTable.bv(-1867306322);
            this.toolStripLabelTools.Visible = false;
            // 
            // buttonLabel
            // 
            this.buttonLabel.CheckOnClick = true;
            this.buttonLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonLabel.Image = (System.Drawing.Image)CompassImages.du();
            this.buttonLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonLabel.Name = StringTable.bv(-1867306312);
            this.buttonLabel.Size = new System.Drawing.Size(21, 20);
            this.buttonLabel.Text = StringTable.bv(-1867309306);
            // 
            // quickRibbon
            // 
            this.quickRibbon.ActiveTabPage = this.ribbonPageLabels;
            this.quickRibbon.Controls.Add(this.ribbonPageLabels);
            this.quickRibbon.Location = new System.Drawing.Point(66, 70);
            this.quickRibbon.Name = StringTable.bv(-1867307698);
            this.quickRibbon.PersistGuid = new System.Guid(StringTable.bv(-1867307685));
            this.quickRibbon.Size = new System.Drawing.Size(600, 134);
            this.quickRibbon.TabIndex = 0;
            // 
            // ribbonPageLabels
            // 
            this.ribbonPageLabels.ButtonOrder = 0;
            this.ribbonPageLabels.HotkeyText = StringTable.bv(-1867307770);
            this.ribbonPageLabels.Items.Add(this.ribbonPanelParts);
            this.ribbonPageLabels.Items.Add(this.ribbonPanelNests);
            this.ribbonPageLabels.Items.Add(this.ribbonPanelSheets);
            this.ribbonPageLabels.Items.Add(this.ribbonPanelRemnants);
            this.ribbonPageLabels.Location = new System.Drawing.Point(2, 31);
            this.ribbonPageLabels.ManualSortIndex = 30;
            this.ribbonPageLabels.Name = StringTable.bv(-1867307762);
            this.ribbonPageLabels.PersistGuid = new System.Guid(StringTable.bv(-1867307737));
            this.ribbonPageLabels.Size = new System.Drawing.Size(594, 99);
            this.ribbonPageLabels.Text = StringTable.bv(-1867307566);
            // 
            // ribbonPanelParts
            // 
            this.ribbonPanelParts.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = QTristateBool.True;
            this.ribbonPanelParts.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonPanelParts.Items.Add(this.ribbonItemPrintParts);
            this.ribbonPanelParts.Items.Add(this.ribbonGroupParts);
            this.ribbonPanelParts.Title = StringTable.bv(-1867307630);
            // 
            // ribbonItemPrintParts
            // 
            this.ribbonItemPrintParts.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonItemPrintParts.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.ribbonItemPrintParts.HotkeyText = StringTable.bv(-1867307616);
            this.ribbonItemPrintParts.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonItemPrintParts.Title = StringTable.bv(-1867307607);
            this.ribbonItemPrintParts.ToolTipText = "PrintPartLabels";
            this.ribbonItemPrintParts.ItemActivated += new QCompositeEventHandler(this.PrintRibbonPartLabels);
            // 
            // ribbonGroupParts
            // 
            this.ribbonGroupParts.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonGroupParts.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.ribbonGroupParts.Items.Add(this.ribbonItemPreviewParts);
            this.ribbonGroupParts.Items.Add(this.ribbonItemDesignParts);
            // 
            // ribbonItemPreviewParts
            // 
            this.ribbonItemPreviewParts.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemPreviewParts.HotkeyText = StringTable.bv(-1867307595);
            this.ribbonItemPreviewParts.IconResourceName = StringTable.bv(-1867307966);
            this.ribbonItemPreviewParts.Title = StringTable.bv(-1867307910);
            this.ribbonItemPreviewParts.ToolTipText = "PrintPreviewPartLabels";
            this.ribbonItemPreviewParts.ItemActivated += new QCompositeEventHandler(this.PrintRibbonPartLabelsPrintPreview);
            // 
            // ribbonItemDesignParts
            // 
            this.ribbonItemDesignParts.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemDesignParts.HotkeyText = StringTable.bv(-1867308028);
            this.ribbonItemDesignParts.IconResourceName = StringTable.bv(-1867308019);
            this.ribbonItemDesignParts.Title = StringTable.bv(-1867307839);
            this.ribbonItemDesignParts.ToolTipText = StringTable.bv(-1867307822);
            this.ribbonItemDesignParts.ItemActivated += new QCompositeEventHandler(this.DesignerRibbonPartsLabels);
            // 
            // ribbonPanelNests
            // 
            this.ribbonPanelNests.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = QTristateBool.True;
            this.ribbonPanelNests.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonPanelNests.Items.Add(this.ribbonItemPrintNests);
            this.ribbonPanelNests.Items.Add(this.ribbonGroupNests);
            this.ribbonPanelNests.Title = StringTable.bv(-1867307797);
            // 
            // ribbonItemPrintNests
            // 
            this.ribbonItemPrintNests.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonItemPrintNests.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.ribbonItemPrintNests.HotkeyText = StringTable.bv(-1867307783);
            this.ribbonItemPrintNests.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonItemPrintNests.Title = StringTable.bv(-1867307607);
            this.ribbonItemPrintNests.ToolTipText = "PrintNestLabels";
            this.ribbonItemPrintNests.ItemActivated += new QCompositeEventHandler(this.PrintRibbonNestLabels);
            // 
            // ribbonGroupNests
            // 
            this.ribbonGroupNests.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonGroupNests.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.ribbonGroupNests.Items.Add(this.ribbonItemPreviewNests);
            this.ribbonGroupNests.Items.Add(this.ribbonItemDesignNests);
            // 
            // ribbonItemPreviewNests
            // 
            this.ribbonItemPreviewNests.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemPreviewNests.HotkeyText = StringTable.bv(-1867307898);
            this.ribbonItemPreviewNests.IconResourceName = StringTable.bv(-1867307966);
            this.ribbonItemPreviewNests.Title = StringTable.bv(-1867307910);
            this.ribbonItemPreviewNests.ToolTipText = "PrintPreviewNestLabels";
            this.ribbonItemPreviewNests.ItemActivated += new QCompositeEventHandler(this.PrintRibbonNestLabelsPrintPreview);
            // 
            // ribbonItemDesignNests
            // 
            this.ribbonItemDesignNests.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemDesignNests.HotkeyText = StringTable.bv(-1867307889);
            this.ribbonItemDesignNests.IconResourceName = StringTable.bv(-1867308019);
            this.ribbonItemDesignNests.Title = StringTable.bv(-1867307839);
            this.ribbonItemDesignNests.ToolTipText = StringTable.bv(-1867307884);
            this.ribbonItemDesignNests.ItemActivated += new QCompositeEventHandler(this.DesignerRibbonNestLabels);
            // 
            // ribbonPanelSheets
            // 
            this.ribbonPanelSheets.Configuration.CaptionConfiguration.ShowDialogConfiguration.Visible = QTristateBool.True;
            this.ribbonPanelSheets.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonPanelSheets.Items.Add(this.ribbonItemPrintSheets);
            this.ribbonPanelSheets.Items.Add(this.ribbonGroupSheets);
            this.ribbonPanelSheets.Title = StringTable.bv(-1867307859);
            // 
            // ribbonItemPrintSheets
            // 
            this.ribbonItemPrintSheets.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonItemPrintSheets.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.ribbonItemPrintSheets.HotkeyText = StringTable.bv(-1867307200);
            this.ribbonItemPrintSheets.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonItemPrintSheets.Title = StringTable.bv(-1867307607);
            this.ribbonItemPrintSheets.ToolTipText = "PrintSheetLabels";
            this.ribbonItemPrintSheets.ItemActivated += new QCompositeEventHandler(this.PrintRibbonSheetLabels);
            // 
            // ribbonGroupSheets
            // 
            this.ribbonGroupSheets.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonGroupSheets.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.ribbonGroupSheets.Items.Add(this.ribbonItemPreviewSheets);
            this.ribbonGroupSheets.Items.Add(this.ribbonItemDesignSheets);
            // 
            // ribbonItemPreviewSheets
            // 
            this.ribbonItemPreviewSheets.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemPreviewSheets.HotkeyText = StringTable.bv(-1867307191);
            this.ribbonItemPreviewSheets.IconResourceName = StringTable.bv(-1867307966);
            this.ribbonItemPreviewSheets.Title = StringTable.bv(-1867307910);
            this.ribbonItemPreviewSheets.ToolTipText = "PrintPreviewSheetLabels";
            this.ribbonItemPreviewSheets.ItemActivated += new QCompositeEventHandler(this.PrintPreviewRibbonSheetLabels);
            // 
            // ribbonItemDesignSheets
            // 
            this.ribbonItemDesignSheets.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemDesignSheets.HotkeyText = StringTable.bv(-1867307178);
            this.ribbonItemDesignSheets.IconResourceName = StringTable.bv(-1867308019);
            this.ribbonItemDesignSheets.Title = StringTable.bv(-1867307169);
            this.ribbonItemDesignSheets.ToolTipText = StringTable.bv(-1867307150);
            this.ribbonItemDesignSheets.ItemActivated += new QCompositeEventHandler(this.PrintRibbonSheetNestLabels);
            // 
            // ribbonPanelRemnants
            // 
            this.ribbonPanelRemnants.Items.Add(this.ribbonItemPrintRemnants);
            this.ribbonPanelRemnants.Items.Add(this.ribbonGroupRemnants);
            this.ribbonPanelRemnants.Title = StringTable.bv(-1867307256);
            this.ribbonPanelRemnants.Visible = false;
            // 
            // ribbonItemPrintRemnants
            // 
            this.ribbonItemPrintRemnants.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonItemPrintRemnants.Configuration.IconConfiguration.IconSize = new System.Drawing.Size(32, 32);
            this.ribbonItemPrintRemnants.IconResourceName = StringTable.bv(-1867307555);
            this.ribbonItemPrintRemnants.Title = StringTable.bv(-1867307607);
            this.ribbonItemPrintRemnants.ItemActivated += new QCompositeEventHandler(this.PrintRibbonRemnantLabels);
            // 
            // ribbonGroupRemnants
            // 
            this.ribbonGroupRemnants.Configuration.Direction = QPartDirection.Vertical;
            this.ribbonGroupRemnants.Configuration.MinimumSize = new System.Drawing.Size(6, 6);
            this.ribbonGroupRemnants.Items.Add(this.ribbonItemPreviewRemnants);
            this.ribbonGroupRemnants.Items.Add(this.ribbonItemDesignRemnants);
            // 
            // ribbonItemPreviewRemnants
            // 
            this.ribbonItemPreviewRemnants.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemPreviewRemnants.IconResourceName = StringTable.bv(-1867307966);
            this.ribbonItemPreviewRemnants.Title = StringTable.bv(-1867307910);
            this.ribbonItemPreviewRemnants.ItemActivated += new QCompositeEventHandler(this.PrintPreviewRibbonRemnantLabels);
            // 
            // ribbonItemDesignRemnants
            // 
            this.ribbonItemDesignRemnants.Configuration.Margin = new QMargin(0, 3, 0, 0);
            this.ribbonItemDesignRemnants.IconResourceName = StringTable.bv(-1867308019);
            this.ribbonItemDesignRemnants.Title = StringTable.bv(-1867307839);
            this.ribbonItemDesignRemnants.ItemActivated += new QCompositeEventHandler(this.DesignerRibbonRemnantsLabels);
            // 
            // FormArtLabelPrinter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(831, 278);
            this.Controls.Add(this.quickRibbon);
            this.Controls.Add(this.toolStripToolbar);
            this.Controls.Add(this.toolStripLabelTools);
            this.Controls.Add(this.menuStripMain);
            this.Controls.Add(this.checkBoxEnableLabels);
            this.Enabled = false;
            this.Location = new System.Drawing.Point(10000, 10000);
            this.MainMenuStrip = this.menuStripMain;
            this.Name = StringTable.bv(-1867307235);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = StringTable.bv(-1867307205);
            this.Load += new System.EventHandler(this.informApps);
            this.toolStripToolbar.ResumeLayout(false);
            this.toolStripToolbar.PerformLayout();
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.toolStripLabelTools.ResumeLayout(false);
            this.toolStripLabelTools.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.quickRibbon)).EndInit();
            this.quickRibbon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonPageLabels)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
   }
}
