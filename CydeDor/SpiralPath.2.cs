using System;
using System.Collections.Generic;
using RalbeTec;

namespace CydeDor
{
	public class SpiralPath
	{
		public static IList<DSegment2D> AngledShiftedPath(IList<DSegment2D> path, double angle, DPoint2D startPoint, int startSegmentNumber, double startPositionOnSegment, double length, double tolerance, bool reverse, bool isLeadinOrLeadout)
		{
			// Winding of the input contour. When reverse equals this, the outside is taken as
			// clockwise for ExactDistPath.
			bool clockwise = DSegment2D.IsClockwise(path);

			// A lead-in or lead-out winds clockwise only when reverse is set. Any other path winds
			// clockwise only when reverse is clear.
			bool shouldBeClockwise = reverse == isLeadinOrLeadout;
			IList<DSegment2D> retPath = ExactDistPath(path, angle, startSegmentNumber, startPositionOnSegment, length, tolerance, shouldBeClockwise, (reverse == clockwise), startPoint);

			// Lead-ins and lead-outs are returned with their segment directions swapped. The
			// spiral is always built starting at the contour.
			if (isLeadinOrLeadout)
			{
				DSegment2D.Swap(retPath);
			}
			return retPath;
		}

		private static IList<DSegment2D> MinDistPath(IList<DSegment2D> path, double angle, int startSegmentNumber, double startPositionOnSegment, double length, double tolerance, bool DirectionCounterClockwise, bool reverse, bool OutsideClockwise, DPoint2D startPoint)
		{
			// Offset between successive surrounding routes, in path units.
			double distanceIncrement = 0.1;

			// Distance travelled along the surrounding route at each step
			double advance = distanceIncrement / Math.Tan(angle) / 2d;

			DPoint2D start = startPoint;
			IList<DSegment2D> leadPath = new List<DSegment2D>();
			double lengthLeft = length;
			IList<DSegment2D> segmentsBuffer = path;

			while (true)
			{
				// Generate the route around the current contour at the increment distance
				ArtToolPath.SegmentPath domainPath = ArtToolPath.SegmentPath.CreatePathWorker3(distanceIncrement, default(double?), false, false, ArtToolPath.PathOffset.Centre, tolerance, segmentsBuffer, OutsideClockwise, false);

				// Find nearest route
				IList<DSegment2D> domainIntersectRoute = null;
				double domainMinDistance = double.PositiveInfinity;
				int domainStartSegment = 0;
				double domainStartPosition = 0.0d;
				int domainEndSegment;
				double domainEndPosition;

				foreach (IList<DSegment2D> route in domainPath.Routes)
				{
					DPoint2D nearestPoint = Methods.FindNearestPoint2D(route, start, out domainEndSegment, out domainEndPosition);
					double distance = DPoint2D.Distance(start, nearestPoint);

					if (distance < domainMinDistance)
					{
						domainMinDistance = distance;
						domainIntersectRoute = route;
						domainStartSegment = domainEndSegment;
						domainStartPosition = domainEndPosition;
					}
				}

				// Stop when no route is produced or the nearest route is farther than one
				// increment plus tolerance. Otherwise the step would jump across a gap.
				if (domainIntersectRoute == null ||
					domainMinDistance > distanceIncrement + tolerance)
				{
					break;
				}

				int nextEndSegment;
				double nextEndPosition;
				DPoint2D nextStart = Methods.GetNextPoint2D(domainIntersectRoute, domainStartSegment, domainStartPosition, advance, out nextEndSegment, out nextEndPosition);

				DLine2D step = new DLine2D(start, nextStart);
				double stepLength = Methods.Length2D(step);

				// Exact match on the remaining length. Add the whole step and finish without a
				// zero-length leftover.
				if (lengthLeft == stepLength)
				{
					leadPath.Add(step);
					break;
				}
				else if (lengthLeft < stepLength)
				{
					leadPath.Add(Methods.GetUntil2D(step, lengthLeft));
					break;
				}

				leadPath.Add(step);
				lengthLeft -= stepLength;
				start = nextStart;
				// The next offset is generated around the route just used, so each pass moves one
				// increment farther out.
				segmentsBuffer = domainIntersectRoute;
			}

			return leadPath;
		}

