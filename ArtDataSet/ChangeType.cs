/*
 * Enumerates the kinds of edit a recorded change can describe: geometry edits, toolpath and
 * cut-order changes, bridges, hierarchy, grouping, layers, sheets, fills, thread mills and cleanup
 * passes.
 */
namespace ArtDataSet

{
	/// <summary>
	/// Used by the undo/redo system.
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// None is the first member, so it is the zero default of any ChangeType that has not been
		/// assigned.
		/// </summary>
		None,
		Add,
		Delete,
		Join,
		Reverse,
		AddToolPath,
		RemoveToolPaths,
		RemoveToolPath,
		ChangeCutOrder,
		AppendToCutOrder,
		ReplaceLeadin,
		Move,
		Rotate,
		SelectionChanged,
		RemoveHierarchy,
		AddChildElement,
		AddBridge,
		AddBridgeLink,
		RemoveBridge,
		RemoveBridgeLink,
		Clear,
		Group,
		Ungroup,
		ChangeSheetNumber,
		LayerChange,
		Negate,
		Link,
		DeLink,
		AddFill,
		RemoveFill,
		AddThreadMill,
		RemoveThreadMill,
		ModifyShape,
		AddCleanupToolpath,
		DecrementCleanupBridgeIndex,
		RemoveCleanupLinks,
		DeleteChildElement,
		UpdateThreadMillPrefillIndicies,
		ChangeSheetColour
	}
}
