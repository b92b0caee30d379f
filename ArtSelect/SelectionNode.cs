namespace ArtSelect
{
    /// <summary>
    /// The display's selection handles that FormSelect picks, by their index in the display's
    /// selection meshes: 2 is the centre of the selection box (drag to move) and 9 the handle
    /// beside the box that is shown while rotation is allowed (drag to rotate).
    /// </summary>
    public static class SelectionNode
    {
        public const int SelectionMove = 2;
        public const int UpperLeftRotate = 9;
    }
}
