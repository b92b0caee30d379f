namespace ArtDataSet
{
	/// <summary>
	/// Specifies the types of segments encountered during geometry processing.
	/// </summary>
	public enum SegmentType
	{
		/// <summary>
		/// The segment is what the shape is.
		/// </summary>
		Ordinary,

		/// <summary>
		/// A segment in a toolpath which instructs the laser to lead into a cutting area.
		/// </summary>
		Leadin,

		/// <summary>
		/// A segment in a toolpath which instructs the laser to lead out of a cutting area.
		/// </summary>
		Leadout,

		/// <summary>
		/// A segment in a toolpath which instructs the laser to overburn or lead a second time slightly over the cutting area.
		/// </summary>
		Overburn,

		/// <summary>
		/// A segment in a toolpath which instructs the laser to cut a bridge into a shape in order to hold it in place.
		/// </summary>
		Bridge
	}
}
