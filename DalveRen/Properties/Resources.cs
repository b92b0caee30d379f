namespace DalveRen.Properties
{
    /// <summary>
    /// The part's resource strings (its Resources.resx is not in the tree). The names starting with '_' hold the
    /// names of the main window's methods FormDalveRen looks up (as FormDalveRen.2 names them) and the commands it
    /// sends through Globals.Execute: "MODULE:command" for the main window to hand to that module, in the verbs the
    /// modules' own Execute methods read. The rest is the text it shows.
    /// </summary>
    internal static class Resources
    {
        // The main window's methods (looked up by name; the five path methods are looked up only, never called).
        internal static string _GetDefaultPath { get { return "AddWorkSheet"; } }
        internal static string _SetDefaultPath { get { return "DeleteWorkSheet"; } }
        internal static string _WriteDefaultPath { get { return "ClearWorkSheetPage"; } }
        internal static string _GetAnalyzePath { get { return "ClearWorkSpacePage"; } }
        internal static string _SetAnalyzePath { get { return "ClearWorkSheet"; } }
        internal static string _PerformShapeAnalysis { get { return "SetWorkSpace"; } }
        internal static string _OperationProgressBar { get { return "UpdateMainNotifier"; } }
        internal static string _ShowCancelProperty { get { return "SetUIDisabledItem"; } }
        internal static string _UseWaitCursorProperty { get { return "SetDrawnDataBase"; } }
        internal static string _UpdateScreenText { get { return "SetCursor"; } }
        internal static string _DoStatusUPdate { get { return "ZoomExtents"; } }
        internal static string _DoGraphicsAutoSizing { get { return "UpdateScreen"; } }
        internal static string _ResizeToolbars { get { return "GetEntity"; } }
        internal static string _UpdateToolbars { get { return "GetSelection"; } }

        // Commands for the display (017, key "VIEW").
        internal static string _FITSCREEN { get { return "VIEW:ZOOM_EXT\r\n"; } }
        internal static string _STOPUPDATE { get { return "VIEW:SUSPENDUPDATE\r\n"; } }
        internal static string _STARTUPDATE { get { return "VIEW:RESUMEUPDATE\r\n"; } }
        internal static string _REDRAWNOW { get { return "VIEW:UPDATEDISPLAYCRITICAL\r\n"; } }
        internal static string _REGENALL { get { return "VIEW:UPDATEDISPLAY\r\n"; } }
        internal static string _UPDATESHEETS { get { return "VIEW:SHEETSIZECHANGED\r\n"; } }
        internal static string _FIRSTPAGE { get { return "VIEW:PLANVIEW\r\n"; } }
        internal static string _LDISPLAYONLY { get { return "VIEW:HIDECUTORDER\r\n"; } }
        internal static string _CLSFLASHPATTERNTOOL { get { return "VIEW:ESCAPE\r\n"; } }

        // Commands for the selection (009, key "Select", in the words its Execute reads): select all, the selection box
        // follows the selection, negate.
        internal static string _CLSSELECTALL { get { return "Select:SELECT_ALL\r\n"; } }
        internal static string _CLSSELECTNONE { get { return "Select:REFRESH\r\n"; } }
        internal static string _SHAPESIO { get { return "Select:INVERSE_DRAWING\r\n"; } }

        // Commands for the transforms (022, key "Transform"): cleanup joins open contours, closed shape correct arranges
        // the hierarchy; none of these opens an undo step of its own, as the batch keeps one open. Its scale places the
        // selection's reference corner (7, bottom left) at x, y, z; arraycopy takes x, y, z gaps, rows, columns, gap flag.
        internal static string _CLSCLEANUP { get { return "Transform:simplecleanup\r\n"; } }
        internal static string _CLSARRANGE { get { return "Transform:closedshapecorrect\r\n"; } }
        internal static string _CLSGROUP { get { return "Transform:groupitems\r\n"; } }
        internal static string _ARRAY { get { return "Transform:scale {0},{1},{2},"; } }
        internal static string _CENTER { get { return "{0}\r\n"; } }
        internal static string _MOVECLOSEST { get { return "Transform:arraycopy {0},{1},{2},"; } }
        internal static string _MOVE { get { return "{0},{1},{2}\r\n"; } }

        // Commands for the nesting (021, key "NESTING") and for the job's toolpaths, cut order and machine output, which the
        // main window hands to its toolpath module (ToolShop's FormToolpath, key "Toolpath").
        internal static string _NESTMACRO { get { return "NESTING:NEST {0}\r\n"; } }
        internal static string _APT { get { return "Toolpath:APT {0},{1}\r\n"; } }
        internal static string _NCOPTIMIZEPATHS { get { return "Toolpath:OPTIMIZEPATHS {0}\r\n"; } }
        internal static string _NCOPTIMIZESEGMENTED { get { return "Toolpath:OPTIMIZESEGMENTED {0}\r\n"; } }
        internal static string _NCWRITE { get { return "Toolpath:NCWRITE\r\n"; } }
        internal static string _USEMACRO { get { return "%"; } }

        // Text.
        internal static string FormTitle { get { return "Import"; } }
        internal static string NotificationTitle { get { return "Import"; } }
        internal static string ATP_Error1 { get { return "The import stopped with an error."; } }
        internal static string DynATP_Title1 { get { return "Import"; } }
        internal static string DynATP_Title2 { get { return "Importing and toolpathing the parts"; } }
        internal static string DynATP_Running { get { return "Running..."; } }
        internal static string DynQty_ATP { get { return "parts"; } }
        internal static string DynQty_Import_Status { get { return "Importing {0}"; } }
        internal static string DynConfigLayers_ShortestPath { get { return "Global"; } }
        internal static string DynConfigLayers_SegmentAllCuts { get { return "Local"; } }
        internal static string CountText { get { return "Count: "; } }
        internal static string SplinesConvertedText { get { return " converted."; } }
        internal static string PolylineWithSplineNotificationText1 { get { return "Some polylines hold spline segments."; } }
        internal static string PolylineWithSplineNotificationText2 { get { return "They were converted to arcs and lines."; } }
        internal static string PolylineWithSplineNotificationText3 { get { return "Check their shape before cutting."; } }
        internal static string PolylineWithSplineNotificationText4 { get { return "Saving the drawing without splines avoids this."; } }
        internal static string BlockModeNotificationText { get { return "Some blocks were exploded."; } }
        internal static string BlockModeNotificationText3 { get { return "Check the exploded shapes before cutting."; } }
        internal static string FontMissingNotificationText1 { get { return "These fonts are missing:"; } }
        internal static string FontMissingNotificationText2 { get { return " texts use them."; } }
        internal static string SubstitutedFontWarning { get { return "A substitute font was used."; } }

        // DynOtherSettings: the default parts list file.
        internal static string ext_02 { get { return "The file is not a parts list."; } }
        internal static string att_02 { get { return "Default Parts List"; } }
        internal static string pth_02 { get { return "The file does not exist."; } }
    }
}
