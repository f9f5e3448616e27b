/*
 * Holds one filter condition: a display column, an operator, two values, a hidden flag and a tag.
 * Setting FilterOperator to a different value raises FilterOperatorChanged; assigning the value it
 * already holds raises nothing.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using System;

namespace Sandwich.CustomControls.AdvancedDataGridView;
#region Advanced Filter class
[Serializable]
public class FilterBy
{
    public DisplayColumn FilterByColumn { get; set; }

    public FilterOperator _filterOperator;
    public FilterOperator FilterOperator
    {
        get
        {
            return _filterOperator;
        }
        set
        {
            // The inequality check keeps repeated assignments of the same operator from notifying
            // listeners.
            if (_filterOperator != value)
            {
                _filterOperator = value;
                FilterOperatorChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
    public object Value { get; set; }
    public object Value2 { get; set; }
    public bool HiddenFilter { get; set; }
    public event EventHandler FilterOperatorChanged;
    public object Tag { get; set; }
}
#endregion Advanced Filter class
