using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ArtControlLibrary;

namespace ToolShop
{
    /// <summary>
    /// What the modules place in the main window and look up on it by name: the tool-strip panels
    /// (the second holds the vertical strips and is the machine front end's touch column), the
    /// tool strips they add, the status bar and the other module windows.
    /// </summary>
    public partial class FormMain
    {
        // Under Mono an auto-sized panel is only as tall as its first row: the top one takes the
        // height of all its rows.
        private readonly ToolStripPanel[] toolStripPanels =
        {
            new ToolStripPanel { Dock = DockStyle.Top, Name = "topToolStripPanel", AutoSize = false },
            new ToolStripPanel { Dock = DockStyle.Left, Name = "sideToolStripPanel" },
        };
        private readonly List<ToolStrip> toolStrips = new List<ToolStrip>();
        private readonly StatusStrip statusBar = new StatusStrip { Name = "statusBar" };

        private void InitializePanels()
        {
            Controls.AddRange(new Control[] { toolStripPanels[0], toolStripPanels[1], statusBar });
        }

        public ToolStripPanel[] GetToolStripPanels()
        {
            return toolStripPanels;
        }

        /// <summary>The tool strips the modules added, in the order they came.</summary>
        public List<ToolStrip> GetToolStrips()
        {
            return toolStrips;
        }

        /// <summary>Puts a module's tool strip in the top panel.</summary>
        public void AddToolStrip(ToolStrip strip)
        {
            toolStrips.Add(strip);
            toolStripPanels[0].Join(strip, toolStripPanels[0].Rows.Length);
        }

        public StatusStrip GetStatusBar()
        {
            return statusBar;
        }

        public void ShowHideStatusBar(bool show)
        {
            statusBar.Visible = show;
        }

        /// <summary>
        /// Shows the tool-strip panels, where the view tools sit, while the button is checked.
        /// </summary>
        public void ShowViewingPanels(ToolStripButtonEx button)
        {
            toolStripPanels[0].Visible = button.Checked;
            toolStripPanels[1].Visible = button.Checked;
        }

        /// <summary>
        /// A module window by its key, its class name ("FormDisplay") or its class name without
        /// "Form" ("Display"); null when there is none.
        /// </summary>
        public Form GetChildForm(string name)
        {
            Form form;
            if (modules.TryGetValue(name, out form))
                return form;
            return modules.Values.FirstOrDefault(f => string.Equals(f.GetType().Name, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(f.GetType().Name, "Form" + name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
