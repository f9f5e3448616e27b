using MITEVEX.Core.Utilities;
using Sandwich.Forms;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class frmAddAction : Form
    {
        #region Declarations

        /// <summary>
        /// Raised with the built action by Add Action in Add mode, and by the second footer button
        /// in Add, Edit and ClosePosition modes, just before DialogResult is set to OK.
        /// </summary>
        public event EventHandler<AddActionEventArgs> AddActionClicked;
        /// <summary>
        /// Holds the last action that passed both warning checks, so a caller can read it once the
        /// dialog has closed with OK or Continue; it stays null until then.
        /// </summary>
        public TradeAction Action {  get; private set; }
        /// <summary>
        /// The two selection controls are created in code rather than by the designer, and each is
        /// shown as a drop-down under its designer button through a CustomDropDownHelper.
        /// </summary>
        private ucAccountSelection _accountSelection;
        private ucInstrumentSelection _instrumentSelection;
        private CustomDropDownHelper _helperAccounts;
        private CustomDropDownHelper _helperInstruments;
        /// <summary>
        /// Borrowed from SWTradeHelperManager for the selected instrument. It must go back through
        /// ReturnHelper or the manager before it is replaced and when the form closes. It is null
        /// while no instrument is selected and while a new one is being fetched.
        /// </summary>
        private SWTradeHelper _tradeHelper;
        /// <summary>
        /// With a count of one, only one ChangeInstrument run at a time can return the old helper
        /// and install a new one, so two quick instrument changes cannot each end up holding a
        /// helper.
        /// </summary>
        private SemaphoreSlim _tradeHelperSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Holds the selected exchange, account and instrument, plus the token that marks the
        /// latest change. It is set to null in FormClosing, which ChangeInstrument checks after its
        /// long await.
        /// </summary>
        private SWChangeHelperDMA _changeHelper;
        /// <summary>
        /// Read only by the Load handler, which uses it to choose the first exchange and
        /// instrument.
        /// </summary>
        private ISWInstrument _startUpInstrument;
        /// <summary>
        /// Set by SetAction so that the Load handler does not replace the action's account and
        /// instrument with the start-up defaults.
        /// </summary>
        private bool _startUpActionSet;
        private bool _attachToEvents = true;
        private bool _allowInstrumentChanges = true;
        /// <summary>
        /// Stays at Add, the enum's zero value, when only the one-argument constructor runs. The
        /// other constructors set it, and it decides the footer layout and what each footer button
        /// does.
        /// </summary>
        private AddActionType _formType;
        /// <summary>
        /// Used only in ClosePosition mode, where OnPositions shows just the position with this id.
        /// </summary>
        private string _positionId;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent has to run first, because the drop-down helpers wrap
        /// btnAccountSelection and btnInstrumentSelection, which the designer code creates.
        /// </summary>
        public frmAddAction(ISWInstrument startUpInstrument = null)
        {
            InitializeComponent();

            _accountSelection = new ucAccountSelection();
            _instrumentSelection = new ucInstrumentSelection();

            _helperAccounts = new CustomDropDownHelper(btnAccountSelection, _accountSelection);
            _helperInstruments = new CustomDropDownHelper(btnInstrumentSelection, _instrumentSelection);

            // Starts the instrument button with no instrument until the change helper reports one.
            _helperInstruments.SelectNewInstrument(null);

            _changeHelper = new SWChangeHelperDMA();
            _changeHelper.Initialise();
            // These handlers are wired before any Change call can happen; the first Change comes
            // from Load or SetAction.
            _changeHelper.Changed += _changeHelper_Changed;
            _changeHelper.InstrumentsUpdated += _changeHelper_InstrumentsUpdated;
            _changeHelper.InstrumentMarginLeverageChanged += _changeHelper_InstrumentMarginLeverageChanged;

            _startUpInstrument = startUpInstrument;

            _accountSelection.AccountSelectionChanged += _accountSelection_AccountSelectionChanged;
            _instrumentSelection.InstrumentSelectionChanged += _instrumentSelection_InstrumentSelectionChanged;

            // OnPositions and OnBalances stay registered until FormClosing makes the matching
            // UnSubscribe calls.
            WinFormsServiceProvider.SWFunnel.SubscribeToPositions(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnPositions);
            WinFormsServiceProvider.SWFunnel.SubscribeToBalances(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnBalances);

            SetTheme();

            // ThemeChanged is a static event, so Dispose unhooks it; otherwise the event would
            // keep a reference to the closed form.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            HideDropDowns();
        }

        /// <summary>
        /// Runs the one-argument constructor first, then changes the title, footer and ticket
        /// purpose for the chosen mode. Add mode keeps the designer layout.
        /// </summary>
        public frmAddAction(ISWInstrument startUpInstrument, AddActionType formType) : this(startUpInstrument)
        {
            _formType = formType;

            switch (formType)
            {
                case AddActionType.Edit:
                    Text = "Edit Action";
                    // Column 0 holds btnAddAction. Setting it to an absolute width of 0 and hiding
                    // the button leaves the second button and Close sharing the footer.
                    tpnlFooter.ColumnStyles[0].SizeType = SizeType.Absolute;
                    tpnlFooter.ColumnStyles[0].Width = 0;
                    btnAddAction.Visible = false;
                    btnAddAndClose.Text = "Update Action";
                    btnAddAndClose.BackColor = ThemeColors.BTN_BackColor2;
                    btnAddAndClose.ForeColor = ThemeColors.BTN_ForeColor2;
                    btnAddAndClose.Margin = new Padding(0);
                    break;
                // All three buttons stay. Create && Start (btnAddAction) closes with OK, and
                // Create (btnAddAndClose) closes with Continue, so the caller can tell the two
                // apart.
                case AddActionType.CloneAlgo:
                    this.Text = "Clone Algo";
                    btnAddAction.Text = "Create && Start";
                    btnAddAndClose.Text = "Create";
                    ucTickets1.Purpose = MITEVEX.Models.UIModels.TicketsPurpose.CloneAlgo;
                    break;
                // Account, instrument and side are locked so that the action stays tied to the
                // position passed in. SetAction later enables again the one radio button it
                // checks.
                case AddActionType.ClosePosition:
                    Text = "Close Position - Advanced Options";
                    tpnlFooter.ColumnStyles[0].SizeType = SizeType.Absolute;
                    tpnlFooter.ColumnStyles[0].Width = 0;
                    btnAddAction.Visible = false;
                    btnAddAndClose.Text = "Proceed";
                    btnAddAndClose.BackColor = ThemeColors.BTN_BackColor2;
                    btnAddAndClose.ForeColor = ThemeColors.BTN_ForeColor2;
                    btnAddAndClose.Margin = new Padding(0);
                    ucTickets1.Purpose = MITEVEX.Models.UIModels.TicketsPurpose.ClosePosition;
                    btnAccountSelection.Enabled = false;
                    btnInstrumentSelection.Enabled = false;

                    // Disables every RadioButton in the side panel, so neither side can be
                    // switched until SetAction enables one.
                    foreach (var control in tpnlSide.Controls)
                    {
                        if (control is RadioButton radioButton)
                        {
                            radioButton.Enabled = false;
                        }
                    }

                    break;
            }
        }

        public frmAddAction(ISWInstrument startUpInstrument, AddActionType formType, string positionId) : this(startUpInstrument, formType)
        {
            // Read by OnPositions to narrow the ticket's position list to this one position.
            _positionId = positionId;
        }

        #endregion

        #region Start-up

        /// <summary>
        /// Picks the starting exchange and instrument, unless SetAction already did. If no exchange
        /// is ready, it passes a null account and the default exchange name. Otherwise it looks for
        /// a ready exchange whose name matches the start-up instrument's exchange, or the default
        /// exchange when there is no start-up instrument. If there is no match, it takes the first
        /// ready exchange and drops the instrument. Change runs on the thread pool; the Changed
        /// handlers move the work back to the UI thread.
        /// </summary>
        private async void frmOrderEntry_Load(object sender, EventArgs e)
        {
            try
            {
                if (_startUpActionSet)
                {
                    return;
                }

                // Only exchanges that report IsFullyLoadedAndReady can be chosen.
                var exchanges = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Where(x => x.SWExchangeInfo.IsFullyLoadedAndReady).ToList();

                if (exchanges.Count() == 0)
                {
                    await Task.Run(async () =>
                    {
                        await _changeHelper.Change(null, _startUpInstrument, _changeHelper.DefaultExchange);
                    });

                    return;
                }

                var exchangeName = _startUpInstrument == null ? _changeHelper.DefaultExchange : _startUpInstrument.ExchangeName;

                // Attempt to find the exchange with the matching name
                var account = exchanges.FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.ExchangeName == exchangeName);

                if (account != null)
                {
                    await Task.Run(async () =>
                    {
                        await _changeHelper.Change(account, _startUpInstrument, account.SWExchangeInfo.KeyDTO.ExchangeName);
                    });

                    return;
                }

                // No account found with the matching name, use the first available SWExchange
                account = exchanges.First();

                await Task.Run(async () =>
                {
                    // The instrument is passed as null because the start-up instrument belongs to
                    // a different exchange name.
                    await _changeHelper.Change(account, null, account.SWExchangeInfo.KeyDTO.ExchangeName);
                });
            }
            catch (Exception ex)
            {
                // A logging failure is swallowed so that this async void handler never throws back
                // into the message loop.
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
        /// Applies an exchange or account change to the tickets, the account info and the account
        /// button. Off the UI thread it calls itself again through Invoke; Invoke returns the async
        /// lambda's Task, so the await covers the whole run on the UI thread.
        /// </summary>
        private async Task ChangeExchangeAccount(int token)
        {
            if (InvokeRequired)
            {
                await (Task)Invoke(async () =>
                {
                    await ChangeExchangeAccount(token);
                });

                return;
            }

            // A newer Change has replaced this one. For example, token 5 arrives after the helper
            // has moved to 6; the event for token 6 will apply the newer state, so this run stops.
            if (token != _changeHelper.Token)
            {
                return;
            }

            await ucTickets1.SelectNewAccount(_changeHelper.SelectedSWExchange, _changeHelper.SelectedExchange);
            await ucAccountInfo1.SelectNewAccount(_changeHelper.SelectedSWExchange, _changeHelper.SelectedExchange);

            _helperAccounts.SelectNewAccountOrExchange(_changeHelper.SelectedSWExchange, _changeHelper.SelectedExchange);
        }

        /// <summary>
        /// Applies an instrument change. It updates the tickets and the account info, then either
        /// reuses the current trade helper or returns it and borrows a new one, then refreshes the
        /// instrument button, the side labels and the positions. The helper is installed only if
        /// the token is still current. The semaphore is taken after the switch to the UI thread, so
        /// the run that holds it is the one doing the work.
        /// </summary>
        private async Task ChangeInstrument(int token)
        {
            if (InvokeRequired)
            {
                await (Task)Invoke(async () =>
                {
                    await ChangeInstrument(token);
                });

                return;
            }

            await _tradeHelperSemaphore.WaitAsync();

            try
            {
                // The token is checked again after each await or step, because a newer change may
                // have started meanwhile; a stale run stops without touching the helper.
                if (token != _changeHelper.Token)
                {
                    return;
                }

                await ucTickets1.SelectNewInstrument(_changeHelper.SelectedInstrument);
                await ucAccountInfo1.SelectNewInstrument(_changeHelper.SelectedInstrument);

                // With no instrument selected, there is nothing to price, so the helper goes back.
                if (_changeHelper.SelectedInstrument == null)
                {
                    await ReturnHelper();

                    return;
                }

                //Manage _tradeHelper 
                if (_tradeHelper != null && _tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                {
                    _tradeHelper.ResetInstrument(_changeHelper.SelectedInstrument);

                    return;
                }

                // The old helper is returned before a new one is borrowed, so the form holds at
                // most one at a time.
                await ReturnHelper();

                if (token != _changeHelper.Token)
                {
                    return;
                }

                _helperInstruments.SelectNewInstrument(_changeHelper.SelectedInstrument);
                _instrumentSelection.SelectedInstrument = _changeHelper.SelectedInstrument;

                if (token != _changeHelper.Token)
                {
                    return;
                }

                // The side labels depend on the new instrument's HedgeMode.
                SetHedgeModeButtons();

                if (token != _changeHelper.Token)
                {
                    return;
                }

                if (_changeHelper.SelectedInstrument == null)
                {
                    return;
                }

                // Fills in the positions for the new instrument now rather than waiting for the
                // next notification; OnPositions does not read its argument.
                await OnPositions(null);

                if (token != _changeHelper.Token)
                {
                    return;
                }
                //Get temp helper
                SWTradeHelper temphelper = await SWTradeHelperManager.GetHelper(_changeHelper.SelectedInstrument, $"frmAddAction - {_formType}");

                if (token != _changeHelper.Token)
                {
                    //Return temp helper
                    await SWTradeHelperManager.ReturnHelper(temphelper);

                    return;
                }

                // The events are hooked before Init. The handlers ignore them until this helper
                // becomes _tradeHelper, because they act only when the sender is the installed
                // helper.
                temphelper.OnBBOChanged += _tradeHelper_OnBBOChanged;
                temphelper.OnPreTradeMetricsChanged += _tradeHelper_OnPreTradeMetricsChanged;

                ucTickets1.SetTradeHelper(temphelper);

                if (token != _changeHelper.Token)
                {
                    //Return temp helper
                    await SWTradeHelperManager.ReturnHelper(temphelper);

                    return;
                }

                temphelper.RefreshEvents();

                // Init can take a while. During it the form may close, which sets _changeHelper to
                // null, or a newer change may arrive, so both are checked afterwards.
                await temphelper.Init();

                //Recheck token and return temp helper if needed again
                if (_changeHelper == null || token != _changeHelper.Token)
                {
                    //Return temp helper
                    await SWTradeHelperManager.ReturnHelper(temphelper);

                    return;
                }

                _tradeHelper = temphelper;

                //Recheck that form isn't being disposed after awaiting temphelper.Init()
                if (this.Disposing || this.IsDisposed)
                {
                    await SWTradeHelperManager.ReturnHelper(_tradeHelper);

                    return;
                }

                _tradeHelper.RefreshEvents();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ChangeInstrument));
            }
            finally
            {
                // Released in finally so that every return path above, and a logged exception,
                // frees the slot for the next instrument change.
                _tradeHelperSemaphore.Release();
            }
        }

        /// <summary>
        /// Gives the instrument list to the selection control. When the list's first instrument has
        /// the same exchange name and site as the selected account, the control is also limited to
        /// that account; only the first instrument is compared.
        /// </summary>
        private void UpdateInstruments()
        {
            if (InvokeRequired)
            {
                Invoke(UpdateInstruments);
                return;
            }

            var instruments = _changeHelper.Instruments.ToList();
            var account = _changeHelper.SelectedSWExchange;

            if (account != null && instruments.Count > 0 && instruments[0].ExchangeName == account.SWExchangeInfo.KeyDTO.ExchangeName && instruments[0].ExchangeSite == account.SWExchangeInfo.KeyDTO.Site)
            {
                _instrumentSelection.SelectedAccounts = new List<ISWExchange>() { account };
            }

            _instrumentSelection.Instruments = instruments;
        }

        #endregion

        #region Button mode

        /// <summary>
        /// Sets the label and the OrderSide Tag of both radio buttons; TryGetAction reads the Tag.
        /// Hedge mode with reduce-only checked gives Close Short and Close Long, hedge mode without
        /// it gives Open Long and Open Short, and otherwise Buy and Sell. Comparing with == true
        /// treats a null HedgeMode or reduce-only value as false. Before any instrument is
        /// selected, the Tags keep their designer value, so TryGetAction finds no side.
        /// </summary>
        private void SetHedgeModeButtons()
        {
            if (_changeHelper.SelectedInstrument == null)
            {
                return;
            }

            if (_changeHelper.SelectedInstrument.HedgeMode == true)
            {
                if (ucTickets1.SelectedTicketReduceOnlyChecked == true)
                {
                    rbtnBuy.Text = "Close Short";
                    rbtnBuy.Tag = OrderSide.CloseShort;
                    rbtnSell.Text = "Close Long";
                    rbtnSell.Tag = OrderSide.CloseLong;
                }
                else
                {
                    rbtnBuy.Text = "Open Long";
                    rbtnBuy.Tag = OrderSide.OpenLong;
                    rbtnSell.Text = "Open Short";
                    rbtnSell.Tag = OrderSide.OpenShort;
                }
            }
            else
            {
                rbtnBuy.Text = "Buy";
                rbtnBuy.Tag = OrderSide.Buy;
                rbtnSell.Text = "Sell";
                rbtnSell.Tag = OrderSide.Sell;
            }            
        }

        #endregion

        #region Helpers

        private void HideDropDowns()
        {
            _helperAccounts.ShowDropDown(false);
            _helperInstruments.ShowDropDown(false);
        }   
        
        #endregion               
        
        #region Change Helper

        /// <summary>
        /// Called when the change helper's instrument list changes; UpdateInstruments switches to
        /// the UI thread itself.
        /// </summary>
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
        /// Exchange and Account changes both go to ChangeExchangeAccount, and Instrument changes go
        /// to ChangeInstrument. Any other ChangeType is ignored.
        /// </summary>
        private async void _changeHelper_Changed(object sender, ChangeEventArgs e)
        {
            try
            {
                switch (e.Type)
                {
                    case ChangeType.Exchange:
                        await ChangeExchangeAccount(e.Token);
                        break;
                    case ChangeType.Instrument:
                        await ChangeInstrument(e.Token);
                        break;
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

        /// <summary>
        /// A margin or leverage change on the instrument reruns the side labelling on the UI
        /// thread, then refreshes the balance and instrument info.
        /// </summary>
        private async void _changeHelper_InstrumentMarginLeverageChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(() =>
                    {
                        SetHedgeModeButtons();
                    });
                }
                else
                {
                    SetHedgeModeButtons();
                }

                await UpdateAccountInstrumentInfo();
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
        /// Refreshes the available balance and account-instrument info only when an account and an
        /// instrument are selected and the held trade helper serves that instrument. It runs on the
        /// UI thread and stops once the form is disposing.
        /// </summary>
        private async Task UpdateAccountInstrumentInfo()
        {
            if (InvokeRequired)
            {
                await (Task)Invoke(async () =>
                {
                    await UpdateAccountInstrumentInfo();
                });

                return;
            }

            if (this.Disposing || this.IsDisposed)
            {
                return;
            }

            if (_changeHelper.SelectedInstrument == null)
            {
                return;
            }

            if (_changeHelper.SelectedSWExchange == null)
            {
                return;
            }

            if (_tradeHelper == null)
            {
                return;
            }

            if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
            {
                return;
            }

            await ucAccountInfo1.DisplayAvailableBalance();
            await ucAccountInfo1.UpdateAccountInstrument();
        }

        /// <summary>
        /// A new instrument keeps the current account.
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
        /// With an SWExchange, the current instrument is kept. With only an exchange, the account
        /// and instrument are cleared and just the exchange name is passed.
        /// </summary>
        private async void _accountSelection_AccountSelectionChanged(object sender, ExchangeAccountSelectedEventArgs e)
        {
            try
            {
                HideDropDowns();

                if (e.SelectedSwExchange != null)
                {
                    await _changeHelper.Change(e.SelectedSwExchange, _changeHelper.SelectedInstrument);

                    return;
                }

                await _changeHelper.Change(null, null, e.SelectedExchange);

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

        #region Controls Events

        /// <summary>
        /// Copies the clicked balance and its currency into the ticket's quantity. As with the
        /// other callbacks, it does this only while the held helper matches the selected
        /// instrument.
        /// </summary>
        private async void ucAccountInfo1_AvailableBalance_Clicked(object sender, AvailableBalanceEventArgs e)
        {
            try
            {
                //Ensure we still have the same account and instrument
                if (_changeHelper.SelectedSWExchange == null)
                {
                    return;
                }

                if (_changeHelper.SelectedInstrument == null)
                {
                    return;
                }

                if(_tradeHelper == null)
                {
                    return;
                }

                if (!_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                {
                    return;
                }

                var symbol = e.Currency;
                var quantity = e.Balance;

                await ucTickets1.SetQuantity(symbol, quantity);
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

        private async void ucTickets1_SelectedTicketChanged(object sender, EventArgs e)
        {
            try
            {
                // Switching to another ticket can change the reduce-only state, which the side
                // labels depend on.
                SetHedgeModeButtons();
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

        private async void ucTickets1_ReduceOnlyCheckChanged(object sender, EventArgs e)
        {
            try
            {
                SetHedgeModeButtons();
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

        #region Set Trade Action

        /// <summary>
        /// Prefills the form from an existing action, which lets Edit, CloneAlgo and ClosePosition
        /// start from it. It returns silently when ApiKeyDTO or AccountInstrument is null, or when
        /// no exchange has the key's UniqueId. It then selects that account and instrument, hands
        /// the action to the tickets and checks the matching side.
        /// </summary>
        public async Task SetAction(TradeAction action)
        {
            if (action.ApiKeyDTO == null || action.AccountInstrument == null)
            {
                return;
            }

            if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(action.ApiKeyDTO.UniqueId, out ISWExchange swExchange))
            {
                return;
            }

            await _changeHelper.Change(swExchange, action.AccountInstrument);

            // Stops a later Load from replacing this selection with the start-up defaults.
            _startUpActionSet = true;
            ucTickets1.SetStartUpTradeAction(action);

            //Select buy or sell
            switch (action.OrderSide)
            {
                case OrderSide.Buy:
                case OrderSide.OpenLong:
                case OrderSide.CloseShort:
                    rbtnBuy.Checked = true;
                    rbtnBuy.Enabled = true;
                    break;
                case OrderSide.Sell:
                case OrderSide.OpenShort:
                case OrderSide.CloseLong:
                    rbtnSell.Checked = true;
                    rbtnSell.Enabled = true;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region SW Engine Callbacks

        /// <summary>
        /// Rebuilds the ticket's position quantities. The notification argument is not read; the
        /// positions are always taken fresh from the selected exchange. With no account or no
        /// instrument selected, the list is cleared with null.
        /// </summary>
        private async Task OnPositions(SWPositionNotification e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                {
                    return;
                }

                if (_changeHelper.SelectedSWExchange == null || _changeHelper.SelectedInstrument == null)
                {
                    ucTickets1.UpdatePositionQuantities(null);

                    return;
                }

                List<SWPositionDTO> positions;

                // In ClosePosition mode with an id, only that position is shown, or null once it
                // no longer exists.
                if (_formType == AddActionType.ClosePosition && !string.IsNullOrEmpty(_positionId))
                {
                    var position = _changeHelper.SelectedSWExchange.GetPositions().FirstOrDefault(x => x.Id == _positionId);

                    if (position == null)
                    {
                        positions = null;
                    }
                    else
                    {
                        positions = new List<SWPositionDTO>() { position };
                    }
                }
                else
                {
                    // Otherwise it shows positions on the same symbol, with a non-zero exchange
                    // quantity and the instrument's margin mode.
                    positions = _changeHelper.SelectedSWExchange.GetPositions().Where(x => x.SymbolSW == _changeHelper.SelectedInstrument.SymbolSW).Where(y => Math.Abs(y.QuantityExchange) > 0).Where(z => z.MarginMode == _changeHelper.SelectedInstrument.MarginMode).ToList();
                }

                ucTickets1.UpdatePositionQuantities(positions);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async Task OnBalances(SWBalanceNotification balances)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                {
                    return;
                }

                // UpdateAccountInstrumentInfo switches to the UI thread and checks the helper
                // itself.
                await UpdateAccountInstrumentInfo();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region Theming

        /// <summary>
        /// Called from the constructor and on every theme change, so it resets each colour listed
        /// here from ThemeColors.
        /// </summary>
        private void SetTheme()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
            tpnlSelection.BackColor = ThemeColors.WB_BackColor;
            pnlTickets.BackColor = ThemeColors.WB_BackColor;

            rbtnBuy.CheckedColor = ThemeColors.PositiveGreen;
            rbtnSell.CheckedColor = ThemeColors.NegativeRed;

            rbtnBuy.ForeColor = Color.Silver;
            rbtnSell.ForeColor = Color.Silver;

            rbtnBuy.OverrideTheme = rbtnSell.OverrideTheme = true;
            rbtnBuy.Font = rbtnSell.Font = new Font("Segoe UI", 10, FontStyle.Bold);;

            btnAddAction.BackColor = btnAddAction.FlatAppearance.BorderColor = ThemeColors.BTN_BackColor2;
            btnAddAndClose.BackColor = btnAddAndClose.FlatAppearance.BorderColor = ThemeColors.BTN_BackColor1;
            btnClose.BackColor = btnClose.FlatAppearance.BorderColor = ThemeColors.BTN_BackColor1;
            btnClose.ForeColor = btnAddAndClose.ForeColor = ThemeColors.BTN_ForeColor1;
            btnAddAction.ForeColor = ThemeColors.BTN_ForeColor2;
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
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

        #endregion

        #region Helper
        /// <summary>
        /// Clears the field before awaiting, so no code that runs during the return sees the helper
        /// that is being handed back.
        /// </summary>
        private async Task ReturnHelper(bool disposeImmediately = false)
        {
            var helper = _tradeHelper;
            _tradeHelper = null;

            await SWTradeHelperManager.ReturnHelper(helper, disposeImmediately);
        }

        #endregion

        #region Manage _tradehelper
        /// <summary>
        /// Moves the ticket price when the best bid or offer changes. It acts only when the sender
        /// is the installed helper and that helper still serves the selected instrument.
        /// </summary>
        private async void _tradeHelper_OnBBOChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                {
                    return;
                }

                if (_tradeHelper != null && sender != _tradeHelper)
                {
                    return;
                }

                //Ensure we still have the same instrument
                if (_tradeHelper == null || !_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                {
                    return;
                }

                await ucTickets1.SetPriceOnBBOChanged();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Same checks as the BBO handler, then recomputes the ticket's pre-trade metrics.
        /// </summary>
        private async void _tradeHelper_OnPreTradeMetricsChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.Disposing || this.IsDisposed)
                {
                    return;
                }

                if (_tradeHelper != null && sender != _tradeHelper)
                {
                    return;
                }

                //Ensure we still have the same instrument
                if (_tradeHelper == null || !_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                {
                    return;
                }

                await ucTickets1.UpdatePreTradeMetrics();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        #endregion

        /// <summary>
        /// .NET keeps the auto-sized form at least MinimumSize. Mono sizes it from its docked panels
        /// alone, which give no width, so the dialog opened one pixel wide there.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // For example, a requested width of 1 with a MinimumSize width of 450 becomes 450.
            base.SetBoundsCore(x, y, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height), specified);
        }

        /// <summary>
        /// Once the form's bottom reaches the bottom of the screen's working area, the form is
        /// centred vertically. For example, a working area 1040 high and a form 700 high give Top =
        /// 170.
        /// </summary>
        private async void frmAddAction_Resize(object sender, EventArgs e)
        {
            try
            {
                var screen = Screen.FromControl(this).WorkingArea;

                if (this.Bottom < screen.Bottom)
                {
                    return;
                }

                this.Top = (screen.Height - this.Height) / 2;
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

        #region Event handlers

        /// <summary>
        /// Reads the side from the checked radio button's Tag and asks the tickets to build the
        /// action for that side. If no side is set, or the ticket reports a failure, it shows an
        /// error and returns a helper whose Success is false; callers stop on that flag.
        /// </summary>
        private async Task<ucTicketBase.TicketParameterHelper> TryGetAction()
        {
            ucTicketBase.TicketParameterHelper helper = new ucTicketBase.TicketParameterHelper();

            var side = OrderSide.None;

            // Only a checked button whose Tag is an OrderSide counts. A Tag that
            // SetHedgeModeButtons has not set leaves the side at None.
            foreach (var control in tpnlSide.Controls)
            {
                if (control is RadioButton radioButton)
                {
                    if (radioButton.Checked == true)
                    {
                        if (radioButton.Tag is OrderSide theSide)
                        {
                            side = theSide;
                        }
                    }
                }
            }

            if (side == OrderSide.None)
            {
                swMessageBox.Show($"Please select order Side", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return helper;
            }

            // The ticket checks its inputs and builds the TradeAction. An empty error message
            // means the failure is silent.
            helper = await ucTickets1.TryGetTicketParameters(side);

            if (!helper.Success)
            {
                if (!string.IsNullOrEmpty(helper.ErrorMessage))
                {
                    swMessageBox.Show(helper.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return helper;
            }

            return helper;
        }

        /// <summary>
        /// True when the action may be added: no fat finger limit is set, or the action's volume
        /// in the user currency is below it, or the user accepts the warning.
        /// </summary>
        private async Task<bool> CanContinueFatFingerWarning(TradeAction action)
        {
            // With no fat finger limit set, every volume passes.
            if (UserSettings.Instance.FatFingerLimit is null)
            {
                return true;
            }

            var exchangeCurrency = action.AccountInstrument?.GetDefaultQuantityCurrency();
            // Converts the volume from the default quantity currency to the user currency; a null
            // result means the check could not be made.
            var qtyUser = await AutomationUIHelper.ConvertFromDefaultCurrecyToUserCurrency(action.AccountInstrument, action.OrderVolume);
            // Absolute values are compared, and it must be strictly below the limit. For example,
            // with a limit of 10,000, a value of -12,000 or exactly 10,000 shows the warning,
            // while 9,999 passes.
            if (qtyUser is not null && Math.Abs(qtyUser.Value) < Math.Abs(UserSettings.Instance.FatFingerLimit!.Value))
            {
                return true;
            }

            // Uses a different message when the conversion failed. Either way only OK continues;
            // Cancel or closing the box stops the action.
            var message = qtyUser is null
                ? $"Could not check for fat finger error\r\n\r\nPlease ensure you are happy to trade {NumberUtils.ToNiceNumber(action.OrderVolume)} {exchangeCurrency}"
                : $"{NumberUtils.ToNiceNumber(action.OrderVolume)} {exchangeCurrency} ({NumberUtils.ToNiceNumber(qtyUser.Value)} {UserSettings.Instance.UserBaseCurrency}) is above your fat finger limit\r\n\r\nDo you want to continue?";
            return swMessageBox.Show(message, "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

        /// <summary>
        /// Warns when a place-order action is over the instrument's size limits; any other kind of
        /// action passes. A value limit takes precedence over a quantity limit. Without a value
        /// limit, the volume is compared with the quantity limit, when there is one. With a value
        /// limit, a price is needed to turn it into a maximum quantity; if that quantity cannot be
        /// worked out, the action passes. Each warning asks Yes/No, and only Yes continues.
        /// </summary>
        private async Task<bool> CanContinueMaxSizeWarning(TradeAction action)
        {
            if (action is not PlaceOrderTradeAction placeOrderAction)
            {
                return true;
            }

            // Get the order type and time in force from the placeOrderAction
            OrderType orderType = MITEVEX.Utilities.ExchangeUtils.GetOrderTypeFromPlaceOrder(placeOrderAction.Order);
            // Order type and time in force are both read from the wrapped order, because the
            // limits depend on them.
            TimeInForce timeInForce = MITEVEX.Utilities.ExchangeUtils.GetTimeInForceFromPlaceOrder(placeOrderAction.Order);

            // Attempt to determine the maximum quantity based on the instrument's configuration
            var maxQtyNullable = InstrumentHelper.GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(
                                    action.AccountInstrument,
                                    orderType,
                                    timeInForce);

            // Without a value limit, only the quantity limit applies. A volume equal to it passes,
            // and a volume above it warns.
            if (!maxQtyNullable.HasValue)
            {
                // If no maximum value is defined, check if there's a maximum quantity size with safety margin
                var maxQtyQuantityNullable = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(
                                                placeOrderAction.AccountInstrument, orderType, timeInForce);

                if (maxQtyQuantityNullable != null && Math.Abs(placeOrderAction.OrderVolume) > maxQtyQuantityNullable.Value)
                {
                    // If the order quantity exceeds the maximum limit for market orders
                    if (swMessageBox.Show("Your order quantity is larger than the maximum " + orderType.ToString().ToLower() +
                        " order quantity.\r\n\r\nYour order will be rejected if you do not reduce the order quantity or place multiple orders\r\n\r\nAre you sure you would like to continue?",
                        "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // User decides to continue despite the warning
                        await WinFormsServiceProvider.Logger.Debug("User chose to ignore max quantity limit on automation");
                        return true;
                    }
                    else
                    {
                        // User decides to cancel the operation due to the warning
                        return false;
                    }
                }
                else
                {
                    // If the order quantity is within acceptable limits or no specific limits are defined
                    return true;
                }
            }

            // Determine if the order is a limit order
            var isLimitOrder = placeOrderAction.Order is SWPlaceLimitOrder;

            // Retrieve the price for validation purpose
            decimal? priceForValidation = _tradeHelper?.GetPriceForValidation();

            // A missing price means the value limit cannot be turned into a quantity, so the user
            // decides.
            if (!priceForValidation.HasValue)
            {
                if (swMessageBox.Show("Could not get price to validate automation action quantity", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    await WinFormsServiceProvider.Logger.Debug("Could not get price to validate automation action quantity. User chose to continue");
                    return true;
                }

                return false;
            }

            // Attempt to get the maximum quantity with safety margin in default quantity currency
            var maximumQuantityWithSafetyMargin = await InstrumentHelper.GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(
                        WinFormsServiceProvider.TheCurrencyConverter,
                        action.AccountInstrument,
                        orderType,
                        timeInForce,
                        priceForValidation.Value);

            if (!maximumQuantityWithSafetyMargin.HasValue)
            {
                // Proceed if the maximum quantity is not determinable, this scenario occurs only 
                // if the order's price exceeds the limit price band, or other unforeseen circumstances
                return true;
            }

            // For a limit order the full maximum applies. For example, with a maximum of 100, 100
            // passes and 101 warns.
            if (isLimitOrder)
            {
                // Compare the absolute order volume to the maximum quantity for limit orders
                if (Math.Abs(placeOrderAction.OrderVolume) > maximumQuantityWithSafetyMargin.Value)
                {
                    // Display a warning if the order quantity exceeds the limit
                    if (swMessageBox.Show(
                        "Your order quantity is larger than the maximum limit order quantity/value.\r\n\r\nYour order will be rejected if you do not reduce the order quantity or place multiple orders\r\n\r\nAre you sure you would like to continue?",
                        "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        await WinFormsServiceProvider.Logger.Debug("User chose to ignore max quantity/value limit on automation");
                        return true;
                    }
                    else
                    {
                        return false; // User opted to cancel due to the warning
                    }
                }
                else
                {
                    return true; // Acceptable limits, no warning needed
                }
            }
            else
            {
                // For non-limit orders, apply a more lenient check using an 80% threshold
                if (Math.Abs(placeOrderAction.OrderVolume) < maximumQuantityWithSafetyMargin.Value * 0.8m)
                {
                    return true; // Exempt from warning if well below the limit
                }
                else
                {
                    // Display a warning for non-limit orders approaching or exceeding the limit
                    if (swMessageBox.Show(
                        "Due to a maximum market order value rule, your order may be rejected if there's a significant market price move.\r\n\r\n" +
                        "Please reduce your order size or place multiple market orders to avoid rejection.\r\n\r\nAre you sure you would like to continue?",
                        "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        await WinFormsServiceProvider.Logger.Debug("User chose to ignore 80 % max volume on automation");
                        return true;
                    }
                    else
                    {
                        return false; // User opted to cancel the operation
                    }
                }
            }
        }

        /// <summary>
        /// Builds the action, runs the fat finger check and then the size check, and stops at the
        /// first one that fails or is declined. In Add mode it raises AddActionClicked and keeps
        /// the form open, so several actions can be added. In the other modes it sets DialogResult
        /// to OK, which closes a dialog opened modally. In Edit and ClosePosition this button is
        /// hidden, so in practice that branch is CloneAlgo's Create &amp;&amp; Start.
        /// </summary>
        private async void btnAddAction_Click(object sender, EventArgs e)
        {
            try
            {
                var helper = await TryGetAction();

                if (!helper.Success)
                {
                    return;
                }

                var action = helper.TradeAction;

                if (!await CanContinueFatFingerWarning(action))
                {
                    return;
                }

                if (!await CanContinueMaxSizeWarning(action))
                {
                    return;
                }

                // Set before the mode switch, so callers can read Action whatever DialogResult
                // closes the form.
                this.Action = action;

                switch(this._formType)
                {
                    case AddActionType.Add:
                        AddActionClicked?.Invoke(this, new AddActionEventArgs(action));
                        break;
                    case AddActionType.Edit:
                        this.DialogResult = DialogResult.OK;
                        break;
                    case AddActionType.CloneAlgo:
                        this.DialogResult = DialogResult.OK;
                        break;
                    case AddActionType.ClosePosition:
                        this.DialogResult = DialogResult.OK;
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

        /// <summary>
        /// Runs the same checks as Add Action. In Add, Edit and ClosePosition it raises
        /// AddActionClicked and then closes with OK. In CloneAlgo it raises no event and closes
        /// with Continue, so the caller finds the action in Action.
        /// </summary>
        private async void btnAddAndClose_Click(object sender, EventArgs e)
        {
            try
            {
                var helper = await TryGetAction();

                if (!helper.Success)
                {
                    return;
                }

                var action = helper.TradeAction;

                if (!await CanContinueFatFingerWarning(action))
                {
                    return;
                }

                if (!await CanContinueMaxSizeWarning(action))
                {
                    return;
                }

                this.Action = action;

                switch (this._formType)
                {
                    case AddActionType.Add:
                    case AddActionType.Edit:
                    case AddActionType.ClosePosition:
                        AddActionClicked?.Invoke(this, new AddActionEventArgs(action));
                        this.DialogResult = DialogResult.OK;
                        break;
                    case AddActionType.CloneAlgo:
                        this.DialogResult = DialogResult.Continue;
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

        private async void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The designer also makes this the CancelButton with DialogResult Cancel, so
                // Escape closes the form the same way.
                this.DialogResult = DialogResult.Cancel;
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
        /// Gives back the trade helper, disposes the change helper and drops both engine
        /// subscriptions. Setting _changeHelper to null makes a ChangeInstrument run still awaiting
        /// Init return its helper. As an async void handler, the steps after the first await can
        /// run after the form has already closed.
        /// </summary>
        private async void frmAddAction_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                await ReturnHelper();

                _changeHelper.Dispose();
                _changeHelper = null;

                WinFormsServiceProvider.SWFunnel.SubscribeToPositions(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnPositions);
                WinFormsServiceProvider.SWFunnel.SubscribeToBalances(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, OnBalances);

                _tradeHelper = null;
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

        #region Dispose etc

        /// <summary>
        /// Besides the designer components, it unhooks the static ThemeChanged event, which the
        /// constructor subscribed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Nested class

        /// <summary>
        /// Add is the zero value, so it is the mode of a form built with the one-argument
        /// constructor.
        /// </summary>
        public enum AddActionType
        {
            Add,
            Edit,
            CloneAlgo,
            ClosePosition
        }

        #endregion
    }
}
