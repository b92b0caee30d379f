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
		Bridge,
		/// <summary>A segment of an engraving that has no segment types, or of a thread mill pass's lead-in or main path.</summary>
		RETRACT,
		// The names 008's toolpath output uses for the same kinds.
		Normal = Ordinary,
		LeadIn = Leadin,
		LeadOut = Leadout,
		LEADOUT = Leadout
	}
}
