/*
 * Ticket control that collects the inputs for a limit or market order and turns them into a
 * place-order object. The constructor loads the default slippage from user settings, sets tooltips
 * and theme colours, and subscribes to theme changes; the designer's Dispose unsubscribes.
 * SwitchOrderType shows the limit-price, slippage or post-only rows and resizes the control.
 * Instrument selection, time-in-force changes and SwitchOrderType re-run SupportsPostOnly and
 * SupportsReduceOnly, and any toggle they disable is also unchecked. Input changes are copied to
 * the trade helper and raise PriceQuantityInputsChanged, and GetOrder reads the current state to
 * build the order.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.UIModels;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucLimitMarket : ucTicketBase, IDefaultTrading, IDMASelection
    {
        OrderType _orderType;
        /// <summary>
        /// Held as a fraction, so 0.01 means 1%. Callers pass a percent to UpdateMaxSlippage, which
        /// divides it by 100.
        /// </summary>
        decimal _maxSlippage;

        public OrderType OrderType { get => _orderType; set => _orderType = value; }

        public TradeConfirmationKind PlacementKind => TradeConfirmationKind.Place;

        /// <summary>
        /// Needs both enabled and checked, the same test GetOrder applies when it sets ReduceOnly
        /// on the order.
        /// </summary>
        public bool ReduceOnly => this.tglReduceOnly.Enabled && this.tglReduceOnly.Checked;

        /// <summary>
        /// Disabling also unchecks the toggle, so a slippage cap the user can no longer see is not
        /// sent by GetOrder. The tooltip is refreshed to show the new info text.
        /// </summary>
        public void EnableMaxSlippage(bool enable, string infoText)
        {
            tglMaxSlippage.Enabled = enable;
            if (!enable)
                tglMaxSlippage.Checked = false;

            lblMaxSlippage.Enabled = enable;
            lblInfoMaxSlippage.InfoText = infoText;
            this.toolTip1.SetToolTip(this.lblInfoMaxSlippage, infoText);
        }
        public bool HasOwnTradingButtons => false;

        public decimal? Price => ucPriceInput1.Price;

        public event EventHandler? PriceQuantityInputsChanged;


        #region Ctors
        /// <summary>
        /// InitializeComponent must run first because UpdateMaxSlippage writes to lblMaxSlippage.
        /// The setting is multiplied by 100 because UpdateMaxSlippage divides by 100: a setting of
        /// 0.01 becomes 1, is stored as 0.01 and shows as "1 %".
        /// </summary>
        private ucLimitMarket()
        {
            InitializeComponent();

            UpdateMaxSlippage(Sandwich.Forms.UserSettings.Instance.DefaultMaxSlippageForMarketOrders * 100);

            this.toolTip1.SetToolTip(this.lblInfoMaxSlippage, this.lblInfoMaxSlippage.InfoText);
            this.toolTip1.SetToolTip(this.lblInfoPostOnly, this.lblInfoPostOnly.InfoText);
            this.toolTip1.SetToolTip(this.lblInfoReduceOnly, this.lblInfoReduceOnly.InfoText);

            SetTheme();
            /// subscribe theme change, please dispose
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// SwitchOrderType returns early when the type already equals _orderType. If the requested
        /// type equals the enum's default value, the designer layout is left unchanged.
        /// </summary>
        public ucLimitMarket(OrderType orderType) : this()
        {
            SwitchOrderType(orderType);
        }

        #endregion

        private void SetTheme()
        {
            this.SetTablePanelColors(this.tpnlOptionalParameters.Controls);
        }

        /// <summary>
        /// Runs as async void from an event, so every exception is caught here. Errors from the
        /// logger are swallowed so nothing reaches the UI thread.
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
                catch (Exception) { }
            }
        }

        /// <summary>
        /// If the same instance is passed again, nothing happens. If the base class decides no
        /// reselection is needed, only the margin mode is copied onto the current instrument. Child
        /// controls are updated before the null check, so they also clear when the instrument is
        /// null; the toggles keep their last state in that case.
        /// </summary>
        public async override Task SelectNewInstrument(SWInstrument_Display? selectedInstrument)
        {
            if (selectedInstrument == _selectedInstrument)
            {
                return;
            }
            else if (!MustSelectNewInstrument(selectedInstrument))
            {
                _selectedInstrument!.MarginMode = selectedInstrument.MarginMode;
                return;
            }

            _selectedInstrument = selectedInstrument;

            await ucPriceInput1.SelectNewInstrument(selectedInstrument);
            await ucTimeInForce1.SelectNewInstrument(selectedInstrument);

            if (selectedInstrument == null)
            {
                return;
            }

            // A capped market order is sent as an IOC order (see GetTimeInForce), so IOC support
            // decides whether the slippage toggle can be enabled.
            var supportsMarket = _selectedInstrument!.SupportedTimeInForce.Contains(TimeInForce.IOC);
            EnableToggle(tglMaxSlippage, supportsMarket);
            EnableToggle(tglPostOnly, SupportsPostOnly());
            EnableToggle(tglReduceOnly, SupportsReduceOnly());
        }

        /// <summary>
        /// Post-only needs a limit order, instrument support and GTC time in force. This matches
        /// GetOrder, which copies PostOnly only when the time in force is GTC.
        /// </summary>
        private bool SupportsPostOnly()
        {
            if(_selectedInstrument == null)
                return false;
            if(_orderType != OrderType.Limit)
                return false;
            if(!_selectedInstrument.PostOnlySupported)
                return false;
            if(ucTimeInForce1.TimeInForce != TimeInForce.GTC)
                return false;

            return true;
        }

        /// <summary>
        /// Spot is never allowed and hedge mode is always allowed. For a capped market order the
        /// instrument must list IOC as a reduce-only time in force. A plain market order depends on
        /// ReduceOnlyMarketSupported, and a limit order depends on its chosen time in force.
        /// </summary>
        private bool SupportsReduceOnly()
        {
            if(_selectedInstrument == null)
                return false;
            if(_selectedInstrument.GetInstrumentKindSW() == InstrumentKindSW.Spot)
                return false;
            if(_selectedInstrument.HedgeMode)
                return true;
            if(_orderType == OrderType.Market)
            {
                if(tglMaxSlippage.Checked)
                    return _selectedInstrument.ReduceOnlyTIFSupported.Contains(TimeInForce.IOC);
                else
                    return _selectedInstrument.ReduceOnlyMarketSupported;
            }
            else
                return _selectedInstrument.ReduceOnlyTIFSupported.Contains(ucTimeInForce1.TimeInForce);
        }

        public void SwitchOrderType(OrderType orderType)
        {
            if (orderType == _orderType)
                return;
            _orderType = orderType;

            var limitOrder = _orderType == OrderType.Limit;
            this.tpnlLimitPrice.Visible = limitOrder;
            // Row 1 holds the slippage controls and row 3 holds post-only. Collapsing a row to
            // height 0 hides it without changing how the table is arranged.
            this.tpnlOptionalParameters.RowStyles[1].Height = limitOrder ? 0 : 25; /// max slippage height

            this.lblMaxSlippage.Visible = !limitOrder;
            this.tglMaxSlippage.Visible = !limitOrder;
            this.tpnlOptionalParameters.RowStyles[3].Height = limitOrder ? 25 : 0; /// post only height

            this.tglPostOnly.Visible = limitOrder;
            EnableToggle(tglPostOnly, SupportsPostOnly());
            EnableToggle(tglReduceOnly, SupportsReduceOnly());

            // The sum includes the hidden price panel, so its height is subtracted for market
            // orders. With the designer sizes 60 and 100, a limit order gives 160 and a market
            // order gives 100.
            var height = 0;
            foreach (var c in this.Controls)
                height += ((Control)c).Height;
            this.Height = limitOrder ? height : height - this.tpnlLimitPrice.Height;
        }

        private async void ucPriceInput1_PriceChanged(object sender, EventArgs e)
        {
            try
            {
                PriceQuantityInputsChanged?.Invoke(this, EventArgs.Empty);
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
        /// A time-in-force change can change post-only and reduce-only eligibility, so both toggles
        /// are re-evaluated before the trade-helper check returns early.
        /// </summary>
        private async void ucTimeInForce1_TimeInForceChanged(object sender, EventArgs e)
        {
            try
            {
                EnableToggle(tglPostOnly, SupportsPostOnly());
                EnableToggle(tglReduceOnly, SupportsReduceOnly());
                if (_tradeHelper == null)
                    return;

                _tradeHelper.TimeInForce = this.GetTimeInForce();

                PriceQuantityInputsChanged?.Invoke(this, EventArgs.Empty);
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
        /// Unchecking on disable keeps a setting that is no longer allowed from reaching the order.
        /// </summary>
        private void EnableToggle(swToggle tgl, bool enable)
        {
            tgl.Enabled = enable;
            if(!enable)
                tgl.Checked = false;
        }

        /// <summary>
        /// The editor is opened with the value in percent. UpdateMaxSlippage then receives the
        /// edited percent and stores it back as a fraction.
        /// </summary>
        private async void lblMaxSlippage_Click(object sender, EventArgs e)
        {
            try
            {
                var label = sender as Label;
                if (label == null)
                    return;

                base.EditLabelControl(label, _maxSlippage * 100, UpdateMaxSlippage);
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
        /// A null value leaves the current slippage unchanged. For example, 2.5 is stored as 0.025
        /// and shown as "2.5 %", because the "%" format multiplies by 100.
        /// </summary>
        private Task UpdateMaxSlippage(decimal? value)
        {
            if(!value.HasValue)
                return Task.CompletedTask;

            _maxSlippage = value.Value / 100.0M;
            this.lblMaxSlippage.Text = _maxSlippage.ToString("0.## %");

            return Task.CompletedTask;
        }

        /// <summary>
        /// The helper needs both the flag and the time in force, because switching the cap on
        /// changes the market time in force from Unknown to IOC.
        /// </summary>
        private async void tglMaxSlippage_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_tradeHelper == null)
                    return;

                _tradeHelper.MaxSlippageSet = tglMaxSlippage.Checked;
                _tradeHelper.TimeInForce = this.GetTimeInForce();

                PriceQuantityInputsChanged?.Invoke(this, EventArgs.Empty);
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

        public void UpdateUserSettings()
        {
        }

        /// <summary>
        /// Only a click on the price is applied here; nothing else from the order book entry is
        /// used.
        /// </summary>
        public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            if (orderBookArgs.PriceClicked)
                ucPriceInput1.Price = orderBookArgs.Price;
            
            return Task.CompletedTask;
        }

        public string GetInfoMessage()
        {
            return $"Place a {OrderType} Order";
        }

        /// <summary>
        /// The branch follows the trade helper's OrderType, not _orderType. A limit order is
        /// rejected for Unknown time in force or a missing or zero price. A market order becomes a
        /// max-slippage IOC order when the cap is on, and a plain market order otherwise. If the
        /// quantity check fails, swOrder is already set, so callers must rely on the return value.
        /// </summary>
        public bool GetOrder(OrderSide side, out SWPlaceOrder? swOrder, out string errorMessage)
        {
            swOrder = null;
            errorMessage = "";
            if (_tradeHelper == null)
            {
                errorMessage = "Trade helper was not yet instantiated";
                return false;
            }

            if (_tradeHelper.OrderType == OrderType.Limit)
            {
                var swLimitOrder = new SWPlaceLimitOrder();
                swLimitOrder.AddOrderCreationSource(OrderCreationSource.DMA);
                var tif = ucTimeInForce1.TimeInForce;
                if(tif == TimeInForce.Unknown)
                {
                    errorMessage = "Could not determine Time in Force";
                    return false;
                }

                swLimitOrder.TimeInForce = tif;
                if(tif == TimeInForce.GTC)
                    swLimitOrder.PostOnly = this.tglPostOnly.Checked;

                var price = ucPriceInput1.Price;
                // A missing or zero limit price is rejected.
                if(!price.HasValue || price == 0M)
                {
                    errorMessage = "Please specify price for limit order";
                    return false;
                }

                swLimitOrder.Price = price.GetValueOrDefault();
                swOrder = swLimitOrder; 
            }
            else if (_tradeHelper.OrderType == OrderType.Market)
            {
                if (this.tglMaxSlippage.Checked)
                {
                    SWPlaceMaxPercentSlippageIOCLimitOrder swOrderx = new();
                    swOrderx.MaxSlippageInPercent = _maxSlippage;
                    swOrder = swOrderx;
                }
                else
                {
                    SWPlaceMarketOrder swOrderx = new();
                    swOrder = swOrderx;
                }
            }
            else
            {
                errorMessage = "Trade Helper did not have an order type";
                return false;
            }

            swOrder.AddOrderCreationSource(OrderCreationSource.DMA);
            var quantity = this.GetQuantityToTradeFromOrderSide(side);
            if (!quantity.HasValue || quantity.Value == 0.0M)
            {
                errorMessage = "Please specify a quantity for the order";
                return false;
            }

            swOrder.Quantity = quantity.Value;
            if (_tradeHelper.Instrument.MarginModeRequired)
            {
                // The margin mode is copied from _selectedInstrument, which SelectNewInstrument
                // keeps up to date even when it does not reselect.
                swOrder.MarginMode = _selectedInstrument!.MarginMode;
            }

            swOrder.SymbolSW = _tradeHelper.Instrument.SymbolSW;
            swOrder.OrderSide = side;
            swOrder.ReduceOnly = this.tglReduceOnly.Enabled && this.tglReduceOnly.Checked;

            return true;
        }

        /// <summary>
        /// Buy-side orders allow the ask price times (1 + slippage), rounded down to the price
        /// step. Sell-side orders allow the bid price times (1 − slippage), rounded up. For
        /// example, an ask of 100 with 0.01 slippage gives 101 before rounding. A missing helper or
        /// quote gives 0 before rounding, and any other side returns 0.
        /// </summary>
        private decimal GetMaxSlippagePrice(OrderSide side)
        {
            decimal val = 0;
            switch (side)
            {
                case OrderSide.Buy:
                case OrderSide.OpenLong:
                case OrderSide.CloseShort:
                    val = InstrumentHelper.RoundPriceStepSizeDown(_selectedInstrument!, (_tradeHelper?.Ask * (1.0M + _maxSlippage)).GetValueOrDefault());
                    break;
                case OrderSide.Sell:
                case OrderSide.OpenShort:
                case OrderSide.CloseLong:
                    val = InstrumentHelper.RoundPriceStepSizeUp(_selectedInstrument!, (_tradeHelper?.Bid * (1.0M - _maxSlippage)).GetValueOrDefault());
                    break;
            }

            return val;
        }

        /// <summary>
        /// After the base class and the price input receive the helper, the current toggle and time
        /// in force are pushed to it so it matches what the UI shows.
        /// </summary>
        public async override Task SetTradeHelper(SWTradeHelper? tradeHelper)
        {
            await base.SetTradeHelper(tradeHelper);
            await ucPriceInput1.SetTradeHelper(tradeHelper);
            if(tradeHelper == null)
                return;

            tradeHelper.MaxSlippageSet = tglMaxSlippage.Checked;
            tradeHelper.TimeInForce = ucTimeInForce1.TimeInForce;
        }

        public async Task UpdateBBO()
        {
            // Skips the price refresh while the control is being torn down.
            if (Disposing)
                return;

            await ucPriceInput1.SetPriceOnBBOChanged();
        }

        public Task UpdateExchangeQuantity()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Limit uses the chosen value, capped market uses IOC, and plain market uses Unknown.
        /// </summary>
        public TimeInForce GetTimeInForce()
        {
            if (this.OrderType == OrderType.Limit)
                return ucTimeInForce1.TimeInForce;

            if (this.OrderType == OrderType.Market && this.tglMaxSlippage.Checked)
                return TimeInForce.IOC;

            return TimeInForce.Unknown;
        }

        /// <summary>
        /// Restores the ticket from a place-order action. Reduce-only is set first, and the
        /// ReduceOnly property and GetOrder only use it when the toggle is enabled. For a
        /// max-slippage order the stored fraction is multiplied by 100 because UpdateMaxSlippage
        /// expects a percent.
        /// </summary>
        public async Task SetTradeAction(TradeAction tradeAction)
        {
            if (tradeAction is not PlaceOrderTradeAction placeOrderTradeAction)
                return;

            // Close sides always request reduce-only.
            tglReduceOnly.Checked = placeOrderTradeAction.Order!.ReduceOnly || placeOrderTradeAction.OrderSide == OrderSide.CloseLong || placeOrderTradeAction.OrderSide == OrderSide.CloseShort;

            if (placeOrderTradeAction.Order is SWPlaceLimitOrder limitOrder)
            {
                tglPostOnly.Checked = limitOrder.PostOnly;
                ucPriceInput1.Price = limitOrder.Price;
                ucTimeInForce1.TimeInForce = limitOrder.TimeInForce;
            }
            else if (placeOrderTradeAction.Order is SWPlaceMaxPercentSlippageIOCLimitOrder maxSlipOrder)
            {
                tglMaxSlippage.Checked = true;
                await UpdateMaxSlippage(maxSlipOrder.MaxSlippageInPercent * 100.0M);
            }
            else if (placeOrderTradeAction.Order is SWPlaceMarketOrder)
            {
                tglPostOnly.Checked = false;
                tglMaxSlippage.Checked = false;
            }


        }

        /// <summary>
        /// Checks the toggle only if the current instrument and settings allow reduce-only;
        /// otherwise it is unchecked.
        /// </summary>
        public void TrySetReduceOnly(bool reduceOnly)
        {
            tglReduceOnly.Checked = reduceOnly && SupportsReduceOnly();
        }
    }
}
