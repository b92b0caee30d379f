using System;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// The device settings Graphics picks for a window: the adapter, the device type, the formats,
    /// the vertex processing flags and the present parameters the device is created with.
    /// </summary>
    public class DeviceSettings : ICloneable
    {
        public int AdapterOrdinal;
        public DeviceType DeviceType;
        public Format AdapterFormat;
        public CreateFlags BehaviorFlags;
        public Caps Capabilities;
        public PresentParameters PresentParameters;

        /// <summary>
        /// A copy whose present parameters are a copy too, so a caller may change them without
        /// changing the stored settings.
        /// </summary>
        public object Clone()
        {
            DeviceSettings clone = (DeviceSettings)MemberwiseClone();
            if (PresentParameters != null)
            {
                PresentParameters p = new PresentParameters();
                p.Windowed = PresentParameters.Windowed;
                p.SwapEffect = PresentParameters.SwapEffect;
                p.EnableAutoDepthStencil = PresentParameters.EnableAutoDepthStencil;
                p.AutoDepthStencilFormat = PresentParameters.AutoDepthStencilFormat;
                p.BackBufferCount = PresentParameters.BackBufferCount;
                p.BackBufferFormat = PresentParameters.BackBufferFormat;
                p.BackBufferWidth = PresentParameters.BackBufferWidth;
                p.BackBufferHeight = PresentParameters.BackBufferHeight;
                p.DeviceWindowHandle = PresentParameters.DeviceWindowHandle;
                p.FullScreenRefreshRateInHz = PresentParameters.FullScreenRefreshRateInHz;
                p.MultiSample = PresentParameters.MultiSample;
                p.MultiSampleQuality = PresentParameters.MultiSampleQuality;
                p.PresentFlag = PresentParameters.PresentFlag;
                p.PresentationInterval = PresentParameters.PresentationInterval;
                clone.PresentParameters = p;
            }
            return clone;
        }
    }
}
