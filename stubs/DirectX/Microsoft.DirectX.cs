// Stand-in for Managed DirectX 1.1, assembly Microsoft.DirectX.dll (namespace Microsoft.DirectX): the
// vector, matrix, quaternion and plane maths that the display's camera, picking, zoom and snapping use,
// with Direct3D's conventions (row vectors, v' = v * M; translation in M41..M43; right-handed
// projections as the code calls them; Quaternion.Multiply(a, b) = "a, then b"). Only the members the
// program calls are here. The real assembly is Windows-only native code and cannot run under Mono.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float valueX, float valueY)
        {
            X = valueX;
            Y = valueY;
        }

        public static Vector2 Lerp(Vector2 left, Vector2 right, float interpolater)
        {
            return new Vector2(left.X + ((right.X - left.X) * interpolater), left.Y + ((right.Y - left.Y) * interpolater));
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float valueX, float valueY, float valueZ)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
        }

        public static Vector3 Empty
        {
            get { return new Vector3(); }
        }

        public float Length()
        {
            return (float) Math.Sqrt(LengthSq());
        }

        public float LengthSq()
        {
            return (X * X) + (Y * Y) + (Z * Z);
        }

        /// <summary>Makes this vector unit length; the zero vector stays zero.</summary>
        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 source)
        {
            float length = source.Length();
            if (length == 0f)
            {
                return new Vector3();
            }
            return new Vector3(source.X / length, source.Y / length, source.Z / length);
        }

        public void Add(Vector3 source)
        {
            this = Add(this, source);
        }

        public void Multiply(float s)
        {
            this = Multiply(this, s);
        }

        public void Scale(float scalingFactor)
        {
            X *= scalingFactor;
            Y *= scalingFactor;
            Z *= scalingFactor;
        }

        public static Vector3 Add(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static Vector3 Subtract(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        public static Vector3 Multiply(Vector3 source, float f)
        {
            return new Vector3(source.X * f, source.Y * f, source.Z * f);
        }

        public static float Dot(Vector3 left, Vector3 right)
        {
            return (left.X * right.X) + (left.Y * right.Y) + (left.Z * right.Z);
        }

        public static Vector3 Cross(Vector3 left, Vector3 right)
        {
            return new Vector3(
                (left.Y * right.Z) - (left.Z * right.Y),
                (left.Z * right.X) - (left.X * right.Z),
                (left.X * right.Y) - (left.Y * right.X));
        }

        public static Vector3 Lerp(Vector3 left, Vector3 right, float interpolater)
        {
            return left + ((right - left) * interpolater);
        }

        /// <summary>
        /// World space to screen space: through world, view and projection, divided by w, then mapped
        /// onto the viewport (x right from viewport.X, y down from viewport.Y, z from MinZ to MaxZ).
        /// The viewport is typed object, as in Managed DirectX; it is a Direct3D.Viewport.
        /// </summary>
        public static Vector3 Project(Vector3 v, object viewport, Matrix projection, Matrix view, Matrix world)
        {
            Direct3D.Viewport vp = (Direct3D.Viewport) viewport;
            Vector3 clip = TransformCoordinate(v, world * view * projection);
            return new Vector3(
                vp.X + ((1f + clip.X) * vp.Width / 2f),
                vp.Y + ((1f - clip.Y) * vp.Height / 2f),
                vp.MinZ + (clip.Z * (vp.MaxZ - vp.MinZ)));
        }

        /// <summary>The inverse of Project: screen point and depth back to world space.</summary>
        public static Vector3 Unproject(Vector3 v, object viewport, Matrix projection, Matrix view, Matrix world)
        {
            Direct3D.Viewport vp = (Direct3D.Viewport) viewport;
            Vector3 clip = new Vector3(
                ((v.X - vp.X) * 2f / vp.Width) - 1f,
                1f - ((v.Y - vp.Y) * 2f / vp.Height),
                (v.Z - vp.MinZ) / (vp.MaxZ - vp.MinZ));
            return TransformCoordinate(clip, Matrix.Invert(world * view * projection));
        }

        /// <summary>(x, y, z, 1) * m, divided by the resulting w.</summary>
        internal static Vector3 TransformCoordinate(Vector3 v, Matrix m)
        {
            Vector4 r = Vector4.Transform(new Vector4(v.X, v.Y, v.Z, 1f), m);
            return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
        }

        public static Vector3 operator +(Vector3 left, Vector3 right)
        {
            return Add(left, right);
        }

        public static Vector3 operator -(Vector3 left, Vector3 right)
        {
            return Subtract(left, right);
        }

        public static Vector3 operator -(Vector3 vec)
        {
            return new Vector3(-vec.X, -vec.Y, -vec.Z);
        }

        public static Vector3 operator *(Vector3 left, float right)
        {
            return Multiply(left, right);
        }

        public static Vector3 operator *(float left, Vector3 right)
        {
            return Multiply(right, left);
        }

        public static bool operator ==(Vector3 left, Vector3 right)
        {
            return (left.X == right.X) && (left.Y == right.Y) && (left.Z == right.Z);
        }

        public static bool operator !=(Vector3 left, Vector3 right)
        {
            return !(left == right);
        }

        public override bool Equals(object compare)
        {
            return (compare is Vector3) && (this == (Vector3) compare);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float valueX, float valueY, float valueZ, float valueW)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
            W = valueW;
        }

        /// <summary>Row vector times matrix: (x, y, z, w) * m.</summary>
        public static Vector4 Transform(Vector4 vector, Matrix sourceMatrix)
        {
            Matrix m = sourceMatrix;
            return new Vector4(
                (vector.X * m.M11) + (vector.Y * m.M21) + (vector.Z * m.M31) + (vector.W * m.M41),
                (vector.X * m.M12) + (vector.Y * m.M22) + (vector.Z * m.M32) + (vector.W * m.M42),
                (vector.X * m.M13) + (vector.Y * m.M23) + (vector.Z * m.M33) + (vector.W * m.M43),
                (vector.X * m.M14) + (vector.Y * m.M24) + (vector.Z * m.M34) + (vector.W * m.M44));
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get
            {
                Matrix m = new Matrix();
                m.M11 = m.M22 = m.M33 = m.M44 = 1f;
                return m;
            }
        }

        /// <summary>left * right: apply left first, then right (row vectors).</summary>
        public static Matrix Multiply(Matrix left, Matrix right)
        {
            Matrix a = left, b = right, r;
            r.M11 = (a.M11 * b.M11) + (a.M12 * b.M21) + (a.M13 * b.M31) + (a.M14 * b.M41);
            r.M12 = (a.M11 * b.M12) + (a.M12 * b.M22) + (a.M13 * b.M32) + (a.M14 * b.M42);
            r.M13 = (a.M11 * b.M13) + (a.M12 * b.M23) + (a.M13 * b.M33) + (a.M14 * b.M43);
            r.M14 = (a.M11 * b.M14) + (a.M12 * b.M24) + (a.M13 * b.M34) + (a.M14 * b.M44);
            r.M21 = (a.M21 * b.M11) + (a.M22 * b.M21) + (a.M23 * b.M31) + (a.M24 * b.M41);
            r.M22 = (a.M21 * b.M12) + (a.M22 * b.M22) + (a.M23 * b.M32) + (a.M24 * b.M42);
            r.M23 = (a.M21 * b.M13) + (a.M22 * b.M23) + (a.M23 * b.M33) + (a.M24 * b.M43);
            r.M24 = (a.M21 * b.M14) + (a.M22 * b.M24) + (a.M23 * b.M34) + (a.M24 * b.M44);
            r.M31 = (a.M31 * b.M11) + (a.M32 * b.M21) + (a.M33 * b.M31) + (a.M34 * b.M41);
            r.M32 = (a.M31 * b.M12) + (a.M32 * b.M22) + (a.M33 * b.M32) + (a.M34 * b.M42);
            r.M33 = (a.M31 * b.M13) + (a.M32 * b.M23) + (a.M33 * b.M33) + (a.M34 * b.M43);
            r.M34 = (a.M31 * b.M14) + (a.M32 * b.M24) + (a.M33 * b.M34) + (a.M34 * b.M44);
            r.M41 = (a.M41 * b.M11) + (a.M42 * b.M21) + (a.M43 * b.M31) + (a.M44 * b.M41);
            r.M42 = (a.M41 * b.M12) + (a.M42 * b.M22) + (a.M43 * b.M32) + (a.M44 * b.M42);
            r.M43 = (a.M41 * b.M13) + (a.M42 * b.M23) + (a.M43 * b.M33) + (a.M44 * b.M43);
            r.M44 = (a.M41 * b.M14) + (a.M42 * b.M24) + (a.M43 * b.M34) + (a.M44 * b.M44);
            return r;
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            return Multiply(left, right);
        }

        /// <summary>
        /// The inverse, by cofactors over the determinant; a singular matrix gives non-finite values.
        /// Used by Vector3.Unproject.
        /// </summary>
        internal static Matrix Invert(Matrix source)
        {
            float[] m =
            {
                source.M11, source.M12, source.M13, source.M14,
                source.M21, source.M22, source.M23, source.M24,
                source.M31, source.M32, source.M33, source.M34,
                source.M41, source.M42, source.M43, source.M44
            };
            double[] inv = new double[16];
            inv[0] = (double) m[5] * m[10] * m[15] - (double) m[5] * m[11] * m[14] - (double) m[9] * m[6] * m[15] + (double) m[9] * m[7] * m[14] + (double) m[13] * m[6] * m[11] - (double) m[13] * m[7] * m[10];
            inv[4] = -(double) m[4] * m[10] * m[15] + (double) m[4] * m[11] * m[14] + (double) m[8] * m[6] * m[15] - (double) m[8] * m[7] * m[14] - (double) m[12] * m[6] * m[11] + (double) m[12] * m[7] * m[10];
            inv[8] = (double) m[4] * m[9] * m[15] - (double) m[4] * m[11] * m[13] - (double) m[8] * m[5] * m[15] + (double) m[8] * m[7] * m[13] + (double) m[12] * m[5] * m[11] - (double) m[12] * m[7] * m[9];
            inv[12] = -(double) m[4] * m[9] * m[14] + (double) m[4] * m[10] * m[13] + (double) m[8] * m[5] * m[14] - (double) m[8] * m[6] * m[13] - (double) m[12] * m[5] * m[10] + (double) m[12] * m[6] * m[9];
            inv[1] = -(double) m[1] * m[10] * m[15] + (double) m[1] * m[11] * m[14] + (double) m[9] * m[2] * m[15] - (double) m[9] * m[3] * m[14] - (double) m[13] * m[2] * m[11] + (double) m[13] * m[3] * m[10];
            inv[5] = (double) m[0] * m[10] * m[15] - (double) m[0] * m[11] * m[14] - (double) m[8] * m[2] * m[15] + (double) m[8] * m[3] * m[14] + (double) m[12] * m[2] * m[11] - (double) m[12] * m[3] * m[10];
            inv[9] = -(double) m[0] * m[9] * m[15] + (double) m[0] * m[11] * m[13] + (double) m[8] * m[1] * m[15] - (double) m[8] * m[3] * m[13] - (double) m[12] * m[1] * m[11] + (double) m[12] * m[3] * m[9];
            inv[13] = (double) m[0] * m[9] * m[14] - (double) m[0] * m[10] * m[13] - (double) m[8] * m[1] * m[14] + (double) m[8] * m[2] * m[13] + (double) m[12] * m[1] * m[10] - (double) m[12] * m[2] * m[9];
            inv[2] = (double) m[1] * m[6] * m[15] - (double) m[1] * m[7] * m[14] - (double) m[5] * m[2] * m[15] + (double) m[5] * m[3] * m[14] + (double) m[13] * m[2] * m[7] - (double) m[13] * m[3] * m[6];
            inv[6] = -(double) m[0] * m[6] * m[15] + (double) m[0] * m[7] * m[14] + (double) m[4] * m[2] * m[15] - (double) m[4] * m[3] * m[14] - (double) m[12] * m[2] * m[7] + (double) m[12] * m[3] * m[6];
            inv[10] = (double) m[0] * m[5] * m[15] - (double) m[0] * m[7] * m[13] - (double) m[4] * m[1] * m[15] + (double) m[4] * m[3] * m[13] + (double) m[12] * m[1] * m[7] - (double) m[12] * m[3] * m[5];
            inv[14] = -(double) m[0] * m[5] * m[14] + (double) m[0] * m[6] * m[13] + (double) m[4] * m[1] * m[14] - (double) m[4] * m[2] * m[13] - (double) m[12] * m[1] * m[6] + (double) m[12] * m[2] * m[5];
            inv[3] = -(double) m[1] * m[6] * m[11] + (double) m[1] * m[7] * m[10] + (double) m[5] * m[2] * m[11] - (double) m[5] * m[3] * m[10] - (double) m[9] * m[2] * m[7] + (double) m[9] * m[3] * m[6];
            inv[7] = (double) m[0] * m[6] * m[11] - (double) m[0] * m[7] * m[10] - (double) m[4] * m[2] * m[11] + (double) m[4] * m[3] * m[10] + (double) m[8] * m[2] * m[7] - (double) m[8] * m[3] * m[6];
            inv[11] = -(double) m[0] * m[5] * m[11] + (double) m[0] * m[7] * m[9] + (double) m[4] * m[1] * m[11] - (double) m[4] * m[3] * m[9] - (double) m[8] * m[1] * m[7] + (double) m[8] * m[3] * m[5];
            inv[15] = (double) m[0] * m[5] * m[10] - (double) m[0] * m[6] * m[9] - (double) m[4] * m[1] * m[10] + (double) m[4] * m[2] * m[9] + (double) m[8] * m[1] * m[6] - (double) m[8] * m[2] * m[5];
            double det = (m[0] * inv[0]) + (m[1] * inv[4]) + (m[2] * inv[8]) + (m[3] * inv[12]);
            float[] r = new float[16];
            for (int i = 0; i < 16; i++)
            {
                r[i] = (float) (inv[i] / det);
            }
            Matrix result;
            result.M11 = r[0]; result.M12 = r[1]; result.M13 = r[2]; result.M14 = r[3];
            result.M21 = r[4]; result.M22 = r[5]; result.M23 = r[6]; result.M24 = r[7];
            result.M31 = r[8]; result.M32 = r[9]; result.M33 = r[10]; result.M34 = r[11];
            result.M41 = r[12]; result.M42 = r[13]; result.M43 = r[14]; result.M44 = r[15];
            return result;
        }

        public static Matrix Translation(float offsetX, float offsetY, float offsetZ)
        {
            Matrix m = Identity;
            m.M41 = offsetX;
            m.M42 = offsetY;
            m.M43 = offsetZ;
            return m;
        }

        public static Matrix Translation(Vector3 v)
        {
            return Translation(v.X, v.Y, v.Z);
        }

        public static Matrix Scaling(float sx, float sy, float sz)
        {
            Matrix m = Identity;
            m.M11 = sx;
            m.M22 = sy;
            m.M33 = sz;
            return m;
        }

        /// <summary>Makes this matrix the scaling by x, y and z (it replaces, not multiplies).</summary>
        public void Scale(float x, float y, float z)
        {
            this = Scaling(x, y, z);
        }

        /// <summary>Makes this matrix the scaling by the vector's x, y and z.</summary>
        public void Scale(Vector3 v)
        {
            this = Scaling(v.X, v.Y, v.Z);
        }

        /// <summary>Turns y towards z by angle radians (clockwise looking down +X towards the origin, left-handed).</summary>
        public static Matrix RotationX(float angle)
        {
            float c = (float) Math.Cos(angle), s = (float) Math.Sin(angle);
            Matrix m = Identity;
            m.M22 = c;
            m.M23 = s;
            m.M32 = -s;
            m.M33 = c;
            return m;
        }

        /// <summary>Turns z towards x by angle radians.</summary>
        public static Matrix RotationY(float angle)
        {
            float c = (float) Math.Cos(angle), s = (float) Math.Sin(angle);
            Matrix m = Identity;
            m.M11 = c;
            m.M13 = -s;
            m.M31 = s;
            m.M33 = c;
            return m;
        }

        /// <summary>Turns x towards y by angle radians.</summary>
        public static Matrix RotationZ(float angle)
        {
            float c = (float) Math.Cos(angle), s = (float) Math.Sin(angle);
            Matrix m = Identity;
            m.M11 = c;
            m.M12 = s;
            m.M21 = -s;
            m.M22 = c;
            return m;
        }

        /// <summary>Roll about Z first, then pitch about X, then yaw about Y.</summary>
        public static Matrix RotationYawPitchRoll(float yaw, float pitch, float roll)
        {
            return RotationZ(roll) * RotationX(pitch) * RotationY(yaw);
        }

        /// <summary>The rotation of a unit quaternion, for row vectors.</summary>
        public static Matrix RotationQuaternion(Quaternion quat)
        {
            float x = quat.X, y = quat.Y, z = quat.Z, w = quat.W;
            Matrix m = Identity;
            m.M11 = 1f - (2f * ((y * y) + (z * z)));
            m.M12 = 2f * ((x * y) + (z * w));
            m.M13 = 2f * ((x * z) - (y * w));
            m.M21 = 2f * ((x * y) - (z * w));
            m.M22 = 1f - (2f * ((x * x) + (z * z)));
            m.M23 = 2f * ((y * z) + (x * w));
            m.M31 = 2f * ((x * z) + (y * w));
            m.M32 = 2f * ((y * z) - (x * w));
            m.M33 = 1f - (2f * ((x * x) + (y * y)));
            return m;
        }

        /// <summary>
        /// Right-handed perspective: the camera looks down -Z; view depth znear maps to 0 and zfar to 1.
        /// fieldOfViewY is the full vertical angle in radians, aspectRatio is width / height.
        /// </summary>
        public static Matrix PerspectiveFovRH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            float yScale = (float) (1.0 / Math.Tan(fieldOfViewY / 2.0));
            Matrix m = new Matrix();
            m.M11 = yScale / aspectRatio;
            m.M22 = yScale;
            m.M33 = zfarPlane / (znearPlane - zfarPlane);
            m.M34 = -1f;
            m.M43 = znearPlane * zfarPlane / (znearPlane - zfarPlane);
            return m;
        }

        /// <summary>Right-handed orthographic box width x height about the view axis; depth -znear maps to 0, -zfar to 1.</summary>
        public static Matrix OrthoRH(float width, float height, float znearPlane, float zfarPlane)
        {
            Matrix m = Identity;
            m.M11 = 2f / width;
            m.M22 = 2f / height;
            m.M33 = 1f / (znearPlane - zfarPlane);
            m.M43 = znearPlane / (znearPlane - zfarPlane);
            return m;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float valueX, float valueY, float valueZ, float valueW)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
            W = valueW;
        }

        public static Quaternion Identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        /// <summary>
        /// The rotation q1 followed by the rotation q2, as Direct3D defines it: the Hamilton product
        /// q2 * q1 (System.Numerics and most texts write the opposite order).
        /// </summary>
        public static Quaternion Multiply(Quaternion q1, Quaternion q2)
        {
            Quaternion a = q2, b = q1;
            return new Quaternion(
                (a.W * b.X) + (a.X * b.W) + (a.Y * b.Z) - (a.Z * b.Y),
                (a.W * b.Y) - (a.X * b.Z) + (a.Y * b.W) + (a.Z * b.X),
                (a.W * b.Z) + (a.X * b.Y) - (a.Y * b.X) + (a.Z * b.W),
                (a.W * b.W) - (a.X * b.X) - (a.Y * b.Y) - (a.Z * b.Z));
        }

        public static Quaternion Normalize(Quaternion source)
        {
            float length = (float) Math.Sqrt((source.X * source.X) + (source.Y * source.Y) + (source.Z * source.Z) + (source.W * source.W));
            if (length == 0f)
            {
                return new Quaternion();
            }
            return new Quaternion(source.X / length, source.Y / length, source.Z / length, source.W / length);
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        /// <summary>A turn of angle radians about axis (normalized here), the same sense as Matrix.RotationX/Y/Z.</summary>
        public static Quaternion RotationAxis(Vector3 axis, float angle)
        {
            Vector3 n = Vector3.Normalize(axis);
            float s = (float) Math.Sin(angle / 2.0);
            return new Quaternion(n.X * s, n.Y * s, n.Z * s, (float) Math.Cos(angle / 2.0));
        }

        /// <summary>Roll about Z, then pitch about X, then yaw about Y, as Matrix.RotationYawPitchRoll.</summary>
        public static Quaternion RotationYawPitchRoll(float yaw, float pitch, float roll)
        {
            Quaternion qRoll = RotationAxis(new Vector3(0f, 0f, 1f), roll);
            Quaternion qPitch = RotationAxis(new Vector3(1f, 0f, 0f), pitch);
            Quaternion qYaw = RotationAxis(new Vector3(0f, 1f, 0f), yaw);
            return Multiply(Multiply(qRoll, qPitch), qYaw);
        }

        /// <summary>
        /// Spherical interpolation from q1 (t = 0) to q2 (t = 1) along the shorter arc; nearly equal
        /// quaternions are interpolated linearly.
        /// </summary>
        public static Quaternion Slerp(Quaternion q1, Quaternion q2, float t)
        {
            double cos = (q1.X * q2.X) + (q1.Y * q2.Y) + (q1.Z * q2.Z) + (q1.W * q2.W);
            double sign = 1.0;
            if (cos < 0.0)
            {
                cos = -cos;
                sign = -1.0;
            }
            double s1, s2;
            if (1.0 - cos > 1e-6)
            {
                double theta = Math.Acos(cos);
                double sin = Math.Sin(theta);
                s1 = Math.Sin((1.0 - t) * theta) / sin;
                s2 = Math.Sin(t * theta) / sin;
            }
            else
            {
                s1 = 1.0 - t;
                s2 = t;
            }
            s2 *= sign;
            return new Quaternion(
                (float) ((s1 * q1.X) + (s2 * q2.X)),
                (float) ((s1 * q1.Y) + (s2 * q2.Y)),
                (float) ((s1 * q1.Z) + (s2 * q2.Z)),
                (float) ((s1 * q1.W) + (s2 * q2.W)));
        }

        public static bool operator ==(Quaternion left, Quaternion right)
        {
            return (left.X == right.X) && (left.Y == right.Y) && (left.Z == right.Z) && (left.W == right.W);
        }

        public static bool operator !=(Quaternion left, Quaternion right)
        {
            return !(left == right);
        }

        public override bool Equals(object compare)
        {
            return (compare is Quaternion) && (this == (Quaternion) compare);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
        }
    }

    /// <summary>The plane A*x + B*y + C*z + D = 0.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Plane
    {
        public float A;
        public float B;
        public float C;
        public float D;

        public static Plane FromPointNormal(Vector3 point, Vector3 normal)
        {
            Plane p;
            p.A = normal.X;
            p.B = normal.Y;
            p.C = normal.Z;
            p.D = -Vector3.Dot(point, normal);
            return p;
        }

        /// <summary>
        /// Where the infinite line through v1 and v2 meets the plane (also outside the segment).
        /// A line parallel to the plane has no such point: the native call leaves its result
        /// unwritten, and Managed DirectX then returns the zero vector, as this does.
        /// </summary>
        public static Vector3 IntersectLine(Plane p, Vector3 v1, Vector3 v2)
        {
            Vector3 normal = new Vector3(p.A, p.B, p.C);
            Vector3 direction = v2 - v1;
            float d = Vector3.Dot(normal, direction);
            if (d == 0f)
            {
                return Vector3.Empty;
            }
            float t = -(Vector3.Dot(normal, v1) + p.D) / d;
            return v1 + (direction * t);
        }
    }

    /// <summary>
    /// Vertex data of a locked buffer: a stream over the buffer's own bytes, so what is written lands
    /// in the buffer.
    /// </summary>
    public class GraphicsStream : MemoryStream
    {
        public GraphicsStream(byte[] buffer, int index, int count)
            : base(buffer, index, count, true, true)
        {
        }

        /// <summary>Writes the elements of an array of vertex structures at the current position.</summary>
        public void Write(Array value)
        {
            byte[] bytes = Direct3D.VertexBuffer.ToBytes(value);
            Write(bytes, 0, bytes.Length);
        }
    }

    public class DirectXException : ApplicationException
    {
        private int errorCode;

        public DirectXException()
        {
        }

        public DirectXException(string message)
            : base(message)
        {
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
    }
}
