/*
 * Shared trading-ticket contract. It has async setters for the trade action, trade helper, BBO and
 * exchange quantity, plus order book click handling. It also exposes reduce-only state with a
 * change event, a nullable price, and whether the ticket supplies its own buttons.
 */
using Sandwich.Forms;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using System;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public interface ITradingBase : IDMASelection
    {
        Task SetTradeAction(TradeAction tradeAction);
        Task UpdateExchangeQuantity();
        Task UpdateBBO();
        Task SetTradeHelper(SWTradeHelper tradeHelper);
        string GetInfoMessage();

        Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs);
        void UpdateUserSettings();
        void TrySetReduceOnly(bool reduceOnly);
        event EventHandler ReduceOnlyCheckChanged;
        bool ReduceOnly { get; }
        decimal? Price { get; }
        bool HasOwnTradingButtons { get; } 
    }
}