		private static IList<DSegment2D> ExactDistPath(IList<DSegment2D> path, double angle, int startSegmentNumber, double startPositionOnSegment, double length, double tolerance, bool DirectionCounterClockwise, bool OutsideClockwise, DPoint2D startPoint)
		{
			// The leading line transitions between the path and the path around it. It cannot
			// travel longer than the path itself
			length = Math.Min(length, Methods.Length2D(path));

			// Final path is built by cutting the starting path from the starting segment until the start
			// position. The reconstructed path is appended at the end
			IList<DSegment2D> domainPath;

			// Start at the origin of the contour: the rotated copy equals the contour itself.
			if (startSegmentNumber == 0 && startPositionOnSegment == 0d)
			{
				domainPath = DSegment2D.Duplicate(path);
			}
			else
			{
				// Rotate the closed contour so it begins at the start position. The tail from the
				// start point to the end comes first, then the head from the origin to the start
				// point.
				domainPath = Methods.GetSection(startSegmentNumber, startPositionOnSegment, 0, 0.0d, path);

				foreach (DSegment2D line in Methods.GetSection(0, 0.0d, startSegmentNumber, startPositionOnSegment, path))
				{
					domainPath.Add(line);
				}
			}

			// The construction below assumes counterclockwise travel. Reversing the segments and
			// negating the angle mirrors it for clockwise.
			if (!DirectionCounterClockwise)
			{
				DSegment2D.Swap(domainPath);
				angle = -angle;
			}

			// The approximation is kept ten times finer than the cutting tolerance, so its error
			// stays below the tolerance used later.
			double lineTolerance = tolerance / 10;

			double lineRotation = Math.PI / 2;
			IList<DLine2D> approximatedDomainPath = Methods.ToLines(domainPath, lineTolerance, lineRotation);

			List<DPoint2D> pointsPath = new List<DPoint2D>();
			// The spiral begins at the start of the rotated contour, which is the requested start
			// position.
			pointsPath.Add(approximatedDomainPath[0].P1);

			DLine2D prevLine = approximatedDomainPath[0];
			int currentLine = 0;
			double prevProduct = 0d;
			Vector2D prevLineDirection = prevLine.Displacement.Normalized();
			double lengthLeft = length;

			while (lengthLeft > 0)
			{
				currentLine++;
				// Wrap to the first line so a lead longer than one lap keeps circling the closed
				// contour.
				if (currentLine == approximatedDomainPath.Count)
				{
					currentLine = 0;
				}

				DLine2D curLine = approximatedDomainPath[currentLine];
				Vector2D curLineDirection = curLine.Displacement.Normalized();
				// The new point lies on the bisector normal through the corner between the
				// previous and current lines. Adjacent offsets therefore meet cleanly at the
				// corner.
				Vector2D bisector = curLineDirection.Plus(prevLineDirection).Normalized();

				Vector2D resultingLineNormal = bisector.Rotate90();
				Vector2D targetLineDirection = prevLineDirection.Rotate(angle);
				Vector2D prevPoint = pointsPath[pointsPath.Count - 1].ToVector2D();
				Vector2D curPoint = curLine.P1.ToVector2D();
				Vector2D relativeCurPoint = curPoint.Minus(prevPoint);

				// 2D cross-product solution for t. The ray from the previous point in the target
				// direction meets the normal through curLine.P1 at distance t along that normal. A
				// zero denominator (parallel lines) gives infinity or NaN.
				double t = (targetLineDirection.X * relativeCurPoint.Y - targetLineDirection.Y * relativeCurPoint.X) / (targetLineDirection.Y * resultingLineNormal.X - targetLineDirection.X * resultingLineNormal.Y);

				// The offset shrinking back by more than the tolerance means the spiral would fold
				// inward, so it stops here.
				if (Math.Abs(t) + tolerance < Math.Abs(prevProduct))
				{
					break;
				}
				else if (double.IsNaN(t) || Math.Abs(t) > lengthLeft)
				{
					Vector2D displacementDir = prevLine.Displacement.Normalized().Rotate(angle).Times(length);
					pointsPath.Add(new DPoint2D(prevPoint.Plus(displacementDir)));
					break;
				}

				pointsPath.Add(new DPoint2D(curLine.P1.ToVector2D().Plus(resultingLineNormal.Times(t))));
				prevLine = curLine;
				prevLineDirection = curLineDirection;
				prevProduct = t;

				// Only the chord actually added is counted, so lengthLeft tracks the polyline
				// length rather than the contour length.
				lengthLeft -= DPoint2D.Distance(pointsPath[pointsPath.Count - 1], pointsPath[pointsPath.Count - 2]);
			}

			IList<DLine2D> points = new List<DLine2D>();
			lengthLeft = length;
			// Converts points to lines and trims them so the total is exactly length. For example,
			// with length 5 and chords 3 and 4, the result is 3 plus the first 2 of the 4.
			while (pointsPath.Count > 1)
			{
				DLine2D segment = new DLine2D(pointsPath[0], pointsPath[1]);
				double segmLength = Methods.Length2D(segment);

				if (segmLength == lengthLeft)
				{
					points.Add(segment);
					break;
				}
				else if (segmLength > lengthLeft)
				{
					points.Add((DLine2D)Methods.GetUntil2D(segment, lengthLeft));
					break;
				}

				lengthLeft = lengthLeft - segmLength;
				points.Add(segment);
				pointsPath.RemoveAt(0);
			}

			// Angle squashing runs first, while short segments still carry the direction needed to
			// detect reversals.
			SquashSmallSegmentsAngle(points);

			SquashSmallSegments(points, tolerance);

			List<DSegment2D> retPath = new List<DSegment2D>();
			foreach (DLine2D segm in points)
			{
				retPath.Add(segm);
			}

			return retPath;
		}

