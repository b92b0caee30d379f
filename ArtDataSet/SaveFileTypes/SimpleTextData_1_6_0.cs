/*
 * Keeps a text shape in [Serializable] form. The constructor copies the shape's text, font, style,
 * sizes, angles and base location, and wraps each letter shape and raw text toolpath in its own
 * save-data type; ToSimpleText rebuilds a new SimpleText from those fields. The links list passed
 * in is handed to every wrapper, so links found while saving letters and toolpaths are collected
 * by the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using CydeDor;

namespace ArtDataSet.SaveFileTypes
{
    [Serializable]
    internal sealed partial class SimpleTextData_1_6_0
    {
        string strText = string.Empty;
        string strFont = string.Empty;

        int styleID;
        int length;

        double rotAngle;
        double obliqueAng;
        double baselineLength;
        double relativeXScale;
        double height;

        FontStyle fontStyle;

        DPoint2D baseLocation;

        ArrayList letterShapes = new ArrayList();
        ArrayList rawTextToolPaths = new ArrayList();

        public SimpleTextData_1_6_0(SimpleText shape, ArrayList links)
        {
            foreach (Entity i in shape.LetterShapes)
                letterShapes.Add(new EntityData_1_6_0(i, links));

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
                rawTextToolPaths.Add(new ToolPathData_1_5_1(i, links));
        }

        public SimpleTextData_1_6_0()
        {

        }

        internal SimpleText ToSimpleText()
        {
            SimpleText shape = new SimpleText();

            // Letter shapes are rebuilt first, before the text and font settings are applied.
            foreach (EntityData_1_6_0 i in letterShapes)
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

            // Each toolpath is rebuilt with the new shape passed in and must come back as a
            // LinearToolPath, or the cast throws.
            foreach (ToolPathData_1_5_1 i in rawTextToolPaths)
                shape.RawTextToolPaths.Add((LinearToolPath)i.ToToolPath(shape));

            // Set only after every field and toolpath has been restored.
            shape.InitIsEntitySound(true);
            return shape;
        }
    }
}
