/*
 * Names two bias sides, Left and Right, valued 0 and 1.
 */
namespace CydeDor.PathIntersection
{
	public enum BiasType
	{
		Left,
		Right
	}
}