		private static void SquashSmallSegments(IList<DLine2D> points, double tolerance)
		{
			// proceed in the backwards direction so that we can remove iterated
			// elements and shift the calculations to the start of the section if possible
			for (int i = points.Count - 1; i > 0; i--)
			{
				// len of the i-th segment
				double len = Methods.Length2D(points[i]);

				// too small?
				if (len < tolerance / 10)
				{
					// add previous lengths to see if they extend it
					int k = 1;
					for (int j = i - 1; j >= 0; j--, k++)
					{
						len += Methods.Length2D(points[j]);

						// k counts i plus every earlier segment summed. The run stops as soon as
						// the total passes tolerance/10.
						if (len > tolerance / 10)
							break;
					}

					// if there is something to remove
					if (k > 1)
					{
						// Replace the k lines from i-k+1 to i with one chord, keeping the start
						// and end points, so the path stays connected.
						DPoint2D ini = points[i - k + 1].P1, end = points[i].P2;

						// move to the first line to merge
						i -= k - 1;

						// remove merged lines
						for (int j = 0; j < k; j++)
							points.RemoveAt(i);

						// append new line
						points.Insert(i, new DLine2D(ini, end));
					}
				}
			}

			// Second pass: any line still under tolerance/20 is merged with its predecessor, or
			// with its successor when it is first. A single remaining line is kept.
			for (int i = points.Count - 1; i >= 0; i--)
			{
				// smaller than tolerance/20?
				if (Methods.Length2D(points[i]) < tolerance / 20)
				{
					if (i == 0)
					{
						// do not allow to remove everything
						if (points.Count > 1)
						{
							DPoint2D ini = points[0].P1, end = points[1].P2;

							// remove old
							points.RemoveAt(0);
							points.RemoveAt(0);

							// append new
							points.Insert(0, new DLine2D(ini, end));
						}
					}
					else
					{
						// remove old
						DPoint2D end = points[i--].P2, ini = points[i].P1;
						points.RemoveAt(i);
						points.RemoveAt(i);

						// append new
						points.Insert(i, new DLine2D(ini, end));
					}
				}
			}
		}

