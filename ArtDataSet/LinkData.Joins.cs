using System;
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
    /// <summary>
    /// The names under which the database, the entities and the save-file readers set a link's
    /// path: the raw path (as drawn) and the path moved with its shapes.
    /// </summary>
    public partial class LinkData
    {
        internal void SetPath(IList<DSegment2D> rawPath) { Init_RawPath(rawPath); }
        internal IList<DSegment2D> getUnreversedSegs() { return RawPath; }
        internal void setReversedKeepSilently(IList<DSegment2D> linkPath) { Update_LinkPath(linkPath); }

        internal IList<DSegment2D> TransitionSegments
        {
            get { return RawPath; }
            set { Init_RawPath(value); }
        }
    }
}
