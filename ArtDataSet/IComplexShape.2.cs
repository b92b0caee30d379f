using System.Collections.Generic;

namespace ArtDataSet
{
	/// <summary>
	/// Dictates the general properties and methods for an <see cref="Entity"/> subclass that is a complex shape, meaning it may have other shapes associated with it.
	/// </summary>
	public interface IComplexShape
	{
		/// <summary>
		/// A list of Entities that represent component shapes.
		/// </summary>
		IList<Entity> ComponentShapes
		{ get; }

		/// <summary>
		/// This method returns a list of additional toolpaths, this list does not affect the bounds of the Entity.
		/// </summary>
		IList<ToolPath> AdditionalToolpaths
		{ get; }

		/// <summary>
		/// Additional toolpaths without any processing applied, in contrast to AdditionalToolpaths.
		/// </summary>
		IList<ToolPath> RawAdditionalToolpaths
		{ get; }
	}
}
