/*
 * Serializable record of one entity: its id, outside flag, containing-shape id, sheet, position
 * offsets, layer and raw segments. It also holds either closed-shape or open-contour data,
 * selected by isClosedShape. For a closed shape the constructor recurses through
 * ClosedShapeData_1_5_1, passing entityLinks down to that shape's toolpaths. CreateEntity builds
 * the specific shape first and then applies the shared fields to it.
 */
using ArtDataSet.SaveFileTypes;
using ArtDataSet.SaveFileTypes.Legacy;
using CydeDor;
using System;
using System.Collections;
using System.Xml.Serialization;

namespace ArtDataSet.SaveFileTypes
{
	[Serializable]
	internal sealed class EntityData_1_5_1
	{
		private bool isClosedShape;

		private int id;

		private bool isOutsideShape;

		private bool hasContainingShape;

		/// <summary>
		/// Meaningful only when hasContainingShape is true; otherwise it stays 0.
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

		/// <summary>
		/// ClosedShapeData_1_5_1 passes null for entityLinks when saving nested holes and contours.
		/// </summary>
		public EntityData_1_5_1(Entity entity, System.Collections.ArrayList entityLinks)
		{
			this.segments = new System.Collections.ArrayList();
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
			if (entity as ClosedShape != null)
			{
				this.isClosedShape = true;
				this.closedShapeData = new ClosedShapeData_1_5_1(entity as ClosedShape, entityLinks);
				return;
			}
			// Any entity that is neither a ClosedShape nor an OpenContour cannot be saved in this
			// format.
			if (entity as OpenContour == null)
			{
				throw new InvalidOperationException("Unexpected entity type for saving");
			}
			this.isClosedShape = false;
			this.openContourData = new OpenContourData_1_5_1(entity as OpenContour);
		}

		public EntityData_1_5_1()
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
			// Raw segments are added onto the shape returned above, after its holes, contours and
			// toolpaths already exist.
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
