using System;
using System.Collections;

namespace ArtDataSet.SaveFileTypes
{
    /// <summary>
    /// This class is a versioned serializable form of the Entity class.
    /// </summary>
    [Serializable()]
    sealed partial class EntityData_1_5_1
    {
        /// <summary>
        /// isClosedShape selects which of closedShapeData and openContourData is filled; the other
        /// stays null.
        /// </summary>
        bool isClosedShape;
        int id;
        bool isOutsideShape;
        bool hasContainingShape;
        /// <summary>
        /// Meaningful only when hasContainingShape is true; otherwise it is left at 0. The outside
        /// shape is kept by EntityID, not by reference.
        /// </summary>
        int containingShape;
        int sheetNumber;
        double dx;
        double dy;
        double dz;
        double dtheta;
        string layer;
        ClosedShapeData_1_5_1 closedShapeData;
        OpenContourData_1_5_1 openContourData;
        ArrayList segments = new ArrayList();

        /// <summary>
        /// Constructs a new EntityData_1_5_1 object from the given entity object.
        /// </summary>
        /// <param name="e">The Entity object.</param>
        public EntityData_1_5_1(Entity e, ArrayList links)
        {
            id = e.EntityID;
            isOutsideShape = e.IsOutsideShape;
            // getEntity does not restore the containing shape; only its ID is kept, and callers
            // read it through getContainingEntityID.
            hasContainingShape = !(e.OutsideShape == null);
            if (hasContainingShape)
            {
                containingShape = e.OutsideShape.EntityID;
            }
            sheetNumber = e.SheetNumber;
            dx = e.DX;
            dy = e.DY;
            dz = e.DZ;
            dtheta = e.DTheta;
            layer = e.Layer;
            foreach (CydeDor.DSegment2D seg in e.RawSegments)
            {
                segments.Add(seg);
            }
            // ClosedShape and OpenContour are the only accepted subtypes; any other Entity throws.
            if (e is ClosedShape)
            {
                isClosedShape = true;
                // The links list passes through to the shape's toolpaths; open contours never
                // receive it.
                closedShapeData = new ClosedShapeData_1_5_1((ClosedShape) e, links);
            }
            else if (e is OpenContour)
            {
                isClosedShape = false;
                openContourData = new OpenContourData_1_5_1((OpenContour) e);
            }
            else 
            {
                throw new InvalidOperationException("Unsupported type of Entity "+
                    "received. Should be ClosedShape or OpenContour.");
            }
        }

        /// <summary>
        /// Do not use, only used for deserialization.
        /// </summary>
        public EntityData_1_5_1()
        {
        }

        /// <summary>
        /// Gets the ID of the entity containing this entity.
        /// </summary>
        /// <returns>The containing entity's ID.</returns>
        public int getContainingEntityID()
        {
            return containingShape;
        }

        /// <summary>
        /// Gets whether this entity has a containing shape.
        /// </summary>
        public bool hasContainingEntity()
        {
            return hasContainingShape;
        }

        /// <summary>
        /// Gets the original ID of this entity.
        /// </summary>
        /// <returns>The original ID.</returns>
        public int getOriginalID()
        {
            return id;
        }

        /// <summary>
        /// Constructs an Entity object with all of the original values from 
        /// this objects construction.
        /// </summary>
        public Entity getEntity()
        {
            Entity entity;
            if (isClosedShape)
            {
                entity = closedShapeData.getClosedShape();
            }
            else
            {
                entity = openContourData.getOpenContour();
            }
            // Segments are appended after the subtype rebuilds the entity, on top of whatever
            // RawSegments it already holds.
            foreach (CydeDor.DSegment2D seg in segments)
            {
                entity.RawSegments.Add(seg);
            }
            // The saved ID is applied as the original ID; getOriginalID exposes it so callers can
            // match saved IDs, such as containingShape, to loaded entities.
            entity.setOriginalEntityID(id);
            // For a hole, ClosedShapeData_1_5_1.getClosedShape overwrites this with false after
            // this method returns.
            entity.IsOutsideShape = isOutsideShape;
            entity._setSheetNumber(sheetNumber);
            entity._setTransformValues(dx, dy, dz, dtheta);
            entity.Layer = layer;
            return entity;
        }
    }

