using System.Windows.Forms;
using Qios.DevSuite.Components.Ribbon;

namespace ToolShop
{
    /// <summary>
    /// What the drawing module (FormDraw) looks up on the main window by name.
    /// </summary>
    public partial class FormMain
    {
        private ToolStripButton activeModuleButton;

        /// <summary>
        /// A module's strip of state buttons (FormDraw's, holding its Active button): the main
        /// window keeps it as the module made it, hidden and switched off.
        /// </summary>
        public void AddChildVariables(ToolStrip strip)
        {
            Controls.Add(strip);
        }

        /// <summary>A module's ribbon (FormDraw's): its pages go into the main ribbon.</summary>
        public void AddChildToolbar(QRibbon moduleRibbon)
        {
            EnableMenus(moduleRibbon);
        }

        /// <summary>
        /// The button that marks a module active (FormDraw's, its Tag the module): that module's
        /// tools now take the mouse, and the module active before is switched off.
        /// </summary>
        public void AddChildContextMenu(ToolStripButton activeButton)
        {
            if (activeModuleButton != null && activeModuleButton != activeButton)
                activeModuleButton.Checked = false;
            activeModuleButton = activeButton;
        }
    }
}
