using DataTools;

/// <summary>
/// The rail cutter's message texts. They are the same messages StrategyMethods (008) shows for the
/// same rail-cut checks, so they read the same hidden language ids; not decoded (README).
/// </summary>
internal static class Text
{
    internal static class RailCutters
    {
        public static string ErrorPostfix { get { return Language.get_Item(2689); } }
        public static string ErrorTemplateNotFound { get { return Language.get_Item(2694); } }
        public static string ErrorLayerThickness { get { return Language.get_Item(2832); } }
        public static string ErrorLayerNotFound { get { return Language.get_Item(2813); } }
        public static string ErrorThicknessOutOfRange { get { return Language.get_Item(2716); } }
        public static string ErrorTemplateNameNotFound { get { return Language.get_Item(2761); } }
        public static string ToolNotFound { get { return Language.get_Item(2196); } }
    }

    internal static class Menu
    {
        public static string ExecuteErrorDialogParentDelegate { get { return Language.get_Item(2763); } }
        public static string CutLayersName { get { return Language.get_Item(2798); } }
    }

    internal static class Toolpathing
    {
        public static string NameForCentrelineEngraving { get { return Language.get_Item(2198); } }
    }
}
