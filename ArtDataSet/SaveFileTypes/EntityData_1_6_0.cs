/*
 * Converts an in-memory Entity into a formatter-serializable snapshot and back. The constructor
 * copies the entity's identity, placement, layer, raw segments and properties, and stores exactly
 * one kind of shape data, chosen by the entity's runtime type. GetEntity rebuilds an entity from
 * whichever shape data is present, then reapplies the saved fields on top of it. The ArrayList
 * passed to the constructor is handed on to the closed and complex shape data, so a caller can
 * gather side data from several entities into one list.
 */
namespace ArtDataSet.SaveFileTypes
{
    using CydeDor;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    internal sealed partial class EntityData_1_6_0
    {
        private int id;

        /// <summary>
        /// Holds DSegment2D items in boxed form. GetEntity casts each one back, so any other
        /// element type fails with InvalidCastException.
        /// </summary>
        private ArrayList segments = new ArrayList();
        /// <summary>
        /// Optional so that streams written without it still load. In that case the field is left
        /// null rather than empty, which is why GetEntity checks it before copying.
        /// </summary>
        [OptionalField]
        private Hashtable/*<string, CProp>*/ properties = new Hashtable();

        // 以下字段的意义见 Entity 成员注释，略
        private bool isOutsideShape;

        /// <summary>
        /// True only when the entity had an OutsideShape. containingShape is meaningful only then,
        /// and otherwise stays 0.
        /// </summary>
        private bool hasContainingShape;

        private int containingShape;

        private int sheetNumber;

        private double dx;

        private double dy;

        private double dz;

        private double dtheta;

        private string layer;
        private ClosedShapeData_1_5_1/* 此处修改为 1_5_1 */ closedShapeData;
        private OpenContourData_1_5_1/* 此处修改为 1_5_1 */ openContourData;

        // 新增的 complex shape data
        private ComplexShapeData_1_6_0 complexShapeData;

        // 1_2_beta_? binary serialization requires non arg constructor
        public EntityData_1_6_0()
        {
        }

        /// <summary>
        /// The order of the type checks matters: an entity matching ClosedShape or OpenContour
        /// never reaches the IComplexShape test. Exactly one of the three shape-data fields ends up
        /// set, and any other entity type throws before properties are copied.
        /// </summary>
        public EntityData_1_6_0(Entity e, ArrayList l)
        {
            this.id = e.EntityID;
            this.isOutsideShape = e.IsOutsideShape;
            this.hasContainingShape = e.OutsideShape != null;
            if (this.hasContainingShape)
            {
                this.containingShape = e.OutsideShape.EntityID;
            }
            this.sheetNumber = e.SheetNumber;
            this.dx = e.DX;
            this.dy = e.DY;
            this.dz = e.DZ;
            this.dtheta = e.DTheta;
            this.layer = e.Layer;
            foreach (DSegment2D x in e.RawSegments)
            {
                this.segments.Add(x);
            }

            if (e is ClosedShape closedShape)
            {
                this.closedShapeData = new ClosedShapeData_1_5_1(closedShape, l);
            }
            else if (e is OpenContour openContour)
            {
                this.openContourData = new OpenContourData_1_5_1(openContour);
            }
            else if (e is IComplexShape complexShape)
            {
                this.complexShapeData = new ComplexShapeData_1_6_0(complexShape, l);
            }
            else
            {
                throw new InvalidOperationException("Unknown entity type.");
            }

            foreach (KeyValuePair<string, CProp> x in e.Properties)
            {
                properties.Add(x.Key, x.Value);
            }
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
        /// Picks the shape data in the same order the constructor tested types, and treats a record
        /// with none as corrupt. The shape data builds the concrete entity first; saved segments,
        /// ID, flags, sheet number, offsets, layer and properties are then applied on top, so they
        /// override any values the shape data set for them.
        /// </summary>
        public Entity GetEntity()
        {
            Entity entity;
            if (this.closedShapeData != null)
            {
                entity = this.closedShapeData.GetClosedShape();
            }
            else if (this.openContourData != null)
            {
                entity = this.openContourData.GetOpenContour();
            }
            else if (this.complexShapeData != null)
            {
                entity = this.complexShapeData.GetComplexShape();
            }
            else
            {
                throw new SerializationException("Shape data is missing for entity " + this.id);
            }
            foreach (object x in segments)
            {
                entity.RawSegments.Add((DSegment2D)x);
            }
            // Restores the saved ID rather than taking a fresh one, so IDs recorded elsewhere in
            // the file, such as a containing shape's ID, still resolve to this entity.
            entity.AllocateNewID(id);
            entity.IsOutsideShape = this.isOutsideShape;

            // 序号可能比现图小，不能用 IncrementSheetNumberNoNotify()，直接改变量
            entity.SheetNumber = this.sheetNumber;

            // Applies the saved dx, dy, dz and rotation directly, without change notification.
            entity.UpdateCoordinatesNoNotify(dx, dy, dz, dtheta);

            // MineLio.Shape.Layer 实现的方式应该可以直接对成员赋值
            entity.Layer = layer;

            // Entity 构造函数初始化后即不为空，如此写无妨
            entity.Properties = new Dictionary<string, CProp>();
            if (properties != null)
            {
                foreach (DictionaryEntry x in properties)
                {
                    entity.Properties.Add((string)x.Key, (CProp)x.Value);
                }
            }
            return entity;
        }
    }
}
