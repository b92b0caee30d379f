using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ArtCad;
using ArtDataSet;
using ArtDisplay;
using ArtMessageBox;
using ArtTouch;
using DalveRen;
using Qios.DevSuite.Components.Ribbon;
using SettingsData;
using SettingsData.Toolpathing;

namespace ToolShop
{
    /// <summary>
    /// The main window: an MDI container that holds the modules, hands each the one job database,
    /// and routes "MODULE:command" text to the module's Execute.
    /// </summary>
    public partial class FormMain : Form, IToolShop
    {
        private readonly UndoManager undoManager = new UndoManager();
        private readonly Dictionary<string, Form> modules = new Dictionary<string, Form>(StringComparer.OrdinalIgnoreCase);
        private readonly ArtTSDataBase dataBase;
        private const string JobFileFilter = "Job files (*.tslr)|*.tslr|All files (*.*)|*.*";
        // The import's filter indexes are FltIndex: 1 CNC programs (ImportFile), 2 drawings and 4 parts lists (the batch).
        private const string ImportFilter = "CNC files (*.cnc)|*.cnc|DXF files (*.dxf)|*.dxf|Job files (*.tslr)|*.tslr|Parts lists (*.xml;*.xls;*.xlsx;*.csv)|*.xml;*.xls;*.xlsx;*.csv";
        private readonly QRibbon ribbon = new QRibbon { Dock = DockStyle.Top, Height = 120 };
        private readonly ToolStripStatusLabel commandLine = new ToolStripStatusLabel { Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly ToolStripStatusLabel coordinates = new ToolStripStatusLabel();
        private readonly ToolStripProgressBar progress = new ToolStripProgressBar();
        private FormDisplay display;
        private FormDalveRen atp;
        private FormArtCad artCad;

        public FormMain()
        {
            Text = "ToolShop";
            IsMdiContainer = true;
            WindowState = FormWindowState.Maximized;
            InitializePanels();

            // What the modules read of the main window, and the job's first worksheet.
            Globals.MdiParent = this;
            Globals.MainInterface = typeof(FormMain);
            Globals.Execute = typeof(FormMain).GetMethod(nameof(Execute));
            Globals.ActivateSelect = typeof(FormMain).GetMethod(nameof(ActivateSelect));
            if (Globals.GetWorkSheets().Count == 0)
                Globals.AddWorkSheet();

            dataBase = new ArtTSDataBase();

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("&New", null, (s, e) => NewJob());
            file.DropDownItems.Add("&Open...", null, (s, e) => OpenJobFromDialog());
            file.DropDownItems.Add("&Save...", null, (s, e) => SaveJobFromDialog());
            file.DropDownItems.Add("&Machine", null, (s, e) => OpenMachine());
            file.DropDownItems.Add("&Import...", null, (s, e) => ImportFromDialog());
            menu.Items.Add(file);
            ToolStripMenuItem settings = new ToolStripMenuItem("&Settings");
            settings.DropDownItems.Add("&Tool Types...", null, (s, e) => EditToolTypes());
            menu.Items.Add(settings);
            MainMenuStrip = menu;
            Controls.Add(menu);

            // The modules' ribbon pages and tool strips, and the command line and mouse position.
            statusBar.Items.AddRange(new ToolStripItem[] { commandLine, progress, coordinates });
            Controls.Add(ribbon);
        }

        /// <summary>The one job database, handed to each module.</summary>
        public ArtTSDataBase DataBase => dataBase;

        /// <summary>File, New: empties the job.</summary>
        public void NewJob()
        {
            dataBase.Clear();
        }

        /// <summary>
        /// File, Open: the job in the file replaces the current one, and the display takes it. A file the job
        /// database cannot read leaves the job as it was, with the database's message.
        /// </summary>
        public void OpenJob(string fileName)
        {
            try
            {
                // Read once on its own first: Load throws on a file it cannot read before the job is touched.
                using (ArtTSDataBase read = new ArtTSDataBase())
                    read.Load(fileName);
            }
            catch (Exception e)
            {
                MessageBoxEx.Show(this, e.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            dataBase.Clear();
            dataBase.Load(fileName);
            Execute("VIEW:RESETNEWDRAWINGFLAG\r\n");
            Execute("VIEW:UPDATEDISPLAYTRADITIONAL\r\n");
        }

        /// <summary>File, Save: the format follows the extension (ArtTSDataBase.Save).</summary>
        public void SaveJob(string fileName)
        {
            dataBase.Save(fileName);
        }

        /// <summary>Settings, Tool Types: the tool types editor (015), kept when it closes.</summary>
        public void EditToolTypes()
        {
            ToolTypes toolTypes = ToolTypeBuilder.GetToolTypes();
            using (ToolTypeEditor editor = new ToolTypeEditor(toolTypes))
                editor.ShowDialog(this);
            ToolTypeBuilder.SaveToolTypes(toolTypes);
        }

        private void OpenJobFromDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = JobFileFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenJob(dialog.FileName);
            }
        }

        /// <summary>File, Import: the batch module's file dialog; a CNC program picked there goes to ImportFile.</summary>
        private void ImportFromDialog()
        {
            OpenFileDialogTouch dialog = new OpenFileDialogTouch { Filter = ImportFilter, FilterIndex = (int)FltIndex.DXT };
            if (atp.ATPStart(dialog, false) == DialogResult.OK && dialog.FilterIndex == (int)FltIndex.CNC)
                ImportFile(dialog.FileName, FltIndex.CNC);
        }

        private void SaveJobFromDialog()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = JobFileFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveJob(dialog.FileName);
            }
        }

