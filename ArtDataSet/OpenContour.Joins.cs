using System;
using System.Collections.Generic;

namespace ArtDataSet
{
    /// <summary>The names under which the database and the save-file readers reach an open contour's raw tool paths.</summary>
    public partial class OpenContour
    {
        internal void AssignCleanupPass(int toolpathIndex, int cleanupPassIndex) { _AssociateToolPathAsCleanupPass(toolpathIndex, cleanupPassIndex); }
        internal List<LinearToolPath> GetRawLinearToolPaths() { return _GetRawToolPathCopy(); }
        internal void InsertRawLinearToolPath(int insertionIndex, LinearToolPath ltp) { _InsertLinearToolPath(insertionIndex, ltp); }
        internal void RemoveRawLinearToolPath(int toolpathIndex) { _RemoveLinearToolPathAt(toolpathIndex); }
        internal void ReverseRawSegments() { _ReverseSegments(); }
    }
}
