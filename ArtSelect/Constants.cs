namespace ArtSelect
{
    /// <summary>
    /// The command words of the select module. Execute upper-cases the command word before it
    /// compares, so every word is upper case. The main window routes "SELECT:word args" here.
    /// A word is its own name (SettingsData's ShowLayerManager sends
    /// "SELECT:SELECT_BY_DYNAMIC_LAYER_MGR 0|1"), except the two the CAD editor (016) sends:
    /// "Select:None" clears the selection and "Select:ADDENTITYID id" adds a shape by its ID.
    /// </summary>
    public static class Constants
    {
        // Pick input: these replay the pending command.
        public const string PICK_WINDOW = "PICK_WINDOW";
        public const string PICK_POINT = "PICK_POINT";
        public const string PICK_POINTS = "PICK_POINTS";

        // Selecting.
        public const string SELECT_WINDOW = "SELECT_WINDOW";
        public const string SELECT_POINT = "SELECT_POINT";
        public const string SELECT_POINTS = "SELECT_POINTS";
        public const string SELECT_ALL = "SELECT_ALL";
        public const string SELECT_BY_OBJECT_ID = "SELECT_BY_OBJECT_ID";
        public const string SELECT_BY_INDEX = "ADDENTITYID";
        public const string UNSELECT_BY_INDEX = "UNSELECT_BY_INDEX";
        public const string SELECT_BY_LAYER = "SELECT_BY_LAYER";
        public const string SELECT_BY_DYNAMIC_LAYER_MGR = "SELECT_BY_DYNAMIC_LAYER_MGR";
        public const string SELECT_CKSELECTMULTIPLE = "SELECT_CKSELECTMULTIPLE";
        public const string SELECT_DIRECT = "SELECT_DIRECT";
        public const string SELECT_CANCEL = "SELECT_CANCEL";
        public const string UNSELECT_ALL = "UNSELECT_ALL";
        public const string CLEAR_SELECTIONS = "NONE";
        public const string INVERSE_DRAWING = "INVERSE_DRAWING";
        public const string CREATE_DEFAULT_LAYERS = "CREATE_DEFAULT_LAYERS";

        // Moving and rotating the selection with the mouse.
        public const string ENABLE_MOVE = "ENABLE_MOVE";
        public const string MOVE_ITEMS = "MOVE_ITEMS";
        public const string CANCEL_MOVE = "CANCEL_MOVE";
        public const string ENABLE_ROTATE = "ENABLE_ROTATE";
        public const string ROTATE_ITEMS = "ROTATE_ITEMS";
        public const string CANCEL_ROTATE = "CANCEL_ROTATE";

        // Sent to the main window's ProcessStringMessage when a drag ends.
        public const string EXMOVE = "EXMOVE";
        public const string COPYMOVE = "COPYMOVE";
        public const string ENDROTATION = "ENDROTATION";

        /// <summary>The layer combo box's entry for a selection on several layers.</summary>
        public const string SELECT_MULTIPLE = "MULTIPLE LAYERS";

        /// <summary>Between a worksheet's number and its material (as SettingsData.Globals.SheetMaterialSeparator).</summary>
        public const string SHEET_MATERIAL_SEPARATOR = " - ";

        /// <summary>The module whose presence in the main window adds the Select Multiple tool strip.</summary>
        public const string SLOTCUT_MODULE_LICENSE_ID = "SLOTCUT";
    }
}
