/*
 * Provides a sortable binding list for data-bound grids, its property comparer, and a themed grid.
 * swSortableBindingList turns on BindingList sorting: ApplySortCore sorts the backing List<T> in
 * place, records the sort, and raises one Reset when the order changed. After that, each non-Reset
 * change re-sorts the list. Calling Updating and then Updated brackets bulk edits, so changes
 * between them do not re-sort and a single sort runs at the end. swSortableDGV applies the theme
 * colours at construction and again on each theme change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using MITEVEX.Engine.Utilities;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.CustomControls.SortableBindingList
{
    /// <summary>
    /// Orders items by one property. When both values are numeric they are compared as doubles, so
    /// an int and a decimal compare by value. Otherwise Comparer&lt;object&gt;.Default decides,
    /// which puts null first and throws for values that are not IComparable. Descending order swaps
    /// the operands.
    /// </summary>
    public class swPropertyComparer<T> : IComparer<T>, swIPropertyComparer<T>
    {
        private readonly PropertyDescriptor _property;
        private readonly ListSortDirection _direction;

        public swPropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            if (property == null)
            {
                return;
            }
            _property = property;
            _direction = direction;
        }

        public int Compare(T xValue, T yValue)
        {
            object xPropertyValue = _property.GetValue(xValue);
            object yPropertyValue = _property.GetValue(yValue);

            if (xPropertyValue is IComparable && yPropertyValue is IComparable && IsNumeric(xPropertyValue) && IsNumeric(yPropertyValue))
            {
                // Example: 3 (int) against 2.5 (decimal) becomes 3.0 against 2.5, so ascending
                // returns 1.
                double xNum = Convert.ToDouble(xPropertyValue);
                double yNum = Convert.ToDouble(yPropertyValue);
                
                return _direction == ListSortDirection.Ascending ? xNum.CompareTo(yNum) : yNum.CompareTo(xNum);
            }

            return _direction == ListSortDirection.Ascending ? Comparer<object>.Default.Compare(xPropertyValue, yPropertyValue)
                : Comparer<object>.Default.Compare(yPropertyValue, xPropertyValue);
        }

        private bool IsNumeric(object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong
                    || value is float
                    || value is double
                    || value is decimal;
        }
    }

    public class swSortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection;
        private bool _isSorting = false;
        /// <summary>
        /// Set between Updating and Updated; while it is true, OnListChanged does not re-sort.
        /// </summary>
        private bool _isUpdating = false;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        public swSortableBindingList(BindingList<T> BindingList) : base(BindingList)
        {

        }

        public swSortableBindingList()
        {

        }

        public swSortableBindingList(IList<T> list) : base(list)
        {

        }

        public void Updating()
        {
            _isUpdating = true;
        }

        /// <summary>
        /// Sorts once with the last recorded sort, if there is one. Updating must be called first,
        /// or each change inside the batch re-sorts.
        /// </summary>
        public void Updated()
        {
            _isUpdating = false;
            if (_sortProperty != null)
            {
                ApplySortCore(_sortProperty, _sortDirection);
            }
        }

        /// <summary>
        /// Listeners see the change first, then the list re-sorts. Reset is skipped because
        /// ApplySortCore raises Reset itself after sorting.
        /// </summary>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            try
            {
                base.OnListChanged(e);

                if (_isUpdating)
                {
                    return;
                }

                if (!_isSorted)
                {
                    return;
                }

                if (_sortProperty == null)
                {
                    return;
                }

                if (e.ListChangedType == ListChangedType.Reset)
                {
                    return;
                }

                ApplySortCore(_sortProperty, _sortDirection);
            }
            catch (Exception x)
            {
                WinFormsServiceProvider.Logger?.Error_UI(x, "OnListChanged");
            }
        }

        /// <summary>
        /// Only a List&lt;T&gt; store can be sorted in place; any other store marks the list
        /// unsorted. EngineUtils.IsOrdered is checked first, so an already ordered list is neither
        /// sorted nor reset, though the sort settings are still recorded. List.Sort is not stable,
        /// so items with equal keys may change places.
        /// </summary>
        protected override async void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            try
            {
                if (this.Items is not List<T>)
                {
                    _isSorted = false;
                    return;
                }
                List<T> items = this.Items as List<T>;
                _isSorting = true;

                List<T> list = new(items);
                swPropertyComparer<T> comparer = new swPropertyComparer<T>(property, direction);

                bool b = !EngineUtils.IsOrdered<T>(items, comparer);
                if (b)
                {
                    items.Sort(comparer);
                }

                _isSorted = true;
                _sortProperty = property;
                _sortDirection = direction;
                _isSorting = false;
                if (b)
                {
                    OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
                }

            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "ApplySortCore");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forgets the sort without reordering. Items keep their current order, and later changes
        /// no longer re-sort.
        /// </summary>
        protected override async void RemoveSortCore()
        {
            try
            {
                _isSorted = false;
                _sortProperty = null;
                _sortDirection = ListSortDirection.Ascending;
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "RemoveSortCore");
                }
                catch (Exception)
                {
                }
            }
        }
    }

    public class swSortableDGV : DataGridView
    {
        /// <summary>
        /// Applies the theme colours at construction and again on each ThemeColors.ThemeChanged.
        /// </summary>
        public swSortableDGV()
        {
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            ThemeDGV.ApplyColorSchemeToDGV(this, false);
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                ThemeDGV.ApplyColorSchemeToDGV(this, false);
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, "ThemeColors_ThemeChanged");
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
