/*
 * Carries the current and requested tab indexes for a tab-change event, plus a Cancel flag that
 * starts false and that a handler may set.
 */
namespace CylaRen.YaTabControl
{
	using System;
	
	/// <summary>
	/// TabChangingEventArgs contains the arguments needed for TabChanging events.
	/// </summary>
	public class TabChangingEventArgs : System.EventArgs
	{
		bool _cancel;
		int _currentIndex;
		int _newIndex;

		public TabChangingEventArgs(int currentIndex, int newIndex)
		{
			_currentIndex = currentIndex;
			_newIndex = newIndex;
		}
		#region TabChangingEventArgs Properties
		public int CurrentIndex
		{
			get { return _currentIndex; }
		}
		public int NewIndex
		{
			get { return _newIndex; }
		}
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
		#endregion
	}
}
