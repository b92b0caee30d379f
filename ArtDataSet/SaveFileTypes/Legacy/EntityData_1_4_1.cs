/*
 * Reads an entity record in the 1.4.1 save format and rebuilds it as a ClosedShape or an
 * OpenContour, then reapplies the saved ID, outside-shape flag, sheet number, offsets and layer.
 * Containing-shape information is exposed but not applied here; SaveDatabaseFormat_1_5_0 uses
 * HasContainingShape and ContainingShapeID to attach the entity to its container.
 */
namespace ArtDataSet.SaveFileTypes.Legacy
{
    using CydeDor;
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed class EntityData_1_4_1
    {
        /// <summary>
        /// Chooses which of closedShapeData and openContourData GetEntity uses; the other one is
        /// not read.
        /// </summary>
        private bool isClosedShape;
        private int id;

        private ArrayList segments = new ArrayList();

        private bool isOutsideShape;

        private bool hasContainingShape;

        /// <summary>
        /// Entity ID of the container, meaningful only when hasContainingShape is true.
        /// </summary>
        private int containingShape;

        private int sheetNumber;

        private double dx;

        private double dy;

        private double dz;

        private double dtheta;

        private string layer;
        private ClosedShapeData_1_4_1 closedShapeData;
        private OpenContourData_1_4_1 openContourData;

        // 1_2_beta_? binary serialization requires non arg constructor
        public EntityData_1_4_1()
        {
        }

        public int ContainingShapeID
        {
            get
            {
                return this.containingShape;
            }
        }

        public bool HasContainingShape
        {
            get
            {
                return this.hasContainingShape;
            }
        }

        public int ID
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// This record stores no properties, so none are restored. The branch chosen by
        /// isClosedShape expects its matching shape data to be present.
        /// </summary>
        public Entity GetEntity()
        {
            Entity entity;
            if (this.isClosedShape)
            {
                entity = this.closedShapeData.GetClosedShape();
            }
            else
            {
                entity = this.openContourData.GetOpenContour();
            }
            foreach (object x in segments)
            {
                entity.RawSegments.Add((DSegment2D)x);
            }
            // Restores the saved ID so that the ContainingShapeID values of other records and IDs
            // held by groups and links still match this entity.
            entity.AllocateNewID(id);
            entity.IsOutsideShape = this.isOutsideShape;

            // 序号可能比现图小，不能用 IncrementSheetNumberNoNotify()，直接改变量
            entity.SheetNumber = this.sheetNumber;

            entity.UpdateCoordinatesNoNotify(dx, dy, dz, dtheta);

            // MineLio.Shape.Layer 实现的方式应该可以直接对成员赋值
            entity.Layer = layer;
            return entity;
        }
    }
}