        /// <summary>The display comes first: every other module asks for it.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            display = (FormDisplay)OpenModule(new FormDisplay(), "VIEW");
            OpenSelectAndTransform();
            // The machine settings are ready: the select module's layer box follows the job's layers.
            MachineConfiguration.OnMachineInstalled();
            // FormDraw has no content of its own (it stands off at 10000,10000): once loaded, its
            // ribbon and tools joined, it is hidden.
            OpenModule(new ArtDraw.FormDraw(), "DRAW").Hide();
            labelPrinter = (ArtLabelPrinter.FormArtLabelPrinter)OpenModule(new ArtLabelPrinter.FormArtLabelPrinter(), "LABELPRINTER");
            // The label printer is a hidden host window: once loaded it is out of the way, and the
            // display it took the maximized place of (the MDI rule for a new child) gets it back.
            labelPrinter.Hide();
            display.WindowState = FormWindowState.Maximized;
            // The batch module only hosts its work: it stays hidden, so the display stays the active, maximized child.
            atp = (FormDalveRen)OpenModule(new FormDalveRen(), Globals.ATPModuleName, false);
            // The toolpath module the batch sends its toolpaths, cut order and machine output to: a host, not shown.
            OpenModule(new FormToolpath(), "Toolpath", false);
            // What the batch reads of the settings window: the nesting templates' names.
            OpenModule(new SetupForm(), "SetupForm", false);

            // The CAD editor: a window of its own, shown modally by the commands it merges into the ribbon.
            artCad = new FormArtCad();
            artCad.SetDataBase(dataBase);

            // FormNesting's Load looks this window's methods up under hidden names and finds none
            // (README); under Mono a failed Load takes the main window down too, so it is not shown.
            OpenModule(new ArtNesting.FormNesting(), "NESTING", false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && artCad != null)
                artCad.Dispose();
            // The nesting window is never shown, so the MDI children do not take it with them.
            Form nesting;
            if (disposing && modules.TryGetValue("NESTING", out nesting))
                nesting.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>What closing validates under Mono: the shown controls, not the unshown nesting window's gap box, which holds no number.</summary>
        public override bool ValidateChildren() => ValidateChildren(ValidationConstraints.Selectable | ValidationConstraints.Visible);

        /// <summary>
        /// File, Machine: the machine front end (019), once, after the display, with the job, in
        /// its touch layout, whose buttons ask for a login. It runs the controller's threads, so it
        /// opens when asked for.
        /// </summary>
        public Form OpenMachine()
        {
            Form machine;
            if (!modules.TryGetValue("CylaRen", out machine))
            {
                machine = OpenModule(new CylaRen.FormCylaRen(), "CylaRen");
                Execute("CylaRen:SHOWKEYBOARD");
            }
            return machine;
        }

