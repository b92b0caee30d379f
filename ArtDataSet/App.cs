namespace ArtDataSet
{
    /// <summary>
    /// The exception texts the database throws with, under the names ArtTSDataBase.Undo.cs reads; the
    /// texts are those of the older copy of the same checks (ArtTSDataBase.2.2.cs).
    /// </summary>
    internal static class App
    {
        internal static class ExceptionMessages
        {
            internal const string Database_NoUndoWhileMultiStepEnabled = "Cannot undo when in compound-statement recording mode.";
            internal const string ChangeRecord_NothingToUndo = "There are no previous operations to undo.";
            internal const string Group_RemoveEntityFromGroup = "No code to handle adding invidividual entities from a group";
            internal const string ChangeRecord_NotValid = "Cannot Undo that operation.";
            internal const string ChangeRecord_InvalidUndoForType = "Invalid cleanup operation.";
        }
    }
}
