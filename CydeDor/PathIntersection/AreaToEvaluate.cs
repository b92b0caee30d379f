/*
 * Finds a point inside one rectangular cell where two 2D values match in both components, and
 * turns that point into a pair of lengths. The cell is treated as a unit square. Its x is the
 * fraction along the bottom range and its y is the fraction along the left range, and each value
 * is taken to vary linearly between its two end values. getAnswerForLeftSide solves for the X
 * components and getAnswerForBottomSide for the Y components. Each gives nothing, the whole
 * square, a corner, or a line segment. GetMinimumZeroPoint merges both with AreaAnswer.Combine and
 * converts one point of the result back to lengths.
 */
using System;

namespace CydeDor.PathIntersection
{
    /// <summary>
    /// Holds a cell's inputs as public fields and keeps no other state. Callers set every field
    /// before calling GetMinimumZeroPoint, which only reads them.
    /// </summary>
    public class AreaToEvaluate
    {
        /// <summary>
        /// Length where the left range begins. The returned leftLength is this value plus
        /// LengthOfLeftSide times the chosen y fraction.
        /// </summary>
        public double StartingLengthOnLeft;
        /// <summary>
        /// Length where the bottom range begins. The returned rightLength is this value plus
        /// LengthOfBottomSide times the chosen x fraction.
        /// </summary>
        public double StartingLengthOnBottom;
        /// <summary>
        /// Scales the y fraction to a length and weights y in the DescendingLine comparison. With
        /// StartingLengthOnLeft 10 and this value 4, y 0.25 gives leftLength 11.
        /// </summary>
        public double LengthOfLeftSide;
        /// <summary>
        /// Scales the x fraction to a length and weights x in the DescendingLine comparison. With
        /// StartingLengthOnBottom 3 and this value 2, x 0.5 gives rightLength 4.
        /// </summary>
        public double LengthOfBottomSide;
        /// <summary>
        /// Value at y = 0. Its X is compared in getAnswerForLeftSide and its Y in
        /// getAnswerForBottomSide.
        /// </summary>
        public Vector2D StartingValueOnLeftSide;
        /// <summary>
        /// Value at y = 1. The solvers interpolate linearly between this value and
        /// StartingValueOnLeftSide.
        /// </summary>
        public Vector2D EndingValueOnLeftSide;
        /// <summary>
        /// Value at x = 0, matched against the left-range values component by component.
        /// </summary>
        public Vector2D StartingValueOnBottomSide;
        /// <summary>
        /// Value at x = 1. Its difference from StartingValueOnBottomSide is the denominator of
        /// every x fraction.
        /// </summary>
        public Vector2D EndingValueOnBottomSide;
        /// <summary>
        /// Settles a DescendingLine tie, where both segment ends give the same weighted length
        /// offset. ToLeft takes the segment's start, the end nearer x = 0; any other value takes
        /// its end.
        /// </summary>
        public BiasType LengthBiasType;

