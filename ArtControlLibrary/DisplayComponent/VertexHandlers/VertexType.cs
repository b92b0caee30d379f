/*
 * Three ways a vertex position can be given, numbered 0 to 2.
 */
namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    public enum VertexType : int
    {
        Absolute = 0,
        Transformed = 1,
        FromReference = 2,
    }
}
