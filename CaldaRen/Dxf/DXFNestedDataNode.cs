using System.Collections.Generic;

namespace CaldaRen.Dxf
{
    /// <summary>
    /// a class to represent nested data from an unknown block
    /// </summary>
    public class DXFNestedDataNode
    {
        /// <summary>
        /// Children in file order; empty for a plain pair. A block's closing "}" is not stored.
        /// </summary>
        private List<DXFNestedDataNode> m_data = new List<DXFNestedDataNode>();
        public List<DXFNestedDataNode> Data
        {
            get { return m_data; }
        }

        private KeyValuePair<int, string> m_currentData;
        public KeyValuePair<int, string> CurrentDataItem
        {
            get { return m_currentData; }
            set { m_currentData = value; }
        }
    }
}
