using System;
using System.Collections;
using System.Runtime.Serialization;

namespace ArtDataSet.SaveFileTypes
{
    /// <summary>
    /// This class is a versioned serializable form of a complex shape.
    /// </summary>
    [Serializable()]
    sealed partial class ComplexShapeData_1_6_0
    {
        /// <summary>
        /// Only SimpleText is supported. A null here means the record holds no data, and getEntity
        /// then throws.
        /// </summary>
        SimpleTextData_1_6_0 simpleTextData = null;
        /// <summary>
        /// Constructs a new instance from the given complex shape.
        /// </summary>
        /// <param name="complexShape">The complex shape.</param>
        public ComplexShapeData_1_6_0(IComplexShape complexShape, ArrayList links)
        {
            // Any other IComplexShape, and null, fails the type test and is rejected.
            if (complexShape is SimpleText st)
            {
                simpleTextData = new SimpleTextData_1_6_0(st, links);
            }
            else
            {
                throw new ArgumentException("complexShape", "Must be set to a valid instance.");
            }
        }
        /// <summary>
        /// Constructs an entity object with all of the original values from 
        /// this objects construction.
        /// </summary>
        /// <returns>The Entity object.</returns>
        internal Entity getEntity()
        {
            if (simpleTextData != null)
            {
                return simpleTextData.getEntity();
            }
            else
            {
                // Reached when the record was saved or deserialized without text data.
                throw new SerializationException("No data exists in the script fonts file to be read.");
            }
        }
    }

    /// <summary>
    /// Protobuf form; member 1 is the only field and carries the SimpleText record.
    /// </summary>
    [Serializable()]
    [ProtoBuf.ProtoContract(UseProtoMembersOnly = true)]
    sealed partial class ComplexShapeData_1_6_0_Proto
    {
        [ProtoBuf.ProtoMember(1)]
        SimpleTextData_1_6_0_Proto simpleTextData_Proto;

        /// <summary>
        /// Used by the serializer when loading.
        /// </summary>
        private ComplexShapeData_1_6_0_Proto()
        {
        }

        /// <summary>
        /// Constructs a new instance from the given complex shape.
        /// </summary>
        /// <param name="complexShape">The complex shape.</param>
        public ComplexShapeData_1_6_0_Proto(IComplexShape complexShape, 
            ArrayList links)
        {
            if (complexShape is SimpleText st)
            {
                simpleTextData_Proto = new SimpleTextData_1_6_0_Proto(st, links);
            }
            else
            {
                throw new ArgumentException("complexShape",
                    "Must be set to a valid instance.");
            }
        }
        /// <summary>
        /// Constructs an entity object with all of the original values from 
        /// this objects construction.
        /// </summary>
        /// <returns>The Entity object.</returns>
        internal Entity getEntity()
        {
            if (simpleTextData_Proto != null)
            {
                return simpleTextData_Proto.getEntity();
            }
            else
            {
                throw new SerializationException("No data exists in the script fonts file to be read.");
            }
        }
    }
}
