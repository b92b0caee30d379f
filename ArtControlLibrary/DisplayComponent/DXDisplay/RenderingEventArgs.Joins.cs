namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class RenderingEventArgs
    {
        /// <summary>
        /// A render request with no node scale factor (FormDisplay's repaint).
        /// </summary>
        public RenderingEventArgs(bool renderJob, RenderEnum renderMode)
            : this(renderJob, renderMode, null)
        {
        }

        /// <summary>
        /// The render mode the frame is drawn with (ART3DX.SceneDrawing.cs reads it).
        /// </summary>
        public RenderEnum RenderType
        {
            get { return GetRenderMode(); }
        }
    }
}
