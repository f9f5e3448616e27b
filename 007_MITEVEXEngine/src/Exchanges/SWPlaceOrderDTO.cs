/*
 * Describes an order to place. The account key, symbol, quantity, side, margin mode, type and
 * reduce-only flag always have values. Price, time in force, post-only and expiry are nullable.
 */
using System;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges;

public class SWPlaceOrderDTO
{
    public string ApiKeyUniqueId { get; set; }

    public string SymbolSW { get; set; }

    public decimal Quantity { get; set; }

    public OrderSide OrderSide { get; set; }

    public MarginMode MarginMode { get; set; }

    public OrderType OrderType { get; set; }

    public bool ReduceOnly { get; set; }

    /// <summary>
    /// Null when no price is given.
    /// </summary>
    public decimal? Price { get; set; }

    public TimeInForce? TimeInForce { get; set; }

    public bool? PostOnly { get; set; }

    public DateTime? ExpiryDateTimeUTC { get; set; }
}
