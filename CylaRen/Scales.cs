namespace CylaRen
{
    /// <summary>
    /// Screen measures of older machine files, which give button places and sizes in twips.
    /// </summary>
    public static class Scales
    {
        /// <summary>
        /// Twips to pixels at the screen's resolution in that direction.
        /// </summary>
        public static int TwipsToPixels(int twips, TwipsMeasureDirection direction)
        {
            return ArtTransform.TwipsMeasure.ConvertTwipsToPixels(twips, direction);
        }
    }
}
