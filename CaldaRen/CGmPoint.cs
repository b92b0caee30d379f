/*
 * Stores a point or vector in x, y and z, which are inherited from MPOINT, and transforms it. Each
 * offset, polar move, rotation, scale and mirror comes in two forms: a By method that returns a
 * new CGmPoint, and an in-place method that overwrites the coordinates. Planar methods take an
 * EnPlane that names two axes; the first acts as horizontal and the second as vertical, and
 * transforms given any other plane value leave the coordinates as they are. Every angle-based
 * method shares one static cache of the last angle with its cosine and sine. Distance and the
 * angle methods measure within a plane, while the vector helpers work in full 3D.
 */
using System;

namespace CaldaRen
{
    /// <summary>
    /// 点类
    /// </summary>
    public class CGmPoint : MPOINT
    {
        /// <summary>
        /// Radian constants. Angle uses them to move atan results into the full circle, and
        /// LeftAngle and RightAngle use them to wrap differences into [0, 2π).
        /// </summary>
        public const double HalfPi = 1.5707963267948966;
        public const double Pi = 3.141592653589793;
        public const double ThreeHalvesPi = 4.71238898038469;
        public const double TwoPi = 6.283185307179586;

        #region 构造函数

        /// <summary>
        /// 构造函数，初始化为原点
        /// </summary>
        public CGmPoint()
        {
            x = 0.0;
            y = 0.0;
            z = 0.0;
        }

        /// <summary>
        /// 构造函数，根据给出的三维坐标初始化类
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="z0"></param>
        public CGmPoint(double x0, double y0, double z0)
        {
            x = x0;
            y = y0;
            z = z0;
        }

