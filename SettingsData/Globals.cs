using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SettingsData.Properties;

namespace SettingsData
{
    /// <summary>
    /// What every module shares: the MDI parent and its commands, the context menu, the worksheets
    /// and their materials, and the user settings (kept in Properties.Settings and written by
    /// SaveToolShopProperties).
    /// </summary>
    public static partial class Globals
    {
        #region MDI parent and commands

        /// <summary>The main window. Set by it at start.</summary>
        public static Form MdiParent { get; set; }

        /// <summary>The type whose methods the modules look up by name and invoke on MdiParent.</summary>
        public static Type MainInterface { get; set; }

        /// <summary>The main window's Execute(object): invoked on MdiParent with one command.</summary>
        public static MethodInfo Execute { get; set; }

        /// <summary>The main window's parameterless method that brings the select module forward.</summary>
        public static MethodInfo ActivateSelect { get; set; }

        /// <summary>
        /// Runs a command on the main window through Execute and returns its answer. Without a
        /// main window there is nobody to run it, and the answer is null.
        /// </summary>
        public static object ExecuteMdiParent(string cmd)
        {
            if (Execute == null || MdiParent == null)
                return null;
            return Execute.Invoke(MdiParent, new object[] { cmd });
        }

        /// <summary>
        /// The module form the main window holds under this name (its Modules table), or null.
        /// </summary>
        public static object ModuleForm(string name)
        {
            if (MdiParent == null || name == null)
                return null;
            PropertyInfo modulesProperty = MdiParent.GetType().GetProperty("Modules");
            IDictionary<string, Form> modules = modulesProperty == null ? null : modulesProperty.GetValue(MdiParent, null) as IDictionary<string, Form>;
            Form form;
            if (modules != null && modules.TryGetValue(name, out form))
                return form;
            return null;
        }

        /// <summary>True when the main window holds a module under this name.</summary>
        public static bool ModuleExists(string name)
        {
            return ModuleForm(name) != null;
        }

        /// <summary>The name the main window gives the automatic processing (ATP) module.</summary>
        internal const string ATPModuleName = "ATP";

        /// <summary>True while the automatic processing module is loaded in the main window.</summary>
        public static bool IsATPLoaded
        {
            get { return ModuleExists(ATPModuleName); }
        }

        private static bool isUIDisabled;

        /// <summary>Raised whenever IsUIDisabled changes.</summary>
        public static event EventHandler OnUIDisabledChanged;

