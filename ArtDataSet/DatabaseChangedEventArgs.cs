/*
 * Event data carrying a change record and an undo flag, both filled through internal setters
 * rather than a constructor, with ToString describing the change.
 */
using System;

using CaldaRen;
using ArtCollections;
using CydeDor;

using SettingsData.Constraints;
using SettingsData;
using SettingsData.ActionFilters;
using ProtoBuf;
using System.Diagnostics;

namespace ArtDataSet
{
	#region DatabaseChangedEventArgs

	public class DatabaseChangedEventArgs : EventArgs
	{
		public ChangeRecord ChangeRecord { [DebuggerStepThrough] get { return _changeRecord; } }
		[DebuggerStepThrough] internal void SetChangeRecord(ChangeRecord record) { _changeRecord = record; }
		public bool IsUndo { [DebuggerStepThrough] get { return _isUndo; } }
		[DebuggerStepThrough]internal void SetIsUndo(bool isUndo) { _isUndo = isUndo; }


		/// <summary>
		/// Overrided ToString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// With no record set, this falls back to the default type name; otherwise an undo gets
			// "UNDO: " before the record's own text.
			if (_changeRecord != null)
			{
				if (_isUndo)
					return "UNDO: " + _changeRecord.ToString();
				else
					return _changeRecord.ToString();
			}
			else return base.ToString();
		}

		private ChangeRecord _changeRecord;
		private bool _isUndo;
	}
	#endregion




}
