/*
 * Shows an account's positions, open orders and completed orders as three grids stacked in one
 * panel behind a strip of tab-like radio buttons. Choosing an account or instrument writes new
 * values into hidden filter objects that the grids share, then asks each grid to process an
 * update. Each grid's change event then rewrites its tab text with the filtered row count.
 * _profSelection ties every tab button to its grid, its right-hand controls and a no-account
 * panel, and z-order rather than visibility decides which of these is seen. A tab can be popped
 * out into a ucWidgetBox inside WidgetContainer and popped back in, which moves its grid and
 * controls between parents. Clicking a Trade suffix on a symbol cell raises NewInstrumentSelected.
 */
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.MVC;
using Sandwich.Properties;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Sandwich.Theming.ThemeDGV;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.InstrumentData;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using static Sandwich.CustomControls.AdvancedDataGridView.Affix;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucPositionsOrders : UserControl, IDMASelection
    {
        /// <summary>
        /// Null means no account is selected. In that state SwitchProfTabs, UpdateHeadings and the
        /// pop-out code keep the no-account panels on top and leave the row counts off the tabs.
        /// </summary>
        private SandwichManager_Account? _selectedAccount = null;
        /// <summary>
        /// The last instrument passed to SelectNewInstrument. ShowTradeSymbolSufix hides the Trade
        /// suffix on rows whose SymbolSW equals this instrument's SymbolSW.
        /// </summary>
        private SWInstrument_Display? _selectedInstrument = null;
        /// <summary>
        /// Filter on SymbolSW. SetupFilters adds this one object to both the open and completed
        /// orders grids, so a single Value change reaches both.
        /// </summary>
        private FilterBy _ordersInstrumentFilter = new FilterBy();
        /// <summary>
        /// Filter on ApiKeyUniqueId, shared in the same way by both orders grids.
        /// </summary>
        private FilterBy _ordersAccountFilter = new FilterBy();
        /// <summary>
        /// Instrument filter used only by the positions grid.
        /// </summary>
        private FilterBy _positionsInstrumentFilter = new FilterBy();
        /// <summary>
        /// Account filter used only by the positions grid.
        /// </summary>
        private FilterBy _positionsAccountFilter = new FilterBy();
        /// <summary>
        /// Maps each tab button to its helper, which holds the grid, the right-hand controls, the
        /// no-account panel and, while popped out, the widget box. Several loops act on the first
        /// suitable entry in enumeration order.
        /// </summary>
        private Dictionary<RadioButton, ProfSelectionHelper> _profSelection = new();

        /// <summary>
        /// Images for the pop-in button in a popped-out header and for the pop-out hint shown on a
        /// hovered tab.
        /// </summary>
        private Image _popIn = Resources.PopIn;
        private Image _popOut = Resources.PopOut;

        /// <summary>
        /// Set to the tab strip in the constructor.
        /// </summary>
        public Control MoveControl { get; private set; }
        /// <summary>
        /// Raised when a Trade suffix is clicked, carrying the row's exchange symbol, instrument
        /// kind and exchange name.
        /// </summary>
        public event EventHandler<InstrumentSelectedEventArgs>? NewInstrumentSelected;

        /// <summary>
        /// Host for popped-out widgets. It must be assigned before PopOut runs, because PopOut adds
        /// the new box to its Controls.
        /// </summary>
        public ucWidgetContainer WidgetContainer { get; set; } = null!;

        public ucPositionsOrders()
        {
            // The order matters here. The designer controls must exist before the filters and
            // affixes look up their columns, and the helpers must be registered before
            // SetNoAccountView and SwitchProfTabs walk them.
            InitializeComponent();
            SetupFilters();
            SetupColumnAffix();

            MoveControl = pnlProfSelectionTabs;
            // Each tab gets its own no-account panel, which is created in front of the grids in
            // pnlPosOrdMain.
            _profSelection.Add(rbtnPositions, new ProfSelectionHelper(rbtnPositions) { RightControl = cbxShowAll, DataGrid = swPositionsDMA, Name = "Positions", NoAccountPanel = CreateNoAccountSelectedPanel() });
            _profSelection.Add(rbtnOrders, new ProfSelectionHelper(rbtnOrders) { RightControl = pnlOrdersControls, DataGrid = swOrdersDMA, Name = "Orders", NoAccountPanel = CreateNoAccountSelectedPanel() });
            _profSelection.Add(rbtnCompletedOrders, new ProfSelectionHelper(rbtnCompletedOrders) { RightControl = cbxShowAllCompletedOrders, DataGrid = swCompletedOrdersDMA, Name = "Completed Orders", NoAccountPanel = CreateNoAccountSelectedPanel() });
            // The designer gave the grids fixed positions. Here all three fill the main panel and
            // stay visible, so only their z-order decides which one is seen.
            foreach (var ps in _profSelection.Values)
            {
                ps.DataGrid.Visible = true;
                ps.DataGrid.Dock = DockStyle.Fill;
            }
            foreach (var rb in _profSelection.Keys)
            {
                if (rb is swRadioButton sw)
                {
                    sw.Font = new Font("Segoe UI Semibold", 9F);
                }
            }
            // Any change in a grid's filtered data reaches swDataGrid_DataGridChanged, which
            // refreshes that grid's tab count.
            swPositionsDMA.DataGrid.DataGridChanged += swDataGrid_DataGridChanged;
            swOrdersDMA.DataGrid.DataGridChanged += swDataGrid_DataGridChanged;
            swCompletedOrdersDMA.DataGrid.DataGridChanged += swDataGrid_DataGridChanged;

            // Column layouts are taken from named templates when those templates exist.
            SetupColumnsFromTemplates();
            // With no account yet, SetNoAccountView covers every grid. SwitchProfTabs then only
            // colours the Positions tab and shows its check box.
            SetNoAccountView(true);
            SwitchProfTabs(rbtnPositions);
            SetTheme();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // This runs before the settings event is hooked. If it changes cbxShowAll,
            // cbInstrumentFilter_CheckedChanged syncs the other boxes and the instrument filters.
            ApplyUserSettings();
            Sandwich.Forms.UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
        }

        /// <summary>
        /// Re-colours the no-account panels and sets every grid's row height to 24. It also runs on
        /// each theme change.
        /// </summary>
        private void SetTheme()
        {
            foreach (var ps in _profSelection.Values)
            {
                ps.NoAccountPanel.BackColor = ThemeColors.WFL_BackgroundColor;
                if (ps.DataGrid is IswTable dt)
                {
                    dt.DataGrid.DisplaySettings.RowHeight = 24;
                }
            }
        }

        /// <summary>
        /// Exceptions are logged here instead of being passed back to whoever raised the theme
        /// event.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Passing an account that is == to the current one does nothing. Otherwise the account
        /// key's UniqueId goes into both account filters, or an empty string if the account or its
        /// key is null. Each grid then processes an update and the no-account view is turned on or
        /// off.
        /// </summary>
        public async Task SelectNewAccount(SandwichManager_Account? account, ExchangeName? exchangeName)
        {
            if (account == _selectedAccount)
            {
                return;
            }
            _selectedAccount = account;
            _positionsAccountFilter.Value = _selectedAccount?.Key?.UniqueId ?? "";
            _ordersAccountFilter.Value = _selectedAccount?.Key?.UniqueId ?? "";

            // _selectedAccount is already set before these updates, so UpdateHeadings sees the new
            // account and writes counts.
            swOrdersDMA.DataGrid.ProcessUpdate();
            swCompletedOrdersDMA.DataGrid.ProcessUpdate();
            swPositionsDMA.DataGrid.ProcessUpdate();

            // For a null account, the tabs revert to bare names and the panels cover the grids.
            // Otherwise the view switches to the first docked tab.
            if (_selectedAccount == null)
            {
                SetNoAccountView(true);
            }
            else
            {
                SetNoAccountView(false);
            }
        }

        /// <summary>
        /// Returns early when IsSameInstrument reports no change, and that check compares exchange,
        /// exchange symbol and kind. The filters themselves take SymbolSW, which becomes null when
        /// instrument is null.
        /// </summary>
        public async Task SelectNewInstrument(SWInstrument_Display? instrument)
        {
            if (IsSameInstrument(instrument))
            {
                return;
            }
            _selectedInstrument = instrument;
            _positionsInstrumentFilter.Value = _selectedInstrument?.SymbolSW;
            _ordersInstrumentFilter.Value = _selectedInstrument?.SymbolSW;

            swOrdersDMA.DataGrid.ProcessUpdate();
            swCompletedOrdersDMA.DataGrid.ProcessUpdate();
            swPositionsDMA.DataGrid.ProcessUpdate();
        }

        /// <summary>
        /// True puts every no-account panel in front of its grid and hides Cancel All. False sends
        /// the panels back, reselects the first tab that is not popped out and shows Cancel All.
        /// </summary>
        public void SetNoAccountView(bool noAccount)
        {
            if (noAccount)
            {
                foreach (ProfSelectionHelper helper in _profSelection.Values)
                {
                    // The counts are dropped from the tab and header text because UpdateHeadings
                    // writes nothing while no account is selected.
                    helper.RadioButton.Text = helper.Name;
                    SetPoppedOutWidgetText(helper, helper.Name);
                    // Within each grid's current parent, either the main panel or a widget box,
                    // the panel goes in front of the grid.
                    helper.DataGrid.SendToBack();
                    helper.NoAccountPanel.BringToFront();
                }
                btnCancelAllOrders.Visible = false;
            }
            else
            {
                // The panels go behind, and SwitchProfTabs then orders the grids.
                HideAllNoAccountPanels();
                // If every tab is popped out, FirstOrDefault returns a default pair whose Value is
                // null, so no tab is switched.
                var visbleProf = _profSelection.FirstOrDefault(x => x.Value.PoppedOutWidget == null);
                if (visbleProf.Value != null)
                {
                    SwitchProfTabs(visbleProf.Key);
                }
                btnCancelAllOrders.Visible = true;
            }
        }
        /// <summary>
        /// Sends every no-account panel behind its siblings, whichever parent it currently has.
        /// </summary>
        private void HideAllNoAccountPanels()
        {
            foreach (ProfSelectionHelper helper in _profSelection.Values)
            {
                helper.NoAccountPanel.SendToBack();
            }
        }

        /// <summary>
        /// Raises NewInstrumentSelected only for a non-null instrument that differs from the
        /// selected one by exchange, exchange symbol or kind.
        /// </summary>
        private void NotifySelectedInstrumentChanged(SWInstrument? instrument)
        {
            if (instrument == null)
            {
                return;
            }

            if (IsSameInstrument(instrument))
            {
                return;
            }

            NewInstrumentSelected?.Invoke(this, new InstrumentSelectedEventArgs(instrument));
        }

        /// <summary>
        /// Two nulls count as the same, and one null does not. Otherwise the result is true only
        /// when ExchangeName, SymbolExchange and ExchangeInstrumentKind all match. For example, the
        /// same exchange symbol on another exchange counts as different.
        /// </summary>
        private bool IsSameInstrument(SWInstrument? instrument)
        {
            if ((_selectedInstrument == null) && (instrument == null))
            {
                return true;
            }
            if (_selectedInstrument == null)
            {
                return false;
            }
            if (instrument == null)
            {
                return false;
            }
            if (_selectedInstrument.ExchangeName != instrument.ExchangeName)
            {
                return false;
            }
            if (_selectedInstrument.SymbolExchange != instrument.SymbolExchange)
            {
                return false;
            }
            if (_selectedInstrument.ExchangeInstrumentKind != instrument.ExchangeInstrumentKind)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restores a saved pop-out. A detail named widProf_ plus a tab's Name, as PopOut builds
        /// it, is popped out at its saved grid position. The names come from the designer, so the
        /// completed tab's widget is widProf_rbtnRecentOrders.
        /// </summary>
        public void PopOutFromDetail(WidgetDetails detail)
        {
            foreach (KeyValuePair<RadioButton, ProfSelectionHelper> ps in _profSelection)
            {
                if (detail.Name == "widProf_" + ps.Key.Name)
                {
                    PopOut(ps.Key, detail);
                }
            }
        }

        private Panel CreateNoAccountSelectedPanel()
        {
            Panel pnl = new Panel();
            pnl.BackColor = ThemeColors.WFL_BackgroundColor;
            swLabel lbl = new swLabel();
            // In Windows Forms label text, the doubled ampersand displays as a single ampersand.
            lbl.Text = "Load && Select an Account to View this Content";
            lbl.Parent = pnl;
            lbl.AutoSize = false;
            lbl.LabelType = swLabel.Type.SubHeading;
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.Dock = DockStyle.Fill;
            // Parenting to the main panel and then calling BringToFront puts the new panel above
            // the grids.
            pnl.Parent = pnlPosOrdMain;
            pnl.Dock = DockStyle.Fill;
            pnl.Visible = true;
            pnl.BringToFront();
            return pnl;
        }

        /// <summary>
        /// Marks the given tab as selected, shows only its right-hand controls and, when an account
        /// is selected, brings its grid to the top. Tabs that are popped out are left as they are.
        /// </summary>
        private void SwitchProfTabs(RadioButton rbtn)
        {
            // Setting Checked raises CheckedChanged, whose handler calls this method again with
            // the button now checked. That inner call finishes first, and this call then repeats
            // the same work.
            if (!rbtn.Checked)
            {
                rbtn.Checked = true;
            }
            // A button that is not in the map is only checked.
            if (!_profSelection.ContainsKey(rbtn))
            {
                return;
            }
            foreach (KeyValuePair<RadioButton, ProfSelectionHelper> item in _profSelection)
            {
                // With an account selected, every grid goes to the front here, and the chosen grid
                // is brought forward last below so that it ends on top.
                if (_selectedAccount != null) item.Value.DataGrid.BringToFront();
                // Popped-out tabs are skipped, so their right-hand controls stay visible in their
                // widget headers.
                if (item.Value.PoppedOutWidget == null)
                {
                    bool selected = item.Key == rbtn;
                    item.Key.ForeColor = (selected ? ThemeColors.TAB_SelectedForeColor : ThemeColors.TAB_DeselectedForeColor);
                    // Only the selected docked tab shows its right-hand controls. These are
                    // cbxShowAll for Positions, the panel holding Cancel All for Orders, and
                    // cbxShowAllCompletedOrders for Completed Orders.
                    item.Value.RightControl.Visible = selected;
                    item.Key.Refresh();
                }
            }
            // Without an account the no-account panels must stay in front, so the grids are not
            // reordered.
            if (_selectedAccount == null)
            {
                return;
            }
            // A popped-out tab is not brought forward here, because its grid now lives in the
            // widget box.
            foreach (KeyValuePair<RadioButton, ProfSelectionHelper> item2 in _profSelection)
            {
                if (item2.Value.PoppedOutWidget == null && item2.Key == rbtn)
                {
                    item2.Value.DataGrid.BringToFront();
                }
            }
        }

        /// <summary>
        /// Moves a tab's grid, no-account panel and right-hand controls into a new ucWidgetBox in
        /// WidgetContainer, and hides the tab button. layoutDetails comes from a saved layout.
        /// Without it, the box is placed below this control's own widget box.
        /// </summary>
        private void PopOut(RadioButton selectedButton, WidgetDetails? layoutDetails = null)
        {
            // Creating a new ucWidgetBox and setting necessary properties
            ucWidgetBox wb = new ucWidgetBox();
            // PopOutFromDetail matches this name, for example widProf_rbtnPositions.
            wb.Name = "widProf_" + selectedButton.Name;
            wb.Visible = false;
            wb.HeaderText = "";
            // Closing is turned off and the built-in header is given zero height, because the
            // header panel built below takes its place.
            wb.CloseAllowed = false;
            wb.CloseForeColour = ThemeColors.WB_CloseForeColor;
            wb.HeaderLineVisible = false;
            wb.HeaderHeight = 0;
            wb.BackColor = ThemeColors.WB_BackColor;
            wb.BorderColour = ThemeColors.WB_BorderColor;
            wb.GripBackColour = ThemeColors.WB_GripBackColor;
            wb.GripForeColour = ThemeColors.WB_GripForeColor;

            // Creating a header panel and setting necessary properties
            Panel headerPanel = new Panel();
            headerPanel.Parent = wb;
            headerPanel.BackColor = ThemeColors.WB_HeaderBackColor;
            // The header takes the tab strip's height, which is 29 in the designer.
            headerPanel.Height = selectedButton.Parent!.Height;
            headerPanel.Dock = DockStyle.Top;

            // Creating a label in the header panel and setting necessary properties
            Label headerLabel = new Label() { Padding = new Padding(15, 0, 0, 0) };
            // Copies the tab's current text, including any count. SetPoppedOutWidgetText keeps it
            // up to date afterwards.
            headerLabel.Text = selectedButton.Text ?? "";
            headerLabel.AutoSize = false;
            headerLabel.Width = 150;
            headerLabel.Parent = headerPanel;
            headerLabel.Dock = DockStyle.Left;
            headerLabel.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            headerLabel.ForeColor = ThemeColors.WB_HeaderForeColor;
            headerLabel.TextAlign = ContentAlignment.MiddleLeft;

            // Creating a pop-in button in the header panel and setting necessary properties
            Button popInButton = new Button();
            // Storing the tab button in Tag lets btnPopIn_Click find which tab to return.
            popInButton.Tag = selectedButton;
            popInButton.FlatStyle = FlatStyle.Flat;
            popInButton.Image = _popIn;
            popInButton.Text = "";
            popInButton.ImageAlign = ContentAlignment.MiddleCenter;
            popInButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            // Width equals the header height, so the button is square.
            popInButton.Width = headerPanel.Height;
            popInButton.FlatAppearance.BorderSize = 0;
            popInButton.Dock = DockStyle.Right;
            popInButton.SendToBack();
            popInButton.Click += btnPopIn_Click;
            popInButton.Parent = headerPanel;
            // Associating the pop-in button with the widget box
            wb.Tag = popInButton;
            // SetPoppedOutWidgetText searches MoveControl for labels to update, so it must be the
            // header panel.
            wb.MoveControl = headerPanel;

            // Adding the widget box to the widget container
            WidgetContainer.Controls.Add(wb);
            // RestoringLayout is switched on only if it was off, and switched off only by the call
            // that turned it on. A pop-out during a wider layout restore therefore does not end
            // that restore early.
            bool restoreModeDoneHere = false;
            if (!WidgetContainer.RestoringLayout)
            {
                WidgetContainer.RestoringLayout = true;
                restoreModeDoneHere = true;
            }
            if (layoutDetails != null)
            {
                WidgetContainer.SetControlPosition(wb, layoutDetails.Row, layoutDetails.Col, layoutDetails.RowSpan, layoutDetails.ColSpan);
            }
            else
            {
                // Updating the widget container order and grid position
                if (Parent is ucWidgetBox parentWB)
                {
                    // The new box goes to the last row spanned by this control's widget box, with
                    // the same column and spans. For example, a parent at row 2 with rowspan 3
                    // puts the box at row 4. If this control is not inside a ucWidgetBox, or its
                    // position is not found, no position is set.
                    if (WidgetContainer.TryGetControlPosition(parentWB, out int row, out int col, out int rowspan, out int colspan))
                    {
                        WidgetContainer.SetControlPosition(wb, row + rowspan - 1, col, rowspan, colspan);
                    }
                }
            }
            if (restoreModeDoneHere)
            {
                WidgetContainer.RestoringLayout = false;
            }
            // Making the widget box visible and focused
            wb.Visible = true;
            // After focus, the tab button is hidden, and rbtnTab_Enter counts visible tabs to
            // decide whether pop-out is still offered.
            wb.Focus();

            // making the original tab button invisible
            selectedButton.Visible = false;

            // adding the datagrid & noaccountselected to the widget box
            _profSelection[selectedButton].DataGrid.Parent = wb;
            // The no-account panel moves along with the grid, and the grid goes in front inside
            // the box.
            _profSelection[selectedButton].NoAccountPanel.Parent = wb;
            _profSelection[selectedButton].DataGrid.BringToFront();

            //adding the controls on the right side of the radio buttons
            _profSelection[selectedButton].RightControl.Parent = headerPanel;
            // Controls at the back dock first. Sending the pop-in button back last puts it at the
            // far right, with the right-hand controls docked beside it.
            _profSelection[selectedButton].RightControl.SendToBack();
            popInButton.SendToBack();
            // Shown whatever tab is selected, because it now sits in the widget header.
            _profSelection[selectedButton].RightControl.Visible = true;

            // assign the ucWidgetBox so when we need to switch back
            _profSelection[selectedButton].PoppedOutWidget = wb;

            // Checks the first tab that is still docked, so the strip keeps a selection. If none
            // is visible, nothing is checked.
            foreach (RadioButton rb in _profSelection.Keys)
            {
                if (rb.Visible)
                {
                    rb.Checked = true;
                    break;
                }
            }

            // Without an account, the no-account panel also covers the grid inside the box.
            if (_selectedAccount == null)
            {
                _profSelection[selectedButton].NoAccountPanel.BringToFront();
            }
        }

        /// <summary>
        /// Reverses PopOut. The grid and panel return to pnlPosOrdMain and the right-hand controls
        /// return to the tab strip before the box is disposed, since disposing a control also
        /// disposes its children.
        /// </summary>
        private void PopIn(RadioButton selectedButton)
        {
            ucWidgetBox? wb = _profSelection[selectedButton].PoppedOutWidget;
            selectedButton.Visible = true;

            // Reconfigure datagrid & account panel to the prof 
            _profSelection[selectedButton].DataGrid.Parent = pnlPosOrdMain;
            _profSelection[selectedButton].NoAccountPanel.Parent = pnlPosOrdMain;
            _profSelection[selectedButton].DataGrid.BringToFront();

            // Adding the controls back to the radio panal
            _profSelection[selectedButton].RightControl.Visible = false;
            // Kept hidden after moving back, because SwitchProfTabs shows it only when this tab is
            // selected.
            _profSelection[selectedButton].RightControl.Parent = pnlProfSelectionTabs;
            _profSelection[selectedButton].PoppedOutWidget = null;
            if (wb != null)
            {
                wb.Visible = false;
                wb.Dispose();
            }

            if (_selectedAccount == null)
            {
                _profSelection[selectedButton].NoAccountPanel.BringToFront();
            }
            // Checking the tab raises CheckedChanged, which runs SwitchProfTabs and brings this
            // grid forward when an account is selected.
            selectedButton.Checked = true;
        }

        /// <summary>
        /// Only the pop-in buttons built in PopOut carry a RadioButton in Tag, so any other sender
        /// does nothing.
        /// </summary>
        private void btnPopIn_Click(object? sender, EventArgs e)
        {
            try
            {
                Button? button = sender as Button;
                if (button == null)
                {
                    return;
                }
                if (button.Tag is RadioButton selectedButton)
                {
                    PopIn(selectedButton);
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnPopIn_Click");
            }
        }

        /// <summary>
        /// Pops a tab out only when it shows the pop-out image and the click falls within its
        /// rightmost 20 pixels. On a 120-wide tab that means X of 100 or more, and on the 170-wide
        /// Completed tab X of 150 or more. Other clicks only select the tab through CheckedChanged.
        /// </summary>
        private void rbtnTab_Click(object? sender, EventArgs e)
        {
            try
            {
                RadioButton? rb = sender as RadioButton;
                if (rb == null)
                {
                    return;
                }
                Point p = rb.PointToClient(Cursor.Position);
                if (rb.Image == null || (p.X < (rb.Width - 20)))
                {
                    return;
                }
                PopOut(rb);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnTab_Click");
            }
        }

        /// <summary>
        /// Only the newly checked button acts. The CheckedChanged raised when the previous tab is
        /// unchecked is ignored.
        /// </summary>
        private void rbtnTab_CheckChanged(object? sender, EventArgs e)
        {
            try
            {
                swRadioButton? rb = sender as swRadioButton;
                if (rb == null)
                {
                    return;
                }

                if (!rb.Checked)
                {
                    return;
                }
                SwitchProfTabs(rb);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnTab_CheckChanged");
            }
        }

        /// <summary>
        /// Shows the pop-out image on hover only while more than one tab is still docked. The last
        /// docked tab therefore never shows the image and cannot be popped out by a click.
        /// </summary>
        private void rbtnTab_Enter(object? sender, EventArgs e)
        {
            try
            {
                swRadioButton? rb = sender as swRadioButton;
                if (rb == null)
                {
                    return;
                }

                if (_profSelection.Keys.Where(x => x.Visible).Count() <= 1)
                {
                    return;
                }

                if (rb.Image == null)
                {
                    rb.Image = _popOut;
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnTab_Enter");
            }
        }

        /// <summary>
        /// Clearing the image also turns off the click-to-pop-out area in rbtnTab_Click.
        /// </summary>
        private void rbtnTab_Leave(object? sender, EventArgs e)
        {
            try
            {
                swRadioButton? rb = sender as swRadioButton;
                if (rb == null)
                {
                    return;
                }
                rb.Image = null;
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnTab_Leave");
            }
        }

        /// <summary>
        /// Returns the cell style's own font with the theme's edit-gear colour, whatever the row or
        /// cell value.
        /// </summary>
        public FontColour GetTradeSymbolFontColor(object rowValue, object? cellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
        {
            var f = new FontColour()
            {
                Font = cellStyle.Font,
                Colour = ThemeColors.DGV_EditColumnGear
            };

            return f;
        }

        /// <summary>
        /// Adds a Trade suffix to the SymbolSW and SymbolExchange columns of all three tables.
        /// Columns are found by comparing their bound PropertyInfo with the one obtained by
        /// reflection. A missing column gives null and is skipped, while two matches would make
        /// SingleOrDefault throw.
        /// </summary>
        private void SetupColumnAffix()
        {
            DisplayColumn? posSymbolSW = swPositionsDMA.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.SymbolSW)); });
            SetupAffix(posSymbolSW);

            DisplayColumn? posSymbolSWExchange = swPositionsDMA.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.SymbolExchange)); });
            SetupAffix(posSymbolSWExchange);

            DisplayColumn? ordersSymbolSW = swOrdersDMA.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)); });
            SetupAffix(ordersSymbolSW);

            DisplayColumn? ordersSymbolExchange = swOrdersDMA.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolExchange)); });
            SetupAffix(ordersSymbolExchange);

            // The completed table also holds DisplayOrder rows, so the same properties are looked
            // up there.
            DisplayColumn? romweSymbolSW = swCompletedOrdersDMA.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)); });
            SetupAffix(romweSymbolSW);

            DisplayColumn? romweSymbolExchange = swCompletedOrdersDMA.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolExchange)); });
            SetupAffix(romweSymbolExchange);


        }

        /// <summary>
        /// The user cannot hide the suffix. Clicks go to SymbolSWTradeAffix_CellMouseClickEvent,
        /// and the suffix is drawn only while ShowTradeSymbolSufix returns true, with a placeholder
        /// size of 35.
        /// </summary>
        private void SetupAffix(DisplayColumn? posSymbolSW)
        {
            if (posSymbolSW != null)
            {
                Affix symbolSWTradeAffix = AddTextAffix(AffixType.Suffix, posSymbolSW, DisplayColumnAffixType.Text, null, "Trade", false, null, "TradeSymbol", false);
                symbolSWTradeAffix.AllowUserToChangeVisibility = false;
                symbolSWTradeAffix.CellMouseClickEvent += SymbolSWTradeAffix_CellMouseClickEvent;
                symbolSWTradeAffix.OverrideIsVisible = ShowTradeSymbolSufix;

                symbolSWTradeAffix.PlaceHolderSize = 35;
            }
        }
        /// <summary>
        /// Shows the suffix only while the mouse is over that very cell and the row's SymbolSW
        /// differs from the selected instrument's. With no instrument selected, the comparison is
        /// against null, so any row with a SymbolSW can show it. Any exception is logged once at
        /// debug level and hides the suffix.
        /// </summary>
        private bool ShowTradeSymbolSufix(object? dataRow, DataGridViewCell cell)
        {
            try
            {
                if (dataRow == null)
                {
                    return false;
                }

                ExchangeName? exchangeName = null;
                Point? mousePoint = null;
                Rectangle? cellRect = null;

                // The grid's Visible flag decides which grid a row belongs to. Open and completed
                // orders share the DisplayOrder row type, so the cell's own grid decides for them.
                if (dataRow is DisplayRow<DisplayPosition> dp && swPositionsDMA.Visible)
                {
                    if (dp.Row.SymbolSW == _selectedInstrument?.SymbolSW)
                    {
                        return false;
                    }
                    exchangeName = dp.Row.ExchangeName;
                    mousePoint = swPositionsDMA.DataGrid.PointToClient(Cursor.Position);
                    // The rectangle takes the displayed cell's location and the cell's size, in
                    // the same grid client coordinates as mousePoint.
                    cellRect = new Rectangle(swPositionsDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location, cell.Size);
                }
                else if (dataRow is DisplayRow<DisplayOrder> dor && cell.DataGridView == swOrdersDMA.DataGrid)
                {
                    if (dor.Row.SymbolSW == _selectedInstrument?.SymbolSW)
                    {
                        return false;
                    }
                    exchangeName = dor.Row.ExchangeName;
                    mousePoint = swOrdersDMA.DataGrid.PointToClient(Cursor.Position);
                    cellRect = new Rectangle(swOrdersDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location, cell.Size);
                }
                else if (dataRow is DisplayRow<DisplayOrder> droru && cell.DataGridView == swCompletedOrdersDMA.DataGrid)
                {
                    if (droru.Row.SymbolSW == _selectedInstrument?.SymbolSW)
                    {
                        return false;
                    }
                    exchangeName = droru.Row.ExchangeName;
                    mousePoint = swCompletedOrdersDMA.DataGrid.PointToClient(Cursor.Position);
                    cellRect = new Rectangle(swCompletedOrdersDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location, cell.Size);
                }
                else
                {
                    return false;
                }
                // If any of the three values is still null, the method falls through to false.
                if ((exchangeName != null) && (mousePoint != null) && (cellRect != null))
                {
                    return cellRect.Value.Contains(mousePoint.Value);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance.LoggerAsync.LogDebugMessageOnce("There was an error in ShowTradeSymbolSufix in the ucPositionsOrders class. Error: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Each grid takes the column layout of one named template within a named group. If the
        /// group or template is missing, the grid keeps its columns, and two templates with the
        /// same name would make SingleOrDefault throw.
        /// </summary>
        private void SetupColumnsFromTemplates()
        {
            AdvancedGridViewTemplate? gridTemplateOrders = AdvancedGridViewTemplate.GetTemplate("swOrdersDMA_UnderlyingGrid")?.SingleOrDefault(x => x.TemplateName == "DMA_Orders");
            if (gridTemplateOrders != null)
            {
                swOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(gridTemplateOrders.DisplayColumns);
            }

            AdvancedGridViewTemplate? gridTemplatePositions = AdvancedGridViewTemplate.GetTemplate("swPositionsDMA_UnderlyingGrid")?.SingleOrDefault(x => x.TemplateName == "DMA_Positions");
            if (gridTemplatePositions != null)
            {
                swPositionsDMA.DataGrid.UpdateDisplayColumnsFrom(gridTemplatePositions.DisplayColumns);
            }

            AdvancedGridViewTemplate? gridTemplateRecentOrders = AdvancedGridViewTemplate.GetTemplate("swOrdersRecentDMA_UnderlyingGrid")?.SingleOrDefault(x => x.TemplateName == "DMA_RecentOrders");
            if (gridTemplateRecentOrders != null)
            {
                swCompletedOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(gridTemplateRecentOrders.DisplayColumns);
            }
        }
        /// <summary>
        /// Open orders filter on Acknowledged equal to false, plus the shared account and
        /// instrument filters. Completed orders use the same shared filters, plus IsCompleted equal
        /// to true and IsCleared equal to false. Positions use their own account and instrument
        /// filters. The account and symbol lookups use Single, so a grid lacking those columns
        /// makes construction throw.
        /// </summary>
        private void SetupFilters()
        {
            // Overrides the designer value, so only the open orders grid gets a cancel column.
            swOrdersDMA.ShowCancelColumn = true;
            swCompletedOrdersDMA.ShowCancelColumn = false;
            FilterBy removeClearedOrders = new FilterBy();
            removeClearedOrders.HiddenFilter = true;
            removeClearedOrders.FilterByColumn = swOrdersDMA.DataGrid.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Acknowledged)); });
            removeClearedOrders.FilterOperator = FilterOperator.Equals;
            removeClearedOrders.Value = false;
            swOrdersDMA.DataGrid.Filters.Add(removeClearedOrders);

            // Both shared orders filters take their column from the open orders grid, and the same
            // FilterBy object is then added to the completed grid.
            _ordersAccountFilter.FilterByColumn = swOrdersDMA.DataGrid.DisplayColumns.Single(s => { return s.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ApiKeyUniqueId)); });
            _ordersAccountFilter.FilterOperator = FilterOperator.Equals;
            _ordersAccountFilter.HiddenFilter = true;
            swOrdersDMA.DataGrid.Filters.Add(_ordersAccountFilter);
            swCompletedOrdersDMA.DataGrid.Filters.Add(_ordersAccountFilter);

            _ordersInstrumentFilter.FilterByColumn = swOrdersDMA.DataGrid.DisplayColumns.Single(s => { return s.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)); });
            _ordersInstrumentFilter.FilterOperator = FilterOperator.Equals;
            _ordersInstrumentFilter.HiddenFilter = true;
            swOrdersDMA.DataGrid.Filters.Add(_ordersInstrumentFilter);
            swCompletedOrdersDMA.DataGrid.Filters.Add(_ordersInstrumentFilter);

            FilterBy recentIsCompleted = new FilterBy();
            recentIsCompleted.FilterByColumn = swCompletedOrdersDMA.DataGrid.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCompleted)); });
            recentIsCompleted.FilterOperator = FilterOperator.Equals;
            recentIsCompleted.Value = true;
            recentIsCompleted.HiddenFilter = true;
            swCompletedOrdersDMA.DataGrid.Filters.Add(recentIsCompleted);

            FilterBy orderNotCleared = new FilterBy();
            orderNotCleared.FilterByColumn = swCompletedOrdersDMA.DataGrid.DisplayColumns.SingleOrDefault(x => { return x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCleared)); });
            orderNotCleared.FilterOperator = FilterOperator.Equals;
            orderNotCleared.Value = false;
            orderNotCleared.HiddenFilter = true;
            swCompletedOrdersDMA.DataGrid.Filters.Add(orderNotCleared);

            _positionsAccountFilter.FilterByColumn = swPositionsDMA.DataGrid.DisplayColumns.Single(s => { return s.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.ApiKeyUniqueId)); });
            _positionsAccountFilter.FilterOperator = FilterOperator.Equals;
            _positionsAccountFilter.HiddenFilter = true;
            swPositionsDMA.DataGrid.Filters.Add(_positionsAccountFilter);

            _positionsInstrumentFilter.FilterByColumn = swPositionsDMA.DataGrid.DisplayColumns.Single(s => { return s.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.SymbolSW)); });
            _positionsInstrumentFilter.FilterOperator = FilterOperator.Equals;
            _positionsInstrumentFilter.HiddenFilter = true;
            swPositionsDMA.DataGrid.Filters.Add(_positionsInstrumentFilter);
        }

        /// <summary>
        /// DataGridChanged may arrive on another thread. Invoke runs UpdateHeadings on the UI
        /// thread and blocks until it finishes.
        /// </summary>
        private void UpdateHeadingsOnCorrectThread(object? sender, swDataGridEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() =>
                {
                    UpdateHeadings(sender, e);
                });
                return;
            }
            UpdateHeadings(sender, e);
        }

        /// <summary>
        /// Without an account, the bare names set by SetNoAccountView are kept. Otherwise the grid
        /// that raised the event picks its tab, and the tab plus any popped-out header show the
        /// name with the filtered count. For example, 7 rows give "Orders (7)", and the designer
        /// text "Completed Orders (111)" is replaced in this way.
        /// </summary>
        private void UpdateHeadings(object? sender, swDataGridEventArgs e)
        {
            if (_selectedAccount == null)
            {
                return;
            }

            DataGridView? dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            int c = e.FilteredData.Count();
            RadioButton? tabControl = null;
            if (dgv == swOrdersDMA.DataGrid)
            {
                tabControl = rbtnOrders;
            }
            else if (dgv == swPositionsDMA.DataGrid)
            {
                tabControl = rbtnPositions;
            }
            else if (dgv == swCompletedOrdersDMA.DataGrid)
            {
                tabControl = rbtnCompletedOrders;
            }
            if (tabControl != null)
            {
                if (_profSelection.TryGetValue(tabControl, out var profHelper))
                {
                    string text = profHelper.Name + $" ({c})";
                    tabControl.Text = text;
                    SetPoppedOutWidgetText(profHelper, text);
                }
            }
        }

        /// <summary>
        /// Writes the text into every Label placed directly on the widget's header panel, which
        /// PopOut fills with one header label. Nothing happens for a tab that is not popped out.
        /// </summary>
        private void SetPoppedOutWidgetText(ProfSelectionHelper helper, string text)
        {
            if (helper.PoppedOutWidget != null && helper.PoppedOutWidget.MoveControl != null)
            {
                if (helper.PoppedOutWidget.MoveControl is Panel pnl)
                {
                    foreach (object ctrl in pnl.Controls)
                    {
                        if (ctrl is Label lbl)
                        {
                            lbl.Text = text;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions from the heading refresh are logged here, not passed back to the grid.
        /// </summary>
        private void swDataGrid_DataGridChanged(object? sender, swDataGridEventArgs e)
        {
            try
            {
                UpdateHeadingsOnCorrectThread(sender, e);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "swDataGrid_DataGridChanged");
            }
        }

        /// <summary>
        /// Reads the clicked row's exchange symbol, kind, name and site, then raises
        /// NewInstrumentSelected with the event's sender. The branch is picked by row type and the
        /// table's Visible flag, checked in the order Positions, Orders, Completed.
        /// </summary>
        private void SymbolSWTradeAffix_CellMouseClickEvent(object? sender, CellAffixClickEventArgs e)
        {
            try
            {
                object? dataRow = e.DataBoundRowItem;
                if (dataRow == null)
                {
                    return;
                }

                string symbolExchange = string.Empty;
                // These defaults survive only on paths that return before raising the event.
                ExchangeInstrumentKind exchangeInstrumentKind = unchecked((ExchangeInstrumentKind)(-1));
                ExchangeName exchangeName = ExchangeName.NONE;
                ExchangeSite exchangeSite = ExchangeSite.NONE;

                if (dataRow is DisplayRow<DisplayPosition> dr && swPositionsDMA.Visible)
                {
                    symbolExchange = dr.Row.SymbolExchange;
                    exchangeInstrumentKind = dr.Row.ExchangeInstrumentKind;
                    exchangeName = dr.Row.ExchangeName;
                    exchangeSite = dr.Row.ExchangeSite;
                }
                else if (dataRow is DisplayRow<DisplayOrder> dor && swOrdersDMA.Visible)
                {
                    symbolExchange = dor.Row.SymbolExchange;
                    exchangeInstrumentKind = dor.Row.ExchangeInstrumentKind;
                    exchangeName = dor.Row.ExchangeName;
                    exchangeSite = dor.Row.ExchangeSite;
                }
                else if (dataRow is DisplayRow<DisplayOrder> druo && swCompletedOrdersDMA.Visible)
                {
                    symbolExchange = druo.Row.SymbolExchange;
                    exchangeInstrumentKind = druo.Row.ExchangeInstrumentKind;
                    exchangeName = druo.Row.ExchangeName;
                    exchangeSite = druo.Row.ExchangeSite;
                }
                else
                {
                    return;
                }

                // A blank exchange symbol ends quietly, while a missing exchange shows an error
                // box instead.
                if (string.IsNullOrWhiteSpace(symbolExchange))
                {
                    return;
                }

                if (exchangeName == ExchangeName.NONE)
                {
                    swMessageBox.Show("Could not determine exchange to trade", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                NewInstrumentSelected?.Invoke(sender, new InstrumentSelectedEventArgs(symbolExchange, exchangeInstrumentKind, exchangeName));
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "SymbolSWTradeAffix_CellMouseClickEvent");
            }
        }

        /// <summary>
        /// The three Show All boxes share this handler and are kept in step. A box already in the
        /// target state is left alone, so the copies do not keep raising the event. Checked drops
        /// the symbol filter, and unchecked uses Equals on the symbol. The state is persisted
        /// under the positions setting.
        /// </summary>
        private void cbInstrumentFilter_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Sets a box only when its state differs. Each copy then raises CheckedChanged
                // once, and the nested calls find every box already in step.
                Action<CheckBox, bool> syncCheckedStates = (checkBox, check) =>
                {
                    if (check && checkBox.Checked)
                    {
                        return;
                    }
                    else if (!check && !checkBox.Checked)
                    {
                        return;
                    }
                    checkBox.Checked = check;
                };
                bool isChecked = ((CheckBox)sender).Checked;
                syncCheckedStates(cbxShowAll, isChecked);
                syncCheckedStates(cbxShowAllOrders, isChecked);
                syncCheckedStates(cbxShowAllCompletedOrders, isChecked);
                // The account filters are untouched, so checking a box shows every row of the
                // selected account.
                _positionsInstrumentFilter.FilterOperator = isChecked ? FilterOperator.NoFilter : FilterOperator.Equals;
                _ordersInstrumentFilter.FilterOperator = isChecked ? FilterOperator.NoFilter : FilterOperator.Equals;
                swOrdersDMA.DataGrid.ProcessUpdate();
                swCompletedOrdersDMA.DataGrid.ProcessUpdate();
                swPositionsDMA.DataGrid.ProcessUpdate();
                // ApplyUserSettings reads this value back into cbxShowAll.
                Sandwich.Forms.UserSettings.Instance.ShowAllPositionsFromAccountDMA = isChecked;
                Sandwich.Forms.UserSettings.Instance.Save();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "cbInstrumentFilter_CheckedChanged");
            }
        }

        /// <summary>
        /// Nothing awaits an async void handler, so a failed cancellation is caught and logged
        /// here.
        /// </summary>
        private async void btnCancelAllOrders_Click(object sender, EventArgs e)
        {
            try
            {
                await swOrdersDMA.CancelOrders(CancelType.All);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnCancelAllOrders_Click");
            }
        }

        /// <summary>
        /// Saves each table's columns under the table's Name, which SetTableSettings matches. The
        /// completed table is saved under its designer name, swOrdersRecentDMA.
        /// </summary>
        public List<DataGridViewSettings> GetTableSettings()
        {
            return new List<DataGridViewSettings>()
            {
                new DataGridViewSettings
                {
                    DataGridName = swOrdersDMA.Name,
                    DisplayColumns = swOrdersDMA.DisplayColumns.ToList(),
                },
                new DataGridViewSettings
                {
                    DataGridName = swCompletedOrdersDMA.Name,
                    DisplayColumns = swCompletedOrdersDMA.DisplayColumns.ToList(),
                },
                new DataGridViewSettings
                {
                    DataGridName = swPositionsDMA.Name,
                    DisplayColumns = swPositionsDMA.DisplayColumns.ToList(),
                },
            };
        }

        /// <summary>
        /// Applies each saved DataGridViewSettings whose name matches a table, and the last one
        /// wins if a name repeats. A table left without saved settings gets the Default template
        /// for its inner grid's name from AdvancedGridViewTemplate.Json, but only when exactly one
        /// such template exists.
        /// </summary>
        public async Task SetTableSettings(List<FormLayoutConfig> layoutConfigs)
        {
            bool orders = false, recentOrders = false, positions = false;
            foreach (FormLayoutConfig config in layoutConfigs)
            {
                if (config.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                {
                    if (config is DataGridViewSettings dataGridViewSetting)
                    {
                        if (dataGridViewSetting.DataGridName == swOrdersDMA.Name)
                        {
                            await swOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                            orders = true;
                        }
                        if (dataGridViewSetting.DataGridName == swCompletedOrdersDMA.Name)
                        {
                            await swCompletedOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                            recentOrders = true;
                        }
                        if (dataGridViewSetting.DataGridName == swPositionsDMA.Name)
                        {
                            await swPositionsDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                            positions = true;
                        }
                    }
                }
            }
            if (!orders)
            {
                // The JSON is parsed again for each table that needs a default.
                var templates = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                if(templates != null)
                {
                    if(templates.Count(x => x.DataGridName == swOrdersDMA.DataGrid.Name && x.TemplateName == "Default") == 1)
                    {
                        var template = templates.Single(x => x.DataGridName == swOrdersDMA.DataGrid.Name && x.TemplateName == "Default");
                        await swOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(template.DisplayColumns);
                    }
                }
            }
            if (!recentOrders)
            {
                var templates = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                if (templates != null)
                {
                    if (templates.Count(x => x.DataGridName == swCompletedOrdersDMA.DataGrid.Name && x.TemplateName == "Default") == 1)
                    {
                        var template = templates.Single(x => x.DataGridName == swCompletedOrdersDMA.DataGrid.Name && x.TemplateName == "Default");
                        await swCompletedOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(template.DisplayColumns);
                    }
                }
            }
            if (!positions)
            {
                var templates = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                if (templates != null)
                {
                    if (templates.Count(x => x.DataGridName == swPositionsDMA.DataGrid.Name && x.TemplateName == "Default") == 1)
                    {
                        var template = templates.Single(x => x.DataGridName == swPositionsDMA.DataGrid.Name && x.TemplateName == "Default");
                        await swPositionsDMA.DataGrid.UpdateDisplayColumnsFrom(template.DisplayColumns);
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions are logged rather than passed back to the settings singleton.
        /// </summary>
        private void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                ApplyUserSettings();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnSettingsChanged");
            }
        }

        /// <summary>
        /// Setting a new value raises cbInstrumentFilter_CheckedChanged, which updates the filters
        /// and saves the setting. Setting the same value raises nothing.
        /// </summary>
        private void ApplyUserSettings()
        {
            cbxShowAll.Checked = Sandwich.Forms.UserSettings.Instance.ShowAllPositionsFromAccountDMA;
        }

        /// <summary>
        /// Detaches from the settings singleton, so it stops calling into this control once the
        /// control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Sandwich.Forms.UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
