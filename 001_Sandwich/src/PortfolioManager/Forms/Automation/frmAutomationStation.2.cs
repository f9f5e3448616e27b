/*
 * Shows the automations as rows in a dockable grid, keeps those rows in step with the automation
 * manager, and lets the user add, edit, clone, enable, run or delete automations. Load gets the
 * manager, subscribes three buffered manager events, seeds a row per model overview, reconciles
 * once and starts a five-second polling loop. Events, the loop and account changes all go through
 * UpdateAutomationWorkers, which a one-slot semaphore guards so an overlapping refresh is dropped
 * rather than queued. Per-worker subscriptions are made during reconciliation and undone on row
 * removal or in Dispose, while custom cell painting draws sparklines, two-band text and hover
 * highlights.
 */
using QRCoder;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Helpers;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Identification;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Controls.Automations;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Telegram.BotAPI.AvailableMethods;
using System.ComponentModel;
using Sandwich.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Microsoft.Win32;
using System.Threading;
using MITEVEX.Engine.Credentials;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class frmAutomationStation : DockContent, IIconProvider
    {
        /// <summary>
        /// Buffer names passed to BufferManager are the form name plus a suffix; the last two are
        /// shared by every per-worker buffer this form creates.
        /// </summary>
        const string _automationManagerReadyStateChangedBufferName = nameof(frmAutomationStation) + "|AutomationReadyStateChanged";
        const string _automationManagerWorkerAddedOrRemovedBufferName = nameof(frmAutomationStation) + "|AutomatioWorkerAddedOrRemoved";
        const string _automationManagerConditionsMetStateChangedBufferName = nameof(frmAutomationStation) + "|AutomationConditionsMetStateChanged";
        const string _automationWorderSnapshotAddedBufferName = nameof(frmAutomationStation) + "|AutomationWorkerSnapshot";
        const string _startingAutomationActionstBufferName = nameof(frmAutomationStation) + "|StartingAutomationActionst";

        /// <summary>
        /// Subscription IDs returned by the manager; they stay null until Load subscribes, and
        /// Dispose unsubscribes only those that hold a value.
        /// </summary>
        Guid? _automationManagerReadStateChangedBufferGuid;
        Guid? _automationManagerWorkerAddedOrRemovedBufferGuid;
        Guid? _automationManagerConditionsMetStateChangedBufferGuid;

        /// <summary>
        /// Grid data source. Because it is a BindingList, adding or removing a display object here
        /// adds or removes its row in the grid.
        /// </summary>
        BindingList<AutomationWorker_Display> _displayWorkerModels = new BindingList<AutomationWorker_Display>();
        /// <summary>
        /// Same display objects as _displayWorkerModels, keyed by automation ID; reconciliation and
        /// removal must update both collections together.
        /// </summary>
        Dictionary<Guid, AutomationWorker_Display> _workers = new Dictionary<Guid, AutomationWorker_Display>();
        /// <summary>
        /// Null until the await in Load completes; the handlers that need it return early while it
        /// is null.
        /// </summary>
        AutomationManager? _manager;

        /// <summary>
        /// Cell under the mouse in the Button or image column, set by CellMouseMove, cleared on
        /// leave and read by CellPainting to draw the hover highlight.
        /// </summary>
        int? _hoverRowIndex;
        int? _hoverColumnIndex;

        /// <summary>
        /// Font for the percentage label drawn at the end of each distance sparkline.
        /// </summary>
        Font _distanceFont = new Font("Segoe UI", 8f);
        /// <summary>
        /// Ellipsis icon tinted to the grid fore colour; SetColors rebuilds it on theme change and
        /// CellFormatting hands it to image cells.
        /// </summary>
        Image _ellipse = Properties.Resources.VerticleElipsis_White.ChangeColor(ThemeColors.DGV_ForeColor);

        /// <summary>
        /// Initial count of one; UpdateAutomationWorkers waits with a zero timeout, so at most one
        /// refresh runs and any other caller returns at once.
        /// </summary>
        SemaphoreSlim _updateAutomationsSemaphore = new SemaphoreSlim(1);

        public frmAutomationStation()
        {
            InitializeComponent();

            // The columns come from the designer, each bound through DataPropertyName, so
            // auto-generation is switched off before the data source is attached.
            dgvAutomationStation.AutoGenerateColumns= false;
            dgvAutomationStation.DataSource = _displayWorkerModels;
            dgvAutomationStation.SetDataGridDoubleBuffered();

            // Colours are applied once here and again by ThemeColors_ThemeChanged each time the
            // theme switches.
            SetColors();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SandwichManager.Instance.OnAccountsChanged += Instance_OnAccountsChanged;
        }

        public Icon GetTabIcon() => Properties.Resources.Shuttle_White_12.IconFromImage();

        /// <summary>
        /// Re-applies every theme-dependent setting; it runs from the constructor and on each theme
        /// change, so anything set here must be safe to repeat.
        /// </summary>
        private void SetColors()
        {
            pnlHeaderDatagrid.ApplyColorSchemeToHeaderPanel();
            dgvAutomationStation.ApplyColorSchemeToDGV(false);

            dgvAutomationStation.Columns[nameof(colButton)].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgvAutomationStation.RowsDefaultCellStyle.WrapMode = DataGridViewTriState.True;

            // The tinted icon is rebuilt because its colour is fixed at creation time, and
            // CellFormatting reads this field on the next repaint.
            _ellipse = Properties.Resources.VerticleElipsis_White.ChangeColor(ThemeColors.DGV_ForeColor);

            cmsOptions.ApplyToolstripTheme(ThemeStyleOption.StyleOptionOne);
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;

            // Overrides the designer's 25: CellPainting puts a 14 px header band 6 px below the
            // top, leaving a main band of 44 - 14 - 6 = 24 px.
            dgvAutomationStation.RowTemplate.Height = 44;
            splitter1.BackColor = ThemeColors.AlgoMetrics_BackColor;

            // Headers are hidden, but the handlers still tell columns apart by HeaderText, so
            // those texts keep their meaning.
            dgvAutomationStation.ColumnHeadersVisible = false;
            dgvAutomationStation.MultiSelect = false;
        }

        /// <summary>
        /// Theme changes arrive through a static event; any failure while restyling is logged and
        /// goes no further.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(ThemeColors_ThemeChanged));
            }
        }

        /// <summary>
        /// Async void load handler: it subscribes to the manager before seeding rows, so changes
        /// raised during seeding still lead to a refresh. Any failure is logged, which also leaves
        /// the polling loop unstarted.
        /// </summary>
        private async void frmAutomationStation_Load(object sender, EventArgs e)
        {
            try
            {
                _manager = await AutomationManager.GetInstance();

                // Each manager event goes through a 100 ms last-item buffer whose action triggers
                // a full reconcile; the Guid returned by Subscribe is kept for Dispose.
                SWSingleActionBuffer<AutomationWorkerReadyStateChangedEventArgs> automationReadyStateChangedBuffer = BufferManager.Instance.CreateLastItemBuffer<AutomationWorkerReadyStateChangedEventArgs>(
                    action: Manager_AutomationReadyStateChangedBufferAction,
                    millisecondBuffer: 100,
                    _automationManagerReadyStateChangedBufferName);
                _automationManagerReadStateChangedBufferGuid = _manager.SubscribeToAutomationReadyStateChanged(automationReadyStateChangedBuffer);

                SWSingleActionBuffer<EmptyBufferType> automationWorkerAddedOrRemovedBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(
                    action: Manager_AutomationsWorkerAddedOrRemovedBufferAction,
                    millisecondBuffer: 100,
                    _automationManagerWorkerAddedOrRemovedBufferName);
                _automationManagerWorkerAddedOrRemovedBufferGuid = _manager.SubscribeToAutomationWorkerAddedOrRemoved(automationWorkerAddedOrRemovedBuffer);

                SWSingleActionBuffer<EmptyBufferType> automationConditionsMetStateChangedBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(
                    action: Manager_AutomationConditionsMetStateChangedBufferAction,
                    millisecondBuffer: 100,
                    _automationManagerConditionsMetStateChangedBufferName);
                _automationManagerConditionsMetStateChangedBufferGuid = _manager.SubscribeToAutomationConditionsMetStateChanged(automationConditionsMetStateChangedBuffer);

                // Seeds one row per overview, which can exist before its worker has loaded; a
                // duplicate AutomationID would make Dictionary.Add throw and end Load in the
                // catch.
                foreach (AutomationModelOverview modelOverview in _manager.AutomationModelOverviews)
                {
                    AutomationWorker_Display displayItem = new AutomationWorker_Display();
                    displayItem.Initialize(modelOverview);
                    _workers.Add(modelOverview.AutomationID, displayItem);
                    _displayWorkerModels.Add(displayItem);
                }

                // The first reconcile attaches the workers that are already loaded; the loop is
                // then started without an await, so Load returns while the loop runs on.
                await UpdateAutomationWorkers();

                ForceUpdateLoop();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(frmAutomationStation_Load));
            }
        }

        /// <summary>
        /// Account changes can affect a worker's readiness, so they trigger a reconcile;
        /// UpdateAutomationWorkers marshals to the UI thread itself.
        /// </summary>
        private async void Instance_OnAccountsChanged(object sender, AccountEventArgs e)
        {
            try
            {
                await UpdateAutomationWorkers();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(Instance_OnAccountsChanged));
            }
        }

        /// <summary>
        /// Polls every 5 s until the form is disposed, as a backstop for changes the buffered
        /// events miss.
        /// </summary>
        async Task ForceUpdateLoop()
        {
            TimeSpan span = TimeSpan.FromSeconds(5);
            // The count is never reset after a success, so errors add up over the whole life of
            // the form; a failed pass also skips the delay and retries at once.
            int errorCount = 0;
            while (!this.IsDisposed)
            {
                try
                {
                    await UpdateAutomationWorkers();
                    await Task.Delay(span);
                }
                catch (Exception exc)
                {
                    Loggers.Instance?.LoggerSync.LogDebugMessageOnce($"There was an error in the ForceUpdateLoop on the automation station. Exception: {exc.Message}");
                    errorCount++;
                    // The eleventh error in total ends the loop for good, and the form then relies
                    // only on events for updates.
                    if (errorCount > 10)
                    {
                        Loggers.Instance?.LoggerSync.Warn($"There were multiple errors in the ForceUpdateLoop. The loop will stop running now");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reconciles the grid with the manager: it updates or creates rows for each overview that
        /// has a loaded worker and removes rows whose overview has gone. With addDistance set,
        /// every row appends a distance sample.
        /// </summary>
        async Task UpdateAutomationWorkers(bool addDistance = false)
        {
            // Invoke returns once the marshalled lambda reaches its first pending await, so a
            // caller off the UI thread does not wait for the whole refresh.
            if (this.InvokeRequired)
                this.Invoke(new Action(async () => await UpdateAutomationWorkers(addDistance)));
            else
            {
                // A zero timeout returns false at once if another refresh holds the slot; this
                // call is then dropped, including any AddDistance it would have done.
                bool locked = await _updateAutomationsSemaphore.WaitAsync(0);
                if (!locked) return;

                try
                {
                    // Returning inside the try still runs the finally, so the semaphore is
                    // released on this path too.
                    if (_manager == null) return;

                    // Every displayed ID starts as a removal candidate and each overview still
                    // present strikes out its own; for rows A, B, C and overviews A, C, only B is
                    // left.
                    List<Guid> workersToRemove = _displayWorkerModels.Select(x => x.AutomationId).ToList();
                    // While loading, the workers can be fewer than the overviews, so each overview
                    // is matched to its worker by model ID.
                    IList<AutomationWorker> workers = _manager.AutomationsWorkers;
                    foreach (AutomationModelOverview modelOverview in _manager.AutomationModelOverviews)
                    {
                        AutomationWorker? worker = workers.Where(x => x.AutomationModel.ID == modelOverview.AutomationID).FirstOrDefault();
                        if (_workers.TryGetValue(modelOverview.AutomationID, out AutomationWorker_Display? displayWorker))
                        {
                            // A row seeded from an overview gets its worker once it appears, and
                            // from then on is updated on every pass.
                            if (displayWorker.Worker == null && worker != null) displayWorker.Initialize(worker);
                            if (worker != null)
                            {
                                displayWorker.Update(worker);

                                // When the refreshed row is the selected one, the selection
                                // handler runs again so the insight panel picks up the new state.
                                if (dgvAutomationStation.SelectedRows.Count > 0 && dgvAutomationStation.SelectedRows[0].DataBoundItem == displayWorker)
                                {
                                    dataGridView1_SelectionChanged(dgvAutomationStation, EventArgs.Empty);
                                }
                            }

                            // addDistance is applied to every existing row, not just the one whose
                            // worker raised the event, and that includes rows still waiting for a
                            // worker.
                            if (addDistance) displayWorker.AddDistance();
                        }
                        else if (worker != null)
                        {
                            // New overview with a loaded worker: a new row is created. An overview
                            // with no worker and no row gets no row on this pass.
                            displayWorker = new AutomationWorker_Display();
                            displayWorker.Initialize(worker);
                            _workers.Add(modelOverview.AutomationID, displayWorker);
                            _displayWorkerModels.Add(displayWorker);
                        }

                        // Subscribes once per row; the stored Guid marks the subscription as done
                        // and is what the later unsubscribe uses.
                        if (displayWorker?.Worker != null && !displayWorker.AutomationWorkerSnapshotAddedBufferGuid.HasValue)
                        {
                            SWSingleActionBuffer<SnapshotAddedEventArgs> automationWorkerSnapshotAddedBuffer = BufferManager.Instance.CreateAllItemsBuffer<SnapshotAddedEventArgs>(
                                action: AutomationSnapshotAddedBufferAction,
                                bufferName: _automationWorderSnapshotAddedBufferName);
                            displayWorker.AutomationWorkerSnapshotAddedBufferGuid = displayWorker.Worker.SubscribeToAutomationSnapshotAdded(automationWorkerSnapshotAddedBuffer);
                        }

                        // Starting-actions events are merged over 200 ms, so a burst of them leads
                        // to a single refresh.
                        if (displayWorker?.Worker != null && !displayWorker.StartingAutomationActionstBufferGuid.HasValue)
                        {
                            SWSingleActionBuffer<EmptyBufferType> startingAutomationAlgoActionBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(
                                action: StartingAutomationActionsBufferAction,
                                millisecondBuffer: 200,
                                bufferName: _startingAutomationActionstBufferName);
                            displayWorker.StartingAutomationActionstBufferGuid = displayWorker.Worker.SubscribeToStartingAutomationActions(startingAutomationAlgoActionBuffer);
                        }

                        // Struck out here, even for overviews that have no row yet, so those are
                        // never treated as removals.
                        workersToRemove.Remove(modelOverview.AutomationID);
                    }

                    // IDs still in the list belong to rows whose overview the manager no longer
                    // reports.
                    foreach (Guid id in workersToRemove)
                    {
                        if (_workers.TryGetValue(id, out AutomationWorker_Display? displayWorker))
                        {
                            _workers.Remove(id);
                            _displayWorkerModels.Remove(displayWorker);

                            // Removed rows are unsubscribed here. Rows still shown when the form
                            // is disposed are unsubscribed in Dispose.
                            if (displayWorker.Worker != null && displayWorker.AutomationWorkerSnapshotAddedBufferGuid.HasValue) displayWorker.Worker.UnSubscribeToAutomationSnapshotAdded(displayWorker.AutomationWorkerSnapshotAddedBufferGuid.Value);
                            if (displayWorker.Worker != null && displayWorker.StartingAutomationActionstBufferGuid.HasValue) displayWorker.Worker.UnSubscribeToStartingAutomationActions(displayWorker.StartingAutomationActionstBufferGuid.Value);
                        }
                    }
                }
                catch (Exception exc)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(UpdateAutomationWorkers));
                }
                finally
                {
                    // Released on every path, including the early return and the catch, so the
                    // next event or poll can refresh again.
                    _updateAutomationsSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Any worker's new snapshot refreshes all rows with distance recording turned on; the
        /// event args are not inspected.
        /// </summary>
        Task AutomationSnapshotAddedBufferAction(SnapshotAddedEventArgs arg)
        {
            try
            {
                return UpdateAutomationWorkers(addDistance: true);
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(AutomationSnapshotAddedBufferAction));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The start of a worker's actions is handled like a snapshot: a full refresh that also
        /// records a distance sample on each row.
        /// </summary>
        Task StartingAutomationActionsBufferAction(EmptyBufferType arg)
        {
            try
            {
                return UpdateAutomationWorkers(addDistance: true);
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(StartingAutomationActionsBufferAction));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ready-state changes trigger a plain reconcile; the event args are not used to narrow it
        /// to one row.
        /// </summary>
        Task Manager_AutomationReadyStateChangedBufferAction(AutomationWorkerReadyStateChangedEventArgs e)
        {
            try
            {
                return UpdateAutomationWorkers();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(Manager_AutomationReadyStateChangedBufferAction));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A change in whether conditions are met updates the row text and button through the usual
        /// reconcile.
        /// </summary>
        Task Manager_AutomationConditionsMetStateChangedBufferAction(EmptyBufferType e)
        {
            try
            {
                return UpdateAutomationWorkers();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(Manager_AutomationConditionsMetStateChangedBufferAction));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// A worker added or removed in the manager is picked up by the reconcile, which adds or
        /// removes its row.
        /// </summary>
        Task Manager_AutomationsWorkerAddedOrRemovedBufferAction(EmptyBufferType e)
        {
            try
            {
                return UpdateAutomationWorkers();
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(Manager_AutomationsWorkerAddedOrRemovedBufferAction));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The dialog creates the worker; processes are started only when it closes with OK, and
        /// the new row appears through the manager's added event.
        /// </summary>
        private async void btnAddAutomation_Click(object sender, EventArgs e)
        {
            try
            {
                using (frmAddAutomation frm = new frmAddAutomation(frmAddAutomation.FormAddAutomationType.Add))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        await frm.AutomationWorker.StartAutomationProcesses();
                    }
                }
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(btnAddAutomation_Click));
            }
        }

        /// <summary>
        /// Collects the workers in a terminal state; TryStopAndRemoveAutomations asks for
        /// confirmation if any of them left algos running.
        /// </summary>
        private async void btnDeleteComplete_Click(object sender, EventArgs e)
        {
            try
            {
                if (_manager == null) return;

                List<AutomationWorker> workers = _manager.AutomationsWorkers.Where(x => x.IsInTerminalState()).ToList();
                await TryStopAndRemoveAutomations(_manager, workers);
            }
            catch (Exception exc)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(btnDeleteComplete_Click));
            }
        }


        /// <summary>
        /// Gate before enabling: it returns false only when the user declines a warning.
        /// Automations with no condition models pass at once without waiting.
        /// </summary>
        public static async Task<bool> ValidateWorkerConditions(AutomationWorker worker)
        {
            await worker.InitializeConditionWorkers();
            if (worker.AutomationModel.ConditionModels.Any())
            {
                // Polls up to 50 times at 100 ms, about 5 s, for the condition workers to report a
                // met or unmet state.
                for (int i = 0; i < 50; i++)
                {
                    if (worker.ConditionsMet != null) break;
                    await Task.Delay(100);
                }

                // Still null after the wait means the state is unknown, and the user is warned
                // that actions may run straight away.
                if (worker.ConditionsMet == null)
                {
                    if (swMessageBox.Show($"Sandwich could not validate your conditions\r\n\r\nYour Actions and Alerts may run immediately\r\n\r\nWould you like to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }
                }
                else
                {
                    // Conditions that are already met would fire at once on start, so confirmation
                    // is required; conditions not met pass silently.
                    if (worker.ConditionsMet.Value && swMessageBox.Show($"Conditions met, your Actions and Alerts will run immediately.\r\n\r\nWould you like to proceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Paints the top 45 px of the splitter, which is the height of the header panel, in a
        /// shifted header colour so the header band runs unbroken across the splitter.
        /// </summary>
        private void splitter1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is Splitter splitter)) return;

                e.Graphics.FillRectangle(new SolidBrush(ThemeColors.HP_BackColor.ShiftColor(-25)), new Rectangle(0, 0, splitter.Width, 45));
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(splitter1_Paint));
            }
        }

        /// <summary>
        /// Drives the insight panel from the selection; UpdateAutomationWorkers also calls it
        /// directly to refresh the selected row.
        /// </summary>
        private async void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                DataGridView? dgv = sender as DataGridView;
                if (dgv == null)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                    return;
                }

                // With rows but no selection, the last row is selected; that raises
                // SelectionChanged again, which then takes the single-row branch.
                if (dgv.SelectedRows.Count == 0 && dgv.Rows.Count > 0)
                {
                    dgv.Rows[dgv.Rows.GetLastRow(DataGridViewElementStates.None)].Selected = true;
                }
                else if (dgv.SelectedRows.Count == 0)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                }
                else if (dgv.SelectedRows.Count > 1)
                {
                    await ucAutomationInsight1.SetAutomationWorker(null);
                }
                else
                {
                    object o = dgv.SelectedRows[0].DataBoundItem;
                    if (!(o is AutomationWorker_Display displayWorker))
                    {
                        await ucAutomationInsight1.SetAutomationWorker(null);
                    }
                    else if (displayWorker.Worker == null)
                    {
                        // Rows still waiting for their worker clear the panel.
                        await ucAutomationInsight1.SetAutomationWorker(null);

                        //ask to prioritise on manager
                        _manager.PrioritiseLoadingOfAutomation(displayWorker.AutomationId);
                    }
                    else
                    {
                        await ucAutomationInsight1.SetAutomationWorker(displayWorker);
                    }
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_SelectionChanged));
            }
        }

        /// <summary>
        /// Custom painting has three paths: the Button and image columns get default content plus a
        /// hover highlight, the Distance column gets a sparkline, and columns whose value is an
        /// AutomationDisplayItem get two-band text.
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Row index -1 is the header row, which is hidden and keeps default painting.
                if (e.RowIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;
                DataGridViewColumn column = dgv.Columns[e.ColumnIndex];
                // Columns are identified by HeaderText rather than Name, so the designer texts
                // "Button" and "Distance" drive these branches.
                string colName = column.HeaderText;

                AutomationWorker_Display? displayItem = ((DataGridView)sender).Rows[e.RowIndex].DataBoundItem as AutomationWorker_Display;
                if (displayItem == null) return;

                DataGridViewCell dgvCell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // The image cell is the options column, which CellFormatting fills with the
                // ellipsis icon.
                if (dgvCell is DataGridViewImageCell || colName == "Button")
                {
                    e.PaintBackground(e.ClipBounds, true);
                    if (_hoverRowIndex.HasValue && _hoverColumnIndex.HasValue)
                    {
                        if (e.RowIndex == _hoverRowIndex.Value && e.ColumnIndex == _hoverColumnIndex.Value)
                        {
                            Rectangle rect = new Rectangle(e.CellBounds.Location, e.CellBounds.Size);
                            // Inset by 5 px on each side, so a 75 x 44 button cell gets a 65 x 34
                            // highlight.
                            rect.Inflate(-5, -5);
                            // The highlight lightens whichever back colour the row shows at the
                            // moment, selected or normal.
                            Color c = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? ThemeColors.DGV_SelectionBackColor : ThemeColors.DGV_BackColor;
                            e.Graphics.FillRectangle(new SolidBrush(c.ShiftColor(20)), rect);
                        }
                    }
                    e.PaintContent(e.CellBounds);
                    e.Handled = true;
                    return;
                }
                e.PaintBackground(e.ClipBounds, true);

                if (colName == "Distance")
                {
                    // Uses at most the 30 newest snapshots that carry a distance.
                    int count = 30;
                    List<AutomationSparklineSnapshot> snaps = displayItem.TriggerWorkerSnapshots.Where(x => x.Distance != null).TakeLast(count).ToList();
                    if (!snaps.Any())
                    {
                        e.Handled = true;
                        return;
                    }
                    int padding = 5;
                    Rectangle rect = e.CellBounds;
                    rect.Inflate(-padding, -padding);
                    // The cell is inset by 5 px and then loses 40 px on the right for the label; a
                    // 200 x 44 cell leaves a 150 x 34 plot.
                    rect.Width -= 40;

                    long min = snaps.Min(x => x.SnapShotTime).Ticks;
                    long max = snaps.Max(x => x.SnapShotTime).Ticks;

                    // When all samples share one timestamp there is no time span to scale x by, so
                    // nothing is drawn.
                    if (max == min)
                    {
                        e.Handled = true;
                        return;
                    }

                    float timeRange = max - min;

                    float range_y_min = 0;
                    // The y axis runs from zero to 5 % above the largest distance; a peak of 0.20
                    // gives a range of 0.21 and keeps the line off the top edge.
                    float range_y_max = (float)snaps.Select(x => x.Distance ?? 0).Max() * 1.05f;
                    float range_y = range_y_max - range_y_min;

                    // x = rect.X + rect.Width * (t - min) / timeRange, y = rect.Y + rect.Height *
                    // (yMax - d) / yRange; with Y 5, height 34, yMax 0.21 and d 0.1, y is about
                    // 22.8, so larger distances sit higher.
                    List<PointF> points = new List<PointF>();
                    for (int i = 0; i < snaps.Count(); i++)
                    {
                        // When every distance is zero the y range is zero, so the points are
                        // pinned to the bottom edge instead of dividing by zero.
                        if (range_y != 0)
                            points.Add(new PointF((rect.X + (long)(rect.Width * (snaps[i].SnapShotTime.Ticks - min)) / timeRange), rect.Y + (rect.Height * (range_y_max - (float)snaps[i].Distance!.Value) / range_y)));
                        else if (range_y_min == 0 && range_y_max == 0)
                            points.Add(new PointF((rect.X + (long)(rect.Width * (snaps[i].SnapShotTime.Ticks - min)) / timeRange), rect.Bottom));
                        else
                            points.Add(new PointF((rect.X + (long)(rect.Width * (snaps[i].SnapShotTime.Ticks - min)) / timeRange), rect.Y + rect.Height * 0.5f));
                    }

                    // The newest point anchors both the label and the right side of the filled
                    // area.
                    PointF lastTopPoint = points.Last();
                    AutomationSparklineSnapshot lastSnap = snaps.Last();

                    if (points.Count > 1)
                    {
                        // Anti-aliasing is switched on only for the line and fill and set back to
                        // None afterwards, because the Graphics is shared with the rest of the
                        // grid's painting.
                        e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

                        // The line colour follows the row's status colour, and the same colour at
                        // alpha 30 shades the area below.
                        Color color = displayItem.GetStatusColor();
                        if (column.Index != e.ColumnIndex)
                        {
                            e.Handled = true;
                            return;
                        }
                        try
                        {
                            e.Graphics.DrawLines(new Pen(color, 1), points.ToArray());
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }

                        // Adding the bottom-right and bottom-left corners closes the polygon under
                        // the line; tension 0 keeps its edges straight.
                        points.Add(new PointF(lastTopPoint.X, rect.Bottom));
                        points.Add(new PointF(rect.Left, rect.Bottom));

                        e.Graphics.FillClosedCurve(new SolidBrush(Color.FromArgb(30, color)), points.ToArray(), FillMode.Alternate, 0);

                        e.Graphics.SmoothingMode = SmoothingMode.None;
                    }


                    // Small distances get more decimals: 0.0004 is shown with two, 0.003 with one,
                    // and 0.05 with none.
                    string format = "P0";
                    if (lastSnap.Distance! < 0.001M) format = "P2";
                    else if (lastSnap.Distance! < 0.005M) format = "P1";

                    // The label sits at the newest point but no more than 40 px from the right
                    // edge and 20 px from the bottom, so it stays inside the reserved strip and
                    // the cell.
                    TextRenderer.DrawText(e.Graphics, lastSnap.Distance!.Value.ToString(format), _distanceFont, new Point(Math.Min(e.CellBounds.X + e.CellBounds.Width - 40, (int)lastTopPoint.X), Math.Min((int)lastTopPoint.Y, e.CellBounds.Y + e.CellBounds.Height - 20)), ThemeColors.DGV_ForeColor);

                    e.Handled = true;
                    return;
                }


                // Columns whose value is not an AutomationDisplayItem leave e.Handled false, and
                // the grid paints them by default.
                AutomationDisplayItem? item = dgvCell.Value as AutomationDisplayItem;
                if (item == null) return;

                Action<AutomationDisplayItem> action = (AutomationDisplayItem displayItem) =>
                {
                    if (displayItem == null) return;
                    // Empty main text draws nothing, but e.Handled is still set below, so the cell
                    // shows only its background.
                    if (string.IsNullOrEmpty(displayItem.MainText)) return;

                    TextFormatFlags textFormatFlags = TextFormatFlags.WordEllipsis | TextFormatFlags.NoPadding;

                    int padding = 6;

                    // Both bands are indented 6 px; the header is 14 px high and the main band
                    // fills the rest down to 6 px above the bottom.
                    Rectangle rectHeader = new Rectangle(e.CellBounds.Left + padding, e.CellBounds.Top + padding, e.CellBounds.Width - padding, 14);
                    Rectangle rectMain = new Rectangle(e.CellBounds.Left + padding, rectHeader.Bottom, e.CellBounds.Width - padding, e.CellBounds.Height - rectHeader.Height - padding);

                    // Text is shifted right by the image width, or by 16 px if the flag is set but
                    // no image exists; the image is centred vertically, so a 16 px icon in a 44 px
                    // row sits 14 px down.
                    if (displayItem.HasImage)
                    {
                        rectHeader.X += displayItem.Image?.Width ?? 16;
                        rectHeader.Width -= displayItem.Image?.Width ?? 16;
                        rectMain.X += displayItem.Image?.Width ?? 16;
                        rectMain.Width -= displayItem.Image?.Width ?? 16;
                        if (displayItem.Image != null)
                        {
                            e.Graphics.DrawImage(displayItem.Image, new Point(e.CellBounds.X, e.CellBounds.Y + ((e.CellBounds.Height - displayItem.Image.Height) / 2)));
                        }
                    }

                    // WordEllipsis cuts long text with an ellipsis inside each band instead of
                    // letting it spill into the next band.
                    TextRenderer.DrawText(e.Graphics, displayItem.HeaderText, displayItem.HeaderFont, rectHeader, displayItem.HeaderTextColor, textFormatFlags);
                    TextRenderer.DrawText(e.Graphics, displayItem.MainText, displayItem.MainFont, rectMain, displayItem.MainTextColor, textFormatFlags);
                };

                action(item);

                e.Handled = true;
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_CellPainting));
            }
        }

        /// <summary>
        /// Runs before painting; it supplies the options icon, the button colours and font, and the
        /// cell tooltip taken from the display item.
        /// </summary>
        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;

                AutomationWorker_Display? displayItem = null;
                // A row lookup that throws IndexOutOfRangeException is treated as having no item,
                // so that cell is left unformatted.
                try
                {
                    AutomationWorker_Display? di = dgv.Rows[e.RowIndex].DataBoundItem as AutomationWorker_Display;
                    if (di != null) displayItem = di;
                }
                catch(IndexOutOfRangeException)
                {
                    /*do nothing*/
                } 

                if (displayItem == null) return;

                DataGridViewColumn column = dgv.Columns[e.ColumnIndex];
                string colName = column.HeaderText;
                string propName = column.DataPropertyName;

                DataGridViewCell dgvCell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // The tooltip is reset first so that a tip from an earlier value does not stay on
                // a cell whose item no longer has one.
                dgvCell.ToolTipText = string.Empty;

                if(dgvCell is DataGridViewImageCell)
                {
                    // The options column has no DataPropertyName, so its value is supplied here.
                    e.Value = _ellipse;
                }

                if(colName == "Button")
                {
                    // The button's colour comes from the display item and is also used as the
                    // selection fore colour, so a selected row keeps it; the text is 9 pt bold.
                    Color btnColor = displayItem.Button.Color;
                    e.CellStyle!.ForeColor = btnColor;
                    e.CellStyle!.SelectionForeColor = btnColor;
                    e.CellStyle!.Font = new Font(e.CellStyle!.Font!.FontFamily, 9f, FontStyle.Bold);
                }

                AutomationDisplayItem? item = dgvCell.Value as AutomationDisplayItem;

                if (item == null) return;

                if (!string.IsNullOrEmpty(item.ToolTipText))
                {
                    dgvCell.ToolTipText = item.ToolTipText;
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_CellFormatting));
            }
        }

        /// <summary>
        /// Draws a 1 px line in the form background colour along the bottom of each row as a
        /// separator.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;
                e.Graphics.DrawLine(new Pen(ThemeColors.AlgoMetrics_BackColor), e.RowBounds.Left, e.RowBounds.Bottom - 1, e.RowBounds.Right, e.RowBounds.Bottom - 1);
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_RowPostPaint));
            }
        }

        /// <summary>
        /// A right click selects the row and opens the menu; a left click on Button runs that row's
        /// action; any other click on the image column opens the menu.
        /// </summary>
        private async void dataGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;
                DataGridViewColumn column = dgv.Columns[e.ColumnIndex];
                AutomationWorker_Display? displayItem = dgv.Rows[e.RowIndex].DataBoundItem as AutomationWorker_Display;
                if (displayItem == null) return;

                string colName = column.HeaderText;

                if (e.Button == MouseButtons.Right)
                {
                    dgv.Rows[e.RowIndex].Selected = true;
                    cmsOptions.Show(Cursor.Position);
                }
                else if (e.Button == MouseButtons.Left && colName == "Button")
                {
                    await RunButtonAction(_manager, displayItem, displayItem.Button!.Value);
                }
                else if (column is DataGridViewImageColumn)
                {
                    cmsOptions.Show(Cursor.Position);
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_CellMouseClick));
            }
        }

        /// <summary>
        /// Maps a button value to a worker operation. None and Loading return without refreshing;
        /// every other case waits 100 ms and then updates the row from its worker so the button
        /// shows the new state.
        /// </summary>
        public static async Task RunButtonAction(AutomationManager? manager, AutomationWorker_Display worker, AutomationActionButtonValue button)
        {
            if (manager == null) return;
            if (worker == null || worker.Worker == null) return;
            switch (button)
            {
                case AutomationActionButtonValue.None:
                    return;
                case AutomationActionButtonValue.LoadAccounts:
                    // Loads the accounts this worker needs so a worker blocked on accounts can
                    // become ready.
                    await LoadRequiredAccounts(worker.Worker);
                    break;
                case AutomationActionButtonValue.Loading:
                    return;
                case AutomationActionButtonValue.Delete:
                    await TryStopAndRemoveAutomations(manager, new List<AutomationWorker>() { worker.Worker });
                    break;
                case AutomationActionButtonValue.Resume:
                case AutomationActionButtonValue.Enable:
                    // Resume and Enable both pass through the condition warning before any
                    // processes start.
                    await ValidateAndStartAutomation(worker.Worker);
                    break;
                case AutomationActionButtonValue.Disable:
                    await worker.Worker.DisableAutomation();
                    break;
                case AutomationActionButtonValue.RunActions:
                    await worker.Worker.ForceRunActions(false);
                    break;

            }
            await Task.Delay(100);
            worker.Update(worker.Worker);
        }

        /// <summary>
        /// Looks for any start-algo action whose results include a Running state; if there is one,
        /// a single confirmation covers the whole batch, and declining it removes none of them.
        /// </summary>
        private static async Task TryStopAndRemoveAutomations(AutomationManager manager, List<AutomationWorker> workers)
        {
            bool algosRunning = false;
            foreach (IActionWorker actionWorker in workers.SelectMany(x => x.GetActionWorkers()).ToList())
            {
                if (actionWorker is StartAlgoActionWorker startAlgoActionWorker && startAlgoActionWorker.StartAlgoActionModel.StartAlgoActionResults.Any())
                {
                    // The ordering does not change the outcome, because the first Running state
                    // found ends the search.
                    foreach (var kvp in startAlgoActionWorker.StartAlgoActionModel.StartAlgoActionResults.OrderBy(x => x.Value.LastKnownStateUpdated))
                    {
                        if (kvp.Value.LastKnownState == AlgorithmState.Running)
                        {
                            algosRunning = true;
                            break;
                        }
                    }
                }
                if (algosRunning) break;
            }

            if (algosRunning)
            {
                if (swMessageBox.Show($"Automation started algorithms which are still running.{Environment.NewLine}{Environment.NewLine}Deleting automations will not stop the algos.{Environment.NewLine}{Environment.NewLine}Are you sure you want to delete the automation?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    return;
                }
            }

            foreach (AutomationWorker worker in workers)
            {
                // An open detail form is keyed by the automation ID and is closed before that
                // automation is removed.
                if (ChildFormManager.Instance.HasChildForm(worker.AutomationModel.ID))
                {
                    ChildFormManager.Instance.CloseChildForm(worker.AutomationModel.ID);
                }
                await manager?.StopAndRemoveAutomation(worker.AutomationModel);
            }
        }

        /// <summary>
        /// Passes the unique IDs of the accounts the worker reports as necessary to the shared
        /// account loader.
        /// </summary>
        private static async Task LoadRequiredAccounts(AutomationWorker worker)
        {
            await AlgoUIHelper.LoadAccounts(worker.GetNecessaryAccounts().Select(x => x.UniqueId).ToList());
        }

        static async Task ValidateAndStartAutomation(AutomationWorker worker)
        {
            // Processes start only if the condition check passes or the user accepts its warning.
            if (!await ValidateWorkerConditions(worker)) return;
            await worker.StartAutomationProcesses();
        }

        /// <summary>
        /// A worker that is actively monitoring is disabled before the edit dialog opens and
        /// restarted afterwards, whatever the dialog returned; a worker that was not monitoring is
        /// left as the dialog leaves it.
        /// </summary>
        public static async Task EditAutomation(AutomationManager? manager, AutomationWorker_Display displayWorker)
        {
            bool enableAfterEdit = false;
            if (displayWorker.Worker.IsActivelyMonitoring())
            {
                enableAfterEdit = true;

                await RunButtonAction(manager, displayWorker, AutomationActionButtonValue.Disable);
            }

            using (frmAddAutomation frm = new frmAddAutomation(frmAddAutomation.FormAddAutomationType.Edit))
            {
                await frm.SetAutomationWorker(displayWorker.Worker, enableAfterEdit);
                frm.ShowDialog();
            }

            if (enableAfterEdit)
            {
                await displayWorker.Worker.StartAutomationProcesses();
            }
        }

        private async void miEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Editing needs exactly one selected row that is bound to a display item.
                if (dgvAutomationStation.SelectedRows.Count != 1) return;
                if (!(dgvAutomationStation.SelectedRows[0].DataBoundItem is AutomationWorker_Display displayWorker)) return;

                await EditAutomation(_manager, displayWorker);
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(miEdit_Click));
            }
        }

        private async void miCloneAndEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAutomationStation.SelectedRows.Count != 1) return;
                if (!(dgvAutomationStation.SelectedRows[0].DataBoundItem is AutomationWorker_Display displayWorker)) return;

                // The clone is named "Name - Copy" plus the number of existing names containing
                // that text: with one copy already there it becomes "Alpha - Copy (1)", with two
                // "Alpha - Copy (2)".
                string cloneName = displayWorker.Worker.AutomationModel.Name + " - Copy";
                int count = _manager.AutomationsWorkers.Count(x => x.AutomationModel.Name.Contains(cloneName));
                if (count != 0)
                {
                    cloneName += $" ({count})";
                }

                // The clone is built from a copy of the current revision and registered with the
                // manager before the dialog opens.
                AutomationModelRevision revision = displayWorker.Worker.GetCloneOfCurrentRevision();
                AutomationModel cloneModel = new AutomationModel(revision);
                cloneModel.Name = cloneName;

                AutomationWorker worker = await _manager.CreateAndInitializeAutomationWorker(cloneModel);

                using (frmAddAutomation frmAdd = new frmAddAutomation(frmAddAutomation.FormAddAutomationType.CloneAndEdit))
                {
                    await frmAdd.SetAutomationWorker(worker, true);
                    if (frmAdd.ShowDialog() == DialogResult.OK)
                    {
                        await frmAdd.AutomationWorker.StartAutomationProcesses();
                    }
                    else
                    {
                        // A cancelled dialog removes the clone again, so no unused worker is left
                        // in the manager.
                        await _manager.StopAndRemoveAutomation(cloneModel);
                    }
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(miCloneAndEdit_Click));
            }
        }

        private async void miRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (_manager == null) return;

                // Gathers the workers behind the selected rows; cmsOptions_Opening disables this
                // item for a row whose worker has not loaded.
                List<AutomationWorker> workers = new List<AutomationWorker>();
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    AutomationWorker_Display? displayItem = row.DataBoundItem as AutomationWorker_Display;
                    if (displayItem != null)
                    {
                        workers.Add(displayItem.Worker);
                    }
                }
                await TryStopAndRemoveAutomations(_manager, workers);
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(miRemove_Click));
            }
        }

        private void miDetail_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvAutomationStation.SelectedRows.Count != 1) return;
                if (!(dgvAutomationStation.SelectedRows[0].DataBoundItem is AutomationWorker_Display worker)) return;

                // Opens or brings up the insight form keyed by automation ID, the same key
                // TryStopAndRemoveAutomations closes.
                ChildFormManager.Instance.ShowChildForm(worker.Worker.AutomationModel.ID, typeof(frmAutomationInsight), worker);
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(miDetail_Click));
            }
        }

        private async void miForceRun_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    if (row.DataBoundItem is AutomationWorker_Display worker)
                    {
                        // false runs the actions without marking the automation complete; the
                        // sibling handler passes true.
                        await worker.Worker.ForceRunActions(false);
                    }
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(miForceRun_Click));
            }
        }

        private async void miForceRunAndComplete_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAutomationStation.SelectedRows)
                {
                    if (row.DataBoundItem is AutomationWorker_Display worker)
                    {
                        // true runs the actions and also marks the automation as complete.
                        await worker.Worker.ForceRunActions(true);
                    }
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(miForceRunAndComplete_Click));
            }
        }

        /// <summary>
        /// Sets the menu items from the selected row's state, checking it in order: selection
        /// count, bound item, loaded worker, terminal state, presence of action workers, and
        /// readiness.
        /// </summary>
        private async void cmsOptions_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                miRemove.Enabled = true;
                // Without exactly one selected row, only Delete stays enabled.
                if (dgvAutomationStation.SelectedRows.Count != 1)
                {
                    miDetail.Enabled = false;
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    miCloneAndEdit.Enabled = false;
                    miEdit.Enabled = false;
                    return;
                }

                if (!(dgvAutomationStation.SelectedRows[0].DataBoundItem is AutomationWorker_Display worker))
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

                // A row still waiting for its worker disables every item, Delete included.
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

                // A finished automation can still be viewed, cloned or deleted, but not edited or
                // run.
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

                // Actions cannot be forced while the worker reports any reason for not being
                // ready.
                if (worker.Worker.GetAutomationNotReadyReason().Any())
                {
                    miForceRun.Enabled = false;
                    miForceRunAndComplete.Enabled = false;
                    return;
                }

                miForceRun.Enabled = true;
                miForceRunAndComplete.Enabled = true;
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(cmsOptions_Opening));
            }
        }

        /// <summary>
        /// Tracks the hovered Button or image cell and invalidates only when the cell changes, so
        /// moving within one cell does not repaint it over and over.
        /// </summary>
        private void dataGridView1_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                if (e.ColumnIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;
                string colText = dgv.Columns[e.ColumnIndex].HeaderText;

                if ((dgv.Columns[e.ColumnIndex] is DataGridViewImageColumn || colText == "Button"))
                {
                    if (e.RowIndex != _hoverRowIndex ||
                        e.ColumnIndex != _hoverColumnIndex)
                    {
                        _hoverRowIndex = e.RowIndex;
                        _hoverColumnIndex = e.ColumnIndex;
                        dgvAutomationStation.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    }
                }
                else
                {
                    // Any other column clears the hover fields.
                    _hoverRowIndex = null;
                    _hoverColumnIndex = null;
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_CellMouseMove));
            }
        }

        private void dataGridView1_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Leaving a hoverable cell clears the hover and repaints that cell without its
                // highlight.
                if (e.RowIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;
                string colText = dgv.Columns[e.ColumnIndex].HeaderText;

                if ((dgv.Columns[e.ColumnIndex] is DataGridViewImageColumn || colText == "Button"))
                {
                    _hoverRowIndex = null;
                    _hoverColumnIndex = null;
                    dgvAutomationStation.InvalidateCell(e.ColumnIndex, e.RowIndex);
                }
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dataGridView1_CellMouseLeave));
            }
        }

        private void dgvAutomationStation_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;
                if (!(sender is DataGridView dgv)) return;
                string colText = dgv.Columns[e.ColumnIndex].HeaderText;

                // Double-clicking the Button column does not open the detail form, so a quick
                // double click on a button only runs its action.
                if (colText == "Button" || colText == "Options") return;

                if (dgv.SelectedRows.Count != 1) return;
                if (!(dgv.SelectedRows[0].DataBoundItem is AutomationWorker_Display worker)) return;
                if (worker.Worker == null) return;

                ChildFormManager.Instance.ShowChildForm(worker.Worker.AutomationModel.ID, typeof(frmAutomationInsight), worker);
            }
            catch (Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dgvAutomationStation_CellMouseDoubleClick));
            }
        }

        private void dgvAutomationStation_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                // With a DataError handler attached, the grid does not show its own error dialog;
                // the exception is only logged.
                Loggers.Instance?.LoggerSync?.Error_UI(e.Exception, nameof(dgvAutomationStation_DataError)); 
            }
            catch(Exception exc)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(exc, nameof(dgvAutomationStation_DataError));
            }
        }

        /// <summary>
        /// Removes every subscription the form made, first the account event, then the manager's
        /// three buffers, then each remaining row's worker buffers, before disposing the designer
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            SandwichManager.Instance.OnAccountsChanged -= Instance_OnAccountsChanged;

            // Guids without a value mean Load never got that far, so there is nothing to
            // unsubscribe.
            if (_manager != null)
            {
                if (_automationManagerReadStateChangedBufferGuid.HasValue)
                {
                    _manager.UnSubscribeToAutomationReadyStateChanged(_automationManagerReadStateChangedBufferGuid.Value);
                }
                if (_automationManagerWorkerAddedOrRemovedBufferGuid.HasValue)
                {
                    _manager.UnSubscribeToAutomationWorkerAddedOrRemoved(_automationManagerWorkerAddedOrRemovedBufferGuid.Value);
                }
                if (_automationManagerConditionsMetStateChangedBufferGuid.HasValue)
                {
                    _manager.UnSubscribeToAutomationConditionsMetStateChanged(_automationManagerConditionsMetStateChangedBufferGuid.Value);
                }
            }

            foreach (AutomationWorker_Display displayWorker in _workers.Values)
            {
                if (displayWorker.Worker != null && displayWorker.AutomationWorkerSnapshotAddedBufferGuid.HasValue) displayWorker.Worker.UnSubscribeToAutomationSnapshotAdded(displayWorker.AutomationWorkerSnapshotAddedBufferGuid.Value);
                if (displayWorker.Worker != null && displayWorker.StartingAutomationActionstBufferGuid.HasValue) displayWorker.Worker.UnSubscribeToStartingAutomationActions(displayWorker.StartingAutomationActionstBufferGuid.Value);
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clears the selection, then selects the row whose display object holds this exact worker
        /// instance, compared by reference.
        /// </summary>
        internal void SelectAutomation(AutomationWorker automationWorker)
        {
            dgvAutomationStation.ClearSelection();
            foreach (DataGridViewRow row in dgvAutomationStation.Rows)
            {
                if (row.DataBoundItem is AutomationWorker_Display displayItem)
                {
                    if (displayItem.Worker == automationWorker)
                    {
                        row.Selected = true;
                        break;
                    }
                }
            }
        }
    }
}
