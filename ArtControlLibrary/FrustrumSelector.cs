using System;
using System.Collections.Generic;
using ArtControlLibrary.DisplayComponent.DXDisplay;
using CydeDor;
using Microsoft.DirectX;

namespace ArtControlLibrary
{
    /// <summary>
    /// Picks what lies inside the box the mouse drew on the 3D view: the part of space behind
    /// that screen rectangle. Only what the drawing module calls is here (box selection of nodes,
    /// FormDraw).
    /// </summary>
    public static class FrustrumSelector
    {
        /// <summary>
        /// The points whose place on the screen falls inside the rectangle between the two mouse
        /// positions (edges included), with their keys.
        /// </summary>
        public static Dictionary<object, DPoint3D> FindPointsInFrustrum(MousePoint start, MousePoint end, ART3DX display, Dictionary<object, DPoint3D> points)
        {
            float left = Math.Min(start.screenX, end.screenX);
            float right = Math.Max(start.screenX, end.screenX);
            float top = Math.Min(start.screenY, end.screenY);
            float bottom = Math.Max(start.screenY, end.screenY);

            Dictionary<object, DPoint3D> inside = new Dictionary<object, DPoint3D>();
            foreach (KeyValuePair<object, DPoint3D> point in points)
            {
                Vector3 screen = display.ConvertToMouseCoordinates((float)point.Value.X, (float)point.Value.Y, (float)point.Value.Z);
                if (screen.X >= left && screen.X <= right && screen.Y >= top && screen.Y <= bottom)
                    inside.Add(point.Key, point.Value);
            }
            return inside;
        }
    }
}
