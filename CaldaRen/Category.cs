namespace CaldaRen
{
    /// <summary>
    /// The kinds of DXF group codes ArtContext.CategoryFromCode sorts a code into.
    /// </summary>
    internal enum Category
    {
        None,
        Category01,
        Category02,
        Category03,
        Category04,
        Category05,
        Category06,
        Category07,
        Category08,
        Category09,
        Category10,
        Category11,
        Category12
    }
}
