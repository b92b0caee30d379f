namespace ArtDraw
{
    /// <summary>
    /// Captions and commands of the drawing tool window (DynDrawingTools).
    /// </summary>
    internal static class UIStrings
    {
        public const string X_STR = "X";
        public const string Y_STR = "Y";
        public const string Z_STR = "Z";
        public const string ANGLE_STR = "Angle";
        public const string DISTANCE_STR = "Distance";
        public const string PIN_AXES = "Pin Axes";
        public const string PIN_LENGTH = "Pin Length";
        public const string ERROR_NUMBER_MUST_BE_SUPPLIED = "A number must be supplied.";

        /// <summary>
        /// Followed by the caption of the line type button: L, A or S. FormDraw.Execute reads
        /// "SHAPEPROJ" and the rest names the DrawingLineType.
        /// </summary>
        public const string CHANGE_LINE_TYPE_CMD = "SHAPEPROJ ";

        public const string HELP_FILE = "ToolShop.chm";
        public const string DyndrawHtmHelpName = "Dyndraw.htm";
    }
}
