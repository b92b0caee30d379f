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
        Right = 2,
        /// <summary>
        /// Inside of the path: the left side, which is the inside of a counterclockwise path.
        /// </summary>
        Inside = Left,
        /// <summary>
        /// Outside of the path: the right side, which is the outside of a counterclockwise path.
        /// </summary>
        Outside = Right,
        /// <summary>
        /// No offset: the movements follow the path itself.
        /// </summary>
        None = Centre
    }
}
