namespace ArtDataSet
{
    /// <summary>
    /// Reads a string the code keeps hidden under a number (the layer defaults and messages of
    /// Layer.cs). The strings are not decoded: the id is returned as text.
    /// </summary>
    internal static class n
    {
        internal static string bp(int id)
        {
            return id.ToString();
        }
    }
}