		private static void SquashSmallSegmentsAngle(IList<DLine2D> points)
		{
			int counter = 1;
			bool restart = true;

			while (restart)
			{
				restart = false;

				// Needs at least three lines, a previous, current and next, to test a reversal.
				if (counter >= points.Count - 1)
					return;

				Vector2D prevVect, nexVect, curVect;

				prevVect = points[counter - 1].Displacement.Normalized();
				curVect = points[counter].Displacement.Normalized();

				for (; counter < (points.Count - 1); counter++)
				{
					nexVect = points[counter + 1].Displacement.Normalized();
					// Skip zero-length lines, whose normalized vectors have no direction.
					if (prevVect.Length > 0 && curVect.Length > 0 && nexVect.Length > 0)
					{
						Vector2D prevCurVect = prevVect.Negate();
						double prevAngle = Math.Acos(prevCurVect.Dot(curVect));

						double nexAngle = Math.Acos(nexVect.Negate().Dot(curVect));

						// Both adjacent lines make under 10 degrees with the reversed current
						// line, so the path doubles back. The scan only restarts when the removal
						// actually changes the list.
						if (prevAngle < (10 * Math.PI / 180) && nexAngle < (10 * Math.PI / 180) &&
							PathIntersection.PathIntersectionEngine.RemoveFirstIntersectionAroundSegmentIndex2D(points, counter))
						{
							if (points.Count <= 2)
								return;
							// The list changed shape, so rescan from the beginning.
							counter = 1;

							restart = true;
							break;
						}
					}

					prevVect = curVect;
					curVect = nexVect;
				}
			}
		}

		//untangles eventual crosses created in process of the step generation
		private static void UntangleStep(List<DLine2D> segments)
		{
			bool changed = true;
			while (changed)
			{
				changed = false;

				// for each segment
				for (int i = 0; i < segments.Count - 1 && !changed; i++)
				{
					// sequentially advance for each i-th segment
					for (int j = i + 1; j < segments.Count && !changed; j++)
					{
						// if they are not joined
						if (segments[i].P2 != segments[j].P1)
						{
							// find the first intersection 
							DPoint2D p = Intersections.Intersect(segments[i], segments[j]);

							// if nothing, continue
							if (p == null)
								continue;

							// if the cross is at an end, do nothing
							bool change = false;
							// Split only at interior points. A split at an endpoint would produce
							// a zero-length piece.
							if (p != segments[j].P1 && p != segments[j].P2)
							{
								// split at j
								DLine2D j2 = new DLine2D(segments[j].P1, p);
								DLine2D j1 = new DLine2D(p, segments[j].P2);

								// subsitute j with particles
								segments.RemoveAt(j);

								// insert particles
								segments.Insert(j, j1);
								// Inserting j1 first and then j2 at the same index leaves the
								// order j2 followed by j1, which keeps the original direction.
								segments.Insert(j, j2);

								change = true;
							}

							// if the cross is at an end, do nothing
							if (p != segments[i].P1 && p != segments[i].P2)
							{
								// split at i
								DLine2D i2 = new DLine2D(segments[i].P1, p);
								DLine2D i1 = new DLine2D(p, segments[i].P2);

								// subsitute i with particles
								segments.RemoveAt(i);

								// insert particles
								segments.Insert(i, i1);
								segments.Insert(i, i2);

								change = true;
							}

							// if any crossing modification was made, start again
							if (change)
								changed = true;
						}
					}
				}
			}

			// while changes are made
			bool removed = true;
			while (removed)
			{
				removed = false;

				// Drop interior segments that have no continuation after them or no predecessor
				// leading into them. Dangling pieces left by splitting are removed this way. The
				// first and last segments are kept.
				for (int j = segments.Count - 2; j >= 1 && !removed; j--)
				{
					bool overlap = false;

					// begin from j to the end
					for (int k = j + 1; k < segments.Count; k++)
					{
						// if this segment continous with the next one
						if (segments[j].P2 == segments[k].P1)
						{
							overlap = true;
							break;
						}
					}

					// neither continous or parallel, remove
					if (!overlap)
					{
						segments.RemoveAt(j);
						removed = true;
						continue;
					}

					overlap = false;

					// begin from 0 to j-1
					for (int k = j - 1; k >= 0; k--)
					{
						// if a previous segment continues into this one
						if (segments[k].P2 == segments[j].P1)
						{
							overlap = true;
							break;
						}
					}

					// neither continous or parallel, remove
					if (!overlap)
					{
						segments.RemoveAt(j);
						removed = true;
					}
				}
			}

			for (int i = 0; i < segments.Count - 2; i++)
			{
				for (int j = segments.Count - 2; j >= i + 1; j--)
				{
					// Two segments ending at the same point enclose a loop. The segments between
					// them are removed.
					if (segments[i].P2 == segments[j].P2)
					{
						segments.RemoveRange(i + 1, j - i);
						break;
					}
				}
			}
		}

