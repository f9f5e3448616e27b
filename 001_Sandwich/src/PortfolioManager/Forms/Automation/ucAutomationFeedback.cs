/*
 * Shows the log of one automation worker in a grid, newest first, filtered by a grouped check list
 * of log levels, the automation itself and its conditions, actions and alerts. SetAutomationWorker
 * moves the log-added subscription to the new worker through a buffer from the buffer manager,
 * rebuilds the filter groups and reloads the grid from the worker's recent logs through
 * UpdateLogs. Items that arrive later come through the buffer action and are checked in AddLogItem
 * against the same filters before they go to the top of the bound list. A filter change rebuilds
 * the whole list, and double-clicking a row shows that item's text in one reused detail window.
 */
using MITEVEX.Models.EngineModels.Automations;
using Sandwich.ServiceProviders;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;
using static Sandwich.Theming.ThemeColors;
using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucAutomationFeedback : UserControl
    {
        const string _automationLogItemAddedBufferName = "ucAutomationFeedback|automationLogItemAdded";
        /// <summary>
        /// Id returned by SubscribeToLogItemAdded; it is null until the first subscription and is
        /// the only handle for unsubscribing later.
        /// </summary>
        Guid? _automationLogItemAddedBufferGuid;

        AutomationWorker_Display _workerDisplay;
        /// <summary>
        /// Detail window shared by every double-click; it is made again only when it is null or has
        /// been disposed.
        /// </summary>
        frmSWLogDetail _frmLogDetail;
        /// <summary>
        /// Counts ObjectDisposedExceptions swallowed in the buffer action, so a warning can be
        /// logged on every fifth one.
        /// </summary>
        int _objectDisposedExceptionCounter;

        /// <summary>
        /// Bound list behind dgvLog; index 0 holds the newest entry, and the grid columns read its
        /// items through their DataPropertyName values.
        /// </summary>
        BindingList<AutomationLogItemBase> _logItems = new BindingList<AutomationLogItemBase>();

        public ucAutomationFeedback()
        {
            InitializeComponent();
            SetTheme();
            // The handler is attached to a static event, so the theme change keeps reaching this
            // control for as long as that subscription stays in place.
            Sandwich.Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // The data source is set after SetTheme has turned AutoGenerateColumns off; in the
            // other order the grid would add a column for every public property of the log items
            // next to the three designer columns.
            dgvLog.DataSource = _logItems;

        }
        void SetTheme()
        {
            BackColor = AlgoMetrics_BackColor;
            pnlHeader.BackColor = AlgoMetrics_BackColor;
            pnlFilters.BackColor = AlgoMetrics_BlockBackColor;
            splitter1.BackColor = AlgoMetrics_BackColor;

            Sandwich.Theming.ThemeDGV.ApplyColorSchemeToDGV(dgvLog, false);
            // Set after the colour scheme call so that 20 is the last height applied, replacing
            // the designer's 25.
            dgvLog.RowTemplate.Height = 20;
            dgvLog.AutoGenerateColumns = false;

        }

        /// <summary>
        /// An async void handler must not let exceptions escape, so failures are logged, and a
        /// failure while logging is dropped too.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            } catch(Exception ex)
            {
                try { await Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// A null display or a display with no Worker clears the control instead of showing a
        /// worker.
        /// </summary>
        public void SetAutomationWorker(AutomationWorker_Display worker_Display)
        {
            //we updates crash so do this
            if (InvokeRequired)
            {
                // Re-enters on the UI thread, because this method touches controls and the bound
                // list.
                Invoke(()=>SetAutomationWorker(worker_Display));
                return;
            }

            if (worker_Display is null)
            {
                Clear();
                return;

            }
            if (worker_Display.Worker is null)
            {
                Clear();
                return;
            }

            //if we were already watching something
            if (_workerDisplay is not null && _automationLogItemAddedBufferGuid.HasValue)
            {
                //remove the subscription
                _workerDisplay.Worker.UnSubscribeToLogItemAdded(_automationLogItemAddedBufferGuid.Value);
            }


            _workerDisplay = worker_Display;


            // The buffer wraps Worker_LogItemAddedBufferAction; the worker feeds new log items
            // into it once it is subscribed below.
            SWSingleActionBuffer<AutomationLogItemBase>
               bufferAction = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<AutomationLogItemBase>(Worker_LogItemAddedBufferAction, _automationLogItemAddedBufferName);

            _automationLogItemAddedBufferGuid = _workerDisplay.Worker.SubscribeToLogItemAdded(bufferAction);


            ucAutomationHeader1.AutomationName = worker_Display.Worker.AutomationModel.Name;
            ucAutomationHeader1.AutomationDescription = worker_Display.Worker.AutomationModel.Description;

            swLogFilters.Filters.Clear();
            // Each display collection becomes a List<object>, the element type the grouped filter
            // box takes.
            List<object> cons = worker_Display.ConditionDisplays.Cast<object>().ToList();
            List<object> acts = worker_Display.ActionDisplays.Cast<object>().ToList();
            List<object> alts = worker_Display.NotificationsDisplays.Cast<object>().ToList();


            Dictionary<string, List<object>> groupedFilters = new Dictionary<string, List<object>>();
            List<AutomationLogLevel> levels = new List<AutomationLogLevel>();
            // Debug is offered as a filter only while verbose logging is on; otherwise it never
            // appears in FilterList, so Debug items are dropped both here and in AddLogItem.
            foreach (var item in Enum.GetValues(typeof(AutomationLogLevel)))
            {
                AutomationLogLevel level = (AutomationLogLevel)item;
                if (level != AutomationLogLevel.Debug || MITEVEX.Engine.Automations.AutomationManager.VerboseLoggingEnabled)
                {
                    levels.Add(level);
                }
            }

            groupedFilters.Add("Level", levels.Cast<object>().ToList());
            // The group holds just this worker display, which matches AutomationWorker log items
            // by the model Id.
            groupedFilters.Add("Automation Model", new List<object> { worker_Display });
            groupedFilters.Add("Conditions", cons);
            groupedFilters.Add("Actions", acts);
            groupedFilters.Add("Alerts", alts);
            swLogFilters.Filters = groupedFilters;


            // Loads the entries the worker already holds, so the grid does not wait for new items.
            UpdateLogs();

        }

        /// <summary>
        /// Unsubscribes and empties the header and filters; UpdateLogs then clears the grid and
        /// returns early because _workerDisplay is null.
        /// </summary>
        void Clear()
        {

            if (_workerDisplay is not null && _automationLogItemAddedBufferGuid.HasValue)
            {
                //remove the subscription
                _workerDisplay.Worker.UnSubscribeToLogItemAdded(_automationLogItemAddedBufferGuid.Value);
            }

            _workerDisplay = null;

            ucAutomationHeader1.AutomationName = "";
            ucAutomationHeader1.AutomationDescription = "";

            swLogFilters.Filters.Clear();


            UpdateLogs();
        }

        /// <summary>
        /// Buffer callback that may run off the UI thread; an ObjectDisposedException, such as
        /// Invoke on a control already disposed, is counted rather than reported, and other
        /// exceptions are logged.
        /// </summary>
        async Task Worker_LogItemAddedBufferAction(AutomationLogItemBase e)
        {

            try
            {
                AddLogItem(e);
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;
                // With a step of 5 the warning is attempted at counts 5, 10, 15 and so on.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// An item is kept only if its level is checked and, for the four known log types, if a
        /// checked display of the matching kind has the same Id as LoggedFrom. For example, a
        /// ConditionWorker item with LoggedFrom X passes only when a checked
        /// AutomationCondition_Display has ModelBase.Id X. Other types pass on the level check
        /// alone.
        /// </summary>
        private void AddLogItem(AutomationLogItemBase automationLogItem)
        {
            if (InvokeRequired)
            {
                Invoke(() => AddLogItem(automationLogItem));
                return;
            }

            if (!swLogFilters.FilterList.Contains(automationLogItem.LogLevel))
            {
                return;
            }
           

            switch (automationLogItem.AutomationLogType)
            {
                case AutomationLogType.AutomationWorker:
                    if (!swLogFilters.FilterList.Where(x => x is AutomationWorker_Display)
                        .Cast<AutomationWorker_Display>()
                        .Any(x => x.Worker.AutomationModel.Id == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                case AutomationLogType.ConditionWorker:
                    if (!swLogFilters.FilterList.Where(x => x is AutomationCondition_Display)
                        .Cast<AutomationCondition_Display>()
                        .Any(x => x.ModelBase.Id == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;

                case AutomationLogType.ActionWorker:
                    if (!swLogFilters.FilterList.Where(x => x is AutomationAction_Display)
                        .Cast<AutomationAction_Display>()
                        .Any(x => x.Model.Id == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                case AutomationLogType.NotificationWorker:
                    if (!swLogFilters.FilterList.Where(x => x is NotificationModel_Display)
                        .Cast<NotificationModel_Display>()
                        .Any(x => x.Model.Id == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                default:
                    break;
            }


            // Inserting at 0 puts the newest arrival first, in the same order that UpdateLogs
            // produces with its descending sort.
            _logItems.Insert(0, automationLogItem);


        }

        /// <summary>
        /// Rebuilds the grid from scratch. It gathers entries for each checked source from the
        /// worker's matching recent-log collection, removes every level that is not checked, and
        /// then adds what is left sorted by LogEntryUtc, newest first.
        /// </summary>
        void UpdateLogs()
        {

            if (InvokeRequired)
            {
                Invoke(()=>UpdateLogs());
                return;
            }
            _logItems.Clear();

            if(_workerDisplay is null)
            {
                return;
            }

            List<object> filters = swLogFilters.FilterList;

            List<AutomationLogItemBase> logItems = new List<AutomationLogItemBase>();
            foreach (var filter in filters)
            {
                if (filter is AutomationWorker_Display worker)
                {
                    logItems.AddRange(_workerDisplay.Worker.RecentAutomationWorkerLogs.Where(x => x.LoggedFrom == worker.Worker.AutomationModel.Id));
                    continue;
                }
                if (filter is AutomationCondition_Display condDisplay)
                {
                    logItems.AddRange(_workerDisplay.Worker.RecentConditionWorkerLogs.Where(x => x.LoggedFrom == condDisplay.ModelBase.Id));
                    continue;
                }
                if (filter is AutomationAction_Display tradeAction)
                {
                    logItems.AddRange(_workerDisplay.Worker.RecentActionWorkerLogs.Where(x => x.LoggedFrom == tradeAction.Model.Id));
                    continue;
                }
                if (filter is NotificationModel_Display alert)
                {
                    logItems.AddRange(_workerDisplay.Worker.RecentNotificationWorkerLogs.Where(x => x.LoggedFrom == alert.Model.Id));
                    continue;
                }
            }

            // All enum values are tested, so Debug entries are removed whenever Debug is not in
            // the filter list, including when verbose logging hid it.
            foreach (AutomationLogLevel logLevel in Enum.GetValues(typeof(AutomationLogLevel)))
            {
                if (!swLogFilters.FilterList.Contains(logLevel))
                {
                    logItems = logItems.Where(x => x.LogLevel != logLevel).ToList();
                }
            }


            // Items are added one at a time, so the bound grid receives a change notification for
            // each entry.
            foreach (var log in logItems.OrderByDescending(x=>x.LogEntryUtc))
            {
                _logItems.Add(log);
            }
        }


        /// <summary>
        /// Any change to the checked filters rebuilds the grid from the recent logs instead of
        /// filtering the rows already shown.
        /// </summary>
        private async void swFilters_FilterListChanged(object sender, System.EventArgs e)
        {
            try
            {
                UpdateLogs();
            }
            catch (Exception ex)
            {
                try { await Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs the same rebuild and error handling as the filter-change handler.
        /// </summary>
        private async void swCheckListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                UpdateLogs();
            }
            catch (Exception ex)
            {
                try { await Logger.Error_UI(ex); } catch (Exception) { }
            }
        }

        private async void dgvLog_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                if (dgv is null)
                {
                    return;
                }

                // A negative row index means the header was clicked, so there is no entry to show.
                if (e.RowIndex < 0)
                {
                    return;
                }

                if (!(dgv.Rows[e.RowIndex].DataBoundItem is AutomationLogItemBase log))
                {
                    return;
                }

                // Only one detail window is kept; if it is already open it is brought forward and
                // reused.
                if (_frmLogDetail is null || _frmLogDetail.IsDisposed)
                {
                    _frmLogDetail = new frmSWLogDetail();
                    _frmLogDetail.Show();
                }
                else
                {
                    _frmLogDetail.BringToFront();
                }
                // The text is set after either branch, so a window that is already open also
                // switches to the clicked entry.
                _frmLogDetail.LogMessage = log.ToString();

            }
            catch (Exception ex)
            {
                try { await Logger.Error_UI(ex); } catch (Exception) { }
            }
        }
    }
}
