/*
 * Stores a data grid's saved layout: grid name, displayed columns, display settings and filters
 * keyed by string. LayoutConfigType lets FormLayoutConfigConverter deserialize it back as this
 * class.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.SupportTools;
using System.Collections.Generic;

namespace Sandwich.Forms
{
    /// <summary>
    /// Saves form layout data for DataGridViews
    /// </summary>
    public class DataGridViewSettings : FormLayoutConfig
    {
        public override FormLayoutConfigType LayoutConfigType => FormLayoutConfigType.DataGridViewSettings;
        public string DataGridName { get; set; }
        public List<DisplayColumn> DisplayColumns { get; set; }
        public GridDisplaySettings DisplaySettings { get; set; }
        public Dictionary<string, FilterBy> Filters { get; set; }
   }
}
