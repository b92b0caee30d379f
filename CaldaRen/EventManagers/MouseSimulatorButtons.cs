/*
 * Names three mouse buttons for simulated input, numbered from zero.
 */
using System.Windows.Forms;

namespace CaldaRen.EventManagers
{
	public enum MouseSimulatorButtons
	{
		Left = 0,
		Middle,
		Right
	}
}
