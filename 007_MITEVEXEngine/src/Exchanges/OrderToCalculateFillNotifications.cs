/*
 * Holds the fields of an order that fill-notification calculation works from, under an id made of
 * exchange and order id. The constructor reads these values from the order once, so later changes
 * to that order are not reflected here. BuySell is not stored; it is computed by GetBuySell on
 * each read.
 */
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges;

public class OrderToCalculateFillNotifications
{
    public OrderToCalculateFillNotifications(ExchangeName exchangeName, SWOrder order)
    {
        this.ExchangeName = exchangeName;
        this.OrderId = order.Id;
        // Pipe-joined key, e.g. exchange X and order 123 give "X|123"; it is set only here, so
        // changing ExchangeName or OrderId later does not update it.
        this.CompositeId = $"{this.ExchangeName}|{this.OrderId}";
        this.SymbolExchange = order.SymbolExchange;
        this.SymbolSW = order.SymbolSW;
        this.QuantityExchange = order.QuantityExchange;
        this.QuantityExchangeUnit = order.QuantityExchangeUnit;
        this.OrderType = order.OrderType;
        this.OrderState = order.OrderState;
        // A null filled quantity becomes 0.
        this.FilledQuantity = order.FilledQuantity ?? 0;
    }

    public ExchangeName ExchangeName { get; set; }

    public string OrderId { get; set; }

    public string CompositeId { get; set; }

    public string SymbolExchange { get; set; }

    public string SymbolSW { get; set; }

    public decimal QuantityExchange { get; set; }

    public string QuantityExchangeUnit { get; set; }

    public BuySell BuySell => this.GetBuySell();

    public OrderType OrderType { get; set; }

    public OrderState OrderState { get; set; }

    public decimal FilledQuantity { get; set; }
}
