using System.Collections.Generic;
using System.Windows.Forms;

namespace SettingsData
{
    /// <summary>
    /// The settings window the main window holds as module "SetupForm" (it is not in the tree): only what
    /// Globals_ATP reads of it, the names of the saved nesting templates the batch can nest with.
    /// </summary>
    public class SetupForm : Form
    {
        /// <summary>The saved nesting templates' names; none while no template file has been saved.</summary>
        public List<string> NestingTemplateNames()
        {
            return new List<string>(AllTemplates.LoadNestingTemplates().Strategies.Keys);
        }
    }
}