        /// <summary>True while a long operation keeps the user out of the program.</summary>
        public static bool IsUIDisabled
        {
            get { return isUIDisabled; }
            set
            {
                if (isUIDisabled == value)
                    return;
                isUIDisabled = value;
                EventHandler handler = OnUIDisabledChanged;
                if (handler != null)
                    handler(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows the cursor that Application.UseWaitCursor asks for on the active window at once,
        /// without waiting for the mouse to move.
        /// </summary>
        public static void RefreshCursor()
        {
            Cursor cursor = Application.UseWaitCursor ? Cursors.WaitCursor : Cursors.Default;
            Cursor.Current = cursor;
            if (MdiParent != null && !MdiParent.IsDisposed)
            {
                MdiParent.Cursor = cursor;
                if (MdiParent.ActiveMdiChild != null)
                    MdiParent.ActiveMdiChild.Cursor = cursor;
            }
        }

        /// <summary>Shows an error with the exception's details under it.</summary>
        public static void ShowErrorFormWithException(string message, string caption, Exception ex)
        {
            string text = message;
            if (ex != null)
                text += Environment.NewLine + Environment.NewLine + ex.GetType().FullName + ": " + ex.Message + Environment.NewLine + ex.StackTrace;
            if (MdiParent != null && !MdiParent.IsDisposed)
                MessageBox.Show(MdiParent, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>The select module's command that opens the dynamic layer manager.</summary>
        internal const string LayerManagerCommand = "SELECT:SELECT_BY_DYNAMIC_LAYER_MGR";

        /// <summary>
        /// Opens the layer manager of the select module; useStickies opens it on the import
        /// settings only.
        /// </summary>
        public static void ShowLayerManager(bool useStickies)
        {
            ExecuteMdiParent(LayerManagerCommand + " " + (useStickies ? "1" : "0"));
        }

        /// <summary>
        /// Numbers are read and written the US way (point for decimals) on this thread, as the
        /// machine files and DXF files need.
        /// </summary>
        public static void SetCulture()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>Writes the user settings, this library's and the processing module's.</summary>
        public static void SaveToolShopProperties()
        {
            Settings.Default.Save();
            DalveRen.Properties.Settings.Default.Save();
        }

        private static string printDialogTitle;

        /// <summary>
        /// The title the next print dialog is shown with: the next modal window that comes up
        /// over the main window gets it.
        /// </summary>
        public static void SetPrintDialogTitle(string title)
        {
            Application.Idle -= RetitlePrintDialog;
            printDialogTitle = title;
            Application.Idle += RetitlePrintDialog;
        }

        private static void RetitlePrintDialog(object sender, EventArgs e)
        {
            Form active = Form.ActiveForm;
            if (active == null || active == MdiParent || !active.Modal)
                return;
            Application.Idle -= RetitlePrintDialog;
            active.Text = printDialogTitle;
        }

        /// <summary>The screen's dots per inch.</summary>
        public static int DPI
        {
            get
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)g.DpiX;
                }
            }
        }

        private static readonly ProducerConsumerQueue producer = new ProducerConsumerQueue();

        /// <summary>The queue of display tasks that run after the display's next repaint.</summary>
        public static ProducerConsumerQueue Producer
        {
            get { return producer; }
        }

        /// <summary>The texts of the messages that the save file readers raise.</summary>
        public static class EmbeddedStrings
        {
            public const string CorruptFile = "The file is corrupt and could not be read.";
            public const string NoLongerExists = "A shape refers to a parent shape that no longer exists.";
            public const string ParentShapeNotSaved = "A shape's parent shape was not saved.";
        }

        /// <summary>True while the user nests by hand.</summary>
        public static bool IsManualNesting { get; set; }

        /// <summary>The key of the display's buffer for metal material outlines.</summary>
        public const string MetalMaterialsString = "MetalMaterials";

        /// <summary>The key of the display's buffer for drill point toolpaths.</summary>
        public const string DrillPointToolPath = "DrillPointToolPath";

        /// <summary>The key of the display's buffer for the highlighted toolpath.</summary>
        public const string HighlightedToolpath = "HighlightedToolpath";

        #endregion

        #region Context menu

        private static ContextMenuStrip contextMenu;
        private static readonly ToolStripMenuItem finishItem = new ToolStripMenuItem();
        private static readonly ToolStripMenuItem cancelItem = new ToolStripMenuItem();

        /// <summary>The text of the menu's Finish item.</summary>
        public static string ContextMenuFinishText { get; set; } = "Finish";

        /// <summary>The command the Finish item runs; with none, the item is not shown.</summary>
        public static string ContextMenuFinishCommand { get; set; }

        /// <summary>The text of the menu's Cancel item.</summary>
        public static string ContextMenuCancelText { get; set; } = "Cancel";

        /// <summary>The command the Cancel item runs; with none, the item is not shown.</summary>
        public static string ContextMenuCancelCommand { get; set; }

        /// <summary>The main window's context menu: the modules' items under Finish and Cancel.</summary>
        internal static ContextMenuStrip ContextMenu
        {
            get
            {
                if (contextMenu == null)
                {
                    contextMenu = new ContextMenuStrip();
                    finishItem.Click += delegate { RunContextMenuCommand(ContextMenuFinishCommand); };
                    cancelItem.Click += delegate { RunContextMenuCommand(ContextMenuCancelCommand); };
                    contextMenu.Items.Add(finishItem);
                    contextMenu.Items.Add(cancelItem);
                }
                return contextMenu;
            }
        }

        private static void RunContextMenuCommand(string command)
        {
            if (command != null && Execute != null && MdiParent != null)
                Execute.Invoke(MdiParent, new object[] { command });
        }

        /// <summary>Shows the context menu at a point on the screen.</summary>
        public static void ShowContextMenu(Point screenPoint)
        {
            ContextMenuStrip menu = ContextMenu;
            finishItem.Text = ContextMenuFinishText;
            finishItem.Visible = ContextMenuFinishCommand != null;
            cancelItem.Text = ContextMenuCancelText;
            cancelItem.Visible = ContextMenuCancelCommand != null;
            menu.Show(screenPoint);
        }

        /// <summary>Adds a module's items to the context menu.</summary>
        public static void AddContextMenuItems(ToolStripItem[] items)
        {
            ContextMenu.Items.AddRange(items);
        }

        /// <summary>Takes a module's items off the context menu.</summary>
        public static void RemoveContextMenuItems(ToolStripItem[] items)
        {
            foreach (ToolStripItem item in items)
                ContextMenu.Items.Remove(item);
        }

        public static void AddDropDownContextMenuItem(ToolStripMenuItem parent, ToolStripMenuItem item)
        {
            parent.DropDownItems.Add(item);
        }

        public static void ClearDropDownContextMenuItems(ToolStripMenuItem parent)
        {
            parent.DropDownItems.Clear();
        }

        public static void EnableContextMenuItem(ToolStripMenuItem item, bool enable)
        {
            item.Enabled = enable;
        }

        #endregion

        #region Mouse, view and selection

        public static double MouseWorldXCoordinate { get; set; }
        public static double MouseWorldYCoordinate { get; set; }
        public static double MouseWorldZCoordinate { get; set; }

        /// <summary>True while the select module rotates by mouse.</summary>
        public static bool IsMouseRotation { get; set; }

        /// <summary>True while the select module's Select button is down.</summary>
        public static bool IsSelect { get; set; }

        /// <summary>
        /// Shows the size of the selection in the main window's status line, in the user's units.
        /// </summary>
        public static void ShowSelectionInformation(double dx, double dy, double dz)
        {
            if (Execute == null || MdiParent == null)
                return;
            string text = string.Format("W: {0}{3}  H: {1}{3}  D: {2}{3}", Units.GetString(dx), Units.GetString(dy), Units.GetString(dz), Units.UnitPostfix);
            Execute.Invoke(MdiParent, new object[] { "(GRTEXT 32 " + text + ")" });
        }

        #endregion

        #region Folders

        /// <summary>The program's data folder: the setting, or ToolShop in the user's application data.</summary>
        public static string ToolShopDir
        {
            get
            {
                string dir = Settings.Default.ToolShopDir;
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ToolShop");
                return dir;
            }
        }

        /// <summary>The user's own files, under the data folder.</summary>
        public static string UserDir
        {
            get { return Path.Combine(ToolShopDir, "User"); }
        }

        /// <summary>The label designer's templates, under the data folder.</summary>
        public static string DesignerTemplatesDir
        {
            get { return Path.Combine(ToolShopDir, "Designer Templates"); }
        }

        /// <summary>Where layer snapshots were last saved; empty until then.</summary>
        public static string LayerSnapshotDirectory
        {
            get { return Settings.Default.LayerSnapshotDirectory ?? string.Empty; }
            set { Settings.Default.LayerSnapshotDirectory = value; }
        }

        /// <summary>A file name relative to the data folder made whole; a rooted name stays as it is.</summary>
        public static string GetFullPath(string relativePath)
        {
            if (Path.IsPathRooted(relativePath))
                return relativePath;
            return Path.Combine(ToolShopDir, relativePath);
        }

        /// <summary>The open-file filter of the DXF import lists.</summary>
        public const string ImportListFilterDXF = "Import lists (*.csv;*.txt)|*.csv;*.txt|All files (*.*)|*.*";

        #endregion

        #region Units

        public static UnitType UIUnits
        {
            get { return Settings.Default.UIUnits; }
            set { Settings.Default.UIUnits = value; }
        }

        public static int UIUnitsDecimals
        {
            get { return Settings.Default.UIUnitsDecimals; }
            set { Settings.Default.UIUnitsDecimals = value; }
        }

        private static NumberFormatInfo numNoThousands;

        /// <summary>The current number format without thousands separators.</summary>
        public static NumberFormatInfo NumNoThousands
        {
            get
            {
                if (numNoThousands == null)
                {
                    NumberFormatInfo format = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                    format.NumberGroupSeparator = string.Empty;
                    numNoThousands = format;
                }
                return numNoThousands;
            }
        }

        #endregion
    }
}
