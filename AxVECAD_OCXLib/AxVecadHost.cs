using System.ComponentModel;
using System.Windows.Forms;

namespace AxVECAD_OCXLib
{
	/// <summary>
	/// The host side of the wrapper: where the control instance is attached. There is no COM under
	/// Mono, so the VeCAD stand-in (stubs/VeCAD) is attached in place of the ActiveX instance, when the
	/// designer's initialisation ends, as the control comes up on Windows, and the control gets no
	/// window of its own.
	/// </summary>
	public partial class AxVecad : ISupportInitialize
	{
		void ISupportInitialize.EndInit()
		{
			base.EndInit();
			AttachInterfaces();
		}

		protected override void AttachInterfaces()
		{
			if (ocx == null)
			{
				ocx = new VECAD_OCXLib.VecadClass();
			}
		}

		protected override void CreateHandle()
		{
			AttachInterfaces();
		}
	}
}
