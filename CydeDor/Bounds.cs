/*
 * Bounds is an axis-aligned box held as minimum and maximum limits on X, Y and Z, plus a flag that
 * marks an unbounded box standing for "no extent", with the shared NoBounds instance carrying that
 * flag. The combining, padding, shifting and intersecting methods never change the receiver: each
 * builds its result through the copy constructor or the six-value constructor, so a box behaves as
 * a value once built. Combine treats an unbounded operand as empty and lets the other side decide
 * the result, while Intersects and IsWithin answer true when an unbounded box is involved. The
 * static GetBounds overloads start from NoBounds and fold each element's box in through Combine.
 * Equality compares the six limits exactly and treats any two unbounded boxes as equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ProtoBuf;

namespace CydeDor
{
	/// <summary>
	/// Bounds描述了一个包含3D图元的立方体。
	/// </summary>
	[Serializable]
	[ProtoContract(UseProtoMembersOnly = true)]
	public partial class Bounds
	{
		#region 私有字段

		/// <summary>
		/// Marks the box as unbounded; its limits are then ignored by Combine, Intersects, equality
		/// and hashing, though Contains still reads them.
		/// </summary>
		[ProtoMember(1, IsRequired = false)]
		[OptionalField]
		private bool isUnbounded; // 序列化

		/// <summary>
		/// The six limits are written by protobuf as members 2 to 7; nothing here checks that a
		/// minimum is not above its maximum.
		/// </summary>
		[ProtoMember(2)]
		private double _minx; // 序列化

		[ProtoMember(3)]
		private double _miny; // 序列化
		[ProtoMember(4)]
		private double _minz; // 序列化
		[ProtoMember(5)]
		private double _maxx; // 序列化
		[ProtoMember(6)]
		private double _maxy; // 序列化
		[ProtoMember(7)]
		private double _maxz; // 序列化

		/// <summary>
		/// Protobuf writes this cached outline as member 8, but NonSerialized keeps it out of
		/// binary serialization; it is filled lazily by Lines.
		/// </summary>
		[ProtoMember(8, IsRequired = false)]
		[NonSerialized]
		[OptionalField]
		private List<DSegment2D> _lines;

		/// <summary>
		/// Cache for Center; the copy constructor does not copy it, so every new box starts with it
		/// empty.
		/// </summary>
		[XmlIgnore]
		[NonSerialized]
		private DPoint3D _center;

		#endregion 私有字段

		#region 构造函数

		public Bounds(double minx, double miny, double minz, double maxx, double maxy, double maxz)
		{
			this._minx = minx; // 输入
			this._miny = miny; // 输入
			this._minz = minz; // 输入
			this._maxx = maxx; // 输入
			this._maxy = maxy; // 输入
			this._maxz = maxz; // 输入
		}

		/// <summary>
		/// A null source yields an unbounded box; otherwise all six limits and the flag are copied,
		/// but neither cache is, so Center and Lines are rebuilt from the copy's own limits.
		/// </summary>
		public Bounds(Bounds bounds)
		{
			// 如果输入的bounds为空，设置为无界，否则赋值边界。
			if (bounds == null)
			{
				this.isUnbounded = true;
				return;
			}
			this._minx = bounds._minx; // 输入
			this._maxx = bounds._maxx; // 输入
			this._miny = bounds._miny; // 输入
			this._maxy = bounds._maxy; // 输入
			this._minz = bounds._minz; // 输入
			this._maxz = bounds._maxz; // 输入
			this.isUnbounded = bounds.isUnbounded;
		}

		public Bounds(DRectangle rectangle, double minz, double maxz)
		{
			if (rectangle == null)
			{
				throw new ArgumentNullException("rectangle");
			}
			// Min and Max order the corners, so a rectangle given from its upper-right corner
			// still gives minx <= maxx.
			this._minx = Math.Min(rectangle.X1, rectangle.X2); // 输入
			this._maxx = Math.Max(rectangle.X1, rectangle.X2); // 输入
			this._miny = Math.Min(rectangle.Y1, rectangle.Y2); // 输入
			this._maxy = Math.Max(rectangle.Y1, rectangle.Y2); // 输入
			this._minz = minz; // 输入
			this._maxz = maxz; // 输入
		}

		public Bounds(DRectangle rectangle)
		{
			if (rectangle == null)
			{
				throw new ArgumentNullException("rectangle");
			}
			// This overload takes X1 and Y1 as the minimums as given, without ordering, and makes
			// the box flat at z = 0.
			this._minx = rectangle.X1; // 输入
			this._maxx = rectangle.X2; // 输入
			this._miny = rectangle.Y1; // 输入
			this._maxy = rectangle.Y2; // 输入
			this._minz = 0.0;
			this._maxz = 0.0;
		}

		#endregion 构造函数

		#region 静态构造函数

		/// <summary>
		/// Builds the one shared unbounded instance that GetIntersection, GetBounds and operator +
		/// return or start from.
		/// </summary>
		static Bounds()
		{
			NoBounds = new Bounds();
			NoBounds.isUnbounded = true;
		}

		#endregion 静态构造函数

		#region 公有属性

		/// <summary>
		/// 返回定界盒的XMin。
		/// </summary>
		public double XMin
		{
			get { return this._minx; } // 输出
		}

		/// <summary>
		/// 返回定界盒的YMin。
		/// </summary>
		public double YMin
		{
			get { return this._miny; } // 输出
		}

		/// <summary>
		/// 返回定界盒的ZMin。
		/// </summary>
		public double ZMin
		{
			get { return this._minz; } // 输出
		}

		/// <summary>
		/// 返回定界盒的XMax。
		/// </summary>
		public double XMax
		{
			get { return this._maxx; } // 输出
		}

		/// <summary>
		/// 返回定界盒的YMax。
		/// </summary>
		public double YMax
		{
			get { return this._maxy; } // 输出
		}

		/// <summary>
		/// 返回定界盒的ZMax。
		/// </summary>
		public double ZMax
		{
			get { return this._maxz; } // 输出
		}


		/// <summary>
		/// 返回定界盒的宽度。
		/// </summary>
		public double Width
		{
			get { return this._maxx - this._minx; }
		}

		/// <summary>
		/// 返回定界盒的高度。
		/// </summary>
		public double Height
		{
			get { return this._maxy - this._miny; }
		}

		/// <summary>
		/// 返回定界盒的厚度。
		/// </summary>
		public double Depth
		{
			get { return this._maxz - this._minz; }
		}

		/// <summary>
		/// 返回定界盒的区域。
		/// </summary>
		public double Area
		{
			get
			{
				// Uses only X and Y, so a box with any depth reports the area of its footprint.
				return this.Width * this.Height;
			}
		}


		/// <summary>
		/// 返回定界盒的中心。
		/// </summary>
		public DPoint3D Center
		{
			// 如果中心点没有计算过则进行计算，反之返回存储的中心点。
			get
			{
				// Computed once on first read and never reset; this holds because methods that
				// change limits do so only on fresh copies. Example: limits (0,0,0)-(4,2,6) give
				// center (2,1,3).
				this._center = this._center ?? new DPoint3D((this.XMin + this.XMax) / 2.0, (this.YMin + this.YMax) / 2.0, (this.ZMin + this.ZMax) / 2.0);
				return this._center;
			}
		}

		/// <summary>
		/// 返回定界盒轮廓包含的直线。
		/// </summary>
		[XmlIgnore]
		public List<DSegment2D> Lines
		{
			get
			{
				if (this._lines == null)
				{
					// 当第一次访问Lines属性的时候，_lines会初始化，添加四条直线，即定界盒的轮廓线。

					this._lines = new List<DSegment2D>();

					// The four edges run from the min corner up the left side, across the top,
					// down the right side and back along the bottom.
					this._lines.Add(new DLine2D(this._minx, this._miny, this._minx, this._maxy)); // 输入
					this._lines.Add(new DLine2D(this._minx, this._maxy, this._maxx, this._maxy)); // 输入
					this._lines.Add(new DLine2D(this._maxx, this._maxy, this._maxx, this._miny)); // 输入
					this._lines.Add(new DLine2D(this._maxx, this._miny, this._minx, this._miny)); // 输入
				}

				return this._lines;
			}
		}


		/// <summary>
		/// 克隆一份定界盒。
		/// </summary>
		public Bounds Clone()
		{
			return new Bounds(this); // 输出
		}

		#endregion 公有属性

		#region 公有方法

		/// <summary>
		/// Null, unbounded or the same instance gives a copy of this; an unbounded receiver gives a
		/// copy of the argument, so combining two unbounded boxes stays unbounded. Example:
		/// (0,0,0)-(1,1,1) with (2,-1,0)-(3,0,5) gives (0,-1,0)-(3,1,5).
		/// </summary>
		public Bounds Combine(Bounds bounds)
		{
			if (bounds == null || bounds.isUnbounded || ReferenceEquals(this, bounds))
			{
				return new Bounds(this); // 输出
			}
			if (this.isUnbounded)
			{
				return new Bounds(bounds); // 输出
			}

			// 获取解析几何中X、Y、Z最小与最大值。
			var x0 = Math.Min(this._minx, bounds._minx); // 输出
			var x1 = Math.Max(this._maxx, bounds._maxx); // 输出
			var y0 = Math.Min(this._miny, bounds._miny); // 输出
			var y1 = Math.Max(this._maxy, bounds._maxy); // 输出
			var z0 = Math.Min(this._minz, bounds._minz); // 输出
			var z1 = Math.Max(this._maxz, bounds._maxz); // 输出

			// 将获取到的值作为参数返回合并后的边界定界盒。
			return new Bounds(x0, y0, z0, x1, y1, z1); // 输出
		}

		/// <summary>
		/// The z range of this box is kept, but an unbounded box becomes a flat zero-size box at
		/// the point with z = 0.
		/// </summary>
		public Bounds Combine(DPoint2D point2D)
		{
			if (point2D == null)
			{
				return new Bounds(this); // 输出
			}
			if (this.isUnbounded)
			{
				return new Bounds(point2D.X, point2D.Y, 0.0, point2D.X, point2D.Y, 0.0); // 输出
			}
			var x0 = Math.Min(this._minx, point2D.X); // 输出
			var x1 = Math.Max(this._maxx, point2D.X); // 输出
			var y0 = Math.Min(this._miny, point2D.Y); // 输出
			var y1 = Math.Max(this._maxy, point2D.Y); // 输出

			return new Bounds(x0, y0, this._minz, x1, y1, this._maxz); // 输出
		}

		/// <summary>
		/// An unbounded box becomes a zero-size box at the point; otherwise each axis grows just
		/// enough to reach it.
		/// </summary>
		public Bounds Combine(DPoint3D point3D)
		{
			if (point3D == null)
			{
				return new Bounds(this); // 输出
			}
			if (this.isUnbounded)
			{
				return new Bounds(point3D.X, point3D.Y, point3D.Z, point3D.X, point3D.Y, point3D.Z); // 输出
			}

			var x0 = Math.Min(this._minx, point3D.X); // 输出
			var x1 = Math.Max(this._maxx, point3D.X); // 输出
			var y0 = Math.Min(this._miny, point3D.Y);
			var y1 = Math.Max(this._maxy, point3D.Y);
			var z0 = Math.Min(this._minz, point3D.Z);
			var z1 = Math.Max(this._maxz, point3D.Z);

			return new Bounds(x0, y0, z0, x1, y1, z1); // 输出
		}

		/// <summary>
		/// Works on local copies of the limits and builds a single result at the end rather than
		/// calling Combine per point.
		/// </summary>
		public Bounds Combine(IList<DPoint3D> points)
		{
			if (points == null || points.Count == 0)
			{
				return new Bounds(this); // 输出
			}

			var pt = points[0];
			var minX = this._minx;
			var maxX = this._maxx;
			var minY = this._miny;
			var maxY = this._maxy;
			var minZ = this._minz;
			var maxZ = this._maxz;
			// When unbounded, the stored limits mean nothing, so the first point seeds them; the
			// loop then visits that point again with no effect.
			if (this.isUnbounded)
			{
				maxX = (minX = pt.X);
				maxY = (minY = pt.Y); // 输出
				maxZ = (minZ = pt.Z); // 输出
			}
			foreach (var t in points)
			{
				minX = Math.Min(minX, t.X);
				maxX = Math.Max(maxX, t.X); // 输出
				minY = Math.Min(minY, t.Y); // 输出
				maxY = Math.Max(maxY, t.Y);
				minZ = Math.Min(minZ, t.Z);
				maxZ = Math.Max(maxZ, t.Z);
			}
			return new Bounds(minX, minY, minZ, maxX, maxY, maxZ); // 输出
		}

		/// <summary>
		/// Pad填充指定宽度的定界盒， 返回新的填充后的定界盒。
		/// </summary>
		/// <param name="padWidth">
		/// The padWidth to pad.
		/// </param>
		/// <returns>
		/// The padded Bounds.
		/// </returns>
		public Bounds Pad(double padWidth)
		{
			// Zero gives an equal copy; a negative width is rejected here.
			if (padWidth < 0.0)
			{
				throw new ArgumentOutOfRangeException("padWidth", "padWidth must be positive.");
			}
			// The copy carries the unbounded flag, so padding an unbounded box moves its limits
			// but leaves it unbounded. Example: x from 0 to 10 padded by 2 becomes -2 to 12, so
			// Width grows by twice the pad.
			var ret = new Bounds(this);
			ret._maxx += padWidth;
			ret._maxy += padWidth;
			ret._maxz += padWidth;
			ret._minx -= padWidth;
			ret._miny -= padWidth;
			ret._minz -= padWidth;

			return ret; // 输出
		}

		/// <summary>
		/// No sign check here, so a negative value moves both faces on that axis inward.
		/// </summary>
		public Bounds Pad(double X, double Y, double Z)
		{
			var ret = new Bounds(this);
			ret._maxx += X;
			ret._maxy += Y;
			ret._maxz += Z;
			ret._minx -= X;
			ret._miny -= Y;
			ret._minz -= Z;

			return ret;
		}

		/// <summary>
		/// 在X和Y方向上按指定宽度填充定界盒。
		/// </summary>
		/// <param name="padWidth">
		/// The padWidth to pad.
		/// </param>
		/// <returns>
		/// The padded Bounds.
		/// </returns>
		public Bounds Pad2D(double padWidth)
		{
			// Like Pad, but the z limits are left untouched.
			if (padWidth < 0.0)
			{
				throw new ArgumentOutOfRangeException("padWidth", "padWidth must be positive.");
			}

			var ret = new Bounds(this);
			ret._maxx += padWidth;
			ret._maxy += padWidth;
			ret._minx -= padWidth;
			ret._miny -= padWidth;

			return ret; // 输出
		}

		public Bounds PadX(double padWidth)
		{
			if (padWidth < 0.0)
			{
				throw new ArgumentOutOfRangeException("padWidth", "padWidth must be positive.");
			}
			var ret = new Bounds(this);
			ret._maxx += padWidth;
			ret._minx -= padWidth;

			return ret;
		}

		public Bounds PadY(double padWidth)
		{
			if (padWidth < 0.0)
			{
				throw new ArgumentOutOfRangeException("padWidth", "padWidth must be positive.");
			}
			var ret = new Bounds(this);
			ret._maxy += padWidth;
			ret._miny -= padWidth;

			return ret;
		}

		public Bounds PadZ(double padWidth)
		{
			if (padWidth < 0.0)
			{
				throw new ArgumentOutOfRangeException("padWidth", "padWidth must be positive.");
			}
			var ret = new Bounds(this);
			ret._maxz += padWidth;
			ret._minz -= padWidth;

			return ret;
		}


		/// <summary>
		/// An unbounded box is returned as a copy with its limits unmoved.
		/// </summary>
		public Bounds Shift(Vector3D movementVector)
		{
			if (this.isUnbounded)
			{
				return new Bounds(this); // 输出
			}
			// 按参数movementVector中X，Y，Z的值进行移动。然后返回移动后的Bounds
			return new Bounds(
				this._minx + movementVector.X,
				this._miny + movementVector.Y,
				this._minz + movementVector.Z,
				this._maxx + movementVector.X,
				this._maxy + movementVector.Y,
				this._maxz + movementVector.Z
			); // 输出
		}


		/// <summary>
		/// 确定定界盒是否包含在参数定界盒内。
		/// </summary>
		public bool IsWithin(Bounds other)
		{
			// A null or unbounded container holds everything; faces may touch, since only strict
			// overshoots fail.
			if (other == null || other.isUnbounded)
			{
				return true; // 输出
			}
			if (this.XMin < other.XMin || this.XMax > other.XMax || this.YMin < other.YMin || this.YMax > other.YMax || this.ZMin < other.ZMin || this.ZMax > other.ZMax)
			{
				return false; // 输出
			}
			return true; // 输出
		}

		/// <summary>
		/// Edges count as inside; z is not looked at. The limits are compared as stored, so the
		/// unbounded flag plays no part.
		/// </summary>
		public bool Contains(DPoint2D pt)
		{
			if (this.XMin > pt.X)
			{
				return false; // 输出
			}
			if (this.XMax < pt.X)
			{
				return false; // 输出
			}
			if (this.YMin > pt.Y)
			{
				return false; // 输出
			}
			if (this.YMax < pt.Y)
			{
				return false; // 输出
			}
			return true; // 输出
		}

		public bool Contains(DPoint3D pt)
		{
			if (this.XMin > pt.X)
			{
				return false; // 输出
			}
			if (this.XMax < pt.X)
			{
				return false; // 输出
			}
			if (this.YMin > pt.Y)
			{
				return false; // 输出
			}
			if (this.YMax < pt.Y)
			{
				return false; // 输出
			}
			if (this.ZMin > pt.Z)
			{
				return false; // 输出
			}
			if (this.ZMax < pt.Z)
			{
				return false; // 输出
			}
			return true; // 输出
		}

		/// <summary>
		/// 确定指定的定界盒与其他定界盒是否相交。
		/// </summary>
		public bool Intersects(Bounds other)
		{
			// Unbounded or null on either side is taken to overlap everything.
			if (other == null || this.isUnbounded || other.isUnbounded)
			{
				return true; // 输出
			}
			// Quick reject on x first; the remaining tests are inclusive, so boxes that only
			// touch, such as x ranges [0,1] and [1,2], intersect.
			if (this._minx > other._maxx)
			{
				return false; // 输出
			}
			if (other._minx <= this._maxx && this._miny <= other._maxy && other._miny <= this._maxy && this._minz <= other._maxz)
			{
				return other._minz <= this._maxz; // 输出
			}
			return false; // 输出
		}

		/// <summary>
		/// Same test as Intersects with the z limits left out.
		/// </summary>
		public bool Intersects2D(Bounds other)
		{
			if (other == null || this.isUnbounded || other.isUnbounded)
			{
				return true; // 输出
			}
			if (this._minx > other._maxx)
			{
				return false; // 输出
			}
			if (other._minx <= this._maxx && this._miny <= other._maxy)
			{
				return other._miny <= this._maxy; // 输出
			}
			return false; // 输出
		}

		/// <summary>
		/// Returns the shared NoBounds instance itself, not a copy, for null, unbounded or disjoint
		/// input. Example: x ranges [0,4] and [2,6] overlap in [2,4]; touching boxes give a
		/// zero-width result.
		/// </summary>
		public Bounds GetIntersection(Bounds other)
		{
			if (other == null || this.isUnbounded || other.isUnbounded)
			{
				return NoBounds; // 输出
			}
			if (this._minx <= other._maxx && other._minx <= this._maxx && this._miny <= other._maxy && other._miny <= this._maxy && this._minz <= other._maxz && other._minz <= this._maxz)
			{
				return new Bounds(Math.Max(this._minx, other._minx), Math.Max(this._miny, other._miny), Math.Max(this._minz, other._minz), Math.Min(this._maxx, other._maxx), Math.Min(this._maxy, other._maxy), Math.Min(this._maxz, other._maxz)); // 输出
			}
			return NoBounds; // 输出
		}

		#endregion 公有方法

		#region 重写方法、重载运算符

		/// <summary>
		/// 重写Equals()方法，使用判等运算符进行Bounds对象的比较。
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null or a non-Bounds object becomes null through as, which operator == answers
			// false for.
			return this == obj as Bounds;
		}

		/// <summary>
		/// 重写GetHashCode方法。
		/// </summary>
		public override int GetHashCode()
		{
			// Every unbounded box hashes alike, matching operator ==, which calls any two
			// unbounded boxes equal.
			if (this.isUnbounded)
			{
				return string.Empty.GetHashCode();
			}
			// Equal limits produce the same text and so the same hash.
			return (this._maxx + "," + this._maxy + "," + this._maxz + "," + this._minx + "," + this._miny + "," + this._minz).GetHashCode(); // 输出
		}

		/// <summary>
		/// 重写ToString()。
		/// </summary>
		public override string ToString()
		{
			// Prints only the sizes, so boxes of equal size at different positions print the same.
			return "{" + this.Width + "," + this.Height + "," + this.Depth + "}"; // 输出
		}

		/// <summary>
		/// 重载判等运算符。
		/// </summary>
		public static bool operator ==(Bounds b1, Bounds b2)
		{
			// The reference checks must come before any field access so that null operands never
			// reach the field reads.
			if (ReferenceEquals(b1, b2))
			{
				return true; // 输出
			}
			if (ReferenceEquals(b1, null) || ReferenceEquals(b2, null))
			{
				return false; // 输出
			}
			if (b1.isUnbounded)
			{
				return b2.isUnbounded;
			}
			if (b2.isUnbounded)
			{
				return false; // 输出
			}
			return b1._maxx == b2._maxx && b1._maxy == b2._maxy && b1._maxz == b2._maxz && b1._minx == b2._minx && b1._miny == b2._miny && b1._minz == b2._minz; // 输出
		}

		public static bool operator !=(Bounds b1, Bounds b2)
		{
			return !(b1 == b2); // 输出
		}

		/// <summary>
		/// 重载加法运算符，合并两个定界盒，并返回合并后的定界盒。
		/// </summary>
		public static Bounds operator +(Bounds b1, Bounds b2)
		{
			// Null operands become NoBounds, so null + null gives an unbounded copy rather than
			// throwing.
			if (b1 == null)
			{
				b1 = NoBounds;
			}
			if (b2 == null)
			{
				b2 = NoBounds;
			}
			return b1.Combine(b2); // 输出
		}

		#endregion 重写方法、重载运算符

		#region 静态成员

		/// <summary>
		/// Shared mutable instance; callers that change it would change it for every user of
		/// NoBounds.
		/// </summary>
		public static Bounds NoBounds;

		/// <summary>
		/// 返回集合的定界盒。
		/// </summary>
		public static Bounds GetBounds(IEnumerable<DSegment2D> collection)
		{
			if (collection == null)
			{
				return NoBounds; // 输出
			}
			var boundsOfCollection = NoBounds;

			// The collection is copied into a list first, so it is enumerated once in full before
			// any Combine call.
			foreach (var e in new List<DSegment2D>(collection))
			{
				if (e == null) 
					continue;

				// Each Combine returns a new box, so NoBounds itself is never altered; an empty
				// collection returns NoBounds unchanged.
				boundsOfCollection = boundsOfCollection.Combine(e.Bounds);
			}

			return boundsOfCollection; // 输出
		}

		/// <summary>
		/// 返回集合的定界盒。使用GetType().GetProperty("Bounds").GetValue(element,null)来取得各元素的定界盒。
		/// </summary>
		public static Bounds GetBounds(IEnumerable collection)
		{
			// Uses reflection on each element's runtime type to read a property named Bounds;
			// elements without one, or whose value is not a Bounds, are skipped.
			if (collection == null)
			{
				return NoBounds; // 输出
			}
			var boundsOfCollection = NoBounds;

			foreach (var e in collection)
			{
				if (e == null) 
					continue;

				try
				{
					var property = e.GetType().GetProperty("Bounds");
					if (property == null)
					{
						continue;
					}
					var value = property.GetValue(e, null);
					var bounds = value as Bounds;
					if (bounds != null)
					{
						// 合并定界盒。
						boundsOfCollection = boundsOfCollection.Combine(bounds);
					}
				}
				catch (NullReferenceException)
				{
					continue;
				}
				catch (System.Reflection.AmbiguousMatchException)
				{
					// Raised when the runtime type has more than one property named Bounds; the
					// element is skipped.
					continue;
				}
				catch (ArgumentNullException)
				{
					continue;
				}
				catch (ArgumentException)
				{
					continue;
				}
				catch (System.Reflection.TargetException)
				{
					continue;
				}
				catch (System.Reflection.TargetParameterCountException)
				{
					// Raised when the Bounds property is an indexer, since GetValue gets no index
					// arguments.
					continue;
				}
				catch (System.MethodAccessException)
				{
					continue;
				}
				catch (System.Reflection.TargetInvocationException)
				{
					// Wraps an exception thrown inside the property getter; that element is
					// skipped and the fold goes on.
					continue;
				}
			}

			return boundsOfCollection;
		}
		#endregion                      
	}
}
