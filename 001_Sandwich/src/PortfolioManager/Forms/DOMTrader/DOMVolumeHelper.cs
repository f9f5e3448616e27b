/*
 * Tracks traded volume over a rolling window of minutes. Each added trade is queued and tallied
 * into a per-price profile and into running buy, sell and price-times-volume totals. A one-shot
 * timer, re-armed after each run, dequeues trades older than the window and subtracts them again.
 * VWAP, VolumeTotal and Change derive from those totals, while High, Low and the last prices are
 * set on add and are not rolled back when trades expire. The lock guards the totals and the timer,
 * so Dispose and the timer callback do not race over re-arming.
 */
using System;
using System.Collections.Concurrent;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public class DOMVolumeHelper : IDisposable
    {
        public int VolumeProfilePeriodMinutes { get; set; } = 1;

        public decimal? LastBuyPrice { get; private set; }

        public decimal? LastSellPrice { get; private set; }

        public decimal? High { get; private set; }

        public decimal? Low { get; private set; }

        public decimal VolumeTotal => _cummulativeVolumeBuy + _cummulativeVolumeSell;
        public decimal Change => _cummulativeVolumeBuy - _cummulativeVolumeSell;

        /// <summary>
        /// Example: buys of 2 at 100 and a sell of 1 at 103 give a price-volume total of 303 over a
        /// volume of 3, so the VWAP is 101. Returns null when either total is zero, which also
        /// avoids dividing by zero.
        /// </summary>
        public decimal? VWAP
        {
            get
            {
                if (VolumeTotal == decimal.Zero || _cummulativePriceVolumeTotal == decimal.Zero)
                    return null;

                return _cummulativePriceVolumeTotal / VolumeTotal;
            }
        }

        private SWConcDictionary<decimal, DOMVolumeProfile> _domVolumeProfiles = new SWConcDictionary<decimal, DOMVolumeProfile>();
        private ConcurrentQueue<SWTradeDTO> _tradeQueue = new ConcurrentQueue<SWTradeDTO>();

        private System.Threading.Timer _tradesTimer;
        /// <summary>
        /// Due time in milliseconds; the timer is always started with period -1, so it fires once
        /// per arming.
        /// </summary>
        private int _tradesTimerTick = 1000;

        private decimal _cummulativePriceVolumeTotal = 0;
        private decimal _cummulativeVolumeBuy = 0;
        private decimal _cummulativeVolumeSell = 0;
        private readonly object _syncRoot = new object();

        public DOMVolumeHelper()
        {
            _tradesTimer = new System.Threading.Timer(RemoveOldTrades);
            // One-shot arming: RemoveOldTrades re-arms it in its finally block, so runs never
            // overlap.
            _tradesTimer.Change(_tradesTimerTick, -1);
        }

        private void RemoveOldTrades(object state)
        {
            try
            {
                // The window is read on each tick, so a change to VolumeProfilePeriodMinutes takes
                // effect on the next run.
                var minTime = DateTime.UtcNow.AddMinutes(-VolumeProfilePeriodMinutes);
                // The queue is in insertion order and the loop stops at the first trade still
                // inside the window, so expiry assumes trades are added in time order.
                while (_tradeQueue.Count > 0)
                {
                    if (!_tradeQueue.TryPeek(out SWTradeDTO trade))
                        break;
                    if (trade.DateTimeUTC >= minTime)
                        break;

                    if (_tradeQueue.TryDequeue(out trade))
                        RemoveTrade(trade);
                }
            }
            finally
            {
                // Re-arms even if removal threw; the null check under the lock stops re-arming
                // once Dispose has cleared the timer.
                lock (_syncRoot)
                    _tradesTimer?.Change(_tradesTimerTick, -1);
            }
        }

        public List<DOMVolumeProfile> GetVolumeProfiles()
        {
            return _domVolumeProfiles.Values.ToList();
        }

        public void AddTrade(SWTradeDTO trade)
        {
            _tradeQueue.Enqueue(trade);

            // Profiles are keyed by exact trade price; DOMSnapshot groups them later.
            if (!_domVolumeProfiles.TryGetValue(trade.Price, out DOMVolumeProfile volumeProfile))
            {
                _domVolumeProfiles.TryAdd(trade.Price, new DOMVolumeProfile(trade));
            }
            else
            {
                volumeProfile.AddTrade(trade);
            }


            // Absolute volume is used, so the sign of the trade volume does not affect the totals.
            decimal volume = Math.Abs(trade.Volume);
            if (trade.BuySell == BuySell.Buy)
            {
                this.LastBuyPrice = trade.Price;
                lock (_syncRoot) _cummulativeVolumeBuy += volume;

            }
            else if (trade.BuySell == BuySell.Sell)
            {
                this.LastSellPrice = trade.Price;
                lock (_syncRoot) _cummulativeVolumeSell += volume;
            }

            if (High == null || trade.Price > High)
                High = trade.Price;

            if (Low == null || trade.Price < Low)
                Low = trade.Price;

            decimal volumeValue = volume * trade.Price;
            lock (_syncRoot) _cummulativePriceVolumeTotal += volumeValue;
        }

        /// <summary>
        /// Reverses what AddTrade added for this trade and drops the price's profile once both of
        /// its sides reach zero or below.
        /// </summary>
        private void RemoveTrade(SWTradeDTO trade)
        {
            if (_domVolumeProfiles.TryGetValue(trade.Price, out DOMVolumeProfile volumeProfile))
            {
                volumeProfile.RemoveTrade(trade);
                if (volumeProfile.IsEmpty)
                    _domVolumeProfiles.TryRemove(trade.Price, out DOMVolumeProfile profile);
            }

            decimal volume = Math.Abs(trade.Volume);
            if (trade.BuySell == BuySell.Buy)
            {
                lock (_syncRoot) _cummulativeVolumeBuy -= volume;
            }
            else if (trade.BuySell == BuySell.Sell)
            {
                lock (_syncRoot) _cummulativeVolumeSell -= volume;
            }

            decimal volumeValue = volume * trade.Price;
            lock (_syncRoot) _cummulativePriceVolumeTotal -= volumeValue;
        }

        /// <summary>
        /// Unlike ResetVolumeProfile, also clears High and Low.
        /// </summary>
        public void Clear()
        {
            ResetVolumeProfile();
            High = null;
            Low = null;
        }

        /// <summary>
        /// Clears the window and last prices but keeps High and Low.
        /// </summary>
        public void ResetVolumeProfile()
        {
            _domVolumeProfiles.Clear();
            _tradeQueue.Clear();
            this.LastBuyPrice = null;
            this.LastSellPrice = null;
            _cummulativePriceVolumeTotal = 0;
            _cummulativeVolumeBuy = 0;
            _cummulativeVolumeSell = 0;
        }

        /// <summary>
        /// Nulls the timer under the lock so a callback already running will not re-arm it.
        /// </summary>
        public void Dispose()
        {
            lock (_syncRoot)
            {
                _tradesTimer?.Dispose();
                _tradesTimer = null;
            }
        }
    }
}
