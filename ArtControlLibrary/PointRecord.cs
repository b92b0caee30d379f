/// <summary>
/// Holds a point's three float coordinates together with an integer index.
/// </summary>
internal sealed class PointRecord
{
    public float X;
    public float Y;
    public float Z;
    public int Index;
}
