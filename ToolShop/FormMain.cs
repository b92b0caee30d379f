using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtDataSet;
using SettingsData;

namespace ToolShop
{
    /// <summary>
    /// The main window: an MDI container that holds the modules, hands each the one job database,
    /// and routes "MODULE:command" text to the module's Execute.
    /// </summary>
    public class FormMain : Form, IToolShop
    {
        private readonly UndoManager undoManager = new UndoManager();
        private readonly Dictionary<string, Form> modules = new Dictionary<string, Form>(StringComparer.OrdinalIgnoreCase);
        private readonly ArtTSDataBase dataBase;
        private const string JobFileFilter = "Job files (*.tslr)|*.tslr|All files (*.*)|*.*";

        public FormMain()
        {
            Text = "ToolShop";
            IsMdiContainer = true;
            WindowState = FormWindowState.Maximized;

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
            menu.Items.Add(file);
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        /// <summary>The one job database, handed to each module.</summary>
        public ArtTSDataBase DataBase => dataBase;

        /// <summary>File, New: empties the job.</summary>
        public void NewJob()
        {
            dataBase.Clear();
        }

        /// <summary>File, Open: the job in the file replaces the current one.</summary>
        public void OpenJob(string fileName)
        {
            dataBase.Clear();
            dataBase.Load(fileName);
        }

        /// <summary>File, Save: the format follows the extension (ArtTSDataBase.Save).</summary>
        public void SaveJob(string fileName)
        {
            dataBase.Save(fileName);
        }

        private void OpenJobFromDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = JobFileFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenJob(dialog.FileName);
            }
        }

        private void SaveJobFromDialog()
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = JobFileFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveJob(dialog.FileName);
            }
        }

        /// <summary>The modules, by the key their commands use.</summary>
        public IDictionary<string, Form> Modules => modules;

        public UndoManager GetUndoManager()
        {
            return undoManager;
        }

        /// <summary>
        /// Brings the select module forward, when there is one.
        /// </summary>
        public void ActivateSelect()
        {
            Form select;
            if (modules.TryGetValue("SELECT", out select))
                select.Activate();
        }

        /// <summary>
        /// Runs a command: "MODULE:command" goes to that module's Execute; an unknown module is not broadcast.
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
                return module.GetType().GetMethod("Execute", new[] { typeof(string) })?.Invoke(module, new object[] { text.Substring(colon + 1) });
            return null;
        }
    }
}