        /// <summary>
        /// Copies the three coordinate values of pt, so later changes to either point do not affect
        /// the other; pt must not be null.
        /// </summary>
        public CGmPoint(CGmPoint pt) : this(pt.x, pt.y, pt.z)
        {
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// Static cache shared by every instance: mx is the last angle used, my its cosine and mz
        /// its sine. The start values 0, 1 and 0 already match cos 0 = 1 and sin 0 = 0, so the
        /// cache is consistent before first use. Any code that writes mx must update my and mz
        /// together with it.
        /// </summary>
        private static double mx=0;
        private static double my = 1.0;
        private static double mz = 0.0;


        /// <summary>
        /// 赋值
        /// </summary>
        /// <param name="x0">赋值的横坐标</param>
        /// <param name="y0">赋值的纵坐标</param>
        /// <param name="z0">赋值的立坐标</param>
        public void Set(double x0, double y0, double z0)
        {
            x = x0;
            y = y0;
            z = z0;
        }
        public void Set(CGmPoint Pnt)
        {
            x = Pnt.x;
            y = Pnt.y;
            z = Pnt.z;
        }

        /// <summary>
        /// Accepts any MPOINT, so a base-type point can be copied in without conversion.
        /// </summary>
        public void Set(MPOINT Pnt)
        {
            x = Pnt.x;
            y = Pnt.y;
            z = Pnt.z;
        }

        /// <summary>
        /// Set A Direction vector by Angle
        /// </summary>
        /// <param name="Angle">方位角</param>
        /// <param name="Plane">投影平面</param>
        public void SetVector(double Angle, EnPlane Plane)
        {
            // Only the XY plane writes anything: x becomes cos Angle and y becomes sin Angle, with
            // Angle in radians, giving a unit vector in that plane. z is never touched, and for
            // XZ, YZ or any other plane the point stays as it was.
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    x = Math.Cos(Angle);
                    y = Math.Sin(Angle);
                    break;
                case EnPlane.GM_PLANE_XZ:
                    break;
                case EnPlane.GM_PLANE_YZ:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 按增量偏移生成新点
        /// </summary>
        /// <param name="dx">X轴偏移量</param>
        /// <param name="dy">Y轴偏移量</param>
        /// <param name="dz">Z轴偏移量</param>
        /// <returns></returns>
        public CGmPoint OffsetBy(double dx, double dy, double dz)
        {
            return new CGmPoint(x + dx, y + dy, z + dz);
        }

        /// <summary>
        /// 根据方位角、距离及投影平面生成新点
        /// </summary>
        /// <param name="Angle">方位角</param>
        /// <param name="Dist">线段长度</param>
        /// <param name="Plane">投影平面</param>
        /// <returns></returns>
        public CGmPoint PolarBy(double Angle, double Dist, EnPlane Plane)
        {
            // Recomputes cosine and sine only when the angle differs from the cached one. The
            // comparison is exact, so an angle that differs only by rounding still triggers a
            // recompute.
            if (mx != Angle)
            {
                mx = Angle;
                my = Math.Cos(mx);
                mz = Math.Sin(mx);
            }
            // Moves Dist along the direction Angle, measured counterclockwise from the plane's
            // first axis. For example, from (1, 1, 0) in XY with Angle π/2 and Dist 2 the result
            // is about (1, 3, 0), because the cosine is near zero and the sine is one. The
            // coordinate outside the plane is copied.
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    return new CGmPoint(x + Dist * my, y + Dist * mz, z);
                case EnPlane.GM_PLANE_XZ:
                    return new CGmPoint(x + Dist * my, y, z + Dist * mz);
                case EnPlane.GM_PLANE_YZ:
                    return new CGmPoint(x, y + Dist * my, z + Dist * mz);
                default:
                    return new CGmPoint(x, y, z);
            }

        }

        /// <summary>
        /// Rotate by the orgin (0,0,0)
        /// </summary>
        /// <param name="Angle">旋转角</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>旋转后的新点</returns>
        public CGmPoint RotateBy(double Angle, EnPlane Plane)
        {
            if (mx != Angle)
            {
                mx = Angle;
                my = Math.Cos(mx);
                mz = Math.Sin(mx);
            }
            // Counterclockwise rotation about the origin within the plane, using the cached cosine
            // my and sine mz. For example, (1, 0, 0) rotated by π/2 in XY gives about (0, 1, 0);
            // the coordinate outside the plane is carried over.
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    {
                        double nx = x * my - y * mz;
                        double ny = x * mz + y * my;
                        return new CGmPoint(nx, ny, z);
                    }
                case EnPlane.GM_PLANE_XZ:
                    {
                        double nx1 = x * my - z * mz;
                        double nz1 = x * mz + z * my;
                        return new CGmPoint(nx1, y, nz1);
                    }
                case EnPlane.GM_PLANE_YZ:
                    {
                        double ny2 = y * my - z * mz;
                        double nz2 = y * mz + z * my;
                        return new CGmPoint(x, ny2, nz2);
                    }
                default:
                    return new CGmPoint(x, y, z);
            }
        }

        /// <summary>
        /// 按指定点作为基点的情况下进行旋转,由于是向量的旋转，这里取方向相反的角度
        /// </summary>
        /// <param name="pBase">基点</param>
        /// <param name="Angle">旋转角</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>旋转后的新点</returns>
        public CGmPoint RotateBy(CGmPoint pBase, double Angle, EnPlane Plane)
        {
            if (mx != Angle)
            {
                mx = Angle;
                my = Math.Cos(mx);
                mz = Math.Sin(mx);
            }
            // Shifts the point so that pBase becomes the origin, applies the same formula and
            // angle sign as the origin overload, then shifts back. For example, (2, 1) rotated
            // about base (1, 1) by π/2 in XY becomes about (1, 2).
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    {
                        double nx = x - pBase.x;
                        double ny = y - pBase.y;
                        double tx = nx * my - ny * mz + pBase.x;
                        double ty = nx * mz + ny * my + pBase.y;
                        return new CGmPoint(tx, ty, z);
                    }
                case EnPlane.GM_PLANE_XZ:
                    {
                        double nx1 = x - pBase.x;
                        double nz1 = z - pBase.z;
                        double tx1 = nx1 * my - nz1 * mz + pBase.x;
                        double tz1 = nx1 * mz + nz1 * my + pBase.z;
                        return new CGmPoint(tx1, y, tz1);
                    }
                case EnPlane.GM_PLANE_YZ:
                    {
                        double ny2 = y - pBase.y;
                        double nz2 = z - pBase.z;
                        double ty2 = ny2 * my - nz2 * mz + pBase.y;
                        double tz2 = ny2 * mz + nz2 * my + pBase.z;
                        return new CGmPoint(x, ty2, tz2);
                    }
                default:
                    return new CGmPoint(x, y, z);
            }
        }

