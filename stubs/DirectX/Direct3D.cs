// Stand-in for Managed DirectX 9 (Microsoft.DirectX, Microsoft.DirectX.Direct3D), which is Windows
// only: a renderer is not rebuilt here. Only the members Wiisplash calls. The device keeps its
// state, records the points drawn from point lists, and Present paints the points recorded since
// Clear into the device's window with System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware, Reference, Software }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
    public enum Format { Unknown }
    public enum SwapEffect { Discard = 1, Flip, Copy }
    public enum DepthFormat { D16 = 80 }
    public enum PresentInterval { Default = 0, Immediate = unchecked((int)0x80000000) }
    public enum Cull { None = 1, Clockwise, CounterClockwise }
    public enum FillMode { Point = 1, WireFrame, Solid }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }
    public enum PrimitiveType { PointList = 1 }
    [Flags] public enum VertexFormats { Transformed = 4, Diffuse = 64 }
    [Flags] public enum Usage { None = 0, WriteOnly = 8, Dynamic = 512 }
    public enum Pool { Default, Managed, SystemMemory }
    [Flags] public enum LockFlags { None = 0 }

    public class PresentParameters
    {
        public Format BackBufferFormat;
        public SwapEffect SwapEffect;
        public bool Windowed;
        public bool EnableAutoDepthStencil;
        public DepthFormat AutoDepthStencilFormat;
        public PresentInterval PresentationInterval;
    }

    public class DeviceCaps
    {
        /// <summary>
        /// Always false in this stub, while the real caps report what the adapter supports.
        /// </summary>
        public bool SupportsHardwareTransformAndLight { get { return false; } }
    }

    public class Caps
    {
        public DeviceCaps DeviceCaps { get { return new DeviceCaps(); } }
    }

    public class AdapterInformation
    {
        public int Adapter { get { return 0; } }
    }

    public class AdapterListCollection
    {
        public AdapterInformation Default { get { return new AdapterInformation(); } }
    }

    public static class Manager
    {
        public static AdapterListCollection Adapters { get { return new AdapterListCollection(); } }

        public static Caps GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            return new Caps();
        }
    }

    public class RenderStates
    {
        public bool ZBufferEnable;
        public bool Lighting;
        public Cull CullMode;
        public float PointSize = 1;
        public FillMode FillMode = FillMode.Solid;
    }

    public static class CustomVertex
    {
        public struct TransformedColored
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse;
            public Vector4 Position;
            public int Color;
        }
    }

    public class VertexBuffer
    {
        internal CustomVertex.TransformedColored[] data = new CustomVertex.TransformedColored[0];

        public VertexBuffer(Type vertexType, int numVerts, Device device, Usage usage, VertexFormats format, Pool pool) { }

        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
            this.data = (CustomVertex.TransformedColored[])((CustomVertex.TransformedColored[])data).Clone();
        }
    }

    public class Device
    {
        private readonly Control window;
        private readonly List<CustomVertex.TransformedColored> points = new List<CustomVertex.TransformedColored>();
        private Color clearColor = Color.Black;
        private VertexBuffer streamSource;

        /// <summary>
        /// Never raised in this stub, whereas the real device raises it after a reset.
        /// </summary>
        public event EventHandler DeviceReset;
        public RenderStates RenderState = new RenderStates();
        public VertexFormats VertexFormat;

        /// <summary>
        /// Only the window is kept here; adapter, type, flags and presentation parameters are
        /// ignored, unlike the real constructor, which creates a device from them.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
        {
            window = renderWindow;
        }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
            points.Clear();
            clearColor = color;
        }

        /// <summary>
        /// Both do nothing here and drawing works outside them, unlike Direct3D, where draw calls
        /// belong between BeginScene and EndScene.
        /// </summary>
        public void BeginScene() { }

        public void EndScene() { }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
        {
            streamSource = streamData;
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            CustomVertex.TransformedColored[] data = streamSource.data;
            for (int i = startVertex; i < startVertex + primitiveCount && i < data.Length; i++)
                points.Add(data[i]);
        }

        public void Present()
        {
            int width = window.ClientSize.Width, height = window.ClientSize.Height;
            if (width <= 0 || height <= 0)
                return;
            int[] pixels = new int[width * height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = clearColor.ToArgb();
            // PointSize is the only render state this stub uses; the z-buffer, lighting, cull and
            // fill mode settings that Direct3D applies are ignored.
            int size = Math.Max(1, (int)RenderState.PointSize);
            foreach (CustomVertex.TransformedColored point in points)
            {
                for (int y = (int)point.Position.Y; y < (int)point.Position.Y + size; y++)
                    for (int x = (int)point.Position.X; x < (int)point.Position.X + size; x++)
                        if (x >= 0 && y >= 0 && x < width && y < height)
                            pixels[y * width + x] = point.Color | unchecked((int)0xFF000000);
            }
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
                Marshal.Copy(pixels, 0, bits.Scan0, pixels.Length);
                bitmap.UnlockBits(bits);
                using (Graphics graphics = window.CreateGraphics())
                    graphics.DrawImageUnscaled(bitmap, 0, 0);
            }
        }
    }
}
