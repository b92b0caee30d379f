using CydeDor;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// Represents a SeqEnd DXF Entity, which closes the vertex
    /// sequence of a polyline and carries no fields of its own.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DXFSeqEnd : DXFEntity
    {
        // Marks that this is the end of a Polyline
        public static string HEADERCODE = "0\nSEQEND\n";

        /// <summary>
        /// A zero box at the origin, since the end marker has no position.
        /// </summary>
        public override Bounds Bounds
        {
            get
            {
                return new Bounds( 0, 0, 0, 0, 0, 0 );
            }
        }

        protected override string getExtendedDXF()
        {
            // Only the inherited header text is written for this entity.
            return string.Empty;
        }
    }
}
