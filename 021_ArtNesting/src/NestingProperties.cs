/// <summary>
/// Property keys the nesting reads on entities: the material and thickness a part is cut from
/// (the same column names the layers library writes).
/// </summary>
internal static class PropertyMethods
{
    public const string MATERIAL = "MATERIAL";
    public const string THICKNESS = "THICKNESS";
}

/// <summary>
/// Property keys of a toolpath's material.
/// </summary>
internal static class ToolpathProperties
{
    public const string MATERIAL_NAME = "MATERIAL";
    public const string MATERIAL_THICKNESS = "THICKNESS";
}

/// <summary>
/// The layer the rail cuts go on by default.
/// </summary>
internal static class DataSetHelper
{
    public const string RailCutLayerName = "RAILCUT";
}

/// <summary>
/// The property that marks an entity as a rail cut made by the nesting (Entity keeps a "RailCut"
/// property for it).
/// </summary>
internal static class ProprietaryExchangeData
{
    public const string PropertyKeyFieldName = "RailCut";
    public const string PropertyKeyFieldValue = "RailCut";
}
