using System;
using System.Collections;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// A tabbed property grid control.  Derives from the PropertyGridEx control.
    /// </summary>
    public class TabbedPropertyGrid : PropertyGridEx
    {

     
        private bool _ExpandOnTab = true;   

        /// <summary>
        /// Creates a new TabbedPropertyGrid control.
        /// </summary>
        public TabbedPropertyGrid()
        {
        }

        /// <summary>
        /// Selects the first item in whatever the current category
        /// or root-level property item is.
        /// </summary>
        public void SelectFirstGridItem()
        {
            
                // With nothing selected there is no anchor to navigate from, so the call does
                // nothing.
                if (this.SelectedGridItem != null)
                {
                    GridItem g = this.SelectedGridItem;

                    // In alphabetical order every property hangs directly off one parent, so
                    // selecting that parent's first child selects the first row.
                    if (this.PropertySort == PropertySort.Alphabetical)
                    {
                        if (g.Parent != null && g.Parent.GridItems.Count > 0)
                        {
                            GridItem gp = g.Parent;
                            gp.GridItems[0].Select();
                        }
                    }
                    else
                    {
                        // The categorized layout is two levels deep (category, then property).
                        // This goes two levels up, then down to the first child's first child: for
                        // a property inside a category, that is the first property of the first
                        // category.
                        if (g.Parent != null && g.Parent.Parent != null &&
                            g.Parent.Parent.GridItems.Count > 0 && g.Parent.Parent.GridItems[0].GridItems.Count > 0)
                        {
                            GridItem gp = g.Parent.Parent;
                            gp.GridItems[0].GridItems[0].Select();
                        }
                    }
                }
            
        }
       
        /// <summary>
        /// Gets or sets a value that indicates whether tabbing through the grid
        /// also expands the property items as they are selected.
        /// </summary>
        public bool ExpandOnTab
        {
            get { return _ExpandOnTab; }
            set { _ExpandOnTab = value; }
        }
      
        /// <summary>
        /// Overriden.  Fires the PropertyValueChanged event.
        /// </summary>
        /// <param name="e">A <see cref="PropertyValueChangedEventArgs">PropertyValueChangedEventArgs</see> that contaisn the event data.</param>
        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            
                base.OnPropertyValueChanged(e);
            
        }

        /// <summary>
        /// Overriden.  Processes a command key.
        /// </summary>
        /// <param name="msg">The Windows <see cref="Message">Message</see> to process.</param>
        /// <param name="keyData">One of the <see cref="Keys">Keys</see> values that specifies the key to process.</param>
        /// <returns>true if the keystroke was processed and consumed by the control; otherwise, false 
        /// to allow further processing</returns>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref
        Message msg, Keys keyData)
        {
            // Only plain Tab and Shift+Tab are handled here; any other combination, such as
            // Ctrl+Tab, falls through to the base class.
            if (((keyData == Keys.Tab) ||
                (keyData == (Keys.Tab | Keys.Shift))))
            {
                if (this.SelectedGridItem != null)
                {
                    GridItem item = this.SelectedGridItem;
                    GridItem root = item;
                    // Climb to the root so the tab order covers the whole grid, not just the
                    // current category.
                    while (root.Parent != null)
                    {
                        root = root.Parent;
                    }

                    ArrayList gridItems = new ArrayList();
                    // The list is rebuilt on every keystroke, so it reflects whatever is expanded
                    // right now.
                    DoToGridItems(root, gridItems);

                    if (item != null && gridItems.Count > 0)
                    {
                        // IndexOf gives -1 when the selection is not in the list, for example a
                        // category row. Forward then lands on index 0, and backward on -2, which
                        // wraps to the last item.
                        int index = gridItems.IndexOf(item);

                        // Shift+Tab wraps from the first item to the last and keeps focus inside
                        // the grid. Only Tab at the end hands focus to another control.
                        if ((keyData & Keys.Shift) == Keys.Shift)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = gridItems.Count - 1;
                            }


                            this.SelectedGridItem = (GridItem)gridItems[index];
                            if (this._ExpandOnTab && this.SelectedGridItem.GridItems.Count > 0)
                            {
                                // Going backwards collapses the item it lands on, mirroring the
                                // expansion done when tabbing forwards.
                                this.SelectedGridItem.Expanded = false;
                            }
                        }
                        else
                        {
                            index++;
                            if (index >= gridItems.Count)
                            {
                                index = 0;
                                this.SelectedGridItem = (GridItem)gridItems[index];
                                // Past the last item the selection returns to the first one, then
                                // focus moves forward to the next tab stop on the form, wrapping
                                // if needed.
                                this.ParentForm.SelectNextControl(this, true, true, true, true);

                                // Returning true consumes the key, so the base class does not move
                                // focus a second time.
                                return true;
                            }
                            else
                            {
                                this.SelectedGridItem = (GridItem)gridItems[index];
                                if (this._ExpandOnTab && this.SelectedGridItem.GridItems.Count > 0)
                                {
                                    // The children of a newly expanded item are not in this
                                    // keystroke's list. They become reachable on the next Tab,
                                    // when the list is rebuilt.
                                    this.SelectedGridItem.Expanded = true;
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
        /// Depth-first pre-order walk, matching the top-to-bottom order of the rows. Only rows
        /// carrying a PropertyDescriptor are collected, and collapsed branches are skipped because
        /// their rows are hidden.
        /// </summary>
        private void DoToGridItems(GridItem root, IList items)
        {
            if (root.PropertyDescriptor != null)
            {
                items.Add(root);
            }

            if (root.Expanded)
            {
                foreach (GridItem item in root.GridItems)
                {
                    DoToGridItems(item, items);
                }
            }
        }
    }
}
