using System;
using System.Windows.Forms;

namespace ToolShop
{
    /// <summary>
    /// The start of ToolShop.exe: runs the main window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }
    }
}
