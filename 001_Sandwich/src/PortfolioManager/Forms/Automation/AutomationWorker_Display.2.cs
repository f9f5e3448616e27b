/*
 * Backs one automation's row in the portfolio manager: it turns an AutomationWorker's model and
 * state into display items, a status colour, an action button value and a sparkline of how far its
 * conditions are from being met. Update rebuilds the condition, action and alert display lists,
 * derives every summary item from them, and raises PropertyChanged only for those that differ.
 * Initialize(AutomationWorker) runs Update and then seeds the sparkline from the snapshot history;
 * AddDistance then appends single points that are newer than the last one seen. Update calls are
 * serialised by a one-slot semaphore, and most helpers read Worker, so it must be set before they
 * run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using MITEVEX.Engine.Automations;
using Sandwich.Theming;
using Sandwich.Properties;
using MITEVEX.Engine.Exchanges;
using SandwichManager = MITEVEX.Engine.Exchanges.SandwichManager;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Credentials;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public class AutomationWorker_Display : INotifyPropertyChanged
    {
        public AutomationDisplayItem Name { get; private set; } = new AutomationDisplayItem();

        public List<AutomationSparklineSnapshot> TriggerWorkerSnapshots { get; private set; } = new();
        /// <summary>
        /// Snapshot count seen by the last UpdateDistancesFromHistory rebuild, so the sparkline is
        /// not rebuilt when the history has not grown.
        /// </summary>
        private int _snapshotCount = 0;
        /// <summary>
        /// Timestamp of the newest point already reflected in TriggerWorkerSnapshots; AddDistance
        /// ignores snapshots that are not strictly newer than it.
        /// </summary>
        private DateTime _mostRecentSnapshotTime;

        public Guid? AutomationWorkerSnapshotAddedBufferGuid;
        public Guid? StartingAutomationActionstBufferGuid;

        private List<AutomationCondition_Display> _conditionDisplays = new List<AutomationCondition_Display>();
        public AutomationDisplayItem Conditions { get; private set; } = new AutomationDisplayItem();

        public AutomationDisplayItem Repetition { get; private set; } = new AutomationDisplayItem();
        private List<AutomationAction_Display> _actionDisplays = new List<AutomationAction_Display>();
        public AutomationDisplayItem Actions { get; private set; } = new AutomationDisplayItem();

        private List<NotificationModel_Display> _notificationDisplays = new List<NotificationModel_Display>();
        public AutomationDisplayItem Alerts { get; private set; } = new AutomationDisplayItem();
        public AutomationDisplayItem LastExecutionUTC { get; private set; } = new AutomationDisplayItem();
        public AutomationDisplayItem ExpiryUTC { get; private set; } = new AutomationDisplayItem();

        public AutomationActionButton Button { get; private set; } = new AutomationActionButton();

        /// <summary>
        /// Initial count 1, so only one Update body runs at a time and a second call waits until
        /// the first releases it.
        /// </summary>
        private SemaphoreSlim _updateSemaphore = new SemaphoreSlim(1);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shows placeholder "Loading..." items from the lightweight overview before a worker
        /// exists; Worker stays null here, so AddDistance returns immediately until Update has
        /// assigned a worker.
        /// </summary>
        public void Initialize(AutomationModelOverview modelOverview)
        {
            this.Name = new AutomationDisplayItem("Loading...", modelOverview.Name, false);
            AutomationId = modelOverview.AutomationID;
            Description = modelOverview.Description; 
            // Only the ForceDisabled state counts as disabled; any other overview state shows the
            // row as enabled.
            Enabled = modelOverview.AutomationState != AutomationState.ForceDisabled;
            Conditions = new AutomationDisplayItem("Conditions", "Loading...", false);
            Actions = new AutomationDisplayItem("Actions", "Loading...", false); 
            Alerts = new AutomationDisplayItem("Aletrs", "Loading...", false);
        }

        public void Initialize(AutomationWorker worker)
        {
            this.AutomationId = worker.AutomationModel.ID;
            // Update is not awaited: when the semaphore is free its whole body runs before it
            // returns, because nothing else in it awaits; otherwise it continues after the running
            // update finishes, possibly after the history below is loaded.
            Update(worker); 
            UpdateDistancesFromHistory(worker);
        }

        /// <summary>
        /// Compares each freshly built item with the current one and queues a property name only
        /// when it differs. The events are raised after every field is assigned, so a handler never
        /// sees a half-updated row. Any exception is logged rather than rethrown.
        /// </summary>
        public async void Update(AutomationWorker worker)
        {
            await _updateSemaphore.WaitAsync();
            try
            {
                List<string> propertiesChanged = new();
                try
                { 
                    if (this.Worker != worker)
                    {
                        // Assigned first because GetNameAndStatus, GetStatusColor and
                        // UpdateActionButton all read Worker rather than the argument.
                        this.Worker = worker;
                        propertiesChanged.Add("Worker");
                    }

                    var nameAndStatus = GetNameAndStatus(); 
                    if (this.Name.Equals(nameAndStatus) == false)
                    {
                        this.Name = nameAndStatus;
                        propertiesChanged.Add("Name");
                    }

                    if (this.Description != worker.AutomationModel.Description)
                    {
                        this.Description = worker.AutomationModel.Description;
                        propertiesChanged.Add("Description");
                    }

                    // The display lists are cleared and refilled in place, so the lists returned
                    // by ConditionDisplays and NotificationsDisplays change under a caller holding
                    // them.
                    this._conditionDisplays.Clear();
                    foreach (var condtion in worker.AutomationModel.ConditionModels)
                    {
                        this._conditionDisplays.Add(new AutomationCondition_Display(condtion));
                    }
                    // ConditionIsMet is nullable; only an explicit true is counted. This must be
                    // set before GetConditions, which puts the count in its header, for example
                    // "Conditions (2/3)".
                    this._conditionsMet = worker.GetConditionWorkers()
                        .Where(x => x.ConditionIsMet != null && x.ConditionIsMet == true)
                        .Count();
                    var conditions = GetConditions();
                    if (this.Conditions.Equals(conditions) == false)
                    {
                        this.Conditions = conditions;
                        propertiesChanged.Add("Conditions");
                    }

                    // The repetition enum name is passed through SeparateStringOnCapitalLetters
                    // before being shown under the "Trigger" header.
                    var repetition = new AutomationDisplayItem("Trigger", global::Sandwich.Forms.Utils.SeparateStringOnCapitalLetters(worker.AutomationModel.Repetition.ToString()), false);
                    if (this.Repetition.Equals(repetition) == false)
                    {
                        this.Repetition = repetition;
                        propertiesChanged.Add("Repetition");
                    }

                    this._actionDisplays.Clear();
                    foreach (var action in worker.AutomationModel.ActionsModels)
                    {
                        this._actionDisplays.Add(new AutomationAction_Display(action));
                    }
                    var actions = GetActions();
                    if (this.Actions.Equals(actions) == false)
                    {
                        this.Actions = actions;
                        propertiesChanged.Add("Actions");
                    }

                    this._notificationDisplays.Clear();
                    foreach (var notification in worker.AutomationModel.NotificationModels)
                    {
                        this._notificationDisplays.Add(new NotificationModel_Display(notification));
                    }
                    var alerts = GetAlerts();
                    if (this.Alerts.Equals(alerts) == false)
                    {
                        this.Alerts = alerts;
                        propertiesChanged.Add("Alerts");
                    }

                    if (this.Enabled != worker.AutomationModel.Enabled)
                    {
                        this.Enabled = worker.AutomationModel.Enabled;
                        propertiesChanged.Add("Enabled");
                    }

                    // Local time in "HH:mm dd-MMM-yy" form; a null timestamp shows as an empty
                    // string, whereas a missing expiry below shows "None".
                    var lastExecutionStr = worker.AutomationModel.LastExecutionUtc?.ToLocalTime().ToString("HH:mm dd-MMM-yy") ?? "";
                    var lastExecution = new AutomationDisplayItem("Last Execution", lastExecutionStr, false);
                    if (this.LastExecutionUTC.Equals(lastExecution) == false)
                    {
                        this.LastExecutionUTC = lastExecution;
                        propertiesChanged.Add("LastExecutionUTC");
                    }
                     
                    var expireyDate = worker.AutomationModel.ExpireyDateUtc?.ToLocalTime().ToString("HH:mm dd-MMM-yy") ?? "None";
                    var expirey = new AutomationDisplayItem("Exipry", expireyDate, false);
                    if (this.ExpiryUTC.Equals(expirey) == false)
                    {
                        this.ExpiryUTC = expirey;
                        propertiesChanged.Add("ExpiryUTC");
                    }

                    foreach (var str in propertiesChanged)
                    {
                        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(str));
                    }

                    // Runs after the events above because SetButtonValue raises its own
                    // notifications only when the button value actually changes.
                    UpdateActionButton();
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "Update");
                }
            }
            finally
            {
                _updateSemaphore.Release();
            }
        }

        /// <summary>
        /// Adds at most one sparkline point per call. It takes the last snapshot of each condition,
        /// uses the newest timestamp and the largest distance among them, and floors the distance
        /// at zero. For example, last distances of -2.5 and 1.2 give 1.2, while -3 and -1 give -1,
        /// stored as 0.
        /// </summary>
        public void AddDistance()
        {
            if (Worker == null) { return; }

            // A condition with no snapshots contributes null, which the Max calls below skip.
            var snapshots = Worker.AutomationModel.ConditionModels.Select(x => x.ConditionStateSnapshots.LastOrDefault()).ToList();
            if (snapshots == null) { return; }
            if (snapshots.Any() == false) { return; }

            var snapshotTimestamp = snapshots.Max(x => x?.SnapshotTimeStamp_UTC);
            // Max over nullable values returns null when every element is null, meaning no
            // condition has a snapshot yet.
            if (snapshotTimestamp == null) { return; }

            // Prevents the same reading from being appended twice when this is called repeatedly
            // between new snapshots.
            if (this._mostRecentSnapshotTime >= snapshotTimestamp.Value) { return; }

            var snapshotDistance = snapshots.Max(x => x?.DistanceToConditionMet);
            if (snapshotDistance == null) { return; }
            snapshotDistance = Math.Max(snapshotDistance.Value, 0m);

            this._mostRecentSnapshotTime = snapshotTimestamp.Value;
            this.TriggerWorkerSnapshots.Add(new AutomationSparklineSnapshot(snapshotTimestamp.Value, snapshotDistance.Value));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TriggerWorkerSnapshots)));
        }

        /// <summary>
        /// Rebuilds the whole sparkline from the stored history. latestItem is the final snapshot,
        /// across conditions, with the greatest distance. The history is bucketed into 10-second
        /// groups that keep their maximum distance, and latestItem is then appended as the last
        /// point. Unlike AddDistance, negative distances are not floored here.
        /// </summary>
        private void UpdateDistancesFromHistory(AutomationWorker worker)
        {
            if (worker == null) { return; }

            var latestItem = worker.AutomationModel.ConditionModels.Select(x => x.ConditionStateSnapshots.LastOrDefault())
                .Where(x => x != null)
                .Select(x => new AutomationSparklineSnapshot(x.SnapshotTimeStamp_UTC, x.DistanceToConditionMet))
                .MaxBy(x => x.Distance);

            // Takes the last 100 items of the conditions' histories concatenated in condition
            // order. With several conditions this is not necessarily the 100 newest by time.
            var snapshots = worker.AutomationModel.ConditionModels
                .SelectMany(x => x.ConditionStateSnapshots)
                .TakeLast(100)
                .ToList();

            if (snapshots.Any() == false) { return; }

            // Set before the count check so that AddDistance will not re-add any point already in
            // the history, even when no rebuild follows.
            this._mostRecentSnapshotTime = snapshots.Max(x => x.SnapshotTimeStamp_UTC);

            // Because the list is capped at 100 items, a later call with a history of 100 or more
            // also returns here.
            if (snapshots.Count() == this._snapshotCount) { return; }
            this._snapshotCount = snapshots.Count();

            // For example, snapshots at 12:00:03 and 12:00:07 both fall in the 12:00:00 bucket,
            // which keeps the larger of their two distances. Buckets are ordered by time.
            List<AutomationSparklineSnapshot> list = snapshots
                .GroupBy(item => RoundDownToNearest10Seconds(item.SnapshotTimeStamp_UTC))
                .OrderBy(x => x.Key)
                .Select(group => new AutomationSparklineSnapshot(group.Key, group.Max(x => x.DistanceToConditionMet)))
                .ToList();

            if (list == null) { return; }

            if (latestItem != null)
            {
                list.Add(latestItem);
            }

            // The list is replaced rather than mutated, so a binding that holds the old list must
            // react to the notification.
            this.TriggerWorkerSnapshots = list;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TriggerWorkerSnapshots)));

        }
        /// <summary>
        /// Subtracts the remainder modulo 10 seconds in ticks (100,000,000), so 12:00:19.9 becomes
        /// 12:00:10. The DateTimeKind of the input is kept.
        /// </summary>
        private DateTime RoundDownToNearest10Seconds(DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.FromSeconds(10).Ticks, dateTime.Kind);
        }

        public AutomationWorker Worker { get; private set; }


        public Guid AutomationId { get; private set; } 
        public string? Description { get; private set; }
        /// <summary>
        /// Returns the live list, which Update clears and refills.
        /// </summary>
        public IReadOnlyList<AutomationCondition_Display> ConditionDisplays 
        { 
            get
            {
                return this._conditionDisplays;
            }
        }

        /// <summary>
        /// Joins each condition's GetTelegramMessage text, each followed by a blank line; "None"
        /// when there are no conditions.
        /// </summary>
        private string GetCondtionsToolTipText()
        {
            if (this._conditionDisplays.Count == 0) { return "None"; }

            string toolTipText = "";
            foreach (var condition in _conditionDisplays)
            {
                toolTipText += condition.GetTelegramMessage() + Environment.NewLine + Environment.NewLine;
            }
            return toolTipText;
        }


        private int _conditionsMet;
        /// <summary>
        /// The header counts met conditions out of all conditions. The main text and image depend
        /// on what kind the conditions are: none means "Run on demand", one shows its short
        /// message, all price-based conditions get a coin image when they share a single base
        /// currency, and all time-based conditions get the alarm image.
        /// </summary>
        private AutomationDisplayItem GetConditions()
        {

            AutomationDisplayItem conditionState = new AutomationDisplayItem($"Conditions ({_conditionsMet}/{_conditionDisplays.Count})", "",true);
            if (_conditionDisplays.Count == 0)
            {
                conditionState.MainText = "Run on demand";
                conditionState.HeaderText = "No Conditions";
            }
            else if (_conditionDisplays.Count == 1)
            {
                var conditionDisplay = _conditionDisplays.First();
                conditionState.MainText = conditionDisplay.ShortMessage();

                // A price condition without an instrument keeps the text but gets no image.
                if (conditionDisplay.Model is PriceOverTimeBasedConditionModelBase == true)
                {
                    var priceOverTimeBasedCondition = conditionDisplay.Model as PriceOverTimeBasedConditionModelBase;
                    if (priceOverTimeBasedCondition != null && priceOverTimeBasedCondition.Instrument != null)
                    {
                        conditionState.Image = global::Sandwich.Theming.ImageUtils.GetCoinImage(priceOverTimeBasedCondition.Instrument.BaseCurrency, 16, 16);
                    }
                }
                else if (conditionDisplay.Model is TimeBasedConditionModel == true)
                {
                    conditionState.Image = Resources.Alarm_White;
                }

            }
            else if (_conditionDisplays.Count(x => x.Model is PriceOverTimeBasedConditionModelBase) == _conditionDisplays.Count)
            {
                // Conditions without an instrument are left out, so if none has one the list is
                // empty and the generic "Multiple prices" text is used.
                var priceConditions = _conditionDisplays.Select(x => x.Model).Cast<PriceOverTimeBasedConditionModelBase>().Where(x => x.Instrument != null).Select(x => x.Instrument.BaseCurrency).Distinct().ToList();
                if (priceConditions.Count == 1)
                {
                    var instrumentId = priceConditions[0];
                    conditionState.Image = global::Sandwich.Theming.ImageUtils.GetCoinImage(instrumentId, 16, 16);
                    conditionState.MainText = "Multiple " + instrumentId + " prices";
                }
                else
                {
                    conditionState.MainText = "Multiple prices";
                }
            }
            else if (_conditionDisplays.Count(x => x.Model is TimeBasedConditionModel) == _conditionDisplays.Count)
            {
                conditionState.Image = Resources.Alarm_White;
                conditionState.MainText = "Mutliple Times";
            }
            else
            {
                conditionState.MainText = "Mutliple";
            }
            conditionState.ToolTipText = GetCondtionsToolTipText();
            return conditionState;
        }


        /// <summary>
        /// Unlike the other two list properties, this returns a copy, so later updates do not
        /// change a list a caller already holds.
        /// </summary>
        public IReadOnlyList<AutomationAction_Display> ActionDisplays
        {
            get
            {
                return _actionDisplays.ToList();
            }
        }
         

        /// <summary>
        /// Summarises the trade actions. The branches are tried in order: one action, then all
        /// sharing both side and type, then type only, then side only. The text is green for buys
        /// and red for sells whenever a single side applies. The type-only and mixed branches leave
        /// the colour at the item's default.
        /// </summary>
        private AutomationDisplayItem GetActions()
        {
            AutomationDisplayItem action = new AutomationDisplayItem($"Actions ({_actionDisplays.Count})", "",false);
            if (_actionDisplays.Count == 0)
            {
                action.MainText = "";
                action.MainTextColor = ThemeColors.DGV_ForeColorCurrency;
            }
            else if (_actionDisplays.Count == 1)
            {
                var display = _actionDisplays.First();
                // A single action shows its full ToString text, while the multi-action cases show
                // only the shared type and/or side, for example "Multiple {Type} {BuySell}s".
                action.MainText = display.TradeAction.ToString() ?? "";
                action.MainTextColor = display.TradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
            }
            else if (_actionDisplays.Select(x => x.TradeAction.BuySell).Distinct().Count() == 1
                && _actionDisplays.Select(x => x.TradeAction.Type).Distinct().Count() == 1)
            {
                var first = _actionDisplays.First();
                action.MainText = $"Multiple {first.TradeAction.Type} {first.TradeAction.BuySell}s";
                action.MainTextColor = first.TradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
            }
            else if (_actionDisplays.Select(x => x.TradeAction.Type).Distinct().Count() == 1)
            {
                action.MainText = $"Multiple {_actionDisplays.First().TradeAction.Type}s";
            }
            else if (_actionDisplays.Select(x => x.TradeAction.BuySell).Distinct().Count() == 1)
            {
                action.MainText = $"Multiple {_actionDisplays.First().TradeAction.BuySell}s";
                action.MainTextColor = _actionDisplays.First().TradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
            }
            else
            {
                action.MainText = "Mutliple"; 
            }
        
            action.ToolTipText = GetActionToolTipText();
            return action;
        }
        /// <summary>
        /// Each action's ToString is followed by a blank line; an empty string when there are none.
        /// </summary>
        private string GetActionToolTipText()
        {
            if (_actionDisplays.Count == 0)
            {
                return string.Empty;
            }

            string actionToolTipText = "";
            foreach (var action in _actionDisplays)
            {
                actionToolTipText += action.TradeAction.ToString() + Environment.NewLine + Environment.NewLine;
            }
            return actionToolTipText;
        }


        /// <summary>
        /// Returns the live list, which Update clears and refills.
        /// </summary>
        public IReadOnlyList<NotificationModel_Display> NotificationsDisplays
        {
            get
            {
                return this._notificationDisplays;
            }
        }

        /// <summary>
        /// Several alerts are joined with commas using each display's ToString, with no space after
        /// the commas.
        /// </summary>
        private AutomationDisplayItem GetAlerts()
        {
            AutomationDisplayItem alert = new AutomationDisplayItem($"Alerts ({_notificationDisplays.Count})", "",false);
            if (_notificationDisplays.Count == 0)
            {
                alert.MainText = "";
            }
            else if (_notificationDisplays.Count == 1)
            {
                alert.MainText = _notificationDisplays.First().ToString() ?? "";
            }
            else
            {
                alert.MainText = string.Join(',', _notificationDisplays);
            }
            return alert;
        }

        public bool Enabled { get; set; }


        /// <summary>
        /// The status text is the header and the automation name is the main text. States not named
        /// in the switch fall back to their enum name, and the header colour comes from
        /// GetStatusColor.
        /// </summary>
        private AutomationDisplayItem GetNameAndStatus()
        {
            var automationWorkerState = Worker.GetState();
            string statusTxt = "";
            switch (automationWorkerState)
            {
                case AutomationState.CompletedNotReady:
                    statusTxt = "Not Ready";
                    break;
                case AutomationState.Loading:
                    statusTxt = "Loading";
                    break;
                case AutomationState.RunningNotCached:
                    statusTxt = "Was running last session";
                    break;
                // Waiting for the trade approval timer is shown the same as Running.
                case AutomationState.WaitingForTradeApprovalTimer:
                case AutomationState.Running:
                    statusTxt = "Monitoring";
                    break;
                case AutomationState.StopWithConditionsMet:
                    statusTxt = "Forced Complete";
                    break;
                case AutomationState.GroupAutomation:
                    statusTxt = "On Demand";
                    break;
                default:
                    statusTxt = automationWorkerState.ToString(); 
                    break;
            } 
            return new AutomationDisplayItem(statusTxt, Worker.AutomationModel.Name, false) { HeaderTextColor = GetStatusColor() };
        }


        /// <summary>
        /// Maps the worker state to a theme colour. Active states use the link colour,
        /// finished-with-conditions-met and after-trigger-hold use green, idle or unready states
        /// use grey, and any other state uses the default grid text colour.
        /// </summary>
        public Color GetStatusColor()
        {
            var automationWorkerState = Worker.GetState();
            switch (automationWorkerState)
            {
                case AutomationState.NotSet:
                case AutomationState.StoppedActionsComplete:
                    return Sandwich.Theming.ThemeColors.DisabledGray;
                case AutomationState.GroupAutomation:
                case AutomationState.Running:
                case AutomationState.WaitingForTradeApprovalTimer:
                    return Sandwich.Theming.ThemeColors.LBL_ActiveLinkColor;
                case AutomationState.CompletedNotReady:
                case AutomationState.ForceDisabled:
                case AutomationState.Loading:
                case AutomationState.RunningNotCached:
                    return Sandwich.Theming.ThemeColors.DisabledGray;
                case AutomationState.AfterTriggerHold:
                case AutomationState.StopWithConditionsMet:
                    return Sandwich.Theming.ThemeColors.OnlineGreen;
                default:
                    return Sandwich.Theming.ThemeColors.DGV_ForeColor;
            }
        }


        /// <summary>
        /// Picks the row button from the worker state. The three finished states offer Delete.
        /// CompletedNotReady checks the accounts the worker needs. The other listed states map one
        /// to one, and anything else, including CompletedNotReady with every account ready, ends at
        /// None.
        /// </summary>
        private void UpdateActionButton()
        {
            var workerState = Worker.GetState();
            if (workerState == AutomationState.AfterTriggerHold || workerState == AutomationState.StoppedActionsComplete || workerState == AutomationState.StopWithConditionsMet)
            { 
                this.SetButtonValue(AutomationActionButtonValue.Delete);
                return;
            }

            if (workerState == AutomationState.CompletedNotReady)
            {
                // The first problem account decides the button: rate limited gives Error, not
                // known to SandwichManager gives LoadAccounts, and any status other than
                // WorkingFine gives Loading.
                var accountsNeed = Worker.GetNecessaryAccounts();
                bool accountsReady = true;
                if (accountsNeed != null && accountsNeed.Count > 0)
                {
                    var accountDTO = AutomationActionButtonValue.None;
                    foreach (var accountNeeded in accountsNeed)
                    {
                        // Matched on UniqueId. SingleOrDefault throws if two accounts share an id,
                        // and Update's catch then logs it without setting the button.
                        var account = SandwichManager.Instance.GetAccounts().SingleOrDefault(y => y.Key.UniqueId == accountNeeded.UniqueId);
                        if (account != null && account.Status == SandwichManager_Account_Status.RateLimited)
                        {
                            accountDTO = AutomationActionButtonValue.Error;
                            accountsReady = false;
                            break;
                        }
           
                        if (account == null)
                        {
                            accountDTO = AutomationActionButtonValue.LoadAccounts;
                            accountsReady = false;
                            break;
                        }
                        if (account.Status != SandwichManager_Account_Status.WorkingFine)
                        { 
                            accountDTO = AutomationActionButtonValue.Loading;
                            accountsReady = false;
                            break;
                        }
                    }

                    if (!accountsReady)
                    {
                        this.SetButtonValue(accountDTO);
                        return;
                    }
                }
            }
            else if (workerState == AutomationState.Loading)
            {
                this.SetButtonValue(AutomationActionButtonValue.Loading);
                return;
            }
            else if (workerState == AutomationState.RunningNotCached)
            {
                this.SetButtonValue(AutomationActionButtonValue.Resume);
                return;
            }
            else if (workerState == AutomationState.ForceDisabled)
            {
                this.SetButtonValue(AutomationActionButtonValue.Enable);
                return;
            }
            else if (workerState == AutomationState.GroupAutomation)
            {
                this.SetButtonValue(AutomationActionButtonValue.RunActions);
                return;
            }
            else if (workerState == AutomationState.Running)
            {
                this.SetButtonValue(AutomationActionButtonValue.Disable);
                return;
            }
            this.SetButtonValue(AutomationActionButtonValue.None); 
        }


        /// <summary>
        /// Button.Update returning false means nothing is raised. Otherwise Name and
        /// TriggerWorkerSnapshots are notified as well as Button, so views bound to them refresh
        /// alongside the button.
        /// </summary>
        private void SetButtonValue(AutomationActionButtonValue value)
        {
            if (this.Button.Update(value) == false) { return; }
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Name)));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TriggerWorkerSnapshots)));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Button)));
        }

        /// <summary>
        /// Used as the row's text; it reads Worker, so it needs the worker-based Initialize or an
        /// Update to have run first.
        /// </summary>
        public override string ToString()
        {
            return this.Worker.AutomationModel.Name;
        }





    }
}
