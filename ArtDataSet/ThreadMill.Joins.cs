using System;
using System.Collections.Generic;

namespace ArtDataSet
{
    /// <summary>
    /// An empty thread mill for GenerateThreadMill, MoveAndRotate and the readers to fill in, and
    /// the name the database sets the pre-fill indices under.
    /// </summary>
    public partial class ThreadMill
    {
        internal ThreadMill()
        {
            this.segments = new List<ThreadMillPass>();
            this.preFillToolpathIndicies = new List<int>();
        }

        internal void SetPrefillToolPathIndicies(IList<int> indicies) { setPrefillToolpathIndicies(indicies); }

        public partial class ThreadMillPass
        {
            internal ThreadMillPass()
            {
            }
        }
    }
}
