/*
 * Event data holding how many times an auto-repeating action has fired.
 */
using System;

namespace ArtControlLibrary
{
	public class AutoRepeatArgs : EventArgs
	{
		public AutoRepeatArgs(int timesFired)
		{
			_timesFired = timesFired;
		}

		int _timesFired;

		public int TimesFired()
		{
			return _timesFired;
		}
	}
}
