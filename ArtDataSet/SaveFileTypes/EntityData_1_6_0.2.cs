/*
 * Entity record like EntityData_1_5_1 but without a type flag: the constructor fills one of
 * closedShapeData, openContourData or complexShapeData. CreateEntity checks them in that order and
 * uses the first that is non-null. Closed shapes and open contours reuse the 1.5.1 records, while
 * complex shapes go through ComplexShapeData_1_6_0. The entity's Properties dictionary is saved
 * into a Hashtable and restored into a new Dictionary.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using CydeDor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class EntityData_1_6_0
	{
		private int id;

		private bool isOutsideShape;

		private bool hasContainingShape;

		/// <summary>
		/// Meaningful only when hasContainingShape is true.
		/// </summary>
		private int containingShape;

		private int sheetNumber;

		private System.Collections.ArrayList segments;

		private double dx;

		private double dy;

		private double dz;

		private double dtheta;

		private string layer;

		private ClosedShapeData_1_5_1 closedShapeData;

		private OpenContourData_1_5_1 openContourData;

		private ComplexShapeData_1_6_0 complexShapeData;

		/// <summary>
		/// Null when read from a stream that predates it; CreateEntity then leaves the entity with
		/// an empty dictionary.
		/// </summary>
		[OptionalField]
		private Hashtable properties;

		public EntityData_1_6_0(Entity entity, ArrayList entityLinks)
		{
			this.segments = new ArrayList();
			this.properties = new Hashtable();
			this.id = entity.EntityID;
			this.isOutsideShape = entity.IsOutsideShape;
			this.hasContainingShape = entity.OutsideShape != null;
			if (this.hasContainingShape)
			{
				this.containingShape = entity.OutsideShape.EntityID;
			}
			this.sheetNumber = entity.SheetNumber;
			this.dx = entity.DX;
			this.dy = entity.DY;
			this.dz = entity.DZ;
			this.dtheta = entity.DTheta;
			this.layer = entity.Layer;
			foreach (DSegment2D rawSegment in entity.RawSegments)
			{
				this.segments.Add(rawSegment);
			}
			// Type tests run in the order ClosedShape, OpenContour, IComplexShape. An entity
			// matching more than one is saved as the first match.
			ClosedShape closedShape = entity as ClosedShape;
			if (closedShape != null)
			{
				this.closedShapeData = new ClosedShapeData_1_5_1(closedShape, entityLinks);
			}
			else
			{
				OpenContour openContour = entity as OpenContour;
				if (openContour == null)
				{
					IComplexShape complexShape = entity as IComplexShape;
					if (complexShape == null)
					{
						throw new InvalidOperationException("Unexpected entity type for saving");
					}
					// ComplexShapeData_1_6_0 itself throws ArgumentException unless the shape is
					// SimpleText.
					this.complexShapeData = new ComplexShapeData_1_6_0(complexShape, entityLinks);
				}
				else
				{
					this.openContourData = new OpenContourData_1_5_1(openContour);
				}
			}
			// Keys come from a dictionary, so they are unique and Hashtable.Add meets no
			// duplicate.
			foreach (KeyValuePair<string, CProp> property in entity.Properties)
			{
				this.properties.Add(property.Key, property.Value);
			}
		}

		public EntityData_1_6_0()
		{
			this.segments = new System.Collections.ArrayList();
			this.properties = new Hashtable();
		}

		public int GetContainingShape()
		{
			return this.containingShape;
		}

		public bool GetHasContainingShape()
		{
			return this.hasContainingShape;
		}

		public int GetID()
		{
			return this.id;
		}

		public Entity CreateEntity()
		{
			Entity entity;
			if (this.closedShapeData == null)
			{
				if (this.openContourData == null)
				{
					if (this.complexShapeData == null)
					{
						// Reached when no shape record was deserialized at all; the entity id is
						// included in the message.
						throw new SerializationException("Unable to reconstruct entity #" + this.id + " from serialized data.");
					}
					entity = this.complexShapeData.ToEntity();
				}
				else
				{
					entity = this.openContourData.ToOpenContour();
				}
			}
			else
			{
				entity = this.closedShapeData.CreateClosedShape();
			}
			foreach (DSegment2D segment in this.segments)
			{
				entity.RawSegments.Add(segment);
			}
			entity.SetEntityID(this.id);
			entity.IsOutsideShape = this.isOutsideShape;
			entity.SetSheetNumber(this.sheetNumber);
			entity.SetShapePosition(this.dx, this.dy, this.dz, this.dtheta);
			entity.Layer = this.layer;
			// Always replaced with a new dictionary, so properties the shape was built with are
			// discarded in favour of the saved ones.
			entity.Properties = new Dictionary<string, CProp>();
			if (this.properties != null)
			{
				foreach (DictionaryEntry property in this.properties)
				{
					entity.Properties.Add((string)property.Key, (CProp)property.Value);
				}
			}
			return entity;
		}
	}
}
