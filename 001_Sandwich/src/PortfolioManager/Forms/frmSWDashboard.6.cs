using Sandwich.CustomControls;
using Sandwich.Forms;
using MITEVEX.Models;
using MITEVEX.Engine;
using System.Collections.Concurrent;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Telegram.BotAPI.GettingUpdates;
using Sandwich.PortfolioManager.Theming;
using MITEVEX.Models.Exchanges;
using MITEVEX.Engine.Logging;
using HighChartsWrapper.Common;
using Newtonsoft.Json;
using Telegram.Core.Extras;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Strategies;
using HighChartsWrapper.Components.LabelsAndAnnotationsComponent.Labels;
using HighChartsWrapper.Components.TooltipComponent;
using HighChartsWrapper.Options;
using CodeTimer;
using MITEVEX.Engine.Services;
using Microsoft.Web.WebView2.Core;
using Environment = System.Environment;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Extensions;
using ConcurrentCollections;
using Sandwich.Drawing;
using Sandwich.PortfolioManager.TableTemplating;

namespace Sandwich.PortfolioManager.Forms
{
    using Series = UserSelectableSeries;
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        #region Constructor and Form Events

        /// <summary>
        /// Applies saved grid settings and widget positions. If several WidgetLayout configs are
        /// present, the last one wins.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                List<FormLayoutConfig> configs = layout.FormLayoutConfigs;

                List<ucWidgetBox> boxes = new List<ucWidgetBox>();
                List<WidgetDetails> defaults = _defaultView.ToList();
                var controls = this.widContainer.Controls;
                foreach (var control in controls)
                {
                    var widget = control as ucWidgetBox;
                    if (widget != null)
                    {
                        boxes.Add(widget);
                    }
                }
                // Suppresses layout work in the container while boxes are repositioned one by one;
                // it is cleared only on the success path, so an exception leaves it set.
                this.widContainer.RestoringLayout = true;

                WidgetLayout? widgetLayout = null;

                foreach (var conf in configs)
                {
                    if (conf.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        var setting = conf as DataGridViewSettings;
                        if (setting != null)
                        {
                            // Passes whether the theme changed before the layout loaded, so the
                            // table can handle that; the flag is reset once the whole restore
                            // finishes.
                            await this.ucEECustomTable.SetDataGridViewSettings(setting, _themeChangedBeforeLoad);
                        }
                    }
                    else if (conf.LayoutConfigType == FormLayoutConfigType.WidgetLayout)
                    {
                        var l = conf as WidgetLayout;
                        if (l != null)
                        {
                            widgetLayout = l;
                        }
                    }
                }

                var gridTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                // A template is applied only when exactly one entry matches the grid name and
                // template name; zero or duplicate matches leave the grid's columns untouched.
                if (gridTemplates != null && gridTemplates.Count(x => x.DataGridName == this.ucEEByClassificationTable.Name && x.TemplateName == "Dash_EE_Classification") == 1)
                {
                    var gridTemplate = gridTemplates.Single(x => x.DataGridName == this.ucEEByClassificationTable.Name && x.TemplateName == "Dash_EE_Classification");
                    await this.ucEEByClassificationTable.Table.DataGrid.UpdateDisplayColumnsFrom(gridTemplate.DisplayColumns);
                }

                if (gridTemplates != null && gridTemplates.Count(x => x.DataGridName == this.ucEEByExchangeTable.Name && x.TemplateName == "Dash_EE_Exchange") == 1)
                {
                    var gridTemplate = gridTemplates.Single(x => x.DataGridName == this.ucEEByExchangeTable.Name && x.TemplateName == "Dash_EE_Exchange");
                    await this.ucEEByExchangeTable.Table.DataGrid.UpdateDisplayColumnsFrom(gridTemplate.DisplayColumns);
                }

                if (widgetLayout != null)
                {
                    bool DefaultViewSizeDiffersFromLoadedSize = false;
                    // A saved layout is used only if it has exactly the same widget names as the
                    // default view. Any count mismatch or unknown name falls back to the full
                    // default view, so adding or renaming a widget discards the saved arrangement.
                    if (widgetLayout.Details.Count == _defaultView.Count)
                    {
                        foreach(var det in widgetLayout.Details)
                        {
                            if (!_defaultView.Exists(x => x.Name == det.Name))
                            {
                                // Despite the name, this also flags a same-sized layout whose
                                // names differ from the defaults.
                                DefaultViewSizeDiffersFromLoadedSize = true;
                            }
                        }
                    }
                    else
                    {
                        DefaultViewSizeDiffersFromLoadedSize = true;
                    }

                    // Iterates either the defaults or the saved details, never a mix of both.
                    foreach (var detail in DefaultViewSizeDiffersFromLoadedSize ? _defaultView : widgetLayout.Details)
                    {
                        // SingleOrDefault throws if two boxes share a name; the catch then logs
                        // and abandons the rest of the restore.
                        var box = boxes.SingleOrDefault(x => x.Name == detail.Name);
                        // Remove box from default views
                        var defaultView = defaults.SingleOrDefault(x => x.Name == detail.Name);
                        if (defaultView != null) defaults.Remove(defaultView);

                        // A box that is shown keeps whatever Displayed value it already has; only
                        // false is applied from the layout.
                        if (detail.Displayed == false)
                        {
                            if (box != null)
                            {
                                box.Displayed = false;
                                // Hidden boxes still get their grid position so they reappear in
                                // the same cell when shown again.
                                widContainer.SetControlPosition(box, detail.Row, detail.Col, detail.RowSpan, detail.ColSpan);
                            }
                        }
                        else
                        {
                            if (box != null)
                            {
                                widContainer.SetControlPosition(box, detail.Row, detail.Col, detail.RowSpan, detail.ColSpan);
                            }
                        }
                    }
                }

