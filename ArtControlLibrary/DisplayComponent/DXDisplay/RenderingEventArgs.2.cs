using System;
using CaldaRen;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Contains the data associated with the rendering event.
    /// </summary>
    public partial class RenderingEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new <see cref="RenderingEventArgs"/> instance.
        /// </summary>
        /// <param name="renderJob">If set to <b>true</b>, a rendering
        /// surface should be cleared before drawing takes place.</param>
        /// <param name="renderMode">
        /// Specifies an operation mode in which the display operates while
        /// rendering the scene.
        /// </param>
        /// <param name="scaleFactor">
        /// Determines a ratio coefficient relatively to default z-axis range
        /// that allows to visually extrude or diminish displayed z-coordinate
        /// thus rendering nodes of the scene model.
        /// </param>
        public RenderingEventArgs(bool renderJob, RenderEnum renderMode, float? scaleFactor)
        {
            // perform user specified initializations
            mClearOperation = renderJob;

            // Stored without checks. All three values can be changed later through the internal
            // Change methods while the event is being handled.
            mRenderMode = renderMode;

            // Null is allowed and stored as given.
            mZScale = scaleFactor;
        }
        /// <summary>
        /// Gets and sets a value indicating the rendering should be done with
        /// full clear.
        /// </summary>
        /// <value><b>True</b> if Direct3D Device->rendering should be done with
        /// full clear; otherwise, <b>false</b>.</value>
        internal void ChangeClear(bool clear)
        {
            // Lets code inside this assembly change the clear request while the event is being
            // handled. Handlers that run after the change see the new value.
            mClearOperation = clear;
        }

        internal bool GetClear()
        {
            return mClearOperation;
        }

        /// <summary>
        /// Gets and sets rendering mode.
        /// </summary>
        /// <value>The rendering mode.</value>
        internal void ChangeRenderMode(RenderEnum mode)
        {
            mRenderMode = mode;
        }

        internal RenderEnum GetRenderMode()
        {
            return mRenderMode;
        }

        /// <summary>
        /// Gets and sets the coefficient for scaling the z-axis.
        /// </summary>
        /// <value>The unit z coefficient.</value>
        internal void ChangeZScale(float? factor)
        {
            // Null is a valid value and is passed through to GetZScale unchanged.
            mZScale = factor;
        }

        internal float? GetZScale()
        {
            return mZScale;
        }

        #region Class data
        /// <summary>
        /// Indicates that the rendering should be done with full clearing.
        /// </summary>
        private bool mClearOperation;

        /// <summary>
        /// Stores the rendering mode that the display operates with over the scene.
        /// </summary>
        private RenderEnum mRenderMode;

        /// <summary>
        /// Stores the coefficient of the z-axis unit.
        /// </summary>
        private float? mZScale;
        #endregion
    }
}
