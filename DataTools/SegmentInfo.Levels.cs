namespace DataTools
{
	/// <summary>
	/// The members Methods uses to build the cutting levels of a toolpath: an empty entry filled
	/// in field by field, the segment index and start position under the names Methods reads, and
	/// the vertical lift and travel-over-a-bridge marks.
	/// </summary>
	public partial class SegmentInfo
	{
		private bool m_IsLift;

		private bool m_IsTravel;

		public SegmentInfo()
		{
		}

		/// <summary>
		/// The distance along the toolpath segment at which this piece starts (Position).
		/// </summary>
		public double StartPoint
		{
			get
			{
				return this.m_position;
			}
			set
			{
				this.m_position = value;
			}
		}

		/// <summary>
		/// The index of the toolpath segment this piece comes from (SegmentNumber).
		/// </summary>
		public int SegmentIndex
		{
			get
			{
				return this.m_SegNum;
			}
			set
			{
				this.m_SegNum = value;
			}
		}

		/// <summary>
		/// A vertical move up at the end of the piece before it.
		/// </summary>
		public bool IsLift
		{
			get
			{
				return this.m_IsLift;
			}
			set
			{
				this.m_IsLift = value;
			}
		}

		/// <summary>
		/// A piece the tool travels over, raised above the material (a bridge).
		/// </summary>
		public bool IsTravel
		{
			get
			{
				return this.m_IsTravel;
			}
			set
			{
				this.m_IsTravel = value;
			}
		}
	}
}
