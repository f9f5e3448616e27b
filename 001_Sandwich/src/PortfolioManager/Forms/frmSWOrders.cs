/*
 * A docked Orders window that hosts the main orders table, a filter panel, and controls for
 * cancelling and acknowledging orders. It saves and restores its grid layout through
 * ApplicationLayoutManager. The constructor themes the controls, adds a hidden grid filter and
 * subscribes to DOM_Orders display-list updates, which keep the window title showing the
 * active-order count. Load marks the form loaded, restores the stored layout and then wires
 * UserSettings events. Theme changes and closing save the layout, and _loaded and
 * _themeChangedBeforeLoad decide whether that layout comes from the live grid or from the stored
 * copy. Debug builds show extra buttons for opening test orders and timing simulated data.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWOrders : DockContent, IIconProvider, IFormLayout
    {
        /// <summary>
        /// Set to true at the start of Load. Until then, GetFormLayout returns the stored layout
        /// and ThemeChanged only records the change instead of saving.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Set when a theme change arrives before Load. It makes GetFormLayout snapshot the live
        /// grid, and makes the next SetFormLayout skip the stored DisplaySettings once, after which
        /// it is reset to false.
        /// </summary>
        private bool _themeChangedBeforeLoad;
        /// <summary>
        /// Handle returned by the DOM_Orders buffer subscription; FormClosing passes it back only
        /// when it is not null.
        /// </summary>
        private Guid? _domOrdersBufferId;

        public frmSWOrders()
        {
            // Must run first, because every following line touches designer-created controls.
            InitializeComponent();

            ThemeCMS.ApplyToolstripTheme(cmsCancelOrders, ThemeStyleOption.StyleOptionOne);
            ThemeColors.ThemeChanged += new EventHandler(ThemeColors_ThemeChanged);
            swTableComponentContainer1.SetAtsTheme();

            // Runs before Load restores the saved layout, so the algo-orders checkbox first
            // reflects the table's default OrderSourceFilter and SetFormLayout may change it
            // later.
            AddFilters();

            swOrdersMainOrdersTable.ShowCancelColumn = true;

            // miCancelOrder_Click serves all four items and reads these tags to choose the
            // CancelType; an item without a CancelType tag does nothing.
            miCancelAll.Tag = CancelType.All;
            miCancelSelected.Tag = CancelType.Selected;
            miCancelBuys.Tag = CancelType.Buys;
            miCancelSells.Tag = CancelType.Sells;

            // The handler may be called off the UI thread, which is why
            // Instance_DisplayListUpdated marshals its title change through Invoke.
            _domOrdersBufferId = DOM_Orders.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_DisplayListUpdated, "DOM_Orders-frmSWOrder");
            // The test-orders button is hidden by default and shown only in debug builds; release
            // builds hide the simulation button instead.
            this.btnOpenOTMOrders.Visible = false;
            if (MITEVEX.Core.Utilities.BuildConfigStatics.IsDebug)
            {
                this.btnOpenOTMOrders.Visible = true;
            }
            else
            {
                this.swBtnSimulation.Visible = false;
            }
        }

        /// <summary>
        /// Counts the entries of the DOM_Orders display list whose IsActive is true, then sets the
        /// title on the UI thread. For example, 3 active out of 5 gives "Orders (3)", and 0 active
        /// gives plain "Orders". The work is synchronous, so it returns an already completed task.
        /// </summary>
        private Task Instance_DisplayListUpdated(MITEVEX.Models.SubscriptionModels.EmptyBufferType arg)
        {
            // The count is taken before marshalling, so the UI-thread action captures only an int
            // and does not read the list.
            var dis = DOM_Orders.Instance.GetDisplayList();
            var count = dis.Where(x => x.IsActive).Count();

            Action action = () =>
            {
                if (count > 0)
                {
                    this.Text = $"Orders ({count})";
                }
                else
                {
                    this.Text = "Orders";
                }
            };

            // Invoke blocks the calling thread until the UI thread has run the action.
            if (this.InvokeRequired)
            {
                this.Invoke(action);
            }
            else
            {
                action.Invoke();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// This is an async void event handler, so every exception is caught here. A failure in the
        /// logger itself is swallowed so nothing escapes to the event source.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                // The menu is re-themed before the _loaded check, so it follows the theme even
                // before the form has loaded.
                ThemeCMS.ApplyToolstripTheme(cmsCancelOrders, ThemeStyleOption.StyleOptionOne);
                // Before Load the grid still holds default columns, so saving now would overwrite
                // the stored layout; the change is only recorded instead.
                if (!_loaded)
                {
                    _themeChangedBeforeLoad = true;
                    return;
                }
                // The filters here come only from the filter panel, whereas GetFormLayout also
                // adds the OrderSourceFilter entry under its key.
                var layout = new FormLayout()
                {
                    FormName = Name,
                    FormLayoutConfigs = new()
                    {
                        new DataGridViewSettings
                        {
                            DataGridName = swOrdersMainOrdersTable.Name,
                            DisplayColumns = swOrdersMainOrdersTable.DisplayColumns.ToList(),
                            DisplaySettings = swOrdersMainOrdersTable.DataGrid.DisplaySettings,
                            Filters = swFilterCollectionPanel1.GetFilters()
                        }
                    }
                };
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch { }
            }
        }

        public Icon GetTabIcon()
        {
            return Sandwich.Properties.Resources.Orders_Green.IconFromImage();
        }

        private async void frmSWOrders_Load(object sender, EventArgs e)
        {
            try
            {
                // Set before awaiting SetFormLayout, so a theme change that arrives during the
                // await saves the layout instead of setting the before-load flag.
                _loaded = true;

                swTableComponentContainer1.DoLayout();
                // SetFormLayout catches and logs its own exceptions, so a bad stored layout does
                // not stop the settings wiring below.
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(Name));

                // Auto-acknowledge and the manual clear button exclude each other: when the
                // setting is on, the button is disabled.
                ucCBClearOnCompleted.Checked = UserSettings.Instance.AcknowledgedOrdersOnCompletion;
                btnClearCompleted.Enabled = !UserSettings.Instance.AcknowledgedOrdersOnCompletion;
                // Subscribed only after the initial values are read. Both handlers only update the
                // checkbox.
                UserSettings.Instance.OnSettingsChanged += new EventHandler(Instance_OnSettingsChanged);
                UserSettings.Instance.PropertyChanged += new PropertyChangedEventHandler(Instance_PropertyChanged);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmSWOrders_Load));
                }
                catch { }
            }
        }

        private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                ucCBClearOnCompleted.Checked = UserSettings.Instance.AcknowledgedOrdersOnCompletion;
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(Instance_OnSettingsChanged));
                }
                catch { }
            }
        }

        private async void Instance_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only a change to AcknowledgedOrdersOnCompletion is mirrored; other property
                // names are ignored.
                if (e.PropertyName == nameof(UserSettings.Instance.AcknowledgedOrdersOnCompletion))
                {
                    ucCBClearOnCompleted.Checked = UserSettings.Instance.AcknowledgedOrdersOnCompletion;
                }
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(Instance_PropertyChanged));
                }
                catch { }
            }
        }

        /// <summary>
        /// Adds a hidden filter that keeps rows whose Acknowledged is false, so acknowledged orders
        /// drop out of the grid. The column is found by comparing each column's bound PropertyInfo
        /// with DisplayOrder.Acknowledged. SingleOrDefault yields null when no column matches and
        /// throws when two do.
        /// </summary>
        private void AddFilters()
        {
            var hiddenFilter = new FilterBy()
            {
                HiddenFilter = true,
                FilterByColumn = swOrdersMainOrdersTable.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty("Acknowledged")),
                FilterOperator = FilterOperator.Equals,
                Value = false
            };
            swOrdersMainOrdersTable.DataGrid.Filters.Add(hiddenFilter);

            // NoFilter means algo orders are shown, so the checkbox is ticked; any other operator
            // leaves it unticked.
            if (swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
            {
                swCBShowAlgoOrders.Checked = true;
            }
            else
            {
                swCBShowAlgoOrders.Checked = false;
            }
        }

        private async void frmSWOrders_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The unsubscribe call receives the buffer id that was returned in the
                // constructor.
                if (_domOrdersBufferId != null)
                {
                    DOM_Orders.Instance.UnSubscribeToAutomationReadyStateChanged(_domOrdersBufferId.Value);
                }
                // Removing this handler stops later theme changes from saving the layout of a
                // closed form.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

                // If the form closes before Load and without a theme change, GetFormLayout returns
                // the stored layout, so saving it leaves it as it was.
                var layout = GetFormLayout();
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmSWOrders_FormClosing));
                }
                catch { }
            }
        }

        /// <summary>
        /// For each loaded exchange, builds a functional tester and opens out-of-the-money orders.
        /// A failure on one exchange is logged and the loop goes on to the next; with no exchanges
        /// it returns at once.
        /// </summary>
        private async void btnOpenOTMOrders_Click(object sender, EventArgs e)
        {
            try
            {
                var exchanges = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
                if (exchanges.Count == 0)
                {
                    return;
                }

                var testFactory = new MITEVEX.Engine.Exchanges.TradeTesting.FunctionalTesterFactory();
                foreach (var exchange in exchanges)
                {
                    try
                    {
                        // The inner await obtains the tester; the outer await waits for
                        // OpenOutTheMoneyOrders to finish.
                        await (await testFactory.GetFunctionalTester(
                            ServiceProviders.WinFormsServiceProvider.Logger,
                            exchange,
                            ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper,
                            ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter))
                        .OpenOutTheMoneyOrders();
                    }
                    catch (Exception ex)
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnOpenOTMOrders_Click));
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnOpenOTMOrders_Click));
                }
                catch { }
            }
        }

        List<MITEVEX.Models.DTO.Private.SWOrderDTO> _simOrders;

        Dictionary<MITEVEX.Engine.Credentials.ApiKey, List<MITEVEX.Models.DTO.Private.SWOrderDTO>> _simOrdersOriginal;

        /// <summary>
        /// The SWOrderDTO properties are read by reflection once, when the form is constructed.
        /// </summary>
        private PropertyInfo[] _info = typeof(MITEVEX.Models.DTO.Private.SWOrderDTO).GetProperties();
        private Random _rand = new Random();

        /// <summary>
        /// The sets of simulated orders. btnSimRunTimes_Click cycles its index over them and
        /// btnSimClearCache_Click empties them.
        /// </summary>
        List<Dictionary<MITEVEX.Engine.Credentials.ApiKey, List<MITEVEX.Models.DTO.Private.SWOrderDTO>>> _sims = new();

        private async Task SimData()
        {
        }

        /// <summary>
        /// Reads the JSON written by btnSimExport_Click from a path relative to the working
        /// directory, and groups the orders by the ApiKey whose UniqueId equals each order's
        /// ApiKeyUniqueId. Each DisplayOrder is stored in a list typed as SWOrderDTO.
        /// </summary>
        private Dictionary<MITEVEX.Engine.Credentials.ApiKey, List<MITEVEX.Models.DTO.Private.SWOrderDTO>> GetFileOrders()
        {
            var text = File.ReadAllText("..\\Settings\\simDataOrders.json");
            var data = JsonConvert.DeserializeObject<List<DisplayOrder>>(text);
            Dictionary<MITEVEX.Engine.Credentials.ApiKey, List<MITEVEX.Models.DTO.Private.SWOrderDTO>> result = new();
            foreach (var item in data)
            {
                // SingleOrDefault throws if more than one key has the same UniqueId.
                var key = result.Keys.ToList().SingleOrDefault(x => x.UniqueId == item.ApiKeyUniqueId);
                result[key].Add(item);
            }

            return result;
        }

        /// <summary>
        /// Times one NewDataFromSim call and adds it to the running totals. For example, three
        /// posts taking 10, 20 and 30 ms leave _simCount at 3 and _simTime at 60, an average of 20
        /// ms.
        /// </summary>
        private async Task PostSimData(List<MITEVEX.Models.DTO.Private.SWOrderDTO> orders)
        {
            var dt = DateTime.Now;
            await swOrdersMainOrdersTable.NewDataFromSim(orders);
            _simCount++;
            _simTime += (DateTime.Now - dt).TotalMilliseconds;
        }

        /// <summary>
        /// Used as a one-shot timer: Change(ms, -1) gives an infinite period. The callback re-arms
        /// it in its finally block, so the next tick is scheduled only after the current one ends
        /// and ticks never overlap.
        /// </summary>
        private System.Threading.Timer _simTimer;
        private int _simCacheNumber = 0;

        /// <summary>
        /// Runs on a thread-pool thread. The delay spinner is disabled while the simulation runs,
        /// so each re-arm uses the same delay.
        /// </summary>
        private async void simCallback(object state)
        {
            try
            {
            }
            finally
            {
                try
                {
                    var ms = (int)nudSimMsDelay.Value;
                    // Once the stop button has disposed the timer and set the field to null, the
                    // null-conditional skips re-arming. Any exception from Change, such as on a
                    // disposed timer, is swallowed here.
                    _simTimer?.Change(ms, -1);
                }
                catch { }
            }
        }
        private async void btnSimLoad_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes the grid's current data list to the same file that GetFileOrders reads.
        /// </summary>
        private async void btnSimExport_Click(object sender, EventArgs e)
        {
            try
            {
                var json = JsonConvert.SerializeObject(this.swOrdersMainOrdersTable._dgv.DataList.ToList());
                System.IO.File.WriteAllText("..\\Settings\\simDataOrders.json", json);
            }
            catch (Exception er)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(er, nameof(btnSimExport_Click));
                }
                catch { }
            }
        }

        /// <summary>
        /// A three-way toggle. If cbxSim is ticked and enabled, it starts the timer. If cbxSim is
        /// disabled, which marks a run in progress, it stops the timer. If cbxSim is enabled but
        /// unticked, it calls SimData once.
        /// </summary>
        private async void btnSimNumbers_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.cbxSim.Checked && this.cbxSim.Enabled)
                {
                    this.cbxSim.Enabled = false;
                    this.nudSimMsDelay.Enabled = false;
                    this.nudSimAddRow.Enabled = false;
                    this.nudSimRemRow.Enabled = false;
                    var ms = (int)nudSimMsDelay.Value;
                    this.btnSimNumbers.Text = "Stop";
                    // This constructor creates the timer without a due time, so it does not fire
                    // until the Change call below starts it after ms milliseconds.
                    this._simTimer = new System.Threading.Timer(simCallback);
                    this._simTimer?.Change(ms, -1);
                }
                else if (!this.cbxSim.Enabled)
                {
                    this.cbxSim.Enabled = true;
                    this.nudSimMsDelay.Enabled = true;
                    this.nudSimAddRow.Enabled = true;
                    this.nudSimRemRow.Enabled = true;
                    this.btnSimNumbers.Text = "Run";
                    // Disposing stops further ticks. Nulling the field makes a tick already in
                    // progress skip its re-arm.
                    this._simTimer?.Dispose();
                    this._simTimer = null;
                }
                else
                {
                    await SimData();
                }
            }
            catch (Exception er)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(er, nameof(btnSimNumbers_Click));
                }
                catch { }
            }

        }

        public void SaveFormLayoutConfig()
        {
            // Before Load nothing is saved; after Load the method has no further steps.
            if (!_loaded)
            {
                return;
            }
        }

        /// <summary>
        /// Before Load, and without an earlier theme change, returns the stored layout, so a form
        /// closed early does not replace saved settings with defaults. Otherwise it snapshots the
        /// live columns, display settings and filters.
        /// </summary>
        public FormLayout GetFormLayout()
        {
            if (!_loaded && !_themeChangedBeforeLoad)
            {
                return ApplicationLayoutManager.Instance.GetFormLayout(Name);
            }

            var layout = new FormLayout()
            {
                FormName = Name,
                FormLayoutConfigs = new()
            };

            var filters = swFilterCollectionPanel1.GetFilters();
            // The order-source filter is stored under OrderSourceFilterKey; SetFormLayout looks
            // for this key to restore the algo-orders checkbox.
            filters.Add(swOrdersTable.OrderSourceFilterKey, swOrdersMainOrdersTable.OrderSourceFilter);

            layout.FormLayoutConfigs.Add(
                new DataGridViewSettings
                {
                    DataGridName = swOrdersMainOrdersTable.Name,
                    DisplayColumns = swOrdersMainOrdersTable.DisplayColumns.ToList(),
                    DisplaySettings = swOrdersMainOrdersTable.DataGrid.DisplaySettings,
                    Filters = filters
                });
            return layout;
        }

        /// <summary>
        /// Applies only the DataGridViewSettings whose grid name matches the main table. For each
        /// match it applies columns first, then display settings unless a theme change came before
        /// load, then filters. When no match is found, it falls back to the "Default" template from
        /// AdvancedGridViewTemplate.Json.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                var formLayoutConfigs = layout.FormLayoutConfigs;
                var columnsLoaded = false;

                foreach (var formLayoutConfig in formLayoutConfigs)
                {
                    if (formLayoutConfig.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        if (formLayoutConfig is DataGridViewSettings dataGridViewSetting
                            && dataGridViewSetting.DataGridName == swOrdersMainOrdersTable.Name)
                        {
                            await swOrdersMainOrdersTable.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                            columnsLoaded = true;
                            // After a theme change before load, the stored DisplaySettings are not
                            // applied, so the grid keeps the settings it has after that change.
                            if (!_themeChangedBeforeLoad)
                            {
                                await swOrdersMainOrdersTable.DataGrid.SetDisplaySettings(dataGridViewSetting.DisplaySettings);
                            }

                            // Cleared after the first matching config, so later calls apply stored
                            // display settings again.
                            _themeChangedBeforeLoad = false;

                            if (dataGridViewSetting.Filters != null)
                            {
                                swFilterCollectionPanel1.SetFilters(dataGridViewSetting.Filters);
                                if (dataGridViewSetting.Filters.Any(x => x.Key == swOrdersTable.OrderSourceFilterKey))
                                {
                                    // Only the FilterOperator is copied onto the table's existing
                                    // OrderSourceFilter; the filter object itself is kept.
                                    swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator = dataGridViewSetting.Filters.Single(x => x.Key == swOrdersTable.OrderSourceFilterKey).Value.FilterOperator;

                                    // Same mapping as in AddFilters. If this assignment raises
                                    // swCBShowAlgoOrders_CheckedChanged, that handler finds the
                                    // operator already matching and only refreshes the grid.
                                    if (swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
                                    {
                                        swCBShowAlgoOrders.Checked = true;
                                    }
                                    else
                                    {
                                        swCBShowAlgoOrders.Checked = false;
                                    }
                                }
                            }
                        }
                    }
                }

                if (!columnsLoaded)
                {
                    var gridViewTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                    // Count must be exactly 1 before Single is called, so zero or duplicate
                    // "Default" templates leave the columns unchanged instead of throwing.
                    if (gridViewTemplates != null
                        && gridViewTemplates.Count(x => x.DataGridName == swOrdersMainOrdersTable.DataGrid.Name && x.TemplateName == "Default") == 1)
                    {
                        var template = gridViewTemplates.Single(x => x.DataGridName == swOrdersMainOrdersTable.DataGrid.Name && x.TemplateName == "Default");
                        await swOrdersMainOrdersTable.DataGrid.UpdateDisplayColumnsFrom(template.DisplayColumns);
                    }
                }
            }
            catch (Exception er)
            {
                await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(er, nameof(SetFormLayout));
            }
        }


        /// <summary>
        /// Stores the choice in UserSettings and disables the manual clear button while
        /// auto-acknowledge is on. Turning it on acknowledges all completed orders at once.
        /// </summary>
        private async void ucCBClearOnCompleted_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var clearOnCompletionChecked = ucCBClearOnCompleted.Checked;
                btnClearCompleted.Enabled = !clearOnCompletionChecked;

                // This can raise UserSettings change events, whose handlers set the checkbox back
                // to the same value.
                UserSettings.Instance.AcknowledgedOrdersOnCompletion = clearOnCompletionChecked;
                if (clearOnCompletionChecked)
                {
                    await swOrdersMainOrdersTable.AcknowledgedCompletedOrders(ClearCompletedOrderType.All);
                }
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(ucCBClearOnCompleted_CheckedChanged));
                }
                catch { }
            }
        }

        private async void btnCancelSelected_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Button btnCancelOrders)
                {
                    return;
                }

                // (0, Height) is the button's bottom-left corner. A button at screen (100, 200)
                // with height 24 opens the menu at (100, 224), directly under it.
                var point = btnCancelOrders.PointToScreen(new Point(0, btnCancelOrders.Height));
                cmsCancelOrders.Show(point);
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error(er, nameof(btnCancelSelected_Click));
                }
                catch { }
            }
        }

        /// <summary>
        /// Draws a border only while the cancel menu is open. Width − 1 and Height − 1 are used
        /// because DrawRectangle covers one pixel more than its size, and this keeps the outline
        /// inside the button.
        /// </summary>
        private async void btnCancelOrders_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Button btnCancelOrders)
                {
                    return;
                }

                if (!cmsCancelOrders.Visible)
                {
                    return;
                }

                e.Graphics.DrawRectangle(
                    new Pen(ThemeColors.CMS_MenuBorder),
                    new Rectangle(0, 0, btnCancelOrders.Width - 1, btnCancelOrders.Height - 1)
                );
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(btnCancelOrders_Paint));
                }
                catch { }
            }
        }

        private async void cmsCancelOrders_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Forces a repaint so the Paint handler adds or removes the border as the menu
                // opens or closes.
                btnCancelOrders.Invalidate();
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(cmsCancelOrders_VisibleChanged));
                }
                catch { }
            }
        }

        private async void miCancelOrder_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not ToolStripMenuItem menuItem)
                {
                    return;
                }

                CancelType cancelType;
                if (menuItem.Tag is CancelType tag)
                {
                    cancelType = tag;
                }
                else
                {
                    return;
                }

                // The table performs the actual cancel for the chosen scope: all, selected, buys
                // or sells.
                await swOrdersMainOrdersTable.CancelOrders(cancelType);
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(miCancelOrder_Click));
                }
                catch { }
            }
        }

        private async void miCancelAllGlobal_Click(object sender, EventArgs e)
        {
            try
            {
                // Calls the table's CancelAllOrders rather than CancelOrders with CancelType.All.
                await swOrdersMainOrdersTable.CancelAllOrders();
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(miCancelAllGlobal_Click));
                }
                catch { }
            }
        }

        private async void btnClearCompleted_Click(object sender, EventArgs e)
        {
            try
            {
                await swOrdersMainOrdersTable.AcknowledgedCompletedOrders(ClearCompletedOrderType.All);
            }
            catch (Exception er)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(btnClearCompleted_Click));
                }
                catch { }
            }
        }

        /// <summary>
        /// Ticked sets the order-source filter to NoFilter, which shows every order; unticked sets
        /// it to NotEquals. The operator is written only when it differs, but the grid is
        /// reprocessed in every case. For example, unticking while NoFilter is set switches to
        /// NotEquals and then refreshes.
        /// </summary>
        private async void swCBShowAlgoOrders_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var checkState = swCBShowAlgoOrders.Checked;
                if (checkState && swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NoFilter)
                {
                    swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NoFilter;
                }
                else if (!checkState && swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NotEquals)
                {
                    swOrdersMainOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NotEquals;
                }

                await swOrdersMainOrdersTable.DataGrid.ProcessUpdate(true, false, true);
            }
            catch (Exception er)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(swCBShowAlgoOrders_CheckedChanged));
                }
                catch { }
            }
        }


        /// <summary>
        /// Runs 500 iterations and shows running averages of the time between iterations and of the
        /// per-iteration clock span, plus progress and the total seconds. Each iteration first
        /// waits on _slim and then advances a cyclic index over _sims.
        /// </summary>
        private async void btnSimRunTimes_Click(object sender, EventArgs e)
        {
            try
            {
                var count = 500;
                var index = 0;
                DateTime dt = DateTime.Now;
                DateTime dtRow = DateTime.MinValue;
                DateTime dtClos;
                var objTime = 0.0;
                var rowTime = 0.0;

                for (int i = 0; i < count; i++)
                {
                    await _slim.WaitAsync();
                    // The first iteration has no previous start time, so nothing is measured. From
                    // i = 1 on, rowTime holds i intervals; for example, i = 2 with rowTime 40 ms
                    // shows "Avg Time Both: 20ms".
                    if (dtRow != DateTime.MinValue)
                    {
                        rowTime += (DateTime.Now - dtRow).TotalMilliseconds;
                        lblSimTimeDisplayBoth.Text = $"Avg Time Both: {rowTime / i:N0}ms";
                        // Refresh repaints the label immediately instead of waiting for the
                        // message loop.
                        lblSimTimeDisplayBoth.Refresh();
                        lblSimTimeDisplayRow.Text = $"Avg Time Row: {(rowTime - objTime) / i:N0}ms";
                        lblSimTimeDisplayRow.Refresh();
                    }

                    dtRow = DateTime.Now;

                    // Cycles 0, 1, …, _sims.Count − 1 and back to 0. With zero or one set, the
                    // index stays at 0.
                    index = index < _sims.Count - 1 ? index + 1 : 0;
                    dtClos = System.DateTime.Now;
                    objTime += (DateTime.Now - dtClos).TotalMilliseconds;

                    // Divided by i + 1 because objTime already includes this iteration.
                    lblSimTimeDisplayObject.Text = $"Avg Time Obj: {objTime / (i + 1):N0}ms";
                    lblSimTimeDisplayObject.Refresh();
                    lblSimRunTimes.Text = $"{i + 1} of {count}";
                    lblSimRunTimes.Refresh();
                }

                // N0 rounds the total to whole seconds.
                lblSimRunTimes.Text = $"Done: {(DateTime.Now - dt).TotalSeconds:N0}s";
            }
            catch (Exception er)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(btnSimRunTimes_Click));
                }
                catch { }
            }
        }

        private async void btnSimAutosizeAllColumns_Click(object sender, EventArgs e)
        {
            try
            {
                swOrdersMainOrdersTable.DataGrid.AutoSizeAllColumns();
            }
            catch (Exception er)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(er, nameof(btnSimAutosizeAllColumns_Click));
                }
                catch { }
            }
        }

        /// <summary>
        /// Resets the cached sets, the PostSimData totals and their labels. This runs synchronously
        /// on the UI thread.
        /// </summary>
        private void btnSimClearCache_Click(object sender, EventArgs e)
        {
            _sims.Clear();
            _simTime = 0;
            _simCount = 0;
            lblSimSimsCount.Text = $"Sets: {_sims.Count}";
            lblSimTimeDisplayObject.Text = $"Time Obj: {_simTime}ms";
            lblSimRunCount.Text = $"Count: {_simCount}";
        }
        /// <summary>
        /// Total milliseconds spent in NewDataFromSim across PostSimData calls; _simCount holds how
        /// many calls were made.
        /// </summary>
        private double _simTime = 0;
        private int _simCount = 0;
        /// <summary>
        /// Starts with one free slot and gates each iteration of the btnSimRunTimes_Click loop.
        /// </summary>
        private System.Threading.SemaphoreSlim _slim = new System.Threading.SemaphoreSlim(1);
    }
}
