namespace ArtManagedLibrary
{
    /// <summary>
    /// The property keys of a parts list entry that carry its quantity, material and thickness (014's
    /// DynQuantityForm reads them from list columns of these names; the entry holds "OCCURS" and "MATERIAL"
    /// from the start).
    /// </summary>
    public partial class ListFileDXF
    {
        public const string QUANTITY = "OCCURS";
        public const string MATERIAL = "MATERIAL";
        public const string THICKNESS = "THICKNESS";
    }
}
