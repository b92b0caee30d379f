using System.ComponentModel;

namespace SettingsData
{
    /// <summary>What a label printout is of.</summary>
    public enum PrintMode
    {
        Parts,
        Sheet,
        Nest,
        Remnant,
        Waste,
        Scrap,
        Production,
        SheetNesting,
        SheetCutting,
        SheetRouteText,
        ArtMasterNest,
        NestingExchange,
        PrintBinLabel,
        PrintBundleLabel,
        PrintBundleBarCode,
        PrintBarCode,
        PrintMessage,
        // The label designer (013 DynFormatLabel) names four of the modes its printer
        // (FormArtLabelPrinter) opens it with by other names: the same modes.
        TagPartLabel = Parts,
        SheetStockLabel = Sheet,
        RemnantLabel = Waste,
        NestPartLabel = SheetNesting
    }

    /// <summary>Which way the finishing cut across a nested sheet runs.</summary>
    public enum RailCutDirection
    {
        [Description("Vertical")]
        Right,
        [Description("Horizontal")]
        Up,
        [Description("Up and right")]
        UpRight,
        [Description("Up and left")]
        UpLeft,
        [Description("Down and right")]
        DownRight,
        [Description("Down and left")]
        DownLeft,
        /// <summary>The rail cut dialog's default mark; a value of its own, which the rail cutter does not cut (the
        /// dialog's enum converter lists each value once, so it is not a second name of Right).</summary>
        VerticalCut
    }

    /// <summary>How the toolpathing of a nest is chosen.</summary>
    public enum ToolpathByOptions
    {
        ByLayer,
        ByTemplate,
        /// <summary>The rail cutter's name for ByLayer: the cut layer's template.</summary>
        ByCutLayers = ByLayer,
        /// <summary>The rail cutter's name for ByTemplate: the named template.</summary>
        BySettings = ByTemplate,
        /// <summary>The layers' own templates: the same as ByLayer.</summary>
        BY_LAYERS = ByLayer
    }

    /// <summary>What machine output is ordered by, in the order of preference.</summary>
    public enum OutputOrderingEnum
    {
        NoOrdering,
        LayerNameOrdering,
        ShapeOrdering,
        ToolOrdering
    }
}