        /// <summary>
        /// Returns true with the lengths of one matching point, or false with both lengths 0 when
        /// the two components never match at the same point. For the whole square and for
        /// horizontal, vertical and ascending lines, it takes the point with the smallest x and y
        /// the shape allows. For a descending segment it takes whichever end has the smaller
        /// weighted offset.
        /// </summary>
        public bool GetMinimumZeroPoint(out double leftLength, out double rightLength)
        {
            // Solution set for the X components alone, in unit-square coordinates.
            AreaAnswer ansForLeft = getAnswerForLeftSide();
            // Solution set for the Y components alone, in the same coordinates.
            AreaAnswer ansForBottom = getAnswerForBottomSide();
            // Combine merges the two per-component answers into one, and its AnswerType selects
            // the conversion branch below.
            AreaAnswer ans = AreaAnswer.Combine(ansForLeft, ansForBottom);

            switch (ans.AnswerType)
            {
                // Every point matches, so the corner at x 0, y 0 is used and the starting lengths
                // come back unchanged.
                case AreaAnswer.Type.Complete:
                    leftLength = StartingLengthOnLeft;
                    rightLength = StartingLengthOnBottom;
                    return true;
                // The line's y is fixed in StartingLocation.Y, and x = 0 is taken so rightLength
                // stays at its start. Example: StartingLengthOnLeft 10, LengthOfLeftSide 4 and y
                // 0.5 give leftLength 12.
                case AreaAnswer.Type.HorizontalLine:
                    leftLength = StartingLengthOnLeft + LengthOfLeftSide * ans.StartingLocation.Y;
                    rightLength = StartingLengthOnBottom;
                    return true;
                // The line's x is fixed in StartingLocation.X, and y = 0 is taken so leftLength
                // stays at the start of the left range.
                case AreaAnswer.Type.VerticalLine:
                    leftLength = StartingLengthOnLeft;
                    rightLength = StartingLengthOnBottom + LengthOfBottomSide * ans.StartingLocation.X;
                    return true;
                // StartingLocation is the top-left end and EndingLocation the bottom-right end.
                // The weighted offset y·LengthOfLeftSide + x·LengthOfBottomSide is linear along
                // the segment, so its smallest value lies at one of these two ends.
                case AreaAnswer.Type.DescendingLine:
                    // Offset at the start. With LengthOfLeftSide 4, LengthOfBottomSide 2 and start
                    // (0, 0.5), leftE is 2.
                    double leftE = ans.StartingLocation.Y * this.LengthOfLeftSide + ans.StartingLocation.X * this.LengthOfBottomSide;
                    // Offset at the end. With end (1, 0) and the same lengths, rightE is also 2,
                    // an exact tie.
                    double rightE = ans.EndingLocation.Y * this.LengthOfLeftSide + ans.EndingLocation.X * this.LengthOfBottomSide;
                    // Exact floating-point equality, so only identical sums reach the bias rule.
                    if (leftE == rightE)
                    {
                        // ToLeft keeps the start, the end nearer x = 0 and higher in y.
                        if (this.LengthBiasType == BiasType.ToLeft)
                        {
                            leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.StartingLocation.Y;
                            rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.StartingLocation.X;
                            return true;
                        }
                        else
                        {
                            // Any other bias takes the end, the one nearer x = 1 and lower in y.
                            leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.EndingLocation.Y;
                            rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.EndingLocation.X;
                            return true;
                        }
                    }
                    else if (leftE < rightE)
                    {
                        leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.StartingLocation.Y;
                        rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.StartingLocation.X;
                        return true;
                    }
                    else
                    {
                        // rightE is smaller, so the bottom-right end is converted.
                        leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.EndingLocation.Y;
                        rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.EndingLocation.X;
                        return true;
                    }
                // Both builders place an ascending segment's StartingLocation at its lower-left
                // end. There x and y are no larger than at the end, so no comparison is needed.
                case AreaAnswer.Type.AscendingLine:
                    leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.StartingLocation.Y;
                    rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.StartingLocation.X;
                    return true;
                // A single touching corner, read from CornerLocation rather than StartingLocation.
                // For corner (1, 0), leftLength is StartingLengthOnLeft and rightLength is
                // StartingLengthOnBottom + LengthOfBottomSide.
                case AreaAnswer.Type.CornerPoint:
                    leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.CornerLocation.Y;
                    rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.CornerLocation.X;
                    return true;
                // Neither builder in this class sets Point, so this branch handles a PointLocation
                // produced by Combine.
                case AreaAnswer.Type.Point:
                    leftLength = this.StartingLengthOnLeft + this.LengthOfLeftSide * ans.PointLocation.Y;
                    rightLength = this.StartingLengthOnBottom + this.LengthOfBottomSide * ans.PointLocation.X;
                    return true;
                // No point satisfies both components, and false tells the caller the zeroed
                // lengths carry no meaning.
                case AreaAnswer.Type.Empty:
                    leftLength = 0;
                    rightLength = 0;
                    return false;
            }

            // Reached only for an AnswerType outside the eight cases handled above.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Solves StartingValueOnLeftSide.X + (EndingValueOnLeftSide.X −
        /// StartingValueOnLeftSide.X)·y = StartingValueOnBottomSide.X + (EndingValueOnBottomSide.X
        /// − StartingValueOnBottomSide.X)·x over the unit square. It splits on whether the left X
        /// is constant, rising or falling, then the same for the bottom X, giving nine cases. In
        /// each case it first rejects value ranges that do not overlap, then returns a corner where
        /// they touch at only one end, and otherwise finds where the match line crosses the
        /// square's edges.
        /// </summary>
        private AreaAnswer getAnswerForLeftSide()
        {
            // Each branch sets AnswerType and, for lines and corners, the location fields that
            // GetMinimumZeroPoint reads for that type.
            AreaAnswer ans = new AreaAnswer();
            // Left X is constant, so any match is independent of y: the whole square, nothing, or
            // a vertical line.
            if (this.StartingValueOnLeftSide.X == this.EndingValueOnLeftSide.X)
            {
                // Both X are constant: every point matches when the two constants are equal, none
                // when they differ.
                if (this.StartingValueOnBottomSide.X == this.EndingValueOnBottomSide.X)
                {
                    if (this.StartingValueOnLeftSide.X == this.StartingValueOnBottomSide.X)
                    {
                        ans.AnswerType = AreaAnswer.Type.Complete;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                }
                else if (this.StartingValueOnBottomSide.X < this.EndingValueOnBottomSide.X)
                {
                    // Bottom X rising: the constant left X must lie in
                    // [StartingValueOnBottomSide.X, EndingValueOnBottomSide.X] or nothing matches.
                    if (this.StartingValueOnLeftSide.X < this.StartingValueOnBottomSide.X || this.StartingValueOnLeftSide.X > this.EndingValueOnBottomSide.X)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.VerticalLine;
                        // The x where the bottom X reaches the left constant. Left 3 against
                        // bottom 1 to 5 gives 0.5, a vertical line from (0.5, 0) to (0.5, 1).
                        double percent = (this.StartingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                        // The range check already places the fraction in [0, 1]. Clamping keeps
                        // rounding from pushing it just outside.
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 0);
                        ans.EndingLocation = new Vector2D(percent, 1);
                    }
                }
                else
                {
                    // Bottom X falling swaps the bounds to [EndingValueOnBottomSide.X,
                    // StartingValueOnBottomSide.X]. The fraction formula stays the same because
                    // numerator and denominator both change sign.
                    if (this.StartingValueOnLeftSide.X > this.StartingValueOnBottomSide.X || this.StartingValueOnLeftSide.X < this.EndingValueOnBottomSide.X)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.VerticalLine;
                        // Left 3 against bottom 5 to 1 gives (3 − 5) / (1 − 5) = 0.5.
                        double percent = (this.StartingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 0);
                        ans.EndingLocation = new Vector2D(percent, 1);
                    }
                }
            }
            else if (this.StartingValueOnLeftSide.X < this.EndingValueOnLeftSide.X)
            {
                // Left X rising. With the bottom X constant, any match is a horizontal line.
                if (this.StartingValueOnBottomSide.X == this.EndingValueOnBottomSide.X)
                {
                    // The bottom constant must lie within [StartingValueOnLeftSide.X,
                    // EndingValueOnLeftSide.X] to be reached at some y.
                    if (this.StartingValueOnBottomSide.X < this.StartingValueOnLeftSide.X || this.StartingValueOnBottomSide.X > this.EndingValueOnLeftSide.X)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.HorizontalLine;
                        // The y where the left X reaches the bottom constant. Left 0 to 10 against
                        // bottom 4 gives 0.4, the line from (0, 0.4) to (1, 0.4).
                        double percent = (this.StartingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(0, percent);
                        ans.EndingLocation = new Vector2D(1, percent);

                    }
                }
                else if (this.StartingValueOnBottomSide.X < this.EndingValueOnBottomSide.X)
                {
                    // Both rising, so y must grow with x and any match is an ascending segment.
                    // Disjoint ranges [StartingValueOnLeftSide.X, EndingValueOnLeftSide.X] and
                    // [StartingValueOnBottomSide.X, EndingValueOnBottomSide.X] give Empty.
                    if (this.EndingValueOnLeftSide.X < this.StartingValueOnBottomSide.X || this.EndingValueOnBottomSide.X < this.StartingValueOnLeftSide.X)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else if (this.EndingValueOnLeftSide.X == this.StartingValueOnBottomSide.X)
                    {
                        // The left range ends exactly where the bottom range begins, so only the
                        // top-left corner (0, 1) matches.
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = new Vector2D(0, 1);
                    }
                    else if (this.EndingValueOnBottomSide.X == this.StartingValueOnLeftSide.X)
                    {
                        // The bottom range ends exactly where the left range begins, so only the
                        // bottom-right corner (1, 0) matches.
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = new Vector2D(1, 0);
                    }
                    else
                    {
                        // The ranges overlap over an interval. The segment is traced from its
                        // lower-left end to its upper-right end.
                        ans.AnswerType = AreaAnswer.Type.AscendingLine;
                        // Equal first values put the start at the origin.
                        if (this.StartingValueOnBottomSide.X == this.StartingValueOnLeftSide.X)
                        {
                            ans.StartingLocation = Vector2D.Zero;
                        }
                        else if (this.StartingValueOnLeftSide.X < this.StartingValueOnBottomSide.X)
                        {
                            // The left starts lower, so the bottom's first value is met partway up
                            // the left edge (x = 0). Left 0 to 10 against bottom 2 to 6 gives y =
                            // 0.2.
                            double percent = (this.StartingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(0, percent);
                        }
                        else
                        {
                            // The bottom starts lower, so the start lies on the bottom edge (y =
                            // 0), where the bottom X reaches the left's first value.
                            double percent = (this.StartingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(percent, 0);
                        }

                        // Equal last values put the end at the top-right corner.
                        if (this.EndingValueOnLeftSide.X == this.EndingValueOnBottomSide.X)
                        {
                            ans.EndingLocation = new Vector2D(1, 1);
                        }
                        else if (this.EndingValueOnBottomSide.X > this.EndingValueOnLeftSide.X)
                        {
                            // The bottom reaches higher, so the end lies on the top edge (y = 1),
                            // where the bottom X equals the left's last value.
                            double percent = (this.EndingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(percent, 1);
                        }
                        else
                        {
                            // The left reaches higher, so the end lies on the right edge (x = 1).
                            // For left 0 to 10 and bottom 2 to 6, y = 0.6, giving the segment (0,
                            // 0.2) to (1, 0.6).
                            double percent = (this.EndingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(1, percent);
                        }
                    }
                }
                else
                {
                    // Left rising and bottom falling, so y must fall as x grows and any match is a
                    // descending segment. Empty when [StartingValueOnLeftSide.X,
                    // EndingValueOnLeftSide.X] misses [EndingValueOnBottomSide.X,
                    // StartingValueOnBottomSide.X].
                    if (this.EndingValueOnLeftSide.X < this.EndingValueOnBottomSide.X || this.StartingValueOnBottomSide.X < this.StartingValueOnLeftSide.X)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else if (this.EndingValueOnLeftSide.X == this.EndingValueOnBottomSide.X)
                    {
                        // The left's top equals the bottom's low end, reached at y 1 and x 1, so
                        // only that corner matches.
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = new Vector2D(1, 1);
                    }
                    else if (this.StartingValueOnBottomSide.X == this.StartingValueOnLeftSide.X)
                    {
                        // The left's low end equals the bottom's high end, both at their starts,
                        // so only the origin matches.
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = Vector2D.Zero;
                    }
                    else
                    {
                        // The descending segment runs from StartingLocation at its top-left end to
                        // EndingLocation at its bottom-right end.
                        ans.AnswerType = AreaAnswer.Type.DescendingLine;
                        // The bottom's first value equals the left's last value, so the start is
                        // the top-left corner.
                        if (this.StartingValueOnBottomSide.X == this.EndingValueOnLeftSide.X)
                        {
                            ans.StartingLocation = new Vector2D(0, 1);
                        }
                        else if (this.StartingValueOnBottomSide.X < this.EndingValueOnLeftSide.X)
                        {
                            // The bottom's first value lies inside the left range, so the start is
                            // on the left edge. Left 0 to 10 against bottom 8 to 2 gives y = 0.8.
                            double percent = (this.StartingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(0, percent);
                        }
                        else
                        {
                            // The bottom's first value is above the whole left range. The start is
                            // on the top edge, where the bottom falls to the left's last value.
                            double percent = (this.EndingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(percent, 1);
                        }

                        // The left's first value equals the bottom's last value, so the end is the
                        // bottom-right corner.
                        if (this.StartingValueOnLeftSide.X == this.EndingValueOnBottomSide.X)
                        {
                            ans.EndingLocation = new Vector2D(1, 0);
                        }
                        else if (this.StartingValueOnLeftSide.X > this.EndingValueOnBottomSide.X)
                        {
                            // The left's first value is above the bottom's last value, so the end
                            // is on the bottom edge (y = 0).
                            double percent = (this.StartingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(percent, 0);
                        }
                        else
                        {
                            // Otherwise the end is on the right edge. For left 0 to 10 and bottom
                            // 8 to 2, y = (2 − 0) / 10 = 0.2, so the segment runs from (0, 0.8) to
                            // (1, 0.2).
                            double percent = (this.EndingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(1, percent);
                        }
                    }
                }

            }
            else if (this.StartingValueOnBottomSide.X == this.EndingValueOnBottomSide.X)
            {
                // Left falling with the bottom constant: the constant must lie in
                // [EndingValueOnLeftSide.X, StartingValueOnLeftSide.X], and the match is a
                // horizontal line.
                if (this.StartingValueOnBottomSide.X > this.StartingValueOnLeftSide.X || this.StartingValueOnBottomSide.X < this.EndingValueOnLeftSide.X)
                {
                    ans.AnswerType = AreaAnswer.Type.Empty;
                }
                else
                {
                    ans.AnswerType = AreaAnswer.Type.HorizontalLine;
                    // Left 10 to 0 against bottom 4 gives (4 − 10) / (0 − 10) = 0.6.
                    double percent = (this.StartingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                    if (percent < 0)
                    {
                        percent = 0;
                    }
                    else if (percent > 1)
                    {
                        percent = 1;
                    }
                    ans.StartingLocation = new Vector2D(0, percent);
                    ans.EndingLocation = new Vector2D(1, percent);

                }
            }
            else if (this.StartingValueOnBottomSide.X < this.EndingValueOnBottomSide.X)
            {
                // Left falling and bottom rising gives a descending segment. Empty when the
                // falling left range and the rising bottom range do not overlap.
                if (this.StartingValueOnLeftSide.X < this.StartingValueOnBottomSide.X || this.EndingValueOnBottomSide.X < this.EndingValueOnLeftSide.X)
                {
                    ans.AnswerType = AreaAnswer.Type.Empty;
                }
                else if (this.StartingValueOnLeftSide.X == this.StartingValueOnBottomSide.X)
                {
                    // The first values are equal and the ranges only touch there, so only the
                    // origin matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = Vector2D.Zero;
                }
                else if (this.EndingValueOnBottomSide.X == this.EndingValueOnLeftSide.X)
                {
                    // The last values are equal and the ranges only touch there, so only corner
                    // (1, 1) matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = new Vector2D(1, 1);
                }
                else
                {
                    // The segment is traced from its top-left end to its bottom-right end.
                    ans.AnswerType = AreaAnswer.Type.DescendingLine;
                    // The bottom's first value equals the left's last value, so the start is (0,
                    // 1).
                    if (this.StartingValueOnBottomSide.X == this.EndingValueOnLeftSide.X)
                    {
                        ans.StartingLocation = new Vector2D(0, 1);
                    }
                    else if (this.StartingValueOnBottomSide.X > this.EndingValueOnLeftSide.X)
                    {
                        // The bottom starts above the left's last value, so the start lies on the
                        // left edge. Left 10 to 0 with bottom 2 to 8 gives y = (2 − 10) / (0 − 10)
                        // = 0.8.
                        double percent = (this.StartingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(0, percent);
                    }
                    else
                    {
                        // Otherwise the start is on the top edge, where the bottom reaches the
                        // left's last value.
                        double percent = (this.EndingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 1);
                    }

                    // The bottom's last value equals the left's first value, so the end is (1, 0).
                    if (this.EndingValueOnBottomSide.X == this.StartingValueOnLeftSide.X)
                    {
                        ans.EndingLocation = new Vector2D(1, 0);
                    }
                    else if (this.EndingValueOnBottomSide.X < this.StartingValueOnLeftSide.X)
                    {
                        // The bottom ends below the left's first value, so the end is on the right
                        // edge. In the example, y = (8 − 10) / (0 − 10) = 0.2.
                        double percent = (this.EndingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(1, percent);
                    }
                    else
                    {
                        // Otherwise the end is on the bottom edge, where the bottom reaches the
                        // left's first value.
                        double percent = (this.StartingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(percent, 0);
                    }
                }
            }
            else
            {
                // Both falling, so y grows with x and any match is an ascending segment. Empty
                // when [EndingValueOnLeftSide.X, StartingValueOnLeftSide.X] and
                // [EndingValueOnBottomSide.X, StartingValueOnBottomSide.X] do not overlap.
                if (this.StartingValueOnBottomSide.X < this.EndingValueOnLeftSide.X || this.StartingValueOnLeftSide.X < this.EndingValueOnBottomSide.X)
                {
                    ans.AnswerType = AreaAnswer.Type.Empty;
                }
                else if (this.StartingValueOnBottomSide.X == this.EndingValueOnLeftSide.X)
                {
                    // The bottom's high end equals the left's low end, so only corner (0, 1)
                    // matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = new Vector2D(0, 1);
                }
                else if (this.StartingValueOnLeftSide.X == this.EndingValueOnBottomSide.X)
                {
                    // The left's high end equals the bottom's low end, so only corner (1, 0)
                    // matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = new Vector2D(1, 0);
                }
                else
                {
                    // The segment is traced from its lower-left end to its upper-right end.
                    ans.AnswerType = AreaAnswer.Type.AscendingLine;
                    // Equal first values place the start at the origin.
                    if (this.StartingValueOnLeftSide.X == this.StartingValueOnBottomSide.X)
                    {
                        ans.StartingLocation = Vector2D.Zero;
                    }
                    else if (this.StartingValueOnLeftSide.X > this.StartingValueOnBottomSide.X)
                    {
                        // The left starts higher, so the start is on the left edge, where the left
                        // falls to the bottom's first value. Left 10 to 0 against bottom 8 to 4
                        // gives y = 0.2.
                        double percent = (this.StartingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(0, percent);
                    }
                    else
                    {
                        // The bottom starts higher, so the start lies on the bottom edge.
                        double percent = (this.StartingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 0);
                    }

                    // Equal last values place the end at (1, 1).
                    if (this.EndingValueOnLeftSide.X == this.EndingValueOnBottomSide.X)
                    {
                        ans.EndingLocation = new Vector2D(1, 1);
                    }
                    else if (this.EndingValueOnLeftSide.X < this.EndingValueOnBottomSide.X)
                    {
                        // The left ends lower, so the end is on the right edge, where the left
                        // reaches the bottom's last value. In the example, y = (4 − 10) / (0 − 10)
                        // = 0.6.
                        double percent = (this.EndingValueOnBottomSide.X - this.StartingValueOnLeftSide.X) / (this.EndingValueOnLeftSide.X - this.StartingValueOnLeftSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(1, percent);
                    }
                    else
                    {
                        // Otherwise the end is on the top edge, where the bottom reaches the
                        // left's last value.
                        double percent = (this.EndingValueOnLeftSide.X - this.StartingValueOnBottomSide.X) / (this.EndingValueOnBottomSide.X - this.StartingValueOnBottomSide.X);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(percent, 1);
                    }
                }
            }

            // GetMinimumZeroPoint merges this X-component result with the Y-component one.
            return ans;
        }

        /// <summary>
        /// Runs the same nine-case analysis as getAnswerForLeftSide on the Y components of the four
        /// values, so both answers use the same unit-square coordinates and can be combined. Its
        /// branches correspond one to one with that method's. For example, left Y 0 to 4 against
        /// bottom Y 1 to 5 gives the ascending segment (0, 0.25) to (0.75, 1).
        /// </summary>
        private AreaAnswer getAnswerForBottomSide()
        {
            AreaAnswer ans = new AreaAnswer();
            // Left Y is constant, so the match does not vary with y: the whole square, nothing, or
            // a vertical line.
            if (this.StartingValueOnLeftSide.Y == this.EndingValueOnLeftSide.Y)
            {
                // Both Y are constant, so the result depends only on whether they are equal.
                if (this.StartingValueOnBottomSide.Y == this.EndingValueOnBottomSide.Y)
                {
                    if (this.StartingValueOnLeftSide.Y == this.StartingValueOnBottomSide.Y)
                    {
                        ans.AnswerType = AreaAnswer.Type.Complete;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                }
                else if (this.StartingValueOnBottomSide.Y < this.EndingValueOnBottomSide.Y)
                {
                    // Bottom Y rising: the left constant must fall within the bottom's Y range.
                    if (this.StartingValueOnLeftSide.Y < this.StartingValueOnBottomSide.Y || this.StartingValueOnLeftSide.Y > this.EndingValueOnBottomSide.Y)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.VerticalLine;
                        // Left Y 2 against bottom Y 0 to 8 gives x = 0.25.
                        double percent = (this.StartingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                        // Clamping guards the already range-checked fraction against rounding.
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 0);
                        ans.EndingLocation = new Vector2D(percent, 1);
                    }
                }
                else
                {
                    // Bottom Y falling: the bounds are reversed, and the fraction formula still
                    // holds.
                    if (this.StartingValueOnLeftSide.Y > this.StartingValueOnBottomSide.Y || this.StartingValueOnLeftSide.Y < this.EndingValueOnBottomSide.Y)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.VerticalLine;
                        // Left Y 2 against bottom Y 8 to 0 gives (2 − 8) / (0 − 8) = 0.75.
                        double percent = (this.StartingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 0);
                        ans.EndingLocation = new Vector2D(percent, 1);
                    }
                }
            }
            else if (this.StartingValueOnLeftSide.Y < this.EndingValueOnLeftSide.Y)
            {
                // Left Y rising with the bottom Y constant gives a horizontal line when the
                // constant lies within the left range.
                if (this.StartingValueOnBottomSide.Y == this.EndingValueOnBottomSide.Y)
                {
                    if (this.StartingValueOnBottomSide.Y < this.StartingValueOnLeftSide.Y || this.StartingValueOnBottomSide.Y > this.EndingValueOnLeftSide.Y)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else
                    {
                        ans.AnswerType = AreaAnswer.Type.HorizontalLine;
                        // Bottom Y 3 against left Y 0 to 12 gives y = 0.25.
                        double percent = (this.StartingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(0, percent);
                        ans.EndingLocation = new Vector2D(1, percent);

                    }
                }
                else if (this.StartingValueOnBottomSide.Y < this.EndingValueOnBottomSide.Y)
                {
                    // Both Y rising gives an ascending segment, or Empty when the two ranges are
                    // disjoint.
                    if (this.EndingValueOnLeftSide.Y < this.StartingValueOnBottomSide.Y || this.EndingValueOnBottomSide.Y < this.StartingValueOnLeftSide.Y)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else if (this.EndingValueOnLeftSide.Y == this.StartingValueOnBottomSide.Y)
                    {
                        // The left's last Y equals the bottom's first, so the match is the single
                        // corner (0, 1).
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = new Vector2D(0, 1);
                    }
                    else if (this.EndingValueOnBottomSide.Y == this.StartingValueOnLeftSide.Y)
                    {
                        // The bottom's last Y equals the left's first, so the match is the single
                        // corner (1, 0).
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = new Vector2D(1, 0);
                    }
                    else
                    {
                        // The Y ranges overlap over an interval, so the segment's lower-left and
                        // upper-right ends are computed.
                        ans.AnswerType = AreaAnswer.Type.AscendingLine;
                        // Identical first Y values start the segment at the origin.
                        if (this.StartingValueOnBottomSide.Y == this.StartingValueOnLeftSide.Y)
                        {
                            ans.StartingLocation = Vector2D.Zero;
                        }
                        else if (this.StartingValueOnLeftSide.Y < this.StartingValueOnBottomSide.Y)
                        {
                            // The left Y starts lower, so the start is on the left edge. Left 0 to
                            // 4 against bottom 1 to 5 gives y = 0.25.
                            double percent = (this.StartingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(0, percent);
                        }
                        else
                        {
                            // The bottom Y starts lower, so the start is on the bottom edge.
                            double percent = (this.StartingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(percent, 0);
                        }

                        // Identical last Y values end the segment at (1, 1).
                        if (this.EndingValueOnLeftSide.Y == this.EndingValueOnBottomSide.Y)
                        {
                            ans.EndingLocation = new Vector2D(1, 1);
                        }
                        else if (this.EndingValueOnBottomSide.Y > this.EndingValueOnLeftSide.Y)
                        {
                            // The bottom reaches higher, so the end is on the top edge. Left 0 to
                            // 4 against bottom 1 to 5 gives x = (4 − 1) / 4 = 0.75.
                            double percent = (this.EndingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(percent, 1);
                        }
                        else
                        {
                            // The left reaches higher, so the end is on the right edge.
                            double percent = (this.EndingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(1, percent);
                        }
                    }
                }
                else
                {
                    // Left Y rising and bottom Y falling gives a descending segment, or Empty when
                    // the ranges miss each other.
                    if (this.EndingValueOnLeftSide.Y < this.EndingValueOnBottomSide.Y || this.StartingValueOnBottomSide.Y < this.StartingValueOnLeftSide.Y)
                    {
                        ans.AnswerType = AreaAnswer.Type.Empty;
                    }
                    else if (this.EndingValueOnLeftSide.Y == this.EndingValueOnBottomSide.Y)
                    {
                        // The left's highest Y equals the bottom's lowest Y, so only (1, 1)
                        // matches.
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = new Vector2D(1, 1);
                    }
                    else if (this.StartingValueOnBottomSide.Y == this.StartingValueOnLeftSide.Y)
                    {
                        // The first Y values are equal at the ranges' only shared value, so only
                        // the origin matches.
                        ans.AnswerType = AreaAnswer.Type.CornerPoint;
                        ans.CornerLocation = Vector2D.Zero;
                    }
                    else
                    {
                        // The segment is traced from its top-left end to its bottom-right end.
                        ans.AnswerType = AreaAnswer.Type.DescendingLine;
                        // The bottom's first Y equals the left's last Y, so the start is (0, 1).
                        if (this.StartingValueOnBottomSide.Y == this.EndingValueOnLeftSide.Y)
                        {
                            ans.StartingLocation = new Vector2D(0, 1);
                        }
                        else if (this.StartingValueOnBottomSide.Y < this.EndingValueOnLeftSide.Y)
                        {
                            // The bottom's first Y lies within the left range, so the start is on
                            // the left edge.
                            double percent = (this.StartingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(0, percent);
                        }
                        else
                        {
                            // The bottom's first Y is above the left range, so the start is on the
                            // top edge. Left 0 to 4 against bottom 6 to 2 gives x = (4 − 6) / (2 −
                            // 6) = 0.5.
                            double percent = (this.EndingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.StartingLocation = new Vector2D(percent, 1);
                        }
                        // The left's first Y equals the bottom's last Y, so the end is (1, 0).
                        if (this.StartingValueOnLeftSide.Y == this.EndingValueOnBottomSide.Y)
                        {
                            ans.EndingLocation = new Vector2D(1, 0);
                        }
                        else if (this.StartingValueOnLeftSide.Y > this.EndingValueOnBottomSide.Y)
                        {
                            // The left's first Y is above the bottom's last Y, so the end is on
                            // the bottom edge.
                            double percent = (this.StartingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(percent, 0);
                        }
                        else
                        {
                            // Otherwise the end is on the right edge. In the example, y = (2 − 0)
                            // / 4 = 0.5, giving the segment (0.5, 1) to (1, 0.5).
                            double percent = (this.EndingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                            if (percent < 0)
                            {
                                percent = 0;
                            }
                            else if (percent > 1)
                            {
                                percent = 1;
                            }
                            ans.EndingLocation = new Vector2D(1, percent);
                        }
                    }
                }

            }
            else if (this.StartingValueOnBottomSide.Y == this.EndingValueOnBottomSide.Y)
            {
                // Left Y falling with the bottom Y constant gives a horizontal line when the
                // constant lies between the left's two values.
                if (this.StartingValueOnBottomSide.Y > this.StartingValueOnLeftSide.Y || this.StartingValueOnBottomSide.Y < this.EndingValueOnLeftSide.Y)
                {
                    ans.AnswerType = AreaAnswer.Type.Empty;
                }
                else
                {
                    ans.AnswerType = AreaAnswer.Type.HorizontalLine;
                    // Bottom Y 3 against left Y 12 to 0 gives (3 − 12) / (0 − 12) = 0.75.
                    double percent = (this.StartingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                    if (percent < 0)
                    {
                        percent = 0;
                    }
                    else if (percent > 1)
                    {
                        percent = 1;
                    }
                    ans.StartingLocation = new Vector2D(0, percent);
                    ans.EndingLocation = new Vector2D(1, percent);

                }
            }
            else if (this.StartingValueOnBottomSide.Y < this.EndingValueOnBottomSide.Y)
            {
                // Left Y falling and bottom Y rising gives a descending segment, or Empty when the
                // ranges are disjoint.
                if (this.StartingValueOnLeftSide.Y < this.StartingValueOnBottomSide.Y || this.EndingValueOnBottomSide.Y < this.EndingValueOnLeftSide.Y)
                {
                    ans.AnswerType = AreaAnswer.Type.Empty;
                }
                else if (this.StartingValueOnLeftSide.Y == this.StartingValueOnBottomSide.Y)
                {
                    // The first Y values are equal and the ranges only touch there, so only the
                    // origin matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = Vector2D.Zero;
                }
                else if (this.EndingValueOnBottomSide.Y == this.EndingValueOnLeftSide.Y)
                {
                    // The last Y values are equal and the ranges only touch there, so only (1, 1)
                    // matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = new Vector2D(1, 1);
                }
                else
                {
                    // The segment runs from its top-left end to its bottom-right end.
                    ans.AnswerType = AreaAnswer.Type.DescendingLine;
                    // The bottom's first Y equals the left's last Y, so the start is (0, 1). Left
                    // 4 to 0 against bottom 0 to 2 takes this path.
                    if (this.StartingValueOnBottomSide.Y == this.EndingValueOnLeftSide.Y)
                    {
                        ans.StartingLocation = new Vector2D(0, 1);
                    }
                    else if (this.StartingValueOnBottomSide.Y > this.EndingValueOnLeftSide.Y)
                    {
                        // The bottom's first Y lies above the left's last Y, so the start is on
                        // the left edge.
                        double percent = (this.StartingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(0, percent);
                    }
                    else
                    {
                        // Otherwise the start is on the top edge, where the bottom Y reaches the
                        // left's last Y.
                        double percent = (this.EndingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 1);
                    }

                    // The bottom's last Y equals the left's first Y, so the end is (1, 0).
                    if (this.EndingValueOnBottomSide.Y == this.StartingValueOnLeftSide.Y)
                    {
                        ans.EndingLocation = new Vector2D(1, 0);
                    }
                    else if (this.EndingValueOnBottomSide.Y < this.StartingValueOnLeftSide.Y)
                    {
                        // The bottom ends below the left's first Y, so the end is on the right
                        // edge. Left 4 to 0 against bottom 0 to 2 gives y = (2 − 4) / (0 − 4) =
                        // 0.5.
                        double percent = (this.EndingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(1, percent);
                    }
                    else
                    {
                        // Otherwise the end is on the bottom edge, where the bottom Y reaches the
                        // left's first Y.
                        double percent = (this.StartingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(percent, 0);
                    }
                }
            }
            else
            {
                // Both Y falling gives an ascending segment, or Empty when the two ranges do not
                // overlap.
                if (this.StartingValueOnBottomSide.Y < this.EndingValueOnLeftSide.Y || this.StartingValueOnLeftSide.Y < this.EndingValueOnBottomSide.Y)
                {
                    ans.AnswerType = AreaAnswer.Type.Empty;
                }
                else if (this.StartingValueOnBottomSide.Y == this.EndingValueOnLeftSide.Y)
                {
                    // The bottom's highest Y equals the left's lowest Y, so only (0, 1) matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = new Vector2D(0, 1);
                }
                else if (this.StartingValueOnLeftSide.Y == this.EndingValueOnBottomSide.Y)
                {
                    // The left's highest Y equals the bottom's lowest Y, so only (1, 0) matches.
                    ans.AnswerType = AreaAnswer.Type.CornerPoint;
                    ans.CornerLocation = new Vector2D(1, 0);
                }
                else
                {
                    // The segment runs from its lower-left end to its upper-right end.
                    ans.AnswerType = AreaAnswer.Type.AscendingLine;
                    // Identical first Y values put the start at the origin.
                    if (this.StartingValueOnLeftSide.Y == this.StartingValueOnBottomSide.Y)
                    {
                        ans.StartingLocation = Vector2D.Zero;
                    }
                    else if (this.StartingValueOnLeftSide.Y > this.StartingValueOnBottomSide.Y)
                    {
                        // The left Y starts higher, so the start is on the left edge. Left 6 to 2
                        // against bottom 4 to 0 gives y = (4 − 6) / (2 − 6) = 0.5.
                        double percent = (this.StartingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(0, percent);
                    }
                    else
                    {
                        // The bottom Y starts higher, so the start is on the bottom edge.
                        double percent = (this.StartingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.StartingLocation = new Vector2D(percent, 0);
                    }

                    // Identical last Y values put the end at (1, 1).
                    if (this.EndingValueOnLeftSide.Y == this.EndingValueOnBottomSide.Y)
                    {
                        ans.EndingLocation = new Vector2D(1, 1);
                    }
                    else if (this.EndingValueOnLeftSide.Y < this.EndingValueOnBottomSide.Y)
                    {
                        // The left Y ends lower, so the end is on the right edge.
                        double percent = (this.EndingValueOnBottomSide.Y - this.StartingValueOnLeftSide.Y) / (this.EndingValueOnLeftSide.Y - this.StartingValueOnLeftSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(1, percent);
                    }
                    else
                    {
                        // Otherwise the end is on the top edge. In the example, x = (2 − 4) / (0 −
                        // 4) = 0.5, giving the segment (0, 0.5) to (0.5, 1).
                        double percent = (this.EndingValueOnLeftSide.Y - this.StartingValueOnBottomSide.Y) / (this.EndingValueOnBottomSide.Y - this.StartingValueOnBottomSide.Y);
                        if (percent < 0)
                        {
                            percent = 0;
                        }
                        else if (percent > 1)
                        {
                            percent = 1;
                        }
                        ans.EndingLocation = new Vector2D(percent, 1);
                    }
                }
            }

            // GetMinimumZeroPoint merges this Y-component result with the X-component one.
            return ans;
        }
    }
}
