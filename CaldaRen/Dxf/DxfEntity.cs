/*
 * Represents one DXF entity as a dictionary of properties plus a type, a subtype and the group
 * code/value pairs that builders did not recognise. Builders add those pairs with AddUnknown, and
 * then ProcessUnknowns walks them. It moves the pairs between 102 group lines into extension
 * dictionary handles, reactor handles or nested data trees, and removes every pair it consumes. It
 * then calls the same step on SubClass.
 */
using System;
using System.Collections.Generic;

namespace CaldaRen.Dxf
{
    /// <summary>
    /// represents a DXF entity
    /// </summary>
    [Serializable]
    public class DxfEntity : Dictionary<string, object>
    {
        private string m_type;
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        private string m_subType;
        public string SubType
        {
            get { return m_subType; }
            set { m_subType = value; }
        }

        /// <summary>
        /// Pairs stay in arrival order, and after ProcessUnknowns only pairs that belong to no 102
        /// group remain here.
        /// </summary>
        protected List<KeyValuePair<int, string>> m_unknowns = new List<KeyValuePair<int, string>>();
        public IList<KeyValuePair<int, string>> Unknowns
        {
            get { return m_unknowns; }
        }

        /// <summary>
        /// filled in by entity builders
        /// </summary>
        protected internal void AddUnknown(int key, String value)
        {
            // Call order matters, because ProcessUnknowns matches opening and closing 102 lines by
            // their position.
            m_unknowns.Add(new KeyValuePair<int, string>(key, value));
        }

        private List<string> m_extensionDictionaryHandles = new List<string>();
        protected List<string> ExtensionDictionaryHandles
        {
            get { return m_extensionDictionaryHandles; }
        }

        private List<string> m_persistentReactorHandles = new List<string>();
        public List<string> PersistentReactorHandles
        {
            get { return m_persistentReactorHandles; }
        }

        private List<DXFNestedDataNode> m_nestedDataList = new List<DXFNestedDataNode>();
        public List<DXFNestedDataNode> NestedData
        {
            get { return m_nestedDataList; }
        }

        private DXFSubClass m_subclass;
        public DXFSubClass SubClass
        {
            get { return m_subclass; }
            set { m_subclass = value; }
        }

        protected internal void ProcessUnknowns()
        {
            int unknownsIndex = -1;
            int unknownsCount = m_unknowns.Count;
            // iterate over all the unknown block
            for (int i = 0; i < m_unknowns.Count; )
            {
                // If the last pass neither moved i nor changed the list length, it made no
                // progress, so i is advanced to keep the loop from repeating the same pair.
                if (unknownsIndex == i && unknownsCount == m_unknowns.Count)
                {
                    // didn't move
                    i++;
                    continue;
                }
                unknownsIndex = i;
                unknownsCount = m_unknowns.Count;

                KeyValuePair<int, string> unknown = m_unknowns[i];

                // In DXF, code 102 opens an application group with a value starting with "{" and
                // closes it with "}".
                if (unknown.Key == 102)
                {
                    // handle the lists of handles (omit the cap 102 lines)
                    if (unknown.Value == "{ACAD_XDICTIONARY")
                    {
                        // process extension dictionary.
                        m_unknowns.RemoveAt(i);
                        // Each removal shifts the next pair into slot i, so i stays fixed while
                        // the handles are collected.
                        while (i < m_unknowns.Count && m_unknowns[i].Key != 102)
                        {
                            m_extensionDictionaryHandles.Add(m_unknowns[i].Value);
                            m_unknowns.RemoveAt(i);
                        }
                        // the next one is the 102 we were looking for..remove it
                        if (i < m_unknowns.Count)
                        {
                            // The first 102 pair ends the group whatever its value, and if the
                            // list runs out first, the group simply ends there.
                            m_unknowns.RemoveAt(i);
                        }
                    }
                    else if (unknown.Value == "{ACAD_REACTORS")
                    {
                        // process persistent reactors.
                        m_unknowns.RemoveAt(i);
                        // Example: [102 "{ACAD_REACTORS", 330 "1F", 330 "2A", 102 "}", 8 "0"] at
                        // i=0 gives reactor handles ["1F","2A"] and leaves [8 "0"].
                        while (i < m_unknowns.Count && m_unknowns[i].Key != 102)
                        {
                            m_persistentReactorHandles.Add(m_unknowns[i].Value);
                            m_unknowns.RemoveAt(i);
                        }
                        // the next one is the 102 we were looking for..remove it
                        if (i < m_unknowns.Count)
                        {
                            m_unknowns.RemoveAt(i);
                        }
                    }
                    else
                    {
                        // A nested block is removed by importNestedDataBlock, so i is not
                        // advanced. Other 102 values, such as a stray "}", are left in place and
                        // skipped.
                        if (unknown.Value != null && unknown.Value.Length > 0 && unknown.Value[0] == '{')
                            m_nestedDataList.Add(importNestedDataBlock(m_unknowns, i));
                        else
                            i += 1;
                    }
                }
                else
                {
                    i += 1;
                }
            }

            if (SubClass != null)
                SubClass.ProcessUnknowns();
        }

        /// <summary>
        /// The opening pair becomes the root's CurrentDataItem, and each following pair becomes a
        /// leaf child until a 102 "}" is found and dropped. An inner 102 starting with "{" recurses
        /// into a child node. Every pair is removed at index i, so the caller's i then points past
        /// the block, and without a closing "}" the block runs to the end of the list. Example:
        /// [102 "{A", 1 "x", 102 "{B", 2 "y", 102 "}", 102 "}"] gives root {A} with children (1,x)
        /// and {B}, and {B} has the child (2,y).
        /// </summary>
        private static DXFNestedDataNode importNestedDataBlock(List<KeyValuePair<int, string>> unknowns, int i)
        {
            DXFNestedDataNode root = new DXFNestedDataNode();
            root.CurrentDataItem = unknowns[i];
            unknowns.RemoveAt(i);
            while (i < unknowns.Count)
            {
                if (unknowns[i].Key == 102)
                {
                    if (unknowns[i].Value == "}")
                    {
                        unknowns.RemoveAt(i);
                        break;
                    }
                    else if (unknowns[i].Value != null && unknowns[i].Value.Length > 0)
                    {
                        if (unknowns[i].Value[0] == '{')
                        {
                            root.Data.Add(importNestedDataBlock(unknowns, i));
                            // The recursive call has already removed the inner block's pairs, so
                            // the loop goes on at the same i.
                            continue;
                        }
                    }
                }

                // Any other pair, including a 102 that is empty or does not start with "{", is
                // stored as a leaf.
                DXFNestedDataNode node = new DXFNestedDataNode();
                node.CurrentDataItem = unknowns[i];
                root.Data.Add(node);
                unknowns.RemoveAt(i);
            }
            return root;
        }
    }
}
