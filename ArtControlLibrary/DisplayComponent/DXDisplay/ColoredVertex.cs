namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// A world-space vertex with a colour, as AddLineToVertexBuffer collects them for DrawGCode's
    /// line list (the layout of CustomVertex.PositionColored).
    /// </summary>
    public struct ColoredVertex
    {
        public float X;
        public float Y;
        public float Z;
        public int Color;
    }
}
