namespace ArtLabelPrinter
{
    /// <summary>
    /// The words the label printer puts before its titles and messages. ShopLabelText is joined
    /// into constant titles, so it is a constant.
    /// </summary>
    internal static class LabelGlobals
    {
        internal const string ShopLabelText = "Shop";
        internal const string ShopLayoutOfPartLabelText = "Part label";
        internal const string ShopLayoutOfSheetLabelText = "Sheet label";
    }
}
