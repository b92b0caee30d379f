/*
 * Load-only entity record of the 1.4.1 format, with only a parameterless constructor. CreateEntity
 * builds the open contour or closed shape chosen by isClosedShape, then applies id, outside flag,
 * sheet, position and layer. The containing-shape id is exposed but not applied here;
 * SaveDatabaseFormat_1_5_0 uses it to attach the entity to its parent.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using CydeDor;
using System;
using System.Collections;

namespace ArtDataSet.SaveFileTypes.Legacy
{
	[Serializable]
	internal sealed class EntityData_1_4_1
	{
		private bool isClosedShape;

		private int id;

		private bool isOutsideShape;

		private bool hasContainingShape;

		private int containingShape;

		private int sheetNumber;

		private System.Collections.ArrayList segments;

		private double dx;

		private double dy;

		private double dz;

		private double dtheta;

		private string layer;

		private ClosedShapeData_1_4_1 closedShapeData;

		private OpenContourData_1_4_1 openContourData;

		public EntityData_1_4_1()
		{
			this.segments = new System.Collections.ArrayList();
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
			// Depends on isClosedShape matching the data field that was filled; the other field is
			// null.
			if (!this.isClosedShape)
			{
				entity = this.openContourData.ToOpenContour();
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
			return entity;
		}
	}
}
