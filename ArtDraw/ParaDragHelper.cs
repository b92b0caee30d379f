namespace ArtDraw
{
    /// <summary>
    /// Base of the drag helpers of the parametric shapes (ParaDragRadius).
    /// </summary>
    public class ParaDragHelper
    {
    }
}
