using System;


namespace ArtDataSet

{
	/// <summary>
	/// The type of machining done in this layer.
	/// </summary>
	[Serializable]
	public enum LayerType
	{
		/// <summary>
		/// Unspecified type. Only use is in layer used in save data for prepolished parts.
		/// </summary>
		None,

		/// <summary>
		/// The layer is used for cutting.
		/// </summary>
		Cutting,

		/// <summary>
		/// The layer is used for light marking on the part.
		/// </summary>
		Marking,

		/// <summary>
		/// The layer is used for engraving on the part.
		/// </summary>
		Engraving,

		/// <summary>
		/// For cutting jobs: An Other layer is used for pen drawing line segments in toolpaths. For now, this will also hold line segments generated to separate parts of a cut pattern
		/// (though these will be deleted from the actual graphical data before a cut).
		/// 
		/// For printing jobs: A fluids layer is used for depositing fluids in toolpaths. These job files can contain many different fluids layers.
		/// </summary>
		Other
	}
}
