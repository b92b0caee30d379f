namespace ArtDataSet
{
	/// <summary>
	/// Ordinary is 0, so a default SegmentType is Ordinary.
	/// </summary>
	public enum SegmentType
	{
		Ordinary,
		Leadin,
		Leadout,
		Overburn,
		Bridge
	}
}
