/*
 * Four possible outcomes when comparing two items that may be unrelated.
 */
namespace CaldaRen.Collections.Generic
{
	public enum PartialComparisonEnum { LessThan, GreaterThan, OtherwiseRelated, NotRelated }
}
