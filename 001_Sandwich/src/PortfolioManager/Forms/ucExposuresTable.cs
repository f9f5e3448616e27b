/*
 * A user control that wraps the exposures grid with filter panels, a header Hide Dust checkbox and
 * side buttons. It keeps three values in step: the checkbox, the grid's hide-dust filter operator
 * and UserSettings.Instance.HideDust. A change in any one of them flows to the others through the
 * handlers below. It also saves and restores column, display and filter settings by the control's
 * Name. The constructor subscribes to two UserSettings events, and Dispose removes both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class ucExposuresTable : UserControl, CustomControls.AdvancedDataGridView.IswTableUserControl
    {
        /// <summary>
        /// Exposes the inner exposures grid so callers of the table interface reach it directly.
        /// </summary>
        public CustomControls.AdvancedDataGridView.IswTable Table => swExposuresTable1;
        public Control Control => this;

        private bool _showTableControls = true;
        public bool ShowTableControls
        {
            get { return _showTableControls; }
            set
            {
                // Setting true only records the value; controls already hidden stay hidden.
                _showTableControls = value;
                if (!value)
                {
                    HideAllButTable(Controls);
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first and hides every control except the grid and its container.
        /// The container must stay visible because the grid is its child; for example, the filter
        /// panel, header and controller are hidden while the grid still shows.
        /// </summary>
        private void HideAllButTable(ControlCollection controls)
        {
            foreach (Control ctl in controls)
            {
                if (ctl != swExposuresTable1)
                {
                    HideAllButTable(ctl.Controls);
                    if (ctl != swTableComponentContainer1)
                    {
                        ctl.Visible = false;
                    }
                }
            }
        }

        public ucExposuresTable()
        {
            // Every field used below is created here, so this call must run first.
            InitializeComponent();
            swTableComponentContainer1.SetAtsTheme();
            swTableComponentContainer1.DoLayout();
            // Raises CheckedChanged when the value changes, which sets the filter operator. That
            // happens before the FilterOperatorChanged subscription, so the reverse handler does
            // not run yet.
            ucCBHideDust.Checked = UserSettings.Instance.HideDust;
            swExposuresTable1.HideDustFilter.FilterOperatorChanged += HideDustFilter_FilterOperatorChanged;
            swFilter_HideDust1.SetFilter(swExposuresTable1.HideDustFilter);

            // Tooltip
            swTableController1.ToolTip.SetToolTip(swBtnView, "Quick View");
            swTableController1.ToolTip.SetToolTip(swBtnExposureInfo, "Info");

            // Dispose removes both handlers, so the settings instance does not keep calling into a
            // disposed control.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            UserSettings.Instance.PropertyChanged += Instance_PropertyChanged;
        }

        private async void ucExposuresTable_Load(object sender, EventArgs e)
        {
            try
            {
                var templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                // Columns are applied only when exactly one "Default" template matches this grid's
                // name. With none or with duplicates, the current columns stay as they are.
                if (templates !=null && templates.Count(x=>x.DataGridName == swExposuresTable1.DataGrid.Name && x.TemplateName == "Default")==1)
                {
                    var sel = templates.Single(x => x.DataGridName == swExposuresTable1.DataGrid.Name && x.TemplateName == "Default");
                    await swExposuresTable1.DataGrid.UpdateDisplayColumnsFrom(sel.DisplayColumns);
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed so the async void handler does not throw.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucExposuresTable_Load) );
                }
                catch (Exception)
                {
                }
            }
        }

        public DataGridViewSettings GetDataGridViewSettings()
        {
            // DataGridName is this control's Name, which SetDataGridViewSettings compares on
            // restore.
            return new DataGridViewSettings
            {
                DataGridName = Name,
                DisplayColumns = swExposuresTable1.DisplayColumns.ToList(),
                DisplaySettings = swExposuresTable1.DataGrid.DisplaySettings,
                Filters = swFilterCollectionPanel1.GetFilters()
            };
        }

        public async System.Threading.Tasks.Task SetDataGridViewSettings(DataGridViewSettings dataGridViewSetting, bool skipDisplaySettings)
        {
            // Settings saved for a different grid name are ignored completely.
            if (dataGridViewSetting.DataGridName == Name)
            {
                await swExposuresTable1.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                // Columns are always applied, but display settings only when not skipped. A null
                // Filters value leaves the current filters in place.
                if (!skipDisplaySettings)
                {
                    await swExposuresTable1.DataGrid.SetDisplaySettings(dataGridViewSetting.DisplaySettings);
                }

                if (dataGridViewSetting.Filters != null)
                {
                    swFilterCollectionPanel1.SetFilters(dataGridViewSetting.Filters);
                }
            }
        }
        private void ucCBHideDust_CheckedChanged(object sender, EventArgs e)
        {
            var hideDustFilterBy = swExposuresTable1.HideDustFilter;
            // Only switches between NoFilter and NotBetween, so an operator already set the other
            // way is left alone.
            if (ucCBHideDust.Checked && hideDustFilterBy.FilterOperator == CustomControls.AdvancedDataGridView.FilterOperator.NoFilter)
            {
                hideDustFilterBy.FilterOperator = CustomControls.AdvancedDataGridView.FilterOperator.NotBetween;
            }
            else if (!ucCBHideDust.Checked && hideDustFilterBy.FilterOperator == CustomControls.AdvancedDataGridView.FilterOperator.NotBetween)
            {
                hideDustFilterBy.FilterOperator = CustomControls.AdvancedDataGridView.FilterOperator.NoFilter;
            }

            // Writes the setting only on a real change, which avoids a needless settings update.
            if (ucCBHideDust.Checked != UserSettings.Instance.HideDust)
            {
                UserSettings.Instance.HideDust = ucCBHideDust.Checked;
            }
        }

        private void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            // A full settings reload re-reads HideDust.
            ucCBHideDust.Checked = UserSettings.Instance.HideDust;
        }

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UserSettings.Instance.HideDust))
            {
                ucCBHideDust.Checked = UserSettings.Instance.HideDust;
            }
        }

        /// <summary>
        /// Reverse direction from filter to checkbox. For example, setting NotBetween checks the
        /// box. CheckedChanged then finds the operator already NotBetween and leaves it, updating
        /// only the setting.
        /// </summary>
        private void HideDustFilter_FilterOperatorChanged(object sender, EventArgs e)
        {
            var hideDustFilterBy = swExposuresTable1.HideDustFilter;
            if (hideDustFilterBy.FilterOperator != CustomControls.AdvancedDataGridView.FilterOperator.NoFilter && hideDustFilterBy.FilterOperator != CustomControls.AdvancedDataGridView.FilterOperator.NotBetween)
            {
                throw new Exception("Cannot set hide dust filter operator to anything other than NoFilter or NotBetween");
            }
            ucCBHideDust.Checked = hideDustFilterBy.FilterOperator == CustomControls.AdvancedDataGridView.FilterOperator.NotBetween;
        }
        private async void swBtnExposureInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the help page through the shell's default handler; a failure is logged.
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://www.portfolio-help.example/faqs/effective-exposure" });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(swBtnExposureInfo_Click));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Shared by the Coin and Accounts panels. Each panel's splitter is hidden while the panel
        /// is collapsed, and panels without a splitter are skipped.
        /// </summary>
        private async void swCollapsablePanel_Collapsed(object sender, EventArgs e)
        {
            try
            {
                var swColPanel = (CustomControls.AdvancedDataGridView.swCollapsablePanel)sender;
                if (swColPanel.Splitter != null)
                {
                    swColPanel.Splitter.Visible = !swColPanel.IsCollapsed;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swCollapsablePanel_Collapsed));
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
