/*
 * Enumerates every Direct3D adapter, device type and format combination the Manager reports, then
 * picks one windowed configuration for the control passed to Initialize and exposes it as cloned
 * DeviceSettings. FillGraphicsStructs builds the adapters list. It holds one AdapterEnum per
 * adapter with its sorted display modes, plus a DeviceEnum for each device type that has at least
 * one valid settings entry. Each DeviceSettingsEnum gets its supported depth-stencil, multisample,
 * vertex processing and present interval lists. FillDeviceSettings then searches that tree through
 * FindBestWindowedMode and copies the first entry of each list into PresentParameters. The order
 * of the static arrays decides which value lands at index 0.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Instances need Initialize before use, because CurrentSettings and WindowedSettings
    /// dereference fields that the constructor leaves null.
    /// </summary>
    public class Graphics
    {
        public Graphics()
        {
            adapters = new List<AdapterEnum>();
            deviceSettings = null;
            viewSettings = null;
            controlObj = null;
        }

        /// <summary>
        /// The order of steps matters here. controlObj and displayModes must be set before
        /// FillDeviceSettings, which reads the control's Handle and compares against the display
        /// format. FillGraphicsStructs must fill adapters before that search runs. DirectXException
        /// from FillDeviceSettings propagates out of this method when no windowed configuration
        /// fits.
        /// </summary>
        public void Initialize(bool windowed, DeviceType deviceType,
                               System.Windows.Forms.Control control)
        {
            isWindowed = windowed;
            controlObj = control;

            // Current display mode of the primary adapter
            displayModes = Manager.Adapters[0].CurrentDisplayMode;

            FillGraphicsStructs();

            // encapsulates Direct3D Device Settings
            deviceSettings = FillDeviceSettings(deviceType);
            // viewSettings and deviceSettings start as the same object; the getters return Clone
            // results, and the WindowedSettings setter replaces only deviceSettings.
            viewSettings = deviceSettings;
        }

        private void FillGraphicsStructs()
        {
            foreach (AdapterInformation adapterInfo in Manager.Adapters)
            {
                // We have an adapter display capabilities
                AdapterEnum adapter = new AdapterEnum();
                // The ordinal is stored unsigned and cast back to int for every later Manager
                // query.
                adapter.AdapterOrdinal = (UInt32) adapterInfo.Adapter;
                adapter.AdapterInformation = adapterInfo;
                adapter.Description = adapterInfo.Information.Description;

                // Display modes are filled before devices are enumerated; settings entries keep a
                // reference to this AdapterEnum, and FillDeviceSettings reads its DisplayModeList
                // when building its error text.
                FillDisplayModeList(adapterInfo, adapter);
                EnumerateDevices(adapter);

                adapters.Add(adapter);
            }
        }

        /// <summary>
        /// Appends every supported display mode of each AdapterFormats entry to
        /// adapter.DisplayModeList, then sorts the list with DisplayModeSorter. The returned list
        /// holds each distinct mode format once, in first-seen order; a format with no supported
        /// modes adds nothing.
        /// </summary>
        private List<Format> FillDisplayModeList(AdapterInformation adapterInfo, AdapterEnum adapter)
        {
            // We need to keep track of all the separate legal adapter formats
            List<Format> legalAdapterFormatList = new List<Format>();

            for (int index = 0; index < AdapterFormats.Length; index++)
            {
                foreach (DisplayMode displayMode in adapterInfo.SupportedDisplayModes[AdapterFormats[index]])
                {
                    adapter.DisplayModeList.Add(displayMode);
                    if (false == legalAdapterFormatList.Contains(displayMode.Format))
                    {
                        legalAdapterFormatList.Add(displayMode.Format);
                    }
                }
            }

            DisplayModeSorter sorter = new DisplayModeSorter();
            adapter.DisplayModeList.Sort(sorter);

            return legalAdapterFormatList;
        }

        /// <summary>
        /// Tries each DeviceTypes entry (Hardware, then Reference) on this adapter. A DeviceEnum is
        /// kept only when FillDeviceSettingsList produced at least one entry, so
        /// adapter.DeviceEnumList may end up empty.
        /// </summary>
        private void EnumerateDevices(AdapterEnum adapter)
        {
            foreach (DeviceType deviceType in DeviceTypes)
            {
                DeviceEnum device = new DeviceEnum();

                device.DeviceType = deviceType;

                try
                {
                    // If the caps query throws DirectXException, it is swallowed and Capabilities
                    // keeps the value DeviceEnum gave it; settings enumeration for the device
                    // still runs.
                    device.Capabilities = Manager.GetDeviceCaps(
                        (Int32) adapter.AdapterOrdinal,
                        device.DeviceType);
                }
                catch (DirectXException) {}

                // examine each adapter format for backbuffers
                FillDeviceSettingsList(device, adapter);

                if (0 < device.SettingsList.Count)
                {
                    adapter.DeviceEnumList.Add(device);
                }
            }
        }

        /// <summary>
        /// Builds one DeviceSettingsEnum for each adapter-format and back-buffer-format pair that
        /// CheckDeviceType accepts, trying all 6 x 6 pairs from the shared format array. The inner
        /// loop runs once, with windowed equal to 0, so every check and every resulting entry is
        /// for windowed mode.
        /// </summary>
        private void FillDeviceSettingsList(DeviceEnum device, AdapterEnum adapter)
        {
            foreach (Format adapterFormat in AdapterFormats)
            {
                foreach (Format backBufferFormat in BackBufferFormats)
                {
                    // window / Fullscreen?
                    for (int windowed = 0; windowed < 1; windowed++)
                    {
                        // Check CheckDeviceType() native overload
                        if (Manager.CheckDeviceType(
                            (int) adapter.AdapterOrdinal,
                            device.DeviceType,
                            adapterFormat,
                            backBufferFormat,
                            windowed == 0))
                        {
                            // Each entry points back to its AdapterEnum and DeviceEnum; the Fill
                            // calls below read DeviceInformation.Capabilities and the formats set
                            // here, so these assignments must come first.
                            DeviceSettingsEnum deviceSettings = new DeviceSettingsEnum();

                            deviceSettings.AdapterInformation = adapter;
                            deviceSettings.DeviceInformation = device;
                            deviceSettings.AdapterOrdinal = adapter.AdapterOrdinal;

                            deviceSettings.DeviceType = device.DeviceType;

                            deviceSettings.AdapterFormat = adapterFormat;
                            deviceSettings.BackBufferFormat = backBufferFormat;

                            deviceSettings.IsWindowed = (0 == windowed);

                            // Enumerate Depth/Stencil format that are supported
                            FillDepthStencilFormatList(deviceSettings);

                            // Enumerate MultiSample types that are supported
                            FillMultiSampleTypeList(deviceSettings);

                            // Enumerate Vertex processing types that are supported
                            FillVertexProcessingTypeList(deviceSettings);

                            // Enumerate present intervals that are supported
                            FillPresentIntervalList(deviceSettings);

                            device.SettingsList.Add(deviceSettings);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a depth format only when it works as a depth-stencil surface with the adapter
        /// format and also matches the back buffer format. Entries follow DepthFormats order, so
        /// D32 sits at index 0 when supported, and FillDeviceSettings uses that first entry.
        /// </summary>
        private void FillDepthStencilFormatList(DeviceSettingsEnum deviceSettings)
        {
            foreach (DepthFormat depthStencil in DepthFormats)
            {
                if (Manager.CheckDeviceFormat(
                        (Int32) deviceSettings.AdapterOrdinal,
                        deviceSettings.DeviceType,
                        deviceSettings.AdapterFormat,
                        Usage.DepthStencil,
                        ResourceType.Surface,
                        depthStencil))
                {
                    if (Manager.CheckDepthStencilMatch(
                        (Int32) deviceSettings.AdapterOrdinal,
                        deviceSettings.DeviceType,
                        deviceSettings.AdapterFormat,
                        deviceSettings.BackBufferFormat,
                        depthStencil))
                    {
                        deviceSettings.DepthStencilFormatList.Add(depthStencil);
                    }
                }
            }
        }

        /// <summary>
        /// MultiSampleQualityList is filled in step with MultiSampleTypeList, so index i of one
        /// belongs to index i of the other; the value written to col is not kept.
        /// </summary>
        private void FillMultiSampleTypeList(DeviceSettingsEnum deviceSettings)
        {
            foreach (MultiSampleType multiSampleType in MultiSampleTypes)
            {
                int qualityLevels = 0;
                int col = 0;

                if (Manager.CheckDeviceMultiSampleType(
                        (Int32) deviceSettings.AdapterOrdinal,
                        deviceSettings.DeviceType,
                        deviceSettings.BackBufferFormat,
                        deviceSettings.IsWindowed,
                        multiSampleType,
                        out col,
                        out qualityLevels))
                {
                    deviceSettings.MultiSampleTypeList.Add(multiSampleType);
                    deviceSettings.MultiSampleQualityList.Add(qualityLevels);
                }
            }
        }

        private void FillVertexProcessingTypeList(DeviceSettingsEnum deviceSettings)
        {
            DeviceCaps caps = deviceSettings.DeviceInformation.Capabilities.DeviceCaps;

            // Hardware and mixed processing are listed only when the caps report hardware
            // transform and lighting, and always ahead of software. Index 0 is therefore
            // HardwareVertexProcessing on such devices and SoftwareVertexProcessing otherwise.
            if (true == caps.SupportsHardwareTransformAndLight)
            {
                deviceSettings.VertexProcessingTypeList.Add(CreateFlags.HardwareVertexProcessing);
                deviceSettings.VertexProcessingTypeList.Add(CreateFlags.MixedVertexProcessing);
            }

            deviceSettings.VertexProcessingTypeList.Add(CreateFlags.SoftwareVertexProcessing);
        }

        /// <summary>
        /// Entries follow PresentIntervals order, so Immediate sits at index 0 whenever it is
        /// accepted.
        /// </summary>
        private void FillPresentIntervalList(DeviceSettingsEnum deviceSettings)
        {
            foreach (PresentInterval presentInterval in PresentIntervals)
            {
                // If windowed, skip the Present intervals not available
                // since they are not supported by the runtime
                if (deviceSettings.IsWindowed)
                {
                    // Windowed entries skip Two, Three and Four before any caps test, leaving at
                    // most Immediate, Default and One.
                    switch (presentInterval)
                    {
                        case PresentInterval.Two:
                        case PresentInterval.Three:
                        case PresentInterval.Four:
                            continue;
                    }
                }

                // A zero-valued interval is added without consulting the caps, since a zero mask
                // can never pass the bitwise test below; for the same reason the two checks never
                // add it twice.
                if ((int) presentInterval == 0)
                {
                    deviceSettings.PresentIntervalList.Add(presentInterval);
                }

                // Any nonzero interval is added only when one of its bits is also set in the
                // device's PresentationIntervals caps.
                if (0 != ((int) deviceSettings.DeviceInformation.Capabilities.PresentationIntervals &
                          (int) presentInterval))
                {
                    deviceSettings.PresentIntervalList.Add(presentInterval);
                }
            }
        }

        /// <summary>
        /// Searches every adapter for windowed entries of the requested device type whose adapter
        /// format equals displayModes.Format. The first such entry is taken, then replaced by the
        /// first entry whose adapter and back buffer formats are equal; after that nothing replaces
        /// it. Example: X8R8G8B8/A2R10G10B10, then X8R8G8B8/X8R8G8B8, then X8R8G8B8/A8R8G8B8 yields
        /// the second. Returns null when no entry passes the filters.
        /// </summary>
        private DeviceSettingsEnum FindBestWindowedMode(DeviceType windowType)
        {
            DeviceSettingsEnum bestDeviceSettings = null;

            bool bestHasBackBuffer = false;

            foreach (AdapterEnum adapter in adapters)
            {
                foreach (DeviceEnum deviceEnum in adapter.DeviceEnumList)
                {
                    if (deviceEnum.DeviceType != windowType)
                    {
                        continue;
                    }

                    foreach (DeviceSettingsEnum deviceSettings in deviceEnum.SettingsList)
                    {
                        if (false == deviceSettings.IsWindowed)
                        {
                            continue;
                        }

                        // displayModes comes from adapter 0, and it is compared even while
                        // iterating other adapters.
                        if (deviceSettings.AdapterFormat != displayModes.Format)
                        {
                            continue;
                        }

                        bool bestDeviceChanged = false;

                        if (bestDeviceSettings == null)
                        {
                            bestDeviceChanged = true;
                        }

                        else if ((deviceSettings.DeviceType == windowType) &&
                                 (deviceSettings.AdapterFormat == deviceSettings.BackBufferFormat))
                        {
                            bestDeviceChanged = true;
                        }

                        else if ((bestDeviceSettings.DeviceType != windowType) &&
                                 (deviceSettings.DeviceType == windowType))
                        {
                            bestDeviceChanged = true;
                        }

                        if (true == bestDeviceChanged)
                        {
                            // Once bestHasBackBuffer is true, later candidates still set
                            // bestDeviceChanged but no longer overwrite the chosen entry.
                            if (false == bestHasBackBuffer)
                            {
                                bestDeviceSettings = deviceSettings;
                            }

                            if ((deviceSettings.DeviceType == windowType) &&
                                (deviceSettings.AdapterFormat == deviceSettings.BackBufferFormat))
                            {
                                bestHasBackBuffer = true;
                            }
                        }
                    }
                }
            }

            return bestDeviceSettings;
        }

        /// <summary>
        /// Turns the entry found by FindBestWindowedMode into a windowed DeviceSettings for
        /// controlObj, taking index 0 of each enumerated list as the preferred value. When no entry
        /// is found, it throws DirectXException. If windowed entries of this device type exist, the
        /// message lists their distinct resolutions and color labels; otherwise it is a generic
        /// one.
        /// </summary>
        private DeviceSettings FillDeviceSettings(DeviceType windowType)
        {
            DeviceSettingsEnum CurrentDeviceSettings = null;

            CurrentDeviceSettings = FindBestWindowedMode(windowType);

            if (CurrentDeviceSettings == null)
            {
                List<string> strModeList = new List<string>();

                foreach (AdapterEnum adapter in adapters)
                {
                    foreach (DeviceEnum deviceEnum in adapter.DeviceEnumList)
                    {
                        if (deviceEnum.DeviceType != windowType)
                        {
                            continue;
                        }

                        foreach (DeviceSettingsEnum bsSettings in deviceEnum.SettingsList)
                        {
                            if (false == bsSettings.IsWindowed)
                            {
                                continue;
                            }

                            foreach (DisplayMode dm in bsSettings.AdapterInformation.DisplayModeList)
                            {
                                // Each line is width x height plus the ColorBits label of the
                                // entry's adapter format, e.g. a 1024 by 768 mode under X8R8G8B8
                                // becomes 1024x768 ( TrueColor ). Contains keeps each line once,
                                // although many entries share one adapter's mode list.
                                if (false == strModeList.Contains(dm.Width + "x" + dm.Height +
                                                                 " ( " + ColorBits[bsSettings.AdapterFormat] + " )" + Environment.NewLine))
                                {
                                    strModeList.Add(
                                        dm.Width + "x" + dm.Height +
                                        " ( " + ColorBits[bsSettings.AdapterFormat] + " )" + Environment.NewLine);
                                }
                            }
                        }
                    }
                }

                if (0 < strModeList.Count)
                {
                    // The current display format may be missing from ColorBits, so its Format name
                    // is printed instead of indexing, which would throw KeyNotFoundException.
                    String strVidMode = (false == ColorBits.ContainsKey(Manager.Adapters.Default.CurrentDisplayMode.Format))
                                            ? Manager.Adapters.Default.CurrentDisplayMode.Format + " )"
                                            : ColorBits[Manager.Adapters.Default.CurrentDisplayMode.Format] + " )";

                    throw new DirectXException(
                        "Your current display mode is set to " +
                        Manager.Adapters.Default.CurrentDisplayMode.Width + "x" +
                        Manager.Adapters.Default.CurrentDisplayMode.Height +
                        " ( " + strVidMode +
                        Environment.NewLine +
                        "Modify the display adapter video mode " +
                        "for the graphics hardware that supports the display mode formats listed below " +
                        Environment.NewLine +
                        Environment.NewLine +
                        String.Concat(strModeList.ToArray()) +
                        Environment.NewLine +
                        "before running this program again." +
                        "\n" +
                        "\n"
                        );
                }

                throw new DirectXException("HAL Device is not compatible with this application, using current hardware.");
            }

            DeviceSettings current = new DeviceSettings();

            current.AdapterFormat = CurrentDeviceSettings.AdapterFormat;
            current.AdapterOrdinal = (int)CurrentDeviceSettings.AdapterOrdinal;

            // Only Hardware devices take the first enumerated vertex processing flag; any other
            // device type is set to software processing.
            if (windowType == DeviceType.Hardware)
            {
                current.BehaviorFlags = CurrentDeviceSettings.VertexProcessingTypeList[0];
            }
            else
            {
                current.BehaviorFlags = CreateFlags.SoftwareVertexProcessing;
            }

            current.Capabilities = CurrentDeviceSettings.DeviceInformation.Capabilities;
            current.DeviceType = CurrentDeviceSettings.DeviceType;
            current.PresentParameters = new PresentParameters();
            // Indexing [0] here and below needs non-empty depth-stencil, multisample and present
            // interval lists on the chosen entry; List throws ArgumentOutOfRangeException
            // otherwise.
            current.PresentParameters.AutoDepthStencilFormat = CurrentDeviceSettings.DepthStencilFormatList[0];
            current.PresentParameters.BackBufferCount = 1;
            // The back buffer takes the adapter format, which for an entry chosen by the
            // equal-format rule is also its back buffer format.
            current.PresentParameters.BackBufferFormat = CurrentDeviceSettings.AdapterFormat;
            // Zero width and height in windowed mode let Direct3D size the back buffer from the
            // window's client area.
            current.PresentParameters.BackBufferHeight = 0;
            current.PresentParameters.BackBufferWidth = 0;
            current.PresentParameters.DeviceWindowHandle = controlObj.Handle;
            current.PresentParameters.EnableAutoDepthStencil = true;
            current.PresentParameters.FullScreenRefreshRateInHz = 0;
            current.PresentParameters.MultiSample = CurrentDeviceSettings.MultiSampleTypeList[0];
            // Quality 0 is used whatever MultiSampleQualityList reports for the chosen type.
            current.PresentParameters.MultiSampleQuality = 0;
            current.PresentParameters.PresentationInterval = CurrentDeviceSettings.PresentIntervalList[0];
            current.PresentParameters.PresentFlag = PresentFlag.DiscardDepthStencil;
            current.PresentParameters.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;
            current.PresentParameters.Windowed = true;

            return current;
        }

        public List<AdapterEnum> Adapters
        {
            get { return adapters; }
        }

        public DeviceSettings CurrentSettings
        {
            get
            {
                // viewSettings is null until Initialize runs, so reading this earlier throws
                // NullReferenceException.
                return (DeviceSettings) viewSettings.Clone();
            }
        }

        public DeviceSettings WindowedSettings
        {
            get
            {
                return (DeviceSettings) deviceSettings.Clone();
            }

            set
            {
                // Replaces only deviceSettings; CurrentSettings keeps cloning the object
                // viewSettings received in Initialize.
                deviceSettings = value;
            }
        }

        private List<AdapterEnum> adapters;

        private DeviceSettings deviceSettings;

        private DeviceSettings viewSettings;

        private System.Windows.Forms.Control controlObj;

        /// <summary>
        /// Captured from adapter 0 in Initialize; FindBestWindowedMode matches adapter formats
        /// against its Format.
        /// </summary>
        private DisplayMode displayModes;

        private bool isWindowed;

        /// <summary>
        /// Assigned in the static constructor; its order sets the order of enumerated settings and
        /// so which pair FindBestWindowedMode meets first.
        /// </summary>
        public static Format[] AdapterFormats = null;

        /// <summary>
        /// Maps each AdapterFormats entry to the label shown in the FillDeviceSettings error text,
        /// so lookups by an enumerated adapter format always find a key.
        /// </summary>
        public static Dictionary<Format, string> ColorBits = null;

        public static Format[] BackBufferFormats = null;

        public static DeviceType[] DeviceTypes =
        {
            DeviceType.Hardware, DeviceType.Reference
        };

        public static MultiSampleType[] MultiSampleTypes =
        {
            MultiSampleType.None,
            MultiSampleType.NonMaskable,
            MultiSampleType.TwoSamples,
            MultiSampleType.ThreeSamples,
            MultiSampleType.FourSamples,
            MultiSampleType.FiveSamples,
            MultiSampleType.SixSamples,
            MultiSampleType.SevenSamples,
            MultiSampleType.EightSamples,
            MultiSampleType.NineSamples,
            MultiSampleType.TenSamples,
            MultiSampleType.ElevenSamples,
            MultiSampleType.ThirteenSamples,
            MultiSampleType.TwelveSamples,
            MultiSampleType.FourteenSamples,
            MultiSampleType.FifteenSamples,
            MultiSampleType.SixteenSamples
        };

        /// <summary>
        /// Ordered from most to fewest depth bits, so the first supported format becomes the auto
        /// depth-stencil format.
        /// </summary>
        public static DepthFormat[] DepthFormats =
        {
            DepthFormat.D32,
            DepthFormat.D24X4S4,
            DepthFormat.D24X8,
            DepthFormat.D24S8,
            DepthFormat.D16,
            DepthFormat.D15S1
        };

        public static PresentInterval[] PresentIntervals =
        {
            PresentInterval.Immediate,
            PresentInterval.Default,
            PresentInterval.One,
            PresentInterval.Two,
            PresentInterval.Three,
            PresentInterval.Four
        };

        static Graphics()
        {
            AdapterFormats = new Format[] {
                Format.A2R10G10B10, Format.A1R5G5B5, Format.X1R5G5B5,
                Format.R5G6B5, Format.X8R8G8B8, Format.A8R8G8B8
            };

            // Both fields reference the same array, so changing an element through one changes it
            // for the other.
            BackBufferFormats = AdapterFormats;

            ColorBits = new Dictionary<Format, string>();

            ColorBits.Add(Format.A2R10G10B10, "TrueColor");
            ColorBits.Add(Format.A1R5G5B5, "Color");
            ColorBits.Add(Format.X1R5G5B5, "Color");
            ColorBits.Add(Format.R5G6B5, "Color");
            ColorBits.Add(Format.X8R8G8B8, "TrueColor");
            ColorBits.Add(Format.A8R8G8B8, "TrueColor");
        }
    }
}
