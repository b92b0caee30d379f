using System.Windows.Forms;
using ArtTouch;

namespace CylaRen
{
    /// <summary>
    /// Provides the UI for changing all the saved values in the <Tool_ToolChanger_Positions> tag of the MachineConfig.xml
    /// file. Marked public because it is container in an external class that must access it
    /// </summary>
    public partial class DynToolChangerManager : Form
    {
        /// <summary>
        /// Tool positions are bound on Load, so the list is empty until then.
        /// </summary>
        public DynToolChangerManager()
        {
            InitializeComponent();
        }
    }
}
