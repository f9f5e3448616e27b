/*
 * A user control that wraps the inner DOM trader control and adds a header strip with account and
 * instrument drop-downs, a mid-price lock toggle, a settings dialog and a side-panel toggle.
 * Account and instrument choices go through _changeHelper, whose Changed event carries a token.
 * Each async step compares that token with the helper's current one and abandons work that a newer
 * change has overtaken. Position, order and balance notifications from the funnel only enqueue a
 * placeholder into a buffer, and the buffer's callback re-reads filtered state from the selected
 * exchange into ucdomTrader1. A trade helper is taken from SWTradeHelperManager for each
 * instrument, wired to order book and trade events, and handed back when the instrument changes or
 * the control is disposed.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using Task = System.Threading.Tasks.Task;

namespace Sandwich.PortfolioManager.Forms.DOMTrader;

public class ucDOMTraderOuter : UserControl
{
    /// <summary>
    /// Drop-down contents; CustomDropDownHelper binds each one to its header button.
    /// </summary>
    private ucAccountSelection _accountSelection;
    private ucInstrumentSelection _instrumentSelection;
    private CustomDropDownHelper _helperAccounts;
    private CustomDropDownHelper _helperInstruments;
    /// <summary>
    /// The helper whose order book and trade events reach the inner control. It is assigned only
    /// after Init completes under a still-current token, and it is null while a switch is in
    /// progress.
    /// </summary>
    private SWTradeHelper _tradeHelper;
    private SWChangeHelperDMA _changeHelper;
    /// <summary>
    /// The queued EmptyBufferType value carries no data: the callbacks rebuild their lists from the
    /// selected exchange, so only the fact that a refresh was requested matters.
    /// </summary>
    private SWSingleActionBuffer<EmptyBufferType> _ordersBuffer;
    private SWSingleActionBuffer<EmptyBufferType> _positionsBuffer;
    private SWSingleActionBuffer<EmptyBufferType> _balancesBuffer;
    /// <summary>
    /// Initial count 1, so only one helper at a time is wired into ucdomTrader1.
    /// </summary>
    private readonly SemaphoreSlim _tradeHelperSemaphore = new(1);
    /// <summary>
    /// Replaced as a whole on each refresh, never edited in place.
    /// </summary>
    private List<MITEVEX.Models.DTO.Private.SWOrderDTO> _orders = new();
    private List<MITEVEX.Models.DTO.Private.SWPositionDTO> _positions = new();

    /// <summary>
    /// Null while no instrument is selected.
    /// </summary>
    public SWInstrument_Display SelectedInstrument => _changeHelper?.SelectedInstrument;

    public event EventHandler SelectedInstrumentChanged;
    public event EventHandler FocusChanged;

    public ucDOMTraderOuter()
    {
        InitializeComponent();

        _accountSelection = new ucAccountSelection();
        _instrumentSelection = new ucInstrumentSelection();

        _helperAccounts = new CustomDropDownHelper(btnAccountSelection, _accountSelection) { Purpose = DropDownPurpose.DOM };
        _helperInstruments = new CustomDropDownHelper(btnInstrumentSelection, _instrumentSelection) { Purpose = DropDownPurpose.DOM };
        _helperInstruments.SelectNewInstrument(null);

        HideDropDowns();

        WinFormsServiceProvider.SWFunnel.SubscribeToPositions(SWSubscribeType.Subscribe, OnPositions);
        WinFormsServiceProvider.SWFunnel.SubscribeToOrders(SWSubscribeType.Subscribe, OnOrders);
        WinFormsServiceProvider.SWFunnel.SubscribeToBalances(SWSubscribeType.Subscribe, OnBalances);

        _changeHelper = new SWChangeHelperDMA();
        _changeHelper.Initialise();
        _changeHelper.Changed += _changeHelper_Changed;
        _changeHelper.InstrumentsUpdated += _changeHelper_InstrumentsUpdated;
        _changeHelper.InstrumentMarginLeverageChanged += _changeHelper_InstrumentMarginLeverageChanged;

        _accountSelection.AccountSelectionChanged += _accountSelection_AccountSelectionChanged;
        _instrumentSelection.InstrumentSelectionChanged += _instrumentSelection_InstrumentSelectionChanged;

        _ordersBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(UpdateOrders, 100, "ucDOMTraderOrdersBuffer");
        _positionsBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(UpdatePositions, 100, "ucDOMTraderPositionsBuffer");
        _balancesBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(UpdateAvailableBalance, 100, "ucDOMTraderBalancesBuffer");

        GotFocus += UcDOMTrader_FocusChanged;
        LostFocus += UcDOMTrader_FocusChanged;
        // Runs after InitializeComponent so the designer's child controls exist. The drop-down
        // controls are not in this tree, so their focus changes are not forwarded.
        AttachToFocusChanged(Controls);

        SetColors();
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    #region Public Methods

    public DOMTraderSettings GetSettings()
    {
        return ucdomTrader1.GetSettings();
    }
    
    /// <summary>
    /// Refreshes orders first, applies display settings to the inner control, then syncs the lock
    /// icon to the new LockMidPrice. Only when the settings name both an exchange and a symbol is
    /// that exchange's data loaded and the instrument switched.
    /// </summary>
    public async Task ApplySettings(DOMTraderSettings settings)
    {
        await UpdateOrders(EmptyBufferType.Empty);

        ucdomTrader1.ApplySettings(settings);

        SetLockImage();

        if(settings.ExchangeName != ExchangeName.None && !string.IsNullOrEmpty(settings.SymbolSW))
        {
            var bob = await WinFormsServiceProvider.SubWay.GetBob(settings.ExchangeName, settings.Site, initAndCache: true);

            if (bob.TryGetSWInstrument(settings.SymbolSW, out SWInstrumentDTO instrument))
            {
                // No account is passed, so the switch targets the instrument's exchange without a
                // selected account.
                await _changeHelper?.Change(null, instrument, instrument.ExchangeName);
            }
        }
    }

    #endregion

    #region Query

    private async Task UpdateAvailableBalance(EmptyBufferType type)
    {
        await ucdomTrader1.UpdateBalances();
    }

    /// <summary>
    /// Keeps only positions on the selected symbol with a non-zero exchange quantity and the
    /// instrument's margin mode. For example, of a cross and an isolated position on the same
    /// symbol, only the one whose mode matches is kept. With no exchange selected the list is
    /// empty.
    /// </summary>
    private Task UpdatePositions(EmptyBufferType type)
    {
        _positions = _changeHelper.SelectedSWExchange?
            .GetPositions()
            .Where(x => x.SymbolSW == _changeHelper.SelectedInstrument?.SymbolSW)
            .Where(y => Math.Abs(y.QuantityExchange) > 0)
            .Where(z => z.MarginMode == _changeHelper.SelectedInstrument?.MarginMode)
            .ToList() ?? [];

        return ucdomTrader1.UpdatePostions(_positions);
    }

    /// <summary>
    /// Keeps active orders on the selected symbol; the list is empty when no exchange is selected.
    /// </summary>
    private Task UpdateOrders(EmptyBufferType type)
    {
        _orders = _changeHelper.SelectedSWExchange?
            .GetOrders()
            .Where(x => x.IsActive)
            .Where(x => x.SymbolSW == _changeHelper.SelectedInstrument?.SymbolSW)
            .ToList() ?? [];

        return ucdomTrader1.UpdateOrders(_orders);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// The funnel callbacks ignore their payload and just request a buffered refresh. A logging
    /// failure is swallowed too, so no exception escapes back into the funnel.
    /// </summary>
    private async Task OnBalances(SWBalanceNotification balances)
    {
        try
        {
            await _balancesBuffer.Enqueue(EmptyBufferType.Empty);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnBalances));
            }
            catch (Exception)
            {
            }
        }
    }

    private async Task OnOrders(SWOrderNotification a)
    {
        try
        {
            await _ordersBuffer.Enqueue(EmptyBufferType.Empty);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnOrders));
            }
            catch (Exception)
            {
            }
        }
    }

    private async Task OnPositions(SWPositionNotification a)
    {
        try
        {
            await _positionsBuffer.Enqueue(EmptyBufferType.Empty);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnPositions));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Picks the start-up selection in a fixed order. An exchange that is already chosen, for
    /// example by ApplySettings, is kept. Otherwise: with no loaded accounts, use the default
    /// exchange without an account. Next, prefer an account on the default exchange, then the first
    /// account. Finally fall back to the default exchange.
    /// </summary>
    private async void ucDOMTraderOuter_Load(object sender, EventArgs e)
    {
        try
        {
            if (DesignMode)
            {
                return;
            }

            var exchange = _changeHelper.SelectedExchange;

            if (exchange != ExchangeName.None)
            {
                return;
            }

            var accounts = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();

            if (accounts.Count == 0)
            {
                await _changeHelper.Change(null, null, _changeHelper.DefaultExchange);
                return;
            }

            var defaultSWExchange = accounts.FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.ExchangeName == _changeHelper.DefaultExchange);

            if (defaultSWExchange != null)
            {
                await _changeHelper.Change(defaultSWExchange, null, defaultSWExchange.SWExchangeInfo.KeyDTO.ExchangeName);
                return;
            }

            var firstAccount = accounts.FirstOrDefault();

            if (firstAccount != null)
            {
                await _changeHelper.Change(firstAccount, null, firstAccount.SWExchangeInfo.KeyDTO.ExchangeName);
                return;
            }

            await _changeHelper.Change(null, null, _changeHelper.DefaultExchange);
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
    /// Like every async void handler here, the body is wrapped so an exception is logged instead of
    /// propagating out of the event.
    /// </summary>
    private async void UcDOMTrader_FocusChanged(object sender, EventArgs e)
    {
        try
        {
            FocusChanged?.Invoke(this, e);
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
    /// Walks the control tree depth first, so every nested control forwards focus changes. Moving
    /// focus between two inner controls therefore raises FocusChanged twice, once for the control
    /// losing focus and once for the one gaining it.
    /// </summary>
    private void AttachToFocusChanged(Control.ControlCollection controls)
    {
        foreach (Control control in controls)
        {
            if (control.Controls.Count > 0)
            {
                AttachToFocusChanged(control.Controls);
            }
            
            control.GotFocus += UcDOMTrader_FocusChanged;
            control.LostFocus += UcDOMTrader_FocusChanged;
        }
    }

    /// <summary>
    /// Recolours the three icon buttons for the current theme. A button whose image is not a Bitmap
    /// keeps its image unchanged.
    /// </summary>
    private void SetColors()
    {
        var buttons = new List<swButton>
        {
            btnLockMidPrice,
            btnSettings,
            btnHideSidePanel,
        };

        foreach (var button in buttons)
        {
            if (button.Image is Bitmap image)
            {
                button.Image = image.ChangeColor(ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
            }
        }

    }

    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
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
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Flips the inner control's lock, then redraws the icon from the new state so the button and
    /// the flag agree.
    /// </summary>
    private async void btnLockMidPrice_Click(object sender, EventArgs e)
    {
        try
        {
            ucdomTrader1.LockMidPrice = !ucdomTrader1.LockMidPrice;
            SetLockImage();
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
    /// The dialog gets the current settings and a copied list of price increments. Settings are
    /// applied only on OK, and unlike ApplySettings this path does not switch the instrument.
    /// </summary>
    private async void btnSettings_Click(object sender, EventArgs e)
    {
        try
        {
            using var settingsForm = new frmDOMTraderSettings(GetSettings(), ucdomTrader1.PriceIncrements.ToList());

            if (settingsForm.ShowDialog() is DialogResult.OK)
            {
                ucdomTrader1.ApplySettings(settingsForm.Settings);
                SetLockImage();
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

    private async void btnHideSidePanel_Click(object sender, EventArgs e)
    {
        try
        {
            ucdomTrader1.SidePanelVisible = !ucdomTrader1.SidePanelVisible;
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
    /// Chooses the lock or unlock resource from LockMidPrice and tints it to the theme. If the
    /// resource is null, the current image stays.
    /// </summary>
    private void SetLockImage()
    {
        var image = ucdomTrader1.LockMidPrice ? Resources.Lock_White : Resources.Unlock_White;

        if (image == null)
        {
            return;
        }

        btnLockMidPrice.Image = image.ChangeColor(ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
    }

    #endregion

    #region Public Events

    /// <summary>
    /// Keeps the current account and only swaps the instrument.
    /// </summary>
    private async void _instrumentSelection_InstrumentSelectionChanged(object sender, InstrumentSelectedEventArgs e)
    {
        try
        {
            HideDropDowns();
            await _changeHelper.Change(_changeHelper.SelectedSWExchange, e.SelectedInstrument);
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
    /// An actual account keeps the current instrument. A bare exchange with no account clears the
    /// instrument and switches to that exchange.
    /// </summary>
    private async void _accountSelection_AccountSelectionChanged(object sender, ExchangeAccountSelectedEventArgs e)
    {
        try
        {
            HideDropDowns();

            if (e.SelectedSwExchange != null)
            {
                await _changeHelper.Change(e.SelectedSwExchange, _changeHelper.SelectedInstrument);
            }
            else
            {
                await _changeHelper.Change(null, null, e.SelectedExchange);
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

    private async void _changeHelper_InstrumentMarginLeverageChanged(object sender, EventArgs e)
    {

    }

    private async void _changeHelper_InstrumentsUpdated(object sender, EventArgs e)
    {
        try
        {
            UpdateInstruments();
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
    /// Exchange and account changes share one path; other change types are ignored.
    /// </summary>
    private async void _changeHelper_Changed(object sender, ChangeEventArgs e)
    {
        try
        {
            switch (e.Type)
            {
                case ChangeType.Instrument:
                    await ChangeInstrument(e.Token);
                    break;
                case ChangeType.Exchange:
                case ChangeType.Account:
                    await ChangeExchangeAccount(e.Token);
                    break;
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

    #endregion

    #region Private Methods

    /// <summary>
    /// Invoke runs the async lambda on the UI thread and returns its Task, which is awaited so
    /// callers still wait for completion. The token check drops stale work: if account A is raised
    /// with one token and account B replaces it before A's handler runs, the helper's token no
    /// longer matches A's and A is skipped.
    /// </summary>
    private async Task ChangeExchangeAccount(int token)
    {
        if (InvokeRequired)
        {
            await (Task)Invoke(async () => { await ChangeExchangeAccount(token); });
            return;
        }

        if (token != _changeHelper.Token)
        {
            return;
        }

        _helperAccounts.SelectNewAccountOrExchange(_changeHelper?.SelectedSWExchange, _changeHelper?.SelectedExchange ?? ExchangeName.None);

        await ucdomTrader1.SelectNewAccount(_changeHelper?.SelectedSWExchange, _changeHelper?.SelectedExchange);
    }

    /// <summary>
    /// A null instrument releases the helper. If the current helper already serves the instrument,
    /// it is reset in place instead of being fetched again. Otherwise the old helper is released,
    /// the drop-down and inner control are updated, order and position refreshes are queued, and a
    /// new helper is fetched, wired, initialised and adopted. The token is rechecked after each
    /// await.
    /// </summary>
    private async Task ChangeInstrument(int token)
    {
        if (InvokeRequired)
        {
            await (Task)Invoke(async () => { await ChangeInstrument(token); });
            return;
        }

        if (token != _changeHelper.Token)
        {
            return;
        }

        if (_changeHelper.SelectedInstrument == null)
        {
            await ReturnHelper();
            return;
        }

        if (_tradeHelper != null && _tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
        {
            _tradeHelper.ResetInstrument(_changeHelper.SelectedInstrument);
            return;
        }

        await ReturnHelper();

        if (token != _changeHelper.Token) { return; }

        _helperInstruments.SelectNewInstrument(_changeHelper.SelectedInstrument);
        _instrumentSelection.SelectedInstrument = _changeHelper.SelectedInstrument;

        if (token != _changeHelper.Token) { return; }

        if (_changeHelper.SelectedInstrument == null)
        {
            return;
        }

        await ucdomTrader1.SelectNewInstrument(_changeHelper.SelectedInstrument);

        SelectedInstrumentChanged?.Invoke(this, EventArgs.Empty);

        if (token != _changeHelper.Token) { return; }

        // Calling the notification handlers directly queues refreshes filtered to the new symbol;
        // the empty notifications are ignored.
        await OnOrders(new SWOrderNotification());
        await OnPositions(new SWPositionNotification());

        var temphelper = await SWTradeHelperManager.GetHelper(_changeHelper.SelectedInstrument);

        // A helper obtained for a superseded change goes straight back to the manager instead of
        // being kept.
        if (token != _changeHelper.Token)
        {
            await SWTradeHelperManager.ReturnHelper(temphelper);

            return;
        }


        await _tradeHelperSemaphore.WaitAsync();
        try
        {
            // Handlers are attached before Init, but until _tradeHelper points at this helper the
            // handlers drop its events.
            temphelper.OnDefaultCurrencyOBChanged += Temphelper_OnDefaultOBChanged;
            temphelper.OnRecentTrade += Temphelper_OnRecentTrade;

            ucdomTrader1.SetTradeHelper(temphelper);
        }
        finally
        {
            _tradeHelperSemaphore.Release();
        }

        if (token != _changeHelper.Token)
        {
            await SWTradeHelperManager.ReturnHelper(temphelper);
            return;
        }

        temphelper.RefreshEvents();
        await temphelper.Init();

        if (token != _changeHelper.Token)
        {
            await SWTradeHelperManager.ReturnHelper(temphelper);
            return;
        }

        // Adoption happens last, so the event filters accept this helper only once it is
        // initialised and still current.
        _tradeHelper = temphelper;
        _tradeHelper.RefreshEvents();
    }

    /// <summary>
    /// Invoke here is synchronous and has no result. The account filter is narrowed to the selected
    /// account only when the first instrument's exchange and site match it. For example, a list
    /// from one exchange and site plus an account on that same exchange and site selects that
    /// account; otherwise SelectedAccounts is left as it was.
    /// </summary>
    private void UpdateInstruments()
    {
        if (InvokeRequired)
        {
            Invoke(UpdateInstruments);
            return;
        }

        var instruments = _changeHelper.Instruments.ToList();

        var swe = _changeHelper.SelectedSWExchange;

        if (swe != null && instruments.Count > 0 &&
            instruments[0].ExchangeName == swe.SWExchangeInfo.KeyDTO.ExchangeName &&
            instruments[0].ExchangeSite == swe.SWExchangeInfo.KeyDTO.Site)
        {
            _instrumentSelection.SelectedAccounts = [swe];
        }

        _instrumentSelection.Instruments = instruments;
    }

    /// <summary>
    /// The field is cleared before the await, so event handlers and later callers see no helper at
    /// once. The manager receives whatever was held, even null.
    /// </summary>
    private async Task ReturnHelper(bool disposeImmediately = false)
    {
        var tempHelper = _tradeHelper;
        _tradeHelper = null;

        await SWTradeHelperManager.ReturnHelper(tempHelper, disposeImmediately);
    }

    #endregion
    
    #region Orderbook

    

    /// <summary>
    /// Drops snapshots after disposal, from any helper other than the adopted one, while no helper
    /// is adopted, and when the helper's instrument differs from the selection.
    /// </summary>
    private async void Temphelper_OnDefaultOBChanged(object sender, OrderBookSnapshot e)
    {
        try
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (_tradeHelper != null && sender != _tradeHelper)
            {
                return;
            }

            if (_tradeHelper == null || !_tradeHelper.IsCorrectInstrument(_changeHelper?.SelectedInstrument))
            {
                return;
            }

            await ucdomTrader1.UpdateOrderBookSnapshot(e);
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
    /// Applies the same filters as the order book handler before passing a trade to the inner
    /// control.
    /// </summary>
    private async void Temphelper_OnRecentTrade(object sender, SWTradeDTO trade)
    {
        try
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            if (_tradeHelper != null && sender != _tradeHelper)
            {
                return;
            }

            if (_tradeHelper == null || !_tradeHelper.IsCorrectInstrument(_changeHelper?.SelectedInstrument))
            {
                return;
            }

            await ucdomTrader1.UpdateTrades(trade);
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

    #region Dispose

    /// <summary>
    /// ReturnHelper clears _tradeHelper synchronously up to its first await, so helper events
    /// during disposal are dropped. Its task is awaited last, so buffer and base disposal run
    /// without waiting on the manager.
    /// </summary>
    protected override async void Dispose(bool disposing)
    {
        try
        {
            WinFormsServiceProvider.SWFunnel.SubscribeToPositions(SWSubscribeType.UnSubscribe, OnPositions);
            WinFormsServiceProvider.SWFunnel.SubscribeToOrders(SWSubscribeType.UnSubscribe, OnOrders);
            WinFormsServiceProvider.SWFunnel.SubscribeToBalances(SWSubscribeType.UnSubscribe, OnBalances);

            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            var returnHelperTask = ReturnHelper();

            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_ordersBuffer);
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_positionsBuffer);
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_balancesBuffer);

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            await returnHelperTask;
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

    #region Private Methods

    /// <summary>
    /// Closes both drop-downs; called on each selection and at construction.
    /// </summary>
    private void HideDropDowns()
    {
        _helperAccounts?.ShowDropDown(false);
        _helperInstruments?.ShowDropDown(false);
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Six columns: instrument and account buttons share the two percentage columns, column 2 is a
    /// 48-pixel spacer, then lock, settings and side-panel buttons each take 24 pixels.
    /// </summary>
    private TableLayoutPanel tpnlSelection;
    private swButton btnSettings;
    private swButton btnHideSidePanel;
    private swButton btnLockMidPrice;
    private Button btnInstrumentSelection;
    private Button btnAccountSelection;
    /// <summary>
    /// The inner DOM control that receives the filtered orders, positions, balances, order book
    /// snapshots and trades.
    /// </summary>
    private ucDOMTrader ucdomTrader1;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucDOMTraderOuter));
        this.tpnlSelection = new TableLayoutPanel();
        this.btnSettings = new swButton();
        this.btnHideSidePanel = new swButton();
        this.btnLockMidPrice = new swButton();
        this.btnInstrumentSelection = new Button();
        this.btnAccountSelection = new Button();
        this.ucdomTrader1 = new ucDOMTrader();
        this.tpnlSelection.SuspendLayout();
        base.SuspendLayout();
        this.tpnlSelection.ColumnCount = 6;
        this.tpnlSelection.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        this.tpnlSelection.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        this.tpnlSelection.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48f));
        this.tpnlSelection.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24f));
        this.tpnlSelection.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24f));
        this.tpnlSelection.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24f));
        this.tpnlSelection.Controls.Add(this.btnSettings, 4, 0);
        this.tpnlSelection.Controls.Add(this.btnHideSidePanel, 5, 0);
        this.tpnlSelection.Controls.Add(this.btnLockMidPrice, 3, 0);
        this.tpnlSelection.Controls.Add(this.btnInstrumentSelection, 0, 0);
        this.tpnlSelection.Controls.Add(this.btnAccountSelection, 1, 0);
        this.tpnlSelection.Dock = DockStyle.Top;
        this.tpnlSelection.Location = new Point(0, 0);
        this.tpnlSelection.Margin = new Padding(2);
        this.tpnlSelection.Name = "tpnlSelection";
        this.tpnlSelection.RowCount = 1;
        this.tpnlSelection.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        this.tpnlSelection.Size = new Size(422, 40);
        this.tpnlSelection.TabIndex = 13;
        this.btnSettings.Dock = DockStyle.Fill;
        this.btnSettings.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
        this.btnSettings.FlatAppearance.BorderSize = 0;
        this.btnSettings.FlatStyle = FlatStyle.Flat;
        this.btnSettings.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point);
        this.btnSettings.FontStyle = FontStyle.Regular;
        this.btnSettings.Image = (Image)resources.GetObject("btnSettings.Image");
        this.btnSettings.ImageDisabled = (Image)resources.GetObject("btnSettings.ImageDisabled");
        this.btnSettings.Location = new Point(374, 0);
        this.btnSettings.Margin = new Padding(0);
        this.btnSettings.Name = "btnSettings";
        this.btnSettings.ShowBorder = false;
        this.btnSettings.Size = new Size(24, 40);
        this.btnSettings.Style = ThemeStyleOption.StyleOptionOne;
        this.btnSettings.TabIndex = 19;
        this.btnSettings.UseVisualStyleBackColor = true;
        this.btnSettings.Click += btnSettings_Click;
        this.btnHideSidePanel.Dock = DockStyle.Fill;
        this.btnHideSidePanel.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
        this.btnHideSidePanel.FlatAppearance.BorderSize = 0;
        this.btnHideSidePanel.FlatStyle = FlatStyle.Flat;
        this.btnHideSidePanel.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point);
        this.btnHideSidePanel.FontStyle = FontStyle.Regular;
        this.btnHideSidePanel.Image = (Image)resources.GetObject("btnHideSidePanel.Image");
        this.btnHideSidePanel.ImageDisabled = (Image)resources.GetObject("btnHideSidePanel.ImageDisabled");
        this.btnHideSidePanel.Location = new Point(398, 0);
        this.btnHideSidePanel.Margin = new Padding(0);
        this.btnHideSidePanel.Name = "btnHideSidePanel";
        this.btnHideSidePanel.ShowBorder = false;
        this.btnHideSidePanel.Size = new Size(24, 40);
        this.btnHideSidePanel.Style = ThemeStyleOption.StyleOptionOne;
        this.btnHideSidePanel.TabIndex = 21;
        this.btnHideSidePanel.UseVisualStyleBackColor = true;
        this.btnHideSidePanel.Click += btnHideSidePanel_Click;
        this.btnLockMidPrice.Dock = DockStyle.Fill;
        this.btnLockMidPrice.FlatAppearance.BorderColor = Color.FromArgb(210, 40, 210);
        this.btnLockMidPrice.FlatAppearance.BorderSize = 0;
        this.btnLockMidPrice.FlatStyle = FlatStyle.Flat;
        this.btnLockMidPrice.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point);
        this.btnLockMidPrice.FontStyle = FontStyle.Regular;
        this.btnLockMidPrice.Image = (Image)resources.GetObject("btnLockMidPrice.Image");
        this.btnLockMidPrice.ImageDisabled = (Image)resources.GetObject("btnLockMidPrice.ImageDisabled");
        this.btnLockMidPrice.Location = new Point(350, 0);
        this.btnLockMidPrice.Margin = new Padding(0);
        this.btnLockMidPrice.Name = "btnLockMidPrice";
        this.btnLockMidPrice.ShowBorder = false;
        this.btnLockMidPrice.Size = new Size(24, 40);
        this.btnLockMidPrice.Style = ThemeStyleOption.StyleOptionOne;
        this.btnLockMidPrice.TabIndex = 20;
        this.btnLockMidPrice.UseVisualStyleBackColor = true;
        this.btnLockMidPrice.Click += btnLockMidPrice_Click;
        this.btnInstrumentSelection.BackgroundImageLayout = ImageLayout.Zoom;
        this.btnInstrumentSelection.Dock = DockStyle.Fill;
        this.btnInstrumentSelection.FlatAppearance.BorderSize = 0;
        this.btnInstrumentSelection.FlatStyle = FlatStyle.Flat;
        this.btnInstrumentSelection.Font = new Font("Segoe UI", 11.25f, FontStyle.Bold, GraphicsUnit.Point);
        this.btnInstrumentSelection.ImageAlign = ContentAlignment.MiddleLeft;
        this.btnInstrumentSelection.Location = new Point(0, 0);
        this.btnInstrumentSelection.Margin = new Padding(0);
        this.btnInstrumentSelection.Name = "btnInstrumentSelection";
        this.btnInstrumentSelection.Size = new Size(151, 40);
        this.btnInstrumentSelection.TabIndex = 1;
        this.btnInstrumentSelection.Tag = "";
        this.btnInstrumentSelection.UseVisualStyleBackColor = true;
        this.btnAccountSelection.AutoEllipsis = true;
        this.btnAccountSelection.BackgroundImageLayout = ImageLayout.None;
        this.btnAccountSelection.Dock = DockStyle.Fill;
        this.btnAccountSelection.FlatAppearance.BorderSize = 0;
        this.btnAccountSelection.FlatStyle = FlatStyle.Flat;
        this.btnAccountSelection.Font = new Font("Segoe UI", 11.25f, FontStyle.Bold, GraphicsUnit.Point);
        this.btnAccountSelection.Image = Resources.Binance;
        this.btnAccountSelection.ImageAlign = ContentAlignment.MiddleLeft;
        this.btnAccountSelection.Location = new Point(151, 0);
        this.btnAccountSelection.Margin = new Padding(0);
        this.btnAccountSelection.MinimumSize = new Size(175, 0);
        this.btnAccountSelection.Name = "btnAccountSelection";
        this.btnAccountSelection.Size = new Size(175, 40);
        this.btnAccountSelection.TabIndex = 9;
        this.btnAccountSelection.Tag = "";
        this.btnAccountSelection.UseVisualStyleBackColor = true;
        this.ucdomTrader1.Dock = DockStyle.Fill;
        this.ucdomTrader1.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point);
        this.ucdomTrader1.Location = new Point(0, 40);
        this.ucdomTrader1.LockMidPrice = false;
        this.ucdomTrader1.Name = "ucdomTrader1";
        this.ucdomTrader1.Padding = new Padding(1);
        this.ucdomTrader1.SidePanelVisible = true;
        this.ucdomTrader1.Size = new Size(422, 752);
        this.ucdomTrader1.TabIndex = 14;
        base.AutoScaleDimensions = new SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.Controls.Add(this.ucdomTrader1);
        base.Controls.Add(this.tpnlSelection);
        base.Name = "ucDOMTraderOuter";
        base.Size = new Size(422, 792);
        base.Load += ucDOMTraderOuter_Load;
        this.tpnlSelection.ResumeLayout(false);
        base.ResumeLayout(false);
    }

    #endregion
}
