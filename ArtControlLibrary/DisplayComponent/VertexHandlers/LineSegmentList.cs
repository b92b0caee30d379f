/*
 * Keeps named layers of line segments and draws them through Direct3D as line lists. Segments are
 * added per layer into batches of at most 100, and every segment added or changed marks the list
 * for a rebuild and raises DataChanged. On Render, a pending rebuild first turns the visible
 * layers' segments into cached vertex arrays and a dynamic vertex buffer sized for them. Those
 * arrays are then copied into the buffer and drawn. Named regions record flat start and end
 * positions within a layer's batches, so a run of segments can be fetched or recoloured later.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Threading;

using CydeDor;
using System.Drawing;

namespace ArtControlLibrary.DisplayComponent.VertexHandlers
{
	/// <summary>
	/// Each key is a layer name; the value pairs the layer's visibility with its batches of
	/// segments. Add starts a new batch once the last one holds 100, so the segment at flat
	/// position n sits in batch n / 100 at index n % 100.
	/// </summary>
	public class LineSegmentList : Dictionary<string, Pair<bool, List<List<LineSegment>>>>, IDisposable
	{
		#region Event Handling

		/// <summary>
		/// Raised by OnDataChanged, that is after every Add, Clear and ClearLayerSegments, and
		/// whenever a segment added to this list raises its own DataChanged.
		/// </summary>
		public event EventHandler DataChanged;

		#endregion

		#region Fields

		/// <summary>
		/// Set by OnDataChanged and cleared by initialiseVertexBuffer; while true, the next Render
		/// rebuilds the vertex arrays and buffer before drawing.
		/// </summary>
		private bool _requiresInitialise = false;
		/// <summary>
		/// Jagged array built by calculatePointsArray, holding PositionColored or
		/// TransformedColored vertices depending on the first segment's type, which is why it is
		/// typed as object.
		/// </summary>
		private object _verticies;
		/// <summary>
		/// Created by initialiseVertexBuffer and disposed by destroyVertexBuffer; Render locks it
		/// and copies the cached arrays into it.
		/// </summary>
		private VertexBuffer _vertexBuffer;
		private bool _visible = false;
		private VertexBufferDictionary _parent;

		/// <summary>
		/// Keeps track of regions of nodes added to the list
		/// </summary>
		public Dictionary<string, Dictionary<string, Pair<int, int>>> Regions = new Dictionary<string, Dictionary<string, Pair<int, int>>>();

		/// <summary>
		/// Layer and region names of the region opened by BeginLayerRegion, or null when none is
		/// open. The start and end positions themselves are kept in Regions, which maps layer to
		/// region name to a (start, end) pair of flat positions.
		/// </summary>
		private Pair<string, string> _currentLayerRegion;

		#endregion

		#region Constructors

		public LineSegmentList()
		{
		}

		/// <summary>
		/// Instantiate the list with a parent
		/// </summary>
		/// <param name="dictionary"></param>
		internal LineSegmentList(VertexBufferDictionary dictionary)
		{
			_parent = dictionary;
		}

		/// <summary>
		/// Copy constructor: Regions and the open region are copied value by value, and each
		/// segment is re-created with the same type, points, reference and colour. Adding the
		/// copies through Add keeps the source's layer visibility and batching of 100, and
		/// subscribes this list, not the source, to the new segments.
		/// </summary>
		internal LineSegmentList(VertexBufferDictionary dictionary, LineSegmentList list)
		{
			_parent = dictionary;

			Regions = new Dictionary<string, Dictionary<string, Pair<int, int>>>();
			foreach (KeyValuePair<string, Dictionary<string, Pair<int,int>>> kvp in list.Regions)
			{
				Regions.Add(kvp.Key, new Dictionary<string, Pair<int, int>>());
				foreach (KeyValuePair<string, Pair<int, int>> subkvp in kvp.Value)
				{
					Regions[kvp.Key].Add(subkvp.Key, new Pair<int, int>(subkvp.Value.Value1, subkvp.Value.Value2));
				}
			}

			// Information about the current region
			if (list.CurrentLayerRegion != null)
				SetCurrentLayerRegion(new Pair<string, string>(list.CurrentLayerRegion.Value1, list.CurrentLayerRegion.Value2));

			// add each line segment as a clone to the nodes being added
			foreach (KeyValuePair<string, Pair<bool, List<List<LineSegment>>>> lower in list)
			{
				foreach (List<LineSegment> segs in lower.Value.Value2)
				{
					foreach (LineSegment seg in segs)
					{
						Add(lower.Key, new LineSegment(seg.VertexType, seg.P1, seg.P2, seg.Ref, seg.Color), lower.Value.Value1);
					}
				}
			}
		}



		#endregion

		public Pair<string, string> CurrentLayerRegion
		{
			get
			{
				return _currentLayerRegion;
			}
		}

		// For copying a region
		internal void SetCurrentLayerRegion(Pair<string, string> layerRegion)
		{
			_currentLayerRegion = layerRegion;
		}


		// Records the mapping of the region of node indexes --> layer and region name
		public void BeginLayerRegion(string layer, string regionName)
		{
			if (CurrentLayerRegion != null)
			{
				// If the region ends, close it
				if (layer != CurrentLayerRegion.Value1 || regionName != CurrentLayerRegion.Value2)
				{
					EndLayerRegion();
				}
			}

			if (!Regions.ContainsKey(layer))
			{
				Regions.Add(layer, new Dictionary<string, Pair<int, int>>());
			}
			if (!Regions[layer].ContainsKey(regionName))
			{
				Regions[layer].Add(regionName, new Pair<int, int>(0, 0));
			}

			// The start is the layer's current flat segment count, so the region covers segments
			// added from now on. Example: 3 batches with 42 in the last give (3 - 1) * 100 + 42 =
			// 242. This relies on every batch but the last holding exactly 100. A layer with no
			// segments yet leaves the start at its previous value, 0 for a new region.
			if (ContainsKey(layer) && this[layer].Value2 != null)
			{
				Regions[layer][regionName].Value1 = (this[layer].Value2.Count - 1) * 100 + this[layer].Value2[this[layer].Value2.Count - 1].Count;
			}

			SetCurrentLayerRegion(new Pair<string, string>(layer, regionName));
		}

		/// <summary>
		/// Records the end with the same flat count as BeginLayerRegion, making the range
		/// half-open.
		/// </summary>
		private void EndLayerRegion()
		{
			string layer = CurrentLayerRegion.Value1;
			string regionName = CurrentLayerRegion.Value2;

			if (Regions.ContainsKey(layer))
			{
				if (Regions[layer].ContainsKey(regionName))
				{
					if (ContainsKey(layer) && this[layer].Value2 != null)
					{
						Regions[layer][regionName].Value2 = (this[layer].Value2.Count - 1) * 100 + this[layer].Value2[this[layer].Value2.Count - 1].Count;
					}

					// A region that gained no segments between begin and end is dropped rather
					// than kept empty.
					if (Regions[layer][regionName].Value2 == Regions[layer][regionName].Value1)
						Regions[layer].Remove(regionName);
				}
			}

			SetCurrentLayerRegion(null);
		}



		// Returns all the line segments between the two indexes specified as a region
		public List<LineSegment> GetLayerRegion(string layer, string regionName)
		{
			if (Regions.ContainsKey(layer) && Regions[layer].ContainsKey(regionName) && ContainsKey(layer))
			{
				List<LineSegment> segs = new List<LineSegment>();
				int count = 0;
				foreach (List<LineSegment> list in this[layer].Value2)
					foreach (LineSegment seg in list)
					{
						if (count >= Regions[layer][regionName].Value1 && count < Regions[layer][regionName].Value2)
							segs.Add(seg);
						count += 1;
					}
				return segs;
			}
			return null;
		}


		/// <summary>
		/// Recolours through Set, passing each segment's own type, points and reference back
		/// unchanged. Segments already in the requested colour are left alone, and unknown layers
		/// or regions do nothing.
		/// </summary>
		public void ChangeLayerRegionColor(string layer, string regionName, System.Drawing.Color color)
		{
			bool changes = false;
			List<LineSegment> segs = GetLayerRegion(layer, regionName);
			if (segs == null) return;
			foreach (LineSegment seg in segs)
			{
				if (color != seg.Color)
				{
					seg.Set(seg.VertexType, seg.P1, seg.P2, seg.Ref, color);
					changes = true;
				}
			}
		}

		/// <summary>
		/// Find the vertex type which is to be used in the creation of vertex buffers
		/// </summary>
		/// <returns></returns>
		private Type getVertexType()
		{
			IEnumerator<Pair<bool, List<List<LineSegment>>>> e = this.Values.GetEnumerator();
			if (e.MoveNext())
			{
				// The vertex type of the first segment found decides the format for the whole
				// buffer; Add only enforces a consistent type within one layer.
				if (firstSegment().VertexType == VertexType.Absolute)
					return typeof(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored);
				else
					return typeof(Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored);
			}
			throw new InvalidOperationException("Impossible: Vertex collection 'System.Collections.Generic.List<System.Collections.Generic.List<LineSegment>>' is 0 items.");
		}

		/// <summary>
		/// Gives the format matching getVertexType's choice: Position for Absolute, PositionRhw for
		/// pre-transformed vertices, both with a diffuse colour.
		/// </summary>
		private VertexFormats getVertexFormat()
		{
			IEnumerator<Pair<bool, List<List<LineSegment>>>> e = this.Values.GetEnumerator();
			if (e.MoveNext())
			{
				if (firstSegment().VertexType == VertexType.Absolute)
					return VertexFormats.Diffuse | VertexFormats.Position;
				else
					return VertexFormats.Diffuse | VertexFormats.PositionRhw;
			}
			throw new InvalidOperationException("Impossible: Vertex collection 'System.Collections.Generic.List<System.Collections.Generic.List<LineSegment>>' is 0 items.");
		}

		/// <summary>
		/// Scans layers in dictionary order, hidden ones included, and skips empty batches. Returns
		/// null only when no layer holds a segment.
		/// </summary>
		private LineSegment firstSegment()
		{
			foreach (Pair<bool, List<List<LineSegment>>> layer in this.Values)
				foreach (List<LineSegment> batch in layer.Value2)
					if (batch.Count > 0)
						return batch[0];
			return null;
		}

		/// <summary>
		/// Counts segments, not layers or vertices, and only in layers whose visibility flag is
		/// true. It hides the dictionary's own count of layers, and the vertex arrays, the buffer
		/// size and Render's completion test all build on it.
		/// </summary>
		public int Count
		{
			get
			{
				int count = 0;
				foreach (KeyValuePair<string, Pair<bool, List<List<LineSegment>>>> kvp in this)
				{
					if (kvp.Value.Value1)
					{
						foreach (List<LineSegment> list in kvp.Value.Value2)
						{
							count += list.Count;
						}
					}
				}

				return count;
			}
		}


		#region Event Handling Functions

		/// <summary>
		/// Serves both as the handler for each segment's DataChanged and as a direct call after
		/// edits. It always re-raises with this list as sender.
		/// </summary>
		private void OnDataChanged(object o, EventArgs e)
		{
			_requiresInitialise = true;
			if (DataChanged != null)
			{
				DataChanged(this, EventArgs.Empty);
			}
		}

		#endregion



		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Clear runs first, so it disposes the vertex buffer and raises DataChanged once more
		/// before the handlers are dropped. Regions ends up null, so region methods cannot be used
		/// after this.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			Clear();
			_parent = null;
			DataChanged = null;

			if (Regions != null)
			{
				Regions.Clear();
				Regions = null;
			}
		}

		/// <summary>
		/// The jagged array's inner arrays are nulled one by one before the outer reference is
		/// dropped.
		/// </summary>
		void destroyVertexBuffer()
		{
			// Dispose of the vertex buffer
			if (_vertexBuffer != null)
			{
				_vertexBuffer.Dispose();
				_vertexBuffer = null;
			}

			// Release the cached vertex arrays
			if (_verticies != null)
			{
				Array verticies = (Array)_verticies;
				for (int i = 0; i < verticies.Length; i++)
					verticies.SetValue(null, i);
				_verticies = null;
			}
		}

		/// <summary>
		/// An open region is closed first, because its end position must be taken from the segments
		/// as they stand before drawing.
		/// </summary>
		void initialiseVertexBuffer(Device device, ProjectionTransformation project)
		{
			// Prepire to send through the points for viewing. If a region has been iterated then it must first be ended

			if(CurrentLayerRegion != null)
				EndLayerRegion();

			destroyVertexBuffer();
			calculatePointsArray(project);

			// Two vertices per visible segment, capped at 100000. When the arrays hold more than
			// that, Render draws and refills the buffer in several passes.
			int count = this.Count * 2;
			count = count < 100000 ? count : 100000;

			_vertexBuffer = new VertexBuffer(getVertexType(), count, device,
				Usage.WriteOnly | Usage.Dynamic, getVertexFormat(), Pool.Default);

			_requiresInitialise = false;
		}

		/// <summary>
		/// Fills only visible layers. Vertices are split into arrays of at most 1000. Example: 1300
		/// segments give 2600 vertices, so 3 arrays of 1000, 1000 and 600. Each segment writes
		/// exactly two vertices and 1000 is even, so vertexNum reaches 1000 exactly when an array
		/// is full.
		/// </summary>
		void calculatePointsArray(ProjectionTransformation project)
		{
			IEnumerator<Pair<bool, List<List<LineSegment>>>> e = this.Values.GetEnumerator();
			if (e.MoveNext())
			{
				int vertexCount = Count * 2;
				switch (firstSegment().VertexType)
				{
					case VertexType.Absolute:
						{
							int maxPerArray = 1000;
							int arrayCount = vertexCount <= maxPerArray ? 1 : vertexCount % maxPerArray == 0 ? vertexCount / maxPerArray : vertexCount / maxPerArray + 1;
							Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[][] verticies = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[arrayCount][];

							int total = 0;

							for (int array = 0; array < arrayCount; array++)
							{
								if (vertexCount < maxPerArray)
								{
									verticies[array] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[vertexCount];
									total += vertexCount;
								}
								else
								{
									if (vertexCount - total >= maxPerArray)
									{
										verticies[array] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[maxPerArray];
										total += maxPerArray;
									}
									else
									{
										verticies[array] = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[vertexCount - total];
									}
								}
							}

							int arrayNum = 0;
							int vertexNum = 0;

							object v1 = null, v2 = null;
							foreach (KeyValuePair<string, Pair<bool, List<List<LineSegment>>>> kvp in this)
							{
								if (kvp.Value.Value1)
								{
									foreach (List<LineSegment> segments in kvp.Value.Value2)
										foreach (LineSegment seg in segments)
										{
											// GetVerticies gets the projection, so FromReference
											// segments can give different vertices when the view
											// changes; Render rebuilds them in that case.
											seg.GetVerticies(out v1, out v2, project);
											verticies[arrayNum][vertexNum++] = (Microsoft.DirectX.Direct3D.CustomVertex.PositionColored)v1;
											verticies[arrayNum][vertexNum++] = (Microsoft.DirectX.Direct3D.CustomVertex.PositionColored)v2;
											if (vertexNum == maxPerArray)
											{
												arrayNum++;
												vertexNum = 0;
											}
										}
								}
							}

							_verticies = null;
							_verticies = verticies;
						}
						break;
					// Transformed and FromReference both produce TransformedColored vertices,
					// matching the PositionRhw format from getVertexFormat.
					case VertexType.Transformed:
					case VertexType.FromReference:
						{
							int maxPerArray = 1000;
							int arrayCount = vertexCount <= maxPerArray ? 1 : vertexCount % maxPerArray == 0 ? vertexCount / maxPerArray : vertexCount / maxPerArray + 1;
							Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[][] verticies = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[arrayCount][];

							int total = 0;

							for (int array = 0; array < arrayCount; array++)
							{
								if (vertexCount < maxPerArray)
								{
									verticies[array] = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[vertexCount];
									total += vertexCount;
								}
								else
								{
									if (vertexCount - total >= maxPerArray)
									{
										verticies[array] = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[maxPerArray];
										total += maxPerArray;
									}
									else
									{
										verticies[array] = new Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored[vertexCount - total];
									}
								}
							}

							int arrayNum = 0;
							int vertexNum = 0;

							object v1 = null, v2 = null;
							foreach (KeyValuePair<string, Pair<bool, List<List<LineSegment>>>> kvp in this)
							{
								if (kvp.Value.Value1)
								{
									foreach (List<LineSegment> segments in kvp.Value.Value2)
										foreach (LineSegment seg in segments)
										{
											seg.GetVerticies(out v1, out v2, project);
											verticies[arrayNum][vertexNum++] = (Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored)v1;
											verticies[arrayNum][vertexNum++] = (Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored)v2;
											if (vertexNum == maxPerArray)
											{
												arrayNum++;
												vertexNum = 0;
											}
										}
								}
							}

							_verticies = null;
							_verticies = verticies;
						}
						break;
					default:
						throw new InvalidOperationException("Invalid line vertex type.");

				}
			}
		}

		#endregion


		#region Static Functions

		public static void AddOctagon(LineSegmentList list, Vector3 @ref, Color color)
		{
			LineSegment tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(-2.5f, -5.0f, 0.0f), new Vector3(2.5f, -5.0f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(2.5f, -5.0f, 0.0f), new Vector3(5.0f, -2.5f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(5.0f, -2.5f, 0.0f), new Vector3(5.0f, 2.5f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(5.0f, 2.5f, 0.0f), new Vector3(2.5f, 5.0f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(2.5f, 5.0f, 0.0f), new Vector3(-2.5f, 5.0f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(-2.5f, 5.0f, 0.0f), new Vector3(-5.0f, 2.5f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(-5.0f, 2.5f, 0.0f), new Vector3(-5.0f, -2.5f, 0.0f), @ref, color);
			list.Add(tempLine);
			tempLine = new LineSegment();
			tempLine.Set(VertexType.FromReference, new Vector3(-5.0f, -2.5f, 0.0f), new Vector3(-2.5f, -5.0f, 0.0f), @ref, color);
			list.Add(tempLine);
		}


		#endregion

		#region IList<LineSegmentBatch> Members

		/// <summary>
		/// Appends to the layer keyed by the empty string, created on first use as visible with one
		/// empty batch. The type check compares against the layer's first stored segment, so one
		/// layer never mixes vertex types.
		/// </summary>
		public void Add(LineSegment value)
		{
			if (object.ReferenceEquals(value, null))
				throw new ArgumentNullException("value");

			if (!ContainsKey(string.Empty))
			{
				base.Add(string.Empty, new Pair<bool, List<List<LineSegment>>>());
				this[string.Empty].Value1 = true;
				this[string.Empty].Value2 = new List<List<LineSegment>>();
				this[string.Empty].Value2.Add(new List<LineSegment>());
			}

			//Is this a left over batch from last time, with the same vertex type?
			if (this[string.Empty].Value2.Count > 0 && this[string.Empty].Value2[0].Count > 0 && value.VertexType != this[string.Empty].Value2[0][0].VertexType)
			{
				throw new ArgumentException("Expecting vertex type to be consistent", "value");
			}

			value.DataChanged += this.OnDataChanged;

			// A batch is full at 100; the new segment goes into a fresh batch. Region positions
			// computed in BeginLayerRegion depend on this size.
			if (this[string.Empty].Value2[this[string.Empty].Value2.Count - 1].Count == 100)
			{
				this[string.Empty].Value2.Add(new List<LineSegment>());
			}

			this[string.Empty].Value2[this[string.Empty].Value2.Count - 1].Add(value);

			OnDataChanged(this, EventArgs.Empty);
		}


		/// <summary>
		/// Same as the single-argument Add, but for a named layer. The visibility flag is applied
		/// only when the call creates the layer; later calls leave it unchanged.
		/// </summary>
		public void Add(string layer, LineSegment value, bool visible)
		{
			if (object.ReferenceEquals(layer, null))
				throw new ArgumentNullException("layer");

			if (object.ReferenceEquals(value, null))
				throw new ArgumentNullException("value");

			if (!ContainsKey(layer))
			{
				// This two-argument call resolves to the dictionary's own Add, so it inserts the
				// new layer entry rather than a segment.
				Add(layer, new Pair<bool, List<List<LineSegment>>>());
				this[layer].Value1 = visible;
				this[layer].Value2 = new List<List<LineSegment>>();
				this[layer].Value2.Add(new List<LineSegment>());
			}

			//Is this a left over batch from last time, with the same vertex type?
			if (this[layer].Value2.Count > 0 && this[layer].Value2[0].Count > 0 && value.VertexType != this[layer].Value2[0][0].VertexType)
			{
				throw new ArgumentException("Expecting vertex type to be consistent", "value");
			}

			value.DataChanged += this.OnDataChanged;

			if (this[layer].Value2[this[layer].Value2.Count - 1].Count == 100)
			{
				this[layer].Value2.Add(new List<LineSegment>());
			}

			this[layer].Value2[this[layer].Value2.Count - 1].Add(value);

			OnDataChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Distance / Coordinates
		private float getDistance(Vector3 rMin, Vector3 rMax)
		{
			return (float)Math.Sqrt(((rMax.X - rMin.X) * (rMax.X - rMin.X)) + ((rMax.Y - rMin.Y) * (rMax.Y - rMin.Y)) + ((rMax.Z - rMin.Z) * (rMax.Z - rMin.Z)));
		}

		/// <summary>
		/// Returns all zeros when there are no layers. Otherwise it reads the first segment of the
		/// first layer's first batch, so that batch must not be empty. The box takes in every
		/// layer, hidden ones too. Centre is the box midpoint, and the radius is half the diagonal.
		/// Example: min (0,0,0) and max (6,8,0) give centre (3,4,0) and radius 5.
		/// </summary>
		public void ComputeBoundingBox(out Vector3 minCoordinate, out Vector3 maxCoordinate, out Vector3 centreCoordinate, out float centreRadius)
		{
			IEnumerator<Pair<bool, List<List<LineSegment>>>> e = this.Values.GetEnumerator();
			minCoordinate = new Vector3(0, 0, 0);
			maxCoordinate = new Vector3(0, 0, 0);
			centreCoordinate = new Vector3(0, 0, 0);
			centreRadius = 0;
			int vertexStride = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.StrideSize;
			if (e.MoveNext())
			{
				if (e.Current.Value2[0][0].VertexType == VertexType.Absolute)
					vertexStride = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.StrideSize;
				else
					vertexStride = Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored.StrideSize;
			}
			else
				return;

			e.Reset();
			Vector3 min = new Vector3(0, 0, 0), max = new Vector3(0, 0, 0);
			bool first = true;

			while (e.MoveNext())
			{
				List<List<LineSegment>>.Enumerator enumList = e.Current.Value2.GetEnumerator();
				while (enumList.MoveNext())
				{
					List<LineSegment>.Enumerator enumSeg = enumList.Current.GetEnumerator();
					while (enumSeg.MoveNext())
					{
						min.X = Math.Min(enumSeg.Current.P1.X, enumSeg.Current.P2.X);
						max.X = Math.Max(enumSeg.Current.P1.X, enumSeg.Current.P2.X);
						min.Y = Math.Min(enumSeg.Current.P1.Y, enumSeg.Current.P2.Y);
						max.Y = Math.Max(enumSeg.Current.P1.Y, enumSeg.Current.P2.Y);
						min.Z = Math.Min(enumSeg.Current.P1.Z, enumSeg.Current.P2.Z);
						max.Z = Math.Max(enumSeg.Current.P1.Z, enumSeg.Current.P2.Z);
						if (first)
						{
							minCoordinate.X = min.X;
							maxCoordinate.X = max.X;
							minCoordinate.Y = min.Y;
							maxCoordinate.Y = max.Y;
							minCoordinate.Z = min.Z;
							maxCoordinate.Z = max.Z;
							first = false;
						}
						else
						{
							if (min.X < minCoordinate.X)
								minCoordinate.X = min.X;
							if (min.Y < minCoordinate.Y)
								minCoordinate.Y = min.Y;
							if (min.Z < minCoordinate.Z)
								minCoordinate.Z = min.Z;

							if (max.X > maxCoordinate.X)
								maxCoordinate.X = max.X;
							if (max.Y > maxCoordinate.Y)
								maxCoordinate.Y = max.Y;
							if (max.Z > maxCoordinate.Z)
								maxCoordinate.Z = max.Z;
						}
					}
				}
			}

			centreRadius = getDistance(minCoordinate, maxCoordinate) / 2;
			centreCoordinate = new Vector3(minCoordinate.X + (maxCoordinate.X - minCoordinate.X) / 2, minCoordinate.Y + (maxCoordinate.Y - minCoordinate.Y) / 2, minCoordinate.Z + (maxCoordinate.Z - minCoordinate.Z) / 2);
		}


		/// <summary>
		/// The centre is the mean of the segment endpoints. The radius is the largest endpoint
		/// distance from it, compared as squared lengths and square-rooted once at the end.
		/// Example: endpoints (0,0,0), (2,0,0), (0,2,0), (2,2,0) give centre (1,1,0) and radius √2.
		/// </summary>
		public void ComputeBoundingSphere(out Vector3 centreCoordinate, out float centreRadius)
		{
			IEnumerator<Pair<bool, List<List<LineSegment>>>> e = this.Values.GetEnumerator();
			centreCoordinate = new Vector3(0, 0, 0);
			centreRadius = 0;
			int vertexStride = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.StrideSize;
			if (e.MoveNext())
			{
				if (e.Current.Value2[0][0].VertexType == VertexType.Absolute)
					vertexStride = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.StrideSize;
				else
					vertexStride = Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored.StrideSize;
			}
			else
				return;

			e.Reset();

			while (e.MoveNext())
			{
				List<List<LineSegment>>.Enumerator enumList = e.Current.Value2.GetEnumerator();
				while (enumList.MoveNext())
				{
					List<LineSegment>.Enumerator enumSeg = enumList.Current.GetEnumerator();
					while (enumSeg.MoveNext())
					{
						centreCoordinate += enumSeg.Current.P1;
						centreCoordinate += enumSeg.Current.P2;
					}
				}
			}

			centreCoordinate = centreCoordinate * (1f / ((Count) * 2));

			e.Reset();

			Vector3 temp = new Vector3(0, 0, 0);
			float length = 0;

			while (e.MoveNext())
			{
				List<List<LineSegment>>.Enumerator enumList = e.Current.Value2.GetEnumerator();
				while (enumList.MoveNext())
				{
					List<LineSegment>.Enumerator enumSeg = enumList.Current.GetEnumerator();
					while (enumSeg.MoveNext())
					{
						temp = enumSeg.Current.P1 - centreCoordinate;
						length = temp.LengthSq();
						if (length > centreRadius)
							centreRadius = length;
						temp = enumSeg.Current.P2 - centreCoordinate;
						length = temp.LengthSq();
						if (length > centreRadius)
							centreRadius = length;
					}
				}
			}

			centreRadius = (float)Math.Sqrt(centreRadius);
		}
		#endregion

		/// <summary>
		/// Drops both the segments and the region records of the layer, and forgets the open region
		/// if it belonged to that layer.
		/// </summary>
		public void RemoveLayer(string layer)
		{
			Remove(layer);
			Regions.Remove(layer);
			if (CurrentLayerRegion != null && CurrentLayerRegion.Value1 == layer)
				SetCurrentLayerRegion(null);
		}

		public void ClearLayerSegments(string layer)
		{
			// The layer is kept with its visibility and left with one empty batch to append to.
			this[layer].Value2.Clear();
			this[layer].Value2.Add(new List<LineSegment>());
			// Throws KeyNotFoundException if the layer was never added.
			if (this.Regions.ContainsKey(layer))
				this.Regions[layer].Clear();
			// The open region in this layer is forgotten because its start position referred to
			// segments that no longer exist.
			if (CurrentLayerRegion != null && CurrentLayerRegion.Value1 == layer)
				SetCurrentLayerRegion(null);
			OnDataChanged(this, EventArgs.Empty);
		}

		#region ICollection<LineSegmentBatch> Members

		/// <summary>
		/// Hides the dictionary's Clear so the vertex buffer is released and a rebuild is flagged.
		/// Regions is left as it is.
		/// </summary>
		public new void Clear()
		{
			destroyVertexBuffer();
			base.Clear();
			SetCurrentLayerRegion(null);
			OnDataChanged(this, EventArgs.Empty);
		}
		#endregion

		public bool Visible
		{
			get
			{
				return _visible;
			}
			set
			{
				_visible = value;
			}
		}

		/// <summary>
		/// Returns at once when no visible layer holds a segment. Otherwise it fills the buffer
		/// from the cached arrays and draws them as line lists.
		/// </summary>
		public void Render(Device device, bool viewChanged, ProjectionTransformation project)
		{
			if (this.Count == 0)
				return;

			#region Fill Vertex Buffer

			using (IEnumerator<Pair<bool, List<List<LineSegment>>>> e = this.Values.GetEnumerator())
			{
				if (e.MoveNext())
				{
					// FromReference segments take positions through the projection, so a view
					// change requires a rebuild for them even when no data changed.
					if (_requiresInitialise || (viewChanged && firstSegment().VertexType == VertexType.FromReference))
						initialiseVertexBuffer(device, project);

					int stride;
					stride = firstSegment().VertexType == VertexType.Absolute ? Microsoft.DirectX.Direct3D.CustomVertex.PositionColored.StrideSize : Microsoft.DirectX.Direct3D.CustomVertex.TransformedColored.StrideSize;

					// Despite the name, this is a segment count, compared below with array.Length
					// / 2, which is the number of lines in each array.
					int totalVertexCountOnDevice = this.Count;
					int totalVertexCount = 0;
					LockFlags lockFlag = LockFlags.Discard;

					GraphicsStream stream = null;

					bool first = true;
					bool send = false;
					bool overflow = false;

					int currentOffset = 0;
					int currentCount = 0;

					// Arrays are written in the order calculatePointsArray built them, each after
					// the previous one in the locked stream.
					System.Collections.IEnumerator arrayEnum = ((System.Array)_verticies).GetEnumerator();
					while (arrayEnum.MoveNext())
					{
						if (first)
						{
							first = false;
							stream = _vertexBuffer.Lock(0, 0, lockFlag);
						}

						System.Array array = (System.Array)arrayEnum.Current;

						// Writes the array only if it still fits in the buffer's remaining bytes;
						// otherwise the buffer is drawn and refilled below.
						if ((_vertexBuffer.SizeInBytes - (stream.Position + (array.Length * stride))) >= 0)
						{
							// Write memory
							stream.Write(array
								);

							totalVertexCount += array.Length / 2;
							// currentCount is the number of lines written since the last lock,
							// which is the primitive count DrawPrimitives takes; the offset stays
							// 0 in every call.
							currentCount += array.Length / 2;

							if (totalVertexCount == totalVertexCountOnDevice)
							{
								send = true;
							}
						}
						else
						{
							overflow = true;
						}

						// Draws when every segment has been written or when the next array did not
						// fit. drawWritten unlocks the buffer as part of drawing.
						if (send || overflow)
						{

							send = false;
							drawWritten(device, currentOffset, currentCount);

							if (overflow)
							{
								overflow = false;
								currentCount = 0;
								// After the partial draw the buffer is locked again with Discard,
								// and the array that did not fit is written from the start. If
								// that completes the total, it is drawn at once.
								stream = _vertexBuffer.Lock(0, 0, lockFlag);

								// Write memory
								stream.Write(array
								);

								totalVertexCount += array.Length / 2;
								currentCount += array.Length / 2;

								if (totalVertexCount == totalVertexCountOnDevice)
									drawWritten(device, currentOffset, currentCount);
							}
						}
					}
				}
			}
			#endregion
		}

		/// <summary>
		/// Unlocks the buffer and draws what was written to it since it was last locked.
		/// </summary>
		private void drawWritten(Device device, int currentOffset, int currentCount)
		{
			device.VertexFormat = getVertexFormat();
			device.SetStreamSource(0, _vertexBuffer, 0);
			_vertexBuffer.Unlock();

			try
			{
				device.DrawPrimitives(PrimitiveType.LineList, currentOffset, currentCount);
			}
			catch (InvalidCallException)
			{
			}
		}
	}
}
