/*
 * Builds a synthetic spread book from two order books by walking one book's levels against the
 * other's and pairing sizes level by level. Each pairing yields a spread price, its size, the
 * cumulative size and a running average spread, both in quote currency and in basis points of the
 * offer price. CalculateSpreadOrderBookSnapshot produces both sides, copies them into plain Bids
 * and Offers priced in bps, then sets the symbols and the time.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;

namespace MITEVEX.Engine.Components.Orderbooks
{
    public class SpreadOrderbookCalculator
    {
        /// <summary>
        /// Caps the combined level index i + y, so a walk stops once it has advanced past about
        /// 1000 levels in total.
        /// </summary>
        private const int _maxIterations = 1_000;

        public static SpreadOrderbookSnapshot CalculateSpreadOrderBookSnapshot(
    OrderBookSnapshot obs1, decimal obs1Multiplier,
    OrderBookSnapshot obs2,
    Guid botGuid,
    decimal? maxClipSize = decimal.MaxValue, decimal minLevelsToStopAt = 30)
        {
            SpreadOrderbookSnapshot snapshot = new SpreadOrderbookSnapshot { BotGuid = botGuid };

            // Spread offers pair obs2's offers against obs1's bids: spread = obs2 offer − obs1 bid
            // × multiplier.
            snapshot.AscendingOrderedOffers =
                CalculateSide(obs1.Bids, obs1Multiplier, obs2.Offers, maxClipSize ?? decimal.MaxValue, minLevelsToStopAt);
            // Spread bids reuse the same walk with the sides swapped: spread = obs2 bid − obs1
            // offer × multiplier.
            snapshot.DescendingOrderedBids =
                CalculateSide(obs1.Offers, obs1Multiplier, obs2.Bids, maxClipSize ?? decimal.MaxValue, minLevelsToStopAt);

            snapshot.Bids = new List<OrderBookEntry>();
            snapshot.Offers = new List<OrderBookEntry>();
            foreach (SpreadOrderbookEntry bid in snapshot.DescendingOrderedBids)
            {
                // Only the bps price and size are kept here; quote-currency prices stay in the
                // detailed lists.
                snapshot.Bids.Add(new OrderBookEntry { Price = bid.SpreadPriceInBps, Size = bid.SizeInUserCurrency });
            }
            foreach (SpreadOrderbookEntry offer in snapshot.AscendingOrderedOffers)
            {
                snapshot.Offers.Add(new OrderBookEntry
                {
                    Price = offer.SpreadPriceInBps,
                    Size = offer.SizeInUserCurrency
                });
            }
            PopulateSpreadInstrumentSnapshotProperties(snapshot, obs1, obs2);
            // Stamped with the current time, not with either source snapshot's time.
            snapshot.DateTimeUTC = SWDateTime.UTCNow;
            return snapshot;
        }
        private static void PopulateSpreadInstrumentSnapshotProperties(
            SpreadOrderbookSnapshot snapshot, OrderBookSnapshot obs1, OrderBookSnapshot obs2)
        {
            snapshot.SymbolExchange = BuildSpreadSymbolExchange(obs1.ExchangeName.ToString(), obs1.SymbolExchange, obs2.ExchangeName.ToString(), obs2.SymbolExchange);
            snapshot.SymbolSW = $"{obs1.ExchangeName}{obs1.SymbolSW}{obs2.ExchangeName}{obs2.SymbolSW}";
            snapshot.CurrencyType = CurrencyType.BaseCurrency;

        }

        /// <summary>
        /// Plain concatenation with no separator, e.g. A, X, B, Y gives AXBY.
        /// </summary>
        public static string BuildSpreadSymbolExchange(string exchangeName1, string symbolExchange1, string exchangeName2, string symbolExchange2)
        {
            return exchangeName1 + symbolExchange1 + exchangeName2 + symbolExchange2;

        }

        private static List<SpreadOrderbookEntry> CalculateSide(List<OrderBookEntry> bids, decimal bidsMultiplier, List<OrderBookEntry> offers, decimal maxClipSize = decimal.MaxValue, decimal minLevelsToStopAt = 30)
        {
            int i = 0;
            int y = 0;
            List<SpreadOrderbookEntry> results = new();

            if (bids.Count == 0 || offers.Count == 0)
                return results;

            decimal currentSizeLeftAtBid = default;
            decimal currentSizeLeftAtAsk = default;
            decimal sizeTraded = default;
            SpreadOrderbookEntry current;
            SpreadOrderbookEntry latest = null;
            // Continues while each trade stays within maxClipSize or fewer than minLevelsToStopAt
            // levels exist; with the default maxClipSize of decimal.MaxValue the condition stays
            // true, and only the breaks below end the walk.
            do
            {
                // A level is left once fully used or when it has no price. Any unpriced levels
                // that follow are skipped as well.
                if (currentSizeLeftAtBid >= bids[i].Size || !bids[i].Price.HasValue)
                {
                    // A level of size zero is also left at once, since 0 >= 0.
                    i++;
                    currentSizeLeftAtBid = default;
                }
                while (i < bids.Count && !bids[i].Price.HasValue)
                    i++;

                if (currentSizeLeftAtAsk >= offers[y].Size || !offers[y].Price.HasValue)
                {
                    y++;
                    currentSizeLeftAtAsk = default;
                }
                while (y < offers.Count && !offers[y].Price.HasValue)
                    y++;

                // Stops when either book runs out of priced levels or the index cap is passed.
                if (i + y > _maxIterations || i >= bids.Count || y >= offers.Count)
                    break;

                decimal availableOffer = offers[y].Size - currentSizeLeftAtAsk;

                decimal availableBid = bids[i].Size - currentSizeLeftAtBid;

                // The traded size is the smaller remainder; e.g. with 5 left at the bid and 3 at
                // the offer, 3 trades, which uses up the offer so y advances on the next pass.
                if (availableBid > availableOffer)
                    sizeTraded = availableOffer;
                else
                    sizeTraded = availableBid;

                currentSizeLeftAtBid += sizeTraded;

                currentSizeLeftAtAsk += sizeTraded;

                current = new SpreadOrderbookEntry();

                // Both prices are set here, since unpriced levels were skipped above.
                current.SpreadPriceInQuoteCurrency = offers[y].Price!.Value - bids[i].Price!.Value * bidsMultiplier;
                current.SizeInUserCurrency = sizeTraded;
                current.CumulativeSizeInUserCurrency = (latest?.CumulativeSizeInUserCurrency ?? 0) + sizeTraded;

                current.Buy = new() { Price = offers[y].Price!.Value, SizeInUserCurrency = sizeTraded };
                current.Sell = new() { Price = bids[i].Price!.Value, SizeInUserCurrency = -sizeTraded };

                // Sell size is negative, so this is the spread value of the batch. E.g. bid 100×5
                // against offers 101×3 and 102×4, multiplier 1: the first pass gives 303 − 300 =
                // 3, an average of 1; the second gives 204 − 200 = 4.
                decimal thisBatchValue = current.Buy.Price * current.Buy.SizeInUserCurrency +
                                        current.Sell.Price * bidsMultiplier * current.Sell.SizeInUserCurrency;
                // Turns the previous average back into a total value, e.g. 1 × 3 = 3, so the new
                // average (4 + 3) / 5 = 1.4 covers all levels traded so far.
                decimal cumulativeValue = (latest?.AvgSpreadPriceInQuoteCurrency ?? 0) * (latest?.CumulativeSizeInUserCurrency ?? 0);

                if (current.CumulativeSizeInUserCurrency != 0)
                    current.AvgSpreadPriceInQuoteCurrency =
                                            (thisBatchValue + cumulativeValue) / current.CumulativeSizeInUserCurrency;

                // Bps are taken against this level's offer price, e.g. a spread of 1 over 101
                // gives about 99.01; a zero offer price leaves both bps fields unset.
                if (offers[y].Price.Value != 0)
                {
                    current.SpreadPriceInBps = current.SpreadPriceInQuoteCurrency / offers[y].Price.Value * 10000;
                    current.AvgSpreadPriceInBps =
                                            current.AvgSpreadPriceInQuoteCurrency / offers[y].Price.Value * 10000;
                }
                results.Add(current);
                latest = current;
            } while (current.SizeInUserCurrency <= maxClipSize || results.Count < minLevelsToStopAt);

            return results;

        }
    }
}