        /// <summary>
        /// Imports drawings or a parts list (a recent file) through the batch module: the quantities dialog,
        /// then the parts are read onto the sheets of their materials and processed as its settings say.
        /// A CNC program is read into the job by 003's CNCParser, each of its programs an OpenContour.
        /// </summary>
        public DialogResult ImportFile(string fileName, FltIndex filterIndex)
        {
            if (filterIndex == FltIndex.CNC)
                return new ArtManagedLibrary.CNCParser(dataBase).ParseCNCInput(fileName) ? DialogResult.OK : DialogResult.Cancel;
            return atp.ATPStart2(new OpenFileDialogTouch { Filter = ImportFilter }, false, true, filterIndex, fileName);
        }

        /// <summary>Shows a module as an MDI child, under its command key, with the job database.</summary>
        private Form OpenModule(Form module, string key, bool show = true)
        {
            module.MdiParent = this;
            modules[key] = module;
            module.GetType().GetMethod("SetDataBase", new[] { typeof(ArtTSDataBase) })?.Invoke(module, new object[] { dataBase });
            if (show)
                module.Show();
            return module;
        }

        /// <summary>The modules, by the key their commands use.</summary>
        public IDictionary<string, Form> Modules => modules;

        public UndoManager GetUndoManager()
        {
            return undoManager;
        }

        /// <summary>
        /// Brings the select module forward, when there is one; the other modules lose their
        /// activation first (each cancels what it was doing, FormDraw writes an edit back).
        /// </summary>
        public void ActivateSelect()
        {
            Form select;
            modules.TryGetValue("SELECT", out select);
            foreach (Form module in modules.Values)
                if (module != select)
                    module.GetType().GetMethod("OnLoseActivation", Type.EmptyTypes)?.Invoke(module, null);
            if (select != null)
                select.Activate();
        }

        /// <summary>
        /// Runs a command: "MODULE:command" goes to that module's Execute, with its line end (the display
        /// reads a command only when it ends with one); an unknown module is not broadcast.
        /// </summary>
        public object Execute(object cmd)
        {
            string text = cmd as string;
            if (text == null)
                return null;
            text = text.TrimEnd('\r', '\n');
            int colon = text.IndexOf(':');
            Form module;
            if (colon > 0 && modules.TryGetValue(text.Substring(0, colon), out module))
                return module.GetType().GetMethod("Execute", new[] { typeof(string) })?.Invoke(module, new object[] { ((string)cmd).Substring(colon + 1) });
            return null;
        }

        // ---- What the modules look up on the main window by name (one method per name). ----

        /// <summary>The command host FormDisplay talks to: this window.</summary>
        public FormMain cg_Main => this;

        /// <summary>A property of this window by name (FormDisplay asks for "cg_Main").</summary>
        public object GetToolShopFormMainProerty(string name)
        {
            return GetType().GetProperty(name)?.GetValue(this, null);
        }

        /// <summary>A line for the command line.</summary>
        public void Send_Text(string text)
        {
            commandLine.Text = text == null ? string.Empty : text.TrimEnd('\r', '\n');
        }

        /// <summary>Text goes to the command line (FormDisplay sends its wheel and zoom steps so); an item is disabled.</summary>
        public void DisableMenus(object item)
        {
            if (item is string)
                Send_Text((string)item);
            else
                SetEnabled(item, false);
        }

        /// <summary>Takes a module's ribbon pages into the main ribbon.</summary>
        public void EnableMenus(object moduleRibbon)
        {
            QRibbon source = moduleRibbon as QRibbon;
            if (source == null || source == ribbon)
                return;
            List<QRibbonPage> pages = new List<QRibbonPage>();
            foreach (Control control in source.Controls)
                if (control is QRibbonPage)
                    pages.Add((QRibbonPage)control);
            foreach (QRibbonPage page in pages)
            {
                source.Controls.Remove(page);
                ribbon.Controls.Add(page);
                page.Enabled = true;
            }
        }

        /// <summary>A module's tool strip the main window keeps, switched off.</summary>
        public void DisableToolbar(object strip)
        {
            SetEnabled(strip, false);
        }

