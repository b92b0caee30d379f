using CydeDor;
using System;
using System.Collections.Generic;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// This class takes each of the various polyline
    /// objects: POLYLINE, VERTEX, and SEQEND, combining
    /// them into a single object.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DXFPolyline : DXFOutputType
    {
        /// <summary>
        /// Vertex order defines the segments: each vertex's bulge shapes the segment arriving at it
        /// from the one before.
        /// </summary>
        public List<DXFVertex> verticies;
        public DXFSeqEnd seqEnd;
        public DXFPolylineEntity header;

        public DXFPolyline()
        {
            this.header = null;
            this.seqEnd = null;
            this.verticies = new List<DXFVertex>();

            dxfFresh = false;
            dxf = string.Empty;
        }

        /// <summary>
        /// reversed a polyline has each bulge sign changed, but we also have to shift
        /// which bulge corresponds to which segment
        /// </summary>
        public void reverse()
        {
            // if there are fewer than 2 pts, nothing to do
            // even if just one point, don't want to mess up the Z value
            if ( verticies.Count <= 1 )
            {
                return;
            }
            // Set only after the early return, so reversing a single vertex leaves the cached text
            // untouched.
            dxfFresh = false;

            // carefully reverse the bulge signs, which define the segment between each
            // polyline vertex, similarly in order to each x,y pair
            DXFVertex v = verticies[0];
            // The sign is flipped because running a segment the other way turns its arc to the
            // opposite side.
            double previous = -v.getBulge();
            List<DXFVertex> newvertlist = new List<DXFVertex>();

            for ( int i = verticies.Count - 1; i >= 0; i-- )
            {
                v = verticies[i];
                double temp = -v.getBulge();
                // Walking backwards, each vertex takes the negated bulge of the vertex visited
                // before it, shifting every bulge one place along with the segment it shapes.
                v.setBulge( previous );
                previous = temp;
                newvertlist.Add( v );
            }

            verticies = newvertlist;
        }

        public void addVertex( DXFVertex v )
        {
            verticies.Add( v );
        }

        public void addSeqEnd( DXFSeqEnd s )
        {
            this.seqEnd = s;
        }

        public void addHeader( DXFPolylineEntity h )
        {
            this.header = h;
        }

        public string getLayer()
        {
            return header.getLayer();
        }

        public bool dxfFresh;
        public string dxf;

        public virtual string getDXF()
        {
            if ( !dxfFresh )
            {
                dxfFresh = true;
                // Header and seqEnd must both be set before this is called; neither is checked for
                // null.
                dxf = header.getDXF();
                // Vertices are written between the header and the end marker in list order.
                foreach ( DXFVertex v in verticies )
                {
                    dxf += v.getDXF();
                }
                dxf += seqEnd.getDXF();
            }
            return dxf;
        }

        public Bounds Bounds
        {
            get
            {
                if ( verticies.Count == 0 )
                {
                    // An empty polyline reports a zero box at the origin rather than an empty one.
                    return new Bounds( 0, 0, 0, 0, 0, 0 );
                }

                // Starting from the last vertex makes the first segment the closing one, from the
                // last vertex back to the first, so a closed outline is always assumed.
                DXFVertex previousVertex = verticies[verticies.Count - 1];
                IEnumerator<DXFVertex> vertexEnumerator = verticies.GetEnumerator();
                vertexEnumerator.MoveNext();
                DXFVertex currentVertex = vertexEnumerator.Current;

                // A vertex with a bulge bounds the arc ending at it; otherwise the straight line
                // is used.
                Bounds ret = ( currentVertex.hasBulge() ) ? new DArc2D( new DPoint2D( previousVertex.getX(), previousVertex.getY() ), new DPoint2D( currentVertex.getX(), currentVertex.getY() ), currentVertex.getBulge() ).Bounds : new DLine2D( new DPoint2D( previousVertex.getX(), previousVertex.getY() ), new DPoint2D( currentVertex.getX(), currentVertex.getY() ) ).Bounds;
                previousVertex = currentVertex;

                // Z range is tracked apart from the 2D segment bounds, which have no Z.
                bool hasZ = currentVertex.hasZ();
                double zmin = 0.0;
                double zmax = 0.0;
                if ( hasZ )
                {
                    zmin = zmax = currentVertex.getZ();
                }

                while ( vertexEnumerator.MoveNext() )
                {
                    currentVertex = vertexEnumerator.Current;
                    ret = ret.Combine( ( currentVertex.hasBulge() ) ? new DArc2D( new DPoint2D( previousVertex.getX(), previousVertex.getY() ), new DPoint2D( currentVertex.getX(), currentVertex.getY() ), currentVertex.getBulge() ).Bounds : new DLine2D( new DPoint2D( previousVertex.getX(), previousVertex.getY() ), new DPoint2D( currentVertex.getX(), currentVertex.getY() ) ).Bounds );
                    previousVertex = currentVertex;

                    if ( currentVertex.hasZ() )
                    {
                        if ( hasZ )
                        {
                            zmin = Math.Min( zmin, currentVertex.getZ() );
                            zmax = Math.Max( zmax, currentVertex.getZ() );
                        }
                        else
                        {
                            // Vertices before the first one with a Z do not count; the range
                            // starts at the first Z value seen.
                            zmin = zmax = currentVertex.getZ();
                            hasZ = true;
                        }
                    }
                }

                // With no Z on any vertex, the Z range stays at 0 to 0.
                return new Bounds( ret.XMin, ret.YMin, zmin, ret.XMax, ret.YMax, zmax );
            }
        }
    }
}
