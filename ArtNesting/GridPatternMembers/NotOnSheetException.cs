using System;

namespace ArtNesting.GridPatternMembers
{
    /// <summary>
    /// Thrown by the grid pattern when a placement falls outside the sheet.
    /// </summary>
    public class NotOnSheetException : Exception
    {
        public NotOnSheetException()
        {
        }
    }
}
