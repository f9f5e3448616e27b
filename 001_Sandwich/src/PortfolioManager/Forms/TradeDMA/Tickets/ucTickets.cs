using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    /// <summary>
    /// The ticket picker of the trading panel: one quantity input shared by all tickets, the
    /// selected ticket and its pre-trade metrics. A trade button asks it for the trade action.
    /// </summary>
    public class ucTickets : UserControl
    {
        private readonly ComboBox cmbTicket = new ComboBox();
        private readonly ucQuantityInput ucQuantityInput1 = new ucQuantityInput();
        private readonly Panel pnlTicket = new Panel();
        private readonly ucPreTradeMetrics ucPreTradeMetrics1 = new ucPreTradeMetrics();
        private readonly List<KeyValuePair<string, ucTicketBase>> _tickets = new List<KeyValuePair<string, ucTicketBase>>();
        private readonly ucQuickTrading _quickTrading = new ucQuickTrading();

        private ucTicketBase _selectedTicket;
        private SWTradeHelper _tradeHelper;
        private SWInstrument_Display _selectedInstrument;
        private ISWExchange _selectedAccount;
        private ExchangeName? _selectedExchange;
        private TicketsPurpose _purpose;
        private bool _showQuickTradeTicket;

        public event EventHandler SelectedTicketChanged;
        public event EventHandler<PlaceSWOrderEventArgs> PlaceOrder;
        public event EventHandler ReduceOnlyCheckChanged;

        public ucTickets()
        {
            AddTicket("Limit", new ucLimitMarket(OrderType.Limit));
            AddTicket("Market", new ucLimitMarket(OrderType.Market));
            AddTicket("Iceberg", new ucIceberg());
            AddTicket("Chase", new ucLimitChase());
            AddTicket("Adaptive Chase", new ucAdaptiveChase());
            AddTicket("POV", new ucPOV());
            AddTicket("Scale", new ucScale());
            AddTicket("Swarm", new ucSwarm());
            AddTicket("Time Slice", new ucTimeSlice());
            AddTicket("Smart TWAP", new ucSmartTWAP());
            AddTicket("Wick Catcher", new ucWickCatcher());
            _quickTrading.PlaceOrder += (s, e) => PlaceOrder?.Invoke(this, e);
            _quickTrading.ReduceOnlyCheckChanged += (s, e) => ReduceOnlyCheckChanged?.Invoke(this, e);

            cmbTicket.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTicket.Dock = DockStyle.Top;
            cmbTicket.SelectedIndexChanged += cmbTicket_SelectedIndexChanged;
            ucQuantityInput1.Dock = DockStyle.Top;
            pnlTicket.Dock = DockStyle.Top;
            pnlTicket.AutoSize = true;
            ucPreTradeMetrics1.Dock = DockStyle.Top;

            Controls.Add(ucPreTradeMetrics1);
            Controls.Add(pnlTicket);
            Controls.Add(ucQuantityInput1);
            Controls.Add(cmbTicket);
            FillTicketList();
        }

        /// <summary>
        /// Only the selected ticket is among the controls, so the others are disposed here: their
        /// inputs leave the user-settings event on Dispose, as the selected ticket's do.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var ticket in _tickets.Select(x => x.Value).Append(_quickTrading).Where(x => x != _selectedTicket))
                    ticket.Dispose();
            }
            base.Dispose(disposing);
        }

        public TicketsPurpose Purpose
        {
            get => _purpose;
            set
            {
                _purpose = value;
                ucQuantityInput1.Purpose = value;
            }
        }

        public bool ShowQuickTradeTicket
        {
            get => _showQuickTradeTicket;
            set
            {
                if (_showQuickTradeTicket == value) { return; }
                _showQuickTradeTicket = value;
                FillTicketList();
            }
        }

        public bool SelectedTicketReduceOnlyChecked => (_selectedTicket as ITradingBase)?.ReduceOnly ?? false;

        public bool SelectedTicketHasOwnTradingButtons => (_selectedTicket as ITradingBase)?.HasOwnTradingButtons ?? false;

        private void AddTicket(string name, ucTicketBase ticket)
        {
            ticket.Dock = DockStyle.Top;
            ticket.ReduceOnlyCheckChanged += (s, e) => ReduceOnlyCheckChanged?.Invoke(this, e);
            _tickets.Add(new KeyValuePair<string, ucTicketBase>(name, ticket));
        }

        private void FillTicketList()
        {
            cmbTicket.Items.Clear();
            if (_showQuickTradeTicket)
            {
                cmbTicket.Items.Add("Quick Trade");
            }

            foreach (var ticket in _tickets)
            {
                cmbTicket.Items.Add(ticket.Key);
            }

            cmbTicket.SelectedIndex = 0;
        }

        private ucTicketBase GetTicket(string name)
        {
            if (name == "Quick Trade") { return _quickTrading; }
            return _tickets.First(x => x.Key == name).Value;
        }

        private async void cmbTicket_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                await SelectTicket(GetTicket((string)cmbTicket.SelectedItem));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cmbTicket_SelectedIndexChanged));
                }
                catch (Exception) { }
            }
        }

        private async Task SelectTicket(ucTicketBase ticket)
        {
            if (_selectedTicket == ticket) { return; }
            _selectedTicket = ticket;

            pnlTicket.Controls.Clear();
            pnlTicket.Controls.Add(ticket);
            SetOrderTypeOnTradeHelper();
            if (_selectedAccount != null)
            {
                await ticket.SelectNewAccount(_selectedAccount, _selectedExchange);
            }

            if (_tradeHelper != null)
            {
                await ticket.SetTradeHelper(_tradeHelper);
            }

            if (_selectedInstrument != null)
            {
                await ticket.SelectNewInstrument(_selectedInstrument);
            }

            SelectedTicketChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The limit and market tickets build their order from the trade helper's order type, and
        /// the quantity checks of the trade helper depend on it too.
        /// </summary>
        private void SetOrderTypeOnTradeHelper()
        {
            if (_tradeHelper != null && _selectedTicket is ucLimitMarket limitMarket)
            {
                _tradeHelper.OrderType = limitMarket.OrderType;
            }
        }

        public async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            _selectedInstrument = instrument;
            await ucQuantityInput1.SelectNewInstrument(instrument);
            await ucPreTradeMetrics1.SelectNewInstrument(instrument);
            if (_selectedTicket != null)
            {
                await _selectedTicket.SelectNewInstrument(instrument);
            }
        }

        public async Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName = null)
        {
            _selectedAccount = account;
            _selectedExchange = exchangeName;
            await ucQuantityInput1.SelectNewAccount(account, exchangeName);
            await ucPreTradeMetrics1.SelectNewAccount(account, exchangeName);
            if (_selectedTicket != null)
            {
                await _selectedTicket.SelectNewAccount(account, exchangeName);
            }
        }

        public async Task SetTradeHelper(SWTradeHelper tradeHelper)
        {
            _tradeHelper = tradeHelper;
            SetOrderTypeOnTradeHelper();
            await ucQuantityInput1.SetTradeHelper(tradeHelper);
            await ucPreTradeMetrics1.SetTradeHelper(tradeHelper);
            if (_selectedTicket != null)
            {
                await _selectedTicket.SetTradeHelper(tradeHelper);
            }
        }

        public Task UpdatePreTradeMetrics() => ucPreTradeMetrics1.UpdatePreTradeMetrics();

        public Task SetQuantity(string currency, decimal value) => ucQuantityInput1.SetQuantity(currency, value, false);

        public async Task SetPriceQuantityOnOrderbookClick(OrderBookEntryEventArgs e)
        {
            if (_selectedTicket is ITradingBase ticket)
            {
                await ticket.SetQuantityPriceOnOrderBookClicked(e);
            }
        }

        public async Task SetPriceOnBBOChanged()
        {
            if (_selectedTicket is ITradingBase ticket)
            {
                await ticket.UpdateBBO();
            }
        }

        public void UpdateUserSettings()
        {
            ucQuantityInput1.UpdateUserSettings();
            (_selectedTicket as ITradingBase)?.UpdateUserSettings();
        }

        public void UpdatePositionQuantities(List<SWPositionDTO> positions)
        {
            ucQuantityInput1.UpdatePositionQuantities(positions?.Select(x => x.QuantityExchange).ToList());
        }

        /// <summary>
        /// Opens the ticket that made the given action and fills it from the action.
        /// </summary>
        public async Task SetStartUpTradeAction(TradeAction action)
        {
            string name = action switch
            {
                AlgoTradeAction algo => _tickets.FirstOrDefault(x => x.Value is IAlgoTrading t && t.AlgoName == algo.AlgoName).Key,
                PlaceOrderTradeAction order when order.Order is SWPlaceLimitOrder => "Limit",
                _ => "Market",
            };

            if (name == null) { return; }
            cmbTicket.SelectedItem = name;
            await SelectTicket(GetTicket(name));
            await ((ITradingBase)_selectedTicket).SetTradeAction(action);
            await SetQuantity(_selectedInstrument.GetDefaultQuantityCurrency(), Math.Abs(action.OrderVolume));
        }

        /// <summary>
        /// Builds the trade action of the selected ticket for the given side: an order for the
        /// limit, market and quick tickets, an algo for the others. The ticket's own checks give
        /// the error message.
        /// </summary>
        public Task<ucTicketBase.TicketParameterHelper> TryGetTicketParameters(OrderSide orderSide)
        {
            var result = new ucTicketBase.TicketParameterHelper();
            if (_selectedAccount == null || _selectedInstrument == null || _tradeHelper == null)
            {
                result.ErrorMessage = "Please select an account and an instrument";
                return Task.FromResult(result);
            }

            switch (_selectedTicket)
            {
                case IDefaultTrading orderTicket:
                    if (orderTicket.GetOrder(orderSide, out SWPlaceOrder order, out string orderError))
                    {
                        result.TradeAction = new PlaceOrderTradeAction(_selectedAccount.SWExchangeInfo!.KeyDTO, _selectedInstrument, order) { TradeConfirmationKind = orderTicket.PlacementKind };
                        result.Success = true;
                    }
                    else
                    {
                        result.ErrorMessage = orderError;
                    }

                    break;
                case IAlgoTrading algoTicket:
                    if (algoTicket.ConstructExecutionAlgoParameters(orderSide, out var prms, out string algoError))
                    {
                        // The tickets fill in only their own settings; the account, instrument and
                        // side are the window's, as the engine's algos read them.
                        prms.ApiKeyDTO = _selectedAccount.SWExchangeInfo!.KeyDTO;
                        prms.AccountInstrument = _selectedInstrument;
                        prms.SymbolSW = _selectedInstrument.SymbolSW;
                        prms.OrderSide = orderSide;
                        result.TradeAction = new AlgoTradeAction(algoTicket.AlgoName, prms);
                        result.Success = true;
                    }
                    else
                    {
                        result.ErrorMessage = algoError;
                    }

                    break;
            }

            return Task.FromResult(result);
        }
    }
}
