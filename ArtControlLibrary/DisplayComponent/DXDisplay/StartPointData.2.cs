using System;
using ArtDataSet;
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Holds one shape's start point together with the tree view layer and section it sits under,
    /// and the toolpathing depth level chosen for it.
    /// </summary>
    public class StartPointData
    {
        /// <summary>
        /// Defaults keep a default-constructed instance at an empty layer name and section 1, since
        /// sections are counted from 1.
        /// </summary>
        private string m_Layer = string.Empty;
        private int m_WorkSheet = 1;
        private double m_X;
        private double m_Y;
        private double m_Z;
        private ClosedShape m_Shape;
        private int m_ToolpathingIndex;
        /// <summary>
        /// Default constructor for StartPointData class
        /// </summary>
        public StartPointData()
        {
        }
        /// <summary>
        /// Constructor for StartPointData class
        /// </summary>
        /// <param name="layer">layer name in tree view node</param>
        /// <param name="sheet">Section Number in tree view node. 1 based index.</param>
        /// <param name="x">X value of shape's start point</param>
        /// <param name="y">Y value of shape's start point</param>
        /// <param name="z">Z value of shape's start point</param>
        /// <param name="shape">The shape the start point belongs to</param>
        /// <param name="tIndex">Shape's toolpathing depth level</param>
        public StartPointData(string layer, int sheet, double x, double y, double z, ClosedShape shape,int tIndex)
        {
            // Values are stored as given; no range check is made, so a zero or negative sheet, a
            // null layer or a null shape is kept as passed.
            this.m_Layer = layer;
            this.m_WorkSheet = sheet;
            this.m_X = x;
            this.m_Y = y;
            this.m_Z = z;
            // Only the reference is stored, so later changes to the shape show through this
            // record.
            this.m_Shape = shape;
            this.m_ToolpathingIndex = tIndex;
        }
        /// <summary>
        /// The shape layer
        /// </summary>
        public String Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }
        /// <summary>
        /// The section number
        /// </summary>
        public int WorkSheet
        {
            get { return m_WorkSheet; }
            set { m_WorkSheet = value; }
        }
        /// <summary>
        /// The starting point X
        /// </summary>
        public double X
        {
            get { return m_X; }
            set { m_X = value; }
        }
        /// <summary>
        /// The starting point Y
        /// </summary>
        public double Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }
        /// <summary>
        /// The starting point Z
        /// </summary>
        public double Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }
        /// <summary>
        /// The shape
        /// </summary>
        public ClosedShape Shape
        {
            get { return m_Shape; }
            set { m_Shape = value; }
        }
        /// <summary>
        /// The shape's toolpath depth level. Selected from the dropdown box
        /// </summary>
        public int ToolpathingIndex
        {
            get { return m_ToolpathingIndex; }
            set { m_ToolpathingIndex = value; }
        }
    }
}
