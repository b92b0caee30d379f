/*
 * protobuf-net counterpart of the binary entity snapshot. The constructor captures an Entity's ID,
 * placement, layer, raw segments, properties and one kind of shape data, and GetEntity rebuilds an
 * Entity from it. Each field carries a fixed ProtoMember tag that identifies it in the stream, so
 * renumbering or reusing tags would break files already written. Because of UseProtoMembersOnly,
 * only members marked with ProtoMember are serialized. Shape data uses the _Proto variants of the
 * closed, open and complex types, and the ArrayList argument is passed on to the closed and
 * complex ones.
 */
namespace ArtDataSet.SaveFileTypes
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using ProtoBuf;

    using CydeDor;

    /// <summary>
    /// With protobuf serialization, <see cref="ArrayList"/> will not
    /// serialize inner objects by polymorphic. So <see cref="DSegment2D_Proto"/>
    /// could not use.
    /// </summary>
    [Serializable]
    [ProtoContract(UseProtoMembersOnly = true)]
    internal sealed partial class EntityData_1_6_0_Proto
    {
        /// <summary>
        /// IsRequired=false lets protobuf-net leave out default values such as 0, false or null;
        /// they read back as the same defaults.
        /// </summary>
        [ProtoMember(2, IsRequired = false)] private int id;

        /// <summary>
        /// DynamicType makes protobuf-net write type information with each element, so the concrete
        /// element type is restored on read. AsReference keeps shared instances as a single object
        /// after reading.
        /// </summary>
        [ProtoMember(1, DynamicType = true, IsRequired = false, AsReference = true)]
        private ArrayList segments = new ArrayList();

        /// <summary>
        /// A stream without tag 15 leaves this dictionary as the constructor created it, empty.
        /// </summary>
        [OptionalField]
        [ProtoMember(15, IsRequired = false)]
        private Dictionary<string, CProp> properties_Proto = new Dictionary<string, CProp>();

        [ProtoMember(3, IsRequired = false)] private bool isOutsideShape;
        [ProtoMember(4, IsRequired = false)] private bool hasContainingShape;
        [ProtoMember(5, IsRequired = false)] private int containingShape;
        [ProtoMember(6, IsRequired = false)] private int sheetNumber;
        [ProtoMember(7, IsRequired = false)] private double dx;
        [ProtoMember(8, IsRequired = false)] private double dy;
        [ProtoMember(9, IsRequired = false)] private double dz;
        [ProtoMember(10, IsRequired = false)] private double dtheta;
        [ProtoMember(11, IsRequired = false)] private string layer;
        /// <summary>
        /// At most one of tags 12, 13 and 14 is written per entity, because the constructor sets
        /// only the field that matches the entity's type.
        /// </summary>
        [ProtoMember(12, IsRequired = false)] private ClosedShapeData_1_5_1_Proto closedShapeData_Proto;
        [ProtoMember(13, IsRequired = false)] private OpenContourData_1_5_1_Proto openContourData_Proto;

        [ProtoMember(14, IsRequired = false)] private ComplexShapeData_1_6_0_Proto complexShapeData_Proto;

        /// <summary>
        /// Tests ClosedShape, then OpenContour, then IComplexShape; the first match wins, and any
        /// other entity type throws InvalidOperationException before properties are copied.
        /// hasContainingShape is derived from OutsideShape, and containingShape stays 0 when there
        /// is none.
        /// </summary>
        public EntityData_1_6_0_Proto(Entity e, ArrayList l)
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
                this.closedShapeData_Proto = new ClosedShapeData_1_5_1_Proto(closedShape, l);
            }
            else if (e is OpenContour openContour)
            {
                this.openContourData_Proto = new OpenContourData_1_5_1_Proto(openContour);
            }
            else if (e is IComplexShape complexShape)
            {
                this.complexShapeData_Proto = new ComplexShapeData_1_6_0_Proto(complexShape, l);
            }
            else
            {
                throw new InvalidOperationException("Unknown entity type.");
            }

            foreach (KeyValuePair<string, CProp> x in e.Properties)
            {
                this.properties_Proto.Add(x.Key, x.Value);
            }
        }

        /// <summary>
        /// Required by protobuf-net.
        /// </summary>
        public EntityData_1_6_0_Proto()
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
        /// Uses the same precedence as the constructor. A stream carrying none of the three shape
        /// tags is rejected with a SerializationException naming the entity's ID. Saved values are
        /// applied after the shape data builds the entity, so they override whatever the shape data
        /// set.
        /// </summary>
        public Entity GetEntity()
        {
            Entity entity;
            if (this.closedShapeData_Proto != null)
            {
                entity = this.closedShapeData_Proto.GetClosedShape();
            }
            else if (this.openContourData_Proto != null)
            {
                entity = this.openContourData_Proto.GetOpenContour();
            }
            else if (this.complexShapeData_Proto != null)
            {
                entity = this.complexShapeData_Proto.GetComplexShape();
            }
            else
            {
                throw new SerializationException("Shape data is missing for entity " + this.id);
            }
            foreach (object x in segments)
            {
                entity.RawSegments.Add((DSegment2D)x);
            }
            // Reapplies the stored ID so that IDs recorded elsewhere in the file, such as
            // ContainingShapeID, keep pointing at this entity.
            entity.AllocateNewID(id);
            entity.IsOutsideShape = this.isOutsideShape;

            // 序号可能比现图小，不能用 IncrementSheetNumberNoNotify()，直接改变量
            entity.SheetNumber = this.sheetNumber;

            entity.UpdateCoordinatesNoNotify(dx, dy, dz, dtheta);

            // MineLio.Shape.Layer 实现的方式应该可以直接对成员赋值
            entity.Layer = layer;

            // The entity's properties are replaced with a fresh dictionary, so only the saved
            // entries remain after the copy below.
            entity.Properties = new Dictionary<string, CProp>();
            if (properties_Proto != null)
            {
                foreach (KeyValuePair<string, CProp> x in properties_Proto)
                {
                    entity.Properties.Add(x.Key, x.Value);
                }
            }

            return entity;
        }
    }
}
