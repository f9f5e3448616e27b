/*
 * Shows rate-limit usage in three grids, filtered by a row of exchange tab buttons: recently
 * alerted limits (caution), shared limits and private limits. Snapshots from the rate-limit nanny
 * create or update one display object per limit id in _allRateLimits. Status-change events turn
 * matching limits into timed alerts in _rateLimitAlerts. UpdateView rebuilds the three bound lists
 * from those two dictionaries whenever the selected tab or the set of loaded exchanges changes. A
 * 5-second timer ages the alerts out and recomputes the worst status per exchange, which each tab
 * draws as a coloured dot beside its text.
 */
using System.Buffers;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.SortableBindingList;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.Forms.TaskManager.Insights;

public partial class ucRateLimits : UserControl
{
    /// <summary>
    /// Builds the designer controls first, because the binding lists below are keyed by the grid
    /// instances and SetComponentProperties later looks them up by those same instances.
    /// Subscribing to exchange load progress here, not in Load, means load events raised before the
    /// control is shown still reach Instance_OnSwExchangeLoadChanged.
    /// </summary>
    public ucRateLimits()
    {
        InitializeComponent();
        // One sortable list per grid; these three lists are the only data the grids ever show, and
        // UpdateView clears and refills them rather than replacing them.
        _blRateLimits.TryAdd(dgvRateLimitsShared, new swSortableBindingList<RateLimit_Display>());
        _blRateLimits.TryAdd(dgvRateLimitsPrivate, new swSortableBindingList<RateLimit_Display>());
        _blRateLimits.TryAdd(dgvRateLimitsCaution, new swSortableBindingList<RateLimit_Display>());
        Utils.SetDataGridDoubleBuffered(dgvRateLimitsCaution);
        Utils.SetDataGridDoubleBuffered(dgvRateLimitsPrivate);
        Utils.SetDataGridDoubleBuffered(dgvRateLimitsShared);
        // 5000 ms is the step that tmrTick's 10-second and 60-second alert windows are measured
        // in, so an alert can outlive each window by up to one interval.
        _tmrStatusLights.Interval = 5000;
        _tmrStatusLights.Tick += tmrTick;
        ServiceProviders.WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe,
            Instance_OnSwExchangeLoadChanged);
    }

    /// <summary>
    /// Selected exchange filter, set only by UpdateView; the alert handlers compare incoming
    /// snapshots against it to decide whether to add rows to the caution list.
    /// </summary>
    private MITEVEX.WebService.Models.ExchangeName _currentView;
    /// <summary>
    /// The display object selected in the private grid, kept by reference so the same row can be
    /// found again after its index changes on a sort.
    /// </summary>
    private RateLimit_Display _selectedItem;
    private MITEVEX.Models.Interfaces.ILogger _logger = ServiceProviders.WinFormsServiceProvider.Logger;
    /// <summary>
    /// Tab button under a held left mouse button; set on MouseDown, cleared on MouseUp, and while
    /// it is set MouseMove reorders the header.
    /// </summary>
    private swRadioButton draggingRadioButton;
    private Point originalPosition;

    /// <summary>
    /// One tab button per exchange name plus one for ExchangeName.All; the Tag of each button holds
    /// the same ExchangeName as its key.
    /// </summary>
    private SWConcDictionary<MITEVEX.WebService.Models.ExchangeName, swRadioButton> _rbtnKeyPairs = new();

    /// <summary>
    /// The grid passed as sender to the formatting and painting handlers is the key, so row indexes
    /// from those events are read straight from the matching list.
    /// </summary>
    private SWConcDictionary<DataGridView, swSortableBindingList<RateLimit_Display>> _blRateLimits = new();

    /// <summary>
    /// Every known limit, keyed by RateLimitModelUniqueId; the grid lists and the alerts hold these
    /// same instances, so an update here shows in all of them.
    /// </summary>
    private SWConcDictionary<string, RateLimit_Display> _allRateLimits = new();

    /// <summary>
    /// Limits alerted within the last 60 seconds, keyed by the same id as _allRateLimits; tmrTick
    /// removes entries once they expire.
    /// </summary>
    private SWConcDictionary<string, RateLimitAlert> _rateLimitAlerts = new();

    /// <summary>
    /// Worst shared and private status per exchange tab, recomputed on every
    /// UpdateExchangeStatusLights and read by btnView_Paint.
    /// </summary>
    private SWConcDictionary<ExchangeName, ExchangeStatus> _exchangeStatusses = new();

    private System.Windows.Forms.Timer _tmrStatusLights = new System.Windows.Forms.Timer();

    /// <summary>
    /// Source of snapshots, status history and change events; every subscription made on it in Load
    /// is undone in Dispose.
    /// </summary>
    private RateLimitNanny _rateLimitNanny = ServiceProviders.WinFormsServiceProvider.RateLimitNanny;

    /// <summary>
    /// Exchanges loaded at the last refresh; compared against the new list in
    /// Instance_OnSwExchangeLoadChanged to find the keys that went away.
    /// </summary>
    private List<ISWExchange> _currentlyLoadedExchanges = new();

    /// <summary>
    /// Used as a set of API key ids from loaded exchanges; only the keys are read and every value
    /// added here is false.
    /// </summary>
    private SWConcDictionary<string, bool> _apiKeyUniqueIds = new();
    
    /// <summary>
    /// Startup order matters: data is loaded and alerts rebuilt first, tab buttons are created
    /// before theming so they get themed, lists are bound by SetComponentProperties before the
    /// grids are sorted, and change subscriptions come after the first snapshot. Any exception is
    /// logged, and a failure while logging is ignored so the async void handler never throws.
    /// </summary>
    private async void ucRateLimits_Load(object sender, EventArgs e)
    {
        try
        {
            _currentlyLoadedExchanges = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            // At this point _apiKeyUniqueIds is still empty, so a snapshot entry is kept only when
            // its exchange name matches a loaded exchange.
            await _rateLimitNanny_DataUpdated(_rateLimitNanny.Snapshot);
            // Rebuilds alerts from history: an entry younger than 60 s becomes an alert with its
            // time-ago text, but its status level is applied only if it is younger than 10 s. For
            // example, an entry 30 s old is listed as an alert while the limit keeps the Good
            // status it got when created; an entry 5 s old also sets the limit to the entry's
            // level.
            foreach (var rateLimitStatus in _rateLimitNanny.StatusHistory)
            {
                if (rateLimitStatus.DateTimeUTC.AddSeconds(60) > DateTime.UtcNow)
                {
                    foreach (var rls in rateLimitStatus.Snapshots)
                    {
                        if (_allRateLimits.TryGetValue(rls.RateLimitModelUniqueId, out var rld))
                        {
                            rld.SetTimeAgo(rateLimitStatus.DateTimeUTC);
                            if (rateLimitStatus.DateTimeUTC.AddSeconds(10) > DateTime.UtcNow)
                            {
                                rld.RateLimitStatus = rateLimitStatus.StatusLevel;
                            }

                            // TryAdd keeps the first history entry seen for a limit; later entries
                            // for the same id in this loop only update its time-ago text and
                            // status, not the alert time.
                            _rateLimitAlerts.TryAdd(rls.RateLimitModelUniqueId,
                                new RateLimitAlert(rld, rateLimitStatus.DateTimeUTC));
                        }
                    }
                }
            }

            CreateTabButtons(_currentlyLoadedExchanges,true);
            await SetTheme();
            SetComponentProperties();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // rbtnAll is the name createSWRadioButton builds for ExchangeName.All, so this lookup
            // depends on CreateTabButtons having run with its flag set; otherwise the indexer
            // returns null and the call throws into the catch.
            pnlHeader.Controls["rbtnAll"].Select();
            _rateLimitNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _rateLimitMonitorEngine_OnRateLimitWarning);
            _rateLimitNanny.SubscribeToRateLimitsDeleted(SWSubscribeType.Subscribe, _rateLimitNanny_RateLimitsDeleted);
            _rateLimitNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, _rateLimitNanny_DataUpdated);
            _tmrStatusLights.Enabled = true;
            // Sorting needs the lists bound as DataSource, which SetComponentProperties did above.
            dgvRateLimitsCaution.Sort(dgvRateLimitsCaution.Columns["StatusCaution"]!, ListSortDirection.Descending);
            dgvRateLimitsPrivate.Sort(dgvRateLimitsPrivate.Columns["AccountNamePrivate"]!, ListSortDirection.Descending);
            dgvRateLimitsShared.Sort(dgvRateLimitsShared.Columns["AccountNameShared"]!, ListSortDirection.Descending);
            await UpdateExchangeStatusLights();
        }
        catch (Exception exception)
        {
            try
            {
                await _logger.Error(exception, nameof(ucRateLimits_Load));
            }
            catch (Exception ee)
            {
                
            }
        }
    }

    /// <summary>
    /// Merges a snapshot into _allRateLimits: a known id is updated in place, so every list already
    /// holding that object sees the new values. An unknown id is added only if its API key belongs
    /// to a loaded exchange or its exchange name matches one. It never touches the grid lists; new
    /// entries appear the next time UpdateView runs.
    /// </summary>
    private async Task _rateLimitNanny_DataUpdated(RateLimitSnapshot e)
    {
        foreach (var kvp in e.RateLimitDictionary)
        {
            if (_allRateLimits.TryGetValue(kvp.Key, out var rateLimit_Display))
            {
                rateLimit_Display.Update(kvp.Value);
            }
            else if (_apiKeyUniqueIds.ContainsKey(kvp.Value.ApiKeyUniqueId) ||
                     _currentlyLoadedExchanges.Any(x => x.SWExchangeInfo.KeyDTO.ExchangeName == kvp.Value.ExchangeName))
            {
                rateLimit_Display = new RateLimit_Display();
                rateLimit_Display.Update(kvp.Value);
                // New entries start as Good; only status events and the history pass in Load raise
                // them.
                rateLimit_Display.RateLimitStatus = NannyStatusLevel.Good;
                rateLimit_Display.ExchangeIcon = ImageUtils.GetExchangeImage(kvp.Value.ExchangeName);
                // The account name comes from the loaded exchange whose key id matches, otherwise
                // from the exchange name plus " Shared" for shared limits, otherwise from the key
                // id itself.
                var exch = _currentlyLoadedExchanges.FirstOrDefault(x =>
                    x.SWExchangeInfo.KeyDTO.UniqueId == kvp.Value.ApiKeyUniqueId);
                if (exch != null)
                {
                    rateLimit_Display.AccountName = exch.SWExchangeInfo.KeyDTO.AccountName;
                }
                else if(rateLimit_Display.Shared)
                {
                    rateLimit_Display.AccountName = rateLimit_Display.ExchangeName.ToString() + " Shared";
                }
                else
                {
                    rateLimit_Display.AccountName = rateLimit_Display.ApiKeyUniqueId.ToString();
                }
                // Keyed by the value's RateLimitModelUniqueId, while the lookup above used the
                // dictionary key; both are taken to be the same id.
                _allRateLimits.TryAdd(kvp.Value.RateLimitModelUniqueId, rateLimit_Display);
            }
            
        }
    }

    /// <summary>
    /// Stops the timer first so no tick runs against controls being torn down, then removes every
    /// handler added in the constructor, in Load and on the theme event, so the nanny and the
    /// exchange service hold no reference to this control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        _tmrStatusLights.Stop();
        _tmrStatusLights.Dispose();
        ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        ServiceProviders.WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.UnSubscribe,
            Instance_OnSwExchangeLoadChanged);
        _rateLimitNanny.SubscribeToStatusChanged(SWSubscribeType.UnSubscribe, _rateLimitMonitorEngine_OnRateLimitWarning);
        _rateLimitNanny.SubscribeToRateLimitsDeleted(SWSubscribeType.UnSubscribe, _rateLimitNanny_RateLimitsDeleted);
        _rateLimitNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, _rateLimitNanny_DataUpdated);
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Reapplies theme colours to the panels, splitters and every existing tab button; it is called
    /// again after each theme change and exchange load, so colours on buttons created later get set
    /// here too. Errors are logged, not thrown.
    /// </summary>
    private async Task SetTheme()
    {
        try
        {
            // Narrows the splitters from the designer's 8 pixels.
            splitContainer1.SplitterWidth = 4;
            splitContainer2.SplitterWidth = 4;
            panel1.BackColor = ThemeColors.FTR_SeparatorLineColor;
            ThemeDGV.ApplyColorSchemeToDGV(dgvRateLimitsShared, false);
            dgvRateLimitsPrivate.MultiSelect = false;
            dgvRateLimitsShared.MultiSelect = false;
            dgvRateLimitsCaution.MultiSelect = false;
            BackColor = ThemeColors.FRM_BackColor_DMA;
            foreach (var swExchange in _rbtnKeyPairs)
            {
                swExchange.Value.BackColor = ThemeColors.FRM_BackColor_DMA;
                swExchange.Value.CheckedColor = ThemeColors.WFL_TabColor;
            }

            pnlHeader.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlHeaderCaution.BackColor = ThemeColors.DGV_BackColor;
            pnlHeaderPrivate.BackColor = ThemeColors.DGV_BackColor;
            pnlHeaderShared.BackColor = ThemeColors.DGV_BackColor;
            splitContainer1.BackColor = ThemeColors.FRM_BackColor_DMA;
            splitContainer1.Panel1.BackColor = ThemeColors.FTR_SeparatorLineColor;
            splitContainer2.Panel1.BackColor = ThemeColors.FTR_SeparatorLineColor;
            splitContainer2.Panel2.BackColor = ThemeColors.FTR_SeparatorLineColor;
            splitContainer2.BackColor = ThemeColors.FRM_BackColor_DMA;
            foreach (var btn in _rbtnKeyPairs.Values)
            {
                btn.BackColor = ThemeColors.FRM_BackColor_DMA;
                btn.ForeColor = ThemeColors.LBL_PlainText;
                // Hover colour is the background shifted by +80 in the dark theme and -80
                // otherwise, so hovering lightens a dark button and darkens a light one.
                var shiftAmount = UserSettings.Instance.SelectedTheme == Theme.Dark ? 80 : -80;
                btn.HoverColor = ThemeColors.ShiftColor(btn.BackColor,shiftAmount);
            }
        }
        catch (Exception exception)
        {
            await _logger.Error(exception, nameof(SetTheme));
        }
    }

    /// <summary>
    /// Runs both theme steps again because SetComponentProperties reapplies the grid colour scheme
    /// that the theme change invalidated.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            await SetTheme();
            SetComponentProperties();
        }
        catch (Exception exception)
        {
            try {
                await _logger.Error_UI(exception, nameof(ThemeColors_ThemeChanged));
            }
            catch (Exception ee)
            {
                
            }
        }
    }
    
    /// <summary>
    /// Reapplies grid settings after the designer values and any theme change; it also binds each
    /// grid to its list from _blRateLimits, so it must run before any grid sort.
    /// </summary>
    private void SetComponentProperties()
    {
        dgvRateLimitsShared.AllowUserToOrderColumns = false;
        dgvRateLimitsShared.AllowUserToResizeColumns = false;
        dgvRateLimitsShared.AutoGenerateColumns = false;
        dgvRateLimitsShared.ClearSelection();
        dgvRateLimitsShared.ReadOnly = true;
        Utils.SetDataGridDoubleBuffered(dgvRateLimitsShared);
        ThemeDGV.ApplyColorSchemeToDGV(dgvRateLimitsShared, false);
        dgvRateLimitsShared.AutoGenerateColumns = false;
        dgvRateLimitsShared.DataSource = _blRateLimits[dgvRateLimitsShared];
        dgvRateLimitsShared.RowTemplate.MinimumHeight = 18;
        dgvRateLimitsShared.RowTemplate.Height = 18;
        dgvRateLimitsShared.Columns[2].DefaultCellStyle.Format = "HH:mm:ss";

        
        dgvRateLimitsPrivate.AllowUserToOrderColumns = false;
        dgvRateLimitsPrivate.AllowUserToResizeColumns = false;
        dgvRateLimitsPrivate.AutoGenerateColumns = false;
        dgvRateLimitsPrivate.ClearSelection();
        dgvRateLimitsPrivate.ReadOnly = true;
        Utils.SetDataGridDoubleBuffered(dgvRateLimitsPrivate);
        ThemeDGV.ApplyColorSchemeToDGV(dgvRateLimitsPrivate, false);
        dgvRateLimitsPrivate.AutoGenerateColumns = false;
        dgvRateLimitsPrivate.DataSource = _blRateLimits[dgvRateLimitsPrivate];
        dgvRateLimitsPrivate.RowTemplate.MinimumHeight = 18;
        dgvRateLimitsPrivate.RowTemplate.Height = 18;
        dgvRateLimitsPrivate.Columns[2].DefaultCellStyle.Format = "HH:mm:ss";
        
        dgvRateLimitsCaution.AllowUserToOrderColumns = false;
        dgvRateLimitsCaution.AllowUserToResizeColumns = false;
        dgvRateLimitsCaution.AutoGenerateColumns = false;
        dgvRateLimitsCaution.ClearSelection();
        dgvRateLimitsCaution.ReadOnly = true;
        Utils.SetDataGridDoubleBuffered(dgvRateLimitsCaution);
        ThemeDGV.ApplyColorSchemeToDGV(dgvRateLimitsCaution, false);
        dgvRateLimitsCaution.AutoGenerateColumns = false;
        dgvRateLimitsCaution.DataSource = _blRateLimits[dgvRateLimitsCaution];
        dgvRateLimitsCaution.RowTemplate.MinimumHeight = 18;
        dgvRateLimitsCaution.RowTemplate.Height = 18;
        dgvRateLimitsCaution.Columns[2].DefaultCellStyle.Format = "HH:mm:ss";


        // Handlers are removed before being added because this method runs on every theme change
        // and exchange load; without the removal each call would attach one more copy and cells
        // would be formatted and painted several times.
        dgvRateLimitsCaution.CellFormatting -= DgvRateLimits_CellFormatting;
        dgvRateLimitsPrivate.CellFormatting -= DgvRateLimits_CellFormatting;
        dgvRateLimitsShared.CellFormatting -= DgvRateLimits_CellFormatting;
        dgvRateLimitsCaution.CellPainting -= dgv_CellPainting;
        dgvRateLimitsPrivate.CellPainting -= dgv_CellPainting;
        dgvRateLimitsShared.CellPainting -= dgv_CellPainting;
        dgvRateLimitsCaution.CellFormatting += DgvRateLimits_CellFormatting;
        dgvRateLimitsPrivate.CellFormatting += DgvRateLimits_CellFormatting;
        dgvRateLimitsShared.CellFormatting += DgvRateLimits_CellFormatting;
        dgvRateLimitsCaution.CellPainting += dgv_CellPainting;
        dgvRateLimitsPrivate.CellPainting += dgv_CellPainting;
        dgvRateLimitsShared.CellPainting += dgv_CellPainting;


        // Numeric columns are right aligned with 15 pixels of right padding.
        QueuedCaution.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        QueuedPrivate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        QueuedShared.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        LimitCaution.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        LimitPrivate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        LimitShared.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        UsedCaution.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        UsedPrivate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        UsedShared.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        
        QueuedCaution.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        QueuedPrivate.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        QueuedShared.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        LimitCaution.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        LimitPrivate.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        LimitShared.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        UsedCaution.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        UsedPrivate.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        UsedShared.DefaultCellStyle.Padding = new Padding(0,0,15,0);
        
        dgvRateLimitsCaution.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        dgvRateLimitsPrivate.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        dgvRateLimitsShared.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
    }
    
    /// <summary>
    /// Rebuilds all three lists for one exchange or for All. The caution list gets every alerted
    /// limit in view; in-view limits go to the shared list if Shared, otherwise to the private
    /// list, but only when a single exchange is selected. For example, with All selected a
    /// non-shared limit shows only in the caution list and only while it has an alert. It returns
    /// early once disposal has started.
    /// </summary>
    private async Task UpdateView(ExchangeName view)
    {
        try
        {
            if (Disposing)
            {
                return;
            }

            if (IsDisposed)
            {
                return;
            }

            _currentView = view;
            if (view == ExchangeName.All)
            {
                // With All selected the private list stays empty, so its panel is collapsed and
                // the shared grid takes the space.
                splitContainer2.Panel2Collapsed = true;
            }
            else
            {
                splitContainer2.Panel2Collapsed = false;
            }

            foreach (var kvp in _blRateLimits.Values)
            {
                kvp.Clear();
            }

            foreach (var rateLimitAlert in _rateLimitAlerts.Values)
            {
                if (rateLimitAlert.RateLimitDisplay.ExchangeName == view || view == ExchangeName.All)
                {
                    _blRateLimits[dgvRateLimitsCaution].Add(rateLimitAlert.RateLimitDisplay);
                }
            }

            foreach (var rateLimit in _allRateLimits.Values)
            {
                if (rateLimit == null)
                {
                    continue;
                }
                if (rateLimit.ExchangeName == view || view == ExchangeName.All)
                {
                    if (rateLimit.Shared)
                    {
                        _blRateLimits[dgvRateLimitsShared].Add(rateLimit);
                    }
                    else if(view != ExchangeName.All)
                    {
                        _blRateLimits[dgvRateLimitsPrivate].Add(rateLimit);
                    }
                }
            }

            // An ID column is shown only when at least one row in its list has a non-empty
            // RequestorId; an empty list hides it.
            dgvRateLimitsCaution.Columns["IDColCaution"]!.Visible =
                _blRateLimits[dgvRateLimitsCaution].Any(x => x.RequestorId != "");
            dgvRateLimitsPrivate.Columns["IDColPrivate"]!.Visible =
                _blRateLimits[dgvRateLimitsPrivate].Any(x => x.RequestorId != "");
            dgvRateLimitsShared.Columns["IDColShared"]!.Visible =
                _blRateLimits[dgvRateLimitsShared].Any(x => x.RequestorId != "");
        }
        catch (Exception exception)
        {
            await _logger.Error(exception, nameof(UpdateView));
        }
    }

    /// <summary>
    /// Ages alerts on each 5-second tick: after 10 s the limit's status drops back to Good, and
    /// after 60 s it leaves the caution list and the alert dictionary. For example, an alert raised
    /// at time t shows Good at the tick after t+10 but stays listed until the tick after t+60.
    /// Working on a copy lets entries be removed inside the loop.
    /// </summary>
    private async void tmrTick(object? sender, EventArgs e)
    {
        try
        {
            var alerts = _rateLimitAlerts.Values.ToList();
            if (alerts.Count > 0)
            {
                foreach (var alert in alerts)
                {
                    if (alert.AlertTime.AddSeconds(10) < DateTime.UtcNow)
                    {
                        // Looks the alert up again by its id; this is the same object as alert,
                        // since the copy was taken from this dictionary.
                        _rateLimitAlerts[alert.RateLimitDisplay.RateLimitModelUniqueId].RateLimitDisplay.RateLimitStatus = NannyStatusLevel.Good;
                    }

                    alert.RateLimitDisplay.SetTimeAgo(alert.AlertTime);
                    if (alert.AlertTime.AddSeconds(60) < DateTime.UtcNow)
                    {
                        _blRateLimits[dgvRateLimitsCaution].Remove(alert.RateLimitDisplay);
                        _rateLimitAlerts.TryRemove(alert.RateLimitDisplay.RateLimitModelUniqueId, out _);
                    }
                }
            }

            await UpdateExchangeStatusLights();
            // Column 0 is the status dot drawn by dgv_CellPainting; invalidating it repaints dots
            // whose status just went back to Good.
            dgvRateLimitsCaution.InvalidateColumn(0);
        }
        catch (Exception exception)
        {
            try {
                await _logger.Error(exception, nameof(tmrTick));
            }
            catch (Exception ee)
            {
                
            }
        }
    }

    /// <summary>
    /// Adds one alerted limit to the caution list if it is not already there and matches the
    /// current view. The id must exist in _allRateLimits, because the indexer throws otherwise.
    /// </summary>
    private void AddAlertRateLimitDisplay(RateLimitSnapshotDTO rls)
    {
        if (!_blRateLimits[dgvRateLimitsCaution].Contains(_allRateLimits[rls.RateLimitModelUniqueId]))
        {
            if (rls.ExchangeName == _currentView || _currentView == ExchangeName.All)
            {
                _blRateLimits[dgvRateLimitsCaution].Add(_allRateLimits[rls.RateLimitModelUniqueId]);
            }
        }
    }

    /// <summary>
    /// Removes tab buttons for exchanges that are no longer loaded, never the All button, and falls
    /// back to All if the current view's button is removed. Then it drops the deleted ids from the
    /// alerts and from _allRateLimits. The bound lists are not touched; they keep those rows until
    /// UpdateView next rebuilds them.
    /// </summary>
    private async Task _rateLimitNanny_RateLimitsDeleted(RatesDeletedEventArgs e)
    {
        try
        {
            if (Disposing)
            {
                return;
            }

            if (IsDisposed)
            {
                return;
            }

            var rbtnsToDispose = new List<ExchangeName>();
            foreach (var kvp in _rbtnKeyPairs)
            {
                if (!ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Any(x =>
                        x.SWExchangeInfo.KeyDTO.ExchangeName == kvp.Key) && kvp.Key != ExchangeName.All)
                {
                    if (InvokeRequired)
                    {
                        // Invoke is synchronous, so the key is in rbtnsToDispose before the loop
                        // moves on, even when called from another thread.
                        this.Invoke(() =>
                        {
                            kvp.Value.Dispose();
                            rbtnsToDispose.Add(kvp.Key);
                            if (kvp.Key == _currentView && _rbtnKeyPairs.TryGetValue(ExchangeName.All, out var uk))
                            {
                                uk.Select();
                            }
                            
                        });
                    }
                    else
                    {
                        kvp.Value.Dispose();
                        rbtnsToDispose.Add(kvp.Key);
                        if (kvp.Key == _currentView && _rbtnKeyPairs.TryGetValue(ExchangeName.All, out var uk))
                        {
                            uk.Select();
                        }
                    }
                }
            }
            
            // Dictionary entries are removed after the loop, not during it.
            foreach (var rbnt in rbtnsToDispose)
            {
                _rbtnKeyPairs.TryRemove(rbnt, out _);
                _exchangeStatusses.TryRemove(rbnt, out _);
            }
            
            foreach (var id in e.IDsDeleted)
            {
                _rateLimitAlerts.TryRemove(id, out _);
                _allRateLimits.TryRemove(id, out _);
            }
        }
        catch (Exception exception)
        {
            await _logger.Error(exception, nameof(_rateLimitNanny_RateLimitsDeleted));
        }
    }

    /// <summary>
    /// CheckedChanged fires for the button being unchecked as well as the one being checked; only
    /// the checked one goes on, so one tab switch causes one UpdateView.
    /// </summary>
    private async void rbtnRateLimits_CheckedChanged(object? sender, EventArgs e)
    {
        try
        {
            var rbtn = sender as swRadioButton;
            if (rbtn == null)
            {
                return;
            }
            if (!rbtn.Checked)
            {
                return;
            }

            // Tag was set to the button's ExchangeName in createSWRadioButton; unboxing would
            // throw for any other Tag type.
            var view = (MITEVEX.WebService.Models.ExchangeName) rbtn.Tag;
            await UpdateView(view);
        }
        catch (Exception exception)
        {
            try
            {
                await _logger.Error_UI(exception, nameof(rbtnRateLimits_CheckedChanged));
            }
            catch (Exception ee)
            {
            }
        }
    }

    /// <summary>
    /// Handles a status change for a set of limits: each known limit gets its alert time refreshed
    /// or a new alert, and takes the new status. It is added to the caution list if it is in view
    /// and not yet listed. Ids not in _allRateLimits are skipped. Calls from other threads are sent
    /// to the UI thread first.
    /// </summary>
    private async Task _rateLimitMonitorEngine_OnRateLimitWarning(StatusChangedDTO<RateLimitStatus> e)
    {
        try
        {
            if (Disposing)
            {
                return;
            }

            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // The lambda is async void, so Invoke returns once the re-entered call reaches its
                // first await, not when it finishes.
                this.Invoke(async () =>
                {
                    await _rateLimitMonitorEngine_OnRateLimitWarning(e);
                });
                return;
            }
            if (e.NewStatus.Snapshots == null)
            {
                return;
            }

            foreach (var rls in e.NewStatus.Snapshots)
            {
                if (_allRateLimits.TryGetValue(rls.RateLimitModelUniqueId, out var rateLimit))
                {
                    if (_rateLimitAlerts.TryGetValue(rls.RateLimitModelUniqueId, out var rlAlert))
                    {
                        // Moving the alert time forward restarts both the 10-second status window
                        // and the 60-second listing window in tmrTick.
                        rlAlert.AlertTime = e.NewStatus.DateTimeUTC;
                    }
                    else
                    {
                        _rateLimitAlerts.TryAdd(rls.RateLimitModelUniqueId,
                            new RateLimitAlert(rateLimit, e.NewStatus.DateTimeUTC));
                    }

                    rateLimit.SetTimeAgo(e.NewStatus.DateTimeUTC);
                    rateLimit.RateLimitStatus = e.NewStatus.StatusLevel;
                    if (rls.ExchangeName == _currentView || _currentView == ExchangeName.All)
                    {
                        // Checked by id rather than by reference, so a second event for the same
                        // limit never adds a duplicate row.
                        if (!_blRateLimits[dgvRateLimitsCaution]
                                .Any(x => x.RateLimitModelUniqueId == rls.RateLimitModelUniqueId))
                        {
                            _blRateLimits[dgvRateLimitsCaution].Add(rateLimit);
                        }
                    }
                }
            }
        }
        catch (Exception exception)
        {
            await _logger.Error(exception, nameof(_rateLimitMonitorEngine_OnRateLimitWarning));
        }
    }


    /// <summary>
    /// Refreshes after exchanges load or unload: it records the loaded API key ids, adds buttons
    /// for new exchanges, and reapplies theme and grid settings. It then rebuilds the current view.
    /// It is marshalled to the UI thread like the status handler.
    /// </summary>
    private async Task Instance_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
    {
        try
        {
            if (Disposing)
            {
                return;
            }

            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                this.Invoke(async () =>
                {
                    await Instance_OnSwExchangeLoadChanged(e);
                });
                return;
            }
            var loadedExchanges = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            foreach (var loadedExchange in loadedExchanges)
            {
                _apiKeyUniqueIds.TryAdd(loadedExchange.SWExchangeInfo.KeyDTO.UniqueId, false);
            }

            // Key ids are removed only when the number of loaded exchanges changed; an exchange
            // missing from the new list, by Contains, loses its key id.
            if (
                _currentlyLoadedExchanges.Count != loadedExchanges.Count)
            {
                foreach (var exchange in _currentlyLoadedExchanges)
                {
                    if (!loadedExchanges.Contains(exchange))
                    {
                        _apiKeyUniqueIds.TryRemove(exchange.SWExchangeInfo.KeyDTO.UniqueId, out _);
                    }
                }
            }

            _currentlyLoadedExchanges = loadedExchanges;
            // false means no All button is created here, since Load created it; the existing All
            // button is sent to the back instead.
            CreateTabButtons(loadedExchanges, false);
            await SetTheme();
            SetComponentProperties();
            await UpdateView(_currentView);
        }
        catch (Exception exception)
        {
            await _logger.Error(exception, nameof(Instance_OnSwExchangeLoadChanged));
        }
    }

    /// <summary>
    /// Remembers the bound object of the first selected private row, so RestoreDGVSelection can
    /// find it again by reference.
    /// </summary>
    private void StoreDGVSelection()
    {
        if (dgvRateLimitsPrivate == null)
        {
            return;
        }
        if (dgvRateLimitsPrivate.SelectedRows.Count > 0)
        {
            _selectedItem = (RateLimit_Display)dgvRateLimitsPrivate.SelectedRows[0].DataBoundItem;
        }
    }

    /// <summary>
    /// Finds the remembered object's new position in the private list and selects that row, or
    /// leaves nothing selected if it is gone. For example, if the object moved to index 3, row 3 is
    /// selected; if IndexOf returns -1, only the selection is cleared.
    /// </summary>
    private void RestoreDGVSelection()
    {
        if (dgvRateLimitsPrivate == null)
        {
            return;
        }
        var itemIndex = _blRateLimits[dgvRateLimitsPrivate].IndexOf(_selectedItem);
        dgvRateLimitsPrivate.ClearSelection();
        if (itemIndex > -1 && itemIndex < dgvRateLimitsPrivate.Rows.Count)
        {
            dgvRateLimitsPrivate.Rows[itemIndex].Selected = true;
        }
    }

    /// <summary>
    /// Records the current private-grid selection on every cell mouse-down, which is what
    /// dgvRateLimitsPrivate_Sorted restores.
    /// </summary>
    private void dgvRateLimitsPrivate_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        if (dgvRateLimitsPrivate == null)
        {
            return;
        }
        if (dgvRateLimitsPrivate.SelectedRows.Count > 0)
        {
            _selectedItem = (RateLimit_Display)dgvRateLimitsPrivate.SelectedRows[0].DataBoundItem;
        }
    }

    /// <summary>
    /// After a sort, reselects the remembered object at its new index, because the selected row
    /// index would otherwise point at a different limit. The index is bounds-checked against the
    /// rows, so a missing or stale item just clears the selection.
    /// </summary>
    private void dgvRateLimitsPrivate_Sorted(object? sender, EventArgs e)
    {
        if (dgvRateLimitsPrivate == null)
        {
            return;
        }
        var itemIndex = _blRateLimits[dgvRateLimitsPrivate].IndexOf(_selectedItem);
        dgvRateLimitsPrivate.ClearSelection();
        if (itemIndex > -1 && itemIndex < dgvRateLimitsPrivate.Rows.Count)
        {
            dgvRateLimitsPrivate.Rows[itemIndex].Selected = true;
        }
    }

    private async void rbtn_MouseDown(object? sender, MouseEventArgs e)
    {
        try
        {
            if (e.Button == MouseButtons.Left)
            {
                draggingRadioButton = sender as swRadioButton;
                originalPosition = e.Location;
            }
        }
        catch (Exception exception)
        {
            try
            {
                await _logger.Error(exception, nameof(rbtn_MouseDown));
            }
            catch (Exception ee)
            {
                
            }
        }
    }

    /// <summary>
    /// While the left button is held, converts the mouse point to pnlHeader coordinates by adding
    /// the dragged button's Left and Top. Whichever other button is under it moves one step in the
    /// header's child order. The neighbour moves, not the dragged button: +1 if it lies to the
    /// right, -1 otherwise.
    /// </summary>
    private async void rbtn_MouseMove(object? sender, MouseEventArgs e)
    {
        try
        {
            if (draggingRadioButton != null && e.Button == MouseButtons.Left)
            {
                var controlUnderPoint = FindControlAtPoint(pnlHeader, new Point(e.X + draggingRadioButton.Left, e.Y 
                                                                                                                + draggingRadioButton
                                                                                                                    .Top));
                if (controlUnderPoint != null && controlUnderPoint != sender)
                {
                    if (controlUnderPoint.Left > draggingRadioButton.Left)
                    {
                        ShiftZOrder(controlUnderPoint, 1);
                    }
                    else
                    {
                        ShiftZOrder(controlUnderPoint, -1);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            try
            {
                await _logger.Error(exception, nameof(rbtn_MouseMove));
            }
            catch (Exception ee)
            {
                
            }
        }
    }

    /// <summary>
    /// The buttons are docked left, so their child index in the parent decides their order along
    /// the header. The new index is clamped to 0 through Count-1; for example, with 4 children,
    /// index 3 shifted by +1 stays 3.
    /// </summary>
    void ShiftZOrder(System.Windows.Forms.Control control, int shiftAmount)
    {
        var parent = control.Parent;
        int currentIndex = parent!.Controls.GetChildIndex(control);
        int newIndex = Math.Max(0, Math.Min(parent.Controls.Count - 1, currentIndex + shiftAmount));

        parent.Controls.SetChildIndex(control, newIndex);
    }

    /// <summary>
    /// Returns the first child, in collection order, whose bounds contain the point given in the
    /// container's coordinates, or null if none does.
    /// </summary>
    System.Windows.Forms.Control? FindControlAtPoint(System.Windows.Forms.Control container, Point point)
    {
        foreach (Control control in container.Controls)
        {
            if (control.Bounds.Contains(point))
            {
                return control;
            }
        }

        return null; // No control found at the specified point
    }

    private void rbtn_MouseUp(object sender, MouseEventArgs e)
    {
        draggingRadioButton = null;
    }

    /// <summary>
    /// Adds a button and a status entry for each exchange name not yet present, so several loaded
    /// accounts on one exchange share a single tab. The All button and its status are added only
    /// when the flag is set; otherwise the existing All button is sent to the back, which with left
    /// docking keeps it at the outer left edge ahead of buttons added later.
    /// </summary>
    private async void CreateTabButtons(List<ISWExchange> swExchange, bool CreateAllButton)
    {
        try
        {
            foreach(var k in swExchange)
            {
                var exchName = k.SWExchangeInfo.KeyDTO.ExchangeName;
                if(!_rbtnKeyPairs.ContainsKey(exchName))
                {
                    _rbtnKeyPairs.TryAdd(exchName, createSWRadioButton(exchName));
                    _exchangeStatusses.TryAdd(exchName,new ExchangeStatus());
                }
            }
            if(CreateAllButton)
            {
                _rbtnKeyPairs.TryAdd(ExchangeName.All, createSWRadioButton(ExchangeName.All));
                _exchangeStatusses.TryAdd(ExchangeName.All,new ExchangeStatus());
            }
            else
            {
                if(_rbtnKeyPairs.TryGetValue(ExchangeName.All, out var all))
                {
                    all.SendToBack();
                }
            }
            
            
            
        }
        catch(Exception e )
        {
           try {
                await _logger.Error(e,nameof(CreateTabButtons));
           }
           catch (Exception ee)
           {
               
           }
        }
        
    }
    /// <summary>
    /// Builds one tab button whose Name is "rbtn" plus the exchange name and whose Tag is the
    /// ExchangeName, which the view switch and the status dot both read. Setting Parent places it
    /// in pnlHeader, and the handlers wire it into view switching, status painting and drag
    /// reordering.
    /// </summary>
    private swRadioButton createSWRadioButton(ExchangeName ExchangeName)
    {
        var control = new swRadioButton();
        control.Name = $"rbtn{ExchangeName}";
        control.Tag = ExchangeName;
        control.ButtonStyle = swRadioButton.RadioButtonStyle.Blank;
        control.Dock = DockStyle.Left;
        control.TextAlign = ContentAlignment.MiddleCenter;
        control.Font = new System.Drawing.Font("Segoe UI", 9F, FontStyle.Bold);
        control.Appearance = Appearance.Button;
        control.Margin = new Padding(5, 4, 5, 4);
        control.MinimumSize = new Size(0, 16);
        control.OverrideTheme = true;
        // Width is the text width plus 40 pixels, but at least 70; for example, text 24 pixels
        // wide gives 64, raised to 70, and text 50 pixels wide gives 90.
        control.Size = new Size(Math.Max(TextRenderer.MeasureText(ExchangeName.ToString(), control.Font).Width + 40,70) , 18);
        control.BackColor = ThemeColors.FRM_BackColor_DMA;
        control.ForeColor = ThemeColors.LBL_PlainText;
        var shiftAmount = UserSettings.Instance.SelectedTheme == Theme.Dark ? 80 : -80;
        control.HoverColor = ThemeColors.ShiftColor(control.BackColor, shiftAmount);
        control.Text = ExchangeName.ToString();
        control.UseVisualStyleBackColor = true;
        control.CheckedChanged += rbtnRateLimits_CheckedChanged;
        control.Parent = pnlHeader;
        control.Paint += btnView_Paint;
        control.MouseDown += rbtn_MouseDown;
        control.MouseMove += rbtn_MouseMove;
        control.MouseUp += rbtn_MouseUp;
        
        return control;
    }

    /// <summary>
    /// Draws a 12-pixel dot left of the centred tab text, coloured by the worse of the exchange's
    /// shared and private status. The dot's left edge is half the spare width minus 17; for
    /// example, a 90-pixel button with 50-pixel text puts it at (90-50)/2-17 = 3, and an 18-pixel
    /// height centres it at (18-12)/2 = 3. A tab whose name is missing from _exchangeStatusses
    /// throws into the catch and gets no dot.
    /// </summary>
    private async void btnView_Paint(object? sender, PaintEventArgs e)
    {
        try
        {
            if (sender is swRadioButton control)
            {
                if (control.Tag is ExchangeName exchName)
                {
                    var status = _exchangeStatusses[exchName].SharedStatus;
                    if (_exchangeStatusses[exchName].PrivateStatus > _exchangeStatusses[exchName].SharedStatus)
                    {
                        status = _exchangeStatusses[exchName].PrivateStatus;
                    }
                    var color = GetColor(status);

                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    int circleDiameter = 12;
                    var dotGap = 17;
                    var dotOffset = -dotGap;
                    // Calculate position
                    var textSize = TextRenderer.MeasureText(control.Text, new Font("Segoe UI", 9F));
                    var circleRectangle = new Rectangle(
                        (control.Width - textSize.Width) / 2 + dotOffset,
                        (control.Height - circleDiameter) / 2, // Center vertically
                        circleDiameter,
                        circleDiameter
                    );
                    e.Graphics.FillEllipse(new SolidBrush(color), circleRectangle);
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                }
            }
        }
        catch (Exception exception)
        {
            try {
                await _logger.Error_UI(exception, nameof(btnView_Paint));
            }
            catch (Exception ee)
            {
                
            }
        }
    }

    /// <summary>
    /// Worst shared and worst private status for one tab, reset and recomputed on every
    /// UpdateExchangeStatusLights; the other two properties are not read by this control.
    /// </summary>
    private class ExchangeStatus
    {
        public MITEVEX.WebService.Models.ExchangeName ExchangeName { get; set; }
        public NannyStatusLevel SharedStatus { get; set; }
        public NannyStatusLevel PrivateStatus { get; set; }
        public DateTime LastUnstableTime { get; set; }
    }

    /// <summary>
    /// Resets every tab to Good, raises each exchange's shared or private status to the greatest
    /// status among its limits, and then raises the All entry to the greatest over all entries.
    /// Finally it repaints every tab. The comparisons use the enum's order, so the greater level
    /// wins. The All entry and the All button must exist, or the indexers throw into the catch.
    /// </summary>
    private async Task UpdateExchangeStatusLights()
    {
        try
        {
            foreach (var kvp in _exchangeStatusses)
            {
                _exchangeStatusses[kvp.Key].SharedStatus = NannyStatusLevel.Good;
                _exchangeStatusses[kvp.Key].PrivateStatus = NannyStatusLevel.Good;
            }
            foreach (var rl in _allRateLimits.Values)
            {
                if (rl == null)
                {
                    continue;
                }
                if (_exchangeStatusses.TryGetValue(rl.ExchangeName, out var exchangeStatus))
                {
                    if (rl.Shared)
                    {
                        if (rl.RateLimitStatus > exchangeStatus.SharedStatus)
                        {
                            exchangeStatus.SharedStatus = rl.RateLimitStatus;
                        }
                    }
                    else
                    {
                        if (rl.RateLimitStatus > exchangeStatus.PrivateStatus)
                        {
                            exchangeStatus.PrivateStatus = rl.RateLimitStatus;
                        }
                    }
                }
            }


            foreach (var kvp in _exchangeStatusses)
            {
                if (kvp.Value.SharedStatus > _exchangeStatusses[ExchangeName.All].SharedStatus)
                {
                    _exchangeStatusses[ExchangeName.All].SharedStatus = kvp.Value.SharedStatus;
                }

                if (kvp.Value.PrivateStatus > _exchangeStatusses[ExchangeName.All].PrivateStatus)
                {
                    _exchangeStatusses[ExchangeName.All].PrivateStatus = kvp.Value.PrivateStatus;
                }

                if (_rbtnKeyPairs.TryGetValue(kvp.Key, out var rbtn))
                {
                    rbtn.Invalidate();
                }
            }

            _rbtnKeyPairs[ExchangeName.All].Invalidate();
        }
        catch (Exception exception)
        {
            try {
                await _logger.Error(exception, nameof(UpdateExchangeStatusLights));
            }
            catch (Exception ee)
            {
                
            }
        }
    }

    /// <summary>
    /// Colours the Used cell by the row's status, and the Queued cell by status only when the queue
    /// exceeds 20% of the limit. For example, 3 queued against a limit of 10 is 0.3 and takes the
    /// status colour, while 2 against 10 is exactly 0.2 and takes plain text. Columns are found by
    /// header text, so renaming a header stops its colouring, and row indexes are read as positions
    /// in the grid's bound list.
    /// </summary>
    private async void DgvRateLimits_CellFormatting(object? sender,
        DataGridViewCellFormattingEventArgs e)
    {
        try
        {
            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            if (dgv.Columns[e.ColumnIndex].HeaderText == "Used")
            {
                dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = GetColor(_blRateLimits[dgv][e.RowIndex].RateLimitStatus);
            }
            
            if (dgv.Columns[e.ColumnIndex].HeaderText == "Queued")
            {
                // A limit of 0 leaves the Queued colour as it was rather than dividing by it.
                if (_blRateLimits[dgv][e.RowIndex].Limit == 0)
                {
                    return;
                }

                if ((double)_blRateLimits[dgv][e.RowIndex].NumberOfMessagesInQueue /
                    _blRateLimits[dgv][e.RowIndex].Limit > 0.2)
                {
                    dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = GetColor(_blRateLimits[dgv][e.RowIndex].RateLimitStatus);
                }
                else
                {
                    dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = ThemeColors.LBL_PlainText;
                }
            }
        }
        catch (Exception exception)
        {
            try {
                await _logger.Error(exception, nameof(DgvRateLimits_CellFormatting));
            }
            catch (Exception ee)
            {
                 
            }
        }
    }

    /// <summary>
    /// Replaces the painting of column 0 with a 12-pixel dot in the row's status colour, centred in
    /// the cell; for example, a 25-pixel cell 18 pixels high puts it 6 pixels in from the left and
    /// 3 down from the top. Header cells, with a negative row index, and all other columns get
    /// default painting. Background and border are painted first, using the selection colour for a
    /// selected cell, and Handled stops the grid drawing the cell's text over the dot.
    /// </summary>
    private async void dgv_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
    {
        try
        {
            if (e.ColumnIndex != 0)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            if (dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
            {
                e.CellStyle.BackColor = dgv.DefaultCellStyle.SelectionBackColor;
            }

            e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);
            using (var strokeBrush = new SolidBrush(GetColor(_blRateLimits[dgv][e.RowIndex].RateLimitStatus)))
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                var circleX = e.CellBounds.Left + (e.CellBounds.Width - 12) / 2;
                var circleY = e.CellBounds.Top + (e.CellBounds.Height - 12) / 2;
                e.Graphics.FillEllipse(strokeBrush, circleX, circleY, 12, 12);
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
            }

            e.Handled = true;
        }
        catch (Exception exception)
        {
            try {
                await _logger.Error(exception, $"{nameof(dgv_CellPainting)}");
            }
            catch (Exception ee)
            {
                 
            }
        }
    }

    /// <summary>
    /// Maps status to a theme colour: Good, Warning and Critical each get their own, and any other
    /// level gets the loading colour.
    /// </summary>
    private Color GetColor(NannyStatusLevel rateLimitStatus)
    {
        switch (rateLimitStatus)
        {
            case NannyStatusLevel.Good:
                return ThemeColors.OM_Online;
            case NannyStatusLevel.Warning:
                return ThemeColors.OM_Unstable;
            case NannyStatusLevel.Critical:
                return ThemeColors.OM_Offline;
            default:
                return ThemeColors.OM_Loading;
        }
    }
    
    /// <summary>
    /// Pairs a limit with the time of its latest alert; AlertTime is settable so a repeated warning
    /// can extend the alert instead of replacing it.
    /// </summary>
    public class RateLimitAlert
    {
        public RateLimit_Display RateLimitDisplay { get; set; }
        public DateTime AlertTime { get; set; }

        public RateLimitAlert(RateLimit_Display rateLimit_Display, DateTime dateTime)
        {
            RateLimitDisplay = rateLimit_Display;
            AlertTime = dateTime;
        }
    }
}
