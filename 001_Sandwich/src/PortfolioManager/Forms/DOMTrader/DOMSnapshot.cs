/*
 * Builds a fixed-size price ladder for a depth-of-market view. It buckets order book levels,
 * traded-volume profiles, open orders and positions into price groups of a chosen size, then walks
 * from the highest price down and emits one row per group. The constructor does everything in one
 * pass: each input first becomes a dictionary keyed by grouped price, and then each row's price is
 * looked up in every dictionary. Bids and buy orders round down and offers and sell orders round
 * up, while volume, position, liquidation, break-even, last-trade and VWAP prices round to the
 * nearest group. Group and GroupedPrice read the group size field, so it is set before they run.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using static Sandwich.PortfolioManager.Forms.ucOrderBook;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public class DOMSnapshot
    {
        /// <summary>
        /// Row count of the ladder: 250 groups above and 250 below the mid price, which gives 500
        /// rows when the arithmetic is exact.
        /// </summary>
        public static int SnapshotSize => 500;

        /// <summary>
        /// Rows are ordered from the highest price to the lowest, and the capacity is preset to
        /// SnapshotSize.
        /// </summary>
        public List<DOMEntry> Items { get; private set; } = new List<DOMEntry>(SnapshotSize);

        public decimal? MaxOfferPrice { get; private set; }

        public decimal? MinBidPrice { get; private set; }

        public BBODTO? BestBidOffer { get; private set; }

        /// <summary>
        /// Rounded to the group size so these values line up with ladder row prices; both are null
        /// until a snapshot supplies a BBO with that side set.
        /// </summary>
        public decimal? GroupedBestBid => BestBidOffer?.Bid == null ? null : NumberUtils.RoundDownToNearestValue(BestBidOffer.Bid, _groupedSize);
        public decimal? GroupedBestOffer => BestBidOffer?.Offer == null ? null : NumberUtils.RoundUpToNearestValue(BestBidOffer.Offer, _groupedSize);

        /// <summary>
        /// Stays 1.0 when the constructor returns early on a null snapshot.
        /// </summary>
        private decimal _groupedSize = 1.0m;

        public DOMSnapshot(OrderBookSnapshot orderBookSnapshot, decimal groupSize, decimal midPrice, List<SWOrderDTO> orders, List<SWPositionDTO> positions, DOMVolumeHelper volumeHelper)
        {
            // With no snapshot the ladder stays empty and every price property stays null.
            if (orderBookSnapshot == null)
                return;

            _groupedSize = groupSize;

            // An empty BBODTO stands in when none is available, so BestBidOffer is non-null from
            // here on.
            BestBidOffer = orderBookSnapshot.GetBBO() ?? new BBODTO();

            // The entry at NonNullOffers - 1 (and NonNullBids - 1 below) is taken as the outermost
            // level of each side, so each side needs at least one non-null level.
            MaxOfferPrice = NumberUtils.RoundUpToNearestValue(orderBookSnapshot.Offers[orderBookSnapshot.NonNullOffers - 1].Price!.Value, _groupedSize);
            MinBidPrice = NumberUtils.RoundDownToNearestValue(orderBookSnapshot.Bids[orderBookSnapshot.NonNullBids - 1].Price!.Value, _groupedSize);

            // Example: mid 100 and group 0.5 give startPrice 225 and endPrice -25, so the loop
            // emits prices 225 down to -24.5, which is 500 rows. Rows only match the dictionaries
            // below if midPrice is a multiple of the group size, because every row price is
            // midPrice plus or minus a whole number of groups.
            int halfOfSnapshotSize = SnapshotSize / 2;
            decimal startPrice = midPrice + (halfOfSnapshotSize * _groupedSize);
            decimal endPrice = midPrice - (halfOfSnapshotSize * _groupedSize);

            // ToDictionary throws on duplicate keys, but Group has already merged levels that
            // share a grouped price, so the keys are unique.
            Dictionary<decimal?, decimal> bidList = Group(orderBookSnapshot.Bids, OBSide.Buy).ToDictionary(x => x.Price, y => y.Size);
            Dictionary<decimal?, decimal> offerList = Group(orderBookSnapshot.Offers, OBSide.Sell).ToDictionary(x => x.Price, y => y.Size);
            Dictionary<decimal?, GroupedDOMVolumeProfife> volumeProfileList = new Dictionary<decimal?, GroupedDOMVolumeProfife>();

            // GetValueOrDefault turns a missing last price into 0; the null checks when the row
            // flags are set stop a 0 row from being flagged.
            decimal buyPrice = NumberUtils.RoundToNearestValue(volumeHelper.LastBuyPrice.GetValueOrDefault(), groupSize);
            decimal sellPrice = NumberUtils.RoundToNearestValue(volumeHelper.LastSellPrice.GetValueOrDefault(), groupSize);
            // Stays null when there is no VWAP, so no row can compare equal to it.
            decimal? vwap = null;
            if (volumeHelper.VWAP != null)
                vwap = NumberUtils.RoundToNearestValue(volumeHelper.VWAP.Value, groupSize);

            // Profiles are keyed by exact trade price, so several of them can fall into one
            // grouped bucket.
            foreach (DOMVolumeProfile volumeProfile in volumeHelper.GetVolumeProfiles())
            {
                if (volumeProfile == null)
                    continue;

                decimal price = NumberUtils.RoundToNearestValue(volumeProfile.Price, groupSize);
                // Trades outside the visible window are dropped before grouping.
                if (price < endPrice || price > startPrice)
                    continue;

                // The first profile in a bucket creates it, and later ones are added on through
                // Update, which sums volumes and keeps the latest times.
                if (!volumeProfileList.TryGetValue(price, out GroupedDOMVolumeProfife groupedProfile))
                {
                    volumeProfileList.Add(price, new GroupedDOMVolumeProfife(price, volumeProfile.Buys, volumeProfile.Sells, volumeProfile.LastBuyTime, volumeProfile.LastSellTime));
                    continue;
                }

                groupedProfile.Update(volumeProfile.Buys, volumeProfile.Sells, volumeProfile.LastBuyTime, volumeProfile.LastSellTime);
            }

            Dictionary<decimal?, List<SWOrderDTO>> orderList = new Dictionary<decimal?, List<SWOrderDTO>>();
            foreach (SWOrderDTO order in orders)
            {
                // Orders without a price cannot be placed on a row.
                if (order.Price == null)
                    continue;

                decimal priceGrouped;
                // Sells round up and buys round down, the same directions GroupedPrice uses for
                // book levels, so a resting order sits on the same row as its book level.
                if (order.BuySell != BuySell.Buy)
                    priceGrouped = NumberUtils.RoundUpToNearestValue(order.Price.Value, groupSize);
                else
                    priceGrouped = NumberUtils.RoundDownToNearestValue(order.Price.Value, groupSize);

                if (!orderList.TryGetValue(priceGrouped, out List<SWOrderDTO> orderGrouped))
                {
                    orderList.Add(priceGrouped, new List<SWOrderDTO> { order });
                    continue;
                }

                orderGrouped.Add(order);
            }

            // Positions are grouped by rounded entry price. The liquidation and break-even
            // dictionaries serve only as sets: their value is always true and only ContainsKey is
            // read later.
            Dictionary<decimal, List<SWPositionDTO>> positionList = new Dictionary<decimal, List<SWPositionDTO>>();
            Dictionary<decimal, bool> liquidationPositions = new Dictionary<decimal, bool>();
            Dictionary<decimal, bool> breakEvenPositions = new Dictionary<decimal, bool>();
            foreach (SWPositionDTO position in positions)
            {
                decimal entryPriceGrouped = NumberUtils.RoundToNearestValue(position.EntryPriceQuoteCurrency, groupSize);
                if (!positionList.TryGetValue(entryPriceGrouped, out List<SWPositionDTO> groupedPositions))
                {
                    positionList.Add(entryPriceGrouped, new List<SWPositionDTO> { position });
                }
                else
                {
                    groupedPositions.Add(position);
                }

                if (position.LiquidationPriceQuoteCurrency != null)
                {
                    decimal liquidationPriceGrouped = NumberUtils.RoundToNearestValue(position.LiquidationPriceQuoteCurrency.Value, groupSize);
                    bool isLiquidationEntryPrice;
                    // The out value is not used; TryGetValue only stops a second position at the
                    // same grouped price from adding a duplicate key.
                    if (!liquidationPositions.TryGetValue(liquidationPriceGrouped, out isLiquidationEntryPrice))
                    {
                        liquidationPositions.Add(liquidationPriceGrouped, true);
                    }
                }

                if (position.BreakEvenPriceQuoteCurrency != null)
                {
                    decimal breakEvenPriceGrouped = NumberUtils.RoundToNearestValue(position.BreakEvenPriceQuoteCurrency.Value, groupSize);
                    bool isBreakEvenEntryPrice;
                    if (!breakEvenPositions.TryGetValue(breakEvenPriceGrouped, out isBreakEvenEntryPrice))
                    {
                        breakEvenPositions.Add(breakEvenPriceGrouped, true);
                    }
                }
            }

            //Loop through and build the snapshot
            for (decimal price = startPrice; price > endPrice; price -= _groupedSize) //starts from top of list (higher prices) and goes to the end (lower prices)
            {
                // A row is added for every step, even when its price is below zero.
                DOMEntry domItem = new DOMEntry();
                // Negative prices become a null price and a blank row, which keeps the row count
                // fixed near zero.
                domItem.Price = price >= 0 ? price : null;

                if (domItem.Price != null)
                {
                    // Decimal equality ignores scale (100.0 equals 100.00), so keys produced by
                    // rounding still match the loop price.
                    if (bidList.TryGetValue(price, out decimal bid))
                        domItem.Bids = bid;
                    if (offerList.TryGetValue(price, out decimal offer))
                        domItem.Offers = offer;
                    if (volumeProfileList.TryGetValue(price, out GroupedDOMVolumeProfife volumeProfile))
                    {
                        // A zero volume becomes null so the cell shows blank.
                        domItem.Buys = volumeProfile.Buys == decimal.Zero ? null : volumeProfile.Buys;
                        domItem.Sells = volumeProfile.Sells == decimal.Zero ? null : volumeProfile.Sells;
                        domItem.LastBuyTime = volumeProfile.LastBuyTime;
                        domItem.LastSellTime = volumeProfile.LastSellTime;
                    }
                    if (orderList.TryGetValue(price, out List<SWOrderDTO> ordersForPrice))
                    {
                        // The row shares the list held in the dictionary; rows without orders keep
                        // their default empty list.
                        domItem.Orders = ordersForPrice;
                    }

                    if (positionList.TryGetValue(price, out List<SWPositionDTO> positionsForPrice))
                    {
                        domItem.Positions = positionsForPrice;
                    }

                    domItem.IsLiquadationPrice = liquidationPositions.ContainsKey(price);
                    domItem.IsBreakEvenPrice = breakEvenPositions.ContainsKey(price);
                    domItem.IsLastBuyPrice = (volumeHelper.LastBuyPrice != null && price == buyPrice);
                    domItem.IsLastSellPrice = (volumeHelper.LastSellPrice != null && price == sellPrice);
                    domItem.IsVWAP = (price == vwap);
                }

                Items.Add(domItem);
            }
        }

        /// <summary>
        /// Sums sizes per grouped price and keeps the first-seen order through OrderedDictionary,
        /// skipping zero-size and null-price levels. Example with group 0.5 on bids: 100.2 size 1
        /// and 100.4 size 2 both floor to 100.0, which gives one level of size 3. Any exception,
        /// including the DivideByZeroException a zero group size causes in GroupedPrice, returns an
        /// empty list, so that side of the book shows no quantities.
        /// </summary>
        private List<OrderBookEntry> Group(List<OrderBookEntry> list, OBSide side)
        {
            try
            {
                var distinctList = new OrderedDictionary();
                foreach (OrderBookEntry order in list)
                {
                    if (order.Size == decimal.Zero)
                        continue; //if quantity is 0, then remove it

                    if (order.Price == null)
                        continue;

                    // The OrderedDictionary indexer returns null for a missing key, so the first
                    // level at a price starts from 0.
                    decimal priceGrouped = GroupedPrice(order.Price.Value, side);

                    //update quantity
                    distinctList[priceGrouped] = ((decimal?)(distinctList[priceGrouped]) ?? 0) + order.Size;
                }

                List<OrderBookEntry> orders = new List<OrderBookEntry>();
                // Keys are boxed decimals, so they are cast back when the entries are rebuilt.
                foreach (object price in distinctList.Keys)
                {
                    orders.Add(new OrderBookEntry()
                    {
                        Price = (decimal)price,
                        Size = (decimal)distinctList[price],
                    });
                }

                return orders;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                return new List<OrderBookEntry>();
            }
        }

        /// <summary>
        /// Sells take the ceiling and buys take the floor of the price divided by the group size.
        /// Example with group 0.25 and price 100.30: 100.30 / 0.25 = 401.2, so a sell gives 402 ×
        /// 0.25 = 100.50 and a buy gives 401 × 0.25 = 100.25.
        /// </summary>
        private decimal GroupedPrice(decimal price, OBSide side)
        {
            decimal priceGrouped;
            if (side == OBSide.Sell)
                priceGrouped = (Math.Ceiling(price / _groupedSize) * _groupedSize);
            else
                priceGrouped = (Math.Floor(price / _groupedSize) * _groupedSize);

            return priceGrouped;
        }
    }

    /// <summary>
    /// One ladder row. Null numeric values mean an empty cell, and a null Price marks a row below
    /// zero.
    /// </summary>
    public class DOMEntry
    {
        public decimal? Price { get; set; }
        public decimal? Bids { get; set; }
        public decimal? Offers { get; set; }
        public decimal? Buys { get; set; }
        public decimal? Sells { get; set; }
        public bool IsLiquadationPrice { get; set; }
        public bool IsBreakEvenPrice { get; set; }
        public bool IsLastBuyPrice { get; set; }
        public bool IsLastSellPrice { get; set; }
        public bool IsVWAP { get; set; }
        public DateTime? LastBuyTime { get; set; }
        public DateTime? LastSellTime { get; set; }

        /// <summary>
        /// Defaults to an empty list and is replaced by the grouped list when orders or positions
        /// exist at the row price.
        /// </summary>
        public List<SWOrderDTO> Orders { get; set; } = new List<SWOrderDTO>();

        public List<SWPositionDTO> Positions { get; set; } = new List<SWPositionDTO>();
    }
}
