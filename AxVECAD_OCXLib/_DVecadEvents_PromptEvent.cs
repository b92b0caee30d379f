/*
 * Holds one prompt string, set by the constructor and publicly writable.
 */
using System.Windows.Forms;

namespace AxVECAD_OCXLib
{ 
    public class _DVecadEvents_PromptEvent
    {
		public string text;

        public _DVecadEvents_PromptEvent(string text)
        {
			this.text = text;
        }
    }   
}
