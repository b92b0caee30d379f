/*
 * Places a 2D arc at a single constant elevation. Both ends report the one stored height, and the
 * bounds reuse the planar extents with that height as the Z limits.
 */
using System;
using ProtoBuf;
namespace CydeDor
{
	[Serializable]
	[ProtoContract(UseProtoMembersOnly=true)]
	[ProtoInclude(7,typeof(DArc2D))]
	public partial class DArc3D : DArc2D
	{
		[ProtoMember(1)]
		private double _height;
		public override DSegment2D Duplicate()
		{
			return new DArc3D(this);
		}
		public double Height
		{
			get {return _height;}
			set {_height = value;}
		}
		public override double Z1
		{
			get {return Height;}
			set
			{
				double h = value;
				Height = h;
			}
		}
		public override double Z2
		{
			get {return Height;}
			// Assigning Z2 leaves the height unchanged, so only Z1 can set the elevation.
			set {}
		}
		public override Bounds Bounds
		{
			get
			{
				Bounds b = base.Bounds;
				b = new Bounds(b.XMin,b.YMin,Math.Min(Z1,Z2),b.XMax,b.YMax,Math.Max(Z1,Z2));
				return b;
			}
		}
	}
}
