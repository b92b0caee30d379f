/*
 * Event data carrying a render-job flag, a render mode and an optional scale factor. Outside the
 * assembly the values are fixed at construction, while code inside the assembly reads and changes
 * them through the internal get_ and set_ methods.
 */
using System;
using ArtControlLibrary.Components.States;
using ArtDataSet;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class RenderingEventArgs : EventArgs
    {
        private bool m_renderJob;
        private RenderEnum m_renderMode;
        /// <summary>
        /// Null means no scale factor was supplied; the class never replaces it with a default.
        /// </summary>
        private float? m_scaleFactor;

        public RenderingEventArgs(bool renderJob, RenderEnum renderMode, float? scaleFactor)
        {
            m_renderJob = renderJob;
            m_renderMode = renderMode;
            m_scaleFactor = scaleFactor;
        }

        internal void set_RenderJob(bool value)
        {
            m_renderJob = value;
        }

        internal bool get_RenderJob()
        {
            return m_renderJob;
        }

        internal void set_RenderMode(RenderEnum value)
        {
            m_renderMode = value;
        }

        internal RenderEnum get_RenderMode()
        {
            return m_renderMode;
        }

        internal void set_ScaleFactor(float? value)
        {
            m_scaleFactor = value;
        }

        internal float? get_ScaleFactor()
        {
            return m_scaleFactor;
        }
    }
}
