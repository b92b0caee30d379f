// Stand-in for Managed DirectX 1.1, assemblies Microsoft.DirectX.Direct3D.dll and Microsoft.DirectX.Direct3DX.dll
// (namespace Microsoft.DirectX.Direct3D): vertex formats and buffers, meshes, materials, textures, text,
// lines and the D3DX geometry helpers. Buffers and meshes keep real vertex data (so locking, scaling,
// bounding volumes and mesh picking give real results); nothing is drawn. Only the members the program
// calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
    [Flags]
    public enum VertexFormats
    {
        Position = 0x002,
        Transformed = 0x004,
        PositionRhw = 0x004,
        Normal = 0x010,
        Diffuse = 0x040,
        Texture1 = 0x100
    }

    public enum Pool
    {
        Default = 0,
        Managed = 1
    }

    [Flags]
    public enum LockFlags
    {
        None = 0,
        ReadOnly = 0x10,
        Discard = 0x2000
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2
    }

    [Flags]
    public enum MeshFlags
    {
        Managed = 0x220,
        SystemMemory = 0x110
    }

    public enum SpriteFlags
    {
        AlphaBlend = 0x10,
        SortTexture = 0x800
    }

    [Flags]
    public enum DrawTextFormat
    {
        NoClip = 0x100
    }

    public enum FontWeight
    {
        Bold = 700
    }

    public enum CharacterSet
    {
        Ansi = 0
    }

    public enum Precision
    {
        Default = 0
    }

    public enum FontQuality
    {
        ClearTypeNatural = 6
    }

    [Flags]
    public enum PitchAndFamily
    {
        DefaultPitch = 0
    }

    /// <summary>The vertex layouts the program uses, with Direct3D's field order.</summary>
    public struct CustomVertex
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct PositionColored
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse;
            public float X;
            public float Y;
            public float Z;
            public int Color;

            public PositionColored(float xvalue, float yvalue, float zvalue, int c)
            {
                X = xvalue;
                Y = yvalue;
                Z = zvalue;
                Color = c;
            }

            public Vector3 Position
            {
                get { return new Vector3(X, Y, Z); }
                set { X = value.X; Y = value.Y; Z = value.Z; }
            }

            public static int StrideSize
            {
                get { return Marshal.SizeOf(typeof(PositionColored)); }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TransformedColored
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse;
            public float X;
            public float Y;
            public float Z;
            public float Rhw;
            public int Color;

            public TransformedColored(float xvalue, float yvalue, float zvalue, float rhwvalue, int c)
            {
                X = xvalue;
                Y = yvalue;
                Z = zvalue;
                Rhw = rhwvalue;
                Color = c;
            }

            public Vector4 Position
            {
                get { return new Vector4(X, Y, Z, Rhw); }
                set { X = value.X; Y = value.Y; Z = value.Z; Rhw = value.W; }
            }

            public static int StrideSize
            {
                get { return Marshal.SizeOf(typeof(TransformedColored)); }
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PositionNormal
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Normal;
            public float X;
            public float Y;
            public float Z;
            public float Nx;
            public float Ny;
            public float Nz;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PositionNormalTextured
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Normal | VertexFormats.Texture1;
            public float X;
            public float Y;
            public float Z;
            public float Nx;
            public float Ny;
            public float Nz;
            public float Tu;
            public float Tv;

            public Vector3 Position
            {
                get { return new Vector3(X, Y, Z); }
                set { X = value.X; Y = value.Y; Z = value.Z; }
            }

        }
    }

    /// <summary>
    /// Vertex data on the device. The stand-in keeps the bytes: SetData and Lock/Unlock write them, Lock
    /// reads them back. The data is never lost, so Created is never raised again.
    /// </summary>
    public class VertexBuffer : IDisposable
    {
        private byte[] data;
        private readonly VertexFormats vertexFormat;
        private Array lockedArray;
        private int lockedOffset;
        private bool lockedReadOnly;

        public event EventHandler Created;

        public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
            : this(new byte[Marshal.SizeOf(typeVertexType) * numVerts], vertexFormat)
        {
            if ((device == null) || (numVerts <= 0))
            {
                throw new InvalidCallException();
            }
        }

        internal VertexBuffer(byte[] data, VertexFormats vertexFormat)
        {
            this.data = data;
            this.vertexFormat = vertexFormat;
        }

        internal byte[] Data
        {
            get { return data; }
        }

        public int SizeInBytes
        {
            get { return data.Length; }
        }

        /// <summary>A stream over sizeToLock bytes from offsetToLock; 0 and 0 lock the whole buffer.</summary>
        public GraphicsStream Lock(int offsetToLock, int sizeToLock, LockFlags flags)
        {
            int size = (sizeToLock == 0) ? data.Length - offsetToLock : sizeToLock;
            return new GraphicsStream(data, offsetToLock, size);
        }

        /// <summary>
        /// The vertices from byte offsetToLock as an array of typeVertex with ranks[0] elements (the
        /// rest of the buffer if no rank is given). Changes to the array are written back on Unlock.
        /// </summary>
        public Array Lock(int offsetToLock, Type typeVertex, LockFlags flags, params int[] ranks)
        {
            int count = ((ranks != null) && (ranks.Length > 0)) ? ranks[0] : (data.Length - offsetToLock) / Marshal.SizeOf(typeVertex);
            lockedArray = FromBytes(data, offsetToLock, typeVertex, count);
            lockedOffset = offsetToLock;
            lockedReadOnly = (flags & LockFlags.ReadOnly) != 0;
            return lockedArray;
        }

        public void Unlock()
        {
            if ((lockedArray != null) && !lockedReadOnly)
            {
                byte[] bytes = ToBytes(lockedArray);
                Buffer.BlockCopy(bytes, 0, data, lockedOffset, bytes.Length);
            }
            lockedArray = null;
        }

        /// <summary>Writes an array of vertices (or one vertex) at byte lockAtOffset.</summary>
        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
            Array array = data as Array;
            if (array == null)
            {
                array = Array.CreateInstance(data.GetType(), 1);
                array.SetValue(data, 0);
            }
            byte[] bytes = ToBytes(array);
            Buffer.BlockCopy(bytes, 0, this.data, lockAtOffset, bytes.Length);
        }

        public void Dispose()
        {
        }

        internal static byte[] ToBytes(Array array)
        {
            int size = array.Length * Marshal.SizeOf(array.GetType().GetElementType());
            byte[] bytes = new byte[size];
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            try
            {
                if (size > 0)
                {
                    Marshal.Copy(Marshal.UnsafeAddrOfPinnedArrayElement(array, 0), bytes, 0, size);
                }
            }
            finally
            {
                handle.Free();
            }
            return bytes;
        }

        internal static Array FromBytes(byte[] bytes, int offset, Type elementType, int count)
        {
            Array array = Array.CreateInstance(elementType, count);
            int size = count * Marshal.SizeOf(elementType);
            GCHandle handle = GCHandle.Alloc(array, GCHandleType.Pinned);
            try
            {
                if (size > 0)
                {
                    Marshal.Copy(bytes, offset, Marshal.UnsafeAddrOfPinnedArrayElement(array, 0), size);
                }
            }
            finally
            {
                handle.Free();
            }
            return array;
        }

        /// <summary>Bytes per vertex of a flexible vertex format (texture sets of two floats).</summary>
        internal static int Stride(VertexFormats format)
        {
            int stride = 0;
            if ((format & VertexFormats.Position) != 0) stride += 12;
            if ((format & VertexFormats.Transformed) != 0) stride += 16;
            if ((format & VertexFormats.Normal) != 0) stride += 12;
            if ((format & VertexFormats.Diffuse) != 0) stride += 4;
            stride += (((int) format >> 8) & 0xF) * 8;
            return stride;
        }
    }

    public struct Material
    {
        public Color Diffuse;
        public Color Ambient;
        public Color Specular;
        public Color Emissive;
        public float SpecularSharpness;
    }

    public struct ExtendedMaterial
    {
        public Material Material3D;
        public string TextureFilename;
    }

    public struct EffectInstance
    {
    }

    /// <summary>A texture; the stand-in keeps the image it was loaded from.</summary>
    public class Texture : IDisposable
    {
        private Bitmap image;

        internal Texture(Bitmap image)
        {
            this.image = image;
        }

        internal Bitmap Image
        {
            get { return image; }
        }

        public void Dispose()
        {
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
        }
    }

    public static class TextureLoader
    {
        /// <summary>Loads the image file; a missing or unreadable file gives a blank 16x16 placeholder.</summary>
        public static Texture FromFile(Device device, string srcFile)
        {
            Bitmap image;
            try
            {
                image = new Bitmap(srcFile);
            }
            catch (Exception ex)
            {
                if (!(ex is ArgumentException) && !(ex is IOException))
                {
                    throw;
                }
                image = new Bitmap(16, 16);
            }
            return new Texture(image);
        }
    }

    public struct MeshOptions
    {
        public MeshFlags Value;
    }

    /// <summary>
    /// A triangle mesh. The stand-in keeps real vertices (position first, as Direct3D lays them out) and
    /// triangles: the D3DX shapes are generated with D3DX's placement (centred on the origin, cylinder
    /// and torus about the Z axis, cylinder from z = -length/2 with radius1 to +length/2 with radius2),
    /// Clone converts the vertex layout, ComputeNormals averages face normals, Intersect tests the ray
    /// against every triangle. Files are not parsed: FromFile gives an empty mesh with no materials.
    /// </summary>
    public class Mesh : IDisposable
    {
        private byte[] vertexData;
        private readonly int[] indices;
        private readonly int numberVertices;
        private readonly VertexFormats vertexFormat;
        private readonly MeshOptions options;
        private Array lockedArray;

        private Mesh(byte[] vertexData, int numberVertices, int[] indices, VertexFormats vertexFormat, MeshFlags flags)
        {
            this.vertexData = vertexData;
            this.numberVertices = numberVertices;
            this.indices = indices;
            this.vertexFormat = vertexFormat;
            this.options.Value = flags;
        }

        public int NumberVertices
        {
            get { return numberVertices; }
        }

        public VertexFormats VertexFormat
        {
            get { return vertexFormat; }
        }

        public MeshOptions Options
        {
            get { return options; }
        }

        /// <summary>The mesh's vertices as a buffer (a new handle on the same data each time).</summary>
        public VertexBuffer VertexBuffer
        {
            get { return new VertexBuffer(vertexData, vertexFormat); }
        }

        private int Stride
        {
            get { return VertexBuffer.Stride(vertexFormat); }
        }

        public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials, out EffectInstance[] effects)
        {
            if (!File.Exists(filename))
            {
                throw new Direct3DXException("File not found: " + filename);
            }
            materials = new ExtendedMaterial[0];
            effects = new EffectInstance[0];
            return new Mesh(new byte[0], 0, new int[0], CustomVertex.PositionNormal.Format, options);
        }

        public static Mesh Sphere(Device device, float radius, int slices, int stacks)
        {
            List<Vector3> p = new List<Vector3>();
            List<int> t = new List<int>();
            p.Add(new Vector3(0f, 0f, radius));
            for (int i = 1; i < stacks; i++)
            {
                double phi = Math.PI * i / stacks;
                for (int j = 0; j < slices; j++)
                {
                    double theta = 2.0 * Math.PI * j / slices;
                    p.Add(new Vector3((float) (radius * Math.Sin(phi) * Math.Cos(theta)), (float) (radius * Math.Sin(phi) * Math.Sin(theta)), (float) (radius * Math.Cos(phi))));
                }
            }
            p.Add(new Vector3(0f, 0f, -radius));
            int bottom = p.Count - 1;
            for (int j = 0; j < slices; j++)
            {
                int j1 = (j + 1) % slices;
                t.AddRange(new int[] { 0, 1 + j, 1 + j1 });
                for (int i = 0; i < stacks - 2; i++)
                {
                    int a = 1 + (i * slices) + j, b = 1 + (i * slices) + j1, c = 1 + ((i + 1) * slices) + j, d = 1 + ((i + 1) * slices) + j1;
                    t.AddRange(new int[] { a, c, b, b, c, d });
                }
                int last = 1 + ((stacks - 2) * slices);
                t.AddRange(new int[] { last + j, bottom, last + j1 });
            }
            return FromShape(p, t, delegate(Vector3 v) { return new Vector3(); });
        }

        public static Mesh Cylinder(Device device, float radius1, float radius2, float length, int slices, int stacks)
        {
            List<Vector3> p = new List<Vector3>();
            List<int> t = new List<int>();
            float half = length / 2f;
            for (int i = 0; i <= stacks; i++)
            {
                float f = (float) i / stacks;
                float r = radius1 + ((radius2 - radius1) * f);
                for (int j = 0; j < slices; j++)
                {
                    double theta = 2.0 * Math.PI * j / slices;
                    p.Add(new Vector3((float) (r * Math.Cos(theta)), (float) (r * Math.Sin(theta)), -half + (length * f)));
                }
            }
            for (int i = 0; i < stacks; i++)
            {
                for (int j = 0; j < slices; j++)
                {
                    int j1 = (j + 1) % slices;
                    int a = (i * slices) + j, b = (i * slices) + j1, c = ((i + 1) * slices) + j, d = ((i + 1) * slices) + j1;
                    t.AddRange(new int[] { a, c, b, b, c, d });
                }
            }
            // End caps with their own vertices, so that their normals stay along the axis.
            for (int cap = 0; cap < 2; cap++)
            {
                float z = (cap == 0) ? -half : half;
                float r = (cap == 0) ? radius1 : radius2;
                int centre = p.Count;
                p.Add(new Vector3(0f, 0f, z));
                for (int j = 0; j < slices; j++)
                {
                    double theta = 2.0 * Math.PI * j / slices;
                    p.Add(new Vector3((float) (r * Math.Cos(theta)), (float) (r * Math.Sin(theta)), z));
                }
                for (int j = 0; j < slices; j++)
                {
                    t.AddRange(new int[] { centre, centre + 1 + j, centre + 1 + ((j + 1) % slices) });
                }
            }
            return FromShape(p, t, delegate(Vector3 v) { return new Vector3(); });
        }

        public static Mesh Box(Device device, float width, float height, float depth)
        {
            List<Vector3> p = new List<Vector3>();
            List<int> t = new List<int>();
            Vector3 h = new Vector3(width / 2f, height / 2f, depth / 2f);
            // Four vertices per face, so that each face keeps its own normal.
            for (int axis = 0; axis < 3; axis++)
            {
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    int start = p.Count;
                    for (int k = 0; k < 4; k++)
                    {
                        float u = ((k == 1) || (k == 2)) ? 1f : -1f, w = (k >= 2) ? 1f : -1f;
                        float[] c = new float[3];
                        c[axis] = sign;
                        c[(axis + 1) % 3] = u;
                        c[(axis + 2) % 3] = w;
                        p.Add(new Vector3(c[0] * h.X, c[1] * h.Y, c[2] * h.Z));
                    }
                    t.AddRange(new int[] { start, start + 1, start + 2, start, start + 2, start + 3 });
                }
            }
            return FromShape(p, t, delegate(Vector3 v) { return new Vector3(); });
        }

        /// <summary>A ring of radius outerRadius about the Z axis, with a tube of radius innerRadius.</summary>
        public static Mesh Torus(Device device, float innerRadius, float outerRadius, int sides, int rings)
        {
            List<Vector3> p = new List<Vector3>();
            List<int> t = new List<int>();
            for (int i = 0; i < rings; i++)
            {
                double theta = 2.0 * Math.PI * i / rings;
                for (int j = 0; j < sides; j++)
                {
                    double phi = 2.0 * Math.PI * j / sides;
                    double r = outerRadius + (innerRadius * Math.Cos(phi));
                    p.Add(new Vector3((float) (r * Math.Cos(theta)), (float) (r * Math.Sin(theta)), (float) (innerRadius * Math.Sin(phi))));
                }
            }
            for (int i = 0; i < rings; i++)
            {
                int i1 = (i + 1) % rings;
                for (int j = 0; j < sides; j++)
                {
                    int j1 = (j + 1) % sides;
                    int a = (i * sides) + j, b = (i * sides) + j1, c = (i1 * sides) + j, d = (i1 * sides) + j1;
                    t.AddRange(new int[] { a, c, b, b, c, d });
                }
            }
            return FromShape(p, t, delegate(Vector3 v)
            {
                // The centre of the tube nearest to v.
                Vector3 radial = Vector3.Normalize(new Vector3(v.X, v.Y, 0f));
                return radial * outerRadius;
            });
        }

        /// <summary>
        /// Builds a Position|Normal mesh, turning each triangle to face away from the inside point that
        /// inside(centroid) gives, then averaging face normals into vertex normals.
        /// </summary>
        private static Mesh FromShape(List<Vector3> positions, List<int> triangles, Func<Vector3, Vector3> inside)
        {
            int[] idx = triangles.ToArray();
            for (int f = 0; f < idx.Length; f += 3)
            {
                Vector3 a = positions[idx[f]], b = positions[idx[f + 1]], c = positions[idx[f + 2]];
                Vector3 centroid = (a + b + c) * (1f / 3f);
                if (Vector3.Dot(Vector3.Cross(b - a, c - a), centroid - inside(centroid)) < 0f)
                {
                    int swap = idx[f + 1];
                    idx[f + 1] = idx[f + 2];
                    idx[f + 2] = swap;
                }
            }
            CustomVertex.PositionNormal[] vertices = new CustomVertex.PositionNormal[positions.Count];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].X = positions[i].X;
                vertices[i].Y = positions[i].Y;
                vertices[i].Z = positions[i].Z;
            }
            Mesh mesh = new Mesh(VertexBuffer.ToBytes(vertices), vertices.Length, idx, CustomVertex.PositionNormal.Format, MeshFlags.Managed);
            mesh.ComputeNormals();
            return mesh;
        }

        private Vector3 ReadVector(int vertex, int byteOffset)
        {
            int at = (vertex * Stride) + byteOffset;
            return new Vector3(BitConverter.ToSingle(vertexData, at), BitConverter.ToSingle(vertexData, at + 4), BitConverter.ToSingle(vertexData, at + 8));
        }

        private void WriteVector(int vertex, int byteOffset, Vector3 v)
        {
            int at = (vertex * Stride) + byteOffset;
            Buffer.BlockCopy(BitConverter.GetBytes(v.X), 0, vertexData, at, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(v.Y), 0, vertexData, at + 4, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(v.Z), 0, vertexData, at + 8, 4);
        }

        /// <summary>Byte offset of the normal within a vertex (after the position), or -1.</summary>
        private static int NormalOffset(VertexFormats format)
        {
            if ((format & VertexFormats.Normal) == 0)
            {
                return -1;
            }
            return ((format & VertexFormats.Position) != 0) ? 12 : (((format & VertexFormats.Transformed) != 0) ? 16 : 0);
        }

        /// <summary>A copy with another vertex layout; positions and normals are carried over, other fields start at zero.</summary>
        public Mesh Clone(MeshFlags options, VertexFormats vertexFormat, Device device)
        {
            int stride = VertexBuffer.Stride(vertexFormat);
            Mesh clone = new Mesh(new byte[stride * numberVertices], numberVertices, (int[]) indices.Clone(), vertexFormat, options);
            int normalFrom = NormalOffset(this.vertexFormat), normalTo = NormalOffset(vertexFormat);
            for (int i = 0; i < numberVertices; i++)
            {
                clone.WriteVector(i, 0, ReadVector(i, 0));
                if ((normalFrom >= 0) && (normalTo >= 0))
                {
                    clone.WriteVector(i, normalTo, ReadVector(i, normalFrom));
                }
            }
            return clone;
        }

        /// <summary>Each vertex normal becomes the normalized sum of the normals of the faces that use it.</summary>
        public void ComputeNormals()
        {
            int normalAt = NormalOffset(vertexFormat);
            if (normalAt < 0)
            {
                throw new InvalidCallException();
            }
            Vector3[] sums = new Vector3[numberVertices];
            for (int f = 0; f < indices.Length; f += 3)
            {
                Vector3 a = ReadVector(indices[f], 0), b = ReadVector(indices[f + 1], 0), c = ReadVector(indices[f + 2], 0);
                Vector3 n = Vector3.Normalize(Vector3.Cross(b - a, c - a));
                sums[indices[f]] += n;
                sums[indices[f + 1]] += n;
                sums[indices[f + 2]] += n;
            }
            for (int i = 0; i < numberVertices; i++)
            {
                WriteVector(i, normalAt, Vector3.Normalize(sums[i]));
            }
        }

        /// <summary>Whether the ray from rayPos along rayDir hits a triangle of the mesh (either side).</summary>
        public bool Intersect(Vector3 rayPos, Vector3 rayDir)
        {
            for (int f = 0; f < indices.Length; f += 3)
            {
                Vector3 a = ReadVector(indices[f], 0), b = ReadVector(indices[f + 1], 0), c = ReadVector(indices[f + 2], 0);
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 pv = Vector3.Cross(rayDir, e2);
                float det = Vector3.Dot(e1, pv);
                if (Math.Abs(det) < 1e-12f)
                {
                    continue;
                }
                Vector3 tv = rayPos - a;
                float u = Vector3.Dot(tv, pv) / det;
                if ((u < 0f) || (u > 1f))
                {
                    continue;
                }
                Vector3 qv = Vector3.Cross(tv, e1);
                float v = Vector3.Dot(rayDir, qv) / det;
                if ((v < 0f) || (u + v > 1f))
                {
                    continue;
                }
                if (Vector3.Dot(e2, qv) / det >= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        public void DrawSubset(int attributeID)
        {
        }

        public GraphicsStream LockVertexBuffer(LockFlags flags)
        {
            return new GraphicsStream(vertexData, 0, vertexData.Length);
        }

        /// <summary>The vertices as an array of typeVertex; changes are written back by UnlockVertexBuffer.</summary>
        public Array LockVertexBuffer(Type typeVertex, LockFlags flags, params int[] ranks)
        {
            int count = ((ranks != null) && (ranks.Length > 0)) ? ranks[0] : numberVertices;
            lockedArray = VertexBuffer.FromBytes(vertexData, 0, typeVertex, count);
            return lockedArray;
        }

        public void UnlockVertexBuffer()
        {
            if (lockedArray != null)
            {
                byte[] bytes = VertexBuffer.ToBytes(lockedArray);
                Buffer.BlockCopy(bytes, 0, vertexData, 0, bytes.Length);
                lockedArray = null;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A D3DX sprite batch; the stand-in draws nothing.</summary>
    public class Sprite : IDisposable
    {
        public Sprite(Device device)
        {
        }

        public void Begin(SpriteFlags flags)
        {
        }

        public void End()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A D3DX font. DrawText draws nothing and returns the height the text would take.</summary>
    public class Font : IDisposable
    {
        private System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.font = (System.Drawing.Font) font.Clone();
        }

        public Font(Device device, int height, int width, FontWeight weight, int miplevels, bool italic, CharacterSet charset, Precision outputPrecision, FontQuality quality, PitchAndFamily pitchFamily, string faceName)
        {
            FontStyle style = ((weight >= FontWeight.Bold) ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular);
            this.font = new System.Drawing.Font(faceName, Math.Max(1, Math.Abs(height)), style, GraphicsUnit.Pixel);
        }

        public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            return System.Windows.Forms.TextRenderer.MeasureText(text ?? string.Empty, font).Height;
        }

        public void Dispose()
        {
            if (font != null)
            {
                font.Dispose();
                font = null;
            }
        }
    }

    /// <summary>A D3DX line drawer; the stand-in keeps its settings and draws nothing.</summary>
    public class Line : IDisposable
    {
        public float Width = 1f;
        public bool Antialias;
        public int Pattern = -1;
        public float PatternScale = 1f;
        public bool GlLines;

        public Line(Device device)
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }

        public void DrawTransform(Vector3[] vertexList, Matrix transform, Color color)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The D3DX geometry helpers: bounding volumes of vertex positions, angle conversion.</summary>
    public static class Geometry
    {
        public static float DegreeToRadian(float degree)
        {
            return (float) (degree * Math.PI / 180.0);
        }

        public static float RadianToDegree(float radian)
        {
            return (float) (radian * 180.0 / Math.PI);
        }

        private static List<Vector3> Positions(byte[] bytes, int offset, int count, int stride)
        {
            List<Vector3> positions = new List<Vector3>(count);
            for (int i = 0; i < count; i++)
            {
                int at = offset + (i * stride);
                positions.Add(new Vector3(BitConverter.ToSingle(bytes, at), BitConverter.ToSingle(bytes, at + 4), BitConverter.ToSingle(bytes, at + 8)));
            }
            return positions;
        }

        private static List<Vector3> Positions(GraphicsStream stream, int numVertices, VertexFormats vertexFormat)
        {
            byte[] bytes = stream.ToArray();
            return Positions(bytes, (int) stream.Position, numVertices, VertexBuffer.Stride(vertexFormat));
        }

        private static List<Vector3> Positions(Array points, int stride)
        {
            return Positions(VertexBuffer.ToBytes(points), 0, points.Length, stride);
        }

        private static void Box(List<Vector3> positions, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (Vector3 v in positions)
            {
                min = new Vector3(Math.Min(min.X, v.X), Math.Min(min.Y, v.Y), Math.Min(min.Z, v.Z));
                max = new Vector3(Math.Max(max.X, v.X), Math.Max(max.Y, v.Y), Math.Max(max.Z, v.Z));
            }
        }

        /// <summary>As D3DX: the centre is the mean of the points, the radius the farthest distance from it.</summary>
        private static float Sphere(List<Vector3> positions, out Vector3 center)
        {
            center = new Vector3();
            foreach (Vector3 v in positions)
            {
                center += v;
            }
            if (positions.Count > 0)
            {
                center = center * (1f / positions.Count);
            }
            float radiusSq = 0f;
            foreach (Vector3 v in positions)
            {
                radiusSq = Math.Max(radiusSq, (v - center).LengthSq());
            }
            return (float) Math.Sqrt(radiusSq);
        }

        public static void ComputeBoundingBox(Array points, int stride, out Vector3 min, out Vector3 max)
        {
            Box(Positions(points, stride), out min, out max);
        }

        public static void ComputeBoundingBox(GraphicsStream pointsFvf, int numVertices, VertexFormats vertexFormat, out Vector3 min, out Vector3 max)
        {
            Box(Positions(pointsFvf, numVertices, vertexFormat), out min, out max);
        }

        public static float ComputeBoundingSphere(Array points, int stride, out Vector3 center)
        {
            return Sphere(Positions(points, stride), out center);
        }

        public static float ComputeBoundingSphere(GraphicsStream pointsFvf, int numVertices, VertexFormats vertexFormat, out Vector3 center)
        {
            return Sphere(Positions(pointsFvf, numVertices, vertexFormat), out center);
        }
    }
}
