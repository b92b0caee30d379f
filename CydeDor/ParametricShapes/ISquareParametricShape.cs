namespace CydeDor.ParametricShapes
{
	/// <summary>
	/// Marks a parametric shape whose height always equals its width, so it is drawn square.
	/// </summary>
	public interface ISquareParametricShape
	{
	}
}
