using DataTools;

/// <summary>
/// The rail-cut dialog's messages. Those that are the messages StrategyMethods (008) shows for the
/// same checks read the same hidden language ids (not decoded); the rest are written from their use.
/// </summary>
internal static class Phrases
{
    public static string UrgentMessage { get { return Language.get_Item(2689); } }
    public static string GetToolDbVersionCommand { get { return Language.get_Item(2763); } }
    public static string ToolNotFoundMessage { get { return Language.get_Item(2694); } }
    public static string ClearAreaPropertyMainToolMissing { get { return Language.get_Item(2196); } }
    public static string UrgentRCMessage { get { return Language.get_Item(2798); } }
    public static string UrgentMaterialMessage { get { return Language.get_Item(2832); } }
    public static string LayerMissingMessage { get { return Language.get_Item(2813); } }
    public static string RailCutMaterialMessage { get { return Language.get_Item(2716); } }
    public static string LayerNotFoundMessage { get { return Language.get_Item(2761); } }

    public const string CaptionMessage = "Rail Cut";
    public const string NoRailCutDoneMessage = "No rail cut was made.";
    public const string ClickBackMessage = "Change the parameters and click Apply again.";
    public const string ClickHereMessage = "Go to File > Settings";
    public const string ParameterChangeMessage = "Change the rail cut parameters and try again.";
    public const string CreateWorkspaceManagerCommand = "WORKSPACEMANAGER/";
    public const string ByTemplate = "/";
    public const string Close = "/CLOSE";
}
