/*
 * Names three offset positions, Left, Centre and Right, valued 0 to 2.
 */
namespace ArtToolPath
{
	public enum PathOffset
	{
		Left,
		Centre,
		Right
	}
}
