/*
 * Keeps a docking window in step with the bot manager: on load it subscribes to bot-change batches
 * and applies each batch's added, changed and removed bot infos to the live and archived grids.
 * Selecting a row in either grid looks up the session bot, moves the log, trade-feedback, order
 * and fill subscriptions from the previous bot to it, and reloads all four detail views from
 * snapshots. Later deltas are merged into the bound lists by key. Handlers called off the UI
 * thread re-enter themselves through Invoke before touching controls, and the button and selection
 * handlers catch and log their failures.
 */
using Sandwich.CustomControls.SortableBindingList;
using Sandwich.ServiceProviders;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces.Algos.Bots;
using System.Text;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms.Debugging.Bots
{
    public partial class frmBotFather : DockContent
    {
        /// <summary>
        /// Read once from the service provider when the form is constructed; every bot action and
        /// subscription on this form goes through it.
        /// </summary>
        private IBotFather _botFather = WinFormsServiceProvider.BotFather; 
        private swSortableBindingList<BotInfoDTO> _displayedBots = new swSortableBindingList<BotInfoDTO>();
        private swSortableBindingList<BotInfoDTO> _archivedBots = new swSortableBindingList<BotInfoDTO>();
        /// <summary>
        /// The bot whose four notification streams this form is currently subscribed to. It is
        /// written directly as the out argument of TryGetSessionBot, so any lookup overwrites it
        /// with whatever that method assigns.
        /// </summary>
        private IBot? _selectedBot;
        /// <summary>
        /// Bound to the orders grid. Snapshots clear and refill it; deltas update matching entries
        /// in place or append new ones.
        /// </summary>
        private swSortableBindingList<BotOrderDGVEntry> _ordersToDisplay = new swSortableBindingList<BotOrderDGVEntry>();
        private swSortableBindingList<BotFillDGVEntry> _fillsToDisplay = new swSortableBindingList<BotFillDGVEntry>();
        /// <summary>
        /// Set at selection time from whether the bot is in a terminal state; SetLogs reads
        /// in-memory recent entries when true and the full log file when false.
        /// </summary>
        private bool _showingLiveFeedback;

        public frmBotFather()
        {
            InitializeComponent();
            cbxBots.DataSource = Enum.GetValues(typeof(BotName));
            dgvDisplayedBots.DataSource = _displayedBots;
            dgvArchivedBots.DataSource = _archivedBots;
            dgvBotOrders.DataSource = _ordersToDisplay;
            // The orders grid shows only its designer columns, bound by DataPropertyName, while
            // the fills grid has no designer columns and gets its columns from auto-generation.
            dgvBotOrders.AutoGenerateColumns = false;
            dgvBotFills.DataSource = _fillsToDisplay;
        }

        /// <summary>
        /// Registers BotFather_Bots_Changed, through which every later batch of bot changes reaches
        /// the two grids. The logging call has its own try so that a logger failure cannot escape
        /// an async void handler.
        /// </summary>
        private async void frmBotFather_Load(object sender, EventArgs e)
        {
            try
            {
                await _botFather.SubscribeToBotsChanged(SWSubscribeType.Subscribe, BotFather_Bots_Changed);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmBotFather_Load)); }
                catch (Exception) { }
            }
        }

        private async void btnStopAll_Click(object sender, EventArgs e)
        {
            try
            {
                await _botFather.StopAllBots();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnStopAll_Click)); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Requires the main tab (index 0) and exactly one selected row; the thrown exceptions
        /// reach the same catch, so every refusal or failure logs the generic "still running?"
        /// message and then the exception.
        /// </summary>
        private async void btnArchive_Click(object sender, EventArgs e)
        {
            try
            {
                if (tabControlMain.SelectedIndex != 0)
                {
                    throw new Exception("Select Bot on Main Display.");
                }
                if(dgvDisplayedBots.SelectedRows.Count != 1)
                {
                    throw new Exception("Select a single Bot on Main Display.");
                }
                var enty = (BotInfoDTO)dgvDisplayedBots.SelectedRows[0].DataBoundItem;
                await _botFather.ArchiveBot(enty);
            }
            catch(Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error("Could not archive Bot: is it still running?", nameof(btnArchive_Click));
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnArchive_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Mirrors archiving for the Archived tab (index 1), but passes only the selected bot's
        /// BotGuid to the manager.
        /// </summary>
        private async void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if(tabControlMain.SelectedIndex != 1)
                {
                    throw new Exception("Select Bot on 'Archived' Display.");
                }
                if(dgvArchivedBots.SelectedRows.Count != 1)
                {
                    throw new Exception("Select a single Bot on 'Archived' Display.");
                }
                var row = (BotInfoDTO)dgvArchivedBots.SelectedRows[0].DataBoundItem;
                await _botFather.DeleteArchivedBot(row.BotGuid);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnDelete_Click)); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns a completed task right after queuing the work through Invoke, so the caller does
        /// not wait for the grids to update. Added and changed bots both go through InsertOrUpdate,
        /// so an "added" bot already in the list replaces its row instead of duplicating it.
        /// </summary>
        private Task BotFather_Bots_Changed(BotsChangedDTO botsChanged)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => { await BotFather_Bots_Changed(botsChanged); }));
                return Task.CompletedTask;
            }
            if(botsChanged.DisplayAdded != null || botsChanged.DisplayChanged != null || botsChanged.DisplayRemoved != null)
            {
                // Each list's batch is bracketed by Updating and Updated, and only when at least
                // one of its three collections is non-null; any new edit path must stay inside the
                // pair.
                _displayedBots.Updating();
                if (botsChanged.DisplayAdded != null)
                {
                    foreach(var bot in botsChanged.DisplayAdded)
                    {
                        InsertOrUpdate(_displayedBots, bot.BotInfo);
                    }
                    
                }
                if(botsChanged.DisplayChanged != null)
                {
                    foreach (var bot in botsChanged.DisplayChanged)
                    {
                        InsertOrUpdate(_displayedBots, bot.BotInfo);
                    }
                }
                if(botsChanged.DisplayRemoved != null)
                {
                    foreach(var bot in botsChanged.DisplayRemoved)
                    {
                        // Display removals are matched by the BotGuid inside each removed bot's
                        // info; a guid that is not in the list is ignored.
                        var removeEntry = _displayedBots.Where(b => b.BotGuid == bot.BotInfo.BotGuid).FirstOrDefault();
                        if (removeEntry != null)
                        {
                            _displayedBots.Remove(removeEntry);
                        }
                    }
                }
                _displayedBots.Updated();
            }
            if(botsChanged.ArchiveAdded != null || botsChanged.ArchivedChanged != null || botsChanged.ArchivedRemovedAndDeleted != null)
            {
                _archivedBots.Updating();
                if (botsChanged.ArchiveAdded != null)
                {
                    foreach (var bot in botsChanged.ArchiveAdded)
                    {
                        InsertOrUpdate(_archivedBots, bot.BotInfo);
                    }

                }
                if (botsChanged.ArchivedChanged != null)
                {
                    foreach (var bot in botsChanged.ArchivedChanged)
                    {
                        InsertOrUpdate(_archivedBots, bot.BotInfo);
                    }
                }
                if (botsChanged.ArchivedRemovedAndDeleted != null)
                {
                    // Unlike display removals, archive removals arrive as bare guids.
                    foreach (var botGuid in botsChanged.ArchivedRemovedAndDeleted)
                    {
                        var removeEntry = _archivedBots.Where(b => b.BotGuid == botGuid).FirstOrDefault();
                        if (removeEntry != null)
                        {
                            _archivedBots.Remove(removeEntry);
                        }
                    }
                }
                _archivedBots.Updated();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Upserts by BotGuid and replaces in place, so a changed bot keeps its row position.
        /// Example: list [A, B] with B' carrying B's guid gives [A, B']; a new C then gives [A, B',
        /// C].
        /// </summary>
        public void InsertOrUpdate(swSortableBindingList<BotInfoDTO> list, BotInfoDTO item)
        {
            var existingItem = list.Where(b => b.BotGuid == item.BotGuid).FirstOrDefault();
            if(existingItem != null)
            {
                list[list.IndexOf(existingItem)] = item;
                return;
            }
            list.Add(item);
        }

        /// <summary>
        /// The grid has MultiSelect off, so more than one row is treated as an error. With no rows
        /// selected nothing happens, and the detail tabs keep showing the last bot.
        /// </summary>
        private async void dgvDisplayedBots_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvDisplayedBots.SelectedRows.Count > 1)
                {
                    throw new Exception("Select a single Bot on Main Display.");
                }
                if(dgvDisplayedBots.SelectedRows.Count > 0)
                {
                    await UpdateSelectedBot((BotInfoDTO)dgvDisplayedBots.SelectedRows[0].DataBoundItem);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, nameof(dgvDisplayedBots_SelectionChanged)); }
                catch (Exception) { }
            }
        }

        private async void dgvArchivedBots_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (dgvArchivedBots.SelectedRows.Count > 1)
                {
                    throw new Exception("Select a single Bot on Main Display.");
                }
                if (dgvArchivedBots.SelectedRows.Count > 0)
                {
                    await UpdateSelectedBot((BotInfoDTO)dgvArchivedBots.SelectedRows[0].DataBoundItem);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, nameof(dgvArchivedBots_SelectionChanged)); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// previousBot is captured before the out argument overwrites _selectedBot, so the old
        /// bot's four handlers can be removed before the new bot's are added and only one bot feeds
        /// the detail tabs. Reselecting the same bot unsubscribes and resubscribes it. If the
        /// lookup fails, no subscription changes are made, and the null check below decides whether
        /// the views are refreshed.
        /// </summary>
        private async Task UpdateSelectedBot(BotInfoDTO botInfo)
        {
            var previousBot = _selectedBot;
            if (_botFather.TryGetSessionBot(botInfo.BotGuid, out _selectedBot))
            {
                _showingLiveFeedback = !_selectedBot.IsInTerminalState();
                // Shows the recent entries unsorted at first; SetLogs below replaces them with a
                // list sorted newest first.
                dgvBotLog.DataSource = _selectedBot.GetRecentBotLogEntries();
                if (previousBot != null)
                {
                    await previousBot.SubscribeToLogNotifications(SWSubscribeType.UnSubscribe, OnBotLogNotifications);
                    await previousBot.SubscribeToBotTradeFeedback(SWSubscribeType.UnSubscribe, OnBotTradeFeedback);
                    await previousBot.SubscribeToBotOrderDeltas(SWSubscribeType.UnSubscribe, OnBotOrderDeltas);
                    await previousBot.SubscribeToBotFillDeltas(SWSubscribeType.UnSubscribe, OnBotFillDeltas);
                }
                await _selectedBot.SubscribeToLogNotifications(SWSubscribeType.Subscribe, OnBotLogNotifications);
                await _selectedBot.SubscribeToBotTradeFeedback(SWSubscribeType.Subscribe, OnBotTradeFeedback);
                await _selectedBot.SubscribeToBotOrderDeltas(SWSubscribeType.Subscribe, OnBotOrderDeltas);
                await _selectedBot.SubscribeToBotFillDeltas(SWSubscribeType.Subscribe, OnBotFillDeltas);
            }
            if (_selectedBot != null)
            {
                // Each loader pulls a fresh snapshot from the selected bot, replacing whatever the
                // previous bot left in that view.
                await SetLogs();
                await SetOrdersInDGV();
                await SetFillsInDGV();
                await SetTradeFeedback();
            }
        }

        private async Task SetOrdersInDGV()
        {
            await OnBotOrderSnapshot(_selectedBot.GetBotOrderSnapshots());
        }

        /// <summary>
        /// Rebuilds the list as one row per order per leg, tagging each row with the leg's guid and
        /// name. The Invoke path returns before the marshalled call completes.
        /// </summary>
        private async Task OnBotOrderSnapshot(BotOrdersDTO bos)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => { await OnBotOrderSnapshot(bos); }));
                return;
            }
            _ordersToDisplay.Clear();
            foreach(var botLeg in bos.BotLegOrders)
            {
                foreach(var order in botLeg.Orders)
                {
                    var entry = new BotOrderDGVEntry(botLeg.LegGuid, botLeg.LegName, order);
                    _ordersToDisplay.Add(entry);
                }
            }
            dgvBotOrders.Invalidate();
        }

        /// <summary>
        /// Rows are matched on both LegGuid and ClientOrderId. An order with a null ClientOrderId
        /// never matches, so each delta for it appends a new row. Example: two deltas for order "X"
        /// on leg L add one row and then update that same row.
        /// </summary>
        private async Task OnBotOrderDeltas(BotOrdersDTO delta)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => {
                    try { await OnBotOrderDeltas(delta); }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnBotOrderDeltas));
                        return;
                    }
                }));
                return;
            }
            foreach(var botLeg in delta.BotLegOrders)
            {
                foreach(var order in botLeg.Orders){
                    var existingEntry = _ordersToDisplay
                        .Where(x => order.ClientOrderId != null
                            && x.LegGuid == botLeg.LegGuid && x.ClientOrderId == order.ClientOrderId)
                        .FirstOrDefault();
                    if(existingEntry != null)
                    {
                        // Copies the delta order's values onto the existing row object rather than
                        // replacing it in the list.
                        SWModelsDTOPrivateExtensions.Update(existingEntry, order);
                    }
                    else
                    {
                        var entry = new BotOrderDGVEntry(botLeg.LegGuid, botLeg.LegName, order);
                        _ordersToDisplay.Add(entry);
                    }
                }
            }
            // Asks the grid to repaint once after the whole delta is applied.
            dgvBotOrders.Invalidate();
        }

        private async Task SetFillsInDGV()
        {
            await OnBotFillsSnapshot(_selectedBot.GetBotFillsSnapshot());
        }

        /// <summary>
        /// Same clear-and-rebuild pattern as the order snapshot, with one row per fill per leg.
        /// </summary>
        private async Task OnBotFillsSnapshot(BotFillsDTO bf)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => { await OnBotFillsSnapshot(bf); }));
                return;
            }
            _fillsToDisplay.Clear();
            foreach (var botLeg in bf.BotLegFills)
            {
                foreach (var fill in botLeg.Fills)
                {
                    var entry = new BotFillDGVEntry(botLeg.LegGuid, botLeg.LegName, fill);
                    _fillsToDisplay.Add(entry);
                }
            }
            dgvBotFills.Invalidate();
        }

        /// <summary>
        /// Fills are matched on fill Id alone, without the leg guid that order matching also uses.
        /// </summary>
        private async Task OnBotFillDeltas(BotFillsDTO bf)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => {
                    try { await OnBotFillDeltas(bf); }
                    catch (Exception ex) {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnBotFillDeltas));
                        return;
                    }
                }));
                return;
            }
            foreach (var botLeg in bf.BotLegFills)
            {
                foreach (var fill in botLeg.Fills)
                {
                    var existingEntry = _fillsToDisplay.Where(x => x.Id == fill.Id).FirstOrDefault();
                    if(existingEntry != null)
                    {
                        SWModelsDTOPrivateExtensions.Update(existingEntry, fill);
                    }
                    else
                    {
                        var entry = new BotFillDGVEntry(botLeg.LegGuid, botLeg.LegName, fill);
                        _fillsToDisplay.Add(entry);
                    }
                }
            }
            dgvBotFills.Invalidate();
        }

        /// <summary>
        /// Rebuilds the whole text from the bot's stored feedback. Each entry ends with a period
        /// and a NewLine, and AppendLine adds another, leaving a blank line between entries that
        /// matches the live format in OnBotTradeFeedback.
        /// </summary>
        private async Task SetTradeFeedback()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => { await SetTradeFeedback(); }));
                return;
            }
            var feedbacks = _selectedBot.GetTradeFeedbacks();
            StringBuilder sb = new StringBuilder();
            foreach (var feedback in feedbacks)
            {
                sb.AppendLine($"{feedback.DateTimeUTC} {feedback.TradeFeedback}.{Environment.NewLine}");
            }
            txtTradeFeedback.Text = sb.ToString();
            txtTradeFeedback.Invalidate();
        }

        /// <summary>
        /// Appends a single live entry instead of rebuilding, so earlier text, including the
        /// snapshot, stays in place.
        /// </summary>
        private async Task OnBotTradeFeedback(BotTradeFeedbackDTO tf)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () => { await OnBotTradeFeedback(tf); }));
                return;
            }
            txtTradeFeedback.AppendText($"{tf.DateTimeUTC} {tf.TradeFeedback}.{Environment.NewLine}{Environment.NewLine}");
        }

        /// <summary>
        /// The entry itself is not used; each notification reloads the whole log view through
        /// SetLogs.
        /// </summary>
        private async Task OnBotLogNotifications(BotLogEntryDTO dTO)
        {
            await SetLogs();
        }

        /// <summary>
        /// Marshals through the log grid's Invoke. In both branches the entries are ordered newest
        /// first by DateTimeUTC and copied into a new list before binding.
        /// </summary>
        private async Task SetLogs()
        {
            if (InvokeRequired)
            {
                dgvBotLog.Invoke(new Action(async () =>
                {
                    try { await SetLogs(); }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(SetLogs));
                        return;
                    }
                }));
                return;
            }
            if (_showingLiveFeedback)
            {
                dgvBotLog.DataSource = _selectedBot.GetRecentBotLogEntries().OrderByDescending(x => x.DateTimeUTC).ToList();
            }
            else
            {
                // A bot that was in a terminal state when selected has its full log read
                // asynchronously from file, so this branch awaits before binding.
                dgvBotLog.DataSource = (await _selectedBot.GetAllLogEntriesFromFile()).OrderByDescending(x => x.DateTimeUTC).ToList();
            }
        }
    }
}
