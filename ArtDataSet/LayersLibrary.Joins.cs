namespace ArtDataSet
{
    /// <summary>
    /// The names of the LayerLibrary table's columns, for code that sets a column by name
    /// (SafeLayersLibrary, DataSetSetBooleanColumnValue). They are the names NewRow fills.
    /// </summary>
    public partial class LayersLibrary
    {
        public static readonly string layerLibraryRowTypeColumnName = "LAYER_TYPE";
        public static readonly string layerLibraryRowLockedColumnName = "LOCKED";
        public static readonly string layerLibraryRowVisibleColumnName = "VISIBLE";
        public static readonly string layerLibraryRowImportColumnName = "IMPORT";
        public static readonly string layerLibraryRowHierarchyColumnName = "HIERARCHY";
        public static readonly string layerLibraryRowInvertShapesColumnName = "INVERT_SHAPES";
        public static readonly string layerLibraryRowToolpathingTemplateColumnName = "TEMPLATEFILEPATH";
    }
}
