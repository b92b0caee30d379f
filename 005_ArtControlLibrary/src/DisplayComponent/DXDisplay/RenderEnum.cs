namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Two render depth modes for the display.
    /// </summary>
    public enum RenderEnum : int
    {
        Deep = 0,
        Shallow = 1,
    }
}
