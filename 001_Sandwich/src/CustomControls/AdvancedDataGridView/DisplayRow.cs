using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;


namespace Sandwich.CustomControls.AdvancedDataGridView
{
	/// <summary>
	/// Either a leaf wrapping one item or a group whose values are aggregated from all leaf items
	/// below it.
	/// </summary>
	public class DisplayRow<T> : IDisplayRow where T : IDisplayObject, IAggregator<T>, new()
	{

		/// <summary>
		/// Cache of values per property; it must be cleared whenever children change, or old
		/// aggregates are shown.
		/// </summary>
		private Dictionary<PropertyInfo, object> _rowValues = new Dictionary<PropertyInfo, object>();

		private T _row;

		private List<DisplayRow<T>> _groups { get; set; } = new List<DisplayRow<T>>();

		private List<T> _flattenedList = new List<T>();

		public event EventHandler GroupContentChanged;

		public bool GroupIsCollapsed { get; set; } = true;
		// get properties from this using Row.AggregateValuesForSingleProperty which creates aggregates from children of this...
		public T Row { get => _row; set => _row = value; }
		/// <summary>
		/// Groups are keyed by their path key, leaves by the item's ID.
		/// </summary>
		public string Hash
		{
			get
			{
				if (IsGroup)
					return GroupPathKey;
				else
					return Row.ID.ToString();
			}
		}
		public DisplayRow<T> ParentRow { get; set; }
		public bool Selected { get; set; }
		public bool IsGroup { get; set; }
		public string GroupName { get; set; }
		public PropertyInfo GroupedOn { get; set; }

		//Used for group rows
		internal Rectangle GroupTitleRectangle { get; set; }
		public bool CollapseGlyphHover { get; set; }

		public int GroupDepth { get; set; }
		public string GroupPathKey { get; set; }
		public IReadOnlyList<DisplayRow<T>> Groups => _groups;
		/// <summary>
		/// Any exception during reading or aggregation gives null instead of an error.
		/// </summary>
		public object GetValue(PropertyInfo propertyInfo)
        {
            try
            {
                // if we have a cached value return it
                if (!_rowValues.ContainsKey(propertyInfo))
                {
                    object? value = null;
                    // for groups, if a grouped display row then we need to pass in the full set of rows available.
                    if (IsGroup)
                        value = Row.AggregateValuesForSingleProperty(propertyInfo, FlattenCollection(Groups));
                    else
                        value = propertyInfo.GetValue(Row); //normal object 
                                                            // cache the value
                    _rowValues[propertyInfo] = value;
                    return value;
                }
                return _rowValues[propertyInfo];
            }catch (Exception) { return null; }
		}
		/// <summary>
		/// as we cache values we can clear them too...
		/// </summary>
		public void ClearValues()
		{
			// Clearing walks up to the root, because every ancestor's aggregate includes this row.
			if (ParentRow != null)
				ParentRow.ClearValues();
			_rowValues.Clear();
			_flattenedList.Clear();
		}
		/// <summary>
		/// To get aggregation we need a list of objects so used flattened list here and cache the results
		/// </summary>
		public List<T> FlattenCollection(IReadOnlyList<DisplayRow<T>> collection, bool isRecursive = false)
		{
			// Only the outer call uses and fills the cache; recursive calls build fresh lists for
			// sub groups.
			if (!isRecursive)
				if (_flattenedList.Count > 0)
					return _flattenedList;
			List<T> objects = new List<T>();
			foreach (DisplayRow<T> displayDataRow in collection)
			{
				// Leaves under nested groups are collected at any depth, e.g. a group with two sub
				// groups of 3 and 2 items gives 5 items.
				if (displayDataRow.IsGroup)
					objects.AddRange(FlattenCollection(displayDataRow.Groups, isRecursive: true));
				else
					objects.Add(displayDataRow.Row);
			}
			if (!isRecursive)
				_flattenedList = objects;
			return objects;
		}

		/// <summary>
		/// Used to flatten a grouped data view grid. but keeps all group rows displayed - the flatten above only flattens the children
		/// </summary>
		public static IReadOnlyList<DisplayRow<T>> FlattenGroupedCollectionAsDisplayRows(IReadOnlyList<DisplayRow<T>> collection)
		{
			List<DisplayRow<T>> objects = new List<DisplayRow<T>>();
			if (collection == null)
				return objects;
			foreach (DisplayRow<T> displayDataRow in collection)
			{
				// Non-group rows are skipped; each group comes after its own sub groups, so the
				// deepest ones are listed first.
				if (displayDataRow.IsGroup)
				{
					objects.AddRange(FlattenGroupedCollectionAsDisplayRows(displayDataRow.Groups));
					objects.Add(displayDataRow); // is a group
				}
			}
			return objects;
		}
       
		internal void SetGroups(List<DisplayRow<T>> groupedChildren)
		{
 			_groups = groupedChildren;
			// A new child set makes both caches stale.
			_flattenedList.Clear(); // used to obtain flattened list of all the objects of Row in the group
			_rowValues.Clear();
		}

		public override bool Equals(object obj)
		{
			if(obj is DisplayRow<T> drw)
            {
                // Two groups match only if the grouping property, the grouped value and the path
                // key all match, since equal values can occur under different parents.
                if (IsGroup && drw.IsGroup)
                {
					// groups can have same key but from different group parents...
					var dis = GetValue(GroupedOn);
					var odr = drw.GetValue(GroupedOn);
					// Exactly one null value means they differ; both null falls back to comparing
					// path keys.
					if (dis == null ^ odr == null) // if only one is null...
						return false;
					if(GroupedOn == drw.GroupedOn && dis == null && odr == null)
						return GroupPathKey == drw.GroupPathKey;
                    return GroupedOn == drw.GroupedOn && dis.Equals(odr) && GroupPathKey == drw.GroupPathKey;
				}
                else
                {
					// A leaf without an item is never equal to anything.
					if (Row == null || drw.Row == null)
						return false;
                    return Row.Equals(drw.Row);
                }
            }
            return false;
        }

		internal void RemoveChild(DisplayRow<T> c)
		{
			_groups.Remove(c);
			// ClearValues also clears each parent, so aggregates up the tree are recalculated.
			ClearValues(); // at this level we need to clear as we can't reach the parent
		}

		internal void AddChild(DisplayRow<T> c)
		{
			_groups.Add(c);
			ClearValues();
		}
	}
    #region CellAffixMouseClickEvent
    /// <summary>
    /// Used to pass event information about DataGridViewCellAffix clicks
    /// </summary>
    public class CellAffixClickEventArgs : EventArgs
    {
       public object DataBoundRowItem { get; set; }
       public int ColumnIndex { get; set; }
       public int RowIndex { get; set; }

    }
    #endregion
}
