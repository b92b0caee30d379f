/*
 * Holds one colored line segment and turns its two endpoints into Direct3D custom vertices for
 * drawing. Set replaces the whole state at once and then raises DataChanged. GetVerticies chooses
 * the vertex format from VertexType: untransformed PositionColored for Absolute, screen-space
 * TransformedColored for Transformed, and for FromReference the endpoints act as offsets from the
 * projected reference point.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    public partial class LineSegment
    {
        Vector3 _p1;
        Vector3 _p2;
        /// <summary>
        /// Read only by the FromReference case, where it is passed through the projection delegate.
        /// </summary>
        Vector3 _ref;
        Color _color;
        VertexType _vertexType;
        public Vector3 P1
        {
            get
            {
                return _p1;
            }
        }
        public Vector3 P2
        {
            get
            {
                return _p2;
            }
        }
        public Vector3 Ref
        {
            get
            {
                return _ref;
            }
        }
        public Color Color
        {
            get
            {
                return _color;
            }
        }
        /// <summary>
        /// All fields are assigned before DataChanged fires once, so handlers never see a
        /// half-updated segment.
        /// </summary>
        public void Set(VertexType vertexType, Vector3 p1, Vector3 p2, Vector3 @ref, Color color)
        {
            _vertexType = vertexType;
            _p1 = p1;
            _p2 = p2;
            _ref = @ref;
            _color = color;
            OnDataChanged();
        }
        public VertexType VertexType
        {
            get
            {
                return _vertexType;
            }
        }
        public event EventHandler DataChanged;
        /// <summary>
        /// Retrieves verticies rendering
        /// </summary>
        public void GetVerticies(out object vertex1, out object vertex2, ProjectionTransformation project)
        {
            switch (this.VertexType)
            {
                case global::ArtControlLibrary.DisplayComponent.VertexHandlers.VertexType.Absolute:
                    vertex1 = new global::Microsoft.DirectX.Direct3D.CustomVertex.PositionColored(_p1.X, _p1.Y, _p1.Z, _color.ToArgb());
                    vertex2 = new global::Microsoft.DirectX.Direct3D.CustomVertex.PositionColored(_p2.X, _p2.Y, _p2.Z, _color.ToArgb());
                    return;
                case global::ArtControlLibrary.DisplayComponent.VertexHandlers.VertexType.FromReference:
                    // The projection delegate is only called in this mode; the other modes ignore
                    // it.
                    Vector3 refScreen = project(_ref);
                    // The X and Y of the projected point are floored but Z is not. For example,
                    // refScreen (100.7, 50.2, 0.3) with _p1 (5, -3, 0) gives (105, 47, 0.3).
                    vertex1 = new global::Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored(_p1.X + (float)Math.Floor(refScreen.X), _p1.Y + (float)Math.Floor(refScreen.Y), _p1.Z + refScreen.Z, 1f, _color.ToArgb());
                    vertex2 = new global::Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored(_p2.X + (float)Math.Floor(refScreen.X), _p2.Y + (float)Math.Floor(refScreen.Y), _p2.Z + refScreen.Z, 1f, _color.ToArgb());
                    return;
                case global::ArtControlLibrary.DisplayComponent.VertexHandlers.VertexType.Transformed:
                    // Coordinates are used as given, with rhw fixed at 1.
                    vertex1 = new global::Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored(_p1.X, _p1.Y, _p1.Z, 1f, _color.ToArgb());
                    vertex2 = new global::Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored(_p2.X, _p2.Y, _p2.Z, 1f, _color.ToArgb());
                    return;
                default:
                    // Any VertexType outside the three handled values fails here, and neither out
                    // vertex is produced.
                    throw new InvalidOperationException("Invalid Render Method");
            }
        }
        void OnDataChanged()
        {
            // The event is null while nobody is subscribed, so raising it is skipped.
            if (DataChanged != null)
            {
                DataChanged(this, EventArgs.Empty);
            }
        }
    }
}
