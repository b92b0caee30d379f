/*
 * Adds keyboard navigation to a property grid, so Tab and Shift+Tab step through the visible
 * property rows in display order. ProcessCmdKey climbs from the selected item to the root and
 * flattens the expanded tree into one ordered list with AddFlattened. It then moves one step along
 * that list, wrapping at both ends. With ExpandOnTab set, a row with children is expanded going
 * forward and collapsed going back, which changes what the next flattening returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace ArtControlLibrary
{
    public class TabbedPropertyGrid : PropertyGridEx
    {
        /// <summary>
        /// Defaults to true, so Tab expands rows that have children unless a caller turns it off.
        /// </summary>
        bool _expandOnTab = true;

        public TabbedPropertyGrid()
        {
        }


        public void SelectFirstGridItem()
        {
            if (SelectedGridItem != null)
            {
                GridItem GI = SelectedGridItem;

                // In alphabetical order properties hang directly off the root, so the first child
                // of the selected item's parent is the first row.
                if (this.PropertySort == PropertySort.Alphabetical)
                {
                    if (GI.Parent != null)
                    {
                        if (GI.Parent.GridItems.Count > 0)
                        {
                            GridItem CategoryGI = GI.Parent;
                            CategoryGI.GridItems[0].Select();
                        }
                    }
                }
                else
                {
                    // Categorized: the parent is a category and the grandparent is the root, so
                    // the first property of the first category is chosen; nothing happens if that
                    // category is empty.
                    if (GI.Parent != null && GI.Parent.Parent != null)
                    {
                        if (GI.Parent.Parent.GridItems.Count > 0)
                        {
                            if (GI.Parent.Parent.GridItems[0].GridItems.Count > 0)
                            {
                                GridItem CGI = GI.Parent.Parent;
                                CGI.GridItems[0].GridItems[0].Select();
                            }
                        }
                    }
                }
            }
        }

        public bool ExpandOnTab
        {
            get
            {
                return this._expandOnTab;
            }
            set
            {
                this._expandOnTab = value;
            }
        }





        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);
        }



        /// <summary>
        /// Processes a command key.
        /// </summary>
        /// <param name="msg">A <see cref="T:System.Windows.Forms.Message"></see>, passed by reference, that represents the window message to process.</param>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"></see> values that represents the key to process.</param>
        /// <returns>
        /// true if the keystroke was processed and consumed by the control; otherwise, false to allow further processing.
        /// </returns>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only plain Tab and Shift+Tab are handled; other keys and modifier combinations go to
            // the base handling.
            if (keyData == Keys.Tab || keyData == (Keys.Shift | Keys.Tab))
            {
                if (this.SelectedGridItem != null)
                {
                    GridItem selected = this.SelectedGridItem;
                    GridItem root = selected;
                    // Climbing to the root lets the flattened list cover the whole grid, not just
                    // the selected item's branch.
                    while (root.Parent != null)
                        root = root.Parent;

                    var allItems = new ArrayList();
                    AddFlattened(root, allItems);

                    if (selected != null && allItems.Count > 0)
                    {
                        // If the selected item is not in the list, such as a category row, IndexOf
                        // gives -1: Tab then selects index 0, and Shift+Tab goes to -2 and wraps
                        // to the last row.
                        int idx = allItems.IndexOf(selected);
                        if ((keyData & Keys.Shift) == Keys.Shift)
                        {
                            idx--;
                            if (idx < 0)
                                idx = allItems.Count - 1;

                            this.SelectedGridItem = (GridItem)allItems[idx];
                            if (ExpandOnTab)
                            {
                                if (SelectedGridItem.GridItems.Count > 0)
                                {
                                    // Collapsing on the way back removes the row's children from
                                    // the next flattening, so the next Shift+Tab skips over them.
                                    SelectedGridItem.Expanded = false;
                                }
                            }
                        }
                        else
                        {
                            idx++;
                            // Past the last row, the first row is selected again, focus moves to
                            // the next control on the form, and the key is reported as handled.
                            if (idx >= allItems.Count)
                            {
                                idx = 0; //go back to beginning
                                this.SelectedGridItem = (GridItem)allItems[idx];
                                this.ParentForm.SelectNextControl(this, true, true, true, true);
                                return true;
                            }


                            this.SelectedGridItem = (GridItem)allItems[idx];
                            if (ExpandOnTab)
                            {
                                if (SelectedGridItem.GridItems.Count > 0)
                                {
                                    // Expanding here puts the children right after this row in the
                                    // next flattening, so the next Tab enters them.
                                    SelectedGridItem.Expanded = true;
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Walks depth-first in display order. Only items with a PropertyDescriptor, which are
        /// property rows and not categories or the root, are collected. Children are visited only
        /// under expanded items, so rows inside collapsed items are skipped.
        /// </summary>
        private void AddFlattened(GridItem current, IList alist)
        {
            if (current.PropertyDescriptor != null)
                alist.Add(current);
            if (current.Expanded)
            {
                foreach (GridItem child in current.GridItems)
                    AddFlattened(child, alist);
            }
        }
    }
}
