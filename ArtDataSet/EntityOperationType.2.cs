namespace ArtDataSet
{
	/// <summary>
	/// Specifies the operations that can be performed on <see cref="Entity"/> objects.
	/// </summary>
	public enum EntityOperationType
	{
		/// <summary>
		/// The Entity has been selected from a point.
		/// </summary>
		SelectFromPoint,

		/// <summary>
		/// The Entities inside a selection window have been selected.
		/// </summary>
		SelectWindow,

		/// <summary>
		/// The Entity has been moved.
		/// </summary>
		Move,

		/// <summary>
		/// The Entity has been rotated.
		/// </summary>
		Rotate,

		/// <summary>
		/// The Entity has been copied.
		/// </summary>
		Copy,

		/// <summary>
		/// The Entity has been copied in an array.
		/// </summary>
		CopyArray,

		/// <summary>
		/// The Entity has been negated (turned into a hole) or revived from its HoleStatus.
		/// </summary>
		Negate,

		/// <summary>
		/// The opened contour Entities has been reversed.
		/// </summary>
		ReverseOpenContours,

		/// <summary>
		/// The Entities has been grouped.
		/// </summary>
		Group,

		/// <summary>
		/// The Entities has been ungrouped.
		/// </summary>
		Ungroup,

		/// <summary>
		/// The Entities has been deleted.
		/// </summary>
		Delete,

		/// <summary>
		/// The Entities has had toolpaths added.
		/// </summary>
		AddToolpath,

		/// <summary>
		/// The Entities has had printhead toolpaths added.
		/// </summary>
		AddPrintHeadToolpath,

		/// <summary>
		/// The Entities has had toolpaths removed.
		/// </summary>
		DeleteToolpath,

		/// <summary>
		/// The Entities has had toolpaths edited.
		/// </summary>
		EditToolpath,

		/// <summary>
		/// The Entities has had their fill data changed.
		/// </summary>
		Fills,

		/// <summary>
		/// The Entities moved start points or leadins.
		/// </summary>
		MoveStartPointsAndLeadins,

		/// <summary>
		/// The Entities has had their cut order changed.
		/// </summary>
		CutOrder,

		/// <summary>
		/// The Entities has had their link cutting groups changed.
		/// </summary>
		LinkCutting,

		/// <summary>
		/// The Entities has had their bridge information changed.
		/// </summary>
		Bridges,

		/// <summary>
		/// The Entity has been moved to a new sheet.
		/// </summary>
		MoveToSheet,

		/// <summary>
		/// The pieces has been nested on the sheet manually.
		/// </summary>
		ManualNest,

		/// <summary>
		/// The Entities have had cleanup passes added.
		/// </summary>
		CleanUp,

		/// <summary>
		/// The Entity has had a parent-child hierarchy applied to it.
		/// </summary>
		Hierarchy,

		/// <summary>
		/// The Entities with hierarchy has had their hierarchy removed.
		/// </summary>
		RemoveHierarchy,

		/// <summary>
		/// The Entities has been automatically cut ordered in a row-major fashion.
		/// </summary>
		AutomaticCutOrderRows,

		/// <summary>
		/// The Entities has been automatically cut ordered in a column-major fashion.
		/// </summary>
		AutomaticCutOrderColumns,

		/// <summary>
		/// Modifying the shapes in a nested and cut ordered Entity hierarchy.
		/// </summary>
		ModifyShapesWithHierarchy,

		/// <summary>
		/// Entities have been moved to a different layer.
		/// </summary>
		MoveToLayer,

		/// <summary>
		/// The Entities have had cleanup toolpaths added.
		/// </summary>
		AddCleanupToolpath
	}
}
