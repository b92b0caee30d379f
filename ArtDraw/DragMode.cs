namespace ArtDraw
{
    /// <summary>
    /// What a press of the left button in the shape tool is doing until it is released.
    /// </summary>
    public enum DragMode
    {
        MouseStandBy = 0,
        MouseDownDrawing = 1,
        MouseDownMoving = 2,
        MouseDownResizing = 3
    }
}
