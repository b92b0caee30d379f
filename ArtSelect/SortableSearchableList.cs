using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ArtSelect
{
    /// <summary>
    /// A binding list that the layer manager's grids and binding sources can sort by one column
    /// or several ("Name, Material, Thickness") and search by a property's value
    /// (BindingSource.Find("Name", value)). It does not filter.
    /// </summary>
    public class SortableSearchableList<T> : BindingList<T>, IBindingListView
    {
        private bool isSorted;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;
        private ListSortDescriptionCollection sortDescriptions;
        private string filter;

        /// <summary>
        /// While true, adding and clearing raise no list change; setting it back to false tells
        /// the bound controls once that the whole list changed.
        /// </summary>
        public bool MassLoading
        {
            get { return !RaiseListChangedEvents; }
            set
            {
                RaiseListChangedEvents = !value;
                if (!value)
                    ResetBindings();
            }
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool SupportsSearchingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            ApplySort(new ListSortDescriptionCollection(new[] { new ListSortDescription(prop, direction) }));
        }

        /// <summary>Sorts by the first description, equal items by the next, and so on.</summary>
        public void ApplySort(ListSortDescriptionCollection sorts)
        {
            List<T> items = new List<T>(Items);
            items.Sort((a, b) =>
            {
                foreach (ListSortDescription sort in sorts)
                {
                    int result = Comparer<object>.Default.Compare(sort.PropertyDescriptor.GetValue(a), sort.PropertyDescriptor.GetValue(b));
                    if (result != 0)
                        return sort.SortDirection == ListSortDirection.Ascending ? result : -result;
                }
                return 0;
            });

            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            ClearItems();
            foreach (T item in items)
                Add(item);
            RaiseListChangedEvents = raise;

            sortDescriptions = sorts;
            sortProperty = sorts.Count > 0 ? sorts[0].PropertyDescriptor : null;
            sortDirection = sorts.Count > 0 ? sorts[0].SortDirection : ListSortDirection.Ascending;
            isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public ListSortDescriptionCollection SortDescriptions
        {
            get { return sortDescriptions; }
        }

        public bool SupportsAdvancedSorting
        {
            get { return true; }
        }

        public bool SupportsFiltering
        {
            get { return false; }
        }

        /// <summary>Kept as given but not applied: the list does not filter (SupportsFiltering).</summary>
        public string Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public void RemoveFilter()
        {
            filter = null;
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
            sortDescriptions = null;
        }

        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (object.Equals(prop.GetValue(Items[i]), key))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The index of the first item whose named properties all equal the given values, or -1.
        /// </summary>
        public int Find(string[] propertyNames, object[] values)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            for (int i = 0; i < Count; i++)
            {
                bool match = true;
                for (int p = 0; p < propertyNames.Length && match; p++)
                {
                    PropertyDescriptor prop = properties.Find(propertyNames[p], false);
                    match = prop != null && object.Equals(prop.GetValue(Items[i]), values[p]);
                }
                if (match)
                    return i;
            }
            return -1;
        }
    }
}
