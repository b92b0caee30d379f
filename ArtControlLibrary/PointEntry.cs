/// <summary>
/// Mutable point holding three float coordinates and an integer index.
/// </summary>
internal sealed class PointEntry
{
    public float X;
    public float Y;
    public float Z;
    public int Index;
}
