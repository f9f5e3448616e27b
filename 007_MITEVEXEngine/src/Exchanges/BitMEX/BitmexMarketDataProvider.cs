/*
 * Supplies public BitMEX market data to the engine by combining periodic REST polling with a push
 * socket. Init loads wallet assets, index records and open instruments over REST, then starts two
 * self-rescheduling one-shot timers and connects the socket, whose messages come back through
 * HandleMessage. Callers register per-symbol callbacks through the Subscribe methods, and
 * HandleMessage routes each socket table to the matching callback map. Instrument messages are
 * also merged into a private cache so that partial updates build up a full record, while the fast
 * timer polls prices over REST for symbols that have instrument subscribers. Dispose stops both
 * timers and detaches from the socket.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Net.WebSockets;
using MITEVEX.Engine.Services;
using System.Collections.Concurrent;

// look to: https://www.bitmex.com/app/wsAPI
namespace MITEVEX.Engine.Exchanges.BitMEX
{
    public class BitmexMarketDataProvider : MarketDataProviderBase
    {
        /// <summary>
        /// One-shot timer that reloads currencies, indices and instruments; each tick schedules the
        /// next one a minute after it finishes.
        /// </summary>
        private Timer _publicDataSlowChangingTimer;
        /// <summary>
        /// One-shot timer that polls instrument prices; it first fires immediately, then 5 seconds
        /// after each run finishes.
        /// </summary>
        private Timer _publicDataFastChangingTimer;
        private PublicBitmexBosSocket _bitmexBosSocket;
        /// <summary>
        /// Open tradable instruments keyed by symbol, rebuilt from REST on each call to
        /// UpdateInstruments.
        /// </summary>
        public SWConcDictionary<string, BitmexInstrumentUpdate> Instruments = new SWConcDictionary<string, BitmexInstrumentUpdate>();
        /// <summary>
        /// Index records keyed by symbol, rebuilt from REST by UpdateIndices, with symbols ending
        /// in "_NEXT" left out.
        /// </summary>
        public SWConcDictionary<string, BitmexInstrumentUpdate> Indices = new SWConcDictionary<string, BitmexInstrumentUpdate>();
        /// <summary>
        /// Wallet assets keyed by their Asset value, rebuilt from REST by
        /// UpdateCurrenciesAndIndices.
        /// </summary>
        public SWConcDictionary<string, BitmexWalletAsset> Currencies = new SWConcDictionary<string, BitmexWalletAsset>();
        /// <summary>
        /// Cache filled only from socket instrument messages by UpdateInstrument and kept separate
        /// from the public Instruments map; it is passed to SubscribeToMarketDataTopic for
        /// instrument subscriptions.
        /// </summary>
        private SWConcDictionary<string, BitmexInstrumentUpdate> _instruments = new SWConcDictionary<string, BitmexInstrumentUpdate>();
        /// <summary>
        /// Each map below goes from an exchange symbol to the set of callbacks registered for that
        /// symbol; the key set of this one also drives the fast REST poll.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<BitmexInstrumentUpdate, Task>>> _instrumentSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<BitmexInstrumentUpdate, Task>>>();
        /// <summary>
        /// Subscribers to the orderBookL2_25 table; the full orderBookL2 table uses the map below.
        /// </summary>
        private SWConcDictionary<string, ConcurrentHashSet<Func<BitmexOrderBookUpdate, Task>>> _orderbookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<BitmexOrderBookUpdate, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<BitmexOrderBookUpdate, Task>>> _fullOrderbookSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<BitmexOrderBookUpdate, Task>>>();
        private SWConcDictionary<string, ConcurrentHashSet<Func<BitmexTrade, Task>>> _tradeSubscribers = new SWConcDictionary<string, ConcurrentHashSet<Func<BitmexTrade, Task>>>();

        public BitmexMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel) { }

        /// <summary>
        /// The requestor is initialised first because every REST call below goes through it, and
        /// reference data is loaded before the timers start, so the first slow tick can wait a full
        /// minute.
        /// </summary>
        public override async Task Init()
        {
            await Requestor.Init(false);
            await UpdateCurrenciesAndIndices();
            await UpdateInstruments();

            _publicDataSlowChangingTimer = new Timer(PublicDataSlowChangingTimer_Tick);
            _publicDataSlowChangingTimer.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);

            _publicDataFastChangingTimer = new Timer(PublicDataFastChangingTimer_Tick);
            _publicDataFastChangingTimer.Change(0, Timeout.Infinite);

            // HandleMessage is handed to the socket as its message callback, so every table the
            // socket delivers is routed through that method.
            _bitmexBosSocket = new PublicBitmexBosSocket(Requestor.Key, Logger, HandleMessage, _exchangeServicePackage, _sWFunnel);

            await _bitmexBosSocket.Connect();
            _bitmexBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }

        /// <summary>
        /// Timer callbacks must be async void; every exception is caught here so none escapes a
        /// method the timer cannot await.
        /// </summary>
        private async void PublicDataSlowChangingTimer_Tick(object state)
        {
            try
            {
                await UpdateCurrenciesAndIndices();
                await UpdateInstruments();
            }
            catch (Exception e)
            {
                // A failure while logging is swallowed so that the finally block still reschedules
                // the timer.
                try
                {
                    await Logger.Error($"Error updating public market data for: {ExchangeName}. Details: {e}", nameof(PublicDataSlowChangingTimer_Tick));
                }
                catch (Exception) { }
            }
            finally
            {
                // Rescheduling only after the work completes keeps ticks from overlapping; the
                // null check lets Dispose stop the cycle by clearing the field.
                _publicDataSlowChangingTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);
            }
        }

        private async void PublicDataFastChangingTimer_Tick(object state)
        {
            try
            {
                // The REST price poll is skipped while nobody has subscribed to an instrument
                // feed.
                if (_instrumentSubscribers.Count > 0)
                {
                    await QueryInstrumentsAndNotify();
                }
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error($"Error updating public market data for: {ExchangeName}. Details: {e}", nameof(PublicDataFastChangingTimer_Tick));
                }
                catch (Exception) { }
            }
            finally
            {
                // Same finish-then-reschedule pattern as the slow timer, with a 5-second gap.
                _publicDataFastChangingTimer?.Change(5000, Timeout.Infinite);
            }
        }

        public async Task UpdateCurrenciesAndIndices()
        {
            var qp = new QueryParameters();
            qp.EndPoint = "/wallet/assets";
            qp.Method = HttpMethod.GET;
            // Debug builds send authenticated requests even for these public endpoints; the same
            // switch appears in every REST query below except the funding query.
            qp.PerformAuthentication = false;
            if (BuildConfigStatics.IsDebug)
                qp.PerformAuthentication = true;

            var queryResult = await Requestor.Query<List<BitmexWalletAsset>>(qp);

            var currencyDictionary = new SWConcDictionary<string, BitmexWalletAsset>();
            // Assets are keyed by their Asset value; if two share a value, the later one wins.
            queryResult.Result.ForEach(c => { currencyDictionary[c.Asset] = c; });
            Currencies.UpdateToOnly(currencyDictionary);

            // Indices are refreshed inside the same call, so the currencies-updated event is
            // raised only after both maps have been rebuilt.
            await UpdateIndices();

            InvokeExchangeCurrenciesUpdated();
        }

        public async Task UpdateIndices()
        {
            // Asks for unlisted instruments of the two listed type codes; the empty Interval is
            // passed as given in the filter.
            var filter = new BitmexQueryFilter { Types = new List<string> { "MRCXXX", "MRFXXX" }, State = "Unlisted", Interval = "" };
            var columns = new List<string> { "typ", "symbol", "underlying", "quoteCurrency", "settlCurrency", "expiry", "state",
                                                "underlyingToPositionMultiplier", "underlyingToSettleMultiplier", "quoteToSettleMultiplier",
                                                "multiplier", "lotSize", "fairPrice", "isQuanto", "isInverse",
                                                "maxOrderQty", "tickSize"};

            var instruments = await QueryInstruments(filter, columns);
            var indexDictionary = new SWConcDictionary<string, BitmexInstrumentUpdate>();
            foreach (var instrument in instruments)
            {
                // Symbols ending in "_NEXT" are excluded, so only the remaining index records end
                // up keyed by symbol.
                if (!instrument.Symbol.EndsWith("_NEXT"))
                    indexDictionary[instrument.Symbol] = instrument;
            }

            Indices.UpdateToOnly(indexDictionary);
        }

        public async Task UpdateInstruments()
        {
            // Only instruments in the Open state with one of these four type codes are loaded,
            // with the same column list that UpdateIndices uses.
            var filterTypes = new List<string> { "FFWCSX", "FFWCSF", "IFXXXP", "FFCCSX" };
            var filter = new BitmexQueryFilter { Types = filterTypes, State = "Open" };
            var columns = new List<string> { "typ", "symbol", "underlying", "quoteCurrency", "settlCurrency", "expiry", "state",
                                                "underlyingToPositionMultiplier", "underlyingToSettleMultiplier", "quoteToSettleMultiplier",
                                                "multiplier", "lotSize", "fairPrice", "isQuanto", "isInverse",
                                                "maxOrderQty", "tickSize"};

            var instruments = await QueryInstruments(filter, columns);
            var instrumentDictionary = new SWConcDictionary<string, BitmexInstrumentUpdate>();
            instruments.ForEach(i => instrumentDictionary[i.Symbol] = i);

            // The instruments-updated event is raised only after the new map has been handed to
            // UpdateToOnly.
            Instruments.UpdateToOnly(instrumentDictionary);

            InvokeExchangeInstrumentsUpdated();
        }

        /// <summary>
        /// Returns only the price and 24-hour volume columns for the given symbols, so the other
        /// fields of the returned records are left unset.
        /// </summary>
        public async Task<List<BitmexInstrumentUpdate>> GetInstrumentPrices(List<string> symbolsExchange)
        {
            var filter = new BitmexQueryFilter { Symbol = symbolsExchange };
            var columns = new List<string> { "lastPrice", "volume24h", "prevPrice24h" };

            return await QueryInstruments(filter, columns);
        }

        /// <summary>
        /// Fetches just the best bid and ask for one symbol through the same paged instrument
        /// query.
        /// </summary>
        public async Task<List<BitmexInstrumentUpdate>> GetInstrumentBBO(string symbolExchange)
        {
            var filter = new BitmexQueryFilter { Symbol = new List<string> { symbolExchange } };
            var columns = new List<string> { "bidPrice", "askPrice" };

            return await QueryInstruments(filter, columns);
        }

        /// <summary>
        /// The keys are copied to a list before the query, so subscriptions added during the
        /// request are picked up on the next tick.
        /// </summary>
        public async Task QueryInstrumentsAndNotify()
        {
            var instruments = await GetInstrumentPrices(_instrumentSubscribers.Keys.ToList());
            foreach (var instrument in instruments)
            {
                if (_instrumentSubscribers.TryGetValue(instrument.Symbol, out var subscribers))
                {
                    // Callback sets are copied with ToList so that handlers can subscribe or
                    // unsubscribe while notification runs. Subscribers receive the REST records,
                    // which carry only the three price columns.
                    await NotifyChanged(subscribers.ToList(), instrument);
                }
            }
        }

        /// <summary>
        /// Reads the /instrument endpoint in pages of 500, moving the start offset until a page
        /// returns fewer than 500 rows; a null filter or column list sends no restriction for that
        /// part.
        /// </summary>
        public async Task<List<BitmexInstrumentUpdate>> QueryInstruments(BitmexQueryFilter filter = null, List<string> columns = null)
        {
            var qp = new QueryParameters();
            qp.EndPoint = "/instrument";
            qp.Method = HttpMethod.GET;
            qp.Parameters.Add("count", 500);
            qp.PerformAuthentication = false;
            if (BuildConfigStatics.IsDebug)
                qp.PerformAuthentication = true;

            // The filter is sent as its JSON form, and the column list is serialised the same way.
            if (filter != null)
                qp.Parameters.Add("filter", filter.Json);

            if (columns != null)
                qp.Parameters.Add("columns", SWSerializer.Serialize(columns));

            var instruments = new List<BitmexInstrumentUpdate>();
            var page = 0;
            List<BitmexInstrumentUpdate> list;
            do
            {
                // The start offset is overwritten on each pass. Example: 1,234 matching
                // instruments give requests at start 0, 500 and 1000 returning 500, 500 and 234
                // rows, and the short last page ends the loop; exactly 1,000 rows need a third
                // request that returns 0.
                qp.Parameters.AddOrOverride("start", page * 500);
                var response = await Requestor.Query<List<BitmexInstrumentUpdate>>(qp);
                list = response.Result;
                instruments.AddRange(response.Result);
                page++;
            } while (list.Count == 500);

            return instruments;
        }

        /// <summary>
        /// Requests one trade in reverse order, so the single row returned is the newest trade for
        /// the symbol.
        /// </summary>
        public async Task<BitmexTrade> GetLatestTrade(string symbolExchange)
        {
            var qp = new QueryParameters();
            qp.EndPoint = "/trade";
            qp.Method = HttpMethod.GET;
            qp.Parameters.Add("count", 1);
            qp.PerformAuthentication = false;
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("reverse", true);
            if (BuildConfigStatics.IsDebug)
                qp.PerformAuthentication = true;

            var trades = await Requestor.Query<List<BitmexTrade>>(qp);
            // Returns null when the symbol has no trades.
            return trades.Result.FirstOrDefault();
        }

        /// <summary>
        /// Makes a single request to the urgent announcements endpoint and returns its result list
        /// unchanged.
        /// </summary>
        public async Task<List<BitMexAnnouncement>> GetUrgentAnnouncements()
        {
            var qp = new QueryParameters();
            qp.EndPoint = "/announcement/urgent";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = false;
            if (BuildConfigStatics.IsDebug)
                qp.PerformAuthentication = true;

            var res = await Requestor.Query<List<BitMexAnnouncement>>(qp);

            return res.Result;
        }

        /// <summary>
        /// Collects the funding rows between the two times in pages of 100.
        /// </summary>
        public async Task<List<BitMexFundingRate>> GetFundingRateHistory(string symbolExchange, DateTime startTimeUTC, DateTime endTimeUTC)
        {
            var fundingRates = new List<BitMexFundingRate>();
            // An empty or reversed time range returns an empty list without calling the exchange.
            if (endTimeUTC <= startTimeUTC)
                return fundingRates;

            var qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/funding";
            qp.Parameters.Add("symbol", symbolExchange);
            qp.Parameters.Add("count", 100);
            // Both times are sent in the round-trip "O" format; they are expected to be UTC
            // already, because the code does not convert them.
            qp.Parameters.Add("startTime", startTimeUTC.ToString("O"));
            qp.Parameters.Add("endTime", endTimeUTC.ToString("O"));

            var page = 0;
            // At most 500 pages are read, so the result holds no more than 50,000 rows.
            while (page < 500)
            {
                qp.Parameters.AddOrOverride("start", page * 100);
                var response = await Requestor.Query<List<BitMexFundingRate>>(qp);
                // A null result counts as an empty page and stops the loop.
                var rates = response.Result ?? new List<BitMexFundingRate>();
                if (rates.Count == 0)
                    break;

                fundingRates.AddRange(rates);

                // A page of fewer than 100 rows is the last one. Example: 230 rows come back as
                // pages of 100, 100 and 30, and the loop stops after the third.
                if (rates.Count < 100)
                    break;

                page++;
            }

            return fundingRates;
        }

        /// <summary>
        /// Instrument subscriptions pass no initial fetch function but do pass the socket-fed
        /// _instruments cache to the shared base helper.
        /// </summary>
        public async Task SubscribeToInstrumentFeed(SWSubscribeType subscribeType, string symbolExchange, Func<BitmexInstrumentUpdate, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_instrumentSubscribers, subscribeType, symbolExchange, callBack, _bitmexBosSocket.SubscribeToInstrumentFeed, null, _instruments);
        }

        public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbolExchange, Func<BitmexTrade, Task> callBack)
        {
            // Trade subscriptions are the only ones that pass a fetch function, GetLatestTrade, to
            // the shared helper.
            await SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, _bitmexBosSocket.SubscribeToTradeFeed, GetLatestTrade);
        }

        /// <summary>
        /// Both order book feeds use the same helper with different subscriber maps and socket
        /// methods, and neither passes a fetch function or a cache.
        /// </summary>
        public async Task SubscribeToOrderbookL2(SWSubscribeType subscribeType, string symbolExchange, Func<BitmexOrderBookUpdate, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_fullOrderbookSubscribers, subscribeType, symbolExchange, callBack, _bitmexBosSocket.SubscribeToOrderBookL2);
        }

        public async Task SubscribeToOrderbookL2_25(SWSubscribeType subscribeType, string symbolExchange, Func<BitmexOrderBookUpdate, Task> callBack)
        {
            await SubscribeToMarketDataTopic(_orderbookSubscribers, subscribeType, symbolExchange, callBack, _bitmexBosSocket.SubscribeToOrderBookL2_25);
        }

        /// <summary>
        /// Routes socket messages by table name; both order book tables share one handler and
        /// differ only in the subscriber map they pass. Tables not listed here are only logged at
        /// debug level.
        /// </summary>
        public async Task HandleMessage(BitmexSocketsMessageBase message)
        {
            if (message.Table == "instrument")
            {
                await HandleInstrumentMessage(message);
            }
            else if (message.Table == "trade")
            {
                await HandleTradeMessage(message);
            }
            else if (message.Table == "orderBookL2")
                await HandleOrderBookMessage(message, _fullOrderbookSubscribers);
            else if (message.Table == "orderBookL2_25")
                await HandleOrderBookMessage(message, _orderbookSubscribers);
            else
                await Logger.Debug("Unknown message inside BitmexMarketDataProvider: " + message?.ToString());
        }

        /// <summary>
        /// Messages that do not match the expected data type are ignored without logging.
        /// </summary>
        private async Task HandleInstrumentMessage(BitmexSocketsMessageBase message)
        {
            if (message is BitmexSocketsDataMessage<List<BitmexInstrumentUpdate>> instrumentMessage)
            {
                foreach (var x in instrumentMessage.Data)
                {
                    // The cached record is merged before subscribers run. Subscribers still
                    // receive the raw update item, which may carry only the fields that changed.
                    UpdateInstrument(x);
                    if (_instrumentSubscribers.TryGetValue(x.Symbol, out var subscribers))
                    {
                        await NotifyChanged(subscribers.ToList(), x);
                    }
                }
            }
        }

        /// <summary>
        /// Trade rows go to the subscribers registered for each row's own symbol, so one message
        /// can reach several symbol sets.
        /// </summary>
        private async Task HandleTradeMessage(BitmexSocketsMessageBase message)
        {
            if (message is BitmexSocketsDataMessage<List<BitmexTrade>> tradeMessage)
            {
                foreach (var x in tradeMessage.Data)
                {
                    if (_tradeSubscribers.TryGetValue(x.Symbol, out var subscribers))
                    {
                        await NotifyChanged(subscribers.ToList(), x);
                    }
                }
            }
        }

        /// <summary>
        /// Folds a possibly partial instrument update into _instruments. A field left null in the
        /// update keeps its stored value; for example, a stored LastPrice of 100 and an update
        /// carrying only BidPrice 99 leave LastPrice at 100 and set BidPrice to 99.
        /// </summary>
        void UpdateInstrument(BitmexInstrumentUpdate newInstrument)
        {
            if (!_instruments.TryGetValue(newInstrument.Symbol, out var s))
            {
                // On first sight of a symbol the incoming object itself becomes the cached record,
                // and nothing is merged.
                _instruments.TryAdd(newInstrument.Symbol, newInstrument);
                return;
            }

            // The stored object is changed in place, so every reference to it sees the merged
            // values.
            s.RootSymbol = newInstrument.RootSymbol ?? s.RootSymbol;
            s.State = newInstrument.State ?? s.State;
            s.Typ = newInstrument.Typ ?? s.Typ;
            s.Listing = newInstrument.Listing ?? s.Listing;
            s.Front = newInstrument.Front ?? s.Front;
            s.Expiry = newInstrument.Expiry ?? s.Expiry;
            s.Settle = newInstrument.Settle ?? s.Settle;
            s.ListedSettle = newInstrument.ListedSettle ?? s.ListedSettle;
            s.RelistInterval = newInstrument.RelistInterval ?? s.RelistInterval;
            s.InverseLeg = newInstrument.InverseLeg ?? s.InverseLeg;
            s.SellLeg = newInstrument.SellLeg ?? s.SellLeg;
            s.BuyLeg = newInstrument.BuyLeg ?? s.BuyLeg;
            s.OptionStrikePcnt = newInstrument.OptionStrikePcnt ?? s.OptionStrikePcnt;
            s.OptionStrikeRound = newInstrument.OptionStrikeRound ?? s.OptionStrikeRound;
            s.OptionStrikePrice = newInstrument.OptionStrikePrice ?? s.OptionStrikePrice;
            s.OptionMultiplier = newInstrument.OptionMultiplier ?? s.OptionMultiplier;
            s.PositionCurrency = newInstrument.PositionCurrency ?? s.PositionCurrency;
            s.Underlying = newInstrument.Underlying ?? s.Underlying;
            s.QuoteCurrency = newInstrument.QuoteCurrency ?? s.QuoteCurrency;
            s.UnderlyingSymbol = newInstrument.UnderlyingSymbol ?? s.UnderlyingSymbol;
            s.Reference = newInstrument.Reference ?? s.Reference;
            s.ReferenceSymbol = newInstrument.ReferenceSymbol ?? s.ReferenceSymbol;
            s.CalcInterval = newInstrument.CalcInterval ?? s.CalcInterval;
            s.publishInterval = newInstrument.publishInterval ?? s.publishInterval;
            s.PublishTime = newInstrument.PublishTime ?? s.PublishTime;
            s.MaxOrderQty = newInstrument.MaxOrderQty ?? s.MaxOrderQty;
            s.MaxPrice = newInstrument.MaxPrice ?? s.MaxPrice;
            s.LotSize = newInstrument.LotSize ?? s.LotSize;
            s.TickSize = newInstrument.TickSize ?? s.TickSize;
            s.Multiplier = newInstrument.Multiplier ?? s.Multiplier;
            s.SettleCurrency = newInstrument.SettleCurrency ?? s.SettleCurrency;
            s.UnderlyingToPositionMultiplier = newInstrument.UnderlyingToPositionMultiplier ?? s.UnderlyingToPositionMultiplier;
            s.UnderlyingToSettleMultiplier = newInstrument.UnderlyingToSettleMultiplier ?? s.UnderlyingToSettleMultiplier;
            s.QuoteToSettleMultiplier = newInstrument.QuoteToSettleMultiplier ?? s.QuoteToSettleMultiplier;
            // HasLiquidity and Timestamp are assigned without a fallback, so every update replaces
            // the stored value, whatever the message held.
            s.IsQuanto = newInstrument.IsQuanto ?? s.IsQuanto;
            s.IsInverse = newInstrument.IsInverse ?? s.IsInverse;
            s.InitMargin = newInstrument.InitMargin ?? s.InitMargin;
            s.MaintMargin = newInstrument.MaintMargin ?? s.MaintMargin;
            s.RiskLimit = newInstrument.RiskLimit ?? s.RiskLimit;
            s.RiskStep = newInstrument.RiskStep ?? s.RiskStep;
            s.Limit = newInstrument.Limit ?? s.Limit;
            s.Capped = newInstrument.Capped ?? s.Capped;
            s.Taxed = newInstrument.Taxed ?? s.Taxed;
            s.Deleverage = newInstrument.Deleverage ?? s.Deleverage;
            s.MakerFee = newInstrument.MakerFee ?? s.MakerFee;
            s.TakerFee = newInstrument.TakerFee ?? s.TakerFee;
            s.SettlementFee = newInstrument.SettlementFee ?? s.SettlementFee;
            s.InsuranceFee = newInstrument.InsuranceFee ?? s.InsuranceFee;
            s.FundingBaseSymbol = newInstrument.FundingBaseSymbol ?? s.FundingBaseSymbol;
            s.FundingQuoteSymbol = newInstrument.FundingQuoteSymbol ?? s.FundingQuoteSymbol;
            s.FundingPremiumSymbol = newInstrument.FundingPremiumSymbol ?? s.FundingPremiumSymbol;
            s.FundingTimestamp = newInstrument.FundingTimestamp ?? s.FundingTimestamp;
            s.Fundingdecimalerval = newInstrument.Fundingdecimalerval ?? s.Fundingdecimalerval;
            s.FundingRate = newInstrument.FundingRate ?? s.FundingRate;
            s.IndicativeFundingRate = newInstrument.IndicativeFundingRate ?? s.IndicativeFundingRate;
            s.RebalanceTimestamp = newInstrument.RebalanceTimestamp ?? s.RebalanceTimestamp;
            s.RebalanceInterval = newInstrument.RebalanceInterval ?? s.RebalanceInterval;
            s.OpeningTimestamp = newInstrument.OpeningTimestamp ?? s.OpeningTimestamp;
            s.ClosingTimestamp = newInstrument.ClosingTimestamp ?? s.ClosingTimestamp;
            s.SessionInterval = newInstrument.SessionInterval ?? s.SessionInterval;
            s.PrevClosePrice = newInstrument.PrevClosePrice ?? s.PrevClosePrice;
            s.LimitDownPrice = newInstrument.LimitDownPrice ?? s.LimitDownPrice;
            s.LimitUpPrice = newInstrument.LimitUpPrice ?? s.LimitUpPrice;
            s.BankruptLimitDownPrice = newInstrument.BankruptLimitDownPrice ?? s.BankruptLimitDownPrice;
            s.BankruptLimitUpPrice = newInstrument.BankruptLimitUpPrice ?? s.BankruptLimitUpPrice;
            s.PrevTotalVolume = newInstrument.PrevTotalVolume ?? s.PrevTotalVolume;
            s.TotalVolume = newInstrument.TotalVolume ?? s.TotalVolume;
            s.Volume = newInstrument.Volume ?? s.Volume;
            s.Volume24h = newInstrument.Volume24h ?? s.Volume24h;
            s.PrevTotalTurnover = newInstrument.PrevTotalTurnover ?? s.PrevTotalTurnover;
            s.TotalTurnover = newInstrument.TotalTurnover ?? s.TotalTurnover;
            s.Turnover = newInstrument.Turnover ?? s.Turnover;
            s.Turnover24h = newInstrument.Turnover24h ?? s.Turnover24h;
            s.HomeNotional24h = newInstrument.HomeNotional24h ?? s.HomeNotional24h;
            s.ForeignNotional24h = newInstrument.ForeignNotional24h ?? s.ForeignNotional24h;
            s.PrevPrice24h = newInstrument.PrevPrice24h ?? s.PrevPrice24h;
            s.Vwap = newInstrument.Vwap ?? s.Vwap;
            s.HighPrice = newInstrument.HighPrice ?? s.HighPrice;
            s.LowPrice = newInstrument.LowPrice ?? s.LowPrice;
            s.LastPrice = newInstrument.LastPrice ?? s.LastPrice;
            s.LastPriceProtected = newInstrument.LastPriceProtected ?? s.LastPriceProtected;
            s.LastTickDirection = newInstrument.LastTickDirection ?? s.LastTickDirection;
            s.LastChangePcnt = newInstrument.LastChangePcnt ?? s.LastChangePcnt;
            s.BidPrice = newInstrument.BidPrice ?? s.BidPrice;
            s.MidPrice = newInstrument.MidPrice ?? s.MidPrice;
            s.AskPrice = newInstrument.AskPrice ?? s.AskPrice;
            s.ImpactBidPrice = newInstrument.ImpactBidPrice ?? s.ImpactBidPrice;
            s.ImpactMidPrice = newInstrument.ImpactMidPrice ?? s.ImpactMidPrice;
            s.ImpactAskPrice = newInstrument.ImpactAskPrice ?? s.ImpactAskPrice;
            s.HasLiquidity = newInstrument.HasLiquidity;
            s.OpenInterest = newInstrument.OpenInterest ?? s.OpenInterest;
            s.OpenValue = newInstrument.OpenValue ?? s.OpenValue;
            s.FairMethod = newInstrument.FairMethod ?? s.FairMethod;
            s.FairBasisRate = newInstrument.FairBasisRate ?? s.FairBasisRate;
            s.FairBasis = newInstrument.FairBasis ?? s.FairBasis;
            s.FairPrice = newInstrument.FairPrice ?? s.FairPrice;
            s.MarkMethod = newInstrument.MarkMethod ?? s.MarkMethod;
            s.MarkPrice = newInstrument.MarkPrice ?? s.MarkPrice;
            s.IndicativeTaxRate = newInstrument.IndicativeTaxRate ?? s.IndicativeTaxRate;
            s.IndicativeSettlePrice = newInstrument.IndicativeSettlePrice ?? s.IndicativeSettlePrice;
            s.OptionUnderlyingPrice = newInstrument.OptionUnderlyingPrice ?? s.OptionUnderlyingPrice;
            s.SettledPriceAdjustmentRate = newInstrument.SettledPriceAdjustmentRate ?? s.SettledPriceAdjustmentRate;
            s.SettledPrice = newInstrument.SettledPrice ?? s.SettledPrice;
            s.Timestamp = newInstrument.Timestamp;
        }

        /// <summary>
        /// Wraps one socket message as a single update carrying its Action together with all its
        /// entries.
        /// </summary>
        private async Task HandleOrderBookMessage(BitmexSocketsMessageBase message, SWConcDictionary<string, ConcurrentHashSet<Func<BitmexOrderBookUpdate, Task>>> orderbookSubscribers)
        {
            if (message is BitmexSocketsDataMessage<List<BitmexOrderBookEntry>> orderbookMessage)
            {
                var bitmexOrderBookUpdate = new BitmexOrderBookUpdate();
                bitmexOrderBookUpdate.Data = orderbookMessage.Data;
                bitmexOrderBookUpdate.Action = orderbookMessage.Action;
                // A message with no entries is dropped, because its symbol cannot be determined.
                if (bitmexOrderBookUpdate.Data.Count == 0)
                    return;

                // The symbol is taken from the first entry alone, so the whole batch goes to that
                // symbol's subscribers.
                var symbolExchange = bitmexOrderBookUpdate.Data.FirstOrDefault()?.Symbol;
                if (!string.IsNullOrEmpty(symbolExchange) && orderbookSubscribers.TryGetValue(symbolExchange, out var subscribers))
                {
                    await NotifyChanged(subscribers.ToList(), bitmexOrderBookUpdate);
                }
            }
        }

        /// <summary>
        /// Resubscribing on the socket makes it stream the 25-level book again from scratch; the
        /// callback map is not touched, so registered handlers keep receiving updates.
        /// </summary>
        public async Task RefreshOrderBook(string symbolExchange)
        {
            await _bitmexBosSocket.SubscribeToOrderBookL2_25(SWSubscribeType.UnSubscribe, symbolExchange);
            await Logger.Warn("Refreshing BitMEX OrderBook for symbolExchange " + symbolExchange);
            await _bitmexBosSocket.SubscribeToOrderBookL2_25(SWSubscribeType.Subscribe, symbolExchange);
        }

        /// <summary>
        /// Same unsubscribe, warn and resubscribe sequence as above, for the full orderBookL2
        /// table.
        /// </summary>
        public async Task RefreshFullOrderBook(string symbolExchange)
        {
            await _bitmexBosSocket.SubscribeToOrderBookL2(SWSubscribeType.UnSubscribe, symbolExchange);
            await Logger.Warn("Refreshing BitMEX FullOrderBook for symbolExchange " + symbolExchange);
            await _bitmexBosSocket.SubscribeToOrderBookL2(SWSubscribeType.Subscribe, symbolExchange);
        }

        public override void Dispose()
        {
            _publicDataSlowChangingTimer?.Dispose();
            // Clearing each field after disposing makes a tick that finishes later skip its
            // rescheduling call through the null check.
            _publicDataSlowChangingTimer = null;

            _publicDataFastChangingTimer?.Dispose();
            _publicDataFastChangingTimer = null;

            if (_bitmexBosSocket != null)
            {
                // The stability handler is detached before the socket is disposed, so the socket
                // holds no reference back to this provider.
                _bitmexBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _bitmexBosSocket.Dispose();
            }
            base.Dispose();
        }
    }
}
