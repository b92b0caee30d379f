namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Two render depth modes for the display.
    /// </summary>
    public enum RenderEnum : int
    {
        Deep = 0,
        Shallow = 1,
        // A plain repaint (FormDisplay), and the frame painted when the queued tasks are done (ART3DX.Fields.cs).
        Paint = 2,
        END = 3,
    }
}
