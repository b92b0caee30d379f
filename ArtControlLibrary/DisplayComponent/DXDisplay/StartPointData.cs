/*
 * A plain mutable record for one point (X, Y, Z) of an enter or exit move, with the layer name,
 * worksheet number, closed shape and toolpathing index it belongs to. The parameterless
 * constructor leaves the coordinates and index at zero, the layer empty, the worksheet at 1 and
 * the shape null; the full constructor sets every field from its arguments.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Holds the starting and ending point of an enter or exit move
    /// to be displayed.
    /// </summary>
    public class StartPointData
    {
        private double m_X = 0;
        private double m_Y = 0;
        private double m_Z = 0;
        /// <summary>
        /// Stores the reference exactly as passed; it stays null when the parameterless constructor
        /// is used.
        /// </summary>
        private ArtDataSet.ClosedShape m_Shape;
        private int m_ToolpathingIndex = 0;
        private string m_LayerName = string.Empty;
        /// <summary>
        /// Starts at 1, not 0, so a default-constructed instance already refers to worksheet 1.
        /// </summary>
        private int m_WorkSheet = 1;

        public StartPointData()
        {

        }

        /// <summary>
        /// Layer and sheet come before the coordinates and the toolpathing index comes last, so
        /// callers must match this order.
        /// </summary>
        public StartPointData(string layer, int sheet, double x, double y, double z, ArtDataSet.ClosedShape shape, int tIndex)
        {
            m_LayerName = layer;
            m_WorkSheet = sheet;
            m_X = x;
            m_Y = y;
            m_Z = z;
            m_Shape = shape;
            m_ToolpathingIndex = tIndex;
        }

        public string Layer
        {
            get { return m_LayerName; }
            set { m_LayerName = value; }
        }

        public int WorkSheet
        {
            get { return m_WorkSheet; }
            set { m_WorkSheet = value; }
        }

        public double X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public double Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public double Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }

        public ArtDataSet.ClosedShape Shape
        {
            get { return m_Shape; }
            set { m_Shape = value; }
        }

        public int ToolpathingIndex
        {
            get { return m_ToolpathingIndex; }
            set { m_ToolpathingIndex = value; }
        }
    }
}
