using System;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class CutOrderData
    {
        private Boolean m_IsCleanupPass;

        /// <summary>
        /// The label belongs to a clean-up pass (ARTView.RenderText draws those differently).
        /// Carried over from the copy of this class in ART3DX.6.cs.
        /// </summary>
        public Boolean IsCleanupPass
        {
            get
            {
                return m_IsCleanupPass;
            }
            set
            {
                m_IsCleanupPass = value;
            }
        }
    }
}