        /// <summary>A module's tool strip shown on the main window; a vertical one in the side panel.</summary>
        public void EnableToolbar(object strip)
        {
            ToolStrip toolStrip = strip as ToolStrip;
            if (toolStrip == null)
                return;
            ToolStripPanel panel = toolStripPanels[toolStrip.Orientation == Orientation.Vertical ? 1 : 0];
            if (toolStrip.Parent != panel)
                panel.Join(toolStrip);
            toolStrip.Visible = true;
            toolStrip.Enabled = true;
        }

        /// <summary>A module's button was pressed: the window its Tag carries comes forward.</summary>
        public void Menu_WaitCursor(object button)
        {
            Form module = (button as ToolStripItem)?.Tag as Form;
            if (module != null && module.MdiParent == this)
                module.Activate();
        }

        /// <summary>The mouse's world position, on the status bar.</summary>
        public void ShowMouseCoordinates(double x, double y, double z)
        {
            coordinates.Text = string.Format("{0:0.###}, {1:0.###}, {2:0.###}", x, y, z);
        }

        /// <summary>The display (FormDraw).</summary>
        public FormDisplay GetFormDisplay(string name)
        {
            return display;
        }

        /// <summary>The display, brought forward (FormSelect).</summary>
        public FormDisplay ShowDisplay(string name)
        {
            if (display != null)
                display.Activate();
            return display;
        }

        /// <summary>Takes a module's ribbon pages into the main ribbon (FormArtCad).</summary>
        public void MergeRibbon(QRibbon moduleRibbon)
        {
            EnableMenus(moduleRibbon);
        }

        /// <summary>A module by its command key, brought forward.</summary>
        public void ActivateModule(string key)
        {
            Form module = GetModuleWindow(key);
            if (module != null)
                module.Activate();
        }

        /// <summary>A public method of a module, by its command key and the method's name.</summary>
        public MethodInfo GetModuleFunction(string key, string name)
        {
            Form module = GetModuleWindow(key);
            return module != null ? module.GetType().GetMethod(name) : null;
        }

        /// <summary>What a command does, on the command line.</summary>
        public void ShowCommandInfo(string info)
        {
            Send_Text(info);
        }

        /// <summary>A module by its command key ("VIEW" is the display).</summary>
        public Form GetModuleWindow(string key)
        {
            Form module;
            return key != null && modules.TryGetValue(key, out module) ? module : null;
        }

        /// <summary>A batch import starts on this material: the display comes forward to show it.</summary>
        public void SetWorkSpace(bool import, Material material)
        {
            if (display != null)
                display.Activate();
            Send_Text(material == null ? string.Empty : material.Name + " " + Units.GetString(material.Thickness) + Units.UnitPostfix);
        }

        /// <summary>The wait cursor while a batch runs (false), the normal one after it (true).</summary>
        public void SetCursor(bool ready)
        {
            UseWaitCursor = !ready;
        }

        /// <summary>The display shows the whole job.</summary>
        public void ZoomExtents()
        {
            Execute("VIEW:ZOOM_EXT\r\n");
        }

        /// <summary>What a running batch is doing, on the command line.</summary>
        public void SetDrawnDataBase(string text)
        {
            Send_Text(text);
        }

        /// <summary>The menus are off while a batch runs.</summary>
        public void SetUIDisabledItem(bool busy)
        {
            MainMenuStrip.Enabled = !busy;
        }

        /// <summary>A running batch's progress, in percent.</summary>
        public void UpdateMainNotifier(int percent)
        {
            progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, percent));
        }

        /// <summary>The display draws the job again.</summary>
        public void UpdateScreen()
        {
            Execute("VIEW:UPDATEDISPLAY\r\n");
        }

        /// <summary>The modules' tool strips are laid out again.</summary>
        public void GetEntity()
        {
            foreach (ToolStripPanel panel in toolStripPanels)
                panel.PerformLayout();
        }

        /// <summary>The modules' tool strips follow Globals.IsUIDisabled.</summary>
        public void GetSelection()
        {
            foreach (ToolStrip strip in toolStrips)
                strip.Enabled = !Globals.IsUIDisabled;
        }

        private static void SetEnabled(object item, bool enabled)
        {
            if (item is Control)
                ((Control)item).Enabled = enabled;
            else if (item is ToolStripItem)
                ((ToolStripItem)item).Enabled = enabled;
        }
    }
}
