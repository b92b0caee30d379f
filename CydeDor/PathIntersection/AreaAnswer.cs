/*
 * Holds the result of combining two geometric pieces as a tagged struct: AnswerType says which
 * location fields matter, and the other fields are ignored. Combine does the real work. It
 * switches on both inputs' kinds, treats Complete as an identity and Empty as absorbing, and
 * reduces pairs of horizontal, vertical, descending or ascending segments and corners to a Point,
 * a segment, a corner or Empty. Equals, GetHashCode and ToString each read only the fields the
 * current AnswerType uses, so stale values in unused fields never affect comparison, hashing or
 * text. The == and != operators forward to Equals.
 */
using System;
using System.Text;

namespace CydeDor.PathIntersection {
	/// <summary>
	/// Tagged value: AnswerType selects which of the four Vector2D fields carry meaning; the rest
	/// keep whatever they were given or their defaults.
	/// </summary>
	public struct AreaAnswer {
		/// <summary>
		/// Shared instance with AnswerType Complete; Combine hands back the other argument
		/// unchanged when area1 is Complete or area2 is Complete. These are writable static fields,
		/// so assigning to them changes what every later caller and every Combine result sees.
		/// </summary>
		public static AreaAnswer Complete;
		/// <summary>
		/// Shared instance with AnswerType Empty; Combine returns it from every failed overlap test
		/// and whenever either side is Empty.
		/// </summary>
		public static AreaAnswer Empty;
		/// <summary>
		/// Runs before the type is first used, so Complete and Empty are set before any Combine
		/// call reads them; their location fields stay default.
		/// </summary>
		static AreaAnswer() {
			Complete=new AreaAnswer(){AnswerType=Type.Complete};
			Empty=new AreaAnswer(){AnswerType=Type.Empty};
		}
		/// <summary>
		/// Line kinds use StartingLocation and EndingLocation, CornerPoint uses CornerLocation, and
		/// Point uses PointLocation.
		/// </summary>
		public enum Type {
			Complete,
			HorizontalLine,
			VerticalLine,
			DescendingLine,
			AscendingLine,
			CornerPoint,
			/// <summary>
			/// Point is produced by Combine but not accepted back into it: a Point as area1 throws
			/// InvalidOperationException, and a Point as area2 throws unless area1 is Complete or
			/// Empty.
			/// </summary>
			Point,
			Empty
		}
		public Type AnswerType;
		/// <summary>
		/// The range checks in Combine treat every sloped or vertical line as running from smaller
		/// to larger X, a DescendingLine's start as its high Y end and an AscendingLine's start as
		/// its low Y end.
		/// </summary>
		public Vector2D StartingLocation;
		public Vector2D EndingLocation;
		public Vector2D CornerLocation;
		public Vector2D PointLocation;
		/// <summary>
		/// Outer switch picks area1's kind, inner switch picks area2's kind. Line pairs return a
		/// Point clamped to the segments' endpoints, return the line itself when the two coincide,
		/// or return Empty when range checks rule out contact. Unknown enum values reach a default
		/// branch and throw InvalidOperationException.
		/// </summary>
		public static AreaAnswer Combine(AreaAnswer area1, AreaAnswer area2) {
			switch(area1.AnswerType) {
			default:
				throw new InvalidOperationException();
			// Complete with anything, even a Point, returns area2 without inspecting it.
			case Type.Complete:
				return area2;
			case Type.HorizontalLine:
				switch(area2.AnswerType) {
				default:
					throw new InvalidOperationException();
				case Type.Complete:
					return area1;
				case Type.HorizontalLine:
					// Two horizontal lines match only on StartingLocation.Y and X extents are not
					// compared, so area1 is returned whole. Example: Y 0.4 and 0.4 give area1; Y
					// 0.4 and 0.6 give Empty.
					if(area1.StartingLocation.Y==area2.StartingLocation.Y)
						return area1;
					else
						return Empty;
				// No range check: the crossing takes X from the vertical line and Y from the
				// horizontal one, even if neither segment's extent reaches it.
				case Type.VerticalLine: {
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y)
					};
				}
				case Type.DescendingLine: {
					// Empty unless the descending line's Y range, from StartingLocation.Y down to
					// EndingLocation.Y, contains the horizontal Y.
					if(area2.StartingLocation.Y<area1.StartingLocation.Y)
						return Empty;
					if(area2.EndingLocation.Y>area1.StartingLocation.Y)
						return Empty;
					// Fraction along the descending line at which it reaches the horizontal Y.
					// Example: start (0,0.8), end (1,0.2), horizontal Y 0.5 gives
					// t=(0.5-0.8)/(0.2-0.8)=0.5 and point (0.5,0.5).
					double t=(area1.StartingLocation.Y-area2.StartingLocation.Y)/(area2.EndingLocation.Y-area2.StartingLocation.Y);
					// NaN covers 0/0, where the descending line has no Y span and lies exactly on
					// the horizontal Y; the horizontal line's midpoint is used then. A t at or
					// beyond 0 or 1 snaps to that endpoint's X, so the point stays on the segment.
					if(double.IsNaN(t))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area1.StartingLocation+area1.EndingLocation)/2,
						};
					else if(t<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y)
						};
					else if(t>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.EndingLocation.X,area1.StartingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area2.StartingLocation.X+(area2.EndingLocation.X-area2.StartingLocation.X)*t,area1.StartingLocation.Y)
					};
				}
				case Type.AscendingLine: {
					// Mirror of the descending case: the ascending line's Y must run from
					// StartingLocation.Y up to EndingLocation.Y around the horizontal Y. The t,
					// NaN and clamping rules are the same.
					if(area2.StartingLocation.Y>area1.StartingLocation.Y)
						return Empty;
					if(area2.EndingLocation.Y<area1.StartingLocation.Y)
						return Empty;
					double t=(area1.StartingLocation.Y-area2.StartingLocation.Y)/(area2.EndingLocation.Y-area2.StartingLocation.Y);
					if(double.IsNaN(t))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area1.StartingLocation+area1.EndingLocation)/2,
						};
					else if(t<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y)
						};
					else if(t>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.EndingLocation.X,area1.StartingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area2.StartingLocation.X+(area2.EndingLocation.X-area2.StartingLocation.X)*t,area1.StartingLocation.Y)
					};
				}
				case Type.CornerPoint:
					// A corner survives only if it equals one of the line's endpoints exactly, and
					// then the corner answer itself is returned.
					if(area2.CornerLocation==area1.StartingLocation||area2.CornerLocation==area1.EndingLocation)
						return area2;
					else
						return Empty;
				case Type.Empty:
					return area2;
				}
			case Type.VerticalLine:
				switch(area2.AnswerType) {
				default:
					throw new InvalidOperationException();
				case Type.Complete:
					return area1;
				// Same crossing as horizontal-versus-vertical with the roles swapped; there is
				// again no extent check.
				case Type.HorizontalLine: {
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area1.StartingLocation.X,area2.StartingLocation.Y)
					};
				}
				case Type.VerticalLine:
					// Vertical lines coincide when their X matches; Y extents are not compared.
					if(area1.StartingLocation.X==area2.StartingLocation.X)
						return area1;
					else
						return Empty;
				case Type.DescendingLine:
				case Type.AscendingLine: {
					// Both sloped kinds share this branch because the test and interpolation use
					// only X. The vertical X must lie between the sloped line's start and end X,
					// and s is the fraction along X. Example: sloped line (0.2,0.9) to (0.6,0.1)
					// with vertical X 0.4 gives s=0.5 and point (0.4,0.5).
					if(area1.StartingLocation.X<area2.StartingLocation.X)
						return Empty;
					if(area2.EndingLocation.X<area1.StartingLocation.X)
						return Empty;
					double s=(area1.StartingLocation.X-area2.StartingLocation.X)/(area2.EndingLocation.X-area2.StartingLocation.X);
					// NaN covers a sloped line with zero X span lying exactly on the vertical X,
					// and the vertical line's midpoint is used. Otherwise s clamps to the start or
					// end Y.
					if(double.IsNaN(s))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area1.StartingLocation+area1.EndingLocation)/2,
						};
					else if(s<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area1.StartingLocation.X,area2.StartingLocation.Y)
						};
					else if(s>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area1.StartingLocation.X,area2.EndingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area1.StartingLocation.X,area2.StartingLocation.Y+(area2.EndingLocation.Y-area2.StartingLocation.Y)*s)
					};
				}
				case Type.CornerPoint:
					if(area2.CornerLocation==area1.StartingLocation||area2.CornerLocation==area1.EndingLocation)
						return area2;
					else
						return Empty;
				case Type.Empty:
					return area2;
				}
			case Type.DescendingLine:
				switch(area2.AnswerType) {
				default:
					throw new InvalidOperationException();
				case Type.Complete:
					return area1;
				case Type.HorizontalLine: {
					// Same computation as horizontal-versus-descending with the arguments swapped:
					// X is interpolated along area1, and the NaN midpoint comes from area2, the
					// horizontal line.
					if(area2.StartingLocation.Y>area1.StartingLocation.Y)
						return Empty;
					if(area1.EndingLocation.Y>area2.StartingLocation.Y)
						return Empty;
					double t=(area2.StartingLocation.Y-area1.StartingLocation.Y)/(area1.EndingLocation.Y-area1.StartingLocation.Y);
					if(double.IsNaN(t))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area2.StartingLocation+area2.EndingLocation)/2,
						};
					else if(t<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area1.StartingLocation.X,area2.StartingLocation.Y)
						};
					else if(t>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area1.EndingLocation.X,area2.StartingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area1.StartingLocation.X+(area1.EndingLocation.X-area1.StartingLocation.X)*t,area2.StartingLocation.Y)
					};
				}
				case Type.VerticalLine: {
					// Same as the vertical-versus-sloped case with roles swapped: area2's X must
					// fall in area1's X range, and Y is interpolated along area1.
					if(area2.StartingLocation.X<area1.StartingLocation.X)
						return Empty;
					if(area1.EndingLocation.X<area2.StartingLocation.X)
						return Empty;
					double s=(area2.StartingLocation.X-area1.StartingLocation.X)/(area1.EndingLocation.X-area1.StartingLocation.X);
					if(double.IsNaN(s))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area2.StartingLocation+area2.EndingLocation)/2,
						};
					else if(s<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y)
						};
					else if(s>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.StartingLocation.X,area1.EndingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y+(area1.EndingLocation.Y-area1.StartingLocation.Y)*s)
					};
				}
				case Type.DescendingLine:
					// Identical descending segments overlap along their whole length, so the
					// segment is returned. Every other descending pair yields a Point or Empty.
					if(area1.StartingLocation==area2.StartingLocation&&area1.EndingLocation==area2.EndingLocation)
						return area1;
					// Bounding rejection: the X ranges must overlap, and neither line's low Y end
					// may be above the other line's high Y end.
					if(area1.EndingLocation.X<area2.StartingLocation.X)
						return Empty;
					if(area2.EndingLocation.X<area1.StartingLocation.X)
						return Empty;
					if(area1.EndingLocation.Y>area2.StartingLocation.Y)
						return Empty;
					if(area2.EndingLocation.Y>area1.StartingLocation.Y)
						return Empty;
					// A shared start or end point is an intersection whatever the boundary tests
					// below would decide, so it is returned first.
					if(area1.StartingLocation==area2.StartingLocation)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=area1.StartingLocation,
						};
					if(area1.EndingLocation==area2.EndingLocation)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=area1.EndingLocation,
						};
					// Boundary tests compare endpoints against coordinates 0 and 1 and against
					// area1's endpoints, splitting on whether area1 starts at X 0 and ends at X 1.
					// Each listed configuration returns Empty. Example: area1 (0,0.8) to (1,0.2)
					// with area2 (0,0.9) to (1,0.5) passes the first two tests, because area2 is
					// above area1 at both ends, and gives Empty.
					if(area1.StartingLocation.X==0) {
						if(area1.EndingLocation.X==1) {
							if(area2.StartingLocation.X==0&&area2.StartingLocation.Y>area1.StartingLocation.Y || area2.StartingLocation.Y==1) {
								if(area2.EndingLocation.X==1&&area2.EndingLocation.Y>area1.EndingLocation.Y)
									return Empty;
							}
							if(area2.StartingLocation.X==0&&area2.StartingLocation.Y<area1.StartingLocation.Y && (area2.EndingLocation.Y==0 || area2.EndingLocation.X==1&&area2.EndingLocation.Y<area1.EndingLocation.Y))
								return Empty;
						} else {
							if(area2.StartingLocation.X==0&&area2.StartingLocation.Y>area1.StartingLocation.Y || area2.StartingLocation.Y==1) {
								if(area2.EndingLocation.X==1 || area2.EndingLocation.Y==0&&area2.EndingLocation.X>area1.EndingLocation.X)
									return Empty;
							}
							if(area2.StartingLocation.X==0&&area2.StartingLocation.Y<area1.StartingLocation.Y&&area2.EndingLocation.Y==0&&area2.EndingLocation.X<area1.EndingLocation.X)
								return Empty;
						}
					} else {
						if(area1.EndingLocation.X==1) {
							if(area2.StartingLocation.Y==1&&area2.StartingLocation.X>area1.StartingLocation.X && area2.EndingLocation.X==1&&area2.EndingLocation.Y>area1.EndingLocation.Y)
								return Empty;
							else if((area2.StartingLocation.X==0||area2.StartingLocation.Y==1&&area2.StartingLocation.X<area1.StartingLocation.X) && (area2.EndingLocation.Y==0 || area2.EndingLocation.X==1&&area2.EndingLocation.Y<area1.EndingLocation.Y))
								return Empty;
						} else {
							if(area2.StartingLocation.Y==1&&area2.StartingLocation.X>area1.StartingLocation.X) {
								if(area2.EndingLocation.X==1 || area2.EndingLocation.Y==0&&area2.EndingLocation.X>area1.EndingLocation.X)
									return Empty;
							}
							if(area2.StartingLocation.X==0 || area2.StartingLocation.Y==1&&area2.StartingLocation.X<area1.StartingLocation.X) {
								if(area2.EndingLocation.Y==0 && area2.EndingLocation.X<area1.EndingLocation.X)
									return Empty;
							}
						}
					}
					// An immediately invoked delegate builds the Point. The longer segment is the
					// reference. Each endpoint of the shorter one, taken relative to the
					// reference's start, is passed to Dot with Rotate90 of the reference's
					// direction, and t is where the straight-line interpolation between those two
					// values reaches zero. Example: tail -2 and tip 6 give t=2/8=0.25, a quarter
					// of the way along the shorter segment.
					return new Func<AreaAnswer>(delegate(){
						var result=new AreaAnswer();
						result.AnswerType=Type.Point;
						if((area1.EndingLocation-area1.StartingLocation).Length>(area2.EndingLocation-area2.StartingLocation).Length) {
							var alongMajor=area1.EndingLocation.Minus(area1.StartingLocation).Rotate90();
							var alongMajorTip=(area2.EndingLocation-area1.StartingLocation).Dot(alongMajor);
							var alongMajorTail=(area2.StartingLocation-area1.StartingLocation).Dot(alongMajor);
							var t=-alongMajorTail/(alongMajorTip-alongMajorTail);
							// NaN arises when tail and tip are both zero, and the shorter
							// segment's midpoint is used. Equal nonzero values give an infinite t,
							// which the clamps turn into an endpoint.
							if(double.IsNaN(t))
								result.PointLocation=(area2.StartingLocation+area2.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area2.StartingLocation;
							else if(t>=1)
								result.PointLocation=area2.EndingLocation;
							else
								result.PointLocation=area2.StartingLocation+(area2.EndingLocation-area2.StartingLocation)*t;
						} else {
							// Taken when area2 is at least as long as area1, equal lengths
							// included; the roles swap and the point is placed along area1.
							var alongMinor=area2.EndingLocation.Minus(area2.StartingLocation).Rotate90();
							var alongMinorTip=(area1.EndingLocation-area2.StartingLocation).Dot(alongMinor);
							var alongMinorTail=(area1.StartingLocation-area2.StartingLocation).Dot(alongMinor);
							var t=-alongMinorTail/(alongMinorTip-alongMinorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area1.StartingLocation+area1.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area1.StartingLocation;
							else if(t>=1)
								result.PointLocation=area1.EndingLocation;
							else
								result.PointLocation=area1.StartingLocation+(area1.EndingLocation-area1.StartingLocation)*t;
						}
						return result;
					})();
				case Type.AscendingLine:
					// Descending against ascending needs only bounding checks. The X ranges must
					// overlap, the descending line's low end must not be above the ascending
					// line's high end, and its high end must not be below the ascending line's low
					// end. There is no identical-segment or shared-endpoint shortcut here.
					if(area1.EndingLocation.X<area2.StartingLocation.X)
						return Empty;
					if(area2.EndingLocation.X<area1.StartingLocation.X)
						return Empty;
					if(area1.EndingLocation.Y>area2.EndingLocation.Y)
						return Empty;
					if(area1.StartingLocation.Y<area2.StartingLocation.Y)
						return Empty;
					// Same longest-segment interpolation as for two descending lines.
					return new Func<AreaAnswer>(delegate(){
						var result=new AreaAnswer();
						result.AnswerType=Type.Point;
						if((area1.EndingLocation-area1.StartingLocation).Length>(area2.EndingLocation-area2.StartingLocation).Length) {
							var alongMajor=(area1.EndingLocation-area1.StartingLocation).Rotate90();
							var alongMajorTip=(area2.EndingLocation-area1.StartingLocation).Dot(alongMajor);
							var alongMajorTail=(area2.StartingLocation-area1.StartingLocation).Dot(alongMajor);
							var t=-alongMajorTail/(alongMajorTip-alongMajorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area2.StartingLocation+area2.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area2.StartingLocation;
							else if(t>=1)
								result.PointLocation=area2.EndingLocation;
							else
								result.PointLocation=area2.StartingLocation+(area2.EndingLocation-area2.StartingLocation)*t;
						} else {
							var alongMinor=(area2.EndingLocation-area2.StartingLocation).Rotate90();
							var alongMinorTip=(area1.EndingLocation-area2.StartingLocation).Dot(alongMinor);
							var alongMinorTail=(area1.StartingLocation-area2.StartingLocation).Dot(alongMinor);
							var t=-alongMinorTail/(alongMinorTip-alongMinorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area1.StartingLocation+area1.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area1.StartingLocation;
							else if(t>=1)
								result.PointLocation=area1.EndingLocation;
							else
								result.PointLocation=area1.StartingLocation+(area1.EndingLocation-area1.StartingLocation)*t;
						}
						return result;
					})();
				case Type.CornerPoint:
					if(area2.CornerLocation==area1.StartingLocation||area2.CornerLocation==area1.EndingLocation)
						return area2;
					else
						return Empty;
				case Type.Empty:
					return area2;
				}
			case Type.AscendingLine:
				switch(area2.AnswerType) {
				default:
					throw new InvalidOperationException();
				case Type.Complete:
					return area1;
				case Type.HorizontalLine: {
					// Empty unless the horizontal Y lies between the ascending line's start Y and
					// end Y. Then t interpolates X along area1, as in the other
					// sloped-versus-horizontal cases.
					if(area2.StartingLocation.Y>area1.EndingLocation.Y)
						return Empty;
					if(area1.StartingLocation.Y>area2.StartingLocation.Y)
						return Empty;
					double t=(area2.StartingLocation.Y-area1.StartingLocation.Y)/(area1.EndingLocation.Y-area1.StartingLocation.Y);
					if(double.IsNaN(t))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area2.StartingLocation+area2.EndingLocation)/2,
						};
					else if(t<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area1.StartingLocation.X,area2.StartingLocation.Y)
						};
					else if(t>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area1.EndingLocation.X,area2.StartingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area1.StartingLocation.X+(area1.EndingLocation.X-area1.StartingLocation.X)*t,area2.StartingLocation.Y)
					};
				}
				case Type.VerticalLine: {
					// Same test and interpolation as descending-versus-vertical, since only X
					// ranges are checked.
					if(area2.StartingLocation.X<area1.StartingLocation.X)
						return Empty;
					if(area1.EndingLocation.X<area2.StartingLocation.X)
						return Empty;
					double s=(area2.StartingLocation.X-area1.StartingLocation.X)/(area1.EndingLocation.X-area1.StartingLocation.X);
					if(double.IsNaN(s))
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=(area2.StartingLocation+area2.EndingLocation)/2,
						};
					else if(s<=0)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y)
						};
					else if(s>=1)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=new Vector2D(area2.StartingLocation.X,area1.EndingLocation.Y)
						};
					return new AreaAnswer(){
						AnswerType=Type.Point,
						PointLocation=new Vector2D(area2.StartingLocation.X,area1.StartingLocation.Y+(area1.EndingLocation.Y-area1.StartingLocation.Y)*s)
					};
				}
				case Type.AscendingLine:
					// Ascending pairs follow the descending-pair sequence. Identical segments
					// return area1, bounding checks reject, shared endpoints return a Point,
					// boundary tests return Empty, and otherwise the delegate interpolates the
					// crossing.
					if(area1.StartingLocation==area2.StartingLocation&&area1.EndingLocation==area2.EndingLocation)
						return area1;
					if(area1.EndingLocation.X<area2.StartingLocation.X)
						return Empty;
					if(area2.EndingLocation.X<area1.StartingLocation.X)
						return Empty;
					// For ascending lines, area1's high end must not be below area2's low end, and
					// area2's high end must not be below area1's low end.
					if(area1.EndingLocation.Y<area2.StartingLocation.Y)
						return Empty;
					if(area2.EndingLocation.Y<area1.StartingLocation.Y)
						return Empty;
					if(area1.StartingLocation==area2.StartingLocation)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=area1.StartingLocation,
						};
					if(area1.EndingLocation==area2.EndingLocation)
						return new AreaAnswer(){
							AnswerType=Type.Point,
							PointLocation=area1.EndingLocation,
						};
					// As in the descending case, these tests split on whether area1 starts at X 0
					// and ends at X 1, with the Y comparisons arranged for lines whose start is
					// their low end.
					if(area1.StartingLocation.X==0) {
						if(area1.EndingLocation.X==1) {
							if(area2.StartingLocation.X==0&&area2.StartingLocation.Y>area1.StartingLocation.Y) {
								if(area2.EndingLocation.Y==1 || area2.EndingLocation.X==1&&area2.EndingLocation.Y>area1.EndingLocation.Y)
									return Empty;
							}
							if((area2.StartingLocation.Y==0 || area2.StartingLocation.X==0&&area2.StartingLocation.Y<area1.StartingLocation.Y) && (area2.EndingLocation.X==1&&area2.EndingLocation.Y<area1.EndingLocation.Y))
								return Empty;
						} else {
							if(area2.StartingLocation.X==0&&area2.StartingLocation.Y>area1.StartingLocation.Y&&area2.EndingLocation.Y==1 && area2.EndingLocation.X<area1.EndingLocation.X)
								return Empty;
							if((area2.StartingLocation.X==0&&area2.StartingLocation.Y<area1.StartingLocation.Y || area2.StartingLocation.Y==0) && (area2.EndingLocation.X==1 || area2.EndingLocation.Y==1&&area2.EndingLocation.X>area1.EndingLocation.X))
								return Empty;
						}
					} else {
						if(area1.EndingLocation.X==1) {
							if(area2.StartingLocation.X==0 || area2.StartingLocation.Y==0&&area2.StartingLocation.X<area1.StartingLocation.X) {
								if(area2.EndingLocation.Y==1 || area2.EndingLocation.X==1&&area2.EndingLocation.Y>area1.EndingLocation.Y)
									return Empty;
							}
							if(area2.StartingLocation.Y==0&&area2.StartingLocation.X>area1.StartingLocation.X&&area2.EndingLocation.X==1&&area2.EndingLocation.Y<area1.EndingLocation.Y)
								return Empty;
						} else {
							if(area2.StartingLocation.X==0 || area2.StartingLocation.Y==0&&area2.StartingLocation.X<area1.StartingLocation.X) {
								if(area2.EndingLocation.Y==1 && area2.EndingLocation.X<area1.EndingLocation.X)
									return Empty;
							}
							if(area2.StartingLocation.Y==0&&area2.StartingLocation.X>area1.StartingLocation.X) {
								if(area2.EndingLocation.X==1 || area2.EndingLocation.Y==1&&area2.EndingLocation.X>area1.EndingLocation.X)
									return Empty;
							}
						}
					}
					return new Func<AreaAnswer>(delegate(){
						var result=new AreaAnswer();
						result.AnswerType=Type.Point;
						if((area1.EndingLocation-area1.StartingLocation).Length>(area2.EndingLocation-area2.StartingLocation).Length) {
							var alongMajor=(area1.EndingLocation-area1.StartingLocation).Rotate90();
							var alongMajorTip=(area2.EndingLocation-area1.StartingLocation).Dot(alongMajor);
							var alongMajorTail=(area2.StartingLocation-area1.StartingLocation).Dot(alongMajor);
							var t=-alongMajorTail/(alongMajorTip-alongMajorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area2.StartingLocation+area2.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area2.StartingLocation;
							else if(t>=1)
								result.PointLocation=area2.EndingLocation;
							else
								result.PointLocation=area2.StartingLocation+(area2.EndingLocation-area2.StartingLocation)*t;
						} else {
							var alongMinor=area2.EndingLocation.Minus(area2.StartingLocation).Rotate90();
							var alongMinorTip=(area1.EndingLocation-area2.StartingLocation).Dot(alongMinor);
							var alongMinorTail=(area1.StartingLocation-area2.StartingLocation).Dot(alongMinor);
							var t=-alongMinorTail/(alongMinorTip-alongMinorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area1.StartingLocation+area1.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area1.StartingLocation;
							else if(t>=1)
								result.PointLocation=area1.EndingLocation;
							else
								result.PointLocation=area1.StartingLocation+(area1.EndingLocation-area1.StartingLocation)*t;
						}
						return result;
					})();
				case Type.DescendingLine:
					// The ascending line's high end must not be below the descending line's low
					// end, and its low end must not be above the descending line's high end.
					if(area1.EndingLocation.X<area2.StartingLocation.X)
						return Empty;
					if(area2.EndingLocation.X<area1.StartingLocation.X)
						return Empty;
					if(area1.EndingLocation.Y<area2.EndingLocation.Y)
						return Empty;
					if(area1.StartingLocation.Y>area2.StartingLocation.Y)
						return Empty;
					return new Func<AreaAnswer>(delegate(){
						var result=new AreaAnswer();
						result.AnswerType=Type.Point;
						if((area1.EndingLocation-area1.StartingLocation).Length>(area2.EndingLocation-area2.StartingLocation).Length) {
							var alongMajor=(area1.EndingLocation-area1.StartingLocation).Rotate90();
							var alongMajorTip=(area2.EndingLocation-area1.StartingLocation).Dot(alongMajor);
							var alongMajorTail=(area2.StartingLocation-area1.StartingLocation).Dot(alongMajor);
							var t=-alongMajorTail/(alongMajorTip-alongMajorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area2.StartingLocation+area2.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area2.StartingLocation;
							else if(t>=1)
								result.PointLocation=area2.EndingLocation;
							else
								result.PointLocation=area2.StartingLocation+(area2.EndingLocation-area2.StartingLocation)*t;
						} else {
							var alongMinor=(area2.EndingLocation-area2.StartingLocation).Rotate90();
							var alongMinorTip=(area1.EndingLocation-area2.StartingLocation).Dot(alongMinor);
							var alongMinorTail=(area1.StartingLocation-area2.StartingLocation).Dot(alongMinor);
							var t=-alongMinorTail/(alongMinorTip-alongMinorTail);
							if(double.IsNaN(t))
								result.PointLocation=(area1.StartingLocation+area1.EndingLocation)/2;
							else if(t<=0)
								result.PointLocation=area1.StartingLocation;
							else if(t>=1)
								result.PointLocation=area1.EndingLocation;
							else
								result.PointLocation=area1.StartingLocation+(area1.EndingLocation-area1.StartingLocation)*t;
						}
						return result;
					})();
				case Type.CornerPoint:
					if(area2.CornerLocation==area1.StartingLocation||area2.CornerLocation==area1.EndingLocation)
						return area2;
					else
						return Empty;
				case Type.Empty:
					return area2;
				}
			case Type.CornerPoint:
				switch(area2.AnswerType) {
				default:
					throw new InvalidOperationException();
				case Type.Complete:
					return area1;
				case Type.HorizontalLine:
				case Type.VerticalLine:
				case Type.DescendingLine:
				case Type.AscendingLine:
					// A corner survives only when it equals one of the line's endpoints. This
					// matches the line-versus-corner cases, so the result is the corner whichever
					// argument order is used.
					if(area1.CornerLocation==area2.StartingLocation||area1.CornerLocation==area2.EndingLocation)
						return area1;
					else
						return Empty;
				case Type.CornerPoint:
					// Two corners meet only if their locations are equal.
					if(area1.CornerLocation==area2.CornerLocation)
						return area1;
					else
						return Empty;
				case Type.Empty:
					return area2;
				}
			case Type.Empty:
				// Empty absorbs anything, a Point included, because this returns before area2's
				// kind is examined.
				return area1;
			}
		}
		/// <summary>
		/// Unboxing to AreaAnswer throws InvalidCastException for any other type, and that is
		/// turned into false. Only the fields the shared AnswerType uses are compared, so two Empty
		/// answers are equal whatever their location fields hold.
		/// </summary>
		public override bool Equals(object obj) {
			if(obj==null)
				return false;
			AreaAnswer answerObj;
			try {
				answerObj=(AreaAnswer)obj;
			} catch(InvalidCastException) {
				return false;
			}
			if(this.AnswerType!=answerObj.AnswerType)
				return false;
			switch(AnswerType) {
			case Type.HorizontalLine:
			case Type.VerticalLine:
			case Type.DescendingLine:
			case Type.AscendingLine:
				return this.StartingLocation==answerObj.StartingLocation&&this.EndingLocation==answerObj.EndingLocation;
			case Type.CornerPoint:
				return this.CornerLocation==answerObj.CornerLocation;
			case Type.Point:
				return this.PointLocation==answerObj.PointLocation;
			case Type.Complete:
			case Type.Empty:
				return true;
			}
			// Reached only for an AnswerType value outside the named members.
			return false;
		}
		/// <summary>
		/// Hashes a text key made of the enum number and only the fields Equals compares, joined by
		/// ';'. For example, a CornerPoint at (0.5,1) gives a key like 5;0.5;1. Append(double)
		/// formats with the current culture.
		/// </summary>
		public override int GetHashCode() {
			var result=new StringBuilder();
			result.Append((int)AnswerType);
			result.Append(';');
			switch(AnswerType) {
			case Type.HorizontalLine:
			case Type.VerticalLine:
			case Type.DescendingLine:
			case Type.AscendingLine:
				result.Append(StartingLocation.X);
				result.Append(';');
				result.Append(StartingLocation.Y);
				result.Append(';');
				result.Append(EndingLocation.X);
				result.Append(';');
				result.Append(EndingLocation.Y);
				break;
			case Type.CornerPoint:
				result.Append(CornerLocation.X);
				result.Append(';');
				result.Append(CornerLocation.Y);
				break;
			case Type.Point:
				result.Append(PointLocation.X);
				result.Append(';');
				result.Append(PointLocation.Y);
				break;
			case Type.Complete:
				break;
			case Type.Empty:
				break;
			}
			return result.ToString().GetHashCode();
		}
		/// <summary>
		/// The type name is followed directly by the relevant locations, with " to " between a
		/// line's two endpoints.
		/// </summary>
		public override string ToString() {
			var result=new StringBuilder("AreaAnswer{");
			result.Append(AnswerType.ToString());
			switch(AnswerType) {
			case Type.HorizontalLine:
			case Type.VerticalLine:
			case Type.DescendingLine:
			case Type.AscendingLine:
				result.Append(StartingLocation.ToString());
				result.Append(" to ");
				result.Append(EndingLocation.ToString());
				break;
			case Type.CornerPoint:
				result.Append(CornerLocation.ToString());
				break;
			case Type.Point:
				result.Append(PointLocation.ToString());
				break;
			case Type.Complete:
				break;
			case Type.Empty:
				break;
			}
			result.Append('{');
			return result.ToString();
		}
		/// <summary>
		/// Value equality through Equals, which receives a boxed copy of a2.
		/// </summary>
		public static bool operator==(AreaAnswer a1, AreaAnswer a2) {
			return a1.Equals(a2);
		}
		public static bool operator!=(AreaAnswer a1, AreaAnswer a2) {
			return !a1.Equals(a2);
		}
	}
}
