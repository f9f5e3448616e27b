/*
 * A WinForms panel for direct trading: it holds the selected instrument, account and trade helper,
 * passes each new selection to its child controls for contract details, account info and tickets,
 * and turns clicks on its Buy and Sell buttons into either a direct order or an execution algo. A
 * button click asks the tickets control for parameters, then routes a PlaceOrderTradeAction to
 * PlaceOrder and an AlgoTradeAction to CreateAndStartAlgo. Both paths run a fat-finger check and
 * show a confirmation dialog before anything reaches the exchange, and the results are shown as
 * toasts on the UI thread. While no account is selected, the trade buttons are hidden and a
 * generated button lets the user load API keys or raises SelectAccountButton_Clicked. The host
 * sets the selection through SelectNewAccount, SelectNewInstrument and SetTradeHelper, and
 * PlaceOrder returns early while no trade helper is set.
 */
using Sandwich.Forms.ToastNotifications;
using SkiaSharp;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.Theming;
using HtmlAgilityPack;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Net.NetworkInformation;
using System.Reflection;
using Telegram.BotAPI;
using WeifenLuo.WinFormsUI.Docking;
using WeifenLuo.WinFormsUI.Docking.Win32;
using System.ComponentModel;
using System.Diagnostics.Metrics;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using Control = System.Windows.Forms.Control;
using Image = System.Drawing.Image;
using System.Collections.Generic;
using LiveChartsCore.SkiaSharpView.WinForms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    /// <summary>
    /// The selection fields below start null and are set only through the public Select and Set
    /// methods; every event handler reads them as shared state.
    /// </summary>
    public class ucTrading : UserControl, IDMASelection
    {
        private SWInstrument_Display? _selectedInstrument;
        private ISWExchange? _selectedAccount;
        private SWTradeHelper? _tradeHelper;
        /// <summary>
        /// Created only while no account is selected, and disposed and set back to null once one
        /// is, so a non-null value means the placeholder button is currently on screen.
        /// </summary>
        private swButton? _btnLoadSelectAccount;

        /// <summary>
        /// Hidden from the property grid and not serialized by the designer; at run time the value
        /// comes from SetTheme.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Raised by the placeholder button when keys are already loaded but no account is
        /// selected; the handler receives that button as sender.
        /// </summary>
        public event EventHandler? SelectAccountButton_Clicked;

        /// <summary>
        /// Animated loading images put on the clicked trade button while a trade is in progress,
        /// green for the buy side and red for the sell side.
        /// </summary>
        private Image _rollingRed = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption2_18);
        private Image _rollingGreen = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption3_18);

        /// <summary>
        /// The theme subscription is removed again in Dispose. SetTradingButtons runs here while no
        /// account is selected, so the control starts by showing the load and select account
        /// button.
        /// </summary>
        public ucTrading()
        {
            InitializeComponent();

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            SetTheme();

            SetTradingButtons();
        }

        /// <summary>
        /// Colours the trade buttons by table column rather than by text: column 0 (Buy) is green
        /// and column 1 (Sell) is red, even after hedge mode relabels them to open or close
        /// actions.
        /// </summary>
        private void SetTheme()
        {
            this.BackColor = ThemeColors.WB_BackColor;

            foreach (var ctrl in tpnlTradeButtons.Controls)
            {
                var btn = ctrl as Button;
                // Only Button children are themed; other controls in the table are skipped.
                if (btn is null) continue;

                if (tpnlTradeButtons.GetCellPosition(btn).Column == 0)
                {
                    btn.BackColor = ThemeColors.PositiveGreen;
                    btn.FlatAppearance.BorderColor = ThemeColors.PositiveGreen;
                }
                else
                {
                    btn.BackColor = ThemeColors.NegativeRed;
                    btn.FlatAppearance.BorderColor = ThemeColors.NegativeRed;
                }

                btn.ForeColor = ThemeColors.White;            
            }

            btnShowInstrumentInfo.Font = new Font("Segoe UI Semibold", 8);            
        }

        /// <summary>
        /// Exceptions in async void handlers are caught and logged here, because an unhandled one
        /// would surface on the UI synchronization context. A failure while logging is swallowed as
        /// well.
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
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Stores the instrument first, then lets the child controls update in parallel. The
        /// continuation after the await may not run on the UI thread, so the hedge-mode relabelling
        /// is marshalled with Invoke when needed.
        /// </summary>
        public async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            _selectedInstrument = instrument;

            await Task.WhenAll(new List<Task>
            {
                ucContractDetails1.SelectNewInstrument(_selectedInstrument),
                ucAccountInfo1.SelectNewInstrument(_selectedInstrument),
                ucTickets1.SelectNewInstrument(_selectedInstrument),
                ucContractDetails1.SelectNewInstrument(_selectedInstrument)
            });

            if (InvokeRequired)
            {
                Invoke(new Action(SetHedgeModeButtons));
            }
            else
            {
                SetHedgeModeButtons();
            }
        }

        /// <summary>
        /// Account info and tickets are updated one after the other. Once the account is non-null,
        /// SetTradingButtons replaces the placeholder with the trade buttons, and
        /// SetHedgeModeButtons labels them for the current instrument.
        /// </summary>
        public async Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName)
        {
            _selectedAccount = account;

            await ucAccountInfo1.SelectNewAccount(_selectedAccount, exchangeName);

            await ucTickets1.SelectNewAccount(_selectedAccount, exchangeName);

            SetTradingButtons();

            SetHedgeModeButtons();
        }

        /// <summary>
        /// The reference check stops the same helper from being pushed to the tickets control
        /// again.
        /// </summary>
        public void SetTradeHelper(SWTradeHelper tradeHelper)
        {
            if (_tradeHelper == tradeHelper) { return; }

            _tradeHelper = tradeHelper;

            ucTickets1.SetTradeHelper(_tradeHelper);
        }

        /// <summary>
        /// Needs both an instrument and an account; otherwise the labels and tags stay as they
        /// were. Each button's Tag holds the OrderSide that btnTrade_Click reads, so text and tag
        /// always change together. Example: in hedge mode with reduce-only checked, Buy becomes
        /// "Close Short" tagged CloseShort. The designer sets no Tag, so trade clicks are ignored
        /// until this method has run at least once.
        /// </summary>
        private void SetHedgeModeButtons()
        {
            if (_selectedInstrument is null) { return; }

            if (_selectedAccount is null) { return; }

            if (_selectedInstrument.HedgeMode)
            {
                // on hedge mode

                if (ucTickets1.SelectedTicketReduceOnlyChecked)
                {
                    // reduce only
                    btnBuy.Text = "Close Short";
                    btnBuy.Tag = OrderSide.CloseShort;

                    btnSell.Text = "Close Long";
                    btnSell.Tag = OrderSide.CloseLong;
                }
                else
                {
                    btnBuy.Text = "Open Long";
                    btnBuy.Tag = OrderSide.OpenLong;

                    btnSell.Text = "Open Short";
                    btnSell.Tag = OrderSide.OpenShort;
                }
            }
            else
            {
                btnBuy.Text = "Buy";
                btnBuy.Tag = OrderSide.Buy;

                btnSell.Text = "Sell";
                btnSell.Tag = OrderSide.Sell;
            }
        }

        /// <summary>
        /// Switches between two layouts. With an account, the placeholder is removed, unhooked and
        /// disposed, and the Buy/Sell table is shown. Without one, the placeholder is created once
        /// and the table is hidden.
        /// </summary>
        private void SetTradingButtons()
        {
            if (_selectedAccount is not null)
            {
                pnlTrading.Padding = new Padding(0, 0, 0, 10);

                if (_btnLoadSelectAccount is not null)
                {
                    pnlTrading.Controls.Remove(_btnLoadSelectAccount);
                    _btnLoadSelectAccount.Visible = false;
                    _btnLoadSelectAccount.Click -= btnLoadSelectAccount_Click;
                    _btnLoadSelectAccount?.Dispose();
                    _btnLoadSelectAccount = null;
                }

                tpnlTradeButtons.Visible = true;
                // The Buy/Sell panel is hidden when the selected ticket draws its own trading
                // buttons, which avoids two sets of trade buttons on screen.
                pnlTrading.Visible = !ucTickets1.SelectedTicketHasOwnTradingButtons;
            }
            else
            {
                if (_btnLoadSelectAccount is null)
                {
                    // Setting Parent adds the button to pnlTrading, docked above the hidden table.
                    // The "&&" in the text renders as a single ampersand, because a single & marks
                    // a mnemonic in WinForms.
                    _btnLoadSelectAccount = new swButton
                    {
                        Style = ThemeStyleOption.StyleOptionFive,
                        ShowBorder = false,
                        Parent = pnlTrading,

                        Text = "Load && select an account",
                        Font = new Font("Segoe UI Semibold", 12),
                        Height = 40,
                        Dock = DockStyle.Top
                    };

                    _btnLoadSelectAccount.Click += btnLoadSelectAccount_Click;
                }

                // Wider padding keeps the placeholder button inset from the panel edges; the
                // account layout uses only a 10 pixel bottom padding.
                pnlTrading.Padding = new Padding(20, 10, 20, 10);
                pnlTrading.Visible = true;

                tpnlTradeButtons.Visible = false;

                _btnLoadSelectAccount.Visible = true;
            }
        }

        /// <summary>
        /// With no exchanges loaded, this opens the API key manager and loads the chosen keys if
        /// the dialog returns OK, then returns without raising SelectAccountButton_Clicked, so a
        /// second click is needed to pick an account. With keys loaded and no account, it raises
        /// the event.
        /// </summary>
        private async void btnLoadSelectAccount_Click(object? sender, EventArgs e)
        {
            try
            {
                if (WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Count == 0)
                {
                    using var frm = new frmApiKeyManager(true);
                    var result = frm.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        await WinFormsServiceProvider.SubWay.LoadKeys(frm.SelectedKeys.Select(x => x.GetApiKeyDTO()).ToList());
                    }
                    return;
                }

                if (_selectedAccount is null)
                {
                    SelectAccountButton_Clicked?.Invoke(sender, e);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnLoadSelectAccount_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Order path shared by the trade buttons and by tickets that place orders themselves. A
        /// null parameter, order or trade helper returns silently. The helper may split the order
        /// into several correctly sized orders: one order goes through PlaceOrder, and any other
        /// count, an empty list included, goes through PlaceBatchOrder. Every feedback entry is
        /// then turned into a toast.
        /// </summary>
        public async Task PlaceOrder(PlaceOrderTradeAction? orderParameters)
        {
            try
            {
                if (orderParameters is null) { return; }

                if (orderParameters.Order is null) { return; }

                if (_tradeHelper is null) { return; }

                // The user-currency quantity from the helper is what the fat-finger limit is
                // compared against; the order volume in the exchange currency is only shown in the
                // messages.
                var qtyUser = _tradeHelper.GetQtyToTrade(CurrencyType.UserCurrency);

                if (!CanContinueFatFingerWarning(orderParameters.OrderVolume, orderParameters.AccountInstrument.GetDefaultQuantityCurrency(), qtyUser))
                {
                    return;
                }

                var newOrders = await _tradeHelper.GetCorrectlySizedOrders(orderParameters.Order);

                var placeOrderFeedbacks = new List<SWPlaceOrderFeedback>();

                bool placeOrder = false;

                // QuickTrade orders are confirmed only if ShowConfirmationQuickTrade is on, and
                // Place orders only if ShowConfirmationDMA is on; any other confirmation kind
                // skips the dialog and places directly.
                if ((orderParameters.TradeConfirmationKind == TradeConfirmationKind.QuickTrade && UserSettings.Instance.ShowConfirmationQuickTrade)
                    || (orderParameters.TradeConfirmationKind == TradeConfirmationKind.Place && UserSettings.Instance.ShowConfirmationDMA))
                {
                    // The lambda contains no await and ShowDialog is modal, so placeOrder is
                    // already set when Invoke or invoker.Invoke returns.
                    System.Windows.Forms.MethodInvoker invoker = new System.Windows.Forms.MethodInvoker(async () =>
                    {
                        using var frmConf = new frmSWTradeConfirmation(orderParameters.TradeConfirmationKind, _selectedAccount.SWExchangeInfo.KeyDTO.ExchangeName,
                                                _selectedAccount.SWExchangeInfo.KeyDTO.AccountName, newOrders,
                                                _selectedInstrument.GetDefaultQuantityCurrency(), _selectedInstrument.QuoteCurrency, _selectedInstrument.BaseCurrency);
                        if (frmConf.ShowDialog() == DialogResult.OK)
                        {
                            placeOrder = true;
                        }
                    });

                    if (InvokeRequired)
                    {
                        Invoke(invoker);
                    }
                    else
                    {
                        invoker.Invoke();
                    }
                }
                else
                {
                    placeOrder = true;
                }

                if (!placeOrder)
                {
                    return;
                }

                if (newOrders.Count == 1)
                {
                    // Sending runs on the thread pool so the network call does not block the UI
                    // thread; the feedback comes back to this method for display.
                    placeOrderFeedbacks.Add(await Task.Run(async () =>
                    {
                        return await _selectedAccount.PlaceOrder(newOrders.First());
                    }));
                }
                else
                {
                    placeOrderFeedbacks = await Task.Run(async () =>
                    {
                        return await _selectedAccount.PlaceBatchOrder(newOrders);
                    });
                }

                foreach (var placeSWOrderFeedback in placeOrderFeedbacks)
                {
                    SetOrderPlacementFeedback(placeSWOrderFeedback);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(PlaceOrder));
            }
        }

        /// <summary>
        /// Instantiates a session algo by name for the key's UniqueId: Item1 reports success and
        /// Item2 holds the algo. Then comes the fat-finger check, and a confirmation dialog that
        /// shows any limit-order notice. Yes creates and starts the algo, Continue creates it
        /// without starting, and any other result returns before anything is created.
        /// </summary>
        private async Task CreateAndStartAlgo(AlgoTradeAction algoTicketParameters)
        {
            try
            {
                var algoName = algoTicketParameters.AlgoName;

                var algoParameters = algoTicketParameters.Parameters;

                string algoName_separated = algoName.SeparateOnCapitalLetters();

                var result = await WinFormsServiceProvider.ExecutionAlgoHelper.InstantiateSessionAlgo(algoName, algoParameters.ApiKeyDTO.UniqueId);

                if (result.Item1 == false)
                {
                    swMessageBox.Show($"Could not instantiate algo type {algoName_separated}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A null trade helper gives a null user quantity, which leads to the "could not
                // check" warning instead of a silent pass.
                if (!CanContinueFatFingerWarning(algoTicketParameters.OrderVolume, algoTicketParameters.AccountInstrument.GetDefaultQuantityCurrency(), _tradeHelper?.GetQtyToTrade(CurrencyType.UserCurrency)))
                {
                    return;
                }

                string confirmationMessage = "";
                if (WinFormsServiceProvider.ExecutionAlgoHelper.HasLimitOrders(algoParameters, out var message))
                {
                    confirmationMessage = message;
                }

                bool shouldStartAlgo = false;

                using var frmAlgoConf = new frmAlgoConfirmation(algoName_separated, algoParameters, confirmationMessage);
                var dr = frmAlgoConf.ShowDialog();
                switch (dr)
                {
                    case DialogResult.Yes:
                        shouldStartAlgo = true;
                        break;
                    // Continue selects the create-only path; the algo is still created below, just
                    // not started.
                    case var _ when dr == DialogResult.Continue:
                        shouldStartAlgo = false;
                        break;
                    default:
                        return;
                }

                var sessionAlgo = result.Item2;

                var createResult = await Task.Run(async () =>
                {
                    return await sessionAlgo.Create(algoParameters, OrderCreationSource.DMA);
                });

                // A failed create shows a failure toast and logs the error message, or "Error"
                // when there is none; nothing is started.
                if (!createResult.Success)
                {
                    ShowToastOnCorrectThread($"Could not create {algoName_separated} algo", ToastType.Failure_Generic);
                    await WinFormsServiceProvider.Logger.Error(createResult.ErrorMessage ?? "Error", nameof(CreateAndStartAlgo));
                    return;
                }

                if (shouldStartAlgo == false)
                {
                    ShowToastOnCorrectThread($"{algoName_separated} algo created successfully", ToastType.Success_Generic);
                    if (UserSettings.Instance.OpenAlgoManagerOnCreate)
                    {
                        await frmSandwich.RunningInstance.ShowAlgoManager(sessionAlgo);
                    }
                }
                else
                {
                    // An offline status at the last check only shows a warning toast; the algo is
                    // still started.
                    if (WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck != OnlineStatus.Online)
                    {
                        frmSandwich.RunningInstance.CreateAndShowAlgoOnlineStatusToast(WinFormsServiceProvider.OnlineMonitor.StatusAtLastCheck);
                    }

                    await Task.Run(async () =>
                    {
                        await sessionAlgo.Start();
                    });

                    // The toast's action opens the algo manager for this algo. The manager is also
                    // opened directly if OpenAlgoManagerOnCreate is set.
                    ShowToastOnCorrectThread($"{algoName_separated} algo created && started successfully", ToastType.Success_Generic, async () =>
                    {
                        await frmSandwich.RunningInstance.ShowAlgoManager(sessionAlgo);
                    });
                    if (UserSettings.Instance.OpenAlgoManagerOnCreate)
                    {
                        await frmSandwich.RunningInstance.ShowAlgoManager(sessionAlgo)!;
                    }
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(CreateAndStartAlgo));
            }
        }

        public async Task UpdatePreTradeMetrics()
        {
            await ucTickets1.UpdatePreTradeMetrics();
        }

        /// <summary>
        /// Returns true when no limit is configured. With no user quantity, the user confirms
        /// through an OK/Cancel box. Otherwise absolute values are compared with a strict
        /// less-than. Example: with a limit of 10000, a quantity of 9999 passes, while -12000 or
        /// exactly 10000 opens the fat-finger dialog, and only OK continues.
        /// </summary>
        private bool CanContinueFatFingerWarning(decimal qtyExchange, string exchangeCurrency, decimal? qtyUser)
        {
            if (UserSettings.Instance.FatFingerLimit is null)
            {
                // fat finger limit is turned off - just continue
                return true;
            }

            if (qtyUser is null)
            {
                // can not get fat finger volume to enforce - continue and show additional message

                return swMessageBox.Show($"Could not check for fat finger error\r\n\r\nPlease ensure you are happy to trade {NumberUtils.ToNiceNumber(qtyExchange)} {exchangeCurrency}",
                    "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
            }
            else
            {
                if (Math.Abs(qtyUser.Value) < Math.Abs(UserSettings.Instance.FatFingerLimit!.Value))
                {
                    // quantity user is selecting to trade is below fat finger limit, continue
                    return true;
                }

                using var frmFatFingerWarning = new frmFatFingerWarning(qtyExchange, exchangeCurrency, qtyUser.Value);
                var frmFatFingerResult = frmFatFingerWarning.ShowDialog();
                return frmFatFingerResult == DialogResult.OK;
            }
        }

        /// <summary>
        /// Does not touch Enabled. Disabling sets the hover and press colours equal to BackColor,
        /// so the buttons give no visual feedback, and btnTrade_Click treats that equality as
        /// disabled. Enabling sets Color.Empty to restore the default flat-style colours.
        /// </summary>
        private void EnableTradeButtons(bool enable)
        {
            foreach (var ctrl in tpnlTradeButtons.Controls)
            {
                var btn = ctrl as Button;
                if (btn is null) continue;

                var color = enable ? default(Color) : btn.BackColor;
                btn.FlatAppearance.MouseDownBackColor = btn.FlatAppearance.MouseOverBackColor = color;
            }
        }

        /// <summary>
        /// Only Successful and Failed produce a toast; Sending, Unknown and any other state are
        /// ignored.
        /// </summary>
        private void SetOrderPlacementFeedback(SWPlaceOrderFeedback placeOrderFeedback)
        {
            ToastType toastType = ToastType.None;
            string message = "";
            switch (placeOrderFeedback.TradeState)
            {
                case TradeState.Successful:
                    toastType = ToastType.Success_Generic;
                    // The text uses the currently selected instrument, not one taken from the
                    // feedback.
                    message = ConstructSuccessfulFeedBackString(placeOrderFeedback.PlaceOrder, _selectedInstrument!);
                    break;
                case TradeState.Failed:
                    toastType = ToastType.Failure_Generic;
                    message = placeOrderFeedback.ErrorMessage;
                    break;
                case TradeState.Sending:
                case TradeState.Unknown:
                default:
                    return;
            }

            ShowToastOnCorrectThread(message, toastType);
        }

        /// <summary>
        /// Quantities are printed with Math.Abs, so -0.5 appears as 0.5 and the direction comes
        /// from BuySell. Limit orders read "Placed order to buy ...", market orders read "Bought
        /// ..." or "Sold ...", and any other order type yields an empty string.
        /// </summary>
        private string ConstructSuccessfulFeedBackString(SWPlaceOrder order, SWInstrument_Display instrument)
        {
            string feedback = "";
            switch (order)
            {
                case SWPlaceLimitOrder limit:
                    feedback = $"Placed order to {order.BuySell.ToString().ToLower()} {Math.Abs(limit.Quantity)} {instrument.GetDefaultQuantityCurrency()} of {instrument.SymbolExchange}";
                    break;
                case SWPlaceMarketOrder market:
                    string buySell = order.BuySell == BuySell.Buy ? "Bought" : "Sold";
                    feedback = $"{buySell} {Math.Abs(order.Quantity)} {instrument.GetDefaultQuantityCurrency()} of {instrument.SymbolExchange}";
                    break;
            }

            return feedback;
        }

        /// <summary>
        /// Invoke is synchronous, so the toast is shown before this method returns, whichever
        /// thread called it.
        /// </summary>
        private void ShowToastOnCorrectThread(string message, ToastType type, Action? manageAction = null)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    ToastManager.Instance.ShowToast(message, type, manageAction);
                }));
            }
            else
            {
                ToastManager.Instance.ShowToast(message, type, manageAction);
            }
        }

        /// <summary>
        /// The outer try covers the sender checks. The inner try/finally puts back the original
        /// text, clears the loading image and re-enables the buttons after success, an early return
        /// or an exception.
        /// </summary>
        private async void btnTrade_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is Button btn)) { return; }

                // Re-entry guard: while a trade is in progress, EnableTradeButtons(false) has made
                // these colours equal, so a second click is ignored.
                if (btn.FlatAppearance.MouseOverBackColor == btn.BackColor) { return; }

                if (!(btn.Tag is OrderSide orderSide)) { return; }

                var text = btn.Text;
                try
                {
                    btn.Text = "";
                    // The loading image is picked from the buy/sell side of the tagged OrderSide,
                    // so in hedge mode, for example, it follows the side that OrderSide maps to
                    // rather than the button label.
                    btn.Image = ExchangeUtils.GetBuySellFromOrderSide(orderSide) == BuySell.Buy ? _rollingGreen : _rollingRed;

                    EnableTradeButtons(false);

                    var result = await ucTickets1.TryGetTicketParameters(orderSide);
                    // A ticket failure without a message returns silently; with a message, the
                    // message is shown as an error box.
                    if (!result.Success)
                    {
                        if (!string.IsNullOrEmpty(result.ErrorMessage))
                        {
                            swMessageBox.Show(result.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        return;
                    }

                    var tradeParameters = result.TradeAction;
                    // Trade actions other than these two types are ignored.
                    switch (tradeParameters)
                    {
                        case AlgoTradeAction algoTicketParameters:
                            await CreateAndStartAlgo(algoTicketParameters);
                            break;
                        case PlaceOrderTradeAction orderParameters:
                            await PlaceOrder(orderParameters);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnTrade_Click));
                    }
                    catch (Exception) { }
                }
                finally
                {
                    btn.Text = text;
                    btn.Image = null;

                    EnableTradeButtons(true);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnTrade_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Tickets that have their own trading buttons raise this event; the order still goes
        /// through PlaceOrder, with its fat-finger check and confirmation.
        /// </summary>
        private async void ucTickets1_PlaceOrder(object sender, PlaceSWOrderEventArgs e)
        {
            try
            {
                await PlaceOrder(e.OrderParameters);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucTickets1_PlaceOrder));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// This and the following public methods forward to child controls with no logic of their
        /// own.
        /// </summary>
        public async Task UpdateAccountInformation()
        {
            await ucAccountInfo1.UpdateAccountInstrument();
        }

        public async Task UpdateAvailableBalances()
        {
            await ucAccountInfo1.DisplayAvailableBalance();
        }

        /// <summary>
        /// Draws a 1 pixel horizontal gradient, from the separator colour to the form background,
        /// along the top of the account info control. At the designer width of 350, the rectangle
        /// spans x 19 to 358.
        /// </summary>
        private async void ucAccountInstrumentInfo_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is UserControl ctrl)) { return; }

                Graphics g = e.Graphics;

                var r = new Rectangle(19, 0, ctrl.Width - 11, 1);
                using (LinearGradientBrush brush = new LinearGradientBrush(new Point(r.Left, r.Top), new Point(r.Right, r.Top), ThemeColors.FTR_SeparatorLineColor, ThemeColors.FRM_BackColor))
                {
                    g.FillRectangle(brush, r);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucAccountInstrumentInfo_Paint));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Puts the clicked balance into the ticket as the quantity, in that balance's currency.
        /// This needs an account, an instrument and a trade helper.
        /// </summary>
        private async void ucAccountInfo1_AvailableBalance_Clicked(object sender, AvailableBalanceEventArgs e)
        {
            try
            {
                if (_selectedAccount is null) { return; }

                if (_selectedInstrument is null) { return; }

                if (_tradeHelper is null) { return; }

                var currency = e.Currency;
                decimal balance = e.Balance;

                await ucTickets1.SetQuantity(currency, balance);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucAccountInfo1_AvailableBalance_Clicked));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sets the ticket quantity to the instrument's minimum order size in its default quantity
        /// currency; nothing happens if the instrument has no minimum.
        /// </summary>
        private async void ucContractDetails1_MinOrderSizeClicked(object sender, EventArgs e)
        {
            try
            {
                if (_selectedInstrument is null) { return; }

                if (_tradeHelper is null) { return; }

                if (_tradeHelper.Instrument.MinQuantity is null) { return; }

                await ucTickets1.SetQuantity(_tradeHelper.Instrument.GetDefaultQuantityCurrency(), _tradeHelper.Instrument.MinQuantity!.Value);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucContractDetails1_MinOrderSizeClicked));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Same as the minimum size handler, but uses the minimum order value and its own currency.
        /// </summary>
        private async void ucContractDetails1_MinValueClicked(object sender, EventArgs e)
        {
            try
            {
                if (_selectedInstrument is null) { return; }

                if (_tradeHelper is null) { return; }

                if (_tradeHelper.Instrument.MinValue is null) { return; }

                await ucTickets1.SetQuantity(_tradeHelper.Instrument.MinValueCurrency, _tradeHelper.Instrument.MinValue!.Value);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucContractDetails1_MinValueClicked));
                }
                catch (Exception) { }
            }
        }

        public async Task SetPriceQuantityOnOrderbookClick(OrderBookEntryEventArgs e)
        {
            await ucTickets1.SetPriceQuantityOnOrderbookClick(e);
        }

        public async Task SetPriceOnBBOChanged()
        {
            await ucTickets1.SetPriceOnBBOChanged();
        }

        public void UpdateUserSettings()
        {
            ucTickets1.UpdateUserSettings();
        }

        public void UpdatePositionQuantities(List<SWPositionDTO> positions)
        {
            ucTickets1.UpdatePositionQuantities(positions);
        }

        /// <summary>
        /// A different ticket may or may not draw its own buttons and may have a different
        /// reduce-only state, so both the panel layout and the button labels are rebuilt.
        /// </summary>
        private async void ucTickets1_SelectedTicketChanged(object sender, EventArgs e)
        {
            try
            {
                SetTradingButtons();

                SetHedgeModeButtons();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucTickets1_SelectedTicketChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Reduce-only decides between open and close labels in hedge mode, so only the labels and
        /// tags need refreshing.
        /// </summary>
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
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucTickets1_ReduceOnlyCheckChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// ThemeChanged is a static event, so it is unsubscribed here; otherwise it would keep the
        /// disposed control alive and call SetTheme on it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All children dock Top, and WinForms docks them in reverse order of adding. ucTickets1,
        /// added last, sits at the top, followed by pnlTrading, ucAccountInfo1,
        /// btnShowInstrumentInfo and ucContractDetails1, which matches the Y locations 0, 254, 294,
        /// 383 and 406. Buy is in column 0 and Sell in column 1, which SetTheme relies on.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucTrading));
            ucContractDetails1 = new ucContractDetails();
            pnlTrading = new Panel();
            tpnlTradeButtons = new TableLayoutPanel();
            btnSell = new Button();
            btnBuy = new Button();
            ucAccountInfo1 = new ucAccountInfo();
            ucTickets1 = new ucTickets();
            btnShowInstrumentInfo = new swGradientButton();
            pnlTrading.SuspendLayout();
            tpnlTradeButtons.SuspendLayout();
            SuspendLayout();
            // 
            // ucContractDetails1
            // 
            ucContractDetails1.Dock = DockStyle.Top;
            ucContractDetails1.Location = new Point(0, 406);
            ucContractDetails1.Name = "ucContractDetails1";
            ucContractDetails1.Padding = new Padding(0, 1, 0, 0);
            ucContractDetails1.Size = new Size(350, 186);
            ucContractDetails1.TabIndex = 3;
            ucContractDetails1.Visible = false;
            ucContractDetails1.MinValueClicked += ucContractDetails1_MinValueClicked;
            ucContractDetails1.MinOrderSizeClicked += ucContractDetails1_MinOrderSizeClicked;
            // 
            // pnlTrading
            // 
            pnlTrading.AutoSize = true;
            pnlTrading.Controls.Add(tpnlTradeButtons);
            pnlTrading.Dock = DockStyle.Top;
            pnlTrading.Location = new Point(0, 254);
            pnlTrading.Name = "pnlTrading";
            pnlTrading.Size = new Size(350, 40);
            pnlTrading.TabIndex = 7;
            // 
            // tpnlTradeButtons
            // 
            tpnlTradeButtons.AutoSize = true;
            tpnlTradeButtons.ColumnCount = 2;
            tpnlTradeButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlTradeButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlTradeButtons.Controls.Add(btnSell, 1, 0);
            tpnlTradeButtons.Controls.Add(btnBuy, 0, 0);
            tpnlTradeButtons.Dock = DockStyle.Fill;
            tpnlTradeButtons.Location = new Point(0, 0);
            tpnlTradeButtons.Name = "tpnlTradeButtons";
            tpnlTradeButtons.RowCount = 1;
            tpnlTradeButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tpnlTradeButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlTradeButtons.Size = new Size(350, 40);
            tpnlTradeButtons.TabIndex = 4;
            // 
            // btnSell
            // 
            btnSell.BackColor = SystemColors.ActiveCaption;
            btnSell.Dock = DockStyle.Fill;
            btnSell.FlatStyle = FlatStyle.Flat;
            btnSell.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point);
            btnSell.ForeColor = Color.White;
            btnSell.Location = new Point(180, 5);
            btnSell.Margin = new Padding(5, 5, 10, 5);
            btnSell.Name = "btnSell";
            btnSell.Size = new Size(160, 30);
            btnSell.TabIndex = 10;
            btnSell.Text = "Sell";
            btnSell.UseVisualStyleBackColor = false;
            btnSell.Click += btnTrade_Click;
            // 
            // btnBuy
            // 
            btnBuy.BackColor = SystemColors.ActiveCaption;
            btnBuy.Dock = DockStyle.Fill;
            btnBuy.FlatStyle = FlatStyle.Flat;
            btnBuy.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point);
            btnBuy.ForeColor = Color.White;
            btnBuy.Location = new Point(10, 5);
            btnBuy.Margin = new Padding(10, 5, 5, 5);
            btnBuy.Name = "btnBuy";
            btnBuy.Size = new Size(160, 30);
            btnBuy.TabIndex = 9;
            btnBuy.Text = "Buy";
            btnBuy.UseVisualStyleBackColor = false;
            btnBuy.Click += btnTrade_Click;
            // 
            // ucAccountInfo1
            // 
            ucAccountInfo1.Dock = DockStyle.Top;
            ucAccountInfo1.Location = new Point(0, 294);
            ucAccountInfo1.Name = "ucAccountInfo1";
            ucAccountInfo1.Padding = new Padding(0, 1, 0, 5);
            ucAccountInfo1.Purpose = ucAccountInfo.AccountInfoPurpose.DMA;
            ucAccountInfo1.ShowMarginInfo = true;
            ucAccountInfo1.Size = new Size(350, 89);
            ucAccountInfo1.TabIndex = 6;
            ucAccountInfo1.AvailableBalance_Clicked += ucAccountInfo1_AvailableBalance_Clicked;
            ucAccountInfo1.Paint += ucAccountInstrumentInfo_Paint;
            // 
            // ucTickets1
            // 
            ucTickets1.AutoSize = true;
            ucTickets1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucTickets1.Dock = DockStyle.Top;
            ucTickets1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            ucTickets1.Location = new Point(0, 0);
            ucTickets1.MinimumSize = new Size(300, 0);
            ucTickets1.Name = "ucTickets1";
            ucTickets1.Purpose = TicketsPurpose.DMA;
            ucTickets1.ShowQuickTradeTicket = true;
            ucTickets1.Size = new Size(350, 254);
            ucTickets1.TabIndex = 108;
            ucTickets1.SelectedTicketChanged += ucTickets1_SelectedTicketChanged;
            ucTickets1.PlaceOrder += ucTickets1_PlaceOrder;
            ucTickets1.ReduceOnlyCheckChanged += ucTickets1_ReduceOnlyCheckChanged;
            // 
            // btnShowInstrumentInfo
            // 
            btnShowInstrumentInfo.Dock = DockStyle.Top;
            btnShowInstrumentInfo.FlatStyle = FlatStyle.Flat;
            btnShowInstrumentInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnShowInstrumentInfo.FontStyle = FontStyle.Regular;
            btnShowInstrumentInfo.HideableControl = ucContractDetails1;
            btnShowInstrumentInfo.Image = null;
            btnShowInstrumentInfo.ImageDisabled = null;
            btnShowInstrumentInfo.LineAlignment = VerticalAlignment.Top;
            btnShowInstrumentInfo.Location = new Point(0, 383);
            btnShowInstrumentInfo.Name = "btnShowInstrumentInfo";
            btnShowInstrumentInfo.Padding = new Padding(20, 0, 18, 0);
            btnShowInstrumentInfo.ShowBorder = false;
            btnShowInstrumentInfo.Size = new Size(350, 23);
            btnShowInstrumentInfo.Style = ThemeStyleOption.StyleOptionOne;
            btnShowInstrumentInfo.TabIndex = 109;
            btnShowInstrumentInfo.Text = "Instrument Info ";
            btnShowInstrumentInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnShowInstrumentInfo.UseVisualStyleBackColor = true;
            // 
            // ucTrading
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gray;
            Controls.Add(ucContractDetails1);
            Controls.Add(btnShowInstrumentInfo);
            Controls.Add(ucAccountInfo1);
            Controls.Add(pnlTrading);
            Controls.Add(ucTickets1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucTrading";
            Padding = new Padding(0, 0, 0, 10);
            Size = new Size(350, 831);
            pnlTrading.ResumeLayout(false);
            pnlTrading.PerformLayout();
            tpnlTradeButtons.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components = null!;
        private ucContractDetails ucContractDetails1;
        private Panel pnlTrading;
        private TableLayoutPanel tpnlTradeButtons;
        private Button btnSell;
        private Button btnBuy;
        private ucAccountInfo ucAccountInfo1;
        /// <summary>
        /// Source of the ticket parameters and target of most of the forwarding methods above.
        /// </summary>
        private ucTickets ucTickets1;
        private swGradientButton btnShowInstrumentInfo;
    }
}
