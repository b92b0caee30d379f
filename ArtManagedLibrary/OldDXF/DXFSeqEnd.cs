/*
 * Entity written after the vertices in polyline output; it adds no fields of its own and reports
 * zero bounds.
 */
namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant( false )]
	public class DXFSeqEnd : DXFEntity
	{
		public static string HEADERCODE = "SEQEND";

		public override CydeDor.Bounds Bounds {
			get {
				return new CydeDor.Bounds( 0, 0, 0, 0, 0, 0 );
			}
		}

		protected override string getExtendedDXF()
		{
			return string.Empty;
		}
	}
}
