// Stand-in for Managed DirectX 1.1, assembly Microsoft.DirectX.Direct3D.dll (namespace
// Microsoft.DirectX.Direct3D): the device, its adapter enumeration (Manager) and its state. Direct3D is a
// Windows-only renderer and cannot run under Mono, so this is a plain device: Manager reports one working
// adapter (the primary screen, 32-bit colour), and the Device keeps what it is given (viewport,
// transforms, render, sampler and light states, material, stream source, textures) and draws nothing.
// Only the members the program calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType
    {
        Hardware = 1,
        Reference = 2
    }

    [Flags]
    public enum CreateFlags
    {
        FpuPreserve = 0x02,
        SoftwareVertexProcessing = 0x20,
        HardwareVertexProcessing = 0x40,
        MixedVertexProcessing = 0x80
    }

    public enum Format
    {
        A8R8G8B8 = 21,
        X8R8G8B8 = 22,
        R5G6B5 = 23,
        X1R5G5B5 = 24,
        A1R5G5B5 = 25,
        A2R10G10B10 = 35
    }

    public enum DepthFormat
    {
        D32 = 71,
        D15S1 = 73,
        D24S8 = 75,
        D24X8 = 77,
        D24X4S4 = 79,
        D16 = 80
    }

    public enum MultiSampleType
    {
        None = 0,
        NonMaskable = 1,
        TwoSamples = 2,
        ThreeSamples = 3,
        FourSamples = 4,
        FiveSamples = 5,
        SixSamples = 6,
        SevenSamples = 7,
        EightSamples = 8,
        NineSamples = 9,
        TenSamples = 10,
        ElevenSamples = 11,
        TwelveSamples = 12,
        ThirteenSamples = 13,
        FourteenSamples = 14,
        FifteenSamples = 15,
        SixteenSamples = 16
    }

    [Flags]
    public enum PresentInterval
    {
        Default = 0,
        One = 1,
        Two = 2,
        Three = 4,
        Four = 8,
        Immediate = unchecked((int) 0x80000000)
    }

    [Flags]
    public enum PresentFlag
    {
        DiscardDepthStencil = 2
    }

    public enum SwapEffect
    {
        Discard = 1
    }

    public enum ResourceType
    {
        Surface = 1
    }

    [Flags]
    public enum Usage
    {
        DepthStencil = 0x02,
        WriteOnly = 0x08,
        Dynamic = 0x200
    }

    [Flags]
    public enum ClearFlags
    {
        Target = 1,
        ZBuffer = 2
    }

    public enum Cull
    {
        None = 1,
        CounterClockwise = 3
    }

    public enum FillMode
    {
        WireFrame = 2,
        Solid = 3
    }

    public enum ShadeMode
    {
        Gouraud = 2
    }

    public enum LightType
    {
        Directional = 3
    }

    public enum TextureFilter
    {
        Point = 1,
        Linear = 2
    }

    public enum Blend
    {
        Zero = 1,
        One = 2,
        SourceAlpha = 5,
        InvSourceAlpha = 6
    }

    public enum RenderStates
    {
        PointSize = 154
    }

    [Flags]
    public enum WrapCoordinates
    {
        Zero = 1
    }

    /// <summary>The part of the render target drawn to; depths run from MinZ to MaxZ.</summary>
    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinZ;
        public float MaxZ;
    }

    public struct DisplayMode
    {
        public int Width;
        public int Height;
        public int RefreshRate;
        public Format Format;
    }

    public struct DeviceCaps
    {
        public bool SupportsHardwareTransformAndLight;
    }

    public struct Caps
    {
        public DeviceCaps DeviceCaps;
        public PresentInterval PresentationIntervals;
        public int MaxVertexIndex;
        public int MaxPrimitiveCount;
    }

    public class PresentParameters
    {
        public bool Windowed;
        public SwapEffect SwapEffect;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
        public int BackBufferCount;
        public Format BackBufferFormat;
        public int BackBufferWidth;
        public int BackBufferHeight;
        public IntPtr DeviceWindowHandle;
        public int FullScreenRefreshRateInHz;
        public MultiSampleType MultiSample;
        public int MultiSampleQuality;
        public PresentFlag PresentFlag;
        public PresentInterval PresentationInterval;
    }

    public class AdapterDetails
    {
        public string Description;
    }

    /// <summary>The display modes of one adapter, by format.</summary>
    public class DisplayModeCollection
    {
        private readonly DisplayMode[] modes;

        internal DisplayModeCollection(DisplayMode[] modes)
        {
            this.modes = modes;
        }

        public IEnumerable<DisplayMode> this[Format format]
        {
            get
            {
                List<DisplayMode> list = new List<DisplayMode>();
                foreach (DisplayMode mode in modes)
                {
                    if (mode.Format == format)
                    {
                        list.Add(mode);
                    }
                }
                return list;
            }
        }
    }

    public class AdapterInformation
    {
        private readonly int adapter;
        private readonly AdapterDetails information;
        private readonly DisplayMode currentDisplayMode;

        internal AdapterInformation(int adapter, AdapterDetails information, DisplayMode currentDisplayMode)
        {
            this.adapter = adapter;
            this.information = information;
            this.currentDisplayMode = currentDisplayMode;
        }

        public int Adapter
        {
            get { return adapter; }
        }

        public AdapterDetails Information
        {
            get { return information; }
        }

        public DisplayMode CurrentDisplayMode
        {
            get { return currentDisplayMode; }
        }

        /// <summary>The stand-in adapter offers only the desktop's current mode.</summary>
        public DisplayModeCollection SupportedDisplayModes
        {
            get { return new DisplayModeCollection(new DisplayMode[] { currentDisplayMode }); }
        }
    }

    public class AdapterListCollection : IEnumerable
    {
        private readonly AdapterInformation[] adapters;

        internal AdapterListCollection(AdapterInformation[] adapters)
        {
            this.adapters = adapters;
        }

        public int Count
        {
            get { return adapters.Length; }
        }

        public AdapterInformation this[int index]
        {
            get { return adapters[index]; }
        }

        public AdapterInformation Default
        {
            get { return adapters[0]; }
        }

        public IEnumerator GetEnumerator()
        {
            return adapters.GetEnumerator();
        }
    }

    /// <summary>
    /// The adapters and what they support. The stand-in has one adapter, the primary screen in 32-bit
    /// colour (X8R8G8B8), offering hardware and reference devices with X8R8G8B8/A8R8G8B8 back buffers,
    /// D16/D24X8/D24S8 depth buffers, no multisampling, and immediate or one-per-refresh presents.
    /// </summary>
    public static class Manager
    {
        private const Format DesktopFormat = Format.X8R8G8B8;

        private static AdapterListCollection adapters;

        public static AdapterListCollection Adapters
        {
            get
            {
                if (adapters == null)
                {
                    Rectangle screen = Screen.PrimaryScreen != null ? Screen.PrimaryScreen.Bounds : new Rectangle(0, 0, 1024, 768);
                    DisplayMode mode = new DisplayMode();
                    mode.Width = screen.Width;
                    mode.Height = screen.Height;
                    mode.RefreshRate = 60;
                    mode.Format = DesktopFormat;
                    AdapterDetails details = new AdapterDetails();
                    details.Description = "Managed DirectX stand-in adapter";
                    adapters = new AdapterListCollection(new AdapterInformation[] { new AdapterInformation(0, details, mode) });
                }
                return adapters;
            }
        }

        private static bool IsBackBufferFormat(Format format)
        {
            return (format == Format.X8R8G8B8) || (format == Format.A8R8G8B8);
        }

        private static bool IsDepthFormat(DepthFormat format)
        {
            return (format == DepthFormat.D16) || (format == DepthFormat.D24X8) || (format == DepthFormat.D24S8);
        }

        private static bool IsAdapter(int adapter)
        {
            return (adapter >= 0) && (adapter < Adapters.Count);
        }

        public static bool CheckDeviceType(int adapter, DeviceType checkType, Format displayFormat, Format backBufferFormat, bool windowed)
        {
            return IsAdapter(adapter) && (displayFormat == DesktopFormat)
                && (windowed ? IsBackBufferFormat(backBufferFormat) : (backBufferFormat == displayFormat));
        }

        public static bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, DepthFormat checkFormat)
        {
            return IsAdapter(adapter) && (adapterFormat == DesktopFormat) && ((usage & Usage.DepthStencil) != 0)
                && (resourceType == ResourceType.Surface) && IsDepthFormat(checkFormat);
        }

        public static bool CheckDepthStencilMatch(int adapter, DeviceType deviceType, Format adapterFormat, Format renderTargetFormat, DepthFormat depthStencilFormat)
        {
            return IsAdapter(adapter) && (adapterFormat == DesktopFormat) && IsBackBufferFormat(renderTargetFormat) && IsDepthFormat(depthStencilFormat);
        }

        public static bool CheckDeviceMultiSampleType(int adapter, DeviceType deviceType, Format surfaceFormat, bool windowed, MultiSampleType multiSampleType, out int result, out int qualityLevels)
        {
            bool supported = IsAdapter(adapter) && IsBackBufferFormat(surfaceFormat) && (multiSampleType == MultiSampleType.None);
            result = supported ? 0 : -2005530516; // D3DERR_NOTAVAILABLE
            qualityLevels = supported ? 1 : 0;
            return supported;
        }

        public static Caps GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            if (!IsAdapter(adapter))
            {
                throw new InvalidCallException();
            }
            Caps caps = new Caps();
            caps.DeviceCaps.SupportsHardwareTransformAndLight = true;
            caps.PresentationIntervals = PresentInterval.Immediate | PresentInterval.One;
            caps.MaxVertexIndex = 0xFFFFFF;
            caps.MaxPrimitiveCount = 0xFFFFF;
            return caps;
        }
    }

    public class Transforms
    {
        public Matrix World = Matrix.Identity;
        public Matrix View = Matrix.Identity;
        public Matrix Projection = Matrix.Identity;
    }

    /// <summary>Render states, kept as set; the defaults are Direct3D's.</summary>
    public class RenderStateManager
    {
        public bool Lighting = true;
        public Cull CullMode = Cull.CounterClockwise;
        public FillMode FillMode = FillMode.Solid;
        public bool ZBufferEnable;
        public float DepthBias;
        public float SlopeScaleDepthBias;
        public Color Ambient = Color.FromArgb(0);
        public bool NormalizeNormals;
        public ShadeMode ShadeMode = ShadeMode.Gouraud;
        public bool SpecularEnable;
        public bool AlphaBlendEnable;
        public Blend SourceBlend = Blend.One;
        public Blend DestinationBlend = Blend.Zero;
        public Blend AlphaSourceBlend = Blend.One;
        public WrapCoordinates Wrap0;
        public float PointSize = 1f;
    }

    public class SamplerStateManager
    {
        public TextureFilter MinFilter = TextureFilter.Point;
        public TextureFilter MagFilter = TextureFilter.Point;
    }

    public class SamplerStateManagerCollection
    {
        private readonly SamplerStateManager[] samplers = new SamplerStateManager[16];

        public SamplerStateManager this[int index]
        {
            get
            {
                if (samplers[index] == null)
                {
                    samplers[index] = new SamplerStateManager();
                }
                return samplers[index];
            }
        }
    }

    /// <summary>The colour as four floats, 0..1.</summary>
    public struct ColorValue
    {
        public float Red;
        public float Green;
        public float Blue;
        public float Alpha;

        public static ColorValue FromColor(Color color)
        {
            ColorValue value;
            value.Red = color.R / 255f;
            value.Green = color.G / 255f;
            value.Blue = color.B / 255f;
            value.Alpha = color.A / 255f;
            return value;
        }

        internal Color ToColor()
        {
            return Color.FromArgb(ToByte(Alpha), ToByte(Red), ToByte(Green), ToByte(Blue));
        }

        private static int ToByte(float f)
        {
            return (int) Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
        }
    }

    /// <summary>One light of the device; Update() hands the values set to the device.</summary>
    public class Light
    {
        public LightType Type = LightType.Directional;
        public Vector3 Direction;
        public ColorValue DiffuseColor;
        public ColorValue SpecularColor;
        public bool Enabled;

        public Color Diffuse
        {
            get { return DiffuseColor.ToColor(); }
            set { DiffuseColor = ColorValue.FromColor(value); }
        }

        public Color Specular
        {
            get { return SpecularColor.ToColor(); }
            set { SpecularColor = ColorValue.FromColor(value); }
        }

        public void Update()
        {
        }
    }

    public class LightsCollection
    {
        private readonly Dictionary<int, Light> lights = new Dictionary<int, Light>();

        public Light this[int index]
        {
            get
            {
                Light light;
                if (!lights.TryGetValue(index, out light))
                {
                    light = new Light();
                    lights[index] = light;
                }
                return light;
            }
        }
    }

    /// <summary>
    /// The Direct3D device on a window. A plain stand-in: it keeps the states, transforms, viewport and
    /// data it is given, and draws nothing. Like Managed DirectX it follows the window: a resize raises
    /// DeviceResizing and, unless cancelled, resets the device to the new client size (DeviceLost, then
    /// DeviceReset, with the viewport covering the new back buffer).
    /// </summary>
    public class Device : IDisposable
    {
        private readonly Control renderWindow;
        private PresentParameters presentParameters;
        private readonly Caps caps;
        private readonly Transforms transform = new Transforms();
        private readonly RenderStateManager renderState = new RenderStateManager();
        private readonly SamplerStateManagerCollection samplerState = new SamplerStateManagerCollection();
        private readonly LightsCollection lights = new LightsCollection();
        private readonly Dictionary<int, VertexBuffer> streams = new Dictionary<int, VertexBuffer>();
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private Viewport viewport;
        private Material material;
        private VertexFormats vertexFormat;
        private bool disposed;

        public event EventHandler DeviceReset;
        public event EventHandler DeviceLost;
        public event CancelEventHandler DeviceResizing;
        public event EventHandler Disposing;

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
        {
            if ((adapter < 0) || (adapter >= Manager.Adapters.Count) || (renderWindow == null)
                || (presentationParameters == null) || (presentationParameters.Length == 0) || (presentationParameters[0] == null))
            {
                throw new InvalidCallException();
            }
            this.renderWindow = renderWindow;
            this.caps = Manager.GetDeviceCaps(adapter, deviceType);
            ApplyPresentParameters(presentationParameters[0]);
            renderWindow.Resize += OnRenderWindowResize;
        }

        private void ApplyPresentParameters(PresentParameters parameters)
        {
            presentParameters = parameters;
            // A zero back-buffer size means "the client area of the window", as in Direct3D.
            Size client = renderWindow.ClientSize;
            int width = parameters.BackBufferWidth != 0 ? parameters.BackBufferWidth : Math.Max(1, client.Width);
            int height = parameters.BackBufferHeight != 0 ? parameters.BackBufferHeight : Math.Max(1, client.Height);
            viewport = new Viewport();
            viewport.Width = width;
            viewport.Height = height;
            viewport.MinZ = 0f;
            viewport.MaxZ = 1f;
            renderState.ZBufferEnable = parameters.EnableAutoDepthStencil;
        }

        private void OnRenderWindowResize(object sender, EventArgs e)
        {
            if (disposed)
            {
                return;
            }
            CancelEventArgs args = new CancelEventArgs();
            if (DeviceResizing != null)
            {
                DeviceResizing(this, args);
            }
            Size client = renderWindow.ClientSize;
            if (!args.Cancel && (client.Width > 0) && (client.Height > 0))
            {
                Reset(presentParameters);
            }
        }

        public void Reset(params PresentParameters[] presentationParameters)
        {
            if (disposed)
            {
                throw new InvalidCallException();
            }
            if (DeviceLost != null)
            {
                DeviceLost(this, EventArgs.Empty);
            }
            ApplyPresentParameters(presentationParameters[0]);
            if (DeviceReset != null)
            {
                DeviceReset(this, EventArgs.Empty);
            }
        }

        /// <summary>The stand-in device is never lost: result is 0 (D3D_OK) and the answer true.</summary>
        public bool CheckCooperativeLevel(out int result)
        {
            result = 0;
            return !disposed;
        }

        public Viewport Viewport
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public Transforms Transform
        {
            get { return transform; }
        }

        public RenderStateManager RenderState
        {
            get { return renderState; }
        }

        public SamplerStateManagerCollection SamplerState
        {
            get { return samplerState; }
        }

        public LightsCollection Lights
        {
            get { return lights; }
        }

        public Material Material
        {
            get { return material; }
            set { material = value; }
        }

        public VertexFormats VertexFormat
        {
            get { return vertexFormat; }
            set { vertexFormat = value; }
        }

        public Caps DeviceCaps
        {
            get { return caps; }
        }

        public void SetRenderState(RenderStates state, float value)
        {
            if (state == RenderStates.PointSize)
            {
                renderState.PointSize = value;
            }
        }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
        {
            streams[streamNumber] = streamData;
        }

        public void SetTexture(int stage, Texture texture)
        {
            textures[stage] = texture;
        }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        public void Present()
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData)
        {
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            if (Disposing != null)
            {
                Disposing(this, EventArgs.Empty);
            }
            disposed = true;
            renderWindow.Resize -= OnRenderWindowResize;
        }
    }

    public class Direct3DXException : DirectXException
    {
        public Direct3DXException()
        {
        }

        public Direct3DXException(string message)
            : base(message)
        {
        }
    }

    public class DeviceLostException : DirectXException
    {
    }

    public class DeviceNotResetException : DirectXException
    {
    }

    public class DriverInternalErrorException : DirectXException
    {
    }

    public class InvalidCallException : DirectXException
    {
    }
}
