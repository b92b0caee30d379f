using System;
using System.Collections.Generic;

namespace ArtDataSet
{
	/// <summary>
	/// One shape of a text outline and the shapes it encloses, used by SimpleText to build the
	/// letters' hole hierarchy.
	/// </summary>
	internal class LetterBlock
	{
		public Entity Shape;
		public List<LetterBlock> InnerBlocks = new List<LetterBlock>();
	}
}
