// Namespaces of the settings library that the code only names in using lines: each holds the
// one class that marks it.

namespace SettingsData.Bridging
{
    /// <summary>Marks the namespace of the bridging settings.</summary>
    internal static class BridgingNamespace
    {
    }
}

namespace SettingsData.Constraints
{
    /// <summary>Marks the namespace of the constraint settings.</summary>
    internal static class ConstraintsNamespace
    {
    }
}

namespace SettingsData.ActionFilters
{
    /// <summary>Marks the namespace of the action filters.</summary>
    internal static class ActionFiltersNamespace
    {
    }
}

namespace SettingsData.ServerConnections
{
    /// <summary>Marks the namespace of the server connection settings.</summary>
    internal static class ServerConnectionsNamespace
    {
    }
}

namespace SettingsData.SettingTables
{
    /// <summary>Marks the namespace of the setting tables.</summary>
    internal static class SettingTablesNamespace
    {
    }
}

namespace SettingsData.Objects
{
    /// <summary>The keys of the display's buffers that highlight a toolpath and its nodes.</summary>
    public static class Solution
    {
        public const string TPHighlightLayer = "TPHighlightLayer";
        public const string TPNodeHighlight = "TPNodeHighlight";
    }
}

namespace SettingsData.DrawingData
{
    /// <summary>What the drawing data's template provider tells of database transactions.</summary>
    public static class TemplateDataProvider
    {
        /// <summary>A database transaction of the template provider.</summary>
        public delegate void DBTransactionEventHandler(object sender, System.EventArgs e);
    }
}