        /// <summary>
        /// 按基点缩放
        /// </summary>
        /// <param name="ScaleX">X轴缩放比例</param>
        /// <param name="ScaleY">Y轴缩放比例</param>
        /// <param name="ScaleZ"> Z轴缩放比例</param>
        /// <returns></returns>
        public CGmPoint ScaleBy(double ScaleX, double ScaleY, double ScaleZ)
        {
            // Scales about the origin; a negative factor flips that axis and zero collapses it
            // onto the origin's plane.
            return new CGmPoint(x * ScaleX, y * ScaleY, z * ScaleZ);
        }

        /// <summary>
        /// 按指定比例因子及基点进行缩放
        /// </summary>
        /// <param name="pBase">CGmPoint类指针——基础点</param>
        /// <param name="ScaleX">X轴缩放比例</param>
        /// <param name="ScaleY">Y轴缩放比例</param>
        /// <param name="ScaleZ">Z轴缩放比例</param>
        /// <returns>新点坐标</returns>
        public CGmPoint ScaleBy(CGmPoint pBase, double ScaleX, double ScaleY, double ScaleZ)
        {
            // Keeps pBase fixed and scales each axis's offset from it. For example, base (1, 1,
            // 1), point (3, 1, 1) and ScaleX 2 give (5, 1, 1).
            return new CGmPoint(pBase.x + (x - pBase.x) * ScaleX, pBase.y + (y - pBase.y) * ScaleY, pBase.z + (z - pBase.z) * ScaleZ);
        }

        /// <summary>
        /// 按指定比例因子进行等比例整体缩放
        /// </summary>
        /// <param name="pBase">CGmPoint类指针——基础点</param>
        /// <param name="ScaleXYZ">缩放比例因子</param>
        /// <returns>新点坐标</returns>
        public CGmPoint ScaleBy(CGmPoint pBase, double ScaleXYZ)
        {
            return ScaleBy(pBase, ScaleXYZ, ScaleXYZ, ScaleXYZ);
        }