		private static IList<DSegment2D> CalculateStep(IList<DSegment2D> path, double angle, int startSegmentNumber, double startPositionOnSegment, double length, double tolerance, bool DirectionCounterClockwise, bool OutsideClockwise, bool removeInside)
		{
			// Final path is built by cutting the starting path from the starting segment until the start
			// position. The reconstructed path is appended at the end
			IList<DSegment2D> domainPath;

			if (startSegmentNumber == 0 && startPositionOnSegment == 0d)
			{
				domainPath = DSegment2D.Duplicate(path);
			}
			else
			{
				domainPath = Methods.GetSection(startSegmentNumber, startPositionOnSegment, 0, 0.0d, path);

				foreach (DSegment2D line in Methods.GetSection(0, 0.0d, startSegmentNumber, startPositionOnSegment, path))
				{
					domainPath.Add(line);
				}
			}

			double toleranceForApproximation = tolerance / 10;
			IList<DLine2D> approximatedDomainPath = Methods.ToLines(domainPath, toleranceForApproximation, Math.PI / 2);

			// Distance the step has to move away from the path
			double endY = Math.Min(Math.Abs(length * Math.Tan(angle)), length);

			List<DLine2D> unreconstructed = CalculateStep(approximatedDomainPath, endY, angle, DirectionCounterClockwise, OutsideClockwise);

			ReconstructStepWithTangential(approximatedDomainPath, unreconstructed, removeInside, tolerance);

			// Reconnection must precede spike removal, because gaps would hide the back-turning
			// pairs.
			ReconnectStep(unreconstructed, domainPath);

			RemoveSpikes(unreconstructed);

			IList<DSegment2D> pathToTrim = new List<DSegment2D>();

			foreach (DLine2D seg in unreconstructed)
			{
				pathToTrim.Add(seg);
			}

			IList<DSegment2D> newPath = Methods.GetUntil2D(pathToTrim, length);

			return newPath;
		}

