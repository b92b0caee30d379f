namespace ArtNesting
{
    public partial class PolygonIntersectionNode
    {
        /// <summary>
        /// A node with no location and no links yet; the caller fills the fields in.
        /// </summary>
        public PolygonIntersectionNode()
        {
        }
    }
}
