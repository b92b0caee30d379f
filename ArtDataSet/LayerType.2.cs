using System;

namespace ArtDataSet
{
	/// <summary>
	/// Specifies the way an <see cref="Entity"/> would be cut.
	/// </summary>
	[Serializable]
	public enum LayerType
	{
		/// <summary>
		/// The geometry processor will just ignore the Entity.
		/// </summary>
		None,

		/// <summary>
		/// The laser will cut along the Entity.
		/// </summary>
		Cutting,

		/// <summary>
		/// The laser will skirt along the line with a very low laser strength, to make a percieved inside score.
		/// </summary>
		Marking,

		/// <summary>
		/// The laser will engrave a raster or vector image into the material (using the <see cref="IEngraving"/> interface)
		/// </summary>
		Engraving,

		/// <summary>
		/// The Entity will show as a blue shape in the workspace, and is ignored when cutting.
		/// </summary>
		Other
	}

}
