using CydeDor;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// What a display build found: the bounds of the selected entities (null when none), whether
    /// this is the state captured at the start of a build rather than its result, and the node
    /// scale factor the build ran with.
    /// </summary>
    internal class ModelBoundsState
    {
        private readonly Bounds m_Bounds;
        private readonly bool m_Captured;
        private readonly float m_ScaleFactor;

        public ModelBoundsState(Bounds bounds)
            : this(bounds, false, 1f)
        {
        }

        public ModelBoundsState(Bounds bounds, bool captured)
            : this(bounds, captured, 1f)
        {
        }

        public ModelBoundsState(Bounds bounds, bool captured, float scaleFactor)
        {
            m_Bounds = bounds;
            m_Captured = captured;
            m_ScaleFactor = scaleFactor;
        }

        public bool IsModelStateCaptured()
        {
            return m_Captured;
        }

        public float GetScaleFactor()
        {
            return m_ScaleFactor;
        }

        /// <summary>
        /// A copy of the bounds, so the caller may change it; null when nothing was selected.
        /// </summary>
        public Bounds CopyWithSizeExpand()
        {
            return m_Bounds == null ? null : new Bounds(m_Bounds);
        }
    }
}
