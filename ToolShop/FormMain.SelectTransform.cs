using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtSelect;
using ArtTransform;
using SettingsData;

namespace ToolShop
{
    /// <summary>
    /// The select (009) and transform (022) modules in the main window: what they look up on it
    /// by name, one method each.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>The module button that shows which tool has the mouse (select, transform...).</summary>
        private ToolStripButton activeToolButton;

        /// <summary>The progress of a long transform, on the status bar.</summary>
        private readonly ToolStripProgressBar progressBar = new ToolStripProgressBar { Visible = false };

        /// <summary>
        /// The texts FormSelect hands on when a drag ends, and the transform commands that do
        /// the work: a move or copy by an offset, a rotation about a centre in degrees.
        /// </summary>
        private static readonly KeyValuePair<string, string>[] dragCommands =
        {
            new KeyValuePair<string, string>(Constants.EXMOVE + " DIST ", "TRANSFORM:moveselected "),
            new KeyValuePair<string, string>(Constants.COPYMOVE + " ", "TRANSFORM:selectedcopy "),
            new KeyValuePair<string, string>(Constants.ENDROTATION + " ", "TRANSFORM:selectedrotate "),
        };

        /// <summary>
        /// Creates the select module and then the transform module, which asks for it; both get
        /// the job's database. Runs right after the display is opened.
        /// </summary>
        private void OpenSelectAndTransform()
        {
            statusBar.Items.Add(progressBar);
            Form select = OpenModule(new FormSelect(), "SELECT");
            Form transform = OpenModule(new FormTransform(), "TRANSFORM");
            // Both are windows without a face of their own (their strips and ribbon pages are in
            // the main window); shown once to load, they step back behind the display.
            select.Hide();
            transform.Hide();
            display.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Commands FormSelect sends for the main window: a drag's move, copy or rotation goes to
        /// the transform module, "MODULE:command" to that module; "Layer" and "Material" (the
        /// sheet's layers or material changed) need nothing here.
        /// </summary>
        public void ProcessStringMessage(string message)
        {
            string text = message.Trim();
            foreach (KeyValuePair<string, string> command in dragCommands)
            {
                if (text.StartsWith(command.Key, StringComparison.OrdinalIgnoreCase))
                {
                    Execute(command.Value + text.Substring(command.Key.Length));
                    return;
                }
            }
            Execute(text);
        }

        /// <summary>
        /// The select module's display macros: REDRAW redraws the display; the pick coordinates
        /// it reports (CLONESCREENSTARTCOORDINATES, RSELECTION x,y ...) are not recorded here.
        /// </summary>
        public void NewDisplayFromMacro(string macro)
        {
            if (string.Compare(macro.Trim(), "REDRAW", true) == 0)
                RedrawDisplay();
        }

        /// <summary>Commands of the transform module for the main window.</summary>
        public object ExecuteOther(string command)
        {
            string text = command.Trim().ToLowerInvariant();
            if (text == "clearselection")
                return Execute("SELECT:" + Constants.CLEAR_SELECTIONS);
            if (text == "updateselection")
                return Execute("SELECT:REFRESH");
            // "rotateselection angle = a" and "checkposition x = a y = b" ask leave for a
            // rotation or a duplicate; nothing here stands against either.
            if (text.StartsWith("rotateselection") || text.StartsWith("checkposition"))
                return true;
            return null;
        }

        /// <summary>The select module's tool strips.</summary>
        public void EnableMultipleUndo(ToolStrip toolStrip)
        {
            EnableToolbar(toolStrip);
        }

        /// <summary>The select module's strip with its Select button.</summary>
        public void DisableMultipleUndo(ToolStrip toolStrip)
        {
            EnableToolbar(toolStrip);
        }

        /// <summary>The transform module's tool strip.</summary>
        public void EnableMenuStrip(ToolStrip toolStrip)
        {
            EnableToolbar(toolStrip);
        }

        /// <summary>The select module's ribbon.</summary>
        public void UpdateDisplayLayerList(Qios.DevSuite.Components.Ribbon.QRibbon ribbon)
        {
            EnableMenus(ribbon);
        }

        /// <summary>The transform module's ribbon.</summary>
        public void ActivateDisplayWindow(Qios.DevSuite.Components.Ribbon.QRibbon ribbon)
        {
            EnableMenus(ribbon);
        }

        /// <summary>The select module's Select button was checked: it becomes the active tool.</summary>
        public void SetReadMode(ToolStripButton button)
        {
            SetActiveTool(button);
        }

        /// <summary>The transform module's sort button was checked: it becomes the active tool.</summary>
        public void CheckButtonIsChecked(ToolStripButton button)
        {
            SetActiveTool(button);
        }

        /// <summary>
        /// The select module's Add Sheet button sends true: a sheet of the current sheet's
        /// material is added and made current. Its multiple-sheets button sends false, which
        /// changes nothing here.
        /// </summary>
        public void SetPathEditMode(bool addSheet)
        {
            if (addSheet)
                Globals.AddWorkSheet();
        }

        /// <summary>Status text, on the command line.</summary>
        public void ShowStatus(string text)
        {
            Send_Text(text);
        }

        public void ShowProgress(bool show)
        {
            progressBar.Value = 0;
            progressBar.Visible = show;
        }

        /// <summary>Progress in percent, 0 to 100.</summary>
        public void UpdateProgress(int percent)
        {
            progressBar.Value = Math.Max(0, Math.Min(100, percent));
        }

        /// <summary>Has the display draw again.</summary>
        private void RedrawDisplay()
        {
            if (display != null)
                display.Art3D.UpdateDisplay = true;
        }

        private void SetActiveTool(ToolStripButton button)
        {
            if (activeToolButton != null && activeToolButton != button)
                activeToolButton.Checked = false;
            activeToolButton = button;
        }
    }
}
