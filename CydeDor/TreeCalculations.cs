/*
 * Groups closed routes by containment, judged by whether a route's first point lies inside another
 * route. It returns each top-level route together with the routes directly beneath it in the tree.
 */
using ArtCollections;
using System.Collections.Generic;

namespace CydeDor
{
    public static class TreeCalculations
    {

        /// <summary>
        /// The result has one Pair per root: Value1 is the root route, and Value2 lists its direct
        /// children in tree order.
        /// </summary>
        public static IList<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> HierarchySortRoutes(IList<IList<DSegment2D>> values)
        {
            Tree<IList<DSegment2D>> treeArtworkObject = Tree<IList<DSegment2D>>.HierarchySort(values, TreeCalculations.CompareIfIs);
            // The tree is set to breadth-first enumeration and Flatten(2) is applied before the
            // roots and their children are read.
            treeArtworkObject.EnumerationTransversalType = TreeTransversalType.BreathFirst;
            treeArtworkObject.Flatten(2);

            #region ProcessToMachining
            List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>> processToMachining = new List<Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>>();
            foreach (Tree<IList<DSegment2D>>.Node node in treeArtworkObject.RootSiblings)
            {
                Pair<IList<DSegment2D>, IList<IList<DSegment2D>>> p = new Pair<IList<DSegment2D>, IList<IList<DSegment2D>>>();
                p.Value1 = node.Value;
                p.Value2 = new List<IList<DSegment2D>>();
                foreach (Tree<IList<DSegment2D>>.Node node2 in node.Children)
                {
                    p.Value2.Add(node2.Value);
                }
                processToMachining.Add(p);
            }
            #endregion

            return processToMachining;
        }

        /// <summary>
        /// Returns 1 when arg2 starts inside arg1 and −1 when arg1 starts inside arg2. It returns 0
        /// when neither starts inside the other, and that result is what HierarchySort receives to
        /// order the routes.
        /// </summary>
        private static int CompareIfIs(IList<DSegment2D> arg1, IList<DSegment2D> arg2)
        {
            if (Methods.IsWithin2D(arg1, arg2[0].P1) == true) return 1;
            if (Methods.IsWithin2D(arg2, arg1[0].P1) == true) return -1;
            return 0;

        }


    }
}
