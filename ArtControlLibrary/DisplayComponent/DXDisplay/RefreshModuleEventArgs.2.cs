using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.DirectX.Direct3D;
using ArtDataSet;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Passed as an input parameter to a delegate method that performs refreshing of the modules
    /// that were passed as subscribers to the GraphicsDisplay events
    /// </summary>
    public class RefreshModuleEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new <see cref="RefreshModuleEventArgs"/> class instance.
        /// </summary>
        /// <param name="device">Microsoft device object to use when refreshing graphics of the
        /// driving <see cref="GraphicsDisplay"/> object.</param>
        /// <param name="drawingLayers">Collection that provides set of <see cref="Layer"/> objects
        /// that may contain corresponding scene entities to be refreshed.</param>
        public RefreshModuleEventArgs(Device device, ICollection<Layer> drawingLayers)
        {
            // Assign the refreshing layers
            mDLayers = drawingLayers;

            // Make sure the device object is defined indeed
            if (device == null)
            {
                // The device is checked only after the layers are stored. A null device still
                // throws before the object can be used. The layers are not checked and may be
                // null.
                throw new NullReferenceException(
                    "'device' input argument must be a valid refererence on " +
                    "'Microsoft.DirectX.Direct3D.Device' object");
            }

            // Store the device object
            mDevice = device;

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
        /// Hardware device used to refresh the render module during recalculation.
        /// </summary>
        private Device mDevice;

        /// <summary>
        /// A collection of the drawing layers.
        /// </summary>
        private ICollection<Layer> mDLayers;
        #endregion
    }

}
