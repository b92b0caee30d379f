/*
 * Extends a 2D line with separate start and end elevations. The displacement and position use the
 * elevated end points instead of the planar ones. The bounds take the planar extents from the base
 * and span Z between the two elevations.
 */
using System;
using ProtoBuf;
namespace CydeDor
{
	[Serializable]
	[ProtoContract(UseProtoMembersOnly=true)]
	[ProtoInclude(7,typeof(DLine2D))]
	public partial class DLine3D : DLine2D
	{
		[ProtoMember(1)]
		private double z1;
		[ProtoMember(2)]
		private double z2;
		#region Properties
		public new Vector3D Displacement
		{
			get
			{
				return P23D.ToVector3D().Minus(P13D.ToVector3D());
			}
		}
		
		
		public new Vector3D Position {get {return P13D.ToVector3D();}}
		
		public override double Z1
		{
			get {return z1;}
			set
			{
				z1 = value;
			}
		}
		public override double Z2
		{
			get {return z2;}
			set
			{
				z2 = value;
			}
		}
		public override DSegment2D Duplicate()
		{
			return new DLine3D((DSegment2D)this);
		}
		public override Bounds Bounds
		{
			get
			{
				// The Z range is ordered regardless of direction; for example, Z1 of 5 and Z2 of 2
				// give ZMin 2 and ZMax 5.
				return new Bounds(base.Bounds.XMin,base.Bounds.YMin,Math.Min(Z1,Z2),base.Bounds.XMax,base.Bounds.YMax,Math.Max(Z1,Z2));
			}
		}
		#endregion Properties
		
		#region Object overrides
		public override string ToString()
		{
			return P13D + " —> " + P23D;
		}
		#endregion Object overrides
	}
}
