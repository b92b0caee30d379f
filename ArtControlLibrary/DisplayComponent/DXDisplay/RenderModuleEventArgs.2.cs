using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.DirectX.Direct3D;
using ArtDataSet;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// The class provides data for the <see cref="GraphicsDisplay.RenderModule"/> event.
    /// </summary>
    public class RenderModuleEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new instance of <see cref="RenderModuleEventArgs"/>
        /// class.
        /// </summary>
        /// <param name="device">Microsoft device object to use when rendering with
        /// the driving <see cref="GraphicsDisplay"/>.</param>
        /// <param name="drawingLayers">Collection that provides set of <see cref="Layer"/> objects
        /// that may contain corresponding scene entities to be refreshed.</param>
        public RenderModuleEventArgs(Device device, ICollection<Layer> drawingLayers)
        {
            // Make sure the device object is defined indeed
            if (device == null)
            {
                // NullReferenceException is thrown here instead of ArgumentNullException, so a
                // catch that handles only argument exceptions will miss it.
                throw new NullReferenceException(
                    "'device' input argument must be a valid refererence on " +
                    "'Microsoft.DirectX.Direct3D.Device' object");
            }

            // Perform input initializations
            mDevice = device;

            // The collection is stored by reference and not checked for null. Changes the caller
            // makes to it later show through DrawingLayers.
            mDLayers = drawingLayers;
        }

        /// <summary>
        /// Gets the device object.
        /// </summary>
        public Microsoft.DirectX.Direct3D.Device Device
        {
            get { return mDevice; }
        }

        /// <summary>
        /// Gets the collection that provides set of <see cref="Layer"/> objects
        /// that may contain corresponding scene entities to be refreshed.
        /// </summary>
        public ICollection<Layer> DrawingLayers
        {
            get { return mDLayers; }
        }

        #region Class Data
        /// <summary>
        /// Hardware device used to for rendering the module.
        /// </summary>
        private Device mDevice;

        /// <summary>
        /// A collection of the drawing layers.
        /// </summary>
        private ICollection<Layer> mDLayers;
        #endregion
    }

}
