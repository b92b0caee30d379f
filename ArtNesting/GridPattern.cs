/*
 * Models a sheet as a grid of square cells, each resolution units on a side, where true marks a
 * cell covered by a placed polygon, and searches it for empty rectangular blocks where a part of a
 * given size fits. AddShape marks cells, covering either the shape's whole bounding box or, in
 * detailed mode, only the cells the shape touches, and pushes out the firstEmptyX/firstEmptyY
 * frontier beyond which no cell is marked. Enumerate, CreateScanEnumerator, EnumerateGroup and
 * CreateRecursiveEnumerator turn a size into cell counts and lazily yield candidate corners in
 * sheet units, each paired with a flag telling whether width and height were swapped. AddShape
 * sets a shared flag that makes any enumerator in progress throw InvalidOperationException at its
 * next step. Cell squares, cell centres and per-size candidate lists are cached and reused across
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CydeDor;
using ArtNesting.GridPatternMembers;

namespace ArtNesting
{
    /// <summary>
    /// Represents a grid pattern over the sheet.
    /// It is used to define nesting areas by exclusion.
    /// Contains, for defined sizes and resolution values, cached information about list of free sought-after spaces.
    /// </summary>
    [Serializable]
    internal sealed class GridPattern
    {
        private bool m_detailed;
        /// <summary>
        /// Edge length of one cell in sheet units; every size-to-index and index-to-size conversion
        /// divides or multiplies by it.
        /// </summary>
        private double m_resolution;
        private double m_width;
        private double m_height;
        /// <summary>
        /// Indexed [column, row], so the first index follows X and the second follows Y; its
        /// dimensions are fixed by intialize.
        /// </summary>
        private bool[,] grid;
        /// <summary>
        /// Set by AddShape and cleared when an enumeration starts; volatile, so each read fetches
        /// the current value.
        /// </summary>
        private volatile bool enumeratorInvalidated;
        /// <summary>
        /// One past the highest column and row any shape has marked; every true cell lies below
        /// both, so scans and copies can stop at these bounds.
        /// </summary>
        private int firstEmptyX;
        private int firstEmptyY;
        /// <summary>
        /// Lazily filled caches of each cell's square and centre point, used only by the detailed
        /// overlap test.
        /// </summary>
        private PolygonShape[,] gridSquares;
        private DPoint2D[,] midPoints;
        /// <summary>
        /// When true, iterateFreeSpaces returns its positions ordered by row first instead of by
        /// column first.
        /// </summary>
        private bool downwards;
        /// <summary>
        /// Keyed by "width height" in cells; for each start column it holds ascending start rows,
        /// and FindFreeSpace prunes these lists in place.
        /// </summary>
        private Dictionary<string, List<List<int>>> candidatesMaps = new Dictionary<string, List<List<int>>>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="resolution"></param>
        /// <param name="detailed"></param>
        /// <param name="downwards"></param>
        public GridPattern(double width, double height, double resolution, bool detailed, bool downwards)
        {
            m_resolution = resolution;
            m_detailed = detailed;
            m_width = width;
            m_height = height;
            this.downwards = downwards;
            // Must run after the fields above are set, because it sizes the arrays from m_width,
            // m_height and m_resolution.
            intialize();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="g"></param>
        internal GridPattern(GridPattern g)
        {
            m_detailed = g.m_detailed;
            m_resolution = g.m_resolution;
            m_width = g.m_width;
            m_height = g.m_height;
            firstEmptyX = g.firstEmptyX;
            firstEmptyY = g.firstEmptyY;
            grid = new bool[g.grid.GetLength(0), g.grid.GetLength(1)];
            downwards = g.downwards;
            // Only the rectangle below the frontier is copied; markArea raises the frontier past
            // every cell it marks, so the source has no true cell outside it.
            for (int i = 0; i < firstEmptyX; ++i)
            {
                for (int j = 0; j < firstEmptyY; ++j)
                {
                    grid[i, j] = g.grid[i, j];
                }
            }

            // Each slot takes the same cached entry as the source; the arrays themselves are new,
            // so later lazy filling affects only this grid.
            gridSquares = new PolygonShape[g.gridSquares.GetLength(0), g.gridSquares.GetLength(1)];
            for (int i = 0; i < gridSquares.GetLength(0); ++i)
            {
                for (int j = 0; j < gridSquares.GetLength(1); ++j)
                {
                    gridSquares[i, j] = g.gridSquares[i, j];
                }
            }

            midPoints = new DPoint2D[g.midPoints.GetLength(0), g.midPoints.GetLength(1)];
            for (int i = 0; i < midPoints.GetLength(0); ++i)
            {
                for (int j = 0; j < midPoints.GetLength(1); ++j)
                {
                    midPoints[i, j] = g.midPoints[i, j];
                }
            }

            // The lists are rebuilt one by one because FindFreeSpace removes entries from them,
            // and sharing them would let pruning on one grid change the other.
            foreach (KeyValuePair<string, List<List<int>>> candidatesMap in g.candidatesMaps)
            {
                List<List<int>> candidatesListArray = new List<List<int>>();
                candidatesMaps.Add(candidatesMap.Key, candidatesListArray);
                foreach (var candidateList in candidatesMap.Value)
                {
                    List<int> candidatesList = new List<int>();
                    candidatesListArray.Add(candidatesList);
                    candidatesList.AddRange(candidateList);
                }
            }
        }

        /// <summary>
        /// Returns a bitmap representation.
        /// </summary>
        /// <returns></returns>
        public Bitmap ToBitmap()
        {
            Bitmap ret = new Bitmap(grid.GetLength(0), grid.GetLength(1));
            for (int i = 0; i < grid.GetLength(0); ++i)
            {
                for (int j = 0; j < grid.GetLength(1); ++j)
                {
                    // Rows are flipped so row 0 ends up at the bottom of the image; occupied cells
                    // are black.
                    ret.SetPixel(i, grid.GetLength(1) - j - 1, grid[i, j] ? Color.Black : Color.White);
                }
            }
            return ret;
        }


        /// <summary>
        /// Returns true if detailed
        /// </summary>
        /// <returns></returns>
        public bool IsDetailed()
        {
            return m_detailed;
        }

        /// <summary>
        /// Returns the resolution
        /// </summary>
        /// <returns></returns>
        public double GetResolution()
        {
            return m_resolution;
        }

        /// <summary>
        /// Returns a list of index arrays for a given size
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private List<List<int>> GetCandidatesMap(int width, int height)
        {
            // For example, a 3 by 2 cell request uses the key "3 2".
            string key = width + " " + height;
            if (!candidatesMaps.ContainsKey(key))
            {
                List<List<int>> candidatesListArray = new List<List<int>>();
                candidatesMaps.Add(key, candidatesListArray);
                // One list per column where a block of this width still fits; on a 5-column grid
                // with width 2 that gives lists for columns 0 through 3.
                for (int i = 0; i <= grid.GetLength(0) - width; i++)
                {
                    List<int> candidatesList = new List<int>();
                    candidatesListArray.Add(candidatesList);
                    for (int j = 0; j <= grid.GetLength(1) - height; j++)
                    {
                        // Only the start cell is tested here, and only once, when the key is first
                        // requested; FindFreeSpace later checks the whole block and removes what
                        // fails.
                        if (!grid[i, j])
                        {
                            candidatesList.Add(j);
                        }
                    }
                }
            }
            return candidatesMaps[key];
        }
        /// <summary>
        /// Initializes grid.
        /// </summary>
        private void intialize()
        {
            // Partial cells are dropped by truncation: width 1005 at resolution 10 gives 100
            // columns.
            int width = getXFromSize(m_width);
            int height = getYFromSize(m_height);
            grid = new bool[width, height];
            gridSquares = new PolygonShape[width, height];
            midPoints = new DPoint2D[width, height];
        }
        /// <summary>
        /// Marks grid positions for each shape.
        /// </summary>
        /// <param name="polygons"></param>
        private void markArea(ICollection<PolygonShape> polygons)
        {
            PolygonShape lastPolygon = null;
            // Each polygon is marked on its own, and the frontier grows with each one.
            foreach (PolygonShape polygon in polygons)
            {
                lastPolygon = polygon;
                markArea(lastPolygon);
            }
        }
        /// <summary>
        /// Checks whether a grid cell intersects a single shape.
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private bool inBounds(PolygonShape polygon, int x, int y)
        {
            // Indices outside the grid never count as touching, so callers may probe past the
            // edges.
            if (x >= midPoints.GetLength(0)
                || y >= midPoints.GetLength(1)
                || x < 0
                || y < 0)
            {
                return false;
            }
            // The cheap centre test runs first, so the cell's square is built and compared only
            // when the centre lies outside the polygon.
            if (polygon.Contains(getOrCreateMidpoint(x, y)))
            {
                return true;
            }
            PolygonShape square = getOrCreateSquare(x, y);
            return polygon.Overlaps(square);
        }
        /// <summary>
        /// Create / get a grid sampling point
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private DPoint2D getOrCreateMidpoint(int x, int y)
        {
            DPoint2D point = midPoints[x, y];
            if (null == (object)point)
            {
                // Centre of the cell: with resolution 10, index 3 gives 35.
                point = midPoints[x, y] = new DPoint2D(getXFromIndexCenter(x), getYFromIndexCenter(y));
            }
            return point;
        }
        /// <summary>
        /// Get / Create a grid square
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private PolygonShape getOrCreateSquare(int x, int y)
        {
            PolygonShape square = gridSquares[x, y];
            if (null == square)
            {
                // Corners run from the lower-left around to the upper-left of the cell; with
                // resolution 10, x index 3 spans 30 to 40.
                square = gridSquares[x, y] = new PolygonShape(new[]
                {
                    getXFromIndex(x),
                    getXFromIndex(x + 1),
                    getXFromIndex(x + 1),
                    getXFromIndex(x),
                }, new[]
                {
                    getYFromIndex(y),
                    getYFromIndex(y),
                    getYFromIndex(y + 1),
                    getYFromIndex(y + 1),
                }, new double[4], 4
                    );
            }
            return square;
        }
        /// <summary>
        /// Actual Marking.
        /// </summary>
        /// <param name="polygon"></param>
        private void markArea(PolygonShape polygon)
        {
            Bounds bounds = polygon.GetBounds();
            // With resolution 10, XMin 25 and XMax 58 cover columns 2 through 5.
            int xPosMax = getXFromSize(bounds.XMax);
            if (xPosMax >= grid.GetLength(0))
            {
                xPosMax = grid.GetLength(0) - 1;
            }
            int yPosMax = getYFromSize(bounds.YMax);
            if (yPosMax >= grid.GetLength(1))
            {
                yPosMax = grid.GetLength(1) - 1;
            }
            // The frontier is raised from the clamped maximum, so it never grows beyond the grid's
            // dimensions.
            firstEmptyX = Math.Max(firstEmptyX, xPosMax + 1);
            firstEmptyY = Math.Max(firstEmptyY, yPosMax + 1);
            int xPosMin = getXFromSize(bounds.XMin);
            // A negative bound becomes index 0 or -1 through truncation toward zero (-15 gives
            // -1), and is then clamped to 0.
            if (xPosMin < 0)
            {
                xPosMin = 0;
            }
            int yPosMin = getYFromSize(bounds.YMin);
            if (yPosMin < 0)
            {
                yPosMin = 0;
            }
            // If the shape lies entirely past the grid, the minimum exceeds the clamped maximum
            // and nothing is marked, although the frontier still moves to the edge.
            for (int i = xPosMin; i <= xPosMax; i++)
            {
                for (int j = yPosMin; j <= yPosMax; j++)
                {
                    // An ArgumentOutOfRangeException raised while testing a cell is reported as
                    // NotOnSheetException.
                    try
                    {
                        // In coarse mode every cell in the bounding box is marked; in detailed
                        // mode only cells whose centre lies inside the polygon or whose square
                        // overlaps it.
                        if (!m_detailed)
                        {
                            grid[i, j] = true;
                        }
                        else if (inBounds(polygon, i, j))
                        {
                            grid[i, j] = true;
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // if this is raised, a plate is not on the written sheet.
                        throw new NotOnSheetException();
                    }
                }
            }
        }
        /// <summary>
        /// Converts size to index
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private int getXFromSize(double size)
        {
            // The cast truncates toward zero, so 58 at resolution 10 gives 5 and -15 gives -1.
            return (int)(size / m_resolution);
        }
        /// <summary>
        /// Converts index to size
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private double getXFromIndex(int index)
        {
            return index * m_resolution;
        }
        /// <summary>
        /// Converts index to size
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private double getXFromIndexCenter(int index)
        {
            // Adds half a cell so the point sits at the cell's centre instead of its lower edge.
            return index * m_resolution + m_resolution / 2;
        }

        /// <summary>
        /// Converts size to index
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private int getYFromSize(double size)
        {
            return (int)(size / m_resolution);
        }

        /// <summary>
        /// Converts index to size
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private double getYFromIndex(int index)
        {
            return index * m_resolution;
        }

        /// <summary>
        /// Converts index to size
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private double getYFromIndexCenter(int index)
        {
            return index * m_resolution + m_resolution / 2;
        }

        /// <summary>
        /// Iterates through free spaces
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private IEnumerable<Point> iterateFreeSpaces(int width, int height)
        {
            // The first pass gathers candidate start cells column by column, and the second pass
            // drops candidates that are not supported from below or that overlap marks.
            List<Point> freeSpaces = new List<Point>();
            // Columns past the frontier are all empty, so the column at the frontier is the last
            // one worth trying.
            for (int i = 0; i <= firstEmptyX && i <= grid.GetLength(0) - width; i++)
            {
                // yMin is the last occupied row seen in this column; yReady is the last row where
                // the column to the left is occupied, and in column 0 it is every row, because the
                // sheet edge counts as a neighbour.
                int yMin = -1;
                int yReady = -1;
                for (int j = 0; j <= firstEmptyY && j < grid.GetLength(1); j++)
                {
                    if (i == 0 || grid[i - 1, j])
                    {
                        yReady = j;
                    }
                    // The row at the frontier is empty in every column, and no later row would add
                    // new candidates.
                    if (j == firstEmptyY)
                    {
                        // Special case for last space
                        if (yReady > yMin && j - yReady < height)
                        {
                            // Adds each start row from max(yMin + 1, j - height + 1) up to j,
                            // limited so the block still fits under the top of the grid.
                            for (int k = Math.Max(yMin + 1, j - height + 1); k <= j && k <= grid.GetLength(1) - height; ++k)
                            {
                                freeSpaces.Add(new Point(i, k));
                            }
                        }
                    }
                    else if (grid[i, j])
                    {
                        // An occupied cell resets the free run that starts above it.
                        yMin = j;
                    }
                    else if (j - yMin >= height && j - yReady < height)
                    {
                        // Rows yMin+1 to j give j - yMin free cells, enough for the block, and a
                        // left neighbour lies within the block's rows; for example, with height 3
                        // and yMin 0, row 3 adds a start at row 1.
                        freeSpaces.Add(new Point(i, j - height + 1));
                    }
                }
            }
            // Relies on the list being ordered by column and then row, which the first pass
            // produces, so points of one column sit together.
            for (int i = 0; i < freeSpaces.Count; )
            {
                Point point = freeSpaces[i];
                bool unoccupied = true;
                bool xBordered = false;
                // The block's bottom row must be clear, and at least one of its cells must rest on
                // row 0 or on an occupied cell.
                for (int x = point.X; x < point.X + width && x <= firstEmptyX; x++)
                {
                    if (grid[x, point.Y])
                    {
                        unoccupied = false;
                        break;
                    }
                    if (point.Y == 0 || grid[x, point.Y - 1])
                    {
                        xBordered = true;
                    }
                }
                if (unoccupied && xBordered)
                {
                    bool maxHeight = true;
                    int lastEmptyYs = point.Y;
                    // Checks the block's upper rows from the second column onward; any mark makes
                    // maxHeight false and stops the scan.
                    for (int y = point.Y + 1; y < firstEmptyY && y < point.Y + height; y++)
                    {
                        for (int x = point.X + 1; x < firstEmptyX && x < point.X + width; x++)
                        {
                            if (grid[x, y])
                            {
                                maxHeight = false;
                                break;
                            }
                        }
                        if (!maxHeight)
                        {
                            break;
                        }
                        lastEmptyYs = y;
                    }
                    // A clear block keeps the point, and same-column points starting within its
                    // height are then dropped as overlapping it; for example, height 3 at row 1
                    // removes starts at rows 2 and 3.
                    if (maxHeight)
                    {
                        i++;
                        lastEmptyYs = point.Y + height - 1;
                    }
                    // When a mark was found, the current point is still at index i and so is
                    // removed by the loop below, together with later starts up to one row past the
                    // last clear row.
                    int maxEmptyY = maxHeight ? lastEmptyYs : lastEmptyYs + 1;
                    // Remove all upper points of same X
                    while (i < freeSpaces.Count && freeSpaces[i].X == point.X && freeSpaces[i].Y <= maxEmptyY)
                    {
                        freeSpaces.RemoveAt(i);
                    }
                }
                else
                {
                    // Points that are blocked or have no support below are discarded.
                    freeSpaces.RemoveAt(i);
                }
            }
            // Reorders by row and then column, so the lowest positions come first.
            if (downwards)
            {
                freeSpaces.Sort(ComparePointsY);
            }
            // The list is built in full before it is returned, so the result reflects the grid at
            // the moment of the call.
            return freeSpaces;
        }

        /// <summary>
        /// Iterates through all entirely free blocks of the given size,
        /// starting from the top-right corner of the grid.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private IEnumerable<Point> optimisedIterateFreeSpaces(int width, int height)
        {
            // Scans from the highest column and row toward the origin and yields lazily, so the
            // first result is the top-right-most block that is fully free.
            for (int i = grid.GetLength(0) - width; i >= 0; i--)
            {
                for (int j = grid.GetLength(1) - height; j >= 0; j--)
                {
                    bool empty = true;
                    // Every cell of the block is tested; the inner break ends a column and the
                    // empty test on the outer loop stops the rest.
                    for (int x = 0; empty && x < width; x++)
                    {
                        for (int y = 0; y < height; y++)
                        {
                            if (grid[i + x, j + y])
                            {
                                empty = false;
                                break;
                            }
                        }
                    }
                    if (empty)
                    {
                        yield return new Point(i, j);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first free space of the given size.
        /// Candidate positions found to be occupied are removed from the cached candidates map.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Point? FindFreeSpace(int width, int height)
        {
            // These lists persist between calls, so entries removed here stay removed for later
            // searches of the same size.
            List<List<int>> itMap = GetCandidatesMap(width, height);
            for (int x0 = 0; x0 < itMap.Count; ++x0)
            {
                List<int> candidatesList = itMap[x0];
                while (candidatesList.Count > 0)
                {
                    // The lowest remaining start row in this column is tried first, so the result
                    // is the first free block in column-then-row order.
                    int y0 = candidatesList[0];
                    bool occupied = false;
                    // Cells beyond the frontier are never marked, so the check stops there.
                    for (int x = x0; !occupied && x < firstEmptyX && x < x0 + width; ++x)
                    {
                        for (int y = y0; y < firstEmptyY && y < y0 + height; ++y)
                        {
                            if (grid[x, y])
                            {
                                // Every start row from y0 to y places row y inside the block, so
                                // those starts all hit the occupied cell.
                                while (candidatesList.Count > 0 && candidatesList[0] <= y)
                                {
                                    candidatesList.RemoveAt(0);
                                }
                                // Starts in columns x0+1 to x with rows y0 to y also cover cell
                                // (x, y), so they are removed from those columns too.
                                for (int x1 = x0 + 1; x1 <= x && x1 < itMap.Count; ++x1)
                                {
                                    int j = 0;
                                    while (j < itMap[x1].Count && itMap[x1][j] < y0)
                                    {
                                        j++;
                                    }
                                    while (j < itMap[x1].Count && itMap[x1][j] <= y)
                                    {
                                        itMap[x1].RemoveAt(j);
                                    }
                                }
                                occupied = true;
                                break;
                            }
                        }
                    }
                    if (!occupied)
                    {
                        // The returned start is left in its list, so the same point can be
                        // returned again by a later call.
                        return new Point(x0, y0);
                    }
                }
            }
            // Null means no column has a remaining start whose block is clear.
            return null;
        }
        /// <summary>
        /// Marks area of the given shape as occupied.
        /// </summary>
        /// <param name="polygon"></param>
        public void AddShape(PolygonShape polygon)
        {
            // The flag is set before marking, so a running enumerator sees the change at its next
            // step.
            enumeratorInvalidated = true;
            markArea(polygon);
        }
        /// <summary>
        /// Enumerates free spaces for the given size.
        /// </summary>
        /// <param name="size"></param>
        /// <param name="penaliseSides"></param>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<DPoint2D, bool>> Enumerate(Bounds size, bool penaliseSides)
        {
            // Cleared at call time; CreateScanEnumerator does not clear the flag itself, so a
            // direct call made after AddShape would throw after its first result.
            enumeratorInvalidated = false;
            // One cell is added after truncation: a span of 25 at resolution 10 gives 3 cells.
            int width = getXFromSize(size.XMax - size.XMin) + 1;
            int height = getYFromSize(size.YMax - size.YMin) + 1;
            return CreateScanEnumerator(width, height, penaliseSides);
        }
        /// <summary>
        /// Returns the first free space of the given size and, if requested, the first free space of the rotated size.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="penaliseSides"></param>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<DPoint2D, bool>> CreateScanEnumerator(int width, int height, bool penaliseSides)
        {
            // As an iterator, this body only starts on the first MoveNext, so the free-space
            // search runs then and not when the method is called.
            IEnumerator<Point> forward = iterateFreeSpaces(width, height).GetEnumerator();
            if (forward.MoveNext())
            {
                Point point = forward.Current;
                // The cell index is turned into the sheet coordinates of the cell's lower corner;
                // false means the size was not swapped.
                yield return new KeyValuePair<DPoint2D, bool>(new DPoint2D(getXFromIndex(point.X), getYFromIndex(point.Y)), false);
            }
            // This point is reached only after the consumer resumes, so a shape added in between
            // causes the throw.
            if (enumeratorInvalidated)
            {
                throw new InvalidOperationException();
            }
            if (penaliseSides)
            {
                // Searches again with width and height swapped and reports that result with true.
                IEnumerator<Point> reverse = iterateFreeSpaces(height, width).GetEnumerator();
                if (reverse.MoveNext())
                {
                    Point point = reverse.Current;
                    yield return new KeyValuePair<DPoint2D, bool>(new DPoint2D(getXFromIndex(point.X), getYFromIndex(point.Y)), true);
                }
                if (enumeratorInvalidated)
                {
                    throw new InvalidOperationException();
                }
            }
        }
        /// <summary>
        /// Iterates free spaces of the given group
        /// </summary>
        /// <param name="group"></param>
        /// <param name="penaliseSides"></param>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<DPoint2D, bool>> EnumerateGroup(PolygonGroup group, bool penaliseSides)
        {
            Bounds size = group.ComputeBounds();
            int width = getXFromSize(size.XMax - size.XMin) + 1;
            int height = getYFromSize(size.YMax - size.YMin) + 1;
            // Clearance converted to cells plus one gives the number of shrink levels, capped at
            // half the smaller side using integer division.
            int itGridSize = 1 + getXFromSize(group.ComputeMaxClearance());
            // For example, 10 by 6 cells with clearance 25 at resolution 10 gives min(3, 3) = 3
            // levels: 10 by 6, 9 by 5 and 8 by 4; a side of 1 gives a cap of 0 and no results.
            int maxSize = Math.Min(width, height)/2;
            if (itGridSize > maxSize)
            {
                itGridSize = maxSize;
            }
            return CreateRecursiveEnumerator(width, height, penaliseSides, 1, itGridSize);
        }
        /// <summary>
        /// Returns the first free space of the given size (and of the rotated size if requested),
        /// then repeats with sizes shrunk by one cell until the depth limit is reached.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="penaliseSides"></param>
        /// <param name="minSpace"></param>
        /// <param name="maxSpace"></param>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<DPoint2D, bool>> CreateRecursiveEnumerator(int width, int height, bool penaliseSides, int minSpace, int maxSpace)
        {
            // Runs on the first MoveNext of each level, nested ones included, not when the method
            // is called.
            enumeratorInvalidated = false;
            // Recursion ends when a side reaches zero or minSpace passes maxSpace, so each level
            // yields at most two results.
            if (width > 0 && height > 0 && minSpace <= maxSpace)
            {
                // Uses the exhaustive top-right-first scan instead of iterateFreeSpaces.
                IEnumerator<Point> forward = optimisedIterateFreeSpaces(width, height).GetEnumerator();
                if (forward.MoveNext())
                {
                    Point point = forward.Current;
                    yield return new KeyValuePair<DPoint2D, bool>(new DPoint2D(getXFromIndex(point.X), getYFromIndex(point.Y)), false);
                }
                if (enumeratorInvalidated)
                {
                    throw new InvalidOperationException();
                }
                if (penaliseSides)
                {
                    // The swapped size is searched without an invalidation check of its own; the
                    // check after this block covers it.
                    IEnumerator<Point> reverse = optimisedIterateFreeSpaces(height, width).GetEnumerator();
                    if (reverse.MoveNext())
                    {
                        Point point = reverse.Current;
                        yield return new KeyValuePair<DPoint2D, bool>(new DPoint2D(getXFromIndex(point.X), getYFromIndex(point.Y)), true);
                    }
                }
                if (enumeratorInvalidated)
                {
                    throw new InvalidOperationException();
                }
                // The next level shrinks both sides by one cell and is drained completely through
                // this enumerator.
                var it = CreateRecursiveEnumerator(width - 1, height - 1, penaliseSides, minSpace + 1, maxSpace);
                while (it.MoveNext())
                {
                    yield return it.Current;
                }
            }
        }

        /// <summary>
        /// Comparator: Compares two points
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int ComparePointsY(Point a, Point b)
        {
            // Orders by row first and breaks ties by column, so lower positions sort ahead of
            // higher ones.
            int diff = a.Y.CompareTo(b.Y);
            if (diff == 0)
            {
                return a.X.CompareTo(b.X);
            }
            return diff;
        }
    }
}
