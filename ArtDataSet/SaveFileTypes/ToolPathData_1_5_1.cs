using System;
using System.Collections;
using System.Runtime.Serialization;
using CydeDor;
using ProtoBuf;

namespace ArtDataSet.SaveFileTypes
{
	/// <summary>
	/// The 1_5_1 version of the ToolPathData.
	/// </summary>
	[Serializable]
	internal sealed partial class ToolPathData_1_5_1
	{
		LinearToolPathData_1_5_1 linearToolpathData;
		EngravingData_1_5_1 engravingData;
		/// <summary>
		/// Older saves lack this field and the next one; they then load as false and null.
		/// </summary>
		[OptionalField]
		bool isCleanupPass;
		[OptionalField]
		ThreadMillData_1_5_1 threadMillData;
		
		/// <summary>
		/// Collection of Segments.
		/// </summary>
		ArrayList segments = new ArrayList();
		
		/// <summary>
		/// Creates a new instance of ToolPathData_1_5_1.
		/// </summary>
		/// <param name="e">The Entity to create this from.</param>
		/// <param name="l">The list of Entities, for tracking object references.  This
		/// avoids loops.</param>
		public ToolPathData_1_5_1(ToolPath e, ArrayList l)
		{
			// The tool path enumerates its own segments; they are stored apart from the
			// type-specific data.
			segments.AddRange(e);
			if (e is LinearToolPath linearToolPath)
				linearToolpathData = new LinearToolPathData_1_5_1(linearToolPath, l);
			else if (e is Engraving engraving)
				engravingData = new EngravingData_1_5_1(engraving);
			else if (e is ThreadMill threadMill)
				threadMillData = new ThreadMillData_1_5_1(threadMill);
			else
				throw new SerializationException("Unknown ToolPath type");
			isCleanupPass = e.IsCleanupPass;
		}
		
		/// <summary>
		/// Needed for .NET serialization.
		/// </summary>
		public ToolPathData_1_5_1()
		{
		}
		
		/// <summary>
		/// Converts this data into the actual object data.
		/// </summary>
		/// <param name="e">The object to add this information into.</param>
		/// <returns>A tool path.</returns>
		public ToolPath GetToolPath(Entity e)
		{
			ToolPath result;
			Engraving e2 = null;
			// The constructor sets only one of the three data fields, and they are checked here in
			// the same order.
			if (linearToolpathData != null)
				result = linearToolpathData.GetLinearToolPath(e);
			else
			{
				if (engravingData != null)
				{
					Engraving e3 = engravingData.GetEngraving();
					e2 = e3;
					result = e3;
				}
				else if (threadMillData != null)
					result = threadMillData.GetThreadMill();
				else
					throw new SerializationException("Corrupt Save Data.");
			}
			// Segments are restored the same way for every tool path type, after the type-specific
			// object is built.
			foreach (DSegment2D seg in segments)
				result.Add(seg);
			// Saves without segment types for an engraving get one Ordinary entry per segment, so
			// SegmentTypes lines up with the segments. This runs after the segments are added
			// because it counts them.
			if (e2 != null && e2.SegmentTypes.Count == 0)
			{
				for (int i = 0; i < e2.Count; i++)
					e2.SegmentTypes.Add(SegmentType.Ordinary);
			}
			result.IsCleanupPass = isCleanupPass;
			return result;
		}
	}
	
	/// <summary>
	/// The 1_5_1 version of the ToolPathData.
	/// </summary>
	[Serializable]
	[ProtoContract(UseProtoMembersOnly=true)]
	internal sealed partial class ToolPathData_1_5_1_Proto
	{
		/// <summary>
		/// Tag numbers are part of the saved format; renumbering makes existing files load into the
		/// wrong field. Segments use tag 1 with AsReference and DynamicType, so shared segments
		/// stay shared and each keeps its concrete type.
		/// </summary>
		[ProtoMember(2)]
		LinearToolPathData_1_5_1_Proto linearToolpathData_proto;
		[ProtoMember(3)]
		EngravingData_1_5_1_Proto engravingData_proto;
		/// <summary>
		/// Missing in older files, so it reads as false, and the next field as null.
		/// </summary>
		[ProtoMember(4, IsRequired=false)][OptionalField]
		bool isCleanupPass;
		[ProtoMember(5, IsRequired=false)][OptionalField]
		ThreadMillData_1_5_1_Proto threadMillData_proto;
		
		/// <summary>
		/// Collection of Segments.
		/// </summary>
		[ProtoMember(1, AsReference = true, DynamicType = true)]
		ArrayList segments = new ArrayList();
		
		/// <summary>
		/// Creates a new instance of ToolPathData_1_5_1_Proto.
		/// </summary>
		/// <param name="e">The Entity to create this from.</param>
		/// <param name="l">The list of Entities, for tracking object references.  This
		/// avoids loops.</param>
		public ToolPathData_1_5_1_Proto(ToolPath e, ArrayList l)
		{
			segments.AddRange(e);
			if (e is LinearToolPath linearToolPath)
				linearToolpathData_proto = new LinearToolPathData_1_5_1_Proto(linearToolPath, l);
			else if (e is Engraving engraving)
				engravingData_proto = new EngravingData_1_5_1_Proto(engraving);
			else if (e is ThreadMill threadMill)
				threadMillData_proto = new ThreadMillData_1_5_1_Proto(threadMill);
			else
				throw new SerializationException("Unknown toolpath type.");
			isCleanupPass = e.IsCleanupPass;
		}
		
		/// <summary>
		/// Needed for .NET serialization.
		/// </summary>
		public ToolPathData_1_5_1_Proto()
		{
		}
		
		/// <summary>
		/// Converts this data into the actual object data.
		/// </summary>
		/// <param name="e">The object to add this information into.</param>
		/// <returns>A tool path.</returns>
		public ToolPath GetToolPath(Entity e)
		{
			ToolPath result;
			Engraving e2 = null;
			if (linearToolpathData_proto != null)
				result = linearToolpathData_proto.GetLinearToolPath(e);
			else
			{
				if (engravingData_proto != null)
				{
					Engraving e3 = engravingData_proto.GetEngraving();
					e2 = e3;
					result = e3;
				}
				else if (threadMillData_proto != null)
					result = threadMillData_proto.GetThreadMill();
				else
					throw new SerializationException("Unknown toolpath type.");
			}
			foreach (DSegment2D seg in segments)
				result.Add(seg);
			// The same Ordinary fill as in the classic format.
			if (e2 != null && e2.SegmentTypes.Count == 0)
			{
				for (int i = 0; i < e2.Count; i++)
					e2.SegmentTypes.Add(SegmentType.Ordinary);
			}
			result.IsCleanupPass = isCleanupPass;
			return result;
		}
	}
}