		private static void ReconstructStepWithTangential(IList<DLine2D> path, List<DLine2D> unreconstructed, bool removeInside, double tolerance)
		{
			// Nothing to do for an empty step or a single degenerate point.
			if (unreconstructed.Count == 0 || (unreconstructed.Count == 1 && unreconstructed[0].P1 == unreconstructed[0].P2))
				return;

			// split the step lines where they cross the path away from their ends
			for (int k = unreconstructed.Count - 1; k >= 0; k--)
			{
				DPoint2D crossing = null;

				foreach (DLine2D pathLine in path)
				{
					crossing = Intersections.Intersect(unreconstructed[k], pathLine);

					if (crossing != null &&
						!crossing.IsWithinDistance(unreconstructed[k].P1, tolerance) &&
						!crossing.IsWithinDistance(unreconstructed[k].P2, tolerance))
					{
						break;
					}

					crossing = null;
				}

				if (crossing != null)
				{
					DLine2D firstPart = new DLine2D(unreconstructed[k].P1, crossing);
					DLine2D secondPart = new DLine2D(crossing, unreconstructed[k].P2);

					unreconstructed.RemoveAt(k);
					unreconstructed.Insert(k, secondPart);
					unreconstructed.Insert(k, firstPart);

					// Revisit the two new pieces, since each may cross the path again.
					k += 2;
				}
			}

			IList<DSegment2D> pathSegments = new List<DSegment2D>();
			foreach (DLine2D pathLine in path)
			{
				pathSegments.Add(pathLine);
			}

			// drop the lines lying on the unwanted side of the path or on the path
			for (int k = unreconstructed.Count - 1; k >= 0; k--)
			{
				DPoint2D midpoint = unreconstructed[k].Midpoint;

				// A midpoint exactly on the path also counts as unwanted.
				if (Methods.IsWithin2D(pathSegments, midpoint) == removeInside || Methods.MinDistance2D(pathSegments, midpoint) == 0d)
				{
					unreconstructed.RemoveAt(k);
				}
			}

			if (unreconstructed.Count == 0)
				return;

			// find the line and position where the step gets farthest from the path
			int bestLine = 0;
			double bestFraction = 0d;
			double bestDistance = double.NegativeInfinity;

			for (int k = 0; k < unreconstructed.Count; k++)
			{
				MinRangeInterval distances = new MinRangeInterval();

				foreach (DLine2D pathLine in path)
				{
					// Path lines shorter than the tolerance are ignored in the distance profile.
					if (!pathLine.P1.IsWithinDistance(pathLine.P2, tolerance))
					{
						double startDistance = Methods.MinDistance2D(pathLine, unreconstructed[k].P1);
						double endDistance = Methods.MinDistance2D(pathLine, unreconstructed[k].P2);
						distances.CombineRange(startDistance, endDistance);
					}
				}

				double fraction = 0d;
				double farthest = distances.Pattern[0].StartValue;

				foreach (IntervalSection section in distances.Pattern)
				{
					if (section.EndValue >= farthest)
					{
						farthest = section.EndValue;
						fraction = section.EndIndex;
					}
				}

				// Using >= prefers the later line on ties, keeping as much of the step as
				// possible.
				if (farthest >= bestDistance)
				{
					bestDistance = farthest;
					bestFraction = fraction;
					bestLine = k;
				}
			}

			// cut the step at that position
			if (bestLine < unreconstructed.Count - 1)
			{
				unreconstructed.RemoveRange(bestLine + 1, unreconstructed.Count - bestLine - 1);
			}

			// Cut the best line at its farthest fraction. Lines after it are dropped, so it ends
			// up last.
			unreconstructed.Add((DLine2D)Methods.GetUntil2D(unreconstructed[bestLine], bestFraction * Methods.Length2D(unreconstructed[bestLine])));
			unreconstructed.RemoveAt(bestLine);
		}

		// merges pairs of lines that turn back on themselves
		private static void RemoveSpikes(List<DLine2D> lines)
		{
			bool changed;

			do
			{
				changed = false;

				for (int i = 0; i < lines.Count - 2; i++)
				{
					double firstAngle = DPoint2D.AngleRadians(lines[i].P1, lines[i].P2, lines[i + 1].P2);
					double secondAngle = DPoint2D.AngleRadians(lines[i + 1].P1, lines[i + 1].P2, lines[i + 2].P2);

					// Turn angles under 45° or over 315° at two consecutive corners mean the lines
					// go out and come back. The pair is merged into one chord.
					if ((firstAngle < Math.PI / 4 && secondAngle > 7 * Math.PI / 4) ||
						(secondAngle < Math.PI / 4 && firstAngle > 7 * Math.PI / 4))
					{
						DLine2D merged = new DLine2D(lines[i].P1, lines[i + 1].P2);

						lines.RemoveAt(i);
						lines.RemoveAt(i);
						lines.Insert(i, merged);

						changed = true;
					}
				}
			}
			while (changed);
		}

