/*
 * Holds one cut-order entry: layer name, worksheet number, a 3D position, an order index and a
 * text colour, each exposed as a plain read/write property with no checks.
 */
using System.Drawing;
using CaldaRen;


namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Just stores data.
    /// </summary>
    public partial class CutOrderData
    {
        /// <summary>
        /// Leaves the field defaults in place: empty layer, worksheet 1, zero position and index,
        /// and the colour from global settings.
        /// </summary>
        public CutOrderData()
        {
        }
        public CutOrderData(string layer, int sheet, double x, double y, double z, int orderIndex, Color colour)
        {
            layer_ = layer;
            workSheet_ = sheet;
            x_ = x;
            y_ = y;
            z_ = z;
            orderIndex_ = orderIndex;
            colour_ = colour;
        }
        
        string layer_ = string.Empty;
        public string Layer
        {
            get { return layer_; }
            set { layer_ = value; }
        }
        int workSheet_ = 1;
        public int WorkSheet
        {
            get { return workSheet_; }
            set { workSheet_ = value; }
        }
        double x_;
        public double X
        {
            get { return x_; }
            set { x_ = value; }
        }
        double y_;
        public double Y
        {
            get { return y_; }
            set { y_ = value; }
        }
        double z_;
        public double Z
        {
            get { return z_; }
            set { z_ = value; }
        }
        int orderIndex_;
        public int CutOrderIndex
        {
            get { return orderIndex_; }
            set { orderIndex_ = value; }

        }
        /// <summary>
        /// Read from global settings each time an instance is built, so later setting changes leave
        /// existing instances unchanged.
        /// </summary>
        Color colour_ = SettingsData.Globals.ColorExternalShape;
        public Color TextColour
        {
            get { return colour_; }
            set { colour_ = value; }
        }
    }
}
