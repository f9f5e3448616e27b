/*
 * Shows an account's positions, open orders, completed orders and algos as four grids stacked in
 * one panel, where a tab strip of radio buttons decides by z-order which grid or no-account panel
 * is on top. The host sets the account and instrument through SelectNewAccount and
 * SelectNewInstrument, which set the values of hidden filters shared with the grids and then
 * reprocess all four. Grid change events write row counts into the tab captions. A tab can be
 * popped out into its own widget box and back. Close and cancel actions run through context menus,
 * and the "show all" boxes stay in sync and are persisted.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA;

public partial class ucPositionsOrders : UserControl, IDMASelection
{

    /// <summary>
    /// The tab strip panel is exposed as MoveControl, the same property PopOut fills with its
    /// header panel for a popped-out widget box.
    /// </summary>
    public Control MoveControl { get; private set; }
    /// <summary>
    /// Must be assigned before any tab is popped out: PopOut adds the new widget box to it and
    /// reads and sets its RestoringLayout flag without a null check.
    /// </summary>
    public ucWidgetContainer WidgetContainer { get; set; }

    /// <summary>
    /// Compared by reference in SelectNewAccount, since == on an interface type cannot be
    /// overloaded; null means no account and drives the no-account panels.
    /// </summary>
    private ISWExchange? _selectedAccount;
    /// <summary>
    /// Last instrument accepted by SelectNewInstrument; IsSameInstrument compares against it, and
    /// the trade suffix is hidden for rows whose SymbolSW matches it.
    /// </summary>
    private SWInstrument_Display? _selectedInstrument;
    /// <summary>
    /// The same instance is added to both the open and completed orders grids in SetupFilters, so
    /// setting its Value or operator filters both grids at once.
    /// </summary>
    private readonly FilterBy _ordersInstrumentFilter = new();
    /// <summary>
    /// Also shared by the open and completed orders grids; it holds the account's key UniqueId, or
    /// an empty string when no account is selected.
    /// </summary>
    private readonly FilterBy _ordersAccountFilter = new();
    private readonly FilterBy _positionsInstrumentFilter = new();
    private readonly FilterBy _positionsAccountFilter = new();
    /// <summary>
    /// Not readonly because SetupFilters replaces this instance with a new one before attaching it
    /// to the algos grid, so the object created here is never the one a grid filters on.
    /// </summary>
    private FilterBy _algosAccountFilter = new();
    private readonly FilterBy _algosInstrumentFilter = new();
    /// <summary>
    /// Maps each tab radio button to its grid, no-account panel, toolbar control, base caption and
    /// popped-out widget; the tab, pop-out and heading logic all iterate or look up this map.
    /// </summary>
    private readonly Dictionary<RadioButton, ProfSelectionHelper> _profSelection = [];

    /// <summary>
    /// Icons for the pop-in button in a popped-out header and for the pop-out hint shown on a
    /// hovered tab.
    /// </summary>
    private readonly Image _popIn = Resources.PopIn;
    private readonly Image _popOut = Resources.PopOut;
    /// <summary>
    /// Raised when the user clicks a row's "Trade" suffix, carrying that row's exchange symbol,
    /// instrument kind and exchange name.
    /// </summary>
    public event EventHandler<InstrumentSelectedEventArgs>? NewInstrumentSelected;
    /// <summary>
    /// Fraction used by the close menus; 1M formats as 100% with P0, and PerecentageRbtn_Click
    /// replaces it from the clicked radio's decimal Tag.
    /// </summary>
    private decimal _selectedPercentage = 1M;

    /// <summary>
    /// The order matters: filters and affixes need the grids' columns from InitializeComponent, the
    /// helpers must exist before SetNoAccountView and SwitchProfTabs iterate them, and the theme
    /// and settings handlers added at the end are removed again in Dispose.
    /// </summary>
    public ucPositionsOrders()
    {
        this.InitializeComponent();

        // Setup
        this.SetupFilters();
        this.SetupColumnAffix();
        this.MoveControl = this.pnlProfSelectionTabs;              
        // Each tab gets its own no-account panel; CreateNoAccountSelectedPanel parents it to the
        // main panel and raises it at once.
        this._profSelection.Add(this.rbtnPositions, new ProfSelectionHelper(this.rbtnPositions) { RightControl = this.pnlPositionsControls, DataGrid = this.swPositionsDMA, Name = "Positions", NoAccountPanel = this.CreateNoAccountSelectedPanel() });
        this._profSelection.Add(this.rbtnOrders, new ProfSelectionHelper(this.rbtnOrders) { RightControl = this.pnlOrdersControls, DataGrid = this.swOrdersDMA, Name = "Orders", NoAccountPanel = this.CreateNoAccountSelectedPanel() });
        this._profSelection.Add(this.rbtnCompletedOrders, new ProfSelectionHelper(this.rbtnCompletedOrders) { RightControl = this.pnlCompletedOrdersControls, DataGrid = this.swCompletedOrdersDMA, Name = "Completed Orders", NoAccountPanel = this.CreateNoAccountSelectedPanel() });
        this._profSelection.Add(this.rbtnAlgos, new ProfSelectionHelper(this.rbtnAlgos) { RightControl = this.cbxShowAllAlgos, DataGrid = this.swAlgosDMA, Name = "Algos", NoAccountPanel = this.CreateNoAccountSelectedPanel() });

        // All four grids stay visible and fill the same panel, so only z-order decides which one
        // the user sees; SwitchProfTabs and SetNoAccountView work purely with BringToFront and
        // SendToBack.
        foreach (var helper in this._profSelection.Values)
        {
            helper.DataGrid.Visible = true;
            helper.DataGrid.Dock = DockStyle.Fill;
        }

        foreach (var radioButton in this._profSelection.Keys)
        {
            if (radioButton is swRadioButton swRadioButton)
            {
                swRadioButton.Font = new Font("Segoe UI Semibold", 9F);
            }
        }
        // Every change in a grid recomputes that tab's caption count through
        // UpdateHeadingsOnCorrectThread.
        this.swPositionsDMA.DataGrid.DataGridChanged += this.swDataGrid_DataGridChanged;
        this.swOrdersDMA.DataGrid.DataGridChanged += this.swDataGrid_DataGridChanged;
        this.swCompletedOrdersDMA.DataGrid.DataGridChanged += this.swDataGrid_DataGridChanged;
        this.swAlgosDMA.DataGrid.DataGridChanged += this.swDataGrid_DataGridChanged;

        // The buttons carry their menus in Tag so the shared btnCloseAllPositions_Paint handler
        // can tell whether its menu is open and draw a border.
        this.btnCloseAllPositions.Tag = this.cmsClose;
        this.btnCancelAllOrders.Tag = this.cmsCancelOrders;
        // miCancel_Click reads these tags to pick what to cancel; an item without one makes the
        // click do nothing.
        this.miCancelSelected.Tag = CancelType.Selected;
        this.miCancelBuys.Tag = CancelType.Buys;
        this.miCancelSells.Tag = CancelType.Sells;
        this.miCancelAll.Tag = CancelType.All;

        // The close items have no click handler of their own; miCloseAt_Click reads these tags
        // through the OwnerItem of the sub-items that ClosePositionMenuItemUtils adds under them.
        this.miCloseAll.Tag = CloseType.All;
        this.miCloseSelected.Tag = CloseType.Selected;
        this.miCloseBuys.Tag = CloseType.Buys;
        this.miCloseSells.Tag = CloseType.Sells;

        this.CreateOrUpdateClosePositionMenuItems();
        this.SetupColumnsFromTemplates();
        // Starts in the no-account state with Positions selected, so the grids stay covered until
        // SelectNewAccount supplies an account.
        this.SetNoAccountView(true);
        this.SwitchProfTabs(this.rbtnPositions);
        this.SetTheme();
        ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        // Restoring the saved "show all" choice sets cbxShowAll, whose CheckedChanged handler
        // syncs the other three boxes and the instrument filters.
        this.ApplyUserSettings();
        UserSettings.Instance.OnSettingsChanged += this.Instance_OnSettingsChanged;
    }

    /// <summary>
    /// Reapplied on every theme change; it also fixes each grid's row height at 24, and only grids
    /// exposing IswTable are touched.
    /// </summary>
    private void SetTheme()
    {
        // Profs & actions below profs. ie. positions, cancel all.. buttons
        // Selcted tab color is handled in SwitchProfTab fn.    
        foreach (var item in this._profSelection.Values)
        {            
            item.NoAccountPanel.BackColor = ThemeColors.WFL_BackgroundColor;
            if (item.DataGrid is IswTable iswTable)
            {
                iswTable.DataGrid.DisplaySettings.RowHeight = 24;
            }
        }
        ThemeCMS.ApplyToolstripTheme(this.cmsCancelOrders, ThemeStyleOption.StyleOptionOne);
        ThemeCMS.ApplyToolstripTheme(this.cmsClose, ThemeStyleOption.StyleOptionOne);
    }

    /// <summary>
    /// Theme changes arrive as events, so failures are logged rather than thrown, and a failure in
    /// the logger itself is swallowed so the handler never throws; every async void handler below
    /// repeats this pattern.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            SetTheme();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }


    /// <summary>
    /// Returns at once for the same account reference, so no grid is reprocessed. Otherwise the
    /// three account filters get the key UniqueId, or "" for null, and each grid is reprocessed in
    /// turn.
    /// </summary>
    public async Task SelectNewAccount(ISWExchange? account, ExchangeName? exchangeName)
    {
        if (account == this._selectedAccount) { return; }
        var hadAccountPreviously = this._selectedAccount != null;
        var hasAccount = account != null;
        this._selectedAccount = account;
        this._positionsAccountFilter.Value = this._selectedAccount?.SWExchangeInfo.KeyDTO?.UniqueId ?? "";
        this._ordersAccountFilter.Value = this._selectedAccount?.SWExchangeInfo.KeyDTO?.UniqueId ?? "";
        this._algosAccountFilter.Value = this._selectedAccount?.SWExchangeInfo.KeyDTO?.UniqueId ?? "";

        //Load from Database and see what happens
        await this.swOrdersDMA.DataGrid.ProcessUpdate(true);
        await this.swCompletedOrdersDMA.DataGrid.ProcessUpdate(true);
        await this.swPositionsDMA.DataGrid.ProcessUpdate(true);
        await this.swAlgosDMA.DataGrid.ProcessUpdate(true);
        // The view changes only when an account appears or disappears: switching between two
        // accounts keeps the current tab, while going from null to an account calls
        // SetNoAccountView(false).
        if (hadAccountPreviously == hasAccount) { return; }
        this.SetNoAccountView(this._selectedAccount == null);
    }

    /// <summary>
    /// Skips reprocessing when the new instrument matches on exchange, exchange symbol and kind,
    /// even though the filters themselves are keyed on SymbolSW.
    /// </summary>
    public async Task SelectNewInstrument(SWInstrument_Display instrument)
    {
        if (this.IsSameInstrument(instrument))
        {
            return;
        }
        this._selectedInstrument = instrument;
        // Three filters cover four grids because the orders filter is also attached to the
        // completed orders grid.
        this._positionsInstrumentFilter.Value = this._selectedInstrument?.SymbolSW;
        this._ordersInstrumentFilter.Value = this._selectedInstrument?.SymbolSW;
        this._algosInstrumentFilter.Value = this._selectedInstrument?.SymbolSW;
        await this.swOrdersDMA.DataGrid.ProcessUpdate(true);
        await this.swCompletedOrdersDMA.DataGrid.ProcessUpdate(true);
        await this.swPositionsDMA.DataGrid.ProcessUpdate(true);
        await this.swAlgosDMA.DataGrid.ProcessUpdate(true);
    }

    /// <summary>
    /// With noAccount true, captions drop their counts, each no-account panel is raised above its
    /// grid and the action buttons hide. With false, the panels are lowered and the first tab not
    /// popped out is selected, which raises its grid.
    /// </summary>
    public void SetNoAccountView(bool noAccount)
    {
        if (noAccount)
        {
            foreach (var item in this._profSelection.Values)
            {
                // UpdateHeadings adds no counts while no account is selected, so the plain names
                // set here remain until an account arrives.
                item.RadioButton.Text = item.Name;
                SetPoppedOutWidgetText(item, item.Name);

                item.DataGrid.SendToBack();
                item.NoAccountPanel.BringToFront();
            }   
            // Only the action buttons hide; the "show all" checkboxes stay on the strip.
            this.btnCancelAllOrders.Visible = false;
            this.btnCloseAllPositions.Visible = false;
            this.btnClearCompletedOrders.Visible = false;
        }        
        else
        {
            // If noaccount is false;

            // Hide all of the no account panels;
            this.HideAllNoAccountPanels();

            // Show all of the content
            // Select the first panel, that isn't poppped out.
            var firstValidhelper = this._profSelection.FirstOrDefault(x => x.Value.PoppedOutWidget == null);

            // One thats not popped out to activate.
            if (firstValidhelper.Value != null)
            {
                // If every tab is popped out nothing is switched, and each widget shows its grid
                // because HideAllNoAccountPanels has already lowered its panel.
                this.SwitchProfTabs(firstValidhelper.Key);
            }

            this.btnCancelAllOrders.Visible = true;
            this.btnCloseAllPositions.Visible = true;
            this.btnClearCompletedOrders.Visible = true;
        }

    }

    // Loop through the tab to page, and send all of the no-account panels to the back.
    private void HideAllNoAccountPanels()
    {
        foreach (var item in this._profSelection.Values)
        {
            // Only z-order changes; the panels stay Visible, and this also works for panels that
            // live inside popped-out widget boxes.
            item.NoAccountPanel.SendToBack();
        }
    }
        
    /// <summary>
    /// Raises NewInstrumentSelected only for a non-null instrument that differs from the current
    /// selection on IsSameInstrument's three fields.
    /// </summary>
    private void NotifySelectedInstrumentChanged(SWInstrumentDTO? instrument)
    {
        if (instrument == null) { return; }

        if (this.IsSameInstrument(instrument))
        {
            return;
        }

        this.NewInstrumentSelected?.Invoke(this, new InstrumentSelectedEventArgs(instrument));
    }

    /// <summary>
    /// Two nulls count as the same and one null does not. SymbolSW is not compared, so two
    /// instruments differing only in that field count as equal.
    /// </summary>
    private bool IsSameInstrument(SWInstrumentDTO? instrument)
    {
        if (this._selectedInstrument == null && instrument == null) { return true; }
        if (this._selectedInstrument == null) { return false; }
        if (instrument == null) { return false; }
        if (this._selectedInstrument.ExchangeName != instrument.ExchangeName) { return false; }
        if (this._selectedInstrument.SymbolExchange != instrument.SymbolExchange) { return false; }
        if (this._selectedInstrument.ExchangeInstrumentKind != instrument.ExchangeInstrumentKind) { return false; }
        return true;
    }

    /// <summary>
    /// Restores saved pop-outs: a detail named "widProf_rbtnOrders" matches the Orders tab because
    /// PopOut names its widget box the same way.
    /// </summary>
    public void PopOutFromDetail(WidgetDetails detail)
    {
        foreach(var radiobutton in this._profSelection)
        {
            if(detail.Name == "widProf_" + radiobutton.Key.Name)
            {
                this.PopOut(radiobutton.Key, detail);                
            }
        }
    }


    /// <summary>
    /// The label fills the panel and the panel fills pnlPosOrdMain, so when raised it covers the
    /// stacked grids completely.
    /// </summary>
    private Panel CreateNoAccountSelectedPanel()
    {
        var pnl = new Panel();
        pnl.BackColor = ThemeColors.WFL_BackgroundColor;
        var lblNoAccountSelected = new swLabel();
        // In a WinForms label that uses mnemonics, the doubled ampersand shows as a single "&".
        lblNoAccountSelected.Text = "Load && Select an Account to View this Content";
        lblNoAccountSelected.Parent = pnl;
        lblNoAccountSelected.AutoSize = false;
        lblNoAccountSelected.LabelType = swLabel.Type.SubHeading;
        lblNoAccountSelected.TextAlign = ContentAlignment.MiddleCenter;
        lblNoAccountSelected.Dock = DockStyle.Fill;
        
        pnl.Parent = this.pnlPosOrdMain;
        pnl.Dock = DockStyle.Fill;
        pnl.Visible = true;
        pnl.BringToFront();
        return pnl;
    }

    /// <summary>
    /// Called directly and from rbtnTab_CheckChanged, so setting Checked below can re-enter this
    /// method through the event; the nested and outer passes apply the same state.
    /// </summary>
    private void SwitchProfTabs(RadioButton rbtn)
    {
        // Circumvents the CheckChanged issue
        if (!rbtn.Checked)
        {
            rbtn.Checked = true;
        }

        // Shouldn't happen, but just in case
        if (!this._profSelection.ContainsKey(rbtn))
        {
            return;
        }

        // Raising every grid in turn leaves the last one in the map on top, which is why the
        // second loop raises the selected grid again. Popped-out grids are raised too, but inside
        // their own widget boxes.
        foreach (var profSelection in this._profSelection)
        {
            // Show grid or no account panel
            if (this._selectedAccount == null)
            {
                profSelection.Value.NoAccountPanel.BringToFront();
            }
            else
            {
                profSelection.Value.DataGrid.BringToFront();
            }

            if (profSelection.Value.PoppedOutWidget != null)
            {
                // this prof is popped out, do nothing.
                continue;
            }

            // The selected tab gets the selected colour and its toolbar, and every other docked
            // tab loses its toolbar, so only one tab's buttons appear on the strip. Popped-out
            // tabs keep their toolbar in the widget header because of the continue above.
            var isNewPrmarySelection = profSelection.Key == rbtn;
            profSelection.Key.ForeColor = isNewPrmarySelection ? ThemeColors.TAB_SelectedForeColor : ThemeColors.TAB_DeselectedForeColor;
            profSelection.Value.RightControl.Visible = isNewPrmarySelection;

            profSelection.Key.Refresh();
        }
        if (this._selectedAccount == null)
        {
            return;
        }
        // Worked case with an account: choosing Orders, the first loop ends with the Algos grid on
        // top, and this pass raises the Orders grid last. Without an account it is skipped, since
        // every no-account panel looks the same.
        foreach (var profSelection in this._profSelection)
        {           
            if (profSelection.Value.PoppedOutWidget == null && profSelection.Key == rbtn)
            {
                profSelection.Value.DataGrid.BringToFront();
            }
        }
    }

    /// <summary>
    /// Moves a tab's grid, no-account panel and toolbar into a new widget box in WidgetContainer
    /// and hides the tab button. The box is built hidden and shown only once it is placed.
    /// </summary>
    private void PopOut(RadioButton selectedButton, WidgetDetails? layoutDetails = null)
    {
        var wbPop = new ucWidgetBox();
        // PopOutFromDetail relies on this name to match a saved layout back to its tab.
        wbPop.Name = "widProf_" + selectedButton.Name;
        wbPop.Visible = false;
        wbPop.HeaderText = "";
        wbPop.CloseAllowed = false;
        wbPop.CloseForeColour = ThemeColors.WB_CloseForeColor;
        wbPop.HeaderLineVisible = false;
        // The box's own header is collapsed; the Panel below serves as header, as MoveControl and
        // as home for the caption, the toolbar and the pop-in button.
        wbPop.HeaderHeight = 0;
        wbPop.BackColor = ThemeColors.WB_BackColor;
        wbPop.BorderColour = ThemeColors.WB_BorderColor;
        wbPop.GripBackColour = ThemeColors.WB_GripBackColor;
        wbPop.GripForeColour = ThemeColors.WB_GripForeColor;

        var header = new Panel();
        header.Parent = wbPop;
        header.BackColor = ThemeColors.WB_HeaderBackColor;
        // Matches the tab strip height, 29 in the designer, so the moved toolbar fits unchanged.
        header.Height = selectedButton.Parent.Height;
        header.Dock = DockStyle.Top;

        var lblText = new Label() { Padding = new Padding(15, 0, 0, 0) };
        // Copies the caption including any count; later counts reach it through
        // SetPoppedOutWidgetText, which finds it as a Label in the header.
        lblText.Text = selectedButton.Text ?? "";
        lblText.AutoSize = false;
        lblText.Width = 150;
        lblText.Parent = header;
        lblText.Dock = DockStyle.Left;
        lblText.Font = new Font("Segoe UI Semibold", 9, FontStyle.Bold);
        lblText.ForeColor = ThemeColors.WB_HeaderForeColor;
        lblText.TextAlign = ContentAlignment.MiddleLeft;
                
        var btnPopIn = new Button();
        // The tag tells btnPopIn_Click which tab to restore; a width equal to the header height
        // makes the button square.
        btnPopIn.Tag = selectedButton;
        btnPopIn.FlatStyle = FlatStyle.Flat;
        btnPopIn.Image = this._popIn;
        btnPopIn.Text = "";
        btnPopIn.ImageAlign = ContentAlignment.MiddleCenter;
        btnPopIn.TextImageRelation = TextImageRelation.ImageBeforeText;
        btnPopIn.Width = header.Height;
        btnPopIn.FlatAppearance.BorderSize = 0;
        btnPopIn.Dock = DockStyle.Right;
        btnPopIn.SendToBack();
        btnPopIn.Click += this.btnPopIn_Click;
        btnPopIn.Parent = header;
        wbPop.Tag = btnPopIn;
        wbPop.MoveControl = header;
        this.WidgetContainer.Controls.Add(wbPop);
        // If a layout restore is already in progress the caller owns the flag, so it is neither
        // set nor cleared here.
        var hasChanged = !this.WidgetContainer.RestoringLayout;
        if (hasChanged)
        {
            this.WidgetContainer.RestoringLayout = true;
        }
        //
        // Position it
        // 
        if (layoutDetails != null)
        {
            this.WidgetContainer.SetControlPosition(wbPop, layoutDetails.Row, layoutDetails.Col, layoutDetails.RowSpan, layoutDetails.ColSpan);
        } else
        {
            // Lets place it under us, as we are being popped out through custom dropped.
            if (this.Parent is ucWidgetBox ourWidget)
            {
                if(this.WidgetContainer.TryGetControlPosition(ourWidget, out var ParentRow, out var ParentCol, out var ParentRowSpan, out var ParentColSpan))
                {
                    // Without saved details the box goes below the widget hosting this control: a
                    // parent at row 2, column 1 spanning 3 rows and 2 columns gives row 2+3-1 = 4,
                    // column 1, same spans. If this control is not in a ucWidgetBox or its
                    // position is unknown, no position is set.
                    this.WidgetContainer.SetControlPosition(wbPop, ParentRow+ParentRowSpan -1, ParentCol, ParentRowSpan, ParentColSpan);
                }
            }
        }
        if (hasChanged)
        {
            this.WidgetContainer.RestoringLayout = false;
        }
        wbPop.Visible = true;
        wbPop.Focus();       
        selectedButton.Visible = false;
        // Reparenting takes the grid out of pnlPosOrdMain, so the stacking logic there no longer
        // covers or uncovers it.
        this._profSelection[selectedButton].DataGrid.Parent = wbPop;
        this._profSelection[selectedButton].NoAccountPanel.Parent = wbPop;
        this._profSelection[selectedButton].DataGrid.BringToFront();
        // WinForms docks the control lowest in z-order first, so sending the toolbar back and then
        // the pop-in button back puts the button at the far right with the toolbar just left of
        // it.
        this._profSelection[selectedButton].RightControl.Parent = header;
        this._profSelection[selectedButton].RightControl.SendToBack();
        btnPopIn.SendToBack();
        // Forced visible because SwitchProfTabs hides the toolbars of unselected tabs, and the
        // popped tab may not have been the selected one.
        this._profSelection[selectedButton].RightControl.Visible = true;
        // Setting this marks the tab as popped out; SwitchProfTabs, SetNoAccountView and
        // SetPoppedOutWidgetText all key off it.
        this._profSelection[selectedButton].PoppedOutWidget = wbPop;

        // Lest reactivate another one, unless popped out.
        // 
        foreach (var radioButton in this._profSelection.Keys)
        {
            // Checking the first still-visible tab raises CheckedChanged and so SwitchProfTabs; if
            // every tab button is hidden, none is checked.
            if (radioButton.Visible == true)
            {
                radioButton.Checked = true;
                break;
            }
        }

        // The grid was raised inside the widget above, so with no account the panel is lifted back
        // over it.
        if(this._selectedAccount == null)
        {
            // Keep noaccount as main focus.
            this._profSelection[selectedButton].NoAccountPanel.BringToFront();
        }

        
    }
           

    /// <summary>
    /// Undoes PopOut: grid, panel and toolbar return to their original parents before the box is
    /// disposed, so disposing the box and its children does not take them with it.
    /// </summary>
    private void PopIn(RadioButton selectedButton)
    {
        var wbPop = this._profSelection[selectedButton].PoppedOutWidget;
        selectedButton.Visible = true;
        this._profSelection[selectedButton].DataGrid.Parent = this.pnlPosOrdMain;
        this._profSelection[selectedButton].NoAccountPanel.Parent = this.pnlPosOrdMain;
        this._profSelection[selectedButton].DataGrid.BringToFront();
        // Hidden here because a docked toolbar shows only for the selected tab; the SwitchProfTabs
        // run triggered at the end shows it again.
        this._profSelection[selectedButton].RightControl.Visible = false;
        this._profSelection[selectedButton].RightControl.Parent = this.pnlProfSelectionTabs;
        this._profSelection[selectedButton].PoppedOutWidget = default(ucWidgetBox);
        if (wbPop != null)
        {
            wbPop.Visible = false;
            wbPop.Dispose();
        }

        if (this._selectedAccount == null)
        {
            this._profSelection[selectedButton].NoAccountPanel.BringToFront();
        }

        // Checking the restored tab raises CheckedChanged and so SwitchProfTabs, which makes it
        // the selected tab and, with an account, raises its grid.
        selectedButton.Checked = true;
    }
    #region Event Handlers
    private async void btnPopIn_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not Button senderAsButton) { return; }
            // The Tag set in PopOut identifies the tab; a button without one does nothing.
            if (senderAsButton.Tag is not RadioButton selectedButton) { return; }
            this.PopIn(selectedButton);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// The tab pops out only while it shows the hover icon and the click lands within its right 20
    /// pixels; on a 120-pixel tab that means X from 100 upward.
    /// </summary>
    private async void rbtnTab_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not RadioButton rb) { return; }
            // close button is 20px from edge of control.
            var clicked = rb.PointToClient(Cursor.Position);
            //Only pop out if it has the close button on. 
            if (rb.Image == null || clicked.X < rb.Width - 20)
            {
                return;
            }

            this.PopOut(rb);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void rbtnTab_CheckChanged(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not swRadioButton swRadioButton) { return; }
            // Each switch fires twice, once for the tab losing its check and once for the one
            // gaining it; only the second is acted on.
            if (swRadioButton.Checked == false) { return; }
            this.SwitchProfTabs(swRadioButton);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void rbtnTab_MouseEnter(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not swRadioButton swRadioButton) { return; }
            // If theres only one available tab to change to, make sure it stays visible.
            if (this._profSelection.Keys.Where(x => x.Visible == true).Count() <= 1)
            {
                return;
            }
            // Only sets the icon when none is shown; since rbtnTab_Click needs the icon, a click
            // cannot pop out the last visible tab.
            if (swRadioButton.Image == null)
            {
                swRadioButton.Image = this._popOut;
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void rbtnTab_MouseLeave(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not swRadioButton swRadioButton) { return; }
            // Always clears the icon, so a click after the pointer has left cannot pop the tab
            // out.
            swRadioButton.Image = null;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion
    /// <summary>
    /// Keeps the cell's own font and swaps only the colour for the theme's edit-column gear colour;
    /// the row and cell value arguments are not read.
    /// </summary>
    public ThemeDGV.FontColour GetTradeSymbolFontColor(object rowValue, object cellValue, DataGridViewCell cell, DataGridViewCellStyle cellStyle)
    {
        return new ThemeDGV.FontColour
        {
            Font = cellStyle.Font,
            Colour = ThemeColors.DGV_EditColumnGear,
        };
    }

    /// <summary>
    /// Finds each grid's symbol columns by comparing the bound PropertyInfo from reflection;
    /// SingleOrDefault gives null when a column is absent, which SetupAffix skips, and throws if
    /// two columns bind the same property. Algos use SymbolEx instead of SymbolExchange.
    /// </summary>
    private void SetupColumnAffix()
    {
        // Positions
        var posSymbolSW = this.swPositionsDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.SymbolSW)));
        this.SetupAffix(posSymbolSW);
        var posSymboLExchange = this.swPositionsDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.SymbolExchange)));
        this.SetupAffix(posSymboLExchange);

        // Orders
        var ordersSymbolSW = this.swOrdersDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)));
        this.SetupAffix(ordersSymbolSW);
        var ordersSymbolExchange = this.swOrdersDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolExchange)));
        this.SetupAffix(ordersSymbolExchange);

        // Completed Orders
        var completedOrdersSymbolSW = this.swCompletedOrdersDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)));
        this.SetupAffix(completedOrdersSymbolSW);
        var completedOrdersSymbolExchange = this.swCompletedOrdersDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolExchange)));
        this.SetupAffix(completedOrdersSymbolExchange);

        // Algos
        var algosSymbolSW = this.swAlgosDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolSW)));
        this.SetupAffix(algosSymbolSW);
        var algosSymbolEx = this.swAlgosDMA.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolEx)));
        this.SetupAffix(algosSymbolEx);

    }

    /// <summary>
    /// Adds a "Trade" text suffix the user cannot hide; whether it shows is decided per cell by
    /// ShowTradeSymbolSufix, and a click goes to SymbolSWTradeAffix_CellMouseClickEvent.
    /// </summary>
    private void SetupAffix(DisplayColumn posSymbolSW)
    {
        if (posSymbolSW != null)
        {
            var tradeSymbolaffix = Affix.AddTextAffix(AffixType.Suffix,
            displayColumn: posSymbolSW,
            displayColumnAffixType: DisplayColumnAffixType.Text,
            valueProperty: null,
            textValue: "Trade",
            isVisible: true,
            textFontColourMethod: null,
            name: "TradeSymbol");
            tradeSymbolaffix.AllowUserToChangeVisibility = false;
            tradeSymbolaffix.CellMouseClickEvent += this.SymbolSWTradeAffix_CellMouseClickEvent;

            // A method group evaluated for each cell, so the suffix can appear and vanish as the
            // cursor moves over the grid.
            tradeSymbolaffix.OverrideIsVisible = this.ShowTradeSymbolSufix;

            tradeSymbolaffix.PlaceHolderSize = 35;
        }
    }

    /// <summary>
    /// Called per cell. The suffix shows only while the cursor is over that cell and the row's
    /// SymbolSW differs from the selected instrument. For order rows the cell's own grid picks
    /// whose coordinates are used; otherwise the grid's Visible flag does, and the first matching
    /// branch wins.
    /// </summary>
    private bool ShowTradeSymbolSufix(object? dataRow, DataGridViewCell cell)
    {
        try
        {
            if (dataRow == null) { return false; }
            ExchangeName? exchangeName = null;
            Point? cursorPosition = null;
            Rectangle? cellRectangle = null;

            if (dataRow is DisplayRow<DisplayPosition> asDisplayPosition && this.swPositionsDMA.Visible)
            {
                if (asDisplayPosition.Row.SymbolSW == this._selectedInstrument?.SymbolSW) { return false; }
                exchangeName = asDisplayPosition.Row.ExchangeName;
                // Converts the screen cursor into the grid's client coordinates, the same space
                // GetCellDisplayRectangle uses, so the two can be compared.
                cursorPosition = this.swPositionsDMA.DataGrid.PointToClient(Cursor.Position);
                // With cutOverflow true the location is that of the visible part of the cell,
                // while the size below is the full cell size.
                Point cellPosition = this.swPositionsDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location;
                Size cellSize = cell.Size;
                cellRectangle = new Rectangle(cellPosition, cellSize);
            }
            else if (dataRow is DisplayRow<DisplayOrder> asDisplayOrders && cell.DataGridView == this.swOrdersDMA.DataGrid)
            {
                if (asDisplayOrders.Row.SymbolSW == this._selectedInstrument?.SymbolSW) { return false; }
                exchangeName = asDisplayOrders.Row.ExchangeName;
                cursorPosition = this.swOrdersDMA.DataGrid.PointToClient(Cursor.Position);
                var cellPosition = this.swOrdersDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location;
                Size cellSize = cell.Size;
                cellRectangle = new Rectangle(cellPosition, cellSize);
            }
            else if (dataRow is DisplayRow<DisplayOrder> displayOrder && cell.DataGridView == this.swCompletedOrdersDMA.DataGrid)
            {
                if (displayOrder.Row.SymbolSW == this._selectedInstrument?.SymbolSW) { return false; }
                exchangeName = displayOrder.Row.ExchangeName;
                cursorPosition = this.swCompletedOrdersDMA.DataGrid.PointToClient(Cursor.Position);
                var cellPosition = this.swCompletedOrdersDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location;
                Size cellSize = cell.Size;
                cellRectangle = new Rectangle(cellPosition, cellSize);
            }
            else if (dataRow is DisplayRow<DisplayAlgo> displayAlgo && this.swAlgosDMA.Visible)
            {
                if (displayAlgo.Row.SymbolSW == this._selectedInstrument?.SymbolSW) { return false; }
                exchangeName = displayAlgo.Row.Exchange;
                cursorPosition = this.swAlgosDMA.DataGrid.PointToClient(Cursor.Position);
                var cellPosition = this.swAlgosDMA.DataGrid.GetCellDisplayRectangle(cell.ColumnIndex, cell.RowIndex, true).Location;
                Size cellSize = cell.Size;
                cellRectangle = new Rectangle(cellPosition, cellSize);
            }
            else { return false; }

            if (exchangeName.HasValue && cursorPosition.HasValue && cellRectangle.HasValue)
            {
                // Example: a cell shown at (200, 48) sized 90 by 24 covers x 200 to 289 and y 48
                // to 71; a cursor at (250, 60) lies inside, so the suffix shows.
                return cellRectangle.Value.Contains(cursorPosition.Value);
            }
            return false;
        }
        catch (Exception ex)
        {
            // A failing cell is logged through LogDebugMessageOnce and simply hides its suffix
            // instead of throwing back to the grid.
            WinFormsServiceProvider.Logger.LogDebugMessageOnce($"There was an error in {nameof(this.ShowTradeSymbolSufix)} in the {nameof(ucPositionsOrders)} class. Error: {ex.Message}");
            return false;
        }
    }

    private void SetupColumnsFromTemplates()
    {
        // Templates are looked up per grid; algos get none here. The updates are started from
        // the constructor without awaiting.
        var orderTemplate = AdvancedGridViewTemplate.GetTemplate("swOrdersDMA_UnderlyingGrid")?.SingleOrDefault(x => x.TemplateName == "DMA_Orders");
        if (orderTemplate != null)
        {
            _ = this.swOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(orderTemplate.DisplayColumns);
        }

        // And then apply the reset
        var positionTemplate = AdvancedGridViewTemplate.GetTemplate("swPositionsDMA_UnderlyingGrid")?.SingleOrDefault(x => x.TemplateName == "DMA_Positions");
        if (positionTemplate != null)
        {
            _ = this.swPositionsDMA.DataGrid.UpdateDisplayColumnsFrom(positionTemplate.DisplayColumns);
        }

        var completedOrderTemplate = AdvancedGridViewTemplate.GetTemplate("swCompletedOrdersDMA_UnderlyingGrid")?.SingleOrDefault(x => x.TemplateName == "DMA_RecentOrders");
        if (completedOrderTemplate != null)
        {
            _ = this.swCompletedOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(completedOrderTemplate.DisplayColumns);
        }
    }

    /// <summary>
    /// Must run before any account or instrument is selected, since it wires the filter objects
    /// whose values those methods set; each Single lookup throws when its bound column is missing,
    /// which fails the constructor.
    /// </summary>
    private void SetupFilters()
    {
        this.swOrdersDMA.ShowCancelColumn = true;
        this.swCompletedOrdersDMA.ShowCancelColumn = false;


        #region OrdersFilters
        // First add the filters to the display grids

        // Orders
        var ordersShowAllNotAccpetedFilter = new FilterBy();
        // The open orders grid keeps only rows whose Acknowledged equals false.
        ordersShowAllNotAccpetedFilter.HiddenFilter = true;
        ordersShowAllNotAccpetedFilter.FilterByColumn = this.swOrdersDMA.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.Acknowledged)));
        ordersShowAllNotAccpetedFilter.FilterOperator = FilterOperator.Equals;
        ordersShowAllNotAccpetedFilter.Value = false;
        this.swOrdersDMA.DataGrid.Filters.Add(ordersShowAllNotAccpetedFilter);

        // Add filter for apikeyid (hidden)
        this._ordersAccountFilter.FilterByColumn = this.swOrdersDMA.DataGrid.DisplayColumns.Single(s => s.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.ApiKeyUniqueId)));
        this._ordersAccountFilter.FilterOperator = FilterOperator.Equals;
        this._ordersAccountFilter.HiddenFilter = true;
        this.swOrdersDMA.DataGrid.Filters.Add(this._ordersAccountFilter);
        // The column comes from the open orders grid, but the same filter object is attached to
        // the completed orders grid too.
        this.swCompletedOrdersDMA.DataGrid.Filters.Add(this._ordersAccountFilter);

        this._ordersInstrumentFilter.FilterByColumn = this.swOrdersDMA.DataGrid.DisplayColumns.Single(s => s.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.SymbolSW)));
        this._ordersInstrumentFilter.FilterOperator = FilterOperator.Equals;
        this._ordersInstrumentFilter.HiddenFilter = true;
        this.swOrdersDMA.DataGrid.Filters.Add(this._ordersInstrumentFilter);
        this.swCompletedOrdersDMA.DataGrid.Filters.Add(this._ordersInstrumentFilter);


        // Add completed orders IsComplete filter
        var completedOrdersShowAllNotCompleteFilter = new FilterBy();
        // The completed grid passes rows with IsCompleted true and, by the next filter, IsCleared
        // false, so rows flagged as cleared drop out of it.
        completedOrdersShowAllNotCompleteFilter.FilterByColumn = this.swCompletedOrdersDMA.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCompleted)));
        completedOrdersShowAllNotCompleteFilter.FilterOperator = FilterOperator.Equals;
        completedOrdersShowAllNotCompleteFilter.Value = true;
        completedOrdersShowAllNotCompleteFilter.HiddenFilter = true;
        this.swCompletedOrdersDMA.DataGrid.Filters.Add(completedOrdersShowAllNotCompleteFilter);

        // We only want to see completed orders that are not cleared.
        var completedOrdersShowClearedOnlyFilter = new FilterBy();
        completedOrdersShowClearedOnlyFilter.FilterByColumn = this.swCompletedOrdersDMA.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCleared)));
        completedOrdersShowClearedOnlyFilter.FilterOperator = FilterOperator.Equals;
        completedOrdersShowClearedOnlyFilter.Value = false;
        completedOrdersShowClearedOnlyFilter.HiddenFilter = true;
        this.swCompletedOrdersDMA.DataGrid.Filters.Add(completedOrdersShowClearedOnlyFilter);
        #endregion

        #region PosotionFilters

        // Positions          
        this._positionsAccountFilter.FilterByColumn = this.swPositionsDMA.DataGrid.DisplayColumns.Single(s => s.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.ApiKeyUniqueId)));
        this._positionsAccountFilter.FilterOperator = FilterOperator.Equals;
        this._positionsAccountFilter.HiddenFilter = true;
        this.swPositionsDMA.DataGrid.Filters.Add(this._positionsAccountFilter);

        this._positionsInstrumentFilter.FilterByColumn = this.swPositionsDMA.DataGrid.DisplayColumns.Single(s => s.DataBoundProperty == typeof(DisplayPosition).GetProperty(nameof(DisplayPosition.SymbolSW)));
        this._positionsInstrumentFilter.FilterOperator = FilterOperator.Equals;
        this._positionsInstrumentFilter.HiddenFilter = true;
        this.swPositionsDMA.DataGrid.Filters.Add(this._positionsInstrumentFilter);
        #endregion


        #region Algos
        // Algos
        this._algosAccountFilter = new FilterBy();
        this._algosAccountFilter.HiddenFilter = true;
        // Unlike the other account filters this uses SingleOrDefault, so a missing column leaves
        // FilterByColumn null instead of throwing.
        this._algosAccountFilter.FilterByColumn = this.swAlgosDMA.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.ApiKeyUniqueId)));
        this._algosAccountFilter.FilterOperator = FilterOperator.Equals;
        this.swAlgosDMA.DataGrid.Filters.Add(this._algosAccountFilter);

        this._algosInstrumentFilter.FilterByColumn = this.swAlgosDMA.DataGrid.DisplayColumns.Single(s => s.DataBoundProperty == typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolSW)));
        this._algosInstrumentFilter.FilterOperator = FilterOperator.Equals;
        this._algosInstrumentFilter.HiddenFilter = true;
        this.swAlgosDMA.DataGrid.Filters.Add(this._algosInstrumentFilter);

        #endregion

    }
    /// <summary>
    /// Updates the tab headings so the user can see how many orders and positions there are.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UpdateHeadingsOnCorrectThread(object? sender, swDataGridEventArgs e)
    {
        // DataGridChanged can arrive off the UI thread; Invoke blocks the raising thread until the
        // caption is updated.
        if (this.InvokeRequired)
        {
            this.Invoke(() => this.UpdateHeadings(sender, e));
        }
        else
        {
            this.UpdateHeadings(sender, e);
        }
    }
    /// <summary>
    /// Maps the sender grid back to its tab and writes "Name (count)", so three filtered open
    /// orders give "Orders (3)". Nothing happens without an account or for an unknown sender.
    /// </summary>
    private void UpdateHeadings(object? sender, swDataGridEventArgs e)
    {
        if (this._selectedAccount == null) { return; }
        if (sender is not DataGridView senderDGV) { return; }
        // Counts only the filtered rows, so the hidden account and instrument filters shape the
        // number.
        int count = e.FilteredData.Count();
        RadioButton? matchingRadio = null;
        if (senderDGV == this.swOrdersDMA.DataGrid) { matchingRadio = this.rbtnOrders; }
        else if (senderDGV == this.swPositionsDMA.DataGrid) { matchingRadio = this.rbtnPositions; }
        else if (senderDGV == this.swCompletedOrdersDMA.DataGrid) { matchingRadio = this.rbtnCompletedOrders; }
        else if (senderDGV == this.swAlgosDMA.DataGrid) { matchingRadio = this.rbtnAlgos; }
        if (matchingRadio == null) { return; }
        if (this._profSelection.TryGetValue(matchingRadio, out var helper))
        {
            var newName = helper.Name + $" ({count})";
            matchingRadio.Text = newName;
            SetPoppedOutWidgetText(helper, newName);
        }
    }
    // If a Prof is Popped OUt, it will have a little header for useful controls. We wanna update that if counts used.
    private void SetPoppedOutWidgetText(ProfSelectionHelper helper, string text)
    {
        // Acts only on popped-out tabs, and only direct children of the header are checked, so
        // labels nested inside the moved toolbar panel are not reached.
        if (helper.PoppedOutWidget != null && helper.PoppedOutWidget.MoveControl != null)
        {
            if (helper.PoppedOutWidget.MoveControl is Panel p)
            {
                // It will have a header with a label found somewhere in the controls collection. Just find it and update the text.
                foreach (var item in p.Controls)
                {
                    if (item is Label l)
                    {
                        l.Text = text;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shared by all four grids; UpdateHeadings tells them apart by sender.
    /// </summary>
    private async void swDataGrid_DataGridChanged(object? sender, swDataGridEventArgs e)
    {
        try
        {
            this.UpdateHeadingsOnCorrectThread(sender, e);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Takes the exchange symbol, instrument kind and exchange name of the clicked row and raises
    /// NewInstrumentSelected, forwarding the affix's sender rather than this control.
    /// </summary>
    private async void SymbolSWTradeAffix_CellMouseClickEvent(object? sender, CellAffixClickEventArgs e)
    {
        try
        {
            var dataBoundRow = e.DataBoundRowItem;
            if (dataBoundRow == null) { return; }
            string SymbolSW = string.Empty;
            // Every path that leaves these defaults in place returns before the event is raised.
            ExchangeInstrumentKind exchangeInstrument = (ExchangeInstrumentKind)(-1);
            ExchangeName exchangeName = 0;
            ExchangeSite exchangeSite = ExchangeSite.Live;

            if (dataBoundRow is DisplayRow<DisplayPosition> asDisplayPosition && this.swPositionsDMA.Visible)
            {
                SymbolSW = asDisplayPosition.Row.SymbolExchange;
                exchangeInstrument = asDisplayPosition.Row.ExchangeInstrumentKind;
                exchangeName = asDisplayPosition.Row.ExchangeName;
                exchangeSite = asDisplayPosition.Row.ExchangeSite;
            }
            else if (dataBoundRow is DisplayRow<DisplayOrder> asDisplayOrders && this.swOrdersDMA.Visible)
            {
                SymbolSW = asDisplayOrders.Row.SymbolExchange;
                exchangeInstrument = asDisplayOrders.Row.ExchangeInstrumentKind;
                exchangeName = asDisplayOrders.Row.ExchangeName;
                exchangeSite = asDisplayOrders.Row.ExchangeSite;
            }
            else if (dataBoundRow is DisplayRow<DisplayOrder> asDisplayOrderComplete && this.swCompletedOrdersDMA.Visible)
            {
                SymbolSW = asDisplayOrderComplete.Row.SymbolExchange;
                exchangeInstrument = asDisplayOrderComplete.Row.ExchangeInstrumentKind;
                exchangeName = asDisplayOrderComplete.Row.ExchangeName;
                exchangeSite = asDisplayOrderComplete.Row.ExchangeSite;
            }
            else if (dataBoundRow is DisplayRow<DisplayAlgo> asDisplayAlgo && this.swAlgosDMA.Visible)
            {
                SymbolSW = asDisplayAlgo.Row.SymbolEx;
                exchangeInstrument = asDisplayAlgo.Row.ExchangeInstrumentKind;
                exchangeName = asDisplayAlgo.Row.Exchange;
                exchangeSite = asDisplayAlgo.Row.Site;
            }
            else { return; }

            // A blank symbol ends silently; an exchange of None shows an error box instead of
            // raising the event.
            if (string.IsNullOrWhiteSpace(SymbolSW)) { return; }
            if (exchangeName == ExchangeName.None)
            {
                _ = swMessageBox.Show($"Could not determine exchange to trade", "Error",
                 MessageBoxButtons.OK,
                 MessageBoxIcon.Error);
                return;
            }
            this.NewInstrumentSelected?.Invoke(sender, new InstrumentSelectedEventArgs(SymbolSW, exchangeInstrument, exchangeName));
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// All four "show all" boxes share this handler and are kept equal. The &amp;&amp; chain stops
    /// at the first box it must change; changing it re-enters this handler, which moves on to the
    /// next box, and the innermost call, finding all four equal, returns. Ticking the Orders box
    /// changes Positions, then Completed, then Algos in nested calls, so three levels go on to
    /// apply the filters.
    /// </summary>
    private async void cbInstrumentFilter_CheckedChanged(object? sender, EventArgs e)
    {
        try
        {
            static bool SetChecked(CheckBox checkBox, bool check)
            {
                // Returns whether the box really changed, so a box that already matches lets the
                // chain move on.
                if (check == checkBox.Checked) { return false; }
                checkBox.Checked = check;
                return true;
            }

            // The cast throws for a sender that is not a CheckBox, which the catch below logs.
            var checkedValue = ((CheckBox)sender).Checked;
            // Set Check Box
            if (!SetChecked(this.cbxShowAll, checkedValue) &&
                !SetChecked(this.cbxShowAllOrders, checkedValue) &&
                !SetChecked(this.cbxShowAllCompletedOrders, checkedValue) &&
                !SetChecked(this.cbxShowAllAlgos, checkedValue))
            { return; }

            // Ticked drops only the instrument filters, so rows must still belong to the selected
            // account; the completed grid follows through the shared orders filter.
            this._positionsInstrumentFilter.FilterOperator = checkedValue ? FilterOperator.NoFilter : FilterOperator.Equals;
            this._ordersInstrumentFilter.FilterOperator = checkedValue ? FilterOperator.NoFilter : FilterOperator.Equals;
            this._algosInstrumentFilter.FilterOperator = checkedValue ? FilterOperator.NoFilter : FilterOperator.Equals;
            // Reprocessing is started without awaiting and can run once for each nested level
            // described above.
            _ = this.swOrdersDMA.DataGrid.ProcessUpdate(true);
            _ = this.swCompletedOrdersDMA.DataGrid.ProcessUpdate(true);
            _ = this.swPositionsDMA.DataGrid.ProcessUpdate(true);
            _ = this.swAlgosDMA.DataGrid.ProcessUpdate(true);

            // Return early so we dont need to do code
            if (UserSettings.Instance.ShowAllPositionsFromAccountDMA == checkedValue) { return; }
            // Only one level saves; the others find the setting already equal and return.
            UserSettings.Instance.ShowAllPositionsFromAccountDMA = checkedValue;
            UserSettings.Instance.Save();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// The sender is a sub-item added by ClosePositionMenuItemUtils; its OwnerItem must be one of
    /// the four close items tagged with CloseType and its own Tag a ClosePositionAction, otherwise
    /// nothing happens.
    /// </summary>
    private async void miCloseAt_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not ToolStripMenuItem asCMS) { return; }
            if (asCMS.OwnerItem is not ToolStripMenuItem asToolstripMenuItemParent) { return; }
            CloseType closeType;
            if (asToolstripMenuItemParent.Tag is CloseType asCloseType) { closeType = asCloseType; } else { return; }
            if (asCMS.Tag is not ClosePositionAction closeAction) { return; }
            // The action's stored percentage is overwritten with the current choice, e.g. 0.25
            // after a radio tagged 0.25M was clicked.
            closeAction.ClosePercentage = this._selectedPercentage;
            await this.swPositionsDMA.ClosePositions(closeType, closeAction);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// A radio without a decimal Tag is ignored before any state changes, so the 1M default is
    /// never stored.
    /// </summary>
    private void PerecentageRbtn_Click(object? sender, EventArgs e)
    {

        if (sender is not RadioButton asRadioButton) { return; }
        decimal percentage = 1M;
        if (asRadioButton.Tag is decimal tagAsDecimal) { percentage = tagAsDecimal; } else { return; }

        this._selectedPercentage = percentage;

        // Moves focus to the radio's grandparent control; a missing parent anywhere along the
        // chain skips this quietly.
        asRadioButton?.Parent?.Parent?.Focus();


        // The choice is shared, so all four close menus get their radios and hover text brought in
        // line; 0.25 shows as "25%" with P0 under en-US formatting.
        ClosePositionMenuItemUtils.SelectCorrectRbtnBasedOnPercent(this.miCloseAll, this._selectedPercentage);
        ClosePositionMenuItemUtils.SelectCorrectRbtnBasedOnPercent(this.miCloseSelected, this._selectedPercentage);
        ClosePositionMenuItemUtils.SelectCorrectRbtnBasedOnPercent(this.miCloseBuys, this._selectedPercentage);
        ClosePositionMenuItemUtils.SelectCorrectRbtnBasedOnPercent(this.miCloseSells, this._selectedPercentage);

        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseAll, this._selectedPercentage.ToString("P0"));
        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseSelected, this._selectedPercentage.ToString("P0"));
        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseBuys, this._selectedPercentage.ToString("P0"));
        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseSells, this._selectedPercentage.ToString("P0"));


    }
    /// <summary>
    /// Draws a pie for the item's close percentage centred at (15, half the item height): an outer
    /// ring of radius 8 and a filled sector of radius 6.
    /// </summary>
    private async void MiClose_Paint(object? sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not swToolStripMenuItem asToolStripMenuItem) { return; }
            if (asToolStripMenuItem.Tag is not ClosePositionAction closePositionAction) { return; }
            //Only required if showing a close % too.
            var pieCenter = new Point(15, asToolStripMenuItem.Height / 2);
            int pieRadius = 8;
            int pieRadiusInner = 6;
            // GDI+ measures angles clockwise from 3 o'clock, so starting at -90 begins at 12
            // o'clock; 0.25 sweeps 90 degrees round to 3 o'clock and 1 fills the whole disc.
            float sweepAngle = 360 * (float)closePositionAction.ClosePercentage;

            var solidBrush = new SolidBrush(ThemeColors.CMS_ForeColor);
            var pen = new Pen(ThemeColors.CMS_ForeColor, 1.5f);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.FillPie(solidBrush,
                      pieCenter.X - pieRadiusInner,
                      pieCenter.Y - pieRadiusInner,
                      2 * pieRadiusInner,
                      2 * pieRadiusInner,
                      -90, sweepAngle);
            e.Graphics.DrawEllipse(pen,
                      pieCenter.X - pieRadius,
                      pieCenter.Y - pieRadius,
                      2 * pieRadius,
                      2 * pieRadius);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }


    private async void btnCancelAllOrders_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not Button asButton) { return; }
            // Opens the menu at the button's bottom-left corner, converted to screen coordinates.
            Point toPoint = asButton.PointToScreen(new Point(0, asButton.Height));
            this.cmsCancelOrders.Show(toPoint);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void btnCloseAllPositions_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not Button asButton) { return; }
            // Same placement as the cancel menu, here for the close menu.
            Point toPoint = asButton.PointToScreen(new Point(0, asButton.Height));
            this.cmsClose.Show(toPoint);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void btnClearCompletedOrders_Click(object? sender, EventArgs e)
    {
        try
        {
            // Always passes ClearCompletedOrderType.All; unlike the other two buttons this one has
            // no menu.
            await this.swCompletedOrdersDMA.ClearCompletedOrders(ClearCompletedOrderType.All);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void miCancel_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not ToolStripMenuItem asToolStripMenuItem) { return; }
            CancelType cancelType;
            // The type comes from the Tag set in the constructor; the Selected, Buys, Sells and
            // All items all share this handler.
            if (asToolStripMenuItem.Tag is CancelType asCloseType) { cancelType = asCloseType; } else { return; }
            await this.swOrdersDMA.CancelOrders(cancelType);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Shared by both action buttons through the designer; the border shows only while the menu in
    /// the button's Tag is visible, and the VisibleChanged handlers invalidate the button so it
    /// repaints on open and close.
    /// </summary>
    private async void btnCloseAllPositions_Paint(object? sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Button asButton) { return; }
            if (asButton.Tag is not ContextMenuStrip cms) { return; }
            if (!cms.Visible) { return; }
            e.Graphics.DrawRectangle(new Pen(ThemeColors.CMS_MenuBorder),
                         new Rectangle(0, 0, asButton.Width - 1, asButton.Height - 1));
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void cmsClose_VisibleChanged(object? sender, EventArgs e)
    {
        try
        {
            // Avoid Mouse glitch by controlling button style when menu opened/closed. 
            this.btnCloseAllPositions.Style = this.cmsClose.Visible ? ThemeStyleOption.StyleOptionTwo : ThemeStyleOption.StyleOptionOne;

            // The icon is recoloured from the base resource on every open and close, matching the
            // menu's fore colour while it is open.
            var clr = this.cmsClose.Visible ? ThemeColors.CMS_ForeColor : ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled);
            var img = ThemeIcons.ChangeColor(Resources.Skull_White, clr);
            this.btnCloseAllPositions.Image = img;
            this.btnCloseAllPositions.Invalidate();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void cmsCancelOrders_VisibleChanged(object? sender, EventArgs e)
    {
        try
        {
            // Avoid Mouse glitch by controlling button style when menu opened/closed. 
            this.btnCancelAllOrders.Style = this.cmsCancelOrders.Visible ? ThemeStyleOption.StyleOptionTwo : ThemeStyleOption.StyleOptionOne;
            // Same recolouring as the close button, using the cancel icon.
            var clr = this.cmsCancelOrders.Visible ? ThemeColors.CMS_ForeColor : ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled);
            var img = ThemeIcons.ChangeColor(Resources.Cancel_Green_12, clr);
            this.btnCancelAllOrders.Image = img;
            this.btnCancelAllOrders.Invalidate();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// One entry per grid, keyed by the wrapper control's Name; the collection expression builds a
    /// new list, though the column objects inside are the grids' own.
    /// </summary>
    public List<DataGridViewSettings> GetTableSettings()
    {
        return new List<DataGridViewSettings>
        {
            new()
            {
                DataGridName = this.swOrdersDMA.Name,
                DisplayColumns = [.. this.swOrdersDMA.DisplayColumns]
            },
            new()
            {
                DataGridName = this.swCompletedOrdersDMA.Name,
                DisplayColumns = [.. this.swCompletedOrdersDMA.DisplayColumns]
            },

            new()
            {
                DataGridName = this.swPositionsDMA.Name,
                DisplayColumns = [.. this.swPositionsDMA.DisplayColumns]
            },
            new()
            {
                DataGridName = this.swAlgosDMA.Name,
                DisplayColumns = [.. this.swAlgosDMA.DisplayColumns]
            }
        };
    }

    /// <summary>
    /// Applies saved columns to each grid whose wrapper Name matches a saved entry, then gives any
    /// grid without one the "Default" template from AdvancedGridViewTemplate.Json, matched on the
    /// inner DataGrid's Name instead.
    /// </summary>
    public async Task SetTableSettings(List<FormLayoutConfig> layoutConfigs)
    {
        var orders = false;
        var recentOrders = false;
        var positions = false;
        var algos = false;
        foreach (var layoutConfig in layoutConfigs)
        {
            if (layoutConfig.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
            {
                if (layoutConfig is DataGridViewSettings dataGridViewSetting)
                {
                    if (dataGridViewSetting.DataGridName == this.swOrdersDMA.Name)
                    {
                        await this.swOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                        orders = true;
                    }
                    if (dataGridViewSetting.DataGridName == this.swCompletedOrdersDMA.Name)
                    {
                        await this.swCompletedOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                        recentOrders = true;
                    }
                    if (dataGridViewSetting.DataGridName == this.swPositionsDMA.Name)
                    {
                        await this.swPositionsDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                        positions = true;
                    }
                    if(dataGridViewSetting.DataGridName == this.swAlgosDMA.Name)
                    {
                        await this.swAlgosDMA.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                        algos = true;
                    }
                }
            }
        }
        if (!orders)
        {
            // The JSON is parsed again for each grid lacking saved settings; a null result skips
            // the default.
            var templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
            if (templates != null)
            {
                var defaultTemplates = templates.Where(x => x.DataGridName == this.swOrdersDMA.DataGrid.Name && x.TemplateName == "Default");
                // Zero or several "Default" templates for the grid leave its columns as they are.
                if (defaultTemplates?.Count() == 1)
                {
                    var defaultTemplate = defaultTemplates.Single(x => x.DataGridName == this.swOrdersDMA.DataGrid.Name && x.TemplateName == "Default");
                    await this.swOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(defaultTemplate.DisplayColumns);
                }
            }
        }
        if (!recentOrders)
        {
            var templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
            if (templates != null)
            {
                var defaultTemplates = templates.Where(x => x.DataGridName == this.swCompletedOrdersDMA.DataGrid.Name && x.TemplateName == "Default");
                if (defaultTemplates?.Count() == 1)
                {
                    var defaultTemplate = defaultTemplates.Single(x => x.DataGridName == this.swCompletedOrdersDMA.DataGrid.Name && x.TemplateName == "Default");
                    await this.swCompletedOrdersDMA.DataGrid.UpdateDisplayColumnsFrom(defaultTemplate.DisplayColumns);
                }
            }
        }
        if (!positions)
        {
            var templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
            if (templates != null)
            {
                var defaultTemplates = templates.Where(x => x.DataGridName == this.swPositionsDMA.DataGrid.Name && x.TemplateName == "Default");
                if (defaultTemplates?.Count() == 1)
                {
                    var defaultTemplate = defaultTemplates.Single(x => x.DataGridName == this.swPositionsDMA.DataGrid.Name && x.TemplateName == "Default");
                    await this.swPositionsDMA.DataGrid.UpdateDisplayColumnsFrom(defaultTemplate.DisplayColumns);
                }
            }
        }
        if (!algos)
        {
            var templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
            if (templates != null)
            {
                var defaultTemplates = templates.Where(x => x.DataGridName == this.swAlgosDMA.DataGrid.Name && x.TemplateName == "Default");
                if (defaultTemplates?.Count() == 1)
                {
                    var defaultTemplate = defaultTemplates.Single(x => x.DataGridName == this.swAlgosDMA.DataGrid.Name && x.TemplateName == "Default");
                    await this.swAlgosDMA.DataGrid.UpdateDisplayColumnsFrom(defaultTemplate.DisplayColumns);
                }
            }
        }

    }

    // Event Handlers 
    private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
    {
        try
        {
            this.ApplyUserSettings();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }
    /// <summary>
    /// Marshals onto the UI thread when needed. Setting cbxShowAll raises CheckedChanged only on a
    /// real change, which then syncs the other boxes and filters, and the close menus are rebuilt
    /// with the current percentage.
    /// </summary>
    private void ApplyUserSettings()
    {
        if (this.InvokeRequired)
        {
            this.Invoke(() =>
            {
                this.cbxShowAll.Checked = UserSettings.Instance.ShowAllPositionsFromAccountDMA;
                this.CreateOrUpdateClosePositionMenuItems();
            }
               );
        }
        else
        {
            this.CreateOrUpdateClosePositionMenuItems();
            this.cbxShowAll.Checked = UserSettings.Instance.ShowAllPositionsFromAccountDMA;
        }

    }
    /// <summary>
    /// Rebuilds the percentage options under each close item with the current _selectedPercentage,
    /// wiring the close and radio click handlers, then refreshes the hover text shown beside each
    /// item.
    /// </summary>
    private void CreateOrUpdateClosePositionMenuItems()
    {
        ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(this.miCloseAll,
                                         miCloseAt_Click,
                                         PerecentageRbtn_Click,
                                         this._selectedPercentage);
        ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(this.miCloseSelected,
                                         miCloseAt_Click,
                                         PerecentageRbtn_Click,
                                         this._selectedPercentage);
        ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(this.miCloseBuys,
                                         miCloseAt_Click,
                                         PerecentageRbtn_Click,
                                         this._selectedPercentage);
        ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(this.miCloseSells,
                                         miCloseAt_Click,
                                         PerecentageRbtn_Click,
                                         this._selectedPercentage);

        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseAll, this._selectedPercentage.ToString("P0"));
        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseSelected, this._selectedPercentage.ToString("P0"));
        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseBuys, this._selectedPercentage.ToString("P0"));
        ClosePositionMenuItemUtils.SetHoverRightText(this.miCloseSells, this._selectedPercentage.ToString("P0"));
    }


}
