/*
 * A leaf menu entry; its constructor names both Identity and LCD7 after the given identifier.
 */
using System;

namespace CylaRen
{
    [Serializable]
    public class PendantItem : PendantMenuItem
    {
        /// <summary>
        /// For reading menu.xml.
        /// </summary>
        public PendantItem()
        {
        }

        public PendantItem(string Identifier)
        {
            Identity = Identifier;
            LCD7 = Identifier;
        }
    }
}
