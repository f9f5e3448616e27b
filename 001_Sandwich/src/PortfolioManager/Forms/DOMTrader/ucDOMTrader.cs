using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.DOMTrader;

/// <summary>
/// The DOM ladder of one account and instrument with its side panel (the quantity to trade).
/// A click on the bid or ask column places a limit order at the clicked price, a drag moves
/// orders to another price and a click on an order cancels it, all through the account.
/// </summary>
public class ucDOMTrader : UserControl, TradeDMA.IDMASelection
{
    private readonly ucDOMTraderVisual ucDOMTraderVisual1 = new ucDOMTraderVisual();
    private readonly Panel pnlSide = new Panel();
    private readonly ucQuantityInput ucQuantityInput1 = new ucQuantityInput();

    private readonly DOMVolumeHelper _volumeHelper = new DOMVolumeHelper();
    private List<SWOrderDTO> _orders = new List<SWOrderDTO>();
    private List<SWPositionDTO> _positions = new List<SWPositionDTO>();
    private SWTradeHelper _tradeHelper;
    private SWInstrument_Display _selectedInstrument;
    private ISWExchange _selectedAccount;
    private decimal? _midPrice;
    private bool _recenter;

    public ucDOMTrader()
    {
        ucDOMTraderVisual1.Dock = DockStyle.Fill;
        ucDOMTraderVisual1.PlaceOrder += ucDOMTraderVisual1_PlaceOrder;
        ucDOMTraderVisual1.AmendOrders += ucDOMTraderVisual1_AmendOrders;
        ucDOMTraderVisual1.CancelOrders += ucDOMTraderVisual1_CancelOrders;
        ucDOMTraderVisual1.Recenter += (s, e) => _recenter = true;
        ucDOMTraderVisual1.PriceIncrementChanged += (s, e) => _recenter = true;

        ucQuantityInput1.Dock = DockStyle.Top;
        pnlSide.Dock = DockStyle.Right;
        pnlSide.Width = 160;
        pnlSide.Controls.Add(ucQuantityInput1);

        Controls.Add(ucDOMTraderVisual1);
        Controls.Add(pnlSide);
    }

    public bool LockMidPrice
    {
        get => ucDOMTraderVisual1.LockMidPrice;
        set => ucDOMTraderVisual1.LockMidPrice = value;
    }

    public bool SidePanelVisible
    {
        get => pnlSide.Visible;
        set => pnlSide.Visible = value;
    }

    public List<decimal> PriceIncrements => ucDOMTraderVisual1.PriceIncrements;

    public DOMTraderSettings GetSettings()
    {
        return new DOMTraderSettings
        {
            ExchangeName = _selectedInstrument?.ExchangeName ?? default,
            SymbolSW = _selectedInstrument?.SymbolSW,
            LockToMidPrice = ucDOMTraderVisual1.LockMidPrice,
            GroupingIncrement = ucDOMTraderVisual1.PriceIncrement,
            AbbreviateQuantities = ucDOMTraderVisual1.AbbreviateQuantities,
            ShowQuantitiesInLotSize = ucDOMTraderVisual1.ShowQuantitiesInLotSizes,
            ShowVolumeColumns = ucDOMTraderVisual1.ShowVolumeColumns,
            ShowVWAP = ucDOMTraderVisual1.ShowVWAP,
            UpdateSpeedMilliseconds = ucDOMTraderVisual1.UpdateSpeedMilliseconds,
            VolumeProfilePeriodMinutes = _volumeHelper.VolumeProfilePeriodMinutes,
            ScaleDistribution = ucDOMTraderVisual1.ScaleDistribution,
            ShowAlgoOrders = ucDOMTraderVisual1.ShowAlgoOrders,
        };
    }

    public void ApplySettings(DOMTraderSettings settings)
    {
        if (settings == null) { return; }

        ucDOMTraderVisual1.LockMidPrice = settings.LockToMidPrice;
        if (settings.GroupingIncrement > 0)
        {
            ucDOMTraderVisual1.PriceIncrement = settings.GroupingIncrement;
        }

        ucDOMTraderVisual1.AbbreviateQuantities = settings.AbbreviateQuantities;
        ucDOMTraderVisual1.ShowQuantitiesInLotSizes = settings.ShowQuantitiesInLotSize;
        ucDOMTraderVisual1.ShowVolumeColumns = settings.ShowVolumeColumns;
        ucDOMTraderVisual1.ShowVWAP = settings.ShowVWAP;
        ucDOMTraderVisual1.UpdateSpeedMilliseconds = settings.UpdateSpeedMilliseconds;
        ucDOMTraderVisual1.ScaleDistribution = settings.ScaleDistribution;
        ucDOMTraderVisual1.ShowAlgoOrders = settings.ShowAlgoOrders;
        _volumeHelper.VolumeProfilePeriodMinutes = settings.VolumeProfilePeriodMinutes;
    }

