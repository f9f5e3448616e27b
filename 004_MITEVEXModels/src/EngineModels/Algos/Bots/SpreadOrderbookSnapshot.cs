/*
 * Extends an order book snapshot with the owning bot's Guid and two lists of spread levels. Each
 * level holds a spread price and size, averaged and cumulative figures, and the proposed buy and
 * sell legs.
 */
using System;
using System.Collections.Generic;
using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Models.EngineModels.Algos.Bots
{
    public class SpreadOrderbookSnapshot : OrderBookSnapshot
    {
        public Guid BotGuid { get; set; }
        /// <summary>
        /// Nothing here enforces the ordering the names describe; whoever fills the lists must keep
        /// bids descending and offers ascending.
        /// </summary>
        public List<SpreadOrderbookEntry> DescendingOrderedBids = new();
        public List<SpreadOrderbookEntry> AscendingOrderedOffers = new();
    }

    public class SpreadOrderbookEntry
    {
        public decimal SpreadPriceInQuoteCurrency { get; set; }
        public decimal SpreadPriceInBps { get; set; }
        public decimal SizeInUserCurrency { get; set; }

        public decimal AvgSpreadPriceInQuoteCurrency { get; set; }
        public decimal AvgSpreadPriceInBps { get; set; }
        public decimal CumulativeSizeInUserCurrency { get; set; }

        public ProposedTrade Buy { get; set; } = new();
        public ProposedTrade Sell { get; set; } = new();
    }

    public class ProposedTrade
    {
        public ProposedTrade()
        {
        }

        /// <summary>
        /// Copies both decimal values into the new instance, so later edits to the copy leave the
        /// source unchanged.
        /// </summary>
        public ProposedTrade(ProposedTrade proposedTrade)
        {
            Price = proposedTrade.Price;
            SizeInUserCurrency = proposedTrade.SizeInUserCurrency;
        }

        public decimal Price { get; set; }
        public decimal SizeInUserCurrency { get; set; }
    }
}