		// closes gaps between step lines, skipping lines that get closer to the path
		private static void ReconnectStep(List<DLine2D> lines, IList<DSegment2D> path)
		{
			for (int i = 0; i < lines.Count - 1; i++)
			{
				if (lines[i].P2 != lines[i + 1].P1)
				{
					double distance = Methods.MinDistance2D(path, lines[i].P2);
					bool connected = false;

					for (int j = i + 1; j < lines.Count; j++)
					{
						// Reconnect to the first later endpoint that is no closer to the path than
						// the gap start. This skips lines that dip back toward the path.
						if (Methods.MinDistance2D(path, lines[j].P1) >= distance)
						{
							lines[i].P2 = lines[j].P1;

							if (j > i + 1)
							{
								lines.RemoveRange(i + 1, j - i - 1);
							}

							connected = true;
							break;
						}

						if (Methods.MinDistance2D(path, lines[j].P2) >= distance)
						{
							lines[i].P2 = lines[j].P2;
							// Connecting to the end collapses line j to a single point. It becomes
							// a zero-length line for later passes.
							lines[j].P1 = lines[j].P2;

							if (j > i + 1)
							{
								lines.RemoveRange(i + 1, j - i - 1);
							}

							connected = true;
							break;
						}
					}

					if (!connected)
					{
						// No later point keeps the distance, so everything after line i is
						// discarded.
						lines.RemoveRange(i + 1, lines.Count - i - 1);
					}
				}
			}
		}

		private static List<DLine2D> CalculateStep(IList<DLine2D> path, double endY, double angle, bool DirectionCounterClockwise, bool OutsideClockwise)
		{
			// Mirrors the path and angle when the travel direction and the outside side disagree.
			if (DirectionCounterClockwise != OutsideClockwise)
			{
				DSegment2D.Swap(path);
				angle = -angle;
			}

			// Lines of the step, each one offset from a line of the path
			List<DLine2D> unreconstructed = new List<DLine2D>();

			double startOffset = 0d;
			double tangent = Math.Tan(angle);
			// Offset gained along a path line is its length times tan(angle). For example, a
			// 10-long line at 0.1 rad gains about 1.003.
			double endOffset = Math.Abs(tangent * Methods.Length2D(path[0]));

			unreconstructed.Add(OffsetStepLine(path[0], startOffset, endOffset, endY, angle, DirectionCounterClockwise, OutsideClockwise));

			// Stops adding lines once the accumulated offset reaches endY.
			if (endOffset < endY)
			{
				for (int i = 1; i < path.Count; i++)
				{
					startOffset = endOffset;
					endOffset += Math.Abs(tangent * Methods.Length2D(path[i]));

					unreconstructed.Add(OffsetStepLine(path[i], startOffset, endOffset, endY, angle, DirectionCounterClockwise, OutsideClockwise));

					JoinStepLines(path, unreconstructed, i);

					if (endOffset >= endY)
						break;
				}
			}

			return unreconstructed;
		}

