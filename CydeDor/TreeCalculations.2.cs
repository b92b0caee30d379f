/*
 * Groups routes by containment: a hierarchy sort orders them with a comparer that asks whether one
 * route's first point lies inside another, and each top-level route is returned paired with the
 * routes directly beneath it.
 */
using System.Collections.Generic;
using ArtCollections;

namespace CydeDor
{
	public static class TreeCalculations
	{
		public static IList<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> HierarchySortRoutes(IList<IList<DSegment2D>> values)
		{
			IList<IList<DSegment2D>> route = values;
			Tree<IList<DSegment2D>> hierarchy = Tree<IList<DSegment2D>>.HierarchySort(route, delegate(IList<DSegment2D> a, IList<DSegment2D> b)
			{
				IList<DSegment2D> sol = a;

				IList<DSegment2D> rasterInside = b;

				// Only the first start point of each route is tested; returning 0 means neither
				// start lies inside the other route.
				if (Methods.IsWithin2D(sol, rasterInside[0].P1))
					return 1;
				else if (Methods.IsWithin2D(rasterInside, a[0].P1))
					return -1;

				return 0;
			});

			hierarchy.EnumerationTransversalType = TreeTransversalType.TransversalLevel;
			hierarchy.Flatten(2);

			List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> ret = new List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>>();

			// Each root-level node yields one pair, so the result holds one entry per top-level
			// route.
			foreach (Tree<IList<DSegment2D>>.Node hierarchyNode in hierarchy.RootSiblings)
			{
				Pair<IList<DSegment2D>, IList<IList<DSegment2D>>> elem = new Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>();

				elem.Value1 = hierarchyNode.Value;
				elem.Value2 = new List<IList<DSegment2D>>();

				// Takes direct children
				foreach (Tree<IList<DSegment2D>>.Node child in hierarchyNode.Children)
				{
					elem.Value2.Add(child.Value);
				}

				ret.Add(elem);
			}

			return ret;
		}
	}
}
