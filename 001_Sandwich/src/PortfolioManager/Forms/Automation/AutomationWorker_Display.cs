/*
 * A view model that turns an automation worker's state into display items for the UI and raises
 * PropertyChanged only for the items whose values changed. Initialize(AutomationModelOverview)
 * fills "Loading..." placeholders before any worker exists. Initialize(AutomationWorker) stores
 * the id, runs Update and then builds the sparkline history. Update rebuilds the condition, action
 * and alert display lists from the worker's model, compares each newly built AutomationDisplayItem
 * with the current one, reports the changed ones and then recalculates the action button.
 * AddDistance appends single sparkline points as new condition snapshots arrive. Only Update is
 * serialized by the semaphore.
 */
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UIModels;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using System.ComponentModel;
using System.Drawing;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// Most members dereference Worker with the null-forgiving operator, so they expect
    /// Initialize(AutomationWorker) or Update to have set it first.
    /// </summary>
    public class AutomationWorker_Display : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// The initial count is 1, so only one Update body runs at a time. A second call waits
        /// asynchronously until the first call releases the semaphore in its finally block.
        /// </summary>
        private SemaphoreSlim _updateSemaphore = new SemaphoreSlim(1);

        //info
        public AutomationDisplayItem Name { get; private set; } = new AutomationDisplayItem();
        /// <summary>
        /// Sparkline points pairing a time with a distance to the condition being met.
        /// UpdateDistancesFromHistory replaces the whole list, and AddDistance appends to it.
        /// </summary>
        public List<AutomationSparklineSnapshot> TriggerWorkerSnapshots { get; private set; } = new List<AutomationSparklineSnapshot>();
        /// <summary>
        /// Rebuilt on every Update from the model's condition models. ConditionDisplays hands out
        /// this list itself, not a copy.
        /// </summary>
        private List<AutomationCondition_Display> _conditionDisplays = new();
        public AutomationDisplayItem Conditions { get; private set; } = new AutomationDisplayItem();
        public AutomationDisplayItem Repetition { get; private set; } = new AutomationDisplayItem();
        private List<AutomationAction_Display> _actionDisplays = new();
        public AutomationDisplayItem Actions { get; private set; } = new AutomationDisplayItem();
        private List<NotificationModel_Display> _notificationDisplays = new();
        public AutomationDisplayItem Alerts { get; private set; } = new AutomationDisplayItem();
        public AutomationDisplayItem LastExecutionUTC { get; private set; } = new AutomationDisplayItem();
        public AutomationDisplayItem ExpiryUTC { get; private set; } = new AutomationDisplayItem();
        public AutomationActionButton Button { get; private set; } = new AutomationActionButton();

        public Guid? AutomationWorkerSnapshotAddedBufferGuid;
        public Guid? StartingAutomationActionstBufferGuid;
        /// <summary>
        /// The number of snapshots used in the last history rebuild. When a new rebuild finds the
        /// same count, it does nothing.
        /// </summary>
        private int _snapshotCount = 0;
        /// <summary>
        /// The timestamp of the last point added by AddDistance. Its default is DateTime.MinValue,
        /// so the first real snapshot always passes the newer-than check.
        /// UpdateDistancesFromHistory never sets it.
        /// </summary>
        private DateTime _mostRecentSnapshotTime;
        /// <summary>
        /// The number of condition workers whose ConditionIsMet is true. It feeds the "(met/total)"
        /// part of the Conditions header.
        /// </summary>
        private int _conditionsMet = 0;

        public AutomationWorker_Display() { }

        /// <summary>
        /// Sets placeholder items and the Enabled flag from the overview without setting Worker and
        /// without raising PropertyChanged. Enabled is true for every state except Disabled.
        /// </summary>
        public void Initialize(AutomationModelOverview modelOverview)
        {
            this.Name = new AutomationDisplayItem("Loading...", modelOverview.Name, false);
            this.AutomationId = modelOverview.AutomationID;
            this.Description = modelOverview.Description;
            this.Enabled = modelOverview.AutomationState != AutomationState.Disabled;
            this.Conditions = new AutomationDisplayItem("Conditions", "Loading...", false);
            this.Actions = new AutomationDisplayItem("Actions", "Loading...", false);
            this.Alerts = new AutomationDisplayItem("Aletrs", "Loading...", false);        
        }

        /// <summary>
        /// The order is id, then Update, then history. If the semaphore is free, Update finishes
        /// synchronously before history is built. If another Update holds the semaphore, this call
        /// returns at the await and the history rebuild runs first.
        /// </summary>
        public void Initialize(AutomationWorker worker)
        {            
            this.AutomationId = worker.AutomationModel.Id;
            this.Update(worker);
            this.UpdateDistancesFromHistory(worker);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and errors are logged instead of
        /// thrown. Each display item is rebuilt, compared with the current value and replaced only
        /// when it differs, and its property name is queued for notification.
        /// </summary>
        public async void Update(AutomationWorker worker)
        {
            await _updateSemaphore.WaitAsync();
            try
            {
                List<string> changedProperties = new List<string>();

                if (this.Worker != worker)
                {
                    // Worker is assigned before anything else because GetNameAndStatus and
                    // UpdateActionButton read it.
                    this.Worker = worker;
                    changedProperties.Add(nameof(Worker));
                }

                var nameAndStatus = this.GetNameAndStatus();
                if (!this.Name.Equals(nameAndStatus))
                {
                    this.Name = nameAndStatus;
                    changedProperties.Add(nameof(Name));
                }

                if (this.Description != worker.AutomationModel.Description)
                {
                    this.Description = worker.AutomationModel.Description;
                    changedProperties.Add(nameof(Description));
                }

                //conditions          
                this._conditionDisplays.Clear();
                // The display list is cleared and refilled on every call, so any holder of
                // ConditionDisplays sees the list emptied and refilled.
                foreach (ConditionModelBase condition in worker.AutomationModel.ConditionModels)
                {
                    this._conditionDisplays.Add(new AutomationCondition_Display(condition));
                }
                // A null ConditionIsMet counts as not met. For example, workers with true, false
                // and null give 1, so three conditions show "Conditions (1/3)".
                this._conditionsMet = worker.GetConditionWorkers().Where(x => x.ConditionIsMet.HasValue && x.ConditionIsMet.Value).Count();
                var conditions = this.GetConditions();
                // Equality decides whether the item is replaced and reported, so an unchanged item
                // raises no event.
                if (!this.Conditions.Equals(conditions))
                {
                    this.Conditions = conditions;
                    changedProperties.Add(nameof(Conditions));
                }

                //repetition    
                var repetition = new AutomationDisplayItem("Trigger", worker.AutomationModel.Repetition.SeparateOnCapitalLetters(), false);
                if (!this.Repetition.Equals(repetition))
                {
                    this.Repetition = repetition;
                    changedProperties.Add(nameof(Repetition));
                }

                //actions          
                this._actionDisplays.Clear();
                foreach (ActionModelBase action in worker.AutomationModel.ActionsModels)
                {
                    this._actionDisplays.Add(new AutomationAction_Display(action));
                }
                // This local shadows the Actions property, so "this.Actions" is needed to reach
                // the property in the next lines.
                var Actions = this.GetActions();
                if (!this.Actions.Equals(Actions))
                {
                    this.Actions = Actions;
                    changedProperties.Add(nameof(Actions));
                }

                //alerts    
                this._notificationDisplays.Clear();
                foreach (NotificationModelBase alertModel in worker.AutomationModel.NotificationModels)
                {
                    this._notificationDisplays.Add(new NotificationModel_Display(alertModel));
                }
                var alerts = this.GetAlerts();
                if (!this.Alerts.Equals(alerts))
                {
                    this.Alerts = alerts;
                    changedProperties.Add(nameof(Alerts));
                }

                // Here Enabled comes from the model's Enabled flag, while
                // Initialize(AutomationModelOverview) derives it from the automation state.
                if (this.Enabled != worker.AutomationModel.Enabled)
                {
                    this.Enabled = worker.AutomationModel.Enabled;
                    changedProperties.Add(nameof(Enabled));
                }

                //time
                var lastExect = worker.AutomationModel.LastExecutionUtc?.ToLocalTime().ToString("HH:mm dd-MMM-yy") ?? "";
                // The time is converted to local time and formatted as "HH:mm dd-MMM-yy". It is an
                // empty string when the automation has never run.
                var lastExecutionUTC = new AutomationDisplayItem("Last Execution", lastExect, false);
                if (!this.LastExecutionUTC.Equals(lastExecutionUTC))
                {
                    this.LastExecutionUTC = lastExecutionUTC;
                    changedProperties.Add(nameof(LastExecutionUTC));
                }

                // Shows "None" when there is no expiry date.
                var exp = worker.AutomationModel.ExpireyDateUtc?.ToLocalTime().ToString("HH:mm dd-MMM-yy") ?? "None";
                var expiryUTC = new AutomationDisplayItem("Exipry", exp, false);
                if (!this.ExpiryUTC.Equals(expiryUTC))
                {
                    this.ExpiryUTC = expiryUTC;
                    changedProperties.Add(nameof(ExpiryUTC));
                }

                //notify
                foreach (var name in changedProperties)
                {
                    // Events are raised only after every field is updated, so a handler that reads
                    // other properties sees the new state. The events are still raised inside the
                    // semaphore.
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
                }

                // The button is recalculated on every Update. SetButtonValue raises its own
                // notifications, and only when the button value changes.
                UpdateActionButton();
            }
            catch (Exception ex)
            {
                try
                {
                    // An exception that escapes an async void method is rethrown on the
                    // synchronization context, so failures inside the logger are swallowed here
                    // too.
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Update));
                }
                catch (Exception) { }
            }
            finally
            {
                // Releasing in finally keeps a failed Update from blocking every later call.
                _updateSemaphore.Release();
            }
        }

        /// <summary>
        /// Takes the latest snapshot of each condition and uses the newest timestamp with the
        /// largest distance, even when the two come from different conditions. For example, (t=5s,
        /// distance -2) and (t=3s, distance 5) add the point (5s, 5). Does nothing when Worker is
        /// null or no snapshot is newer than the last point added.
        /// </summary>
        public void AddDistance()
        {
            if (this.Worker == null) return;

            //get most recent condition model state snapshot       
            var mostRecentStates = Worker.AutomationModel.ConditionModels
                .Select(x => x.ConditionStateSnapshots.LastOrDefault())
                .ToList();
            if (mostRecentStates == null) return;

            // An automation with no conditions gets no sparkline points.
            if (mostRecentStates.Any() == false) return;
            // Max over nullable values skips nulls and returns null only when every condition
            // lacks a snapshot.
            var maxSnapshotTime = mostRecentStates.Max(x => x?.SnapshotTimeStampUtc);
            if (maxSnapshotTime == null) return;

            // Stops the same snapshot time from being appended twice when AddDistance is called
            // repeatedly.
            if (_mostRecentSnapshotTime >= maxSnapshotTime.Value) return;

            var maxDistance = mostRecentStates.Max(x => x?.DistanceToConditionMet);
            if (maxDistance == null) return;        
            // Negative distances are clamped, so -3 is plotted as 0.
            maxDistance = Math.Max(maxDistance.Value, 0); //restrict to 0

            //add new
            _mostRecentSnapshotTime = maxSnapshotTime.Value;
            this.TriggerWorkerSnapshots.Add(new AutomationSparklineSnapshot(maxSnapshotTime.Value, maxDistance.Value));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TriggerWorkerSnapshots)));
        }

        /// <summary>
        /// Rebuilds the whole sparkline from stored snapshots and then appends the current point.
        /// Unlike AddDistance, it does not clamp values to zero.
        /// </summary>
        private void UpdateDistancesFromHistory(AutomationWorker worker)
        {
            if (worker == null) return;

            // For each condition, the last snapshot is taken, and the one with the largest
            // distance becomes the current point with its own timestamp. MaxBy returns null when
            // no condition has a snapshot.
            AutomationSparklineSnapshot? current = worker.AutomationModel.ConditionModels.Select(x => x.ConditionStateSnapshots.LastOrDefault())
                            .Where(x => x != null)
                            .Select(x => new AutomationSparklineSnapshot(x!.SnapshotTimeStampUtc, x!.DistanceToConditionMet))
                            .MaxBy(x => x.Distance);

            // Snapshots are concatenated in condition order before TakeLast. With several
            // conditions, the 100 kept are the tail of that combined sequence, not the 100 latest
            // by time.
            List<ConditionStateSnapshot> results = worker.AutomationModel.ConditionModels.SelectMany(x => x.ConditionStateSnapshots)
                .TakeLast(100)
                .ToList();

            //chech updates
            if (results.Any() == false) return;
            // Skips the rebuild when the snapshot count is unchanged. The list is capped at 100,
            // so once 100 is reached this check stops every later rebuild.
            if (results.Count() == _snapshotCount) return;
            _snapshotCount = results.Count();

            //there can be more than one condition, so group by seconds after rounding them
            var snaps = results.GroupBy(item => RoundDownToNearest10Seconds(item.SnapshotTimeStampUtc))
                .OrderBy(x => x.Key)
                .Select(group => 
                    new AutomationSparklineSnapshot(
                        group.Key,
                        group.Max(x=>x.DistanceToConditionMet)))
                .ToList();

            if (snaps == null) return;

            // The current point keeps its exact timestamp and is appended after the sorted
            // buckets.
            if (current != null) snaps.Add(current);
            this.TriggerWorkerSnapshots = snaps;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TriggerWorkerSnapshots)));
        }

        private DateTime RoundDownToNearest10Seconds(DateTime dateTime)
        {
            // Subtracts the remainder of the ticks modulo 10 seconds, so 12:34:57.8 becomes
            // 12:34:50 and 12:34:50 stays unchanged. The DateTime Kind is preserved.
            return new DateTime(dateTime.Ticks - (dateTime.Ticks % TimeSpan.FromSeconds(10).Ticks), dateTime.Kind);
        }

        public AutomationWorker? Worker { get; private set; }

        public Guid AutomationId { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Returns the live backing list, which changes whenever Update rebuilds it.
        /// </summary>
        public IReadOnlyList<AutomationCondition_Display> ConditionDisplays { get { return _conditionDisplays; } }

        /// <summary>
        /// Joins each condition's GetTelegramMessage text with a blank line after each one, so the
        /// result ends with two newlines. Returns "None" when there are no conditions.
        /// </summary>
        private string GetCondtionsToolTipText()
        {
            if (_conditionDisplays.Count == 0) return "None";

            string result = "";
            foreach (var con in _conditionDisplays)
            {
                result += con.GetTelegramMessage() + Environment.NewLine + Environment.NewLine;
            }

            return result;
        }

        /// <summary>
        /// The header always shows met/total. The main text and image depend on the case: no
        /// conditions ("Run on demand" with header "No Conditions"), one condition (its short
        /// message), all price conditions, all time conditions, or a mix ("Mutliple").
        /// </summary>
        private AutomationDisplayItem GetConditions()
        {
            AutomationDisplayItem result = new AutomationDisplayItem($"Conditions ({_conditionsMet}/{_conditionDisplays.Count})", "", true);
            if (_conditionDisplays.Count == 0)
            {
                result.MainText = "Run on demand";
                result.HeaderText = "No Conditions";
            }
            else if (_conditionDisplays.Count == 1)
            {
                var con = _conditionDisplays.First();
                result.MainText = con.ModelBase.GetShortMessage();
                // A coin image is shown only when the price condition has an instrument. A
                // time-based condition gets the alarm icon instead.
                if (con.ModelBase is PriceOverTimeBasedConditionModel scoti)
                {
                    if (scoti.Instrument != null)
                    {
                        result.Image = ImageUtils.GetCoinImage(scoti.Instrument.BaseCurrency, 16, 16);
                    }
                }
                else if(con.ModelBase is TimeBasedConditionModel)
                {
                    result.Image = Properties.Resources.Alarm_White;
                }
            }
            else if (_conditionDisplays.Count(x => x.ModelBase is PriceOverTimeBasedConditionModel) == _conditionDisplays.Count)
            {
                // Conditions without an instrument are left out. For example, two BTC conditions
                // give "Multiple BTC prices" with the coin image. BTC with ETH, or no instruments
                // at all, gives "Multiple prices".
                var distinctBaseCurs = _conditionDisplays.Select(x => x.ModelBase).Cast<PriceOverTimeBasedConditionModel>().Where(x => x.Instrument != null).Select(x => x.Instrument.BaseCurrency).Distinct().ToList();
                if (distinctBaseCurs.Count == 1)
                {
                    var baseCur = distinctBaseCurs[0];
                    result.Image = ImageUtils.GetCoinImage(baseCur, 16, 16);
                    result.MainText = "Multiple " + baseCur + " prices";
                }
                else
                {
                    result.MainText = "Multiple prices";
                }
                
            }
            else if (_conditionDisplays.Count(x => x.ModelBase is TimeBasedConditionModel) == _conditionDisplays.Count)
            {
                // Reached only when every condition is time-based, because the all-price case is
                // tested first.
                result.Image = Properties.Resources.Alarm_White;
                result.MainText = "Mutliple Times";
            }
            else
            {
                result.MainText = "Mutliple";
            }

            result.ToolTipText = this.GetCondtionsToolTipText();
            return result;
        }

        /// <summary>
        /// Unlike ConditionDisplays and NotificationsDisplays, this returns a new list on each
        /// read.
        /// </summary>
        public IReadOnlyList<AutomationAction_Display> ActionDisplays { get { return _actionDisplays.ToList(); } }

        /// <summary>
        /// One action shows its display string, green for Buy and red otherwise. With several
        /// actions, one shared Type and side gives "Multiple " plus the Type plus the side, in
        /// green or red. One shared Type with mixed sides gives "Multiple " plus the Type plus "s"
        /// with no color set. One shared side with mixed types gives a plural side label in green
        /// or red. Anything else gives "Mutliple".
        /// </summary>
        private AutomationDisplayItem GetActions()
        {
            AutomationDisplayItem result = new AutomationDisplayItem($"Actions ({_actionDisplays.Count})", "", false);
            if (_actionDisplays.Count == 0)
            {
                result.MainText = "";
                result.MainTextColor = ThemeColors.DGV_ForeColorCurrency;
            }
            else if (_actionDisplays.Count == 1)
            {
                var ac = _actionDisplays.First();
                result.MainText = ac.TradeAction.ToDisplayString() ?? "";
                result.MainTextColor = ac.TradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
            }
            else
            {
                //identical buys or sells
                if (_actionDisplays.Select(x => x.TradeAction.BuySell).Distinct().Count() == 1
                    && _actionDisplays.Select(x => x.TradeAction.Type).Distinct().Count() == 1)
                {
                    var first = _actionDisplays.First();
                    result.MainText = $"Multiple {first.TradeAction.Type} {first.TradeAction.BuySell}s";
                    result.MainTextColor = first.TradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
                }
                else if (_actionDisplays.Select(x => x.TradeAction.Type).Distinct().Count() == 1)
                {
                    result.MainText = "Multiple " + _actionDisplays.First().TradeAction.Type + "s";
                }
                else if (_actionDisplays.Select(x => x.TradeAction.BuySell).Distinct().Count() == 1)
                {
                    result.MainText = $"Multiple {_actionDisplays.First().TradeAction.BuySell}s";
                    result.MainTextColor = _actionDisplays.First().TradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
                }
                else
                {
                    result.MainText = "Mutliple";
                }
            }

            result.ToolTipText = this.GetActionToolTipText();
            return result;
        }

        /// <summary>
        /// One display string per action, each followed by a blank line. Returns empty when there
        /// are no actions.
        /// </summary>
        private string GetActionToolTipText()
        {
            if (_actionDisplays.Count == 0) return String.Empty;

            string result = "";
            foreach (var action in _actionDisplays)
            {
                result += action.TradeAction.ToDisplayString() + Environment.NewLine + Environment.NewLine;
            }

            return result;
        }

        /// <summary>
        /// Returns the live backing list, which is rebuilt on each Update.
        /// </summary>
        public IReadOnlyList<NotificationModel_Display> NotificationsDisplays { get { return _notificationDisplays; } }

        /// <summary>
        /// Uses each notification's ToString. Unlike conditions and actions, no tooltip is set.
        /// </summary>
        private AutomationDisplayItem GetAlerts()
        {
            AutomationDisplayItem result = new AutomationDisplayItem($"Alerts ({_notificationDisplays.Count})", "", false);
            if (_notificationDisplays.Count == 0)
            {
                result.MainText = "";
            }
            else if (_notificationDisplays.Count == 1)
            {
                result.MainText = _notificationDisplays.First().ToString();
            }
            else
            {
                // The char separator adds no space, so two alerts read "a,b".
                result.MainText = string.Join<NotificationModel_Display>(',', _notificationDisplays);
            }
            return result;
        }

        public bool Enabled { get; set; }

        /// <summary>
        /// The header is the worker state's nice name, colored by GetStatusColor. The main text is
        /// the automation's name.
        /// </summary>
        private AutomationDisplayItem GetNameAndStatus()
        {
            return new AutomationDisplayItem(Worker!.GetState().ToNiceName(), Worker.AutomationModel.Name, false)
            {
                HeaderTextColor = this.GetStatusColor(),
            };
        }

        /// <summary>
        /// Maps each worker state to a header color. A state not listed falls to the default
        /// foreground color.
        /// </summary>
        public Color GetStatusColor()
        {
            switch (Worker!.GetState())
            {
                case AutomationState.ConditionsNotInitialized:
                case AutomationState.Unknown:
                    return ThemeColors.DisabledGray;
                case AutomationState.Expired:
                case AutomationState.ForcedComplete:
                case AutomationState.Monitoring:
                    return ThemeColors.LBL_ActiveLinkColor;
                case AutomationState.ActionsNotReady:
                case AutomationState.Disabled:
                case AutomationState.Completed:
                case AutomationState.WaitingForRepetitionTimeToLapse:
                    return ThemeColors.DisabledGray;
                case AutomationState.ConditionsInitializedButNotMonitoring:
                case AutomationState.NoConditions:
                    return ThemeColors.OnlineGreen;
                default:
                    return ThemeColors.DGV_ForeColor;
            }
        }

        /// <summary>
        /// Chooses the button from the worker state. Unknown, NoConditions and
        /// ConditionsInitializedButNotMonitoring show Loading. Completed and Expired show Resume.
        /// Disabled shows Enable, and ForcedComplete shows Loading. Monitoring,
        /// WaitingForRepetitionTimeToLapse and ActionsNotReady with all accounts ready reach the
        /// final Disable.
        /// </summary>
        private void UpdateActionButton()
        {
            var state = Worker!.GetState();
            if (state == AutomationState.Unknown
                || state == AutomationState.NoConditions
                || state == AutomationState.ConditionsInitializedButNotMonitoring)
            {
                SetButtonValue(AutomationActionButtonValue.Loading);
                return;
            }
            else if (state == AutomationState.ActionsNotReady)
            {                
                // Every needed account is matched against the loaded exchanges by UniqueId. The
                // first account with a problem decides the button and ends the loop. If no
                // accounts are needed, the button falls through to Disable.
                var accountNeeds = Worker.GetNecessaryAccounts();
                bool valid = true;
                if (accountNeeds != null && accountNeeds.Count > 0)
                {
                    AutomationActionButtonValue bv = AutomationActionButtonValue.LoadAccounts;
                    foreach (var accountNeeded in accountNeeds)
                    {
                        // SingleOrDefault throws if two loaded exchanges share a UniqueId. When
                        // called from Update, that exception goes to Update's catch and is logged.
                        var acc = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().SingleOrDefault(y => y.SWExchangeInfo.KeyDTO.UniqueId == accountNeeded.UniqueId);
                        // The Error status is checked before the missing and still-loading cases,
                        // so an account in error shows Error, a missing account shows LoadAccounts
                        // and an account still loading shows Loading.
                        if (acc != null && acc.SWExchangeInfo.LoadingStatus == SWExchangeLoadingStatus.Error)
                        {
                            bv = AutomationActionButtonValue.Error;
                            valid = false;
                            break;
                        }                                        
                        else if (acc == null)
                        {
                            bv = AutomationActionButtonValue.LoadAccounts;
                            valid = false;
                            break;
                        }                        
                        else if (acc.SWExchangeInfo.LoadingStatus != SWExchangeLoadingStatus.Done)
                        {
                            bv = AutomationActionButtonValue.Loading;
                            valid = false;
                            break;
                        }
                    }
                    if (valid == false)
                    {
                        SetButtonValue(bv);
                        return;
                    }
                }                   
            }
            else
            {
                if (state == AutomationState.Completed)
                {
                    SetButtonValue(AutomationActionButtonValue.Resume);
                    return;
                }
                else if (state == AutomationState.WaitingForRepetitionTimeToLapse)
                {
                    SetButtonValue(AutomationActionButtonValue.Disable);
                    return;
                }
                else if (state == AutomationState.Disabled)
                { 
                    SetButtonValue(AutomationActionButtonValue.Enable);
                    return;
                }
                else if (state == AutomationState.Expired)
                {
                    SetButtonValue(AutomationActionButtonValue.Resume);
                    return;
                }
                else if (state == AutomationState.ForcedComplete)
                {
                    SetButtonValue(AutomationActionButtonValue.Loading);
                    return;
                }
            }

            SetButtonValue(AutomationActionButtonValue.Disable);
        }

        /// <summary>
        /// Button.Update reports whether the value changed. Only a change raises notifications for
        /// Name, TriggerWorkerSnapshots and Button.
        /// </summary>
        private void SetButtonValue(AutomationActionButtonValue value)
        {
            bool valueChanged = Button.Update(value);
            if (valueChanged == false) return;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TriggerWorkerSnapshots)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Button)));
        }

        /// <summary>
        /// Returns the automation's name.
        /// </summary>
        public override string ToString()
        {
            return Worker!.AutomationModel.Name;
        }
    }
}
