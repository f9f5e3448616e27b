/*
 * Supplies Gate.io spot market data from two sources. REST reference data (currencies, currency
 * pairs, lending markets) is loaded into concurrent dictionaries, each replaced as a whole after a
 * successful fetch. The public spot websocket feeds SpotSocketMessageHandler, which routes each
 * message by channel to the callbacks registered for its currency pair. Tickers are also merged
 * into a per-pair cache. Init must run before any Subscribe method, because it creates the socket
 * those methods use, and Dispose detaches the stability handler before disposing that socket.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;


namespace MITEVEX.Engine.Exchanges.GateIO
{

    class GateIOMarketDataProvider : MarketDataProviderBase
    {
        /// <summary>
        /// Stays null until Init runs. The Subscribe methods dereference it, so they depend on Init
        /// having been called.
        /// </summary>
        private GateIOSpotPublicWebSocket _spotSocket;
        /// <summary>
        /// Keyed by currency code and replaced only through UpdateCurrencies, so readers see either
        /// the old set or the new set.
        /// </summary>
        public SWConcDictionary<string, GateIO_Currency> Currencies = new SWConcDictionary<string, GateIO_Currency>();
        /// <summary>
        /// Keyed by pair Id. The websocket callbacks below use the same pair string as their key.
        /// </summary>
        public SWConcDictionary<string, GateIO_Currency_Pair> CurrencyPairs = new SWConcDictionary<string, GateIO_Currency_Pair>();
        /// <summary>
        /// Keyed by CurrencyPair. It is filled only by UpdateLendingMarkets.
        /// </summary>
        public SWConcDictionary<string, GateIO_Lending_Market> LendingMarkets = new SWConcDictionary<string, GateIO_Lending_Market>();
        /// <summary>
        /// A plain Dictionary, written only in the constructor. Later reads therefore need no
        /// locking.
        /// </summary>
        public Dictionary<string, GateIO_Candlesticks_Map> Candlesticks_Mapping = new Dictionary<string, GateIO_Candlesticks_Map>();

        // SPOT Tickers
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<GateIOTicker, Task>>> _spotTickerSubscribers = new();
        /// <summary>
        /// Holds the latest merged ticker per pair. Entries are mutated in place by UpdateTicker,
        /// so anyone holding a reference sees the updates.
        /// </summary>
        private SWConcDictionary<string, GateIOTicker> _spotTickers = new SWConcDictionary<string, GateIOTicker>();

        // SPOT Trades
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<GateIOTrade, Task>>> _spotTradesSubscribers = new();

        // SPOT Orderbook
        private SWConcDictionary<string, ConcurrentCollections.ConcurrentHashSet<Func<GateIOOrderBookUpdate, Task>>> _spotOrderbookSubscribers = new();


        /// <summary>
        /// Keys are engine interval names. Each value holds the interval string sent to the
        /// exchange, the engine Interval, and whether it is supported. Example: "1w" sends "7d" and
        /// maps to Interval.OneWeek. Rows with Supported set to false are still stored in the table.
        /// </summary>
        public GateIOMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            // The key "1s" is stored with exchange string "10s" and marked unsupported.
            Candlesticks_Mapping.Add("1s", new GateIO_Candlesticks_Map("10s", Interval.OneSecond, false));

            Candlesticks_Mapping.Add("1m", new GateIO_Candlesticks_Map("1m", Interval.OneMinute, true));

            Candlesticks_Mapping.Add("5m", new GateIO_Candlesticks_Map("5m", Interval.OneSecond, false));
            Candlesticks_Mapping.Add("15m", new GateIO_Candlesticks_Map("15m", Interval.OneSecond, false));
            Candlesticks_Mapping.Add("30m", new GateIO_Candlesticks_Map("30m", Interval.OneSecond, false));

            Candlesticks_Mapping.Add("1h", new GateIO_Candlesticks_Map("1h", Interval.OneHour, true));
            Candlesticks_Mapping.Add("4h", new GateIO_Candlesticks_Map("4h", Interval.FourHours, true));
            Candlesticks_Mapping.Add("8h", new GateIO_Candlesticks_Map("8h", Interval.OneSecond, false));

            Candlesticks_Mapping.Add("1d", new GateIO_Candlesticks_Map("1d", Interval.OneDay, true));

            Candlesticks_Mapping.Add("1w", new GateIO_Candlesticks_Map("7d", Interval.OneWeek, true));

            // Keys compare with case sensitivity, so "1M" (OneMonth) and "1m" (OneMinute) are
            // separate entries. Adding a duplicate key would throw during construction.
            Candlesticks_Mapping.Add("1M", new GateIO_Candlesticks_Map("1M", Interval.OneMonth, true));
        }



        public override async Task Init()
        {
            // The socket is given SpotSocketMessageHandler, which is how all spot push data
            // reaches the subscriber sets below.
            _spotSocket = new GateIOSpotPublicWebSocket(SpotSocketMessageHandler, Requestor.Key, Logger, "GateIO Public Socket - Spot", "This socket provides market data for Spot instruments.", _exchangeServicePackage, _sWFunnel);

            // The requestor is initialised before the REST loads that follow use it.
            await Requestor.Init(false);
            // Currencies and pairs load concurrently. Each Update method catches and logs its own
            // errors, so a failure in one does not cancel the other.
            await Task.WhenAll(new List<Task>() { UpdateCurrencies(), UpdateCurrencyPairs() }).WithAggregatedExceptions();

            // The stability handler is attached only after reference data has loaded. Dispose
            // removes it again.
            _spotSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        }



        public async Task SubscribeToSpotTicker(SWSubscribeType subscribeType, string symbolExchange, Func<GateIOTicker, Task> callBack)
        {
            // Only the ticker subscription passes the _spotTickers cache. Trades and order book
            // pass null there.
            await this.SubscribeToMarketDataTopic(_spotTickerSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToTickers, null, _spotTickers);
        }
        public async Task SubscribeToSpotTrades(SWSubscribeType subscribeType, string symbolExchange, Func<GateIOTrade, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_spotTradesSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToTrades, null, null);
        }
        public async Task SubscribeToSpotOrderbook100ms(SWSubscribeType subscribeType, string symbolExchange, Func<GateIOOrderBookUpdate, Task> callBack)
        {
            await this.SubscribeToMarketDataTopic(_spotOrderbookSubscribers, subscribeType, symbolExchange, callBack, _spotSocket.SubscribeToOrderBook100ms, null, null);
        }




        private async Task SpotSocketMessageHandler(GateIOSocketMessage message)
        {
            // The channel string selects the payload type. Messages on any other channel are
            // ignored.
            switch (message.Channel)
            {
                case "spot.tickers":
                    // If the message is not a ticker data message, the pattern match fails and
                    // nothing happens.
                    if (message is GateIOSocketDataMessage<GateIOTicker> spotTickerMessage)
                    {
                        // The cache is updated before, and independently of, any subscriber
                        // lookup, so tickers are kept even for pairs nobody subscribed to.
                        UpdateSpotTicker(spotTickerMessage.Result);

                        if (_spotTickerSubscribers.TryGetValue(spotTickerMessage.Result.CurrencyPair, out var delegates))
                        {
                            // ToList takes a snapshot, so callbacks added or removed while
                            // notification is awaited do not alter this pass.
                            await this.NotifyChanged(delegates.ToList(), spotTickerMessage.Result);
                        }
                    }
                    break;
                case "spot.trades":
                    if (message is GateIOSocketDataMessage<GateIOTrade> spotTradeMessage && _spotTradesSubscribers.TryGetValue(spotTradeMessage.Result.CurrencyPair, out var tradeDelegates))
                    {
                        await this.NotifyChanged(tradeDelegates.ToList(), spotTradeMessage.Result);
                    }
                    break;
                case "spot.order_book_update":
                    if (message is GateIOSocketDataMessage<GateIOOrderBookUpdate> orderbookUpdateMessage && _spotOrderbookSubscribers.TryGetValue(orderbookUpdateMessage.Result.CurrencyPair, out var orderbookDelegates))
                    {
                        await this.NotifyChanged(orderbookDelegates.ToList(), orderbookUpdateMessage.Result);
                    }
                    break;
            }
        }

        /// <summary>
        /// The first ticker seen for a pair is stored as that very object. Later ones are merged
        /// into it.
        /// </summary>
        private void UpdateSpotTicker(GateIOTicker newTicker)
        {
            if (!_spotTickers.TryGetValue(newTicker.CurrencyPair, out GateIOTicker existingTicker))
            {
                _spotTickers.TryAdd(newTicker.CurrencyPair, newTicker);
            }
            else
            {
                UpdateTicker(existingTicker, newTicker);
            }
        }

        /// <summary>
        /// Merges field by field: a null field in the update keeps the old value. For example, an
        /// update with Last null and LowestAsk 10.6 over a cached Last 10.5 and LowestAsk 10.4
        /// leaves Last 10.5 and LowestAsk 10.6.
        /// </summary>
        private void UpdateTicker(GateIOTicker existingTicker, GateIOTicker newTicker)
        {
            // A null pair name in the update keeps the existing one.
            existingTicker.CurrencyPair = newTicker.CurrencyPair ?? existingTicker.CurrencyPair;
            existingTicker.Last = newTicker.Last.HasValue ? newTicker.Last : existingTicker.Last;
            existingTicker.LowestAsk = newTicker.LowestAsk.HasValue ? newTicker.LowestAsk : existingTicker.LowestAsk;
            existingTicker.HighestBid = newTicker.HighestBid.HasValue ? newTicker.HighestBid : existingTicker.HighestBid;
            existingTicker.ChangePercentage = newTicker.ChangePercentage.HasValue ? newTicker.ChangePercentage : existingTicker.ChangePercentage;
            existingTicker.BaseVolume = newTicker.BaseVolume.HasValue ? newTicker.BaseVolume : existingTicker.BaseVolume;
            existingTicker.QuoteVolume = newTicker.QuoteVolume.HasValue ? newTicker.QuoteVolume : existingTicker.QuoteVolume;
            existingTicker.High24h = newTicker.High24h.HasValue ? newTicker.High24h : existingTicker.High24h;
            existingTicker.Low24h = newTicker.Low24h.HasValue ? newTicker.Low24h : existingTicker.Low24h;
        }








        /// <summary>
        /// Fetches up to 100 levels, with with_id set to true.
        /// </summary>
        public async Task<GateIOOrderBookSnapshot> GetSpotOrderbookSnapshot(string symbol)
        {
            QueryParameters qp = new QueryParameters()
            {
                EndPoint = "/spot/order_book",
                Method = HttpMethod.Get,
            };

            qp.Parameters.Add("currency_pair", symbol);
            qp.Parameters.Add("limit", 100);
            qp.Parameters.Add("with_id", true);

            var rData = await Requestor.Query<GateIOOrderBookSnapshot>(qp);
            // The pair is filled in from the argument after deserialisation, so callers can tell
            // which pair the snapshot is for.
            rData.Result.CurrencyPair = symbol;
            return rData.Result;
        }




        /// <summary>
        /// Builds a fresh dictionary from the fetched list. On a duplicate code the first entry is
        /// kept and the later one is logged. Contents are swapped in only after the whole list is
        /// processed, so on any exception the old Currencies stay as they were and the error is
        /// logged instead of thrown.
        /// </summary>
        private async Task UpdateCurrencies()
        {
            try
            {
                var currencies = await GetCurrencies();

                var newCurrenciesDictionary = new SWConcDictionary<string, GateIO_Currency>();

                foreach (var currency in currencies)
                {
                    if (!newCurrenciesDictionary.TryAdd(currency.Currency, currency))
                    {
                        await Logger.LogWarningMessageOnce("Duplicate currency " + currency.Currency + " from exchange " + ExchangeName.ToString() + ". This currency will not be available.");
                    }
                }

                Currencies.UpdateToOnly(newCurrenciesDictionary);
                // The event is raised only after the swap succeeds.
                InvokeExchangeCurrenciesUpdated();
            }
            catch (Exception exc)
            {
                await Logger.Error("Error updating currencies. " + exc.Message, nameof(UpdateCurrencies));
            }
        }


        /// <summary>
        /// Returns a list of currencies supported by Gate.io
        /// </summary>
        private async Task<List<GateIO_Currency>> GetCurrencies()
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/spot/currencies",
                Method = HttpMethod.Get,
            };

            var result = await Requestor.Query<List<GateIO_Currency>>(qp);
            return result.Result;
        }



        /// <summary>
        /// Same pattern as UpdateCurrencies, keyed by pair Id. It raises the instruments-updated
        /// event rather than the currencies one.
        /// </summary>
        private async Task UpdateCurrencyPairs()
        {
            try
            {
                var currencyPairs = await GetCurrencyPairs();

                var newCurrencyPairsDictionary = new SWConcDictionary<string, GateIO_Currency_Pair>();

                foreach (var currencyPair in currencyPairs)
                {
                    if (!newCurrencyPairsDictionary.TryAdd(currencyPair.Id, currencyPair))
                    {
                        await Logger.LogWarningMessageOnce("Duplicate currency pair " + currencyPair.Id + " from exchange " + ExchangeName.ToString() + ". This currency pair will not be available.");
                    }
                }

                CurrencyPairs.UpdateToOnly(newCurrencyPairsDictionary);
                InvokeExchangeInstrumentsUpdated();
            }
            catch (Exception exc)
            {
                await Logger.Error("Error updating currency pairs. " + exc.Message, nameof(UpdateCurrencyPairs));
            }
        }


        /// <summary>
        /// Returns a list of currency pairs for a market.
        /// </summary>
        private async Task<List<GateIO_Currency_Pair>> GetCurrencyPairs()
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/spot/currency_pairs",
                Method = HttpMethod.Get,
            };

            var result = await Requestor.Query<List<GateIO_Currency_Pair>>(qp);
            return result.Result;
        }



        /// <summary>
        /// Same fetch, dedupe and swap pattern, keyed by CurrencyPair. It raises the same
        /// instruments-updated event as UpdateCurrencyPairs.
        /// </summary>
        private async Task UpdateLendingMarkets()
        {
            try
            {
                var lendingMarkets = await GetLendingMarkets();

                var newLendingMarketsDictionary = new SWConcDictionary<string, GateIO_Lending_Market>();

                foreach (var lendingMarket in lendingMarkets)
                {
                    if (!newLendingMarketsDictionary.TryAdd(lendingMarket.CurrencyPair, lendingMarket))
                    {
                        await Logger.LogWarningMessageOnce("Duplicate currency pair " + lendingMarket.CurrencyPair + " from exchange " + ExchangeName.ToString() + " when populating lending markets. This currency pair will not be available.");
                    }
                }

                LendingMarkets.UpdateToOnly(newLendingMarketsDictionary);
                InvokeExchangeInstrumentsUpdated();
            }
            catch (Exception exc)
            {
                await Logger.Error("Error updating lending markets. " + exc.Message, nameof(UpdateLendingMarkets));
            }
        }


        /// <summary>
        /// Retrieve market info
        /// </summary>
        private async Task<List<GateIO_Lending_Market>> GetLendingMarkets()
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/margin/uni/currency_pairs",
                Method = HttpMethod.Get,
            };

            var result = await Requestor.Query<List<GateIO_Lending_Market>>(qp);
            return result.Result;
        }



        /// <summary>
        /// Requests /spot/tickers with no filter and returns the list as deserialised.
        /// </summary>
        public async Task<List<GateIO_Ticker_Info>> GetAllSpotTickersInfo()
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/spot/tickers",
                Method = HttpMethod.Get,
            };
            var result = await Requestor.Query<List<GateIO_Ticker_Info>>(qp);
            return result.Result;
        }

        /// <summary>
        /// Uses the same endpoint filtered by currency_pair. It returns the first item, or null
        /// when the result is null or empty.
        /// </summary>
        public async Task<GateIO_Ticker_Info> GetSingleSpotTickerInfo(string currencyPair)
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/spot/tickers",
                Method = HttpMethod.Get,
            };

            qp.Parameters.Add("currency_pair", currencyPair);
            var result = await Requestor.Query<List<GateIO_Ticker_Info>>(qp);
            return result.Result?.FirstOrDefault();
        }



        /// <summary>
        /// Returns the public trade list for one pair as deserialised.
        /// </summary>
        public async Task<List<GateIO_Trade>> GetSpotTrades(string currencyPair)
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/spot/trades",
                Method = HttpMethod.Get,
            };

            qp.Parameters.Add("currency_pair", currencyPair);
            var result = await Requestor.Query<List<GateIO_Trade>>(qp);
            return result.Result;
        }



        /// <summary>
        /// Rows come back as lists of strings with no parsing. from and to are Unix seconds.
        /// gateIOInterval is the exchange string, such as a map row's GateIOInterval ("7d" for the
        /// key "1w").
        /// </summary>
        internal async Task<List<List<string>>> GetCandleSticks(string symbolExchange, string gateIOInterval, long fromSecondsSinceUnixEpoch, long toSecondsSinceUnixEpoch)
        {
            var qp = new QueryParameters()
            {
                EndPoint = "/spot/candlesticks",
                Method = HttpMethod.Get,
            };

            qp.Parameters.Add("currency_pair", symbolExchange);
            qp.Parameters.Add("from", fromSecondsSinceUnixEpoch);
            qp.Parameters.Add("to", toSecondsSinceUnixEpoch);
            qp.Parameters.Add("interval", gateIOInterval);

            var result = await Requestor.Query<List<List<string>>>(qp);
            return result.Result;
           
        }



        /// <summary>
        /// Does nothing when Init never created the socket. Otherwise it unhooks the handler before
        /// disposing, so no stability report reaches a disposed provider.
        /// </summary>
        public void Dispose()
        {
            if(_spotSocket != null)
            {
                _spotSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
                _spotSocket.Dispose();
            }
        }
    }
}
