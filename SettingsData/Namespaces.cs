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
    /// <summary>Marks the namespace of the settings objects.</summary>
    internal static class ObjectsNamespace
    {
    }
}
