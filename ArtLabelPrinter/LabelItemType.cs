namespace ArtLabelPrinter
{
    /// <summary>
    /// An enumerator for the label item type.
    /// </summary>
    internal enum LabelItemType
    {
        /// <summary>
        /// Item kinds; DrawLabel here compares layout type strings, not this enum.
        /// </summary>
        Image,
        Field,
        Text,
        Barcode,
        Compass,
        SheetShape,
        Nest,
        PartShape
    }
}
