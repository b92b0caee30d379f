/*
 * Converts a ClosedShape to and from two save forms that follow the same steps: one for .NET
 * binary serialization and one marked for protobuf-net. The constructor walks the shape's holes,
 * open contours and three kinds of tool paths, and wraps each one in a data object. For every tool
 * path that has a cleanup pass, it also records a pair of indexes. getClosedShape reverses this by
 * rebuilding the holes and contours and attaching them to a new shape. Then, under the shape's
 * tool path lock, it re-adds every tool path and only afterwards replays the saved index pairs as
 * cleanup links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes
{
    /// <summary>
    /// This class is a versioned serializable form of the ClosedShape class.
    /// </summary>
    [Serializable()]
    sealed partial class ClosedShapeData_1_5_1
    {
        /// <summary>
        /// Each entry is an EntityData_1_5_1 built from one hole, in the order cs.Holes yields
        /// them, and getClosedShape adds them back to the new shape in that same order.
        /// </summary>
        ArrayList holes = new ArrayList();
        ArrayList openContours = new ArrayList();
        /// <summary>
        /// Holds one ToolPathData_1_5_1 per closed tool path, in the order GetClosedextPaths yields
        /// them; the cleanup links for these paths are kept separately in
        /// toolpathCleanupPassIndicies.
        /// </summary>
        ArrayList toolPaths = new ArrayList();
        /// <summary>
        /// OptionalField lets binary data written before this field existed still load. Such
        /// streams leave the field null because the formatter does not run field initializers,
        /// which is why getClosedShape null-checks each optional collection.
        /// </summary>
        [OptionalField]
        ArrayList engravings = new ArrayList();
        [OptionalField]
        ArrayList threadMills = new ArrayList();
        /// <summary>
        /// Maps a closed tool path's index to its cleanup pass's index, both boxed ints from
        /// GetClosedToolPathIndexOf; a path at index 0 whose cleanup pass is at index 2 is stored
        /// as key 0 with value 2.
        /// </summary>
        [OptionalField]
        Hashtable toolpathCleanupPassIndicies = new Hashtable();
        [OptionalField]
        Hashtable engravingCleanupPassIndicies = new Hashtable();
        [OptionalField]
        Hashtable threadMillCleanupPassIndicies = new Hashtable();

        /// <summary>
        /// Constructs a new instance from the given ClosedShape object.
        /// </summary>
        /// <param name="cs">The ClosedShape object.</param>
        public ClosedShapeData_1_5_1(ClosedShape cs, ArrayList links)
        {
            // Holes and open contours are wrapped with null in place of the links list, so the
            // nested entity data never receives the caller's list.
            foreach (ClosedShape closedShape in cs.Holes)
            {
                holes.Add(new EntityData_1_5_1(closedShape, null));
            }
            foreach (OpenContour openContour in cs.OpenContours)
            {
                openContours.Add(new EntityData_1_5_1(openContour, null));
            }
            foreach (ClosedToolPath toolPath in cs.GetClosedextPaths())
            {
                toolPaths.Add(new ToolPathData_1_5_1(toolPath, links));
                // Only tool paths that have a cleanup pass get an entry; Hashtable.Add throws
                // ArgumentException if two paths report the same index.
                if (toolPath.CleanupPass != null)
                {
                    // The cleanup pass is cast to ClosedToolPath and looked up among the closed
                    // tool paths, so a cleanup pass of another type fails the cast with
                    // InvalidCastException.
                    toolpathCleanupPassIndicies.Add(cs.GetClosedToolPathIndexOf(toolPath),cs.GetClosedToolPathIndexOf((ClosedToolPath)toolPath.CleanupPass));
                }
            }
            foreach (Engraving engraving in cs.GetFillextPaths())
            {
                engravings.Add(new ToolPathData_1_5_1(engraving, links));
                if (engraving.CleanupPass != null)
                {
                    // Engravings are indexed with GetFillIndexOf, and their cleanup passes must
                    // themselves be Engraving instances for the cast to succeed.
                    engravingCleanupPassIndicies.Add(cs.GetFillIndexOf(engraving), cs.GetFillIndexOf((Engraving)engraving.CleanupPass));
                }
            }
            foreach (ThreadMill threadMill in cs.GetThreadMillextPaths())
            {
                threadMills.Add(new ToolPathData_1_5_1(threadMill, links));
                if (threadMill.CleanupPass != null)
                {
                    threadMillCleanupPassIndicies.Add(cs.GetThreadMillIndexOf(threadMill), cs.GetThreadMillIndexOf((ThreadMill)threadMill.CleanupPass));
                }
            }
        }

        /// <summary>
        /// Do not use, only used for deserialization.
        /// </summary>
        public ClosedShapeData_1_5_1()
        {
        }

        /// <summary>
        /// Constructs a ClosedShape object with all of the original values from 
        /// this objects construction.
        /// </summary>
        /// <returns>The ClosedShape object.</returns>
        public ClosedShape getClosedShape()
        {
            // The shape is created empty, then receives its entities first and its tool paths
            // second; each tool path is rebuilt with cs so it is created for this new shape.
            ClosedShape cs = new ClosedShape();
            foreach (object o in holes)
            {
                // EntityData_1_5_1.getEntity sets IsOutsideShape from the saved flag. The next two
                // lines override it to false and point the hole at cs, so a restored hole is
                // always tied to the new shape, whatever flag was saved.
                cs.Holes.Add((ClosedShape)((EntityData_1_5_1) o).getEntity());
                cs.Holes[cs.Holes.Count - 1].IsOutsideShape = false;
                cs.Holes[cs.Holes.Count - 1].setOutsideShape(cs);
            }
            foreach (object o in openContours)
            {
                cs.OpenContours.Add((OpenContour)((EntityData_1_5_1) o).getEntity());
                cs.OpenContours[cs.OpenContours.Count - 1].IsOutsideShape = false;
                cs.OpenContours[cs.OpenContours.Count - 1].setOutsideShape(cs);
            }
            // Adding the tool paths and linking their cleanup passes happen inside one lock on
            // ToolPathLockObject, so code that takes the same lock does not see paths without
            // their cleanup links.
            lock(cs.ToolPathLockObject)
            {
                foreach (object o in toolPaths)
                {
                    // The cast fails with InvalidCastException if the saved entry rebuilds a tool
                    // path of some other type.
                    cs.AddClosedToolPath((ClosedToolPath) ((ToolPathData_1_5_1) o).getToolPath(cs));
                }
                // Null when the stream predates this optional field; the shape then gets no
                // engravings.
                if (engravings != null)
                {
                    foreach (object o in engravings)
                    {
                        // An entry stored as EngravingData_1_5_1 is refused with
                        // SerializationException; only ToolPathData_1_5_1 entries become
                        // engravings, and any other type fails the cast.
                        if (o is EngravingData_1_5_1)
                        {
                            throw new SerializationException("Shouldn't be here.");
                        }
                        else
                        {
                            cs.AddEngraving((Engraving)((ToolPathData_1_5_1) o).getToolPath(cs));
                        }
                    }
                }
                if (threadMills != null)
                {
                    foreach (object o in threadMills)
                    {
                        cs.AddThreadMill((ThreadMill)((ToolPathData_1_5_1) o).getToolPath(cs));
                    }
                }
                // Cleanup links are replayed only after paths of all three kinds have been added,
                // so both indexes in each pair are looked up against a fully rebuilt set of paths.
                if (toolpathCleanupPassIndicies != null)
                {
                    foreach (DictionaryEntry de in toolpathCleanupPassIndicies)
                    {
                        // Unboxes the Hashtable key and value; with the saved pair 0 and 2, this
                        // associates the closed tool path at index 0 with the one at index 2.
                        cs.associateRoughingAndCleanupPass((int)de.Key, (int)de.Value);
                    }
                }
                if (engravingCleanupPassIndicies != null)
                {
                    foreach (DictionaryEntry de in engravingCleanupPassIndicies)
                    {
                        cs.associateFillAndCleanupPass((int)de.Key, (int)de.Value);
                    }
                }
                if (threadMillCleanupPassIndicies != null)
                {
                    foreach (DictionaryEntry de in threadMillCleanupPassIndicies)
                    {
                        cs.associateThreadMillAndCleanupPass((int)de.Key, (int)de.Value);
                    }
                }
            }
            return cs;
        }
    }

    [Serializable()]
    [ProtoBuf.ProtoContract(UseProtoMembersOnly = true)]
    sealed partial class ClosedShapeData_1_5_1_Proto
    {
        /// <summary>
        /// Tags 1 to 8 identify each field in the protobuf stream and must not be renumbered.
        /// AsReference and DynamicType make protobuf-net record each entry's concrete type and
        /// preserve shared references, which an untyped ArrayList needs.
        /// </summary>
        [ProtoBuf.ProtoMember(1, AsReference = true, DynamicType = true)]
        ArrayList holes_proto = new ArrayList();
        [ProtoBuf.ProtoMember(2, AsReference=true, DynamicType=true)]
        ArrayList openContours_proto = new ArrayList();
        [ProtoBuf.ProtoMember(3, AsReference=true, DynamicType=true)]
        ArrayList toolPaths_proto = new ArrayList();
        [OptionalField]
        [ProtoBuf.ProtoMember(4, AsReference = true, DynamicType = true, IsRequired = false)]
        ArrayList engravings_proto = new ArrayList();
        /// <summary>
        /// Dictionary&lt;int,int&gt; takes the place of the Hashtable so protobuf-net can write the
        /// index pairs as a typed map; Dictionary.Add likewise throws ArgumentException on a
        /// repeated key.
        /// </summary>
        [ProtoBuf.ProtoMember(5, IsRequired = false)]
        [OptionalField]
        Dictionary<int,int> toolpathCleanupPassIndicies_proto = new Dictionary<int,int>();
        [OptionalField]
        [ProtoBuf.ProtoMember(6, IsRequired = false)]
        Dictionary<int,int> engravingCleanupPassIndicies_proto = new Dictionary<int,int>();
        /// <summary>
        /// Thread mills use tag 7 although they are declared after tag 6; protobuf-net matches
        /// fields by tag, not by declaration order.
        /// </summary>
        [ProtoBuf.ProtoMember(7, AsReference = true, DynamicType = true, IsRequired = false)]
        [OptionalField]
        ArrayList threadMills_proto = new ArrayList();
        [OptionalField]
        [ProtoBuf.ProtoMember(8, IsRequired = false)]
        Dictionary<int,int> threadMillCleanupPassIndicies_proto = new Dictionary<int,int>();

        /// <summary>
        /// Constructs a new instance from the given ClosedShape object.
        /// </summary>
        /// <param name="cs">The ClosedShape object.</param>
        public ClosedShapeData_1_5_1_Proto(ClosedShape cs, ArrayList links)
        {
            foreach (ClosedShape closedShape in cs.Holes)
            {
                holes_proto.Add(new EntityData_1_5_1_Proto(closedShape, null));
            }
            foreach (OpenContour openContour in cs.OpenContours)
            {
                openContours_proto.Add(new EntityData_1_5_1_Proto(openContour, null));
            }
            // Same walk as the binary form, but every wrapper is a _Proto type, and getClosedShape
            // casts entries back to those _Proto types.
            foreach (ClosedToolPath toolPath in cs.GetClosedextPaths())
            {
                toolPaths_proto.Add(new ToolPathData_1_5_1_Proto(toolPath, links));
                if (toolPath.CleanupPass != null)
                {
                    toolpathCleanupPassIndicies_proto.Add(cs.GetClosedToolPathIndexOf(toolPath), cs.GetClosedToolPathIndexOf((ClosedToolPath)toolPath.CleanupPass));
                }
            }
            foreach (Engraving engraving in cs.GetFillextPaths())
            {
                engravings_proto.Add(new ToolPathData_1_5_1_Proto(engraving, links));
                if (engraving.CleanupPass != null)
                {
                    engravingCleanupPassIndicies_proto.Add(cs.GetFillIndexOf(engraving), cs.GetFillIndexOf((Engraving)engraving.CleanupPass));
                }
            }
            foreach (ThreadMill threadMill in cs.GetThreadMillextPaths())
            {
                threadMills_proto.Add(new ToolPathData_1_5_1_Proto(threadMill, links));
                if (threadMill.CleanupPass != null)
                {
                    threadMillCleanupPassIndicies_proto.Add(cs.GetThreadMillIndexOf(threadMill), cs.GetThreadMillIndexOf((ThreadMill)threadMill.CleanupPass));
                }
            }
        }

        /// <summary>
        /// Do not use, only used for deserialization.
        /// </summary>
        public ClosedShapeData_1_5_1_Proto()
        {
        }

        /// <summary>
        /// Constructs a ClosedShape object with all of the original values from 
        /// this objects construction.
        /// </summary>
        /// <returns>The ClosedShape object.</returns>
        public ClosedShape getClosedShape()
        {
            ClosedShape cs = new ClosedShape();
            foreach (object o in holes_proto)
            {
                cs.Holes.Add((ClosedShape)((EntityData_1_5_1_Proto)o).getEntity());
                cs.Holes[cs.Holes.Count - 1].IsOutsideShape = false;
                cs.Holes[cs.Holes.Count - 1].setOutsideShape(cs);
            }
            foreach (object o in openContours_proto)
            {
                cs.OpenContours.Add((OpenContour)((EntityData_1_5_1_Proto)o).getEntity());
                cs.OpenContours[cs.OpenContours.Count - 1].IsOutsideShape = false;
                cs.OpenContours[cs.OpenContours.Count - 1].setOutsideShape(cs);
            }
            lock (cs.ToolPathLockObject)
            {
                foreach (object o in toolPaths_proto)
                {
                    cs.AddClosedToolPath((ClosedToolPath)((ToolPathData_1_5_1_Proto)o).getToolPath(cs));
                }
                if (engravings_proto != null)
                {
                    foreach (object o in engravings_proto)
                    {
                        // EngravingData_1_5_1_Proto entries are refused here, just as the binary
                        // form refuses its own engraving data type.
                        if (o is EngravingData_1_5_1_Proto)
                        {
                            throw new SerializationException("Shouldn't be here.");
                        }
                        else
                        {
                            cs.AddEngraving((Engraving)((ToolPathData_1_5_1_Proto)o).getToolPath(cs));
                        }
                    }
                }
                if (threadMills_proto != null)
                {
                    // Here the foreach variable is typed, so an entry that is not a
                    // ToolPathData_1_5_1_Proto throws InvalidCastException when the loop reaches
                    // it.
                    foreach (ToolPathData_1_5_1_Proto o in threadMills_proto)
                    {
                        cs.AddThreadMill((ThreadMill)o.getToolPath(cs));
                    }
                }
                // An empty dictionary adds no links; the null check covers a field the
                // deserializer left unset.
                if (toolpathCleanupPassIndicies_proto != null)
                {
                    foreach (KeyValuePair<int,int> de in toolpathCleanupPassIndicies_proto)
                    {
                        cs.associateRoughingAndCleanupPass(de.Key, de.Value);
                    }
                }
                if (engravingCleanupPassIndicies_proto != null)
                {
                    foreach (KeyValuePair<int,int> de in engravingCleanupPassIndicies_proto)
                    {
                        cs.associateFillAndCleanupPass(de.Key, de.Value);
                    }
                }
                if (threadMillCleanupPassIndicies_proto != null)
                {
                    foreach (KeyValuePair<int, int> de in threadMillCleanupPassIndicies_proto)
                    {
                        cs.associateThreadMillAndCleanupPass(de.Key, de.Value);
                    }
                }
            }
            return cs;
        }
    }
}
