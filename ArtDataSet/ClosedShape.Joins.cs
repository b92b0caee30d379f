using System;
using System.Collections.Generic;

namespace ArtDataSet
{
    /// <summary>
    /// The names under which the database and the save-file readers reach a closed shape's raw
    /// tool paths (closed paths, then fills, then thread mills).
    /// </summary>
    public partial class ClosedShape
    {
        internal void AddClosedRawToolPath(ClosedToolPath ctp) { AddClosedToolPath(ctp); }
        internal void AddRawClosedToolPath(ClosedToolPath ctp) { AddClosedToolPath(ctp); }
        internal void AppendRawToolpath(ClosedToolPath ctp) { AddClosedToolPath(ctp); }
        internal void AddEngravingRawToolPath(Engraving fill) { AddFill(fill); }
        internal void AddEngraving(Engraving fill) { AddFill(fill); }
        internal void AddThreadMillRawToolPath(ThreadMill threadMill) { AddThreadMill(threadMill); }

        internal void associateRoughingAndCleanupPass(int tp, int cu) { SetClosedCleanupPass(tp, cu); }
        internal void associateFillAndCleanupPass(int tp, int cu) { SetFillCleanupPass(tp, cu); }
        internal void associateThreadMillAndCleanupPass(int tp, int cu) { SetThreadMillCleanupPass(tp, cu); }

        internal Engraving GetFillAtIndex(int index) { return GetRawFill(index); }
        internal IList<ThreadMill> GetAllThreadMillPaths() { return GetThreadMillextPaths(); }

        /// <summary>The stored closed tool path that a link starts from or ends on.</summary>
        internal ClosedToolPath GetToolPathAtIndex(int index) { return GetRawClosedToolPath(index); }
        internal ClosedToolPath GetLinearToolPath(int index) { return GetRawClosedToolPath(index); }

        /// <summary>The holes of the shape (Shells, GetHoles) and its open contours (GetOpenContours).</summary>
        internal IList<ClosedShape> Shells { get { return Holes; } }
        internal IList<ClosedShape> GetHoles() { return Holes; }
        internal IList<OpenContour> GetOpenContours() { return OpenContours; }

        /// <summary>The links that lead into this shape's closed tool paths.</summary>
        internal IList<LinkData> GetPredecessors()
        {
            List<LinkData> links = new List<LinkData>();
            foreach (ClosedToolPath tp in GetClosedextPaths())
                if (tp.PreviousLink != null)
                    links.Add(tp.PreviousLink);
            return links;
        }

        /// <summary>The links that lead on from this shape's closed tool paths.</summary>
        internal IList<LinkData> GetSuccessors()
        {
            List<LinkData> links = new List<LinkData>();
            foreach (ClosedToolPath tp in GetClosedextPaths())
                if (tp.NextLink != null)
                    links.Add(tp.NextLink);
            return links;
        }
    }
}
