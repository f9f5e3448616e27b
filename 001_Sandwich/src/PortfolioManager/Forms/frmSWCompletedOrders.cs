/*
 * Shows a dockable window that lists orders in an orders table, kept to completed and uncleared
 * rows by two hidden grid filters, with side filters for account, base currency and side, buttons
 * to clear selected or all completed orders, and an algo-orders toggle. The constructor hooks the
 * theme event, themes the table container and adds the hidden filters. Load sets _loaded and
 * restores the layout stored under the form's name. Closing, and any theme change after Load, save
 * the layout built by GetFormLayout. The two flags decide whether GetFormLayout reads the live
 * grid or returns the stored layout, and whether SetFormLayout applies stored display settings.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Sandwich.CustomControls.swButton;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Button;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWCompletedOrders : WeifenLuo.WinFormsUI.Docking.DockContent, Theming.IIconProvider, Sandwich.Forms.IFormLayout
    {

        /// <summary>
        /// Set at the start of Load; until then GetFormLayout returns the stored layout instead of
        /// reading a grid that has not been restored yet.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Marks a theme change that came before Load; it makes GetFormLayout read the live grid
        /// even before Load, and makes the next matching SetFormLayout skip stored display
        /// settings, after which it is reset to false.
        /// </summary>
        private bool _themeChangedBeforeLoad = false;
        public frmSWCompletedOrders()
        {
            InitializeComponent();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // ThemeChanged is a static event, so without this unsubscribe it would keep a
            // reference to the disposed form and keep calling its handler.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            swTableComponentContainer1.SetAtsTheme();

            // Runs after InitializeComponent because the filters look up columns of the grid
            // created there.
            AddFilters();
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                // Before Load the only effect is setting the flag; nothing is saved.
                if (_loaded == false)
                {
                    _themeChangedBeforeLoad = true;
                    return;
                }
                // On a theme change after Load, the grid's columns, display settings, panel
                // filters and algo-orders filter are saved under this window's name.
                ApplicationLayoutManager.Instance.SaveFormLayout(GetFormLayout());
            }
            catch (Exception ex)
            {
                // A failing logger is swallowed so that nothing escapes this async void handler
                // onto the UI thread.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged"); } catch (Exception) { }
            }

        }

        public Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Properties.Resources.RecentOrders_Green);
        }

        private async void frmSWOrders_Load(object sender, EventArgs e)
        {
            try
            {
                _loaded = true;
                swTableComponentContainer1.DoLayout();
                // The stored layout is fetched by this.Name, the same key GetFormLayout writes as
                // FormName, so a save and the next restore meet.
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "frmSWOrders_Load"); } catch (Exception) { }
            }
        }

        private void AddFilters()
        {
            FilterBy filter = new FilterBy();
            // SingleOrDefault yields null when no display column is bound to
            // DisplayOrder.IsCompleted and throws when more than one is; the filter is added in
            // either case.
            filter.FilterByColumn = swCompletedOrdersMainCompletedOrdersTable.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("IsCompleted"));
            filter.FilterOperator = FilterOperator.Equals;
            filter.Value = true;
            filter.HiddenFilter = true;
            swCompletedOrdersMainCompletedOrdersTable.DataGrid.Filters.Add(filter);

            FilterBy filter2 = new FilterBy();
            filter2.FilterByColumn = swCompletedOrdersMainCompletedOrdersTable.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("IsCleared"));
            filter2.FilterOperator = FilterOperator.Equals;
            filter2.Value = false;
            filter2.HiddenFilter = true;
            swCompletedOrdersMainCompletedOrdersTable.DataGrid.Filters.Add(filter2);

            // NoFilter on the table's order-source filter means algo orders are shown, so the box
            // is checked; any other operator leaves it unchecked.
            if (swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
            {
                swCBShowAlgoOrders.Checked = true;

            }
            else
            {
                swCBShowAlgoOrders.Checked = false;
            }
        }
        private async void frmSWOrders_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Saved on every close, so the next Load of a form with the same name restores
                // this state.
                var layout = GetFormLayout();
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "frmSWOrders_FormClosing"); } catch (Exception) { }
            }
        }

        public void SaveFormLayoutConfig()
        {

        }

        public FormLayout GetFormLayout()
        {
            // With no Load and no earlier theme change, the grid holds no restored state, so the
            // stored layout is handed back unchanged and a save at this point rewrites what was
            // already stored.
            if (_loaded == false && _themeChangedBeforeLoad == false)
            {
                return ApplicationLayoutManager.Instance.GetFormLayout(this.Name);
            }

            var layout = new FormLayout()
            {
                FormName = this.Name,
                FormLayoutConfigs = new List<FormLayoutConfig>()
            };
            // Dictionary.Add throws if GetFilters already returned an entry under
            // OrderSourceFilterKey; the catch in the caller then logs it.
            Dictionary<string, FilterBy> filters = swFilterCollectionPanel1.GetFilters();
            filters.Add(swOrdersTable.OrderSourceFilterKey, swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter);
            // The layout holds exactly one config: the table's columns, display settings and
            // filters, named after the table control.
            layout.FormLayoutConfigs.Add(new DataGridViewSettings()
            {
                DataGridName = swCompletedOrdersMainCompletedOrdersTable.Name,
                DisplayColumns = swCompletedOrdersMainCompletedOrdersTable.DisplayColumns.ToList(),
                DisplaySettings = swCompletedOrdersMainCompletedOrdersTable.DataGrid.DisplaySettings,
                Filters = filters
            });
            return layout;
        }

        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                // A null layout or config list throws here and is logged by the catch below;
                // configs of other types or for other grid names are skipped.
                var l = layout.FormLayoutConfigs;
                bool columnsLoaded = false;
                foreach (var s in l)
                {
                    if (s.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        var dataGridViewSetting = s as DataGridViewSettings;
                        if (dataGridViewSetting != null)
                        {
                            if (dataGridViewSetting.DataGridName == swCompletedOrdersMainCompletedOrdersTable.Name)
                            {
                                await swCompletedOrdersMainCompletedOrdersTable.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                                columnsLoaded = true;
                                // After a theme change before Load, only columns and filters are
                                // restored and the stored display settings are not applied.
                                if (_themeChangedBeforeLoad == false)
                                {
                                    await swCompletedOrdersMainCompletedOrdersTable.DataGrid.SetDisplaySettings(dataGridViewSetting.DisplaySettings);
                                }
                                _themeChangedBeforeLoad = false;

                                if (dataGridViewSetting.Filters != null)
                                {
                                    swFilterCollectionPanel1.SetFilters(dataGridViewSetting.Filters);
                                    // Dictionary keys are unique, so Single finds exactly the one
                                    // entry Any found; only its FilterOperator is copied, and the
                                    // checkbox is set to match it.
                                    if (dataGridViewSetting.Filters.Any(x => x.Key == swOrdersTable.OrderSourceFilterKey))
                                    {
                                        swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator = dataGridViewSetting.Filters.Single(x => x.Key == swOrdersTable.OrderSourceFilterKey).Value.FilterOperator;
                                        if (swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
                                        {
                                            swCBShowAlgoOrders.Checked = true;

                                        }
                                        else
                                        {
                                            swCBShowAlgoOrders.Checked = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // With no matching saved settings, the built-in template JSON is used: the grid's
                // "Default" template applies only when exactly one matches, and zero or several
                // leave the columns unchanged.
                if (!columnsLoaded)
                {
                    List<AdvancedGridViewTemplate>? template = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                    if (template != null)
                    {
                        if (template.Count(x => x.DataGridName == swCompletedOrdersMainCompletedOrdersTable.DataGrid.Name && x.TemplateName == "Default") == 1)
                        {

                            var t = template.Single(x => x.DataGridName == swCompletedOrdersMainCompletedOrdersTable.DataGrid.Name && x.TemplateName == "Default");
                            await swCompletedOrdersMainCompletedOrdersTable.DataGrid.UpdateDisplayColumnsFrom(t.DisplayColumns);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Unlike the event handlers, a failing logger here is not caught locally and
                // reaches the caller, such as Load, whose catch logs it.
                await WinFormsServiceProvider.Logger.Error(ex, "SetFormLayout");
            }

        }


        private async void btnClearSelected_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected and All are the two modes the table's ClearCompletedOrders is called
                // with from this form.
                await swCompletedOrdersMainCompletedOrdersTable.ClearCompletedOrders(ClearCompletedOrderType.Selected);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnClearSelected_Click"); } catch (Exception) { }
            }
        }

        private async void btnClearAll_Click(object sender, EventArgs e)
        {
            try
            {
                await swCompletedOrdersMainCompletedOrdersTable.ClearCompletedOrders(ClearCompletedOrderType.All);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "btnClearAll_Click"); } catch (Exception) { }
            }
        }

        private async void swCBShowAlgoOrders_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Checked sets NoFilter so algo orders show, unchecked sets NotEquals; the
                // operator is written only when it differs, but the grid is reprocessed every time
                // the handler runs, including when AddFilters or SetFormLayout changes Checked.
                if (swCBShowAlgoOrders.Checked)
                {
                    if (swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NoFilter)
                    {
                        swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NoFilter;
                    }
                }
                else
                {
                    if (swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NotEquals)
                    {
                        swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NotEquals;
                    }
                }
                await swCompletedOrdersMainCompletedOrdersTable.DataGrid.ProcessUpdate(true, false, true);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "swCBShowAlgoOrders_CheckedChanged"); } catch (Exception) { }
            }
        }
    }
}
