using System;
using System.Runtime.InteropServices;

namespace CaldaRen
{
	/// <summary>
	/// Handles any HIDDevice specific errors, as well as transferring the WinAPI error
	/// over to C# land
	/// </summary>
	public partial class HIDDeviceException : System.ApplicationException
	{
		public static HIDDeviceException GenerateWithWinError(String strMessage)
		{
			String strWinMsg = ResourceStringDecoder.DecodeString(-17848995);
			// GetLastWin32Error must be read before any other P/Invoke runs, or the failing call's
			// code is replaced. Message and code are format arguments 0 and 1.
			return new HIDDeviceException(String.Format(strWinMsg, strMessage, Marshal.GetLastWin32Error()));
		}
	}
}
