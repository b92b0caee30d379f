using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CaldaRen.Collections.Generic
{
    /// <summary>
    /// What changed in an <see cref="EventList{T}"/>.
    /// </summary>
    public class ListContentChangedEventArgs : EventArgs
    {
        private readonly int index;

        public ListContentChangedEventArgs(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// The index that changed, -1 when the list was cleared.
        /// </summary>
        public int Index
        {
            get { return index; }
        }
    }

    /// <summary>
    /// A list that raises <see cref="ListContentChanged"/> whenever an item is added, removed,
    /// replaced or the list is cleared.
    /// </summary>
    public class EventList<T> : Collection<T>
    {
        public event EventHandler<ListContentChangedEventArgs> ListContentChanged;

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
                Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnListContentChanged(index);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnListContentChanged(index);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            OnListContentChanged(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnListContentChanged(-1);
        }

        protected virtual void OnListContentChanged(int index)
        {
            EventHandler<ListContentChangedEventArgs> handler = ListContentChanged;
            if (handler != null)
                handler(this, new ListContentChangedEventArgs(index));
        }
    }
}
