namespace ToolShop
{
    /// <summary>
    /// Lets a module gather the changes of a long operation into one undo step.
    /// </summary>
    public class UndoManager
    {
        public bool IsMultipleStepEnabled { get; private set; }

        public void EnableMutipleUndo()
        {
            IsMultipleStepEnabled = true;
        }

        public void DisableMutipleUndo()
        {
            IsMultipleStepEnabled = false;
        }
    }
}
