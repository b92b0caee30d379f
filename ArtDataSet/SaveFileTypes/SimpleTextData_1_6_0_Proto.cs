/*
 * Carries the same text-shape fields as SimpleTextData_1_6_0 under protobuf-net tags. The
 * constructor copies the shape and wraps its letter shapes and raw toolpaths in their proto save
 * types, and ToSimpleText rebuilds a SimpleText in the same order, marking it sound last. The
 * links list is passed to each wrapper, so links met while saving are gathered by the caller.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using CydeDor;
using ProtoBuf;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable]
    [ProtoContract(UseProtoMembersOnly = true)]
    internal sealed partial class SimpleTextData_1_6_0_Proto
    {
        /// <summary>
        /// AsReference preserves shared letter objects across the stream, and DynamicType stores
        /// each item's runtime type for the untyped ArrayList.
        /// </summary>
        [ProtoMember(1, AsReference = true, DynamicType = true)]
        private ArrayList letterShapes_Proto = new ArrayList();

        /// <summary>
        /// protobuf-net skips writing a member equal to its DefaultValue, and on read a missing
        /// member keeps the field initializer. Each DefaultValue here therefore has to match that
        /// initializer, as string.Empty and 0 do.
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue("")]
        private string strText = string.Empty;
        [ProtoMember(3)]
        [DefaultValue("")]
        private string strFont = string.Empty;

        [ProtoMember(4)]
        [DefaultValue(0)]
        private int styleID;
        [ProtoMember(5)]
        [DefaultValue(0)]
        private int length;

        [ProtoMember(6)]
        [DefaultValue(0.0)]
        private double rotAngle;
        [ProtoMember(7)]
        [DefaultValue(0.0)]
        private double obliqueAng;
        [ProtoMember(8)]
        [DefaultValue(0.0)]
        private double baselineLength;
        [ProtoMember(9)]
        [DefaultValue(0.0)]
        private double relativeXScale;
        [ProtoMember(10)]
        [DefaultValue(0.0)]
        private double height;

        /// <summary>
        /// FontStyle.Regular is the enum's zero value, so it matches the field's default.
        /// </summary>
        [ProtoMember(11)]
        [DefaultValue(FontStyle.Regular)]
        private FontStyle fontStyle;

        [ProtoMember(12)]
        private DPoint2D baseLocation;

        /// <summary>
        /// Raw toolpaths record their runtime type but, unlike letter shapes, are not
        /// reference-tracked.
        /// </summary>
        [ProtoMember(13, DynamicType = true)]
        private ArrayList rawTextToolPaths_Proto = new ArrayList();

        public SimpleTextData_1_6_0_Proto(SimpleText shape, ArrayList links)
        {
            foreach (Entity i in shape.LetterShapes)
                letterShapes_Proto.Add(new EntityData_1_6_0_Proto(i, links));

            strText = shape.Text;
            strFont = shape.FontName;

            styleID = shape.ArtCadStyleID;
            length = shape.Length;

            rotAngle = shape.Angle;
            obliqueAng = shape.ObliqueAngle;
            baselineLength = shape.BaselineLength;
            relativeXScale = shape.RelativeXScale;
            height = shape.Height;

            fontStyle = shape.FontStyle;

            baseLocation = shape.BaseLocation;

            foreach (ToolPath i in shape.RawTextToolPaths)
                rawTextToolPaths_Proto.Add(new ToolPathData_1_5_1_Proto(i, links));
        }

        public SimpleTextData_1_6_0_Proto()
        {

        }

        internal SimpleText ToSimpleText()
        {
            SimpleText shape = new SimpleText();

            foreach (EntityData_1_6_0_Proto i in letterShapes_Proto)
                shape.LetterShapes.Add(i.ToEntity());

            shape.Text = strText;

            shape.InitFontName(strFont);
            shape.ArtCadStyleID = styleID;
            shape.Length = length;
            shape.Angle = rotAngle;
            shape.ObliqueAngle = obliqueAng;
            shape.InitBaselineLength(baselineLength);
            shape.InitRelativeXScale(relativeXScale);
            shape.InitHeight(height);
            shape.InitFontStyle(fontStyle);

            shape.InitBaseLocation(baseLocation);

            // Each toolpath must rebuild as a LinearToolPath, or the cast throws
            // InvalidCastException.
            foreach (ToolPathData_1_5_1_Proto i in rawTextToolPaths_Proto)
                shape.RawTextToolPaths.Add((LinearToolPath)i.ToToolPath(shape));

            shape.InitIsEntitySound(true);
            return shape;
        }
    }
}
