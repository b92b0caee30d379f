using System.Collections.Generic;
using System.Diagnostics;
using CaldaRen;
using CydeDor;
using SettingsData;
using SettingsData.Toolpathing;

namespace ArtDataSet
{
	/// <summary>
	/// A message used to tell the core to do something. These messages are
	/// used between threads. The UI thread tells the toolpathing thread to
	/// recalculate a part and the toolpathing thread sends the final toolpath
	/// back to the UI thread as one of these change requests.
	/// </summary>
	public class ChangeRequest
	{
		/// <summary>
		/// The type of this change request.
		/// </summary>
		public ChangeType Type { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The object the change is occurring on.
		/// </summary>
		public Entity Entity { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The new destination when an object is moved.
		/// </summary>
		public Entity Destination { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The delta when something performing a sequence of modifications
		/// is performed. The delta is the same for each affected item.
		/// </summary>
		public double DX { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
		
		/// <summary>
		/// The delta when something performing a sequence of modifications
		/// is performed. The delta is the same for each affected item.
		/// </summary>
		public double DY { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
		
		/// <summary>
		/// The delta when something performing a sequence of modifications
		/// is performed. The delta is the same for each affected item.
		/// </summary>
		public double DZ { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The cut order to use during a recalculation.
		/// </summary>
		public IEnumerable<KeyValuePair<Entity, int>> CutOrder { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The current toolpath to use during a recalculation.
		/// </summary>
		public ToolPath ToolPath { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The entities being copied or moved.
		/// </summary>
		public Entity[] Entities { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The entity to move into. If this is null then move to the top level.
		/// </summary>
		public Entity ChildEntity { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The oriented data to store.
		/// </summary>
		public SimpleObjectData Values { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// When replying with success to a stock placement, this is where
		/// the sheet goes. When notifying the UI of a sheet to write a
		/// report for, this indicates the sheet whose report to write. If
		/// successfully rearranging - this is the sheet to rearrange to.
		/// </summary>
		public int SheetNumber { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The bridge to reorient.
		/// </summary>
		public Bridge Bridge { [DebuggerStepThrough] get; private set; }
		/// <summary>
		/// Bridge has a private setter, so this internal method is the only way to assign it from
		/// outside the class. Other assemblies can read Bridge but never set it, and only code in
		/// this assembly can call this method. Because of that, an object initializer cannot set
		/// Bridge, so a request that needs a bridge must be created first and then given one here.
		/// Like the property accessors, this method is marked so the debugger steps over it.
		/// </summary>
		[DebuggerStepThrough]
		internal void SetBridge(Bridge b)
		{
			// The argument is not checked. Passing null clears the bridge, and each call replaces
			// whatever bridge was set before.
			Bridge = b;
		}

		/// <summary>
		/// The group to reorient, There may be multiple groups to autofit -
		/// that's why this is singular.
		/// </summary>
		public Group Group { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// An array of groups to autofit.
		/// </summary>
		public Group[] Groups { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The position for a bridge to reorient.
		/// </summary>
		public double PositionOnSegment { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The segment for a bridge (or other thing) to reorient.
		/// </summary>
		public int SegmentIndex { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
		
		/// <summary>
		/// The toolpath index for a bridge (or other thing) to reorient.
		/// </summary>
		public int ToolpathIndex { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The destination toolpath index for a bridge (or other thing) to reorient.
		/// </summary>
		public int DestinationToolpathIndex { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The layer to apply to something.
		/// </summary>
		public string Layer { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// A tolerance to apply the change with.
		/// </summary>
		public double Tolerance { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The center spot of this change request.
		/// </summary>
		public double CentreX { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The center spot of this change request.
		/// </summary>
		public double CentreY { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// An angle (in radians) associated with this change request.
		/// </summary>
		public double Radians { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
		
		/// <summary>
		/// A path.
		/// </summary>
		public IList<DSegment2D> Path { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The bridge number to add on to.
		/// </summary>
		public int BridgeIndex { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

		/// <summary>
		/// The leadin parameters to use.
		/// </summary>
		public LeadinParameters LeadinParameters { get; set; }

		/// <summary>
		/// The leadout parameters to use.
		/// </summary>
		public LeadoutParameters LeadoutParameters { get; set; }
	}
}
