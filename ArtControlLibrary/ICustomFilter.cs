namespace ArtControlLibrary
{
    /// <summary>
    /// Marks a list entry type that brings its own display filter (a static GetCustomFilter, as in
    /// TemplateMapItemWithStyle).
    /// </summary>
    public interface ICustomFilter
    {
    }
}
