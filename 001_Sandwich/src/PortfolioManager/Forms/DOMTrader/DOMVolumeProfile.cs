/*
 * Holds two volume accumulators. DOMVolumeProfile sums buy and sell volume at one exact traded
 * price, and GroupedDOMVolumeProfife merges several such profiles into one grouped ladder row.
 * Volumes are summed as absolute quantities, and a trade that is neither Buy nor Sell adds no
 * volume. Removing a trade subtracts its volume but leaves the last trade times as they were.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public class DOMVolumeProfile
    {
        public DOMVolumeProfile(SWTradeDTO trade)
        {
            AddTrade(trade);
        }

        public decimal Price { get; private set; }
        public DateTime? LastBuyTime { get; private set; }
        public DateTime? LastSellTime { get; private set; }
        public decimal Buys { get; private set; }
        public decimal Sells { get; private set; }

        /// <summary>
        /// DOMVolumeHelper reads this to drop a price's profile once all its trades have expired.
        /// </summary>
        public bool IsEmpty => Buys <= decimal.Zero && Sells <= decimal.Zero;

        public void AddTrade(SWTradeDTO trade)
        {
            AddTrade(trade.Price, trade.Volume, trade.BuySell, trade.DateTimeUTC);
        }

        public void RemoveTrade(SWTradeDTO trade)
        {
            RemoveTrade(trade.Volume, trade.BuySell);
        }

        /// <summary>
        /// Only the volume is reduced; LastBuyTime and LastSellTime keep their latest values.
        /// </summary>
        private void RemoveTrade(decimal quantity, BuySell buySell)
        {
            if (buySell == BuySell.Buy)
            {
                Buys -= Math.Abs(quantity);
                return;
            }

            if (buySell == BuySell.Sell)
            {
                Sells -= Math.Abs(quantity);
                return;
            }
        }

        private void AddTrade(decimal price, decimal quantity, BuySell buySell, DateTime tradeTime)
        {
            // Overwritten on every add; DOMVolumeHelper keys profiles by trade price, so each add
            // to one profile carries the same price.
            Price = price;

            if (buySell == BuySell.Buy)
            {
                Buys += Math.Abs(quantity);
                this.LastBuyTime = tradeTime;
                return;
            }

            if (buySell == BuySell.Sell)
            {
                Sells += Math.Abs(quantity);
                this.LastSellTime = tradeTime;
                return;
            }
        }
    }

    public class GroupedDOMVolumeProfife
    {
        public DateTime? LastBuyTime { get; private set; }
        public DateTime? LastSellTime { get; private set; }

        public decimal Buys { get; private set; }
        public decimal Sells { get; private set; }

        public GroupedDOMVolumeProfife(decimal price, decimal buys, decimal sells, DateTime? lastBuyTime, DateTime? lastSellTime)
        {
            Update(buys, sells, lastBuyTime, lastSellTime);
        }

        /// <summary>
        /// Volumes accumulate and each time keeps the later value. Example: a profile built with
        /// Buys 2, then updated with buys 3, ends with Buys 5.
        /// </summary>
        public void Update(decimal buys, decimal sells, DateTime? lastBuyTime, DateTime? lastSellTime)
        {
            Buys += buys;
            Sells += sells;
            LastBuyTime = GetMaxDate(lastBuyTime, LastBuyTime);
            LastSellTime = GetMaxDate(lastSellTime, LastSellTime);
        }

        /// <summary>
        /// A null is treated as older than any value, so the result is null only when both inputs
        /// are null.
        /// </summary>
        private DateTime? GetMaxDate(DateTime? dt1, DateTime? dt2)
        {
            if (dt1 == null && dt2 == null)
                return null;
            if (dt1 == null)
                return dt2;
            if (dt2 == null)
                return dt1;
            return dt1.Value > dt2.Value ? dt1 : dt2;
        }
    }
}
