/*
 * Delegate that maps one DirectX Vector3 to another Vector3.
 */
using Microsoft.DirectX;

namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    public delegate Vector3 ProjectionTransformation(Vector3 value);
}
