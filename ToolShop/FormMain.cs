using System;
using System.Collections.Generic;
using System.Windows.Forms;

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

        public FormMain()
        {
            Text = "ToolShop";
            IsMdiContainer = true;
            WindowState = FormWindowState.Maximized;
        }

        /// <summary>The modules, by the key their commands use.</summary>
        public IDictionary<string, Form> Modules => modules;

        public UndoManager GetUndoManager()
        {
            return undoManager;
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
