/*
 * Groups DXF entities so they can be written and measured together. getDXF joins the text of each
 * entity in elements, while Bounds combines the boxes of both elements and containedEntities.
 */
using System;
using System.Collections.Generic;

namespace ArtManagedLibrary.OldDXF
{
    [CLSCompliant(false)]
    public class DXFLineMesh : DXFOutputType
    {
        /// <summary>
        /// Neither list is created here. elements must be assigned before getDXF or Bounds is used,
        /// and containedEntities before Bounds whenever elements is not empty.
        /// </summary>
        public List<DXFEntity> elements;
        public List<DXFEntity> containedEntities;

        public virtual String getDXF()
        {
            String returnvalue = String.Empty;

            foreach (DXFEntity element in elements)
            {
                returnvalue += element.getDXF();
            }

            return returnvalue;
        }
        public void move(double x, double y)
        {
        }
        public void rotate(double x, double y, double r)
        {
        }

        public CydeDor.Bounds Bounds
        {
            get
            {
                // An empty elements list gives a zero box even when containedEntities has entries.
                if (this.elements.Count == 0)
                    return new CydeDor.Bounds(0, 0, 0, 0, 0, 0);
                var ret = elements.GetEnumerator();
                ret.MoveNext();
                var b = ret.Current.Bounds;
                for (; ret.MoveNext(); )
                    b = b.Combine(ret.Current.Bounds);
                ret = containedEntities.GetEnumerator();
                while (ret.MoveNext())
                    b = b.Combine(ret.Current.Bounds);
                return b;
            }
        }
    }
}
