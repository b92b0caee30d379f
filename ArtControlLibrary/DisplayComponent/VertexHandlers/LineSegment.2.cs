/*
 * Holds one colored line segment as two endpoints, a reference point and a vertex mode, and turns
 * it into a pair of Direct3D vertices for drawing. Set replaces all of this state at once and then
 * raises DataChanged. GetVerticies reads the mode. Absolute yields untransformed PositionColored
 * vertices, while FromReference and Transformed yield screen-space TransformedColored ones, and
 * only FromReference calls the supplied projection. The out values are typed Object, so their
 * concrete vertex type depends on the mode.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using CaldaRen.PropertiesTypeConverter;
using System.Drawing.Design;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using Microsoft.DirectX.Direct3D;


namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    public class LineSegment
    {
        Vector3 p1;
        Vector3 p2;
        /// <summary>
        /// Read only in FromReference mode, where its projection is added as an offset to both
        /// endpoints.
        /// </summary>
        Vector3 reference;
        Color color;
        VertexType vertexType;

        public Vector3 P1
        {
            get { return p1; }
        }

        public Vector3 P2
        {
            get { return p2; }
        }

        public Vector3 Ref
        {
            get { return reference; }
        }

        public Color Color
        {
            get { return color; }
        }
        /// <summary>
        /// Nothing is validated, and DataChanged fires on every call, even when the values are
        /// unchanged.
        /// </summary>
        public void Set(VertexType vertexType, Vector3 p1, Vector3 p2, Vector3 reference, Color color)
        {
            this.vertexType = vertexType;
            this.p1 = p1;
            this.p2 = p2;
            this.reference = reference;
            this.color = color;
            this.OnDataChanged();
        }

        public VertexType VertexType
        {
            get { return vertexType; }
        }


        public event EventHandler DataChanged;

        public void GetVerticies(out Object vertex1, out Object vertex2, ProjectionTransformation project)
        {
            switch (this.VertexType)
            {
                case VertexHandlers.VertexType.Absolute:
                    vertex1 = new CustomVertex.PositionColored(this.p1.X, this.p1.Y, this.p1.Z, this.color.ToArgb());
                    vertex2 = new CustomVertex.PositionColored(this.p2.X, this.p2.Y, this.p2.Z, this.color.ToArgb());
                    break;
                case VertexHandlers.VertexType.FromReference:
                    // The projected X and Y are floored before being added. With refPoint.X 10.7
                    // and p1.X 2, the vertex X is 12. Z is added unfloored, and rhw stays 1.
                    Vector3 refPoint = project(this.reference);
                    vertex1 = new CustomVertex.TransformedColored(this.p1.X + (float)Math.Floor((double)refPoint.X), this.p1.Y + (float)Math.Floor((double)refPoint.Y), this.p1.Z + refPoint.Z, 1f, this.color.ToArgb());
                    vertex2 = new CustomVertex.TransformedColored(this.p2.X + (float)Math.Floor((double)refPoint.X), this.p2.Y + (float)Math.Floor((double)refPoint.Y), this.p2.Z + refPoint.Z, 1f, this.color.ToArgb());
                    break;
                case VertexHandlers.VertexType.Transformed:
                    vertex1 = new CustomVertex.TransformedColored(this.p1.X, this.p1.Y, this.p1.Z, 1f, this.color.ToArgb());
                    vertex2 = new CustomVertex.TransformedColored(this.p2.X, this.p2.Y, this.p2.Z, 1f, this.color.ToArgb());
                    break;
                default:
                    // Any value outside the three handled modes, such as an undefined cast
                    // integer, throws here.
                    throw new InvalidOperationException();
            }
            return;
        }

        void OnDataChanged()
        {
            // Raising the event is skipped when no handler is subscribed.
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }
    }
}