    public async Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName = null)
    {
        _selectedAccount = account;
        await ucQuantityInput1.SelectNewAccount(account, exchangeName);
    }

    public async Task SelectNewInstrument(SWInstrument_Display instrument)
    {
        _selectedInstrument = instrument;
        _midPrice = null;
        _volumeHelper.Clear();
        ucDOMTraderVisual1.Clear();
        await ucQuantityInput1.SelectNewInstrument(instrument);
    }

    public void SetTradeHelper(SWTradeHelper tradeHelper)
    {
        _tradeHelper = tradeHelper;
        _ = ucQuantityInput1.SetTradeHelper(tradeHelper);
    }

    public Task UpdateAccountInstrument() => ucQuantityInput1.UpdateQuantityBoxes();

    public Task UpdateBalances() => ucQuantityInput1.UpdateQuantityBoxes();

    public Task UpdatePostions(List<SWPositionDTO> positions)
    {
        _positions = positions ?? new List<SWPositionDTO>();
        ucQuantityInput1.UpdatePositionQuantities(_positions.Select(x => x.QuantityExchange).ToList());
        return Task.CompletedTask;
    }

    public Task UpdateOrders(List<SWOrderDTO> orders)
    {
        _orders = orders ?? new List<SWOrderDTO>();
        return Task.CompletedTask;
    }

    public Task UpdateTrades(SWTradeDTO trade)
    {
        _volumeHelper.AddTrade(trade);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Lays the book out on the ladder. The ladder is centred on the mid price, taken again when
    /// the mid price is locked, or the user recentres or changes the grouping.
    /// </summary>
    public Task UpdateOrderBookSnapshot(OrderBookSnapshot orderBookSnapshot)
    {
        if (orderBookSnapshot == null || orderBookSnapshot.NonNullBids == 0 || orderBookSnapshot.NonNullOffers == 0)
        {
            return Task.CompletedTask;
        }

        decimal groupSize = ucDOMTraderVisual1.PriceIncrement;
        if (groupSize <= 0)
        {
            groupSize = _selectedInstrument?.PriceStepSize ?? 1M;
        }

        if (_midPrice == null || _recenter || ucDOMTraderVisual1.LockMidPrice)
        {
            var mid = (orderBookSnapshot.Bids[0].Price + orderBookSnapshot.Offers[0].Price) / 2M;
            _midPrice = NumberUtils.RoundToNearestValue(mid.GetValueOrDefault(), groupSize);
            _recenter = false;
        }

        var snapshot = new DOMSnapshot(orderBookSnapshot, groupSize, _midPrice.Value, _orders, _positions, _volumeHelper);
        return ucDOMTraderVisual1.SetDOMSnapshot(snapshot);
    }

    /// <summary>
    /// A limit order of the side panel's quantity at the clicked price, sized by the trade helper
    /// and placed through the selected account.
    /// </summary>
    public SWPlaceLimitOrder CreateOrder(DOMPlaceOrderEventArgs e, out string errorMessage)
    {
        errorMessage = "";
        if (_tradeHelper == null || _selectedInstrument == null)
        {
            errorMessage = "Please select an account and an instrument";
            return null;
        }

        var quantity = _tradeHelper.GetQtyToTrade();
        if (!quantity.HasValue || quantity.Value == 0M)
        {
            errorMessage = "Please specify a quantity for the order";
            return null;
        }

        var order = new SWPlaceLimitOrder
        {
            Price = e.Price,
            TimeInForce = TimeInForce.GTC,
            SymbolSW = _selectedInstrument.SymbolSW,
            OrderSide = e.BuySell == BuySell.Buy ? OrderSide.Buy : OrderSide.Sell,
        };
        order.AddOrderCreationSource(OrderCreationSource.DOM);
        order.Quantity = e.BuySell == BuySell.Buy ? Math.Abs(quantity.Value) : -Math.Abs(quantity.Value);
        if (_tradeHelper.Instrument.MarginModeRequired)
        {
            order.MarginMode = _selectedInstrument.MarginMode;
        }

        return order;
    }

    private async void ucDOMTraderVisual1_PlaceOrder(object sender, DOMPlaceOrderEventArgs e)
    {
        try
        {
            var order = CreateOrder(e, out string errorMessage);
            if (order == null)
            {
                swMessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (_selectedAccount == null) { return; }

            var orders = await _tradeHelper.GetCorrectlySizedOrders(order);
            if (orders.Count == 1)
            {
                await Task.Run(() => _selectedAccount.PlaceOrder(orders[0]));
            }
            else
            {
                await Task.Run(() => _selectedAccount.PlaceBatchOrder(orders));
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucDOMTraderVisual1_PlaceOrder));
            }
            catch (Exception) { }
        }
    }

    private async void ucDOMTraderVisual1_AmendOrders(object sender, DOMAmendOrdersEventArgs e)
    {
        try
        {
            if (_selectedAccount == null) { return; }

            foreach (var order in e.Orders)
            {
                var amend = new SWAmendOrder { OrderId = order.Id, Price = e.NewPrice };
                amend.AddOrderCreationSource(OrderCreationSource.DOM);
                await Task.Run(() => _selectedAccount.AmendOrder(amend));
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucDOMTraderVisual1_AmendOrders));
            }
            catch (Exception) { }
        }
    }

    private async void ucDOMTraderVisual1_CancelOrders(object sender, DOMCancelOrdersEventArgs e)
    {
        try
        {
            if (_selectedAccount == null) { return; }

            var cancels = e.Orders.Select(order =>
            {
                var cancel = new SWCancelOrder { OrderId = order.Id, ApiKeyUniqueId = order.ApiKeyUniqueId };
                cancel.AddOrderCreationSource(OrderCreationSource.DOM);
                return cancel;
            }).ToList();
            await Task.Run(() => _selectedAccount.CancelOrders(cancels));
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucDOMTraderVisual1_CancelOrders));
            }
            catch (Exception) { }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _volumeHelper.Dispose();
        }

        base.Dispose(disposing);
    }
}
