using System.Drawing.Printing;
using System.Windows.Forms;
using ArtDisplay;
using ArtLabelPrinter;
using CaldaRen;
using Qios.DevSuite.Components.Ribbon;
using SettingsData;

namespace ToolShop
{
    /// <summary>
    /// What the label printer (013) looks up on the main window by name: the display it opens its
    /// documents on, a place for its ribbon and tool strips, its active mark, and the nest-label
    /// printing it leaves to the main window (looked up as non-public).
    /// </summary>
    public partial class FormMain
    {
        private FormArtLabelPrinter labelPrinter;
        private CheckBox activeModuleCheck;

        public FormDisplay OpenDocument(string name)
        {
            return display;
        }

        public void InitializeRibbon(QRibbon moduleRibbon)
        {
            EnableMenus(moduleRibbon);
        }

        public void InitializeToolbar(ToolStrip toolStrip)
        {
            EnableToolbar(toolStrip);
        }

        public void UpdateToolbar(ToolStrip toolStrip)
        {
            EnableToolbar(toolStrip);
        }

        /// <summary>A module checks its box when it becomes the active one: the one before is unchecked.</summary>
        public void CheckButton(CheckBox moduleCheck)
        {
            if (activeModuleCheck != null && activeModuleCheck != moduleCheck)
                activeModuleCheck.Checked = false;
            activeModuleCheck = moduleCheck;
        }

        /// <summary>Nest labels: a label for each sheet of the range, previewed with the nest-label settings.</summary>
        private void PrintPreviewNestLabels(PrintingSettings settings, PrintRange range, PrintMode mode)
        {
            labelPrinter.PrintPreviewSheetLabels(settings, Globals.GetMaterialIDs(range), "Print Preview Nest Label", mode);
        }

        /// <summary>Nest labels: a label for each sheet of the range, printed with the nest-label settings.</summary>
        private void PrintNestLabels(PrintingSettings settings, PrintRange range, string title, PrintMode mode)
        {
            labelPrinter.PrintSheetLabels(settings, Globals.GetMaterialIDs(range), title, mode);
        }
    }
}
