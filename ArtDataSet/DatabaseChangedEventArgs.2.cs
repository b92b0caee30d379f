using System;

namespace ArtDataSet
{
	/// <summary>
	/// Information about what part of a database changed.
	/// </summary>
	public class DatabaseChangedEventArgs : EventArgs
	{
		#region Private Fields

		private ChangeRecord _changeRecord;
		private bool _isUndo;

		#endregion Private Fields

		#region Public Properties

		/// <summary>
		/// Get the <see cref="ArtDataSet.Database">Database</see> changes.
		/// </summary>
		public ChangeRecord ChangeRecord
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _changeRecord; }
		}

		/// <summary>
		/// Only this assembly sets the record, so handlers see it read-only.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		internal void SetChangeRecord(ChangeRecord value)
		{
			_changeRecord = value;
		}

		/// <summary>
		/// Gets whether or not this change is about to be undone.
		/// </summary>
		public bool IsUndo
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _isUndo; }
		}

		/// <summary>
		/// Only this assembly sets the flag; it stays false unless set, so a change counts as
		/// applied by default.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		internal void SetIsUndo(bool value)
		{
			_isUndo = value;
		}

		#endregion Public Properties

		#region Public Overrides

		/// <summary>
		/// Returns a string describing the changes.
		/// </summary>
		/// <returns>a string describing the changes</returns>
		public override string ToString()
		{
			// With no change record there is nothing to describe, so the base type name is
			// returned.
			if (_changeRecord != null)
			{
				if (_isUndo)
				{
					// An undone change gets a fixed prefix ahead of the record's own text;
					// otherwise the text is identical.
					return m.bl(853808409) + _changeRecord.ToString();
				}

				return _changeRecord.ToString();
			}

			return base.ToString();
		}

		#endregion
	}
}
