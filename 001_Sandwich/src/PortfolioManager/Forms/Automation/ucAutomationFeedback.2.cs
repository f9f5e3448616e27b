/*
 * Shows the log of one automation worker in a grid, filtered by a grouped checklist of log levels
 * and of the worker, its conditions, actions and notifications. SetAutomationWorker attaches a
 * worker: it drops any earlier subscription, subscribes a buffer to new log items, rebuilds the
 * filter groups and reloads the grid. UpdateLogs rebuilds the bound list from the worker's recent
 * logs whenever the filters change, while AddLogItem inserts each live item at the top after the
 * same level and source checks. Every change to the bound list is marshalled to the UI thread
 * first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Automations;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Logging;
using MITEVEX.Models;
using DataGridViewAutoSizeColumnMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode;
using Theme = Sandwich.Theming.ThemeDGV;
using Sandwich.Theming;
using UI_Prototypes;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucAutomationFeedback : UserControl
    {
        /// <summary>
        /// Name passed to the buffer manager when creating the buffer that receives log-item
        /// notifications.
        /// </summary>
        private const string _automationLogItemAddedBufferName = "ucAutomationFeedback|automationLogItemAdded";
        /// <summary>
        /// Guid returned by SubscribeToLogItemAdded, kept so the subscription can be removed when
        /// the worker changes or is cleared; null before the first subscription.
        /// </summary>
        private Guid? _automationLogItemAddedBufferGuid;
        private AutomationWorker_Display _workerDisplay;
        /// <summary>
        /// Bound to the grid as its data source; UpdateLogs and AddLogItem both keep the newest
        /// entry at index 0.
        /// </summary>
        private BindingList<AutomationLogItemBase> _logItems = new BindingList<AutomationLogItemBase>();

        /// <summary>
        /// One detail window reused across double-clicks and recreated once it has been closed.
        /// </summary>
        private frmSWLogDetail _frmLogDetail;

        public ucAutomationFeedback()
        {
            InitializeComponent();
            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Bound after SetTheme has turned off AutoGenerateColumns, so the grid shows only the
            // three designer columns, matched to item properties through DataPropertyName.
            dgvLog.DataSource = _logItems;
        }

        private void SetTheme()
        {
            // Set the background color for the user control and custom controls
            BackColor = ThemeColors.AlgoMetrics_BackColor;
            pnlHeader.BackColor = ThemeColors.AlgoMetrics_BackColor;
            pnlFilters.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            splitter1.BackColor = ThemeColors.AlgoMetrics_BackColor;

            // Apply the color scheme to the data grid view
            Theme.ApplyColorSchemeToDGV(dgvLog, false);

            // Overrides the designer's row height of 25.
            dgvLog.RowTemplate.Height = 20;
            dgvLog.AutoGenerateColumns = false;
        }

        /// <summary>
        /// Subscribed in the constructor; an error while reapplying the theme is logged rather than
        /// thrown out of the event.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {

            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {

                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }

        }

        public void SetAutomationWorker(AutomationWorker_Display worker_Display)
        {
            // Re-enters itself on the UI thread, since it touches controls and the bound list.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    SetAutomationWorker(worker_Display);
                }));
                return;
            }

            if (worker_Display == null)
            {
                Clear();
                return;
            }

            if (worker_Display.Worker == null)
            {
                Clear();
                return;
            }

            // Removes the previous worker's subscription so its items stop reaching this control.
            if (_workerDisplay != null && _automationLogItemAddedBufferGuid != null)
            {
                _workerDisplay.Worker.UnSubscribeToLogItemAdded(_automationLogItemAddedBufferGuid.Value);
            }

            _workerDisplay = worker_Display;

            // Each call creates a new buffer whose action passes items one at a time to
            // Worker_LogItemAddedBufferAction.
            var buffer = BufferManager.Instance.CreateAllItemsBuffer<AutomationLogItemBase>(Worker_LogItemAddedBufferAction, _automationLogItemAddedBufferName, null);
            _automationLogItemAddedBufferGuid = _workerDisplay.Worker.SubscribeToLogItemAdded(buffer);

            // Add automation identifier
            ucAutomationHeader1.AutomationName = worker_Display.Worker.AutomationModel.Name;
            ucAutomationHeader1.AutomationDescription = worker_Display.Worker.AutomationModel.Description;

            swLogFilters.Filters.Clear();

            // Displays are stored as plain objects so one checklist can hold mixed types; the
            // filter code later tells them apart by type.
            var rules = worker_Display.ConditionDisplays.Cast<object>().ToList();
            var commands = worker_Display.ActionDisplays.Cast<object>().ToList();
            var alerts = worker_Display.NotificationsDisplays.Cast<object>().ToList();
            var filters = new Dictionary<string, List<object>>();
            
            var logLevels = new List<AutomationLogLevel>();
            // Debug is left out unless verbose logging is on, so with it off Debug items fail the
            // level check in AddLogItem and are removed in UpdateLogs.
            foreach(AutomationLogLevel level in Enum.GetValues(typeof(AutomationLogLevel)))
            {
                // Add any levels but the debug one
                if (level != AutomationLogLevel.Debug || AutomationManager.VerboseLoggingEnabled)
                {
                    logLevels.Add(level);
                }
            }
            filters.Add("Level", logLevels.Cast<object>().ToList());
            filters.Add("Automation Model", new List<object> {worker_Display});
            filters.Add("Conditions", rules);
            filters.Add("Actions", commands);
            filters.Add("Alerts", alerts);
            // Assigning the dictionary replaces the groups; the grid is then reloaded from the
            // worker's recent logs.
            swLogFilters.Filters = filters;
            UpdateLogs();
        }

        /// <summary>
        /// Detaches from the current worker and blanks the header and filters; UpdateLogs then
        /// empties the grid because _workerDisplay is null.
        /// </summary>
        private void Clear()
        {
            if (_workerDisplay != null && _automationLogItemAddedBufferGuid != null)
            {
                _workerDisplay.Worker.UnSubscribeToLogItemAdded(_automationLogItemAddedBufferGuid.Value);
            }
            _workerDisplay = null;

            // Add automation identifier
            ucAutomationHeader1.AutomationName = "";
            ucAutomationHeader1.AutomationDescription = "";

            swLogFilters.Filters.Clear();
            UpdateLogs();
        }

        /// <summary>
        /// Called by the buffer for each new item. ObjectDisposedException, which Invoke can raise
        /// once the control is disposed, is ignored; other errors are logged. A completed task is
        /// returned in every case.
        /// </summary>
        private Task Worker_LogItemAddedBufferAction(AutomationLogItemBase e)
        {
            try
            {
                AddLogItem(e);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception exc)
            {

                Loggers.Instance?.LoggerSync?.Error_UI(exc, "Worker_LogItemAddedBufferAction");
            }
            return Task.CompletedTask;
        }

        private void AddLogItem(AutomationLogItemBase automationLogItem)
        {
            if(InvokeRequired)
            {
                Invoke(new Action(() => 
                {
                    AddLogItem(automationLogItem);
                }));
                return;
            }

            // An item is shown only if its level and its source are both present in FilterList.
            if(!swLogFilters.FilterList.Contains(automationLogItem.LogLevel))
            {
                return;
            }

            // LoggedFrom is matched against the ID of a display of the type that fits the log
            // type; for example a Condition item with LoggedFrom 7 is shown only if an
            // AutomationCondition_Display whose Model.ID is 7 is in FilterList. Log types outside
            // these four cases skip the source check.
            switch(automationLogItem.AutomationLogType)
            {
                case AutomationLogType.Worker:
                {
                    if(!swLogFilters.FilterList.Where(x => x is AutomationWorker_Display).Cast<AutomationWorker_Display>()
                        .Any(x => x.Worker.AutomationModel.ID == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                }
                case AutomationLogType.Condition:
                {
                    if(!swLogFilters.FilterList.Where(x => x is AutomationCondition_Display).Cast<AutomationCondition_Display>()
                        .Any(x => x.Model.ID == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                }
                case AutomationLogType.Action:
                {
                    if(!swLogFilters.FilterList.Where(x => x is AutomationAction_Display).Cast<AutomationAction_Display>()
                        .Any(x => x.Model.ID == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                }
                case AutomationLogType.Notification:
                {
                    if(!swLogFilters.FilterList.Where(x => x is NotificationModel_Display).Cast<NotificationModel_Display>()
                        .Any(x => x.Model.ID == automationLogItem.LoggedFrom))
                    {
                        return;
                    }
                    break;
                }
            }

            // Inserted at the top to keep the newest-first order that UpdateLogs produces.
            _logItems.Insert(0, automationLogItem);
        }

        private void UpdateLogs()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateLogs));
                return;
            }

            // Cleared first so that a null worker leaves an empty grid.
            _logItems.Clear();

            if (_workerDisplay == null)
            {
                return;
            }

            var filters = swLogFilters.FilterList;
            var automationLogItems = new List<AutomationLogItemBase>();

            // Collects from the four recent-log collections, taking for each selected display the
            // entries whose LoggedFrom equals its ID; level entries match none of these types and
            // add nothing here.
            foreach (var filter in filters)
            {
                if (filter is AutomationWorker_Display worker)
                {
                    automationLogItems.AddRange(
                        _workerDisplay.Worker.RecentAutomationWorkerLogs
                            .Where(x => x.LoggedFrom == worker.Worker.AutomationModel.ID)
                    );
                }

                if (filter is AutomationCondition_Display conditionDisplay)
                {
                    automationLogItems.AddRange(
                        _workerDisplay.Worker.RecentConditionWorkerLogs
                            .Where(x => x.LoggedFrom == conditionDisplay.Model.ID)
                    );
                }

                if (filter is AutomationAction_Display tradeAction)
                {
                    automationLogItems.AddRange(
                        _workerDisplay.Worker.RecentActionWorkerLogs
                            .Where(x => x.LoggedFrom == tradeAction.Model.ID)
                    );
                }

                if (filter is NotificationModel_Display alert)
                {
                    automationLogItems.AddRange(
                        _workerDisplay.Worker.RecentNotificationWorkerLogs
                            .Where(x => x.LoggedFrom == alert.Model.ID)
                    );
                }
            }

            // Removes items of every level absent from FilterList; for example, if only Error is
            // present, items of all other levels are dropped.
            foreach(AutomationLogLevel logLevel in Enum.GetValues(typeof(AutomationLogLevel)))
            {
                if (!swLogFilters.FilterList.Contains(logLevel))
                {
                    automationLogItems = automationLogItems.Where(x => x.LogLevel != logLevel).ToList();
                }
            }

            // Sorted newest first by LogEntryUtc, the same order AddLogItem keeps with Insert(0).
            foreach (var item in automationLogItems.OrderByDescending(x => x.LogEntryUtc))
            {
                _logItems.Add(item);
            }
        }

        private void swFilters_FilterListChanged(object sender, EventArgs e)
        {
            try
            {
                UpdateLogs();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swFilters_FilterListChanged");
            }

        }

        /// <summary>
        /// Reloads the grid when an item is checked, logging any error instead of throwing.
        /// </summary>
        private void swCheckListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                UpdateLogs();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swCheckListBox1_ItemCheck");
            }

        }

        private void dgvLog_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Ignores clicks from anything other than a grid, on the header row (RowIndex -1),
                // or on rows not bound to a log item.
                if (sender is not DataGridView dgv)
                {
                    return;
                }

                if (e.RowIndex < 0)
                {
                    return;
                }

                if (dgv.Rows[e.RowIndex].DataBoundItem is not AutomationLogItemBase logItem)
                {
                    return;
                }

                // Opens a new detail window if none exists or the last one was disposed, otherwise
                // brings the existing one forward; either way its text is replaced with the
                // clicked item's ToString.
                if (_frmLogDetail == null || _frmLogDetail.IsDisposed)
                {
                    _frmLogDetail = new frmSWLogDetail();
                    _frmLogDetail.Show();
                }
                else
                {
                    _frmLogDetail.BringToFront();
                }

                _frmLogDetail.LogMessage = logItem.ToString();
            }
            catch (Exception ex)
            {

                Loggers.Instance?.LoggerSync?.Error_UI(ex, "dgvLog_CellMouseDoubleClick");
            }
        }
    }
}
