/*
 * Yields the entities to draw for one sheet: those the frustum selector reports as inside the view
 * frustum whose sheet number matches.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.Direct3DX;
using CaldaRen;
using ArtDataSet;
using System.Drawing.Drawing2D;
using CydeDor.Geometry;
using ArtControlLibrary.DisplayComponent.VertexHandlers;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    #region Class ART3DX

    public partial class ART3DX : UserControl
    {
        IEnumerable<Entity> GetEntitiesToRender(int sheetNo)
        {
            // Being an iterator, the frustum test runs only as the caller enumerates, not when the
            // method is called.
            foreach (Entity e in FrustrumSelector.EntitiesIntersectingFrustrum(FrustumStart, FrustumEnd, this, m_FCSheet.Entities))
            {
                if (sheetNo == e.SheetNumber)
                    yield return e;
            }
        }
    }
    #endregion
}
