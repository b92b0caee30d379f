/*
 * Enumerates the Direct3D adapters, device types and formats the machine supports, then chooses
 * one windowed configuration and builds device settings from it. Initialize drives everything.
 * CheckAllAdapters fills m_adapterList with one AdapterEnum per adapter, each holding its sorted
 * display modes and DeviceEnum entries whose SettingsList items carry the accepted depth,
 * multisample, vertex processing and present interval options. try_compatible_device asks
 * FindBestDeviceSetting for a match and copies the first entry of each option list into
 * PresentParameters. The order of the static arrays therefore decides which option wins.
 * Initialize must run before CurrentSettings or WindowedSettings is read.
 */
using Microsoft.DirectX.Direct3D;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class Graphics
    {
        /// <summary>
        /// Filled by CheckAllAdapters in Manager.Adapters order and searched by
        /// FindBestDeviceSetting and try_compatible_device. It is never cleared, so each Initialize
        /// call appends every adapter again.
        /// </summary>
        private List<AdapterEnum> m_adapterList;
        /// <summary>
        /// Built by try_compatible_device during Initialize. The WindowedSettings setter can
        /// replace it without touching m_currentSettings.
        /// </summary>
        private DeviceSettings m_windowedSettings;
        /// <summary>
        /// Refers to the same object as m_windowedSettings after Initialize. The CurrentSettings
        /// getter hands out clones of it.
        /// </summary>
        private DeviceSettings m_currentSettings;
        private Control m_displayControl;
        /// <summary>
        /// Read from adapter 0 only. FindBestDeviceSetting requires a setting's adapter format to
        /// equal this Format, whichever adapter the setting belongs to.
        /// </summary>
        private DisplayMode m_adapterDisplayMode;
        private bool m_windowed;

        public Graphics()
        {
            m_adapterList = new List<AdapterEnum>();
            m_windowedSettings = null;
            m_currentSettings = null;
            m_displayControl = null;
        }

        #region forças estáticas para o DirectXForm
        /// <summary>
        /// Candidate adapter formats. CheckAllDeviceSettingFormats walks them in this order, so
        /// that is the order in which settings are recorded and later searched.
        /// </summary>
        public static Format[] AdapterFormats = new[]
        {
            Format.A2R10G10B10,
            Format.A1R5G5B5,
            Format.X1R5G5B5,
            Format.R5G6B5,
            Format.X8R8G8B8,
            Format.A8R8G8B8
        };

        /// <summary>
        /// Labels used only in try_compatible_device's error text. There is a key for every
        /// AdapterFormats entry, so indexing by a setting's adapter format always finds one.
        /// </summary>
        public static Dictionary<Format, string> ColorBits = new Dictionary<Format, string>
        {
            {Format.A2R10G10B10, "Full Color (32 Bit)"},
            {Format.A1R5G5B5, "High Color (16 Bit)"},
            {Format.X1R5G5B5, "High Color (16 Bit)"},
            {Format.R5G6B5, "High Color (16 Bit)"},
            {Format.X8R8G8B8, "Full Color (32 Bit)"},
            {Format.A8R8G8B8, "Full Color (32 Bit)"},
        };

        /// <summary>
        /// This is the same array instance as AdapterFormats, so every pairing of adapter format
        /// and back buffer format (6 x 6 = 36) is tested per device type.
        /// </summary>
        public static Format[] BackBufferFormats = AdapterFormats;

        /// <summary>
        /// Hardware is listed first, so for each adapter its DeviceEnum comes before Reference in
        /// DeviceEnumList.
        /// </summary>
        public static DeviceType[] DeviceTypes = new[]
        {
            DeviceType.Hardware,
            DeviceType.Reference
        };

        /// <summary>
        /// None comes first, so when the device accepts it, MultiSampleTypeList[0] is None and
        /// try_compatible_device chooses no multisampling.
        /// </summary>
        public static MultiSampleType[] MultiSampleTypes = new[]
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
        /// Checked and kept in this order, so the first format passing both depth checks becomes
        /// the auto depth stencil format. For example, D32 wins over D24X8 when both pass.
        /// </summary>
        public static DepthFormat[] DepthFormats = new[]
        {
            DepthFormat.D32,
            DepthFormat.D24X4S4,
            DepthFormat.D24X8,
            DepthFormat.D24S8,
            DepthFormat.D16,
            DepthFormat.D15S1
        };

        /// <summary>
        /// Immediate comes first, so it heads PresentIntervalList when the caps include it;
        /// otherwise Default does.
        /// </summary>
        public static PresentInterval[] PresentIntervals = new[]
        {
            PresentInterval.Immediate,
            PresentInterval.Default,
            PresentInterval.One,
            PresentInterval.Two,
            PresentInterval.Three,
            PresentInterval.Four
        };

        #endregion

        /// <summary>
        /// Metodo principal que faz a verificação do adaptador para utilizações de todas as configurações possiveis suportadas pelo os adaptadores montados.
        /// </summary>
        /// <param name="windowed">Determina se será full screen ou usará uma janela.</param>
        /// <param name="deviceType">O tipo de dispositivo que será utlizado para rendenrização</param>
        /// <param name="control">O controle que será utilizado para a janela, caso seja uma janela.</param>
        public void Initialize(bool windowed, DeviceType deviceType, Control control)
        {
            m_windowed = windowed;
            m_displayControl = control;
            // Only adapter 0's desktop mode is read, and it becomes the format every chosen
            // setting must match.
            m_adapterDisplayMode = Manager.Adapters[0].CurrentDisplayMode;

            // Must run before try_compatible_device, which searches the m_adapterList this call
            // fills.
            this.CheckAllAdapters();

            // Throws DirectXException when no suitable windowed setting exists; both settings
            // fields then keep their previous values (null on the first call).
            m_windowedSettings = try_compatible_device(deviceType);

            // Both fields now share one object; only the getters clone it.
            m_currentSettings = m_windowedSettings;
        }

        /// <summary>
        /// Encontra o adaptador atual e adiciona a combo de adaptadores.
        /// </summary>
        private void CheckAllAdapters()
        {
            AdapterEnum adapterEnum;
            // One AdapterEnum is added per adapter, even one that ends up with no DeviceEnum
            // entries.
            foreach (AdapterInformation info in Manager.Adapters)
            {
                adapterEnum = new AdapterEnum();
                adapterEnum.AdapterOrdinal = (uint)info.Adapter;
                adapterEnum.AdapterInformation = info;
                adapterEnum.Description = info.Information.Description;

                CheckAllDisplayModeFormats(info, adapterEnum);
                // Device types that produce no settings are left out of DeviceEnumList.
                CheckAllAdapterDeviceTypes(adapterEnum);
                m_adapterList.Add(adapterEnum);
            }
        }

        /// <summary>
        /// Verifica todos os modos de dispylay disponiveis para formatos de adaptador padrões AdapterFormats.
        /// </summary>
        /// <param name="info">informações sobre o adaptador</param>
        /// <param name="adapterEnum">enumeração do adaptador para adicionar para.</param>
        /// <returns>lista de formator suportados pelo adaptador</returns>
        private List<Format> CheckAllDisplayModeFormats(AdapterInformation info, AdapterEnum adapterEnum)
        {
            // Collects each distinct display mode format in first-seen order; the caller in this
            // class ignores the returned list.
            List<Format> validDepthFormats = new List<Format>();

            for (int i = 0; i < AdapterFormats.Length; i++)
            {
                // Returns only the modes of one format, so a format the adapter lacks contributes
                // nothing.
                foreach (DisplayMode mode in info.SupportedDisplayModes[AdapterFormats[i]])
                {
                    adapterEnum.DisplayModeList.Add(mode);
                    if (!validDepthFormats.Contains(mode.Format))
                        validDepthFormats.Add(mode.Format);
                }
            }

            DisplayModeSorter sorter = new DisplayModeSorter();
            // Sorting happens once after all formats are gathered, so modes of different formats
            // share a single order defined by DisplayModeSorter.
            adapterEnum.DisplayModeList.Sort(sorter);

            return validDepthFormats;
        }

        /// <summary>
        /// Checka todos os Direct3D device Types disponiveis, suportados pelo adaptadores.
        /// </summary>
        /// <param name="adapterEnum"></param>
        private void CheckAllAdapterDeviceTypes(AdapterEnum adapterEnum)
        {
            DeviceEnum deviceEnum;
            foreach (DeviceType objDeviceType in DeviceTypes)
            {
                deviceEnum = new DeviceEnum();
                deviceEnum.DeviceType = objDeviceType;

                // A failed caps query is swallowed and Capabilities keeps its default value. The
                // CheckDeviceType calls that follow then decide whether this device type keeps any
                // settings.
                try { deviceEnum.Capabilities = Manager.GetDeviceCaps((int)adapterEnum.AdapterOrdinal, deviceEnum.DeviceType); }
                catch (Microsoft.DirectX.DirectXException) { }

                CheckAllDeviceSettingFormats(deviceEnum, adapterEnum);

                if (deviceEnum.SettingsList.Count > 0)
                    adapterEnum.DeviceEnumList.Add(deviceEnum);
            }
        }

        /// <summary>
        /// Checka todas as configurações de dispositivo formatos para AdapterFormats
        /// </summary>
        /// <param name="deviceEnum">The device enum to add settings to.  This will go into the devicelist of the adapter enum.</param>
        /// <param name="adapterEnum">This is just passed into the DeviceSettings enum used to store this adapters information</param>
        private void CheckAllDeviceSettingFormats(DeviceEnum deviceEnum, AdapterEnum adapterEnum)
        {
            DeviceSettingsEnum setting;

            foreach (Format af in AdapterFormats)
            {
                foreach (Format bbf in BackBufferFormats)
                {
                    // With a bound of 1, only windowed == 0 runs, so only windowed settings
                    // (bWindowed true) are enumerated.
                    for (int windowed = 0; windowed < 1; windowed++)
                    {
                        bool bWindowed = windowed == 0 ? true : false;
                        // Each combination that passes gets all four option lists filled before it
                        // is stored.
                        if (Manager.CheckDeviceType((int)adapterEnum.AdapterOrdinal, deviceEnum.DeviceType, af, bbf, bWindowed))
                        {
                            setting = new DeviceSettingsEnum();
                            setting.AdapterInformation = adapterEnum;
                            setting.DeviceInformation = deviceEnum;
                            setting.AdapterOrdinal = adapterEnum.AdapterOrdinal;
                            setting.DeviceType = deviceEnum.DeviceType;
                            setting.AdapterFormat = af;
                            setting.BackBufferFormat = bbf;
                            setting.IsWindowed = bWindowed;

                            // These four calls each fill their own list on the setting. The vertex
                            // processing and present interval checks read Capabilities, which
                            // CheckAllAdapterDeviceTypes assigned before calling this method.
                            CheckAllDepthStencilFormats(setting);
                            CheckAllMultiSampleTypeFormats(setting);
                            CheckAllVertexProcessingTypes(setting);
                            CheckAllPresentIntervals(setting);
                            deviceEnum.SettingsList.Add(setting);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Faz uma checagem em busca de depth stencils válidos para um dispositivo com as configurações em DeviceSettingsEnum
        /// e DepthFormats.
        /// </summary>
        /// <param name="deviceSettings">Device settings to use as a basis for the enumeration.</param>
        private void CheckAllDepthStencilFormats(DeviceSettingsEnum deviceSettings)
        {
            foreach (DepthFormat df in DepthFormats)
            {
                // First check: the depth format works as a depth stencil surface with this adapter
                // format.
                if (Manager.CheckDeviceFormat((int)deviceSettings.AdapterOrdinal, deviceSettings.DeviceType,
                    deviceSettings.AdapterFormat, Usage.DepthStencil, ResourceType.Surface, df))
                {
                    // Second check: the depth format is compatible with this back buffer format. A
                    // format is kept only if both checks pass.
                    if (Manager.CheckDepthStencilMatch((int)deviceSettings.AdapterOrdinal, deviceSettings.DeviceType,
                        deviceSettings.AdapterFormat, deviceSettings.BackBufferFormat, df))
                    {
                        deviceSettings.DepthStencilFormatList.Add(df);
                    }
                }
            }
        }

        private void CheckAllMultiSampleTypeFormats(DeviceSettingsEnum deviceEnum)
        {
            foreach (MultiSampleType mst in MultiSampleTypes)
            {
                int quality;
                int conflict;
                // Tested against the back buffer format and windowed flag. The last out value is
                // stored at the same index as its type, so MultiSampleTypeList and
                // MultiSampleQualityList stay parallel.
                if (Manager.CheckDeviceMultiSampleType((int)deviceEnum.AdapterOrdinal, deviceEnum.DeviceType,
                    deviceEnum.BackBufferFormat, deviceEnum.IsWindowed, mst, out conflict, out quality))
                {
                    deviceEnum.MultiSampleTypeList.Add(mst);
                    deviceEnum.MultiSampleQualityList.Add(quality);
                }
            }
        }

        private void CheckAllVertexProcessingTypes(DeviceSettingsEnum deviceEnum)
        {
            DeviceCaps caps = deviceEnum.DeviceInformation.Capabilities.DeviceCaps;
            // Hardware and then mixed processing are added first when T&L is supported, so
            // VertexProcessingTypeList[0] is HardwareVertexProcessing there and
            // SoftwareVertexProcessing otherwise.
            if (caps.SupportsHardwareTransformAndLight)
            {
                deviceEnum.VertexProcessingTypeList.Add(CreateFlags.HardwareVertexProcessing);
                deviceEnum.VertexProcessingTypeList.Add(CreateFlags.MixedVertexProcessing);
            }

            // Software processing is always added, so this list never ends up empty.
            deviceEnum.VertexProcessingTypeList.Add(CreateFlags.SoftwareVertexProcessing);
        }

        private void CheckAllPresentIntervals(DeviceSettingsEnum deviceEnum)
        {
            foreach (PresentInterval pi in PresentIntervals)
            {
                //in windowed mode, only one and immediate are allowed
                if (deviceEnum.IsWindowed)
                {
                    switch (pi)
                    {
                        case PresentInterval.Two:
                        case PresentInterval.Three:
                        case PresentInterval.Four:
                            continue;
                    }
                }

                // Default is added without any capability check.
                if (pi == PresentInterval.Default)
                    deviceEnum.PresentIntervalList.Add(pi);
                // Bit test against the caps mask. For example, caps holding Immediate and One add
                // both, in array order.
                if ((deviceEnum.DeviceInformation.Capabilities.PresentationIntervals & pi) != 0)
                    deviceEnum.PresentIntervalList.Add(pi);
            }
        }

        /// <summary>
        /// Searches only windowed settings of the requested device type whose adapter format equals
        /// the adapter 0 desktop format. It returns the first one whose back buffer format equals
        /// its adapter format, or else the first match of any back buffer format. It returns null
        /// when nothing matches.
        /// </summary>
        private DeviceSettingsEnum FindBestDeviceSetting(DeviceType deviceType)
        {
            DeviceSettingsEnum result = null;
            bool FoundAdapterOrdinalAndType = false;


            // Order of the search is adapters, then device types, then AdapterFormats, then
            // BackBufferFormats, so the earliest qualifying entry in that order wins.
            foreach (AdapterEnum adapterEnum in m_adapterList)
            {

                foreach (DeviceEnum deviceEnum in adapterEnum.DeviceEnumList)
                {
                    if (deviceEnum.DeviceType == deviceType)
                    {
                        foreach (DeviceSettingsEnum setting in deviceEnum.SettingsList)
                        {
                            if (setting.IsWindowed &&
                                setting.AdapterFormat == m_adapterDisplayMode.Format)
                            {
                                // Every setting reached here already has the requested DeviceType,
                                // so after the first match only settings with equal adapter and
                                // back buffer formats pass this test.
                                if (result == null
                                    || ((setting.DeviceType == deviceType
                                    && setting.AdapterFormat == setting.BackBufferFormat)
                                    || (result.DeviceType != deviceType
                                    && setting.DeviceType == deviceType)))
                                {

                                    // Once a format-equal setting is stored, the flag freezes
                                    // result. Example with desktop X8R8G8B8: (X8R8G8B8, A8R8G8B8)
                                    // is stored first, (X8R8G8B8, X8R8G8B8) replaces it, and later
                                    // matches are ignored.
                                    if (!FoundAdapterOrdinalAndType)
                                        result = setting;

                                    if (setting.DeviceType == deviceType
                                        && setting.AdapterFormat == setting.BackBufferFormat)
                                        FoundAdapterOrdinalAndType = true;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Turns the best enumerated setting into windowed DeviceSettings. When no setting matches,
        /// it throws DirectXException. If windowed settings of this device type exist with other
        /// formats, the message lists their resolutions; otherwise a shorter message is used.
        /// m_displayControl must be non-null.
        /// </summary>
        private DeviceSettings try_compatible_device(DeviceType deviceType)
        {
            DeviceSettingsEnum devEnum = null;

            devEnum = FindBestDeviceSetting(deviceType);

            if (devEnum == null)
            {
                List<string> deviceInformation = new List<string>();

                foreach (AdapterEnum adapterEnum in m_adapterList)
                {
                    foreach (DeviceEnum deviceEnum in adapterEnum.DeviceEnumList)
                    {
                        if (deviceEnum.DeviceType == deviceType)
                        {
                            foreach (DeviceSettingsEnum setting in deviceEnum.SettingsList)
                            {
                                // Builds one line per distinct width, height and color label, e.g.
                                // "800x600xFull Color (32 Bit)". Contains keeps duplicate
                                // combinations out.
                                if (setting.IsWindowed)
                                    foreach (DisplayMode info in setting.AdapterInformation.DisplayModeList)
                                        if (!deviceInformation.Contains(info.Width + "x" + info.Height + "x" + ColorBits[setting.AdapterFormat] + "\t" + Environment.NewLine))
                                            deviceInformation.Add(info.Width + "x" + info.Height + "x" + ColorBits[setting.AdapterFormat] + "\t" + Environment.NewLine);
                            }
                        }
                    }
                }

                if (deviceInformation.Count > 0)
                {
                    // The desktop format may lie outside ColorBits, so it is checked first and
                    // falls back to the enum name.
                    String currentFormat = ColorBits.ContainsKey(Manager.Adapters.Default.CurrentDisplayMode.Format)
                            ? ColorBits[Manager.Adapters.Default.CurrentDisplayMode.Format] + "\t"
                            : Manager.Adapters.Default.CurrentDisplayMode.Format.ToString() + "\t" + Environment.NewLine;

                    throw new Microsoft.DirectX.DirectXException("O placa de video atual não suporta nenhum dos Tipos de Dispositivos em tempo real, " +
                                "os gráficos requeridos para este progama não poderão ser renderizados adequadamente." + Environment.NewLine +
                                "Placa de Video atual: " + Manager.Adapters.Default.CurrentDisplayMode.Width + "x" +
                                Manager.Adapters.Default.CurrentDisplayMode.Height + "x" + currentFormat + Environment.NewLine + Environment.NewLine +
                                "Resoluções Suportadas:" + Environment.NewLine + Environment.NewLine + string.Concat(deviceInformation.ToArray()) +
                                Environment.NewLine + "Solução 1: Altere a placa de video para um que suporte pelo os metodos D3DX (DirectX 9.0c)."
                                );
                }

                // Reached when no windowed setting of the requested type exists on any adapter.
                throw new Microsoft.DirectX.DirectXException("Não foi possivel encontrar nenhuma placa de video compatível com os serviços D3DX (DirectX 9.0c)");
            }

            DeviceSettings windowedSettings = new DeviceSettings();
            windowedSettings.AdapterFormat = devEnum.AdapterFormat;
            windowedSettings.AdapterOrdinal = devEnum.AdapterOrdinal;

            if (deviceType == DeviceType.Hardware)
            {
                // For hardware devices, takes the first vertex processing entry: hardware
                // processing when T&L is supported, software otherwise.
                windowedSettings.BehaviorFlags = devEnum.VertexProcessingTypeList[0];
            }
            else
            {
                windowedSettings.BehaviorFlags = CreateFlags.SoftwareVertexProcessing;
            }

            windowedSettings.Capabilities = devEnum.DeviceInformation.Capabilities;
            windowedSettings.DeviceType = devEnum.DeviceType;

            windowedSettings.PresentParameters = new PresentParameters();
            // Uses the first depth format that passed both checks; the setting needs at least one
            // entry here, or indexing throws.
            windowedSettings.PresentParameters.AutoDepthStencilFormat = devEnum.DepthStencilFormatList[0];
            windowedSettings.PresentParameters.BackBufferCount = 1;
            // The back buffer takes the adapter format, not devEnum.BackBufferFormat, so a
            // fallback match with a different back buffer format is not carried over.
            windowedSettings.PresentParameters.BackBufferFormat = devEnum.AdapterFormat;
            // Zero width and height let Direct3D size the back buffer from the window's client
            // area in windowed mode.
            windowedSettings.PresentParameters.BackBufferHeight = 0;
            windowedSettings.PresentParameters.BackBufferWidth = 0;
            // Reading Handle needs a non-null control, which is set by Initialize.
            windowedSettings.PresentParameters.DeviceWindowHandle = m_displayControl.Handle;
            windowedSettings.PresentParameters.EnableAutoDepthStencil = true;
            windowedSettings.PresentParameters.FullScreenRefreshRateInHz = 0;
            // Usually None when it is supported. The quality is fixed at 0 below rather than read
            // from MultiSampleQualityList.
            windowedSettings.PresentParameters.MultiSample = devEnum.MultiSampleTypeList[0];
            windowedSettings.PresentParameters.MultiSampleQuality = 0;
            // Immediate if the caps allow it, otherwise Default.
            windowedSettings.PresentParameters.PresentationInterval = devEnum.PresentIntervalList[0];
            windowedSettings.PresentParameters.PresentFlag = Microsoft.DirectX.Direct3D.PresentFlag.DiscardDepthStencil;
            windowedSettings.PresentParameters.SwapEffect = Microsoft.DirectX.Direct3D.SwapEffect.Discard;
            windowedSettings.PresentParameters.Windowed = true;
            return windowedSettings;
        }

        #region getters e setters

        public List<AdapterEnum> Adapters
        {
            get { return m_adapterList; }
        }

        public DeviceSettings CurrentSettings
        {
            // Returns a clone; reading this before Initialize throws because the field is still
            // null.
            get { return (DeviceSettings)m_currentSettings.Clone(); }
        }

        public DeviceSettings WindowedSettings
        {
            // Returns a clone, so changing the returned object does not alter the stored settings.
            get { return (DeviceSettings)m_windowedSettings.Clone(); }
            // Stores the given object itself, not a copy, and leaves CurrentSettings unchanged.
            set { this.m_windowedSettings = value; }
        }
        #endregion
    }
}
