/*
 * Holds a tree of pendant menu entries: a category keeps child categories or leaves and links each
 * child back to itself through Parent.
 */
using System;
using System.Collections.Generic;

namespace CylaRen
{
    [Serializable]
    public class PendantCategory : PendantMenuItem
    {
        private List<PendantMenuItem> _Items = new List<PendantMenuItem>();
        public PendantCategory()
        {

        }
        public PendantCategory(string Identifier)
        {
            Identity = Identifier;
            LCD7 = Identifier;
        }

        public List<PendantMenuItem> Items
        {
            get { return _Items; }
        }

        /// <summary>
        /// Sets Parent before adding; children added straight to Items skip this and keep a stale
        /// or null Parent.
        /// </summary>
        public void addItem( PendantMenuItem item)
        {
            item.Parent = this;
            _Items.Add(item);
        }

        /// <summary>
        /// Call after reading from XML, where Parent is not stored: relinks every child and
        /// recurses into subcategories.
        /// </summary>
        public void reloadParents()
        {
            foreach (PendantMenuItem i in Items)
            {
                PendantMenuItem p = i;
                p.Parent = this;
                if (i is PendantCategory)
                {
                    ((PendantCategory)i).reloadParents();
                }
            }
        }
    }
}