		// joins the last two step lines following the directions of the path lines they come from
		private static void JoinStepLines(IList<DLine2D> path, List<DLine2D> step, int pathIndex)
		{
			DPoint2D crossing = Intersections.Intersect(step[step.Count - 2], step[step.Count - 1]);

			if (crossing != null)
			{
				step[step.Count - 2].P2 = crossing;
				step[step.Count - 1].P1 = crossing;
			}

			// Gap between the path vertex and the new step line's start. It is the length of the
			// trial join lines.
			double joinLength = DPoint2D.Distance(path[pathIndex].P1, step[step.Count - 1].P1);

			DPoint2D prevEnd = step[step.Count - 2].P2;
			Vector2D prevEndVector = prevEnd.ToVector2D();
			Vector2D prevPathDirection = path[pathIndex - 1].Displacement.Normalized();
			DLine2D outgoing = new DLine2D(prevEnd, new DPoint2D(prevEndVector.Plus(prevPathDirection.Times(joinLength))));

			Vector2D nextStartVector = step[step.Count - 1].P1.ToVector2D();
			Vector2D nextPathDirection = path[pathIndex].Displacement.Normalized();
			DLine2D incoming = new DLine2D(new DPoint2D(nextStartVector.Minus(nextPathDirection.Times(joinLength))), step[step.Count - 1].P1);

			crossing = Intersections.Intersect(outgoing, incoming);

			if (crossing != null)
			{
				outgoing.P2 = crossing;
				incoming.P1 = crossing;

				step.Insert(step.Count - 1, outgoing);
				step.Insert(step.Count - 1, incoming);
				return;
			}

			// the incoming line must not get closer to the outgoing line
			Vector2D direction = outgoing.Displacement.Normalized();
			Vector2D relative = incoming.P1.ToVector2D().Minus(outgoing.P1.ToVector2D());
			double startDistance = relative.Minus(direction.Times(direction.Dot(relative))).Length;

			relative = incoming.P2.ToVector2D().Minus(outgoing.P1.ToVector2D());
			double endDistance = relative.Minus(direction.Times(direction.Dot(relative))).Length;

			// Joining is abandoned when the incoming line converges on the outgoing one.
			if (endDistance < startDistance)
				return;

			// the outgoing line must not get farther from the incoming line
			direction = incoming.Displacement.Normalized();
			relative = outgoing.P1.ToVector2D().Minus(incoming.P1.ToVector2D());
			startDistance = relative.Minus(direction.Times(direction.Dot(relative))).Length;

			relative = outgoing.P2.ToVector2D().Minus(incoming.P1.ToVector2D());
			endDistance = relative.Minus(direction.Times(direction.Dot(relative))).Length;

			// Joining is also abandoned when the outgoing line diverges from the incoming one.
			if (endDistance > startDistance)
				return;

			step.Insert(step.Count - 1, outgoing);
			step.Insert(step.Count - 1, new DLine2D(outgoing.P2, incoming.P1));
			step.Insert(step.Count - 1, incoming);
		}

		// builds the step line for a path line, moving from the start offset to the end offset
		private static DLine2D OffsetStepLine(DLine2D line, double startOffset, double endOffset, double endY, double angle, bool DirectionCounterClockwise, bool OutsideClockwise)
		{
			Vector2D direction = line.Displacement.Normalized();
			Vector2D normal;

			// The normal points to the outside side. It depends on both the travel direction and
			// the outside orientation.
			if (DirectionCounterClockwise == OutsideClockwise)
			{
				normal = direction.Rotate90();
			}
			else
			{
				normal = direction.RotateNeg90();
			}

			// endY is reached inside this line, so the step line ends exactly at that offset.
			if (endY < endOffset)
			{
				// the final distance is reached along this line
				Vector2D start = line.P1.ToVector2D().Plus(normal.Times(startOffset));
				double sine = Math.Abs(Math.Sin(angle));

				// For shallow angles under 30°, length is measured along the path, giving dy/tan.
				// Otherwise it is measured along the slanted line, giving dy/sin.
				if (sine < 0.5)
				{
					Vector2D shortDisplacement = new Vector2D(line.Displacement.Direction + angle).Times((endY - startOffset) / Math.Abs(Math.Tan(angle)));
					return new DLine2D(new DPoint2D(start), new DPoint2D(start.Plus(shortDisplacement)));
				}

				double stepLength = (endY - startOffset) / sine;
				Vector2D displacement = new Vector2D(line.Displacement.Direction + angle).Times(stepLength);
				return new DLine2D(new DPoint2D(start), new DPoint2D(start.Plus(displacement)));
			}

			Vector2D lineStart = line.P1.ToVector2D();
			return new DLine2D(new DPoint2D(lineStart.Plus(normal.Times(startOffset))), new DPoint2D(line.P2.ToVector2D().Plus(normal.Times(endOffset))));
		}
	}
}
