// Stand-in for External, the host application's command interpreter that 011's DynFileDialog
// sends commands to ("!HideTouchKeyboard()" when it closes, "" when it loads). It is not in the
// tree: here "!HideTouchKeyboard()" closes any on-screen keyboard still open; other text does
// nothing.
using System.Linq;
using System.Windows.Forms;

namespace ArtTouch
{
    public static class External
    {
        public static void Parse(string command)
        {
            if (command == null || command.Trim() != "!HideTouchKeyboard()")
                return;
            foreach (DynKeyboard keyboard in Application.OpenForms.OfType<DynKeyboard>().ToArray())
                keyboard.Close();
        }
    }
}
