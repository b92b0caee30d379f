/*
 * Describes a shape made of component entities that also carries its own extra toolpaths.
 */
using System.Collections.Generic;

namespace ArtDataSet
{
	public interface IComplexShape
	{
		IList<Entity> ComponentShapes { get; }
		IList<ToolPath> AdditionalToolpaths { get; }
		IList<ToolPath> RawAdditionalToolpaths { get; } 
	}
}
