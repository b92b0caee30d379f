using System;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ArtCollections;

namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
    /// <summary>
    /// Delegate relects transformation method to be used by Reference
    /// </summary>
    /// <param name="value">The coordinates to be transformed</param>
    /// <returns>Coordinates after the transform</returns>
    public delegate Vector3 ProjectionTransformation(Vector3 value);

    /// <summary>
    /// Unconfigured points with no context either off the page or
    /// absolute or in a transformation context. So tranformed types
    /// with value = false are really abstract types and identified
    /// and addressed mathematically
    /// </summary>
    public enum VertexType
    {
        /// <summary>
        /// Absolute is 0, so an unassigned field of this type reads as Absolute.
        /// </summary>
        Absolute,
        Transformed,
        FromReference
    }

}
