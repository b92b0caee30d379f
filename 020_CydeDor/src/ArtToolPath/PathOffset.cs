namespace ArtToolPath
{
    /// <summary>
    /// Specifies the section of the cutter where movements should be aligned.
    /// </summary>
    public enum PathOffset
    {
        /// <summary>
        /// The movements should be aligned into the left hand section of the cutter.
        /// </summary>
        Left = 0,
        /// <summary>
        /// The movements should be aligned into the central section of the cutter.
        /// </summary>
        Centre = 1,
        /// <summary>
        /// The movements should be aligned into the right hand section of the cutter.
        /// </summary>
        Right = 2
    }
}
