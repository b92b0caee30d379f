using Microsoft.DirectX;
using System.Drawing;

namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    public partial class LineSegment
    {
        public LineSegment()
        {
        }

        /// <summary>
        /// A segment set at once, as Set does.
        /// </summary>
        public LineSegment(VertexType vertexType, Vector3 p1, Vector3 p2, Vector3 @ref, Color color)
        {
            Set(vertexType, p1, p2, @ref, color);
        }

        /// <summary>
        /// A world line of a drawing, at the heights of its ends.
        /// </summary>
        public LineSegment(CydeDor.DLine2D line, Color color)
            : this(VertexType.Absolute,
                new Vector3((float)line.P1.X, (float)line.P1.Y, (float)line.Z1),
                new Vector3((float)line.P2.X, (float)line.P2.Y, (float)line.Z2),
                new Vector3(), color)
        {
        }
    }
}