    /// <summary>
    /// Protobuf form; member numbers 1 to 14 are the wire identity and must stay fixed.
    /// </summary>
    [Serializable()]
    [ProtoBuf.ProtoContract(UseProtoMembersOnly = true)]
    sealed class EntityData_1_5_1_Proto
    {
        /// <summary>
        /// AsReference keeps one copy of a segment instance that appears more than once in the
        /// stream, and DynamicType records each segment's concrete type.
        /// </summary>
        [ProtoBuf.ProtoMember(1, AsReference = true, DynamicType = true)]
        ArrayList segments = new ArrayList();
        [ProtoBuf.ProtoMember(2)]
        bool isClosedShape;
        [ProtoBuf.ProtoMember(3)]
        int id;
        [ProtoBuf.ProtoMember(4)]
        bool isOutsideShape;
        [ProtoBuf.ProtoMember(5)]
        bool hasContainingShape;
        [ProtoBuf.ProtoMember(6)]
        int containingShape;
        [ProtoBuf.ProtoMember(7)]
        int sheetNumber;
        [ProtoBuf.ProtoMember(8)]
        double dx;
        [ProtoBuf.ProtoMember(9)]
        double dy;
        [ProtoBuf.ProtoMember(10)]
        double dz;
        [ProtoBuf.ProtoMember(11)]
        double dtheta;
        [ProtoBuf.ProtoMember(12)]
        string layer;
        /// <summary>
        /// Only one of members 13 and 14 is set, matching isClosedShape.
        /// </summary>
        [ProtoBuf.ProtoMember(13)]
        ClosedShapeData_1_5_1_Proto closedShapeData_Proto;
        [ProtoBuf.ProtoMember(14)]
        OpenContourData_1_5_1_Proto openContourData_Proto;
        
        /// <summary>
        /// Constructs a new EntityData_1_5_1 object from the given entity object.
        /// </summary>
        /// <param name="e">The Entity object.</param>
        public EntityData_1_5_1_Proto(Entity e, ArrayList links)
        {
            this.id = e.EntityID;
            this.isOutsideShape = e.IsOutsideShape;
            this.hasContainingShape = !(e.OutsideShape == null);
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
            foreach (CydeDor.DSegment2D seg in e.RawSegments)
            {
                segments.Add(seg);
            }
            if (e is ClosedShape)
            {
                this.isClosedShape = true;
                this.closedShapeData_Proto = new ClosedShapeData_1_5_1_Proto((ClosedShape)e, links);
            }
            else if (e is OpenContour)
            {
                this.isClosedShape = false;
                this.openContourData_Proto = new OpenContourData_1_5_1_Proto((OpenContour)e);
            }
            else
            {
                throw new InvalidOperationException("Unsupported type of Entity " +
                    "received. Should be ClosedShape or OpenContour.");
            }
        }

        /// <summary>
        /// Do not use, only used for deserialization.
        /// </summary>
        public EntityData_1_5_1_Proto()
        {
        }

        /// <summary>
        /// Gets the ID of the entity containing this entity.
        /// </summary>
        /// <returns>The containing entity's ID.</returns>
        public int getContainingEntityID()
        {
            return this.containingShape;
        }

        /// <summary>
        /// Gets whether this entity has a containing shape.
        /// </summary>
        public bool hasContainingEntity()
        {
            return this.hasContainingShape;
        }

        /// <summary>
        /// Gets the original ID of this entity.
        /// </summary>
        /// <returns>The original ID.</returns>
        public int getOriginalID()
        {
            return this.id;
        }

        /// <summary>
        /// Constructs an Entity object with all of the original values from 
        /// this objects construction.
        /// </summary>
        public Entity getEntity()
        {
            Entity entity;
            if (this.isClosedShape)
            {
                entity = this.closedShapeData_Proto.getClosedShape();
            }
            else
            {
                entity = this.openContourData_Proto.getOpenContour();
            }
            // Same order as the classic form: subtype first, then segments, ID, flags, sheet,
            // transform and layer.
            foreach (CydeDor.DSegment2D seg in this.segments)
            {
                entity.RawSegments.Add(seg);
            }
            entity.setOriginalEntityID(this.id);
            entity.IsOutsideShape = this.isOutsideShape;
            entity._setSheetNumber(this.sheetNumber);
            entity._setTransformValues(this.dx, this.dy, this.dz, this.dtheta);
            entity.Layer = this.layer;
            return entity;
        }
    }
}
