namespace ArtDataSet
{
	#region Enumeration

	/// <summary>
	/// This enumeration defines the various operations that can be performed through the EntityHandler.
	/// It is used in calling RedoEntityOperation and UndoEntityOperation.
	/// </summary>
	public enum EntityOperationType
	{
		/// <summary>
		/// For preview only - changes object selection status of objects in area until previousy selected.
		/// </summary>
		SelectFromPoint,

		/// <summary>
		/// For preview only - changes object selection status of objects in window until previousy selected.
		/// </summary>
		SelectWindow,

		/// <summary>
		/// Moves selected Entities. Moves all toolpaths associated with the Entities.
		/// </summary>
		Move,

		/// <summary>
		/// Rotates selected Entities. Moves the toolpaths associated with the Entites.
		/// </summary>
		Rotate,

		/// <summary>
		/// Copies Entities. Copies the toolpaths associated with those entities.
		/// </summary>
		Copy,

		/// <summary> 
		/// Creates an array (grid) of copies of selected entities.
		/// </summary>
		CopyArray,

		/// <summary>
		/// Negates all selected entities. Reverses the normals of each graphic Element in the given Entity.
		/// </summary>
		Negate,

		/// <summary>
		/// Reverses the direction of all open contours in the given Entity.
		/// </summary>
		ReverseOpenContours,

		/// <summary>
		/// Groups entities. Entities will perform tasks at the same time as much as possible.
		/// </summary>
		Group,

		/// <summary>
		/// Ungroups a group.
		/// </summary>
		Ungroup,

		/// <summary>
		/// Deletes all selected objects.
		/// </summary>
		Delete,
		
		/// <summary>
		/// Adds a ToolPath to entities.
		/// </summary>
		AddToolpath,
		
		/// <summary>
		/// Adds a ToolPath to segments.
		/// </summary>
		AddPrintHeadToolpath,
		
		/// <summary>
		/// Deletes a ToolPath linking to entities.
		/// </summary>
		DeleteToolpath,
		
		/// <summary>
		/// Confirms the edit of a ToolPath linking to entities.
		/// </summary>
		EditToolpath,
		
		/// <summary>
		/// Fills the entity with points.
		/// </summary>
		Fills,
		
		/// <summary>
		/// Changes the start point and maintains leadin values.
		/// </summary>
		MoveStartPointsAndLeadins,
		
		/// <summary>
		/// Change the order of cutting.
		/// </summary>
		CutOrder,
		
		/// <summary>
		/// Toggles if entities will be cut together.
		/// </summary>
		LinkCutting,
		
		/// <summary>
		/// Sets the entities up to have bridges.
		/// </summary>
		Bridges,
		
		/// <summary>
		/// Moves entities to a different sheet.
		/// </summary>
		MoveToSheet,
		
		/// <summary>
		/// Manually nest parts on the sheet.
		/// </summary>
		ManualNest,
		
		/// <summary>
		/// Clean up the cutting of the part.
		/// </summary>
		CleanUp,
		
		/// <summary>
		/// Sets the entity with a parent.
		/// </summary>
		Hierarchy,
		
		/// <summary>
		/// These members have no explicit values, so each one is one more than the member before
		/// it. Putting a member above one of them shifts the number of every member after it.
		/// </summary>
		RemoveHierarchy,

		AutomaticCutOrderRows,
		AutomaticCutOrderColumns,
		ModifyShapesWithHierarchy,
		MoveToLayer,
		/// <summary>
		/// Add new members after this one so that no existing member changes its number.
		/// </summary>
		AddCleanupToolpath
	}

	#endregion
}
