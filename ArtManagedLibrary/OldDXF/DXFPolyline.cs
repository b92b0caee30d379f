/*
 * Builds one polyline from a header entity, an ordered list of vertices and a closing sequence-end
 * entity, and turns them into a single DXF string and a bounding box. getDXF joins the header
 * text, then each vertex in list order, then the seqEnd text, and caches the result in dxf while
 * dxfFresh is true. Among these methods only reverse clears dxfFresh, so text built earlier is
 * returned again after addVertex, addHeader or addSeqEnd. header and seqEnd must be set before
 * getDXF, and header before getLayer.
 */
namespace ArtManagedLibrary.OldDXF
{
	[System.CLSCompliant( false )]
	public class DXFPolyline : DXFOutputType
	{
		/// <summary>
		/// reverse replaces this with a new list, so code holding the old list object keeps the old
		/// order.
		/// </summary>
		public System.Collections.Generic.List<DXFVertex> verticies;
		public DXFSeqEnd seqEnd;
		public DXFPolylineEntity header;

		public  bool    dxfFresh;
		public string dxf;

		public DXFPolyline() : base()
		{
			header = null;
			seqEnd = null;
			verticies = new System.Collections.Generic.List<DXFVertex>();
			dxfFresh = false;
			dxf = string.Empty;
		}

		public void    reverse()
		{
			// With zero or one vertex there is nothing to reorder, and the cached text stays
			// valid.
			if( verticies.Count <= 1 )
				return;
			dxfFresh = false;
			// The first vertex stays first and the rest follow in reverse order, with bulges
			// passed along and negated: [A,B,C] with bulges a,b,c becomes [A,C,B] with bulges
			// c,-a,-c. The same vertex objects are changed in place.
			ArtManagedLibrary.OldDXF.DXFVertex v = verticies[ 0 ];
			double temp;
			double prevBulge = -v.getBulge();
			v.setBulge( verticies[ verticies.Count - 1 ].getBulge() );
			System.Collections.Generic.List<ArtManagedLibrary.OldDXF.DXFVertex> newVerticies = new System.Collections.Generic.List<ArtManagedLibrary.OldDXF.DXFVertex>();
			newVerticies.Add( v );
			for( int i = verticies.Count - 1; i > 0; i-- )
			{
				v = verticies[ i ];

				temp = -v.getBulge();
				v.setBulge( prevBulge );
				prevBulge = temp;

				newVerticies.Add( v );
			}

			verticies = newVerticies;
		}

		public void    addVertex( DXFVertex v )
		{
			verticies.Add( v );
		}

		public void    addSeqEnd( DXFSeqEnd s )
		{
			seqEnd = s;
		}

		public void    addHeader( DXFPolylineEntity h )
		{
			header = h;
		}

		public string getLayer()
		{
			return header.getLayer();
		}

		public virtual  string    getDXF()
		{
			if( !dxfFresh )
			{
				dxfFresh = true;
				// Throws if header is null; seqEnd below must also be set.
				dxf = header.getDXF();
				foreach( ArtManagedLibrary.OldDXF.DXFVertex v in verticies )
				{
					dxf +=
						v.getDXF();
				}
				dxf +=
					seqEnd.getDXF();
			}
			return dxf;
		}

		public CydeDor.Bounds Bounds {
			get {
				// With no vertices the result is a zero box at the origin.
				if( verticies.Count == 0 )
					return new CydeDor.Bounds( 0, 0, 0, 0, 0, 0 );

				// The first segment is the closing one, from the last vertex to the first, shaped
				// by the first vertex's bulge. With a single vertex both ends are the same point.
				ArtManagedLibrary.OldDXF.DXFVertex p1 = verticies[ verticies.Count-1 ];
				System.Collections.Generic.IEnumerator<DXFVertex> i = verticies.GetEnumerator();
				i.MoveNext();
				ArtManagedLibrary.OldDXF.DXFVertex p2 = i.Current;

				CydeDor.Bounds ret;
				if( p2.hasBulge() )
				{
					ret = new CydeDor.DArc2D(
						new CydeDor.DPoint2D( p1.getX(), p1.getY() ),
						new CydeDor.DPoint2D( p2.getX(), p2.getY() ),
						p2.getBulge() ).Bounds;
				}
				else
				{
					ret = new CydeDor.DLine2D(
						new CydeDor.DPoint2D( p1.getX(), p1.getY() ),
						new CydeDor.DPoint2D( p2.getX(), p2.getY() ) ).Bounds;
				}

				// The Z range covers only vertices that have Z, and stays 0..0 if none do. For
				// example, Z values 5 and 2 on two of three vertices give 2..5.
				bool zFound = p2.hasZ();
				double minZ = 0;
				double maxZ = 0;
				if( zFound )
					minZ = maxZ = p2.getZ();

				while( i.MoveNext() )
				{
					// Each later segment runs from the previous vertex to the current one and uses
					// the current vertex's bulge.
					p1 = p2;
					p2 = i.Current;

					if( p2.hasBulge() )
					{
						ret = ret.Combine( new CydeDor.DArc2D(
							new CydeDor.DPoint2D( p1.getX(), p1.getY() ),
							new CydeDor.DPoint2D( p2.getX(), p2.getY() ),
							p2.getBulge() ).Bounds );
					}
					else
					{
						ret = ret.Combine( new CydeDor.DLine2D(
							new CydeDor.DPoint2D( p1.getX(), p1.getY() ),
							new CydeDor.DPoint2D( p2.getX(), p2.getY() ) ).Bounds );
					}

					if( p2.hasZ() )
					{
						if( zFound )
						{
							minZ = System.Math.Min( minZ, p2.getZ() );
							maxZ = System.Math.Max( maxZ, p2.getZ() );
						}
						else
						{
							minZ = maxZ = p2.getZ();
							zFound = true;
						}
					}
				}
				return new CydeDor.Bounds( ret.XMin, ret.YMin, minZ, ret.XMax, ret.YMax, maxZ );
			}
		}
	}
}
