using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    #region Device Enumeration Classes

    /// <summary>
    /// A class containing an adapter's info
    /// </summary>
    public class DeviceEnum
    {
        public uint AdapterOrdinal;
        public DeviceType DeviceType;
        /// <summary>
        /// The settings list is created empty here, so it is never null after construction.
        /// </summary>
        public List<DeviceSettingsEnum> SettingsList;
        public Caps Capabilities;

        public DeviceEnum()
        {
            SettingsList = new List<DeviceSettingsEnum>();
        }
    }

    /// <summary>
    /// A class containing information on valid settings configuration for DirectX30
    /// </summary>
    public class DeviceSettingsEnum
    {
        public uint AdapterOrdinal;
        public DeviceType DeviceType;
        public Format AdapterFormat;
        public Format BackBufferFormat;
        public bool IsWindowed;
        public List<DepthFormat> DepthStencilFormatList;
        public List<MultiSampleType> MultiSampleTypeList;
        public List<int> MultiSampleQualityList;
        public List<PresentInterval> PresentIntervalList;
        public List<CreateFlags> VertexProcessingTypeList;
        public AdapterEnum AdapterInformation;
        public DeviceEnum DeviceInformation;

        /// <summary>
        /// Every list starts empty rather than null. AdapterInformation and DeviceInformation stay
        /// null until whoever fills this object assigns them.
        /// </summary>
        public DeviceSettingsEnum()
        {

            DepthStencilFormatList = new List<DepthFormat>();
            MultiSampleTypeList = new List<MultiSampleType>();
            MultiSampleQualityList = new List<int>();
            PresentIntervalList = new List<PresentInterval>();
            VertexProcessingTypeList = new List<CreateFlags>();
            AdapterInformation = null;
            DeviceInformation = null;
        }
    }

    /// <summary>
    /// A comparison function used to sort display modes
    /// </summary>
    public class DisplayModeSorter : IComparer<DisplayMode>
    {
        /// <summary>
        /// The method called when comparing two objects
        /// </summary>
        public virtual int Compare(
            DisplayMode x,
            DisplayMode y)
        {
            // Order by width
            if (x.Width > y.Width)
                return 1;
            // Ordering keys in priority: width, height, pixel format, refresh rate. Only an exact
            // match on all four returns 0.
            if (x.Width < y.Width)
                return -1;
            // then height
            if (x.Height > y.Height)
                return 1;
            if (x.Height < y.Height)
                return -1;
            // then pixel format
            if ((int)x.Format > (int)y.Format)
                return 1;
            // Formats are compared by their enum integer values, so format order follows the enum
            // numbering.
            if ((int)x.Format < (int)y.Format)
                return -1;
            // then refresh rate
            if (x.RefreshRate > y.RefreshRate)
                return 1;
            if (x.RefreshRate < y.RefreshRate)
                return -1;
            // They match so return 0
            return 0;
        }
    }

    #endregion
}
