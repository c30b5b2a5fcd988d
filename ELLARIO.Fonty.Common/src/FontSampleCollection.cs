namespace ELLARIO.Fonty
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The bindable list of the font list's samples. It sorts for a BindingSource, and holds back
    /// the samples its Filter rejects: Count is what is shown, FilteredCount what is hidden.
    /// Adding or removing samples makes it Dirty; an emptied list has nothing left to save.
    /// </summary>
    public class FontSampleCollection : BindingList<FontSample>
    {
        private readonly List<FontSample> _hidden = new List<FontSample>();
        private Predicate<FontSample> _filter;
        private bool _dirty;
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection;

        public event EventHandler DirtyChanged;

        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                if (_dirty == value) return;
                _dirty = value;
                DirtyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ClearDirty()
        {
            Dirty = false;
        }

        /// <summary>
        /// Shown and hidden samples together.
        /// </summary>
        public int UnfilteredCount
        {
            get { return Count + _hidden.Count; }
        }

        /// <summary>
        /// Shown and hidden samples together.
        /// </summary>
        public IEnumerable<FontSample> All
        {
            get { return Items.Concat(_hidden); }
        }

        /// <summary>
        /// The samples the filter hides.
        /// </summary>
        public int FilteredCount
        {
            get { return _hidden.Count; }
        }

        /// <summary>
        /// Shows only the samples it accepts; null shows all.
        /// </summary>
        public Predicate<FontSample> Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                List<FontSample> all = All.ToList();
                Items.Clear();
                _hidden.Clear();
                foreach (FontSample sample in all)
                {
                    if (Accepts(sample)) Items.Add(sample); else _hidden.Add(sample);
                }
                if (_isSorted) Sort();
                Dirty = true;
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        /// <summary>
        /// True when a sample of the family is in the list, shown or hidden.
        /// </summary>
        public bool Contains(string familyName)
        {
            return All.Any(s => s.Name == familyName);
        }

        public new bool Remove(FontSample sample)
        {
            if (_hidden.Remove(sample))
            {
                Dirty = true;
                return true;
            }
            return base.Remove(sample);
        }

        private bool Accepts(FontSample sample)
        {
            return _filter == null || _filter(sample);
        }

        protected override void InsertItem(int index, FontSample item)
        {
            if (Accepts(item))
                base.InsertItem(index, item);
            else
                _hidden.Add(item);
            Dirty = true;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Dirty = true;
        }

        protected override void ClearItems()
        {
            _hidden.Clear();
            base.ClearItems();
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            _sortProperty = prop;
            _sortDirection = direction;
            _isSorted = true;
            Sort();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortProperty = null;
        }

        private void Sort()
        {
            var list = (List<FontSample>)Items;
            list.Sort((a, b) =>
            {
                // Values that have no order, such as images, count as equal.
                var x = _sortProperty.GetValue(a) as IComparable;
                object y = _sortProperty.GetValue(b);
                int order = x == null || y == null ? (x == null ? 0 : 1) - (y == null ? 0 : 1) : x.CompareTo(y);
                return _sortDirection == ListSortDirection.Ascending ? order : -order;
            });
        }
    }
}
