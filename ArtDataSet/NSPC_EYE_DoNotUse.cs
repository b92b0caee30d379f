namespace ArtDataSet
{
    /// <summary>
    /// Reads a string the code keeps hidden under a number. The strings are not decoded: the id
    /// is returned as text.
    /// </summary>
    internal static class NSPC_EYE_DoNotUse
    {
        internal static string ___string(uint id)
        {
            return id.ToString();
        }
    }
}
