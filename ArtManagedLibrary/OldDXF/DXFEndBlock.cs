/*
 * Entity with no data of its own; its Bounds is always an all-zero box.
 */
using System;
using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant(false)]
	public class DXFEndBlock: DXFEntity
	{
		public static string HEADERCODE = "P$I4";
		public override Bounds Bounds
		{
			get { return new Bounds (0, 0, 0, 0, 0, 0); }
		}
	}
}