                // if there are any default views that arent in the widgetlayout config, display those widgets
                foreach (var def in defaults)
                {
                    var box = boxes.SingleOrDefault(x => x.Name == def.Name);
                    if (box != null)
                    {
                        // Unlike the loop above, this applies Displayed in both directions, taking
                        // the default's value.
                        box.Displayed = def.Displayed;
                        this.widContainer.SetControlPosition(box, def.Row, def.Col, def.RowSpan, def.ColSpan);
                    }
                }

                this.widContainer.RestoringLayout = false;
                // Cleared only after a successful restore, so a failed restore keeps the pending
                // theme change for the next call.
                _themeChangedBeforeLoad = false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "SetFormLayout");
            }
        }

        public async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                this.SetThemeColors();
                // The web-based charts are rebuilt because they do not pick up the new theme
                // colours.
                await CreateWebview2Controls();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        private async void _timerCheckWebview2Installation_Tick(object? sender, EventArgs e)
        {
            try
            {
                // Polls until the WebView2 runtime is present; charts are built only after that.
                if (Utils.IsWebview2Installed(out _))
                {
                    // Stopped and disposed before the await so later ticks cannot create the
                    // controls a second time.
                    _timerCheckWebview2Installation.Stop();
                    _timerCheckWebview2Installation.Dispose();
                    await CreateWebview2Controls();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "_timerCheckWebview2Installation_Tick");
            }
        }

        private async void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnRefresh_Click");
            }
        }

        private async void cbGroupClassification_CheckedChanged(object sender, CheckedEventArgs e)
        {
            try
            {
                if (cbGroupClassification.Checked)
                {
                    // Only the coin balance donut is regrouped; other charts are left unchanged.
                    await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByClass(), false));
                }
                else
                {
                    await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false));
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cbGroupClassification_CheckedChanged");
            }
        }

        /// <summary>
        /// Activated, Enter and the refresh button all do the same refresh, so showing the form can
        /// trigger it more than once.
        /// </summary>
        private async void frmSWDashboard_Activated(object sender, EventArgs e)
        {
            try
            {
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmSWDashboard_Activated");
            }
        }

        private async void frmSWDashboard_Enter(object sender, EventArgs e)
        {
            try
            {
                UpdateWidgetBoxes();
                await RefreshChartsOnCorrectThread();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmSWDashboard_Enter");
            }
        }

        private async void frmSWDashboard_Load(object sender, EventArgs e)
        {
            try
            {
                // Set first so handlers that check it treat the form as loaded even while the
                // awaits below are pending.
                _loaded = true;

                // The layout is restored before the refresh timer starts and before the data
                // events are subscribed to, so updates land on restored widgets.
                await LoadFormLayoutConfig();
                ResizeAllLabels();
                UpdateUserCurrencyInfo();
                this.timerRefresh.Enabled = true;

                // The initial refresh happens before subscribing, so no event-driven refresh runs
                // alongside it here.
                await RefreshAfterAccountsChangedOnCorrectThread();

                SandwichManager.Instance.OnAccountsChanged += Instance_OnAccountsChanged;
                UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
                DOM_Balances.Instance.DisplayListUpdated += Instance_OnBalances;
                DOM_Positions.Instance.DisplayListUpdated += Instance_OnPositions;
                DOM_Orders.Instance.DisplayListUpdated += Instance_OnOrdersAsync;
                SandwichManager.Instance.OnNotionalRiskMetricChanged += Instance_DisplayListUpdated;


                foreach (var control in GetAllWidgets())
                {
                    // The custom effective-exposure widget is left out of the show/hide menu.
                    if (control != ucEffectiveExposureCustom)
                    {
                        // Tags are used as menu keys; a duplicate tag keeps only the first widget.
                        // A null Tag throws and skips the rest of the load, including theming.
                        if (!_widgets.ContainsKey(control.Tag.ToString()))
                        {
                            _widgets.Add(control.Tag.ToString(), control);
                        }
                    }
                }

                // Menu items are added in alphabetical order of tag, not layout order.
                foreach (var control in _widgets.OrderBy(x => x.Key))
                {
                    CustomControls.swToolStripMenuItem ci = new CustomControls.swToolStripMenuItem();
                    // The right-hand glyph is toggled by Ci_RightTextClick, separately from the
                    // main item click.
                    ci.RightTextSelected = "✕";
                    ci.RightText = "✓";
                    ci.Text = control.Key;
                    this.cmsDashboard.Items.Add(ci);
                    // Every item is added to the menu, but only the first for each key is tracked
                    // in _items.
                    if (!_items.ContainsKey(control.Key))
                    {
                        _items.Add(control.Key, ci);
                    }
                    ci.Click += toolstripmenu_Click;
                    ci.RightTextClick += Ci_RightTextClick;
                    ci.Tag = control.Key;
                }

                this.SetThemeColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmSWDashboard_Load");
            }
        }
        #endregion

    }
}