        /// <summary>
        /// 根据镜像参数获得镜像点坐标
        /// </summary>
        /// <param name="a1">镜像线斜率</param>
        /// <param name="b1">镜像线截距</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>新点坐标</returns>
        public CGmPoint MirrorBy(double a1, double b1, EnPlane Plane)
        {
            // Reflects across the line v = a1·w + b1, where w is the plane's first axis and v its
            // second; a is the slope of the perpendicular. a1 must be non-zero, because -1/0 gives
            // an infinite slope and the result becomes infinite or NaN. A vertical mirror line
            // cannot be expressed in this form.
            double a = -1.0 / a1;
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    {
                        // a2 is the intercept of the perpendicular through this point, and yy, xx
                        // are where it meets the mirror line. The image lies as far beyond that
                        // foot as the point lies before it (2·foot − point). With a1 = 1, b1 = 0
                        // and point (2, 0): a = −1, a2 = 2, yy = 1, xx = 1, so the result is (0,
                        // 2).
                        double a2 = y - x * a;
                        double yy = (a1 * a2 - a * b1) / (a1 - a);
                        double xx = (yy - b1) / a1;
                        return new CGmPoint(xx + xx - x, yy + yy - y, z);
                    }
                case EnPlane.GM_PLANE_XZ:
                    {
                        double a3 = z - x * a;
                        double zz = (a1 * a3 - a * b1) / (a1 - a);
                        double xx1 = (zz - b1) / a1;
                        return new CGmPoint(xx1 + xx1 - x, y, zz + zz - z);
                    }
                case EnPlane.GM_PLANE_YZ:
                    {
                        double a4 = z - y * a;
                        double zz1 = (a1 * a4 - a * b1) / (a1 - a);
                        double yy1 = (zz1 - b1) / a1;
                        return new CGmPoint(x, yy1 + yy1 - y, zz1 + zz1 - z);
                    }
                default:
                    return new CGmPoint(x, y, z);
            }
        }

        /// <summary>
        /// 按增量偏移生成新点
        /// </summary>
        /// <param name="dx">dx——X轴偏移量</param>
        /// <param name="dy">dy——Y轴偏移量</param>
        /// <param name="dz">dz——Z轴偏移量</param>
        public void Offset(double dx, double dy, double dz)
        {
            x += dx;
            y += dy;
            z += dz;
        }

        /// <summary>
        /// 按方位角、距离和投影平面进行偏移，直接重新设置点坐标
        /// </summary>
        /// <param name="Angle">方位角</param>
        /// <param name="Dist">偏移距离</param>
        /// <param name="Plane">投影平面</param>
        public void Polar(double Angle, double Dist, EnPlane Plane)
        {
            // Same cache check as PolarBy, but the shift is added to this point's own coordinates
            // instead of a new point.
            if (mx != Angle)
            {
                mx = Angle;
                my = Math.Cos(mx);
                mz = Math.Sin(mx);
            }
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    x += Dist * my;
                    y += Dist * mz;
                    break;
                case EnPlane.GM_PLANE_XZ:
                    x += Dist * my;
                    z += Dist * mz;
                    break;
                case EnPlane.GM_PLANE_YZ:
                    y += Dist * my;
                    z += Dist * mz;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 根据XY平面进行旋转,平面的左手边计算为正
        /// </summary>
        /// <param name="Angle">旋转角</param>
        public void Rotate(double Angle)
        {
            // Rotates counterclockwise about the origin in the XY plane, sharing the angle cache
            // with the other overloads.
            Rotate(Angle, EnPlane.GM_PLANE_XY);
        }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="Angle">旋转角度</param>
        /// <param name="Plane">投影平面</param>
        public void Rotate(double Angle, EnPlane Plane)
        {
            if (mx != Angle)
            {
                mx = Angle;
                my = Math.Cos(mx);
                mz = Math.Sin(mx);
            }
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    {
                        // The old coordinates are copied first because x is overwritten before y
                        // is computed. Using x directly would rotate y with the already rotated x.
                        double nx = x;
                        double ny = y;
                        x = nx * my - ny * mz;
                        y = nx * mz + ny * my;
                        break;
                    }
                case EnPlane.GM_PLANE_XZ:
                    double qq = x;
                    double nz = z;
                    x = qq * my - nz * mz;
                    z = qq * mz + nz * my;
                    break;
                case EnPlane.GM_PLANE_YZ:
                    double qq2 = y;
                    double nz2 = z;
                    y = qq2 * my - nz2 * mz;
                    z = qq2 * mz + nz2 * my;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="pBase">旋转基点</param>
        /// <param name="Angle">旋转角度</param>
        /// <param name="Plane">投影平面</param>
        public void Rotate(CGmPoint pBase, double Angle, EnPlane Plane)
        {
            if (mx != Angle)
            {
                mx = Angle;
                my = Math.Cos(mx);
                mz = Math.Sin(mx);
            }
            switch (Plane)
            {
                // Both offsets from the base are taken before either coordinate is written, for
                // the same reason as in the origin overload. If pBase is this point, the offsets
                // are zero and nothing moves.
                case EnPlane.GM_PLANE_XY:
                    {
                        double nx = x - pBase.x;
                        double ny = y - pBase.y;
                        x = nx * my - ny * mz + pBase.x;
                        y = nx * mz + ny * my + pBase.y;
                        break;
                    }
                case EnPlane.GM_PLANE_XZ:
                    {
                        double nx2 = x - pBase.x;
                        double nz2 = z - pBase.z;
                        x = nx2 * my - nz2 * mz + pBase.x;
                        z = nx2 * mz + nz2 * my + pBase.z;
                        break;
                    }
                case EnPlane.GM_PLANE_YZ:
                    {
                        double ny2 = y - pBase.y;
                        double nz3 = z - pBase.z;
                        y = ny2 * my - nz3 * mz + pBase.y;
                        z = ny2 * mz + nz3 * my + pBase.z;
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="pBase">基础点坐标</param>
        /// <param name="ScaleX">X 轴缩放比例</param>
        /// <param name="ScaleY">Y 轴缩放比例</param>
        /// <param name="ScaleZ">Z z轴缩放比例</param>
        public void Scale(CGmPoint pBase, double ScaleX, double ScaleY, double ScaleZ)
        {
            // Each axis is scaled about pBase on its own. If pBase is this point, every offset is
            // zero and the coordinates stay the same.
            x = pBase.x + (x - pBase.x) * ScaleX;
            y = pBase.y + (y - pBase.y) * ScaleY;
            z = pBase.z + (z - pBase.z) * ScaleZ;
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="ScaleX">Ｘ轴缩放比例</param>
        /// <param name="ScaleY">Ｙ轴缩放比例</param>
        /// <param name="ScaleZ">Ｚ轴缩放比例</param>
        public void Scale(double ScaleX, double ScaleY, double ScaleZ)
        {
            x *= ScaleX;
            y *= ScaleY;
            z *= ScaleZ;
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="pBase">缩放基础点</param>
        /// <param name="ScaleXYZ">整体缩放比例</param>
        public void Scale(CGmPoint pBase, double ScaleXYZ)
        {
            // Uniform scale about pBase: forwards the single factor to all three axes.
            Scale(pBase, ScaleXYZ, ScaleXYZ, ScaleXYZ);
        }

        /// <summary>
        /// 镜像
        /// </summary>
        /// <param name="a1">镜像线斜率</param>
        /// <param name="b1">镜像线截距</param>
        /// <param name="Plane">镜像平面</param>
        public void Mirror(double a1, double b1, EnPlane Plane)
        {
            // Same reflection as MirrorBy, but written back into this point; a1 must again be
            // non-zero.
            double a = -1.0 / a1;
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    {
                        double a2 = y - x * a;
                        double yy = (a1 * a2 - a * b1) / (a1 - a);
                        double xx = (yy - b1) / a1;
                        x = xx + xx - x;
                        y = yy + yy - y;
                        break;
                    }
                case EnPlane.GM_PLANE_XZ:
                    {
                        double a3 = z - x * a;
                        double zz = (a1 * a3 - a * b1) / (a1 - a);
                        double xx2 = (zz - b1) / a1;
                        x = xx2 + xx2 - x;
                        z = zz + zz - z;
                        break;
                    }
                case EnPlane.GM_PLANE_YZ:
                    {
                        double a4 = z - y * a;
                        double zz2 = (a1 * a4 - a * b1) / (a1 - a);
                        double yy2 = (zz2 - b1) / a1;
                        y = yy2 + yy2 - y;
                        z = zz2 + zz2 - z;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// 判断两点是否在指定容差范围内相等，当dx&lt;=Delta&lt;=dx时返回真，否则返回假
        /// </summary>
        /// <param name="p2">CGmPoint类指针——第二点</param>
        /// <param name="Delta">指定容差</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>bool 型值</returns>
        public bool Equal(CGmPoint p2, double Delta, EnPlane Plane)
        {
            // Tests tolerance per axis with inclusive bounds, so it checks a box of half-width
            // Delta rather than a distance. Plane is not read, and z is always compared. For
            // example, (0, 0, 0) and (0.1, −0.1, 0) match with Delta 0.1, while a negative Delta
            // makes every test fail.
            if (x - Delta <= p2.x && p2.x <= x + Delta && y - Delta <= p2.y && p2.y <= y + Delta && z - Delta <= p2.z && p2.z <= z + Delta)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 成员函数重载
        public override bool Equals(object obj)
        {
            // Null and objects that are not a CGmPoint give false; otherwise equality is the exact
            // coordinate test of operator ==.
            CGmPoint p = obj as CGmPoint;
            if (ReferenceEquals(p, null))
            {
                return false;
            }

            return this == p;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// ==重载
        /// </summary>
        /// <param name="p1">比较的前一个点</param>
        /// <param name="p2">比较的后一个点</param>
        /// <returns>两点是否相等</returns>
        public static bool operator ==(CGmPoint p1, CGmPoint p2)
        {
            // The reference checks come first, so comparing with null never dereferences it: two
            // nulls are equal, while a single null is not. Coordinates are then compared exactly
            // with no tolerance, so points reached by different arithmetic may differ; Equal
            // handles that case.
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null)) return ReferenceEquals(p1, p2);
            if (p1.x == p2.x && p1.y == p2.y && p1.z == p2.z)
            {
                return true;
            }
            return false;
        }
        public static bool operator !=(CGmPoint p1, CGmPoint p2)
        {
            // Kept as the exact negation of ==, including the null handling.
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null)) return !ReferenceEquals(p1, p2);
            if (p1.x == p2.x && p1.y == p2.y && p1.z == p2.z)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 两点相加
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static CGmPoint operator +(CGmPoint p1, CGmPoint p2)
        {
            // Component-wise sum; both operands must be non-null.
            return new CGmPoint(p1.x + p2.x, p1.y + p2.y, p1.z + p2.z);
        }
        /// <summary>
        /// 两点相减
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static CGmPoint operator -(CGmPoint p1, CGmPoint p2)
        {
            // Component-wise difference, which is the vector from p2 to p1.
            return new CGmPoint(p1.x - p2.x, p1.y - p2.y, p1.z - p2.z);
        }
        #endregion

        /// <summary>
        /// 求两点距离
        /// </summary>
        /// <param name="p">对比点</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>距离</returns>
        public double Distance(CGmPoint p, EnPlane Plane)
        {
            // Distance between the two points projected onto the plane, ignoring the third axis;
            // for example, (0, 0, 5) and (3, 4, 0) in XY are 5 apart. With a plane outside the
            // three listed, both differences stay zero and the result is 0.
            double dw = 0.0;
            double dv = 0.0;
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    dw = x - p.x;
                    dv = y - p.y;
                    break;
                case EnPlane.GM_PLANE_XZ:
                    dw = x - p.x;
                    dv = z - p.z;
                    break;
                case EnPlane.GM_PLANE_YZ:
                    dw = y - p.y;
                    dv = z - p.z;
                    break;
                default:
                    break;
            }
            return Math.Sqrt(dw * dw + dv * dv);
        }

        /// <summary>
        /// 计算两点的Angle属性
        /// </summary>
        /// <param name="p">对比点</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>方位角</returns>
        public double Angle(CGmPoint p, EnPlane Plane)
        {
            double ag = 0.0;
            double dw = 0.0;
            double dv = 0.0;
            switch (Plane)
            {
                case EnPlane.GM_PLANE_XY:
                    dw = p.x - x;
                    dv = p.y - y;
                    break;
                case EnPlane.GM_PLANE_XZ:
                    dw = p.x - x;
                    dv = p.z - z;
                    break;
                case EnPlane.GM_PLANE_YZ:
                    dw = p.y - y;
                    dv = p.z - z;
                    break;
                default:
                    break;
            }
            // Azimuth from this point to p, counterclockwise from the plane's first axis, in [0,
            // 2π). A zero horizontal difference is handled apart to avoid dividing by zero, so
            // coincident points give π/2.
            if (dw == 0.0)
            {
                ag = dv >= 0.0 ? HalfPi : -HalfPi;
            }
            else
            {
                ag = Math.Atan(dv / dw);
                // Atan alone only covers −π/2 to π/2, so a target on the negative side of the
                // first axis is moved into the right half-plane. For example, dw = −1 and dv = −1:
                // atan gives π/4, minus π gives −3π/4, and the wrap below turns it into 5π/4.
                if (dw < 0.0)
                {
                    if (dv >= 0.0)
                    {
                        ag += Pi;
                    }
                    else
                    {
                        ag -= Pi;
                    }
                }
            }
            // Negative results, whether from atan or from the adjustment above, are wrapped into
            // the positive range.
            if (ag < 0.0)
            {
                ag += TwoPi;
            }
            return ag;
        }

        /// <summary>
        /// 根据Angle计算角度
        /// </summary>
        /// <param name="p1">第一个对比点</param>
        /// <param name="p2">第二个对比点</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>夹角</returns>
        public double LeftAngle(CGmPoint p1, CGmPoint p2, EnPlane Plane)
        {
            // Angle at vertex p1, turning counterclockwise from the ray toward p2 to the ray
            // toward this point, wrapped into [0, 2π). For example, p1 at the origin, p2 at (1, 0)
            // and this at (0, 1) give π/2.
            double ang = p1.Angle(this, Plane) - p1.Angle(p2, Plane);
            if (ang < 0.0)
            {
                ang += TwoPi;
            }
            return ang;
        }
        /// <summary>
        /// 根据Angle计算角度
        /// </summary>
        /// <param name="p1">第一个对比点</param>
        /// <param name="p2">第二个对比点</param>
        /// <param name="Plane">投影平面</param>
        /// <returns>夹角</returns>
        public double RightAngle(CGmPoint p1, CGmPoint p2, EnPlane Plane)
        {
            // Counterclockwise angle at p1 from the ray toward this point to the ray toward p2,
            // the complement of LeftAngle. The same example gives 0 − π/2, wrapped to 3π/2. The
            // two results add up to 2π unless the rays coincide, in which case both are 0.
            double a = p1.Angle(p2, Plane);
            double b = p1.Angle(this, Plane);
            double c = a - b;
            if (c < 0.0)
            {
                c += TwoPi;
            }
            return c;
        }

        /// <summary>
        /// 求中心点
        /// </summary>
        /// <param name="p">第二个求中心的点</param>
        /// <returns>中心点</returns>
        public CGmPoint Centre(CGmPoint p)
        {
            // Midpoint of the two points in all three coordinates.
            return new CGmPoint((x + p.x) / 2, (y + p.y) / 2, (z + p.z) / 2);
        }

        /// <summary>
        /// 求向量长度
        /// </summary>
        /// <returns>向量的长度</returns>
        public double VectorLength()
        {
            // Full 3D length, not limited to a plane; the zero vector returns 0 directly.
            if (x == 0 && y == 0 && z == 0)
            {
                return 0.0;
            }
            return Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>
        /// 向量缩放
        /// </summary>
        /// <param name="Scale"></param>
        public void VectorScale(double Scale)
        {
            x *= Scale;
            y *= Scale;
            z *= Scale;
        }

        /// <summary>
        /// 归一化处理
        /// </summary>
        public void VectorNormalize()
        {
            // A zero vector is left as it is, since dividing by its length would give NaN; any
            // other vector ends with length 1, up to rounding.
            double len = VectorLength();
            if (len > 0.0)
            {
                VectorScale(1.0 / len);
            }
        }

        /// <summary>
        /// 按矢量积方式计算点
        /// </summary>
        /// <param name="B">矢量方向点</param>
        /// <returns></returns>
        public CGmPoint VectorCross(CGmPoint B)
        {
            // Cross product this × B, computed into a new point; for example, (1, 0, 0) × (0, 1,
            // 0) gives (0, 0, 1). The result is perpendicular to both inputs and is zero when they
            // are parallel.
            CGmPoint ret = new CGmPoint();
            ret.x = y * B.z - B.y * z;
            ret.y = z * B.x - B.z * x;
            ret.z = x * B.y - B.x * y;
            return ret;
        }

        /// <summary>
        /// Builds two unit axes perpendicular to this vector, which is treated as the normal of a
        /// plane. The results replace whatever objects were passed in.
        /// </summary>
        public void GetArbitraryAxes(ref CGmPoint XAxis, ref CGmPoint YAxis)
        {
            double Je = 1.0 / 64.0;
            CGmPoint Wy = new CGmPoint(0.0, 1.0, 0.0);
            CGmPoint Wz = new CGmPoint(0.0, 0.0, 1.0);
            // When the normal is within 1/64 of the world Z axis in both x and y, crossing it with
            // world Z would give a zero or nearly zero vector, so world Y is used instead. For
            // normal (0, 0, 1), world Y × normal gives XAxis (1, 0, 0), and YAxis = normal × XAxis
            // = (0, 1, 0).
            if (Math.Abs(x) < Je && Math.Abs(y) < Je)
            {
                XAxis = Wy.VectorCross(this);
            }
            else
            {
                XAxis = Wz.VectorCross(this);
            }
            XAxis.VectorNormalize();
            // The normal itself is not normalized, so YAxis is normalized separately. A zero
            // normal leaves both axes zero.
            YAxis = VectorCross(XAxis);
            YAxis.VectorNormalize();
        }

        /// <summary>
        /// 转换坐标
        /// </summary>
        /// <param name="Xaxis">X轴坐标</param>
        /// <param name="Yaxis">Y轴坐标</param>
        /// <param name="Zaxis">Z轴坐标</param>
        public void Transform(CGmPoint Xaxis, CGmPoint Yaxis, CGmPoint Zaxis)
        {
            // Uses Xaxis, Yaxis and Zaxis as matrix columns and returns x·Xaxis + y·Yaxis +
            // z·Zaxis, mapping coordinates given in that frame into the frame the axes are
            // expressed in. The originals are copied first because x is overwritten before y and z
            // are computed. With the axes that GetArbitraryAxes builds for normal (0, 0, 1), the
            // point stays unchanged.
            double x1 = x;
            double y1 = y;
            double z1 = z;
            x = x1 * Xaxis.x + y1 * Yaxis.x + z1 * Zaxis.x;
            y = x1 * Xaxis.y + y1 * Yaxis.y + z1 * Zaxis.y;
            z = x1 * Xaxis.z + y1 * Yaxis.z + z1 * Zaxis.z;
        }

        public void Transform(CGmPoint Xaxis, CGmPoint Yaxis, CGmPoint Zaxis, ref CGmPoint pOutPt)
        {
            // Same product, written into pOutPt while this point stays untouched. pOutPt must not
            // be null, and it must be a separate point: if it is this object, x is overwritten
            // before the y and z lines read it.
            pOutPt.x = x * Xaxis.x + y * Yaxis.x + z * Zaxis.x;
            pOutPt.y = x * Xaxis.y + y * Yaxis.y + z * Zaxis.y;
            pOutPt.z = x * Xaxis.z + y * Yaxis.z + z * Zaxis.z;
        }
    }
}
