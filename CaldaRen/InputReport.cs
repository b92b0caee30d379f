using System;

namespace CaldaRen
{
	/// <summary>
	/// Derived from Report, this is an InputReport, and because of that we have to add
	/// ProcessData() and SetData(byte[] arrData).
	/// This is an abstract because we don't know where the data will come from yet.
	/// </summary>
	[CLSCompliant(false)]
	public abstract class InputReport : Report
	{
		public abstract void ProcessData();
		
		public void SetData(byte[] arrData)
		{
			// The buffer is set first so ProcessData sees the new data.
			base.SetBuffer(arrData);
			ProcessData();
		}
    }
}
