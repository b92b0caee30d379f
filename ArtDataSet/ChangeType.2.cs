namespace ArtDataSet
{
	/// <summary>
	/// Specifies the types of geometry changes that can occur in editing.
	/// </summary>
	public enum ChangeType
	{
		/// <summary>
		/// No change.
		/// </summary>
		None,

		/// <summary>
		/// Segments or entities have been added.
		/// </summary>
		Add,

		/// <summary>
		/// Segments or entities have been deleted.
		/// </summary>
		Delete,

		/// <summary>
		/// Segments or entities have been joined.
		/// </summary>
		Join,

		/// <summary>
		/// Segments or entities have been reversed.
		/// </summary>
		Reverse,

		/// <summary>
		/// A ToolPath has been added.
		/// </summary>
		AddToolPath,

		/// <summary>
		/// ToolPaths have been removed.
		/// </summary>
		RemoveToolPaths,

		/// <summary>
		/// A single ToolPath has been removed.
		/// </summary>
		RemoveToolPath,

		/// <summary>
		/// A cut order change.
		/// </summary>
		ChangeCutOrder,

		/// <summary>
		/// A cut order append change.
		/// </summary>
		AppendToCutOrder,

		/// <summary>
		/// A leadin has been replaced.
		/// </summary>
		ReplaceLeadin,

		/// <summary>
		/// Entities have been moved.
		/// </summary>
		Move,

		/// <summary>
		/// Entities have been rotated.
		/// </summary>
		Rotate,

		/// <summary>
		/// The current selection has changed.
		/// </summary>
		SelectionChanged,

		/// <summary>
		/// A group of entities that were in a parent - child relationship have been ungrouped.
		/// </summary>
		RemoveHierarchy,

		/// <summary>
		/// An Entity was added as a child to another Entity
		/// </summary>
		AddChildElement,

		/// <summary>
		/// Bridges have been added. For undo purposes.
		/// </summary>
		AddBridge,

		/// <summary>
		/// A link for some bridges have been added. For undo purposes.
		/// </summary>
		AddBridgeLink,

		/// <summary>
		/// Bridges have been removed. For undo purposes.
		/// </summary>
		RemoveBridge,

		/// <summary>
		/// A link for some bridges have been removed. For undo purposes.
		/// </summary>
		RemoveBridgeLink,

		/// <summary>
		/// Everything has been deleted/cleared.
		/// </summary>
		Clear,

		/// <summary>
		/// A linkcutting group has been formed.
		/// </summary>
		Group,

		/// <summary>
		/// A linkcutting group has been broken apart.
		/// </summary>
		Ungroup,

		/// <summary>
		/// The sheet number has been changed.
		/// </summary>
		ChangeSheetNumber,

		/// <summary>
		/// The file layer has been changed.
		/// </summary>
		LayerChange,

		/// <summary>
		/// The selected entities has been negated (or not).
		/// </summary>
		Negate,

		/// <summary>
		/// A link cutting group has been added.
		/// </summary>
		Link,

		/// <summary>
		/// A link cutting group has been removed.
		/// </summary>
		DeLink,

		/// <summary>
		/// An engraving area has been added.
		/// </summary>
		AddEngraving,

		/// <summary>
		/// An engraving area has been removed.
		/// </summary>
		RemoveEngraving,

		/// <summary>
		/// A shape has been modified.
		/// </summary>
		ModifyShape,

		/// <summary>
		/// Cleanup toolpath has been added.
		/// </summary>
		AddCleanupToolpath,

		/// <summary>
		/// This occurs when a cleanup toolpath is deleted from a segment, meaning that any bridges linked to a following
		/// cleanup must be shifted back one index.
		/// </summary>
		DecrementCleanupBridgeIndex,

		/// <summary>
		/// All cleanup links in the system are removed.
		/// </summary>
		RemoveCleanupLinks,

		/// <summary>
		/// Entities have been deleted from elements with hierarchy
		/// </summary>
		DeleteChildElement
	}
}
