using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ALDANIX.AdminApplication
{
    /// <summary>
    /// A BindingList that a DataGridView can sort by a clicked column.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private ListSortDirection _direction;
        private PropertyDescriptor _property;

        public SortableBindingList()
        {
        }

        public SortableBindingList(IEnumerable<T> items) : base(items.ToList())
        {
        }

        protected override bool SupportsSortingCore => true;
        protected override bool IsSortedCore => _isSorted;
        protected override ListSortDirection SortDirectionCore => _direction;
        protected override PropertyDescriptor SortPropertyCore => _property;

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            // Orders by each item's property value with the default comparer, so the values must
            // be comparable or the sort throws. OrderBy is stable, so equal values keep their
            // order.
            var sorted = direction == ListSortDirection.Ascending
                ? Items.OrderBy(i => prop.GetValue(i)).ToList()
                : Items.OrderByDescending(i => prop.GetValue(i)).ToList();
            // Items is the inner list, so refilling it raises no per-item events; the single Reset
            // afterwards redraws the grid once.
            Items.Clear();
            sorted.ForEach(Items.Add);
            _property = prop;
            _direction = direction;
            _isSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Only the flag is cleared; the rows keep their sorted order.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _isSorted = false;
        }
    }
}
