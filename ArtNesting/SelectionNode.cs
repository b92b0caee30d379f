namespace ArtNesting
{
    /// <summary>
    /// The display's selection handles the nesting drags: the centre moves the parts, the handle
    /// past the right edge rotates them (indices of ART3DX's selection meshes).
    /// </summary>
    internal enum SelectionNode
    {
        Move = 2,
        Rotate = 9
    }
}
