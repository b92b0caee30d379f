namespace ToolShop
{
    /// <summary>
    /// What the modules ask of the main window through a cast of their MdiParent.
    /// </summary>
    public interface IToolShop
    {
        UndoManager GetUndoManager();
    }
}
