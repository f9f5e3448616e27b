/*
 * Shows every automation known to the automation manager as a row in an owner-drawn grid, with a
 * detail panel beside it and menu actions that enable, disable, edit, clone, run or delete
 * automations. Rows are display objects held twice: in the sortable list bound to the grid, and in
 * a dictionary keyed by automation id, and the two are kept in step. UpdateAutomationWorkers
 * brings them in line with the manager. It runs on load, on buffered manager events, on per-worker
 * snapshot and action-start events, on exchange load progress and every five seconds, and a
 * one-slot semaphore drops any refresh that overlaps a running one. Column widths and the splitter
 * position are saved in user settings under the form's name, and Dispose removes every
 * subscription made here.
 */
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Engine.Automations.Conditions;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using WeifenLuo.WinFormsUI.Docking;
using static MITEVEX.Engine.Automations.AutomationManager;
using Sandwich.CustomControls;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using Sandwich.CustomControls.SortableBindingList;
using System.ComponentModel;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// A dockable tab whose layout, built in InitializeComponent, puts the grid panel in the fill
    /// area and docks the splitter and the insight panel to the right; GetTabIcon supplies the tab
    /// image.
    /// </summary>
    public class frmAutomationStation : DockContent, IIconProvider
    {
        /// <summary>
        /// Pairs a grid column with a sort direction and the label shown in the sort drop-down, so
        /// choosing an entry can be handed straight to the grid's Sort.
        /// </summary>
        private class ColumSortMode
        {
            public ColumSortMode(DataGridViewTextBoxColumn column, string contextMenuString, ListSortDirection sortDirection)
            {
                Column = column;
                ContextMenuString = contextMenuString;
                SortDirection = sortDirection;
            }
            public DataGridViewTextBoxColumn Column { get; set; }
            public string ContextMenuString { get; set; }
            public ListSortDirection SortDirection { get; set; }
            /// <summary>
            /// Returns the label so the drop-down, or anything else that falls back to ToString,
            /// shows the menu text and not the type name.
            /// </summary>
            public override string ToString()
            {
                return ContextMenuString;
            }
        }
        /// <summary>
        /// Names passed to the buffer manager for each buffer this form creates, all prefixed with
        /// the form name; several per-worker buffers share the snapshot and action-start names.
        /// </summary>
        const string _automationManagerReadyStateChangedBufferName = nameof(frmAutomationStation) + "|AutomationReadyStateChanged";
        const string _automationManagerWorkerAddedOrRemovedBufferName = nameof(frmAutomationStation) + "|AutomatioWorkerAddedOrRemoved";
        const string _automationManagerConditionsMetStateChangedBufferName = nameof(frmAutomationStation) + "|AutomationConditionsMetStateChanged";
        const string _automationWorderSnapshotAddedBufferName = nameof(frmAutomationStation) + "|AutomationWorkerSnapshot";
        const string _startingAutomationActionstBufferName = nameof(frmAutomationStation) + "|StartingAutomationActionst";
        /// <summary>
        /// Guids returned by the manager's subscribe calls, kept so Dispose can unsubscribe; a null
        /// guid means the subscription was never made, for example when Load failed early.
        /// </summary>
        Guid? _automationManagerReadStateChangedBufferGuid = null;
        Guid? _automationManagerWorkerAddedOrRemovedBufferGuid = null;
        Guid? _automationManagerConditionsMetStateChangedBufferGuid = null;
        /// <summary>
        /// Set in Load. Until then UpdateAutomationWorkers returns without doing anything, and the
        /// delete handlers do nothing.
        /// </summary>
        AutomationManager? _manager = null;
        /// <summary>
        /// The grid's DataSource. Its members are the same instances as the values in _workers, and
        /// a row only leaves it when its id also leaves _workers.
        /// </summary>
        private swSortableBindingList<AutomationWorker_Display> _displayWorkerModels = new();
        /// <summary>
        /// Maps automation id to its display object, so a refresh can find an existing row without
        /// scanning the grid.
        /// </summary>
        private Dictionary<Guid, AutomationWorker_Display> _workers = new();
        /// <summary>
        /// The cell under the mouse, tracked only for the image column and the "Button" column;
        /// CellPainting reads it to draw a lighter hover box.
        /// </summary>
        int? _hoverRowIndex = null;
        int? _hoverColumnIndex = null;

        /// <summary>
        /// Font for the percentage label drawn at the end of the Distance chart.
        /// </summary>
        Font _distanceFont = new Font("Segoe UI", 8);
        /// <summary>
        /// Options-column icon, tinted to the grid fore color. SetColors rebuilds it on theme
        /// change, and CellFormatting hands it out as the image cell's value.
        /// </summary>
        private Image _ellipse = ThemeIcons.ChangeColor(Properties.Resources.VerticleElipsis_White, ThemeColors.DGV_ForeColor);
        /// <summary>
        /// Count 1 and used only with WaitAsync(0), so a refresh that arrives while another is in
        /// progress is dropped, not queued; the next event or the five-second loop picks up the
        /// change.
        /// </summary>
        private SemaphoreSlim _updateAutomationsSemaphore = new SemaphoreSlim(1);
        public frmAutomationStation()
        {
            InitializeComponent();
            // Only the columns built below are shown; each binds to a display-object property
            // through its DataPropertyName.
            dgvAutomationStation.AutoGenerateColumns = false;

            // The settings dictionary is keyed by form name and holds a pair of column widths by
            // header text and splitter position. A missing entry falls back to null widths and
            // splitter 0, meaning use the defaults.
            var tuple = Sandwich.Forms.UserSettings.Instance.WinformGridViewSettingsAndSplitterDistance;
            var colPropsAndSpliterWidth = tuple.TryGetValue(nameof(frmAutomationStation), out var val) ? val : (columnWidths: null, splitterWidth: 0);
            var ColumnWidths = colPropsAndSpliterWidth.Item1;
            // Returns the saved width for a header text, else the default. With saved widths
            // {"Name": 220}, Name gets 220 and Conditions keeps its default of 150.
            int getColWidth(string headerText, int defaultWidth)
            {
                int width = defaultWidth;
                return (ColumnWidths == null || !ColumnWidths.TryGetValue(headerText, out width))
                    ? defaultWidth
                    : width;
            }

            // Header texts double as keys for the saved widths and as the switch values that
            // CellPainting, CellFormatting and the mouse handlers test ("Button", "Distance"), so
            // renaming a header changes behaviour there too.
            var nameColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Name",
                Name = "colname",
                DataPropertyName = "Name",
                Width = getColWidth("Name", 100),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };

            var conditionsColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Conditions",
                Name = "colConditions",
                DataPropertyName = "Conditions",
                Width = getColWidth("Conditions", 150),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };

            // Bound to the snapshot list, not to a text value. CellPainting draws this cell as a
            // small distance chart, so its text is never shown.
            var conditionDistanceColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Distance",
                Name = "colConditionDistance",
                DataPropertyName = "TriggerWorkerSnapshots",
                Width = getColWidth("Distance", 100),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };

            var actionColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Actions",
                Name = "colActions",
                DataPropertyName = "Actions",
                Width = getColWidth("Actions", 150),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };

            var alertColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Alerts",
                Name = "colAlerts",
                DataPropertyName = "Alerts",
                Width = getColWidth("Alerts", 100),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
            };

            // The description, trigger, enabled, expiry and last-execution columns start hidden.
            // They are still real columns, so the sort drop-down can sort by description, enabled,
            // expiry and last execution.
            var descriptionColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Description",
                Name = "colDescription",
                DataPropertyName = "Description",
                Width = getColWidth("Description", 150),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                Visible = false
            };

            var repetitionColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Trigger",
                Name = "colRepetition",
                DataPropertyName = "Repetition",
                Width = getColWidth("Trigger", 100),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                Visible = false
            };

            var enabledColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Enabled",
                Name = "colEnable",
                DataPropertyName = "Enabled",
                Width = getColWidth("Enabled", 100),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                Visible = false
            };

            var expiryColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Expiry",
                Name = "colExpiry",
                DataPropertyName = "ExpiryUTC",
                Width = getColWidth("Expiry", 100),
                Visible = false
            };

            var lastExecutionColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Last Execution",
                Name = "colLastExecutionUTC",
                DataPropertyName = "LastExecutionUTC",
                Width = getColWidth("Last Execution", 100),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                Visible = false
            };

            // A text column painted like a button. CellFormatting colours it from the row's button
            // state, and a left click in it runs RunButtonAction with that state.
            var btnColumn = new DataGridViewTextBoxColumn()
            {
                HeaderText = "Button",
                Name = "colButton",
                DataPropertyName = "Button",
                Width = getColWidth("Button", 75),
                DefaultCellStyle = new DataGridViewCellStyle()
                {
                    Alignment = DataGridViewContentAlignment.MiddleCenter,
                    Font = new Font("Segoe UI", 9, FontStyle.Bold),
                    WrapMode = DataGridViewTriState.True,
                }
            };

            // Image column with no bound property. CellFormatting supplies the ellipsis icon as
            // its value, and a click on it opens the options menu.
            var optionsCol = new DataGridViewImageColumn()
            {
                HeaderText = "",
                Name = "colOptions",
                Resizable = DataGridViewTriState.True,
                SortMode = DataGridViewColumnSortMode.Automatic,
                Width = getColWidth("Options", 50),
            };

            // The order of this array is the left-to-right order of the columns in the grid.
            dgvAutomationStation.Columns.AddRange(new DataGridViewColumn[] { nameColumn, descriptionColumn, conditionsColumn, conditionDistanceColumn, repetitionColumn, actionColumn, alertColumn, enabledColumn, expiryColumn, lastExecutionColumn, btnColumn, optionsCol });
            // The binding is set only after all columns exist, so every bound property lands in a
            // column defined above and none are generated.
            dgvAutomationStation.DataSource = _displayWorkerModels;

            // Tells the drop-down to show each entry's ContextMenuString property.
            ddmSorting.DisplayMember = typeof(ColumSortMode).GetProperty(nameof(ColumSortMode.ContextMenuString));
            // The first entry, name ascending, is the default; Load applies it by calling the
            // selection handler directly.
            var firstSortItem = new ColumSortMode(nameColumn, "Name - Ascending", ListSortDirection.Ascending);
            ddmSorting.Add(firstSortItem);
            ddmSorting.Add(new ColumSortMode(nameColumn, "Name - Descending", ListSortDirection.Descending));
            ddmSorting.Add(new ColumSortMode(descriptionColumn, "Description - Ascending", ListSortDirection.Ascending));
            ddmSorting.Add(new ColumSortMode(descriptionColumn, "Description - Descending", ListSortDirection.Descending));
            // The Enabled entry sorts descending only, with no ascending counterpart in the list.
            ddmSorting.Add(new ColumSortMode(enabledColumn, "Enabled", ListSortDirection.Descending));
            ddmSorting.Add(new ColumSortMode(lastExecutionColumn, "Last Execution - Newest First", ListSortDirection.Descending));
            ddmSorting.Add(new ColumSortMode(expiryColumn, "Expiry - Newest First", ListSortDirection.Descending));
            ddmSorting.SelectedItem = firstSortItem;

            // A saved position of 0 (the fallback) leaves the designer's splitter position in
            // place.
            if (colPropsAndSpliterWidth.Item2 > 0)
            {
                splitter1.SplitPosition = colPropsAndSpliterWidth.Item2;
            }

            // Double buffering is switched on for the grid, because every data cell is drawn by
            // hand in CellPainting.
            Utils.SetDataGridDoubleBuffered(dgvAutomationStation);
            SetColors();
            // Removed again in Dispose, and only when disposing is true.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Exchange load progress starts a full refresh; Dispose unsubscribes the same handler.
            WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
        }

        public Icon GetTabIcon()
        {
            return Utils.IconFromImage(Properties.Resources.Shuttle_White_12);
        }

        /// <summary>
        /// Applies the current theme. The grid settings after the theme helper calls (row height,
        /// wrap mode, hidden headers, single selection) come later, so they take precedence over
        /// whatever those helpers assign to the same properties.
        /// </summary>
        private void SetColors()
        {
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeaderDatagrid);
            ThemeDGV.ApplyColorSchemeToDGV(dgvAutomationStation, false);
            dgvAutomationStation.Columns["colButton"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvAutomationStation.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            // The icon is rebuilt here so the options column follows the new fore color after a
            // theme change.
            _ellipse = ThemeIcons.ChangeColor(Properties.Resources.VerticleElipsis_White, ThemeColors.DGV_ForeColor);
            ThemeCMS.ApplyToolstripTheme(cmsOptions, ThemeStyleOption.StyleOptionOne);
            BackColor = ThemeColors.AlgoMetrics_BackColor;
            // 44 pixels fit the two text lines that DrawImageAndText lays out: 6 padding, a
            // 14-pixel header line, then the main text.
            dgvAutomationStation.RowTemplate.Height = 44;
            pnlSorting.BackColor = ThemeColors.DGV_BackColor;
            splitter1.BackColor = ThemeColors.AlgoMetrics_BackColor;
            // Headers are hidden because each cell draws its own header line through
            // AutomationDisplayItem.
            dgvAutomationStation.ColumnHeadersVisible = false;
            dgvAutomationStation.MultiSelect = false;
        }

        /// <summary>
        /// An async void event handler, so every exception is caught and logged, and a failure of
        /// the logger itself is swallowed so nothing escapes onto the UI thread.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Subscribes to the manager's three buffered events, builds a row for every model
        /// overview, applies the default sort, runs a first refresh and starts the five-second
        /// loop.
        /// </summary>
        private async void frmAutomationStation_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Attached here, after the constructor has set every width, so those initial
                // assignments do not trigger a settings save.
                dgvAutomationStation.ColumnWidthChanged += DgvAutomationStation_ColumnWidthChanged;
                _manager = WinFormsServiceProvider.AutomationManager;
                // Each manager handler ignores its argument and runs a full refresh, so one
                // delivered item is enough to catch up; the 100 ms pause after each run limits how
                // often a burst of events repaints the grid.
                var automationReadyStateChangedBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<AutomationWorkerReadyStateChangedParams>(
                    Manager_AutomationReadyStateChangedBufferAction,
                    millisecondDelayAfterEachRunAction: 100,
                    _automationManagerReadyStateChangedBufferName);
                _automationManagerReadStateChangedBufferGuid = _manager.SubscribeToAutomationReadyStateChanged(automationReadyStateChangedBuffer);

                var automationsWorkerAddedOrRemovedBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(
                    Manager_AutomationsWorkerAddedOrRemovedBufferAction,
                    millisecondDelayAfterEachRunAction: 100,
                    _automationManagerWorkerAddedOrRemovedBufferName);
                _automationManagerWorkerAddedOrRemovedBufferGuid = _manager.SubscribeToAutomationWorkerAddedOrRemoved(automationsWorkerAddedOrRemovedBuffer);

                var automationConditionsMetStateChangedBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(
                    Manager_AutomationConditionsMetStateChangedBufferAction,
                    millisecondDelayAfterEachRunAction: 100,
                    _automationManagerConditionsMetStateChangedBufferName);
                _automationManagerConditionsMetStateChangedBufferGuid = _manager.SubscribeToAutomationConditionsMetStateChanged(automationConditionsMetStateChangedBuffer);


                // Rows are created from overviews, which may describe automations whose workers
                // are not loaded yet; such rows have a null Worker until UpdateAutomationWorkers
                // attaches one.
                foreach (var modelOverview in _manager.AutomationModelOverviews)
                {
                    var automationDisplay = new AutomationWorker_Display();

                    automationDisplay.Initialize(modelOverview);

                    // A duplicate AutomationID makes this Add throw. The catch below then logs it
                    // and skips the rest of Load, including the sort, the first refresh and the
                    // loop.
                    _workers.Add(modelOverview.AutomationID, automationDisplay);

                    _displayWorkerModels.Add(automationDisplay);
                }
                // The handler is called directly so the default sort applies before the first
                // refresh.
                ddmSorting_SelectedItemChanged(ddmSorting, new EventArgs());

                await UpdateAutomationWorkers();

                // Discarded on purpose: the loop runs for the life of the form and handles its own
                // errors. Because it starts on the UI thread, its continuations resume there.
                _ = ForceUpdateLoop();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The progress details are not used; any exchange load change triggers a full refresh.
        /// </summary>
        private async Task Instance_OnSwExchangeLoadChanged(MITEVEX.Models.DTO.Private.SWExchangeLoadProgressDTO e)
        {
            try
            {
                await UpdateAutomationWorkers();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Refreshes every five seconds until the form is disposed. The error counter is never
        /// reset, so after the eleventh failure over the form's lifetime the loop logs a warning
        /// and stops for good.
        /// </summary>
        private async Task ForceUpdateLoop()
        {
            var delay = TimeSpan.FromSeconds(5);
            int exceptionCount = 0;
            while (!IsDisposed)
            {
                try
                {
                    if (IsDisposed) { break; }
                    await UpdateAutomationWorkers();
                    // The delay follows the update, so a slow refresh lengthens the gap between
                    // runs, not shortens it.
                    await Task.Delay(delay);
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.Logger.LogDebugMessageOnce($"There was an error in the ForceUpdateLoop on the automation station. Exception: {ex.Message}");

                    exceptionCount++;
                    if (exceptionCount > 10)
                    {
                        await WinFormsServiceProvider.Logger.Warn("There were multiple errors in the ForceUpdateLoop. The loop will stop running now");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Brings rows in line with the manager: attaches newly loaded workers, updates each row,
        /// adds rows for new loaded workers, removes rows for automations no longer listed, then
        /// re-sorts. When addDistance is true, every row still listed also records a distance
        /// point.
        /// </summary>
        private async Task UpdateAutomationWorkers(bool addDistance = false)
        {
            // Grid and binding list must change on the UI thread, so the call is re-sent there.
            // The inner task is not awaited, so this call returns without waiting for that refresh
            // to finish.
            if (InvokeRequired)
            {
                Invoke(async () =>
                {
                    await UpdateAutomationWorkers(addDistance);
                });
                return;
            }

            // A zero timeout returns false at once if another refresh holds the slot, and this
            // call is dropped.
            if (!await _updateAutomationsSemaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                // This early return still runs the finally block, so the semaphore is released.
                if (_manager == null)
                {
                    return;
                }

                // Ids currently shown. Each id found among the overviews is removed below, so
                // whatever remains at the end belongs to automations the manager no longer lists.
                var existingWorkers = _displayWorkerModels.Select(x => x.AutomationId).ToList();
                var managerWorkers = _manager.AutomationsWorkers;

                foreach (var modelOverview in _manager.AutomationModelOverviews)
                {
                    AutomationWorker_Display? node;
                    // Null while the automation's worker is not loaded yet; such rows stay but
                    // cannot be updated.
                    var automationWorker = managerWorkers.Where(x => x.AutomationModel.Id == modelOverview.AutomationID).FirstOrDefault();
                    if (_workers.TryGetValue(modelOverview.AutomationID, out node))
                    {
                        // Attaches the worker once, to a row first built from an overview alone.
                        if (node.Worker == null && automationWorker != null)
                        {
                            node.Initialize(automationWorker);
                        }

                        if (automationWorker != null)
                        {
                            node.Update(automationWorker);

                            // If the updated row is the selected one, the selection handler runs
                            // again so the insight panel shows the fresh state.
                            if (dgvAutomationStation.SelectedRows.Count > 0 && dgvAutomationStation.SelectedRows[0].DataBoundItem == node)
                            {
                                dataGridView1_SelectionChanged(dgvAutomationStation, EventArgs.Empty);
                            }
                        }

                        // Set only by the snapshot-added and action-start handlers.
                        if (addDistance)
                        {
                            node.AddDistance();
                        }
                    }
                    else if (automationWorker != null)
                    {
                        node = new AutomationWorker_Display();
                        node.Initialize(automationWorker);
                        _workers.Add(modelOverview.AutomationID, node);
                        _displayWorkerModels.Add(node);
                    }

                    // Per-worker subscriptions are made once per row; the stored guid both blocks
                    // a second subscription and lets removal and Dispose undo it. Snapshot events
                    // use an all-items buffer, and action starts use a last-item buffer with a 200
                    // ms pause.
                    if (node?.Worker != null && node.AutomationWorkerSnapshotAddedBufferGuid == null)
                    {
                        var automationWorkerSnapshotAddedBuffer =
                            WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<MITEVEX.Engine.Automations.Conditions.ConditionStateSnapshotAddedEventArgs>(
                                AutomationSnapshotAddedBufferAction,
                                name: _automationWorderSnapshotAddedBufferName);
                        node.AutomationWorkerSnapshotAddedBufferGuid = node.Worker.SubscribeToAutomationSnapshotAdded(automationWorkerSnapshotAddedBuffer);
                    }
                    if (node?.Worker != null && node.StartingAutomationActionstBufferGuid == null)
                    {
                        var startingAutomationActionsBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(StartingAutomationActionsBufferAction, 200, _startingAutomationActionstBufferName);
                        node.StartingAutomationActionstBufferGuid = node.Worker.SubscribeToStartingAutomationActions(startingAutomationActionsBuffer);
                    }

                    existingWorkers.Remove(modelOverview.AutomationID);
                }

                // Stale rows leave both collections and drop their worker subscriptions, so events
                // from a removed automation no longer start refreshes.
                foreach (var staleWorkerId in existingWorkers)
                {
                    if (_workers.TryGetValue(staleWorkerId, out var staleWorker))
                    {
                        _workers.Remove(staleWorkerId);
                        _displayWorkerModels.Remove(staleWorker);

                        if (staleWorker.Worker != null && staleWorker.AutomationWorkerSnapshotAddedBufferGuid != null)
                        {
                            staleWorker.Worker.UnSubscribeToAutomationSnapshotAdded(staleWorker.AutomationWorkerSnapshotAddedBufferGuid.Value);
                        }
                        if (staleWorker.Worker != null && staleWorker.StartingAutomationActionstBufferGuid != null)
                        {
                            staleWorker.Worker.UnSubscribeToStartingAutomationActions(staleWorker.StartingAutomationActionstBufferGuid.Value);
                        }
                    }
                }

                // Rows were updated or added, so the chosen sort is applied again; the handler
                // also restores the selected row.
                ddmSorting_SelectedItemChanged(ddmSorting, new EventArgs());
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.Logger.Error_UI(e);
            }
            finally
            {
                // Released in finally so a failure or an early return cannot leave the slot taken,
                // which would block every later refresh.
                _updateAutomationsSemaphore.Release();
            }
        }

        /// <summary>
        /// A new condition snapshot refreshes with addDistance set, so each listed row also records
        /// a distance point.
        /// </summary>
        private async Task AutomationSnapshotAddedBufferAction(ConditionStateSnapshotAddedEventArgs arg)
        {
            try
            {
                await UpdateAutomationWorkers(true);
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.Logger.Error_UI(e);
            }
        }

        /// <summary>
        /// Actions starting on a worker also refresh with addDistance set.
        /// </summary>
        private async Task StartingAutomationActionsBufferAction(EmptyBufferType arg)
        {
            try
            {
                await UpdateAutomationWorkers(true);
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.Logger.Error_UI(e);
            }
        }

        /// <summary>
        /// Ready-state changes only start a plain refresh; the parameters are not read.
        /// </summary>
        private async Task Manager_AutomationReadyStateChangedBufferAction(AutomationWorkerReadyStateChangedParams e)
        {
            try
            {
                await UpdateAutomationWorkers();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// A change in whether conditions are met starts a plain refresh.
        /// </summary>
        private async Task Manager_AutomationConditionsMetStateChangedBufferAction(EmptyBufferType e)
        {
            try
            {
                await UpdateAutomationWorkers();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// A worker added or removed in the manager starts a refresh, which adds or drops the
        /// matching row.
        /// </summary>
        private async Task Manager_AutomationsWorkerAddedOrRemovedBufferAction(EmptyBufferType e)
        {
            try
            {
                await UpdateAutomationWorkers();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Opens the add dialog modally and starts the new automation only on OK. The new row is
        /// not added here; it arrives through the refresh that the manager's worker-added event or
        /// the loop starts.
        /// </summary>
        private async void btnAddAutomation_Click(object sender, EventArgs e)
        {
            try
            {
                using (frmAddAutomation frm = new(frmAddAutomation.FormAddAutomationType.Add))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        await frm.AutomationWorker.StartAutomationProcesses();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Collects every worker in a terminal state and sends them through the same warning and
        /// removal path as Delete.
        /// </summary>
        private async void btnDeleteComplete_Click(object sender, EventArgs e)
        {
            try
            {
                if (_manager == null)
                {
                    return;
                }

                var workers = _manager.AutomationsWorkers.Where(x => x.IsInTerminalState()).ToList();
                await TryStopAndRemoveAutomations(_manager, workers);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Fills the top 45 pixels of the splitter, the height of the header panel, with a darker
        /// shade of the header color, so the header band runs across the splitter.
        /// </summary>
        private async void splitter1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var splitter = sender as Splitter;
                if (splitter == null)
                {
                    return;
                }

                e.Graphics.FillRectangle(new SolidBrush(ThemeColors.ShiftColor(ThemeColors.HP_BackColor, -25)), new Rectangle(0, 0, splitter.Width, 45));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Feeds the selected row's display object to the insight panel, or clears the panel when
        /// there is no single usable row.
        /// </summary>
        private async void dataGridView1_SelectionChanged(object sender, System.EventArgs e)
        {
            try
            {
                var dgv = sender as DataGridView;
                if (dgv == null)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                    return;
                }

                // When rows exist but none is selected, the last row is selected. That raises this
                // event again, and the nested call fills the panel, so this call returns.
                if (dgv.SelectedRows.Count == 0 && dgv.Rows.Count > 0)
                {
                    dgv.Rows[dgv.Rows.GetLastRow(DataGridViewElementStates.None)].Selected = true;
                    return;
                }
                else if (dgv.SelectedRows.Count == 0)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                    return;
                }
                else if (dgv.SelectedRows.Count != 1)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                    return;
                }

                var interComponent = dgv.SelectedRows[0].DataBoundItem;
                if (!(interComponent is AutomationWorker_Display displayWorker))
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                    return;
                }

                // A row whose worker is not loaded clears the panel and asks the manager to load
                // that automation first. When it loads, the next refresh attaches the worker and,
                // for the selected row, calls this handler again.
                if (displayWorker.Worker == null)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                    _manager!.PrioritiseLoadingOfAutomation(displayWorker.AutomationId);
                    return;
                }

                await ucAutomationInsight1.SetAutomationWorker(displayWorker);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws every data cell by hand. Image and "Button" cells get the standard content plus a
        /// hover box, "Distance" gets a chart, and other cells draw the AutomationDisplayItem they
        /// hold as a header line and a main line.
        /// </summary>
        private async void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) { return; }
                var dgv = sender as DataGridView;
                if (dgv == null) { return; }

                var col = dgv.Columns[e.ColumnIndex];
                var headerText = col.HeaderText;

                AutomationWorker_Display worker = dgv.Rows[e.RowIndex].DataBoundItem as AutomationWorker_Display;
                if (worker == null) { return; }

                var cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // Standard background and content, with an extra box when this is the hovered
                // cell: the cell shrunk by 5 pixels on each side and filled with the row's back
                // color shifted by 20.
                if (cell is DataGridViewImageCell || headerText == "Button")
                {
                    e.PaintBackground(e.ClipBounds, true);
                    if (_hoverRowIndex != null && _hoverColumnIndex != null && e.RowIndex == _hoverRowIndex & e.ColumnIndex == _hoverColumnIndex)
                    {
                        var paintCellRect = new Rectangle(e.CellBounds.Location, e.CellBounds.Size);
                        paintCellRect.Inflate(-5, -5);
                        var backColor = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? ThemeColors.DGV_SelectionBackColor : ThemeColors.DGV_BackColor;
                        e.Graphics.FillRectangle(new SolidBrush(ThemeColors.ShiftColor(backColor, 20)), paintCellRect);
                    }

                    e.PaintContent(e.CellBounds);
                    e.Handled = true;
                    return;
                }
                e.PaintBackground(e.ClipBounds, true);
                // Uses the last 30 snapshots that have a distance. Time maps to x across the inner
                // width less 40 pixels, which is kept free for the label, and distance maps to y
                // from 0 at the bottom to the chart maximum at the top.
                if (headerText == "Distance")
                {
                    var ItemsToInclude = 30;
                    var RelevantConditions = worker.TriggerWorkerSnapshots.Where(x => x.Distance != null).TakeLast(ItemsToInclude).ToList();
                    if (!RelevantConditions.Any())
                    {
                        e.Handled = true;
                        return;
                    }

                    var Padding = 5;
                    var TotalRect = e.CellBounds;
                    TotalRect.Inflate(-Padding, -Padding);
                    // Example: a 210-pixel cell shrinks to 200 after the 5-pixel padding, then to
                    // 160 for the line, with the label using the remaining 40.
                    TotalRect.Width -= 40;

                    long FirstSnapShotTime = RelevantConditions.Min(x => x.SnapShotTime).Ticks;
                    long LastSnapShotTime = RelevantConditions.Max(x => x.SnapShotTime).Ticks;
                    // With all snapshots at one time, the time range would be zero and every x a
                    // division by zero, so nothing beyond the background is drawn.
                    if (LastSnapShotTime == FirstSnapShotTime)
                    {
                        e.Handled = true;
                        return;
                    }
                    float TimeRange = LastSnapShotTime - FirstSnapShotTime;

                    // 5% headroom above the largest distance. Example: largest 0.20 gives Max
                    // 0.21; a 34-pixel-high area puts a 0.10 point about 18 pixels below the top,
                    // and a snapshot halfway through the time range at x plus 80 of 160.
                    float Max = (float)RelevantConditions.Max(x => x.Distance ?? 0) * 1.05f;
                    float Min = 0;
                    float ValueRange = Max - Min;

                    var Points = new List<PointF>();
                    for (int i = 0; i < RelevantConditions.Count; i++)
                    {
                        if (ValueRange != 0)
                        {
                            // Normal case: x scaled by elapsed ticks, y measured down from Max so
                            // larger distances sit higher.
                            Points.Add(new PointF(TotalRect.X + (TotalRect.Width * (RelevantConditions[i].SnapShotTime.Ticks - FirstSnapShotTime) / TimeRange), TotalRect.Y + (TotalRect.Height * (Max - (float)RelevantConditions[i].Distance!.Value) / ValueRange)));
                        }
                        else if (Min == 0 && Max == 0)
                        {
                            // All distances zero make Max and the value range zero; the points are
                            // then placed on the bottom edge instead of dividing by zero.
                            Points.Add(new PointF(TotalRect.X + (TotalRect.Width * (RelevantConditions[i].SnapShotTime.Ticks - FirstSnapShotTime) / TimeRange), TotalRect.Y + TotalRect.Height));
                        }
                        else
                        {
                            Points.Add(new PointF(TotalRect.X + (TotalRect.Width * (RelevantConditions[i].SnapShotTime.Ticks - FirstSnapShotTime) / TimeRange), TotalRect.Y + (TotalRect.Height * (0.5f))));
                        }
                    }

                    // The newest point and its snapshot place and fill the label after the chart.
                    var point = Points.Last();
                    var data = RelevantConditions.Last();

                    // A line needs at least two points; with one point only the label is drawn.
                    if (Points.Count > 1)
                    {
                        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        var color = worker.GetStatusColor();
                        if (col.Index == e.ColumnIndex)
                        {
                            try
                            {
                                e.Graphics.DrawLines(new Pen(color, 1), Points.ToArray());
                            }
                            catch (Exception ex)
                            {
                                throw;
                            }
                            // Two corner points close the polygon down to the bottom edge; the
                            // fill uses tension 0 (straight edges) and the status color at alpha
                            // 30.
                            Points.Add(new PointF(point.X, TotalRect.Bottom));
                            Points.Add(new PointF(TotalRect.Left, TotalRect.Bottom));
                            e.Graphics.FillClosedCurve(new SolidBrush(Color.FromArgb(30, color)), Points.ToArray(), System.Drawing.Drawing2D.FillMode.Alternate, 0);
                        }
                        else
                        {
                            e.Handled = true;
                            return;
                        }
                        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                    }

                    // More decimals for smaller distances: below 0.01 uses two (0.0034 shows as
                    // 0.34%), below 0.05 uses one (0.03 shows as 3.0%), otherwise none (0.12 shows
                    // as 12%).
                    var format = "P0";

                    if (data.Distance < new decimal(0.01))
                    {
                        format = "P2";
                    }
                    else if (data.Distance < new decimal(0.05))
                    {
                        format = "P1";
                    }

                    // The label sits at the newest point, pulled left so it starts at least 40
                    // pixels before the right edge and up so it starts at least 20 pixels above
                    // the bottom.
                    TextRenderer.DrawText(e.Graphics, $"{data.Distance!.Value.ToString(format)}", _distanceFont, new Point(Math.Min(((e.CellBounds.X + e.CellBounds.Width) - 40), (int)point.X), Math.Min((int)point.Y, e.CellBounds.Y + e.CellBounds.Height - 20)), ThemeColors.DGV_ForeColor);

                    e.Handled = true;
                    return;
                }

                // Cells that do not hold an AutomationDisplayItem return without setting Handled,
                // so the grid paints them its own way over the background already drawn.
                var displayItem = cell.Value as AutomationDisplayItem;
                if (displayItem == null) { return; }

                void DrawImageAndText(AutomationDisplayItem displayItem)
                {
                    if (displayItem == null) { return; }

                    // An item with empty main text draws nothing, not even its header line.
                    if (string.IsNullOrEmpty(displayItem.MainText)) { return; }
                    var flags = TextFormatFlags.NoPadding | TextFormatFlags.WordEllipsis;
                    var padding = 6;
                    var NameRect = new Rectangle(e.CellBounds.Left + padding, e.CellBounds.Top + padding, e.CellBounds.Width - padding, 14);
                    var ValueRect = new Rectangle(e.CellBounds.Left + padding, NameRect.Bottom, e.CellBounds.Width - padding, e.CellBounds.Height - NameRect.Height - padding);

                    if (displayItem.HasImage)
                    {
                        NameRect.X += displayItem.Image?.Width ?? 16;
                        NameRect.Width -= displayItem.Image?.Width ?? 16;
                        ValueRect.X += displayItem.Image?.Width ?? 16;
                        ValueRect.Width -= displayItem.Image?.Width ?? 16;
                        if (displayItem.Image != null)
                        {
                            e.Graphics.DrawImage(displayItem.Image, new Point(e.CellBounds.X, e.CellBounds.Y + (e.CellBounds.Height - displayItem.Image.Height) / 2));

                        }
                    }
                    TextRenderer.DrawText(e.Graphics, displayItem.HeaderText, displayItem.HeaderFont, NameRect, displayItem.HeaderTextColor, flags);
                    TextRenderer.DrawText(e.Graphics, displayItem.MainText, displayItem.MainFont, ValueRect, displayItem.MainTextColor, flags);
                }

                DrawImageAndText(displayItem);
                e.Handled = true;
                return;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sets per-cell display values before painting: the ellipsis for the image column, the
        /// colour and bold font for the button text, and the item's tooltip.
        /// </summary>
        private async void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) { return; }
                var dgv = sender as DataGridView;
                if (dgv == null) { return; }

                AutomationWorker_Display? display = null;

                // A row lookup that throws IndexOutOfRangeException is treated as no row, and
                // formatting stops.
                try
                {
                    if (dgv.Rows[e.RowIndex].DataBoundItem is AutomationWorker_Display worker)
                    {
                        display = worker;
                    }
                }
                catch (IndexOutOfRangeException) { }

                if (display == null)
                {
                    return;
                }

                var col = dgv.Columns[e.ColumnIndex];
                var headerText = col.HeaderText;
                var colName = col.DataPropertyName;

                var cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // Cleared first, so a cell whose current item has no tooltip does not keep an
                // earlier one.
                cell.ToolTipText = string.Empty;

                if (cell is DataGridViewImageCell)
                {
                    // The options column has no bound property, so its image comes from here on
                    // every format.
                    e.Value = _ellipse;
                }
                if (headerText == "Button")
                {
                    var color = display.Button.Color;
                    // Fore and selection fore get the same button colour, so the colour does not
                    // change when the row is selected.
                    e.CellStyle.ForeColor = color;
                    e.CellStyle.SelectionForeColor = color;
                    e.CellStyle.Font = new Font(e.CellStyle.Font.FontFamily, 9, FontStyle.Bold);
                }
                var displayItem = cell.Value as AutomationDisplayItem;
                if (displayItem == null) { return; }

                if (!string.IsNullOrEmpty(displayItem.ToolTipText))
                {
                    cell.ToolTipText = displayItem.ToolTipText;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws a 1-pixel line in the form background color along the bottom of each row, which
        /// works as a row separator.
        /// </summary>
        private async void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }
                if (!(sender is DataGridView dataGridView1))
                {
                    return;
                }
                e.Graphics.DrawLine(new Pen(ThemeColors.AlgoMetrics_BackColor), e.RowBounds.Left, e.RowBounds.Bottom - 1, e.RowBounds.Right, e.RowBounds.Bottom - 1);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// A right click selects the row and opens the options menu at the cursor. A left click on
        /// the button column runs the button's action. Any other click ends here, except in the
        /// image column, where it opens the menu.
        /// </summary>
        private async void dataGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                var dgv = sender as DataGridView;
                if (dgv == null) { return; }

                AutomationWorker_Display worker = dgv.Rows[e.RowIndex].DataBoundItem as AutomationWorker_Display;
                if (worker == null) { return; }

                var col = dgv.Columns[e.ColumnIndex];
                var headerText = col.HeaderText;
                if (e.Button == MouseButtons.Right)
                {
                    dgv.Rows[e.RowIndex].Selected = true;
                    cmsOptions.Show(System.Windows.Forms.Cursor.Position);
                    return;
                }
                if (e.Button == MouseButtons.Left)
                {
                    if (headerText == "Button")
                    {
                        await RunButtonAction(_manager, worker, worker.Button.Value);
                        return;
                    }
                }
                if (!(dgv.Columns[e.ColumnIndex] is DataGridViewImageColumn))
                {
                    return;
                }
                cmsOptions.Show(System.Windows.Forms.Cursor.Position);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens a child form keyed by the automation id, with the display object passed in. Clicks
        /// on the button column are ignored, and rows whose worker is not loaded open nothing.
        /// </summary>
        private async void dgvAutomationStation_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) { return; }
                var dgv = sender as DataGridView;
                if (dgv == null) { return; }
                var headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                if (headerText == "Button" || headerText == "Options") { return; }

                if (dgv.SelectedRows.Count != 1) { return; }
                var model = dgv.SelectedRows[0].DataBoundItem as AutomationWorker_Display;
                if (model == null) { return; }
                if (model.Worker == null) { return; }

                ChildFormManager.Instance.ShowChildForm(model.Worker.AutomationModel.Id, typeof(frmAutomationInsight), new object[] { model });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Records the hovered cell for the image and "Button" columns and repaints it. The stored
        /// cell is replaced only when both its row and its column differ from the current ones.
        /// Moving over any other column clears the record without repainting.
        /// </summary>
        private async void dataGridView1_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }
                if (e.ColumnIndex == -1)
                {
                    return;
                }
                var dataGridView = sender as DataGridView;
                if (dataGridView == null) { return; }
                var columnName = dataGridView.Columns[e.ColumnIndex].HeaderText;
                if (dataGridView.Columns[e.ColumnIndex] is DataGridViewImageColumn || columnName == "Button")
                {
                    if (e.RowIndex != _hoverRowIndex && e.ColumnIndex != _hoverColumnIndex)
                    {
                        _hoverRowIndex = e.RowIndex;
                        _hoverColumnIndex = e.ColumnIndex;
                        dgvAutomationStation.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    }
                    return;
                }
                _hoverRowIndex = null;
                _hoverColumnIndex = null;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Leaving an image or button cell clears the hover record and repaints that cell, so its
        /// hover box disappears.
        /// </summary>
        private async void dataGridView1_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }
                var dataGridView = sender as DataGridView;
                if (dataGridView == null) { return; }
                var columnName = dataGridView.Columns[e.ColumnIndex].HeaderText;
                if (dataGridView.Columns[e.ColumnIndex] is DataGridViewImageColumn || columnName == "Button")
                {
                    _hoverRowIndex = null;
                    _hoverColumnIndex = null;
                    dgvAutomationStation.InvalidateCell(e.ColumnIndex, e.RowIndex);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Handling this event replaces the grid's default data-error dialog with a log entry.
        /// </summary>
        private async void dgvAutomationStation_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(e.Exception);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Saves the width of every column, keyed by header text, together with the current
        /// splitter position, whenever any column width changes. Headers that share a text keep the
        /// width of the last such column.
        /// </summary>
        private void DgvAutomationStation_ColumnWidthChanged(object? sender, DataGridViewColumnEventArgs e)
        {
            if (sender is DataGridView dgv)
            {
                var tuple = Sandwich.Forms.UserSettings.Instance.WinformGridViewSettingsAndSplitterDistance;
                var dict = new Dictionary<string, int>();
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    dict[col.HeaderText] = col.Width;
                }
                tuple[nameof(frmAutomationStation)] = (dict, splitter1.SplitPosition);
                Sandwich.Forms.UserSettings.Instance.Save();
            }
        }

        /// <summary>
        /// Runs the action named by a row's button state, then waits 100 ms and updates the row
        /// from its worker so the new state shows. None and Error return without that update, as do
        /// a null manager and a row without a loaded worker.
        /// </summary>
        public static async Task RunButtonAction(AutomationManager? manager, AutomationWorker_Display worker, AutomationActionButtonValue Button)
        {
            if (manager == null)
            {
                return;
            }

            if (worker == null || worker.Worker == null)
            {
                return;
            }
            switch (Button)
            {
                case AutomationActionButtonValue.None:
                    return;
                case AutomationActionButtonValue.LoadAccounts:
                    await LoadRequiredAccounts(worker.Worker);
                    break;
                case AutomationActionButtonValue.Error:
                    return;
                case AutomationActionButtonValue.Delete:
                    // Delete goes through the same running-algorithm warning as the menu's Delete.
                    await TryStopAndRemoveAutomations(manager, new List<AutomationWorker>() { worker.Worker });
                    break;
                case AutomationActionButtonValue.Resume:
                // Resume and Enable share one path, which may ask the user to confirm before
                // starting.
                case AutomationActionButtonValue.Enable:
                    await ValidateAndStartAutomation(worker.Worker);
                    break;
                case AutomationActionButtonValue.Disable:
                    await worker.Worker.DisableAutomation();
                    break;
                case AutomationActionButtonValue.RunActions:
                    await worker.Worker.ForceRunActions();
                    break;
                default:
                    break;
            }
            await Task.Delay(100);
            worker.Update(worker.Worker);
        }

        /// <summary>
        /// Before removing, it looks through every start-algo action of the given workers for any
        /// result whose last known state is Running, stopping at the first one found. If there is
        /// one, the user must confirm, since removal leaves those algorithms running. Each
        /// automation's child form is closed before the manager removes the automation.
        /// </summary>
        private static async Task TryStopAndRemoveAutomations(AutomationManager manager, List<AutomationWorker> workers)
        {
            var proceed = false;
            foreach (var actionWorker in workers.SelectMany(x => x.GetActionWorkers()).ToList())
            {
                if (actionWorker is StartAlgoActionWorker startAlgoActionWorker &&
                    startAlgoActionWorker.StartAlgoActionModel.StartAlgoActionResults.Any())
                {
                    foreach (var item in startAlgoActionWorker.StartAlgoActionModel.StartAlgoActionResults.OrderBy(x => x.Value.LastKnownStateUpdated))
                    {
                        if (item.Value.LastKnownState == MITEVEX.Models.EngineModels.Algos.Execution.AlgorithmState.Running)
                        {
                            proceed = true;
                            break;
                        }
                    }
                }

                if (proceed)
                {
                    break;
                }
            }
            if (proceed)
            {
                if (swMessageBox.Show("Automation started algorithms which are still running.\r\n\r\nDeleting automations will not stop the algos.\r\n\r\nAre you sure you want to delete the automation?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return;
                }
            }

            // This local copy of the singleton shadows the type name for the rest of the method.
            var ChildFormManager = Sandwich.PortfolioManager.Models.ChildFormManager.Instance;
            foreach (var worker in workers)
            {
                if (ChildFormManager.HasChildForm(worker.AutomationModel.Id))
                {
                    ChildFormManager.CloseChildForm(worker.AutomationModel.Id);
                }
                await manager?.StopAndRemoveAutomation(worker.AutomationModel);
            }
        }

        /// <summary>
        /// Asks the worker which accounts it needs and loads them by unique id.
        /// </summary>
        private static async Task LoadRequiredAccounts(AutomationWorker worker)
        {
            var newAccounts = worker.GetNecessaryAccounts();
            await WinFormsAlgoUIHelper.LoadAccounts(newAccounts.Select(x => x.UniqueId).ToList());
        }

        /// <summary>
        /// Starts the worker only if the condition check passes or the user chooses to go ahead.
        /// </summary>
        private static async Task ValidateAndStartAutomation(AutomationWorker worker)
        {
            if (!await ValidateWorkerConditions(worker))
            {
                return;
            }

            await worker.StartAutomationProcesses();
        }

        /// <summary>
        /// Starts the condition workers and, if there are conditions, polls up to 50 times every
        /// 100 ms (about 5 s) for ConditionsMet. Still unknown: the user is warned actions may run
        /// at once. True: the user is warned they will. False: it returns true with no prompt.
        /// Automations with no conditions return true at once.
        /// </summary>
        public static async Task<bool> ValidateWorkerConditions(AutomationWorker worker)
        {
            await worker.InitializeConditionWorkers();
            if (worker.AutomationModel.ConditionModels.Any())
            {
                for (int i = 0; i < 50; i++)
                {
                    if (worker.ConditionsMet != null) { break; }
                    await Task.Delay(100);
                }
                if (worker.ConditionsMet == null)
                {
                    if (swMessageBox.Show("Sandwich could not validate your conditions\r\n\r\nYour Actions and Alerts may run immediately\r\n\r\nWould you like to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                else if (worker.ConditionsMet.Value)
                {
                    if (swMessageBox.Show("Conditions met, your Actions and Alerts will run immediately.\r\n\r\nWould you like to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// The theme handler is removed only when disposing is true. The grid, exchange, manager
        /// and per-row subscriptions are removed on every call, each only where a guid shows it was
        /// made.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            dgvAutomationStation.ColumnWidthChanged -= DgvAutomationStation_ColumnWidthChanged;
            WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);
            if (_manager != null)
            {
                if (_automationManagerReadStateChangedBufferGuid != null)
                {
                    _manager.UnSubscribeToAutomationReadyStateChanged(_automationManagerReadStateChangedBufferGuid.Value);
                }
                if (_automationManagerWorkerAddedOrRemovedBufferGuid != null)
                {
                    _manager.UnSubscribeToAutomationWorkerAddedOrRemoved(_automationManagerWorkerAddedOrRemovedBufferGuid.Value);
                }
                if (_automationManagerConditionsMetStateChangedBufferGuid != null)
                {
                    _manager.UnSubscribeToAutomationConditionsMetStateChanged(_automationManagerConditionsMetStateChangedBufferGuid.Value);
                }
            }

            // Per-row worker subscriptions are removed using the guids stored on each node.
            foreach (var node in _workers.Values)
            {
                if (node.Worker != null && node.AutomationWorkerSnapshotAddedBufferGuid != null)
                {
                    node.Worker.UnSubscribeToAutomationSnapshotAdded(node.AutomationWorkerSnapshotAddedBufferGuid.Value);
                }
                if (node.Worker != null && node.StartingAutomationActionstBufferGuid != null)
                {
                    node.Worker.UnSubscribeToStartingAutomationActions(node.StartingAutomationActionstBufferGuid.Value);
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Edits the single selected row; with multi-select off there is at most one.
        /// </summary>
        private async void miEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAutomationStation.SelectedRows.Count != 1)
                {
                    return;
                }
                var model = dgvAutomationStation.SelectedRows[0].DataBoundItem as AutomationWorker_Display;
                if (model == null)
                {
                    return;
                }

                await EditAutomation(_manager, model);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// If the worker is actively monitoring, it is disabled through RunButtonAction, which also
        /// refreshes the row, before the edit dialog opens. Afterwards it is restarted if it was
        /// monitoring, or if it had no conditions before and has some now. The dialog's result is
        /// not checked, so the same restart runs after a cancel too.
        /// </summary>
        public static async Task EditAutomation(AutomationManager? manager, AutomationWorker_Display displayWorker)
        {
            var enableAfterEdit = false;
            if (displayWorker.Worker.IsActivelyMonitoring())
            {
                enableAfterEdit = true;
                await RunButtonAction(manager, displayWorker, AutomationActionButtonValue.Disable);
            }

            // Recorded before the dialog opens so adding the first condition can be noticed
            // afterwards.
            var hadNoConditions = displayWorker.Worker.GetConditionWorkers().Count == 0;
            using (var frm = new frmAddAutomation(frmAddAutomation.FormAddAutomationType.Edit))
            {
                await frm.SetAutomationWorker(displayWorker.Worker, enableAfterEdit);
                frm.ShowDialog();
            }

            if (!enableAfterEdit & hadNoConditions) { enableAfterEdit = displayWorker.Worker.GetConditionWorkers().Any(); }
            if (enableAfterEdit)
            {
                await displayWorker.Worker.StartAutomationProcesses();
            }
        }

        /// <summary>
        /// Copies the current revision into a new model named "&lt;name&gt; - Copy", creates a
        /// worker for it and opens the clone dialog. OK starts it, and any other result removes the
        /// new model from the manager again.
        /// </summary>
        private async void miCloneAndEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAutomationStation.SelectedRows.Count != 1)
                {
                    return;
                }
                var model = dgvAutomationStation.SelectedRows[0].DataBoundItem as AutomationWorker_Display;
                if (model == null)
                {
                    return;
                }

                var cloneName = $"{model.Worker.AutomationModel.Name} - Copy";
                // Counts existing names containing the copy name. Example: with "A - Copy"
                // present, the count is 1 and the new name is "A - Copy (1)"; with that also
                // present, it becomes "A - Copy (2)".
                var count = _manager.AutomationsWorkers.Count(x => x.AutomationModel.Name.Contains(cloneName));
                if (count != 0)
                {
                    cloneName += $" ({count})";
                }

                var newModelRevision = model.Worker.GetCloneOfCurrentRevision();
                var newModel = new AutomationModel(newModelRevision);
                newModel.CurrentRevision.Parameters.Name = cloneName;

                var worker = await _manager.CreateAndInitializeAutomationWorker(newModel);

                using (var frm = new frmAddAutomation(frmAddAutomation.FormAddAutomationType.CloneAndEdit))
                {
                    await frm.SetAutomationWorker(worker, true);
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        await frm.AutomationWorker.StartAutomationProcesses();
                    }
                    else
                    {
                        await _manager.StopAndRemoveAutomation(newModel);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Collects the worker of each selected display row and sends them through the warning and
        /// removal path.
        /// </summary>
        private async void miRemove_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_manager == null)
                {
                    return;
                }

                var workers = new List<AutomationWorker>();
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    if (row.DataBoundItem is AutomationWorker_Display worker)
                    {
                        workers.Add(worker.Worker);
                    }
                }
                await TryStopAndRemoveAutomations(_manager, workers);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens the same child insight form as a double-click, keyed by the automation id.
        /// </summary>
        private async void miDetail_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (dgvAutomationStation.SelectedRows.Count != 1)
                {
                    return;
                }
                var worker = dgvAutomationStation.SelectedRows[0].DataBoundItem as AutomationWorker_Display;

                if (worker == null)
                {
                    return;
                }

                ChildFormManager.Instance.ShowChildForm(worker.Worker.AutomationModel.Id, typeof(frmAutomationInsight), new object[] { worker });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs actions on each selected worker in turn; the first failure stops the rest and is
        /// logged.
        /// </summary>
        private async void miForceRun_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    if (row.DataBoundItem is AutomationWorker_Display worker)
                    {
                        await worker.Worker.ForceRunActions();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Same as Run Actions but passes true, which the menu labels as also marking the
        /// automation complete.
        /// </summary>
        private async void miForceRunAndComplete_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    if (row.DataBoundItem is AutomationWorker_Display worker)
                    {
                        await worker.Worker.ForceRunActions(true);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sends logs for each selected row through AutomationUIHelper.
        /// </summary>
        private async void miSendAutomationLogs_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    if (row.DataBoundItem is AutomationWorker_Display worker)
                    {
                        await AutomationUIHelper.SendAutomationLogs(worker);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Enables menu items for the single selected row. Remove stays on unless the row's worker
        /// is not loaded. Terminal automations lose Edit and both Run items. Rows with no action
        /// workers, or with any not-ready reason, lose both Run items. The not-ready check runs
        /// after an await, so it can finish after the menu is already open.
        /// </summary>
        private async void cmsOptions_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // Remove is re-enabled at every opening because an earlier unloaded row may have
                // turned it off.
                miRemove.Enabled = true;
                if (dgvAutomationStation.SelectedRows.Count != 1)
                {
                    miDetail.Enabled = false;
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    miCloneAndEdit.Enabled = false;
                    miEdit.Enabled = false;
                    return;
                }
                var worker = dgvAutomationStation.SelectedRows[0].DataBoundItem as AutomationWorker_Display;

                if (worker == null)
                {
                    miDetail.Enabled = false;
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    miCloneAndEdit.Enabled = false;
                    miEdit.Enabled = false;
                    return;
                }

                miDetail.Enabled = true;
                miCloneAndEdit.Enabled = true;

                if (worker.Worker == null)
                {
                    miDetail.Enabled = false;
                    miCloneAndEdit.Enabled = false;
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    miEdit.Enabled = false;
                    miRemove.Enabled = false;
                    return;
                }

                if (worker.Worker.IsInTerminalState())
                {
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    miEdit.Enabled = false;
                    return;
                }

                miEdit.Enabled = true;

                if (!worker.Worker.GetActionWorkers().Any())
                {
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    return;
                }

                if ((await worker.Worker.GetAutomationNotReadyReason()).Any())
                {
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    return;
                }

                miForceRun.Enabled = true;
                miForceRunAndComplete.Enabled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Selects the row whose worker is this exact instance. With no match, the selection is
        /// left empty, and the selection handler then picks the last row.
        /// </summary>
        internal void SelectAutomation(AutomationWorker automationWorker)
        {
            dgvAutomationStation.ClearSelection();
            foreach (DataGridViewRow row in dgvAutomationStation.Rows)
            {
                if (row.DataBoundItem is AutomationWorker_Display worker && worker.Worker == automationWorker)
                {
                    row.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the chosen sort and keeps the selected object selected: the display list is
        /// reordered by the sort, so its index after sorting is the row index. Afterwards the
        /// drop-down is resized to the label's width plus 30 pixels.
        /// </summary>
        private async void ddmSorting_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                var dropDown = sender as swDropDownMenu;
                if (dropDown == null)
                {
                    return;
                }
                var itm = dropDown.SelectedItem as ColumSortMode;
                if (itm == null)
                {
                    return;
                }

                var itemWidth = TextRenderer.MeasureText(itm.ContextMenuString, dropDown.Font).Width;
                AutomationWorker_Display? selection = null;
                if (dgvAutomationStation.SelectedRows.Count > 0)
                {
                    selection = (AutomationWorker_Display)dgvAutomationStation.SelectedRows[0].DataBoundItem;
                }
                // Sorting by column and direction works on the bound list, so the grid reorders
                // _displayWorkerModels itself.
                dgvAutomationStation.Sort(itm.Column, itm.SortDirection);
                if (selection != null)
                {
                    var newSelectedIndex = _displayWorkerModels.IndexOf(selection);
                    dgvAutomationStation.ClearSelection();
                    if (newSelectedIndex > -1)
                    {
                        dgvAutomationStation.Rows[newSelectedIndex].Selected = true;
                    }
                }
                ddmSorting.Width = itemWidth + 30;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Saves only the splitter position, keeping any saved column widths; a form with no entry
        /// gets an empty width map.
        /// </summary>
        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            var tuple = Sandwich.Forms.UserSettings.Instance.WinformGridViewSettingsAndSplitterDistance;
            if (tuple.ContainsKey(nameof(frmAutomationStation)))
            {
                tuple[nameof(frmAutomationStation)] = (tuple[nameof(frmAutomationStation)].Item1, splitter1.SplitPosition);
            }
            else
            {
                tuple[nameof(frmAutomationStation)] = (new(), splitter1.SplitPosition);
            }
            Sandwich.Forms.UserSettings.Instance.Save();
        }

        /// <summary>
        /// Holds designer components such as the context menu; Dispose disposes it when disposing
        /// is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel pnlHeaderDatagrid;
        private Splitter splitter1;
        private DataGridView dgvAutomationStation;
        private swLabel lblTitle;
        private swButton btnAddAutomation;
        private Panel pnlDatagrid;
        private ContextMenuStrip cmsOptions;
        private swToolStripMenuItem miDetail;
        private swToolStripMenuItem miRemove;
        private ucAutomationInsight ucAutomationInsight1;
        private swToolStripMenuItem miForceRun;
        private ToolStripSeparator toolStripSeparator1;
        private swToolStripMenuItem miForceRunAndComplete;
        private swToolStripMenuItem miSendAutomationLogs;
        private swButton btnDeleteComplete;
        private swToolStripMenuItem miCloneAndEdit;
        private swToolStripMenuItem miEdit;
        private ToolStripSeparator toolStripSeparator2;
        private Panel pnlSorting;
        private swDropDownMenu ddmSorting;
        private swLabel lblSort;

        /// <summary>
        /// Designer layout: a 45-pixel header with the title and the Add and Delete Complete
        /// buttons, a 27-pixel sort bar, and the grid, all inside the fill panel, plus the splitter
        /// and the insight panel docked right. SetColors later overrides several grid settings made
        /// here, and the log item's image is set twice, the second assignment taking effect.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutomationStation));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            pnlHeaderDatagrid = new Panel();
            btnAddAutomation = new swButton();
            btnDeleteComplete = new swButton();
            lblTitle = new swLabel();
            splitter1 = new Splitter();
            dgvAutomationStation = new DataGridView();
            pnlDatagrid = new Panel();
            pnlSorting = new Panel();
            ddmSorting = new swDropDownMenu();
            lblSort = new swLabel();
            cmsOptions = new ContextMenuStrip(components);
            miDetail = new swToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            miEdit = new swToolStripMenuItem();
            miCloneAndEdit = new swToolStripMenuItem();
            miRemove = new swToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            miForceRun = new swToolStripMenuItem();
            miForceRunAndComplete = new swToolStripMenuItem();
            miSendAutomationLogs = new swToolStripMenuItem();
            ucAutomationInsight1 = new ucAutomationInsight();
            pnlHeaderDatagrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvAutomationStation).BeginInit();
            pnlDatagrid.SuspendLayout();
            pnlSorting.SuspendLayout();
            cmsOptions.SuspendLayout();
            SuspendLayout();
            // 
            // pnlHeaderDatagrid
            // 
            pnlHeaderDatagrid.Controls.Add(btnAddAutomation);
            pnlHeaderDatagrid.Controls.Add(btnDeleteComplete);
            pnlHeaderDatagrid.Controls.Add(lblTitle);
            pnlHeaderDatagrid.Dock = DockStyle.Top;
            pnlHeaderDatagrid.Location = new Point(0, 0);
            pnlHeaderDatagrid.Name = "pnlHeaderDatagrid";
            pnlHeaderDatagrid.Padding = new Padding(30, 0, 0, 0);
            pnlHeaderDatagrid.Size = new Size(833, 45);
            pnlHeaderDatagrid.TabIndex = 0;
            // 
            // btnAddAutomation
            // 
            btnAddAutomation.BackColor = Color.FromArgb(19, 54, 59);
            btnAddAutomation.Dock = DockStyle.Right;
            btnAddAutomation.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btnAddAutomation.FlatAppearance.BorderSize = 0;
            btnAddAutomation.FlatStyle = FlatStyle.Flat;
            btnAddAutomation.Font = new Font("Segoe UI", 9F);
            btnAddAutomation.FontStyle = FontStyle.Regular;
            btnAddAutomation.Image = Properties.Resources.Add_White;
            btnAddAutomation.ImageAlign = ContentAlignment.MiddleLeft;
            btnAddAutomation.ImageDisabled = Properties.Resources.Add_Gray;
            btnAddAutomation.Location = new Point(501, 0);
            btnAddAutomation.Margin = new Padding(4, 3, 4, 3);
            btnAddAutomation.Name = "btnAddAutomation";
            btnAddAutomation.Padding = new Padding(18, 0, 18, 0);
            btnAddAutomation.ShowBorder = false;
            btnAddAutomation.Size = new Size(166, 45);
            btnAddAutomation.Style = ThemeStyleOption.StyleOptionTwo;
            btnAddAutomation.TabIndex = 19;
            btnAddAutomation.Text = "Add Automation";
            btnAddAutomation.UseVisualStyleBackColor = false;
            btnAddAutomation.Click += btnAddAutomation_Click;
            // 
            // btnDeleteComplete
            // 
            btnDeleteComplete.BackColor = Color.FromArgb(19, 54, 59);
            btnDeleteComplete.Dock = DockStyle.Right;
            btnDeleteComplete.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btnDeleteComplete.FlatAppearance.BorderSize = 0;
            btnDeleteComplete.FlatStyle = FlatStyle.Flat;
            btnDeleteComplete.Font = new Font("Segoe UI", 9F);
            btnDeleteComplete.FontStyle = FontStyle.Regular;
            btnDeleteComplete.Image = (Image)resources.GetObject("btnDeleteComplete.Image");
            btnDeleteComplete.ImageAlign = ContentAlignment.MiddleLeft;
            btnDeleteComplete.ImageDisabled = (Image)resources.GetObject("btnDeleteComplete.ImageDisabled");
            btnDeleteComplete.Location = new Point(667, 0);
            btnDeleteComplete.Margin = new Padding(4, 3, 4, 3);
            btnDeleteComplete.Name = "btnDeleteComplete";
            btnDeleteComplete.Padding = new Padding(18, 0, 18, 0);
            btnDeleteComplete.ShowBorder = false;
            btnDeleteComplete.Size = new Size(166, 45);
            btnDeleteComplete.Style = ThemeStyleOption.StyleOptionTwo;
            btnDeleteComplete.TabIndex = 20;
            btnDeleteComplete.Text = "Delete Complete";
            btnDeleteComplete.UseVisualStyleBackColor = false;
            btnDeleteComplete.Click += btnDeleteComplete_Click;
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Left;
            lblTitle.FontWeighting = swLabel.FontWeight.Bold;
            lblTitle.HideInPrivacyMode = false;
            lblTitle.LabelType = swLabel.Type.WidgetLabel;
            lblTitle.Location = new Point(30, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.PrivacyModeReplacementText = "***";
            lblTitle.Size = new Size(195, 45);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Automation Station";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.WidgetLabelFontSize = 11F;
            // 
            // splitter1
            // 
            splitter1.Dock = DockStyle.Right;
            splitter1.Location = new Point(833, 0);
            splitter1.Name = "splitter1";
            splitter1.Size = new Size(4, 779);
            splitter1.TabIndex = 2;
            splitter1.TabStop = false;
            splitter1.Paint += splitter1_Paint;
            // 
            // dgvAutomationStation
            // 
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 9F);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvAutomationStation.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvAutomationStation.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dgvAutomationStation.DefaultCellStyle = dataGridViewCellStyle2;
            dgvAutomationStation.Dock = DockStyle.Fill;
            dgvAutomationStation.Location = new Point(0, 72);
            dgvAutomationStation.MultiSelect = false;
            dgvAutomationStation.Name = "dgvAutomationStation";
            dgvAutomationStation.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvAutomationStation.Size = new Size(833, 707);
            dgvAutomationStation.TabIndex = 3;
            dgvAutomationStation.CellFormatting += dataGridView1_CellFormatting;
            dgvAutomationStation.CellMouseClick += dataGridView1_CellMouseClick;
            dgvAutomationStation.CellMouseDoubleClick += dgvAutomationStation_CellMouseDoubleClick;
            dgvAutomationStation.CellMouseLeave += dataGridView1_CellMouseLeave;
            dgvAutomationStation.CellMouseMove += dataGridView1_CellMouseMove;
            dgvAutomationStation.CellPainting += dataGridView1_CellPainting;
            dgvAutomationStation.DataError += dgvAutomationStation_DataError;
            dgvAutomationStation.RowPostPaint += dataGridView1_RowPostPaint;
            dgvAutomationStation.SelectionChanged += dataGridView1_SelectionChanged;
            // 
            // pnlDatagrid
            // 
            pnlDatagrid.Controls.Add(dgvAutomationStation);
            pnlDatagrid.Controls.Add(pnlSorting);
            pnlDatagrid.Controls.Add(pnlHeaderDatagrid);
            pnlDatagrid.Dock = DockStyle.Fill;
            pnlDatagrid.Location = new Point(0, 0);
            pnlDatagrid.Name = "pnlDatagrid";
            pnlDatagrid.Size = new Size(833, 779);
            pnlDatagrid.TabIndex = 4;
            // 
            // pnlSorting
            // 
            pnlSorting.Controls.Add(ddmSorting);
            pnlSorting.Controls.Add(lblSort);
            pnlSorting.Dock = DockStyle.Top;
            pnlSorting.Location = new Point(0, 45);
            pnlSorting.Name = "pnlSorting";
            pnlSorting.Size = new Size(833, 27);
            pnlSorting.TabIndex = 4;
            // 
            // ddmSorting
            // 
            ddmSorting.AllowEmptyDropDownOpen = false;
            ddmSorting.AllowSingleItemDrop = true;
            ddmSorting.BorderStyle = swBorderStyle.None;
            ddmSorting.DisplayMember = null;
            ddmSorting.Dock = DockStyle.Left;
            ddmSorting.DropDownOpen = false;
            ddmSorting.FlatStyle = FlatStyle.Flat;
            ddmSorting.ForeColor = Color.Gainsboro;
            ddmSorting.HasSubItems = false;
            ddmSorting.HighlightSelectedItem = true;
            ddmSorting.IsError = false;
            ddmSorting.IsSelected = false;
            ddmSorting.Location = new Point(90, 0);
            ddmSorting.Margin = new Padding(4, 3, 4, 3);
            ddmSorting.Name = "ddmSorting";
            ddmSorting.Renderer = null;
            ddmSorting.SelectedItem = null;
            ddmSorting.Size = new Size(160, 27);
            ddmSorting.StyleOption = ThemeStyleOption.StyleOptionOne;
            ddmSorting.TabIndex = 29;
            ddmSorting.TextAlign = ContentAlignment.MiddleLeft;
            ddmSorting.UseVisualStyleBackColor = false;
            ddmSorting.SelectedItemChanged += ddmSorting_SelectedItemChanged;
            // 
            // lblSort
            // 
            lblSort.Dock = DockStyle.Left;
            lblSort.FontWeighting = swLabel.FontWeight.Semibold;
            lblSort.HideInPrivacyMode = false;
            lblSort.LabelType = swLabel.Type.PlainText;
            lblSort.Location = new Point(0, 0);
            lblSort.Margin = new Padding(4, 0, 4, 0);
            lblSort.Name = "lblSort";
            lblSort.Padding = new Padding(30, 0, 0, 0);
            lblSort.PrivacyModeReplacementText = "***";
            lblSort.Size = new Size(90, 27);
            lblSort.TabIndex = 30;
            lblSort.Text = "Order By:";
            lblSort.TextAlign = ContentAlignment.MiddleLeft;
            lblSort.WidgetLabelFontSize = 15F;
            // 
            // cmsOptions
            // 
            cmsOptions.Items.AddRange(new ToolStripItem[] { miDetail, toolStripSeparator2, miEdit, miCloneAndEdit, miRemove, toolStripSeparator1, miForceRun, miForceRunAndComplete, miSendAutomationLogs });
            cmsOptions.Name = "cmsOptions";
            cmsOptions.Size = new Size(251, 196);
            cmsOptions.Opening += cmsOptions_Opening;
            // 
            // miDetail
            // 
            miDetail.CentreImage = false;
            miDetail.Image = (Image)resources.GetObject("miDetail.Image");
            miDetail.ImageDisabled = (Image)resources.GetObject("miDetail.ImageDisabled");
            miDetail.Name = "miDetail";
            miDetail.Padding = new Padding(0, 5, 0, 5);
            miDetail.RightText = null;
            miDetail.RightTextSelected = null;
            miDetail.Size = new Size(250, 30);
            miDetail.Text = "Detail";
            miDetail.TextAlign = ContentAlignment.MiddleLeft;
            miDetail.Click += miDetail_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(247, 6);
            // 
            // miEdit
            // 
            miEdit.CentreImage = false;
            miEdit.Image = (Image)resources.GetObject("miEdit.Image");
            miEdit.ImageDisabled = (Image)resources.GetObject("miEdit.ImageDisabled");
            miEdit.Name = "miEdit";
            miEdit.Padding = new Padding(0, 5, 0, 5);
            miEdit.RightText = null;
            miEdit.RightTextSelected = null;
            miEdit.Size = new Size(250, 30);
            miEdit.Text = "Edit";
            miEdit.TextAlign = ContentAlignment.MiddleLeft;
            miEdit.Click += miEdit_Click;
            // 
            // miCloneAndEdit
            // 
            miCloneAndEdit.CentreImage = false;
            miCloneAndEdit.Image = (Image)resources.GetObject("miCloneAndEdit.Image");
            miCloneAndEdit.ImageDisabled = (Image)resources.GetObject("miCloneAndEdit.ImageDisabled");
            miCloneAndEdit.Name = "miCloneAndEdit";
            miCloneAndEdit.Padding = new Padding(0, 5, 0, 5);
            miCloneAndEdit.RightText = null;
            miCloneAndEdit.RightTextSelected = null;
            miCloneAndEdit.Size = new Size(250, 30);
            miCloneAndEdit.Text = "Clone && Edit";
            miCloneAndEdit.TextAlign = ContentAlignment.MiddleLeft;
            miCloneAndEdit.Click += miCloneAndEdit_Click;
            // 
            // miRemove
            // 
            miRemove.CentreImage = false;
            miRemove.Image = (Image)resources.GetObject("miRemove.Image");
            miRemove.ImageDisabled = (Image)resources.GetObject("miRemove.ImageDisabled");
            miRemove.Name = "miRemove";
            miRemove.Padding = new Padding(0, 5, 0, 5);
            miRemove.RightText = null;
            miRemove.RightTextSelected = null;
            miRemove.Size = new Size(250, 30);
            miRemove.Text = "Delete";
            miRemove.TextAlign = ContentAlignment.MiddleLeft;
            miRemove.Click += miRemove_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(247, 6);
            // 
            // miForceRun
            // 
            miForceRun.CentreImage = false;
            miForceRun.Image = (Image)resources.GetObject("miForceRun.Image");
            miForceRun.ImageDisabled = (Image)resources.GetObject("miForceRun.ImageDisabled");
            miForceRun.Name = "miForceRun";
            miForceRun.Padding = new Padding(0, 5, 0, 5);
            miForceRun.RightText = null;
            miForceRun.RightTextSelected = null;
            miForceRun.Size = new Size(250, 30);
            miForceRun.Text = "Run Actions";
            miForceRun.TextAlign = ContentAlignment.MiddleLeft;
            miForceRun.Click += miForceRun_Click;
            // 
            // miForceRunAndComplete
            // 
            miForceRunAndComplete.CentreImage = false;
            miForceRunAndComplete.Image = (Image)resources.GetObject("miForceRunAndComplete.Image");
            miForceRunAndComplete.ImageDisabled = (Image)resources.GetObject("miForceRunAndComplete.ImageDisabled");
            miForceRunAndComplete.Name = "miForceRunAndComplete";
            miForceRunAndComplete.Padding = new Padding(0, 5, 0, 5);
            miForceRunAndComplete.RightText = null;
            miForceRunAndComplete.RightTextSelected = null;
            miForceRunAndComplete.Size = new Size(250, 30);
            miForceRunAndComplete.Text = "Run Actions && Mark as Complete";
            miForceRunAndComplete.TextAlign = ContentAlignment.MiddleLeft;
            miForceRunAndComplete.Click += miForceRunAndComplete_Click;
            // 
            // miSendAutomationLogs
            // 
            miSendAutomationLogs.CentreImage = false;
            miSendAutomationLogs.Image = (Image)resources.GetObject("miSendAlgoCache.Image");
            miSendAutomationLogs.Name = "miSendAutomationLogs";
            miSendAutomationLogs.Padding = new Padding(0, 5, 0, 5);
            miSendAutomationLogs.RightText = null;
            miSendAutomationLogs.RightTextSelected = null;
            miSendAutomationLogs.Size = new Size(250, 30);
            miSendAutomationLogs.Text = "Send Automation Logs";
            miSendAutomationLogs.Image = Properties.Resources.Warning_White;
            miSendAutomationLogs.Click += miSendAutomationLogs_Click;
            // 
            // ucAutomationInsight1
            // 
            ucAutomationInsight1.Dock = DockStyle.Right;
            ucAutomationInsight1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ucAutomationInsight1.Location = new Point(837, 0);
            ucAutomationInsight1.Name = "ucAutomationInsight1";
            ucAutomationInsight1.ShowPopOut = true;
            ucAutomationInsight1.Size = new Size(647, 779);
            ucAutomationInsight1.TabIndex = 4;
            // 
            // frmAutomationStation
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1484, 779);
            Controls.Add(pnlDatagrid);
            Controls.Add(splitter1);
            Controls.Add(ucAutomationInsight1);
            Font = new Font("Segoe UI", 9F);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "frmAutomationStation";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Automation Station";
            Load += frmAutomationStation_Load;
            pnlHeaderDatagrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvAutomationStation).EndInit();
            pnlDatagrid.ResumeLayout(false);
            pnlSorting.ResumeLayout(false);
            cmsOptions.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
