/*
 * Serves CoinGecko market data: coin and quote-currency lists, exchange rates, a fiat list, simple
 * prices, OHLC and chart candles, and a ping. Init loads the coin and quote-currency lists, raises
 * the updated events, then starts a one-shot timer. Each tick fetches prices for every subscribed
 * coin id against every subscribed quote currency in one request, gives the same full list to
 * every subscriber, and re-arms the timer. The Coins dictionary is shared state: GetSimplePrices
 * keeps only ids found in it and loads it when it is empty.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using System.Net.WebSockets;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models;
using static System.Collections.Specialized.BitVector32;
using MITEVEX.Models.EngineModels;
using System.Net;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.CoinGecko
{
    public class CoinGeckoMarketDataProvider : MarketDataProviderBase
    {
        /// <summary>
        /// Keyed by CoinGecko id. TryAdd keeps an entry already present, so reloading adds new
        /// coins but never replaces old ones.
        /// </summary>
        public SWConcDictionary<string, CoinGecko_Coin> Coins = new SWConcDictionary<string, CoinGecko_Coin>();
        /// <summary>
        /// Quote currencies the API accepts for simple prices, filled by UpdateVsCurrencies.
        /// </summary>
        public ConcurrentHashSet<string> VsCurrencies = new ConcurrentHashSet<string>();
        /// <summary>
        /// Filled once per key by UpdateExchangeRates; GetFiatCurrencies reads it.
        /// </summary>
        public SWConcDictionary<string, CoinGecko_ExchangeRate> ExchangeRates = new SWConcDictionary<string, CoinGecko_ExchangeRate>();
        
        /// <summary>
        /// Created in Init with no repeat period, and re-armed only at the end of each refresh.
        /// </summary>
        private Timer _subscriptionTimer = null;

        /// <summary>
        /// Because the next run is scheduled only after a refresh finishes, the real period is this
        /// delay plus the time the refresh takes.
        /// </summary>
        private int _subscriptionTimerInterval = 61000; //60 seconds is probably okay. Stats are refreshed in cached every 60 secs on server side. https://support.coingecko.com/hc/en-us/articles/4538771776153-Why-is-coin-price-different-CoinGecko-API-vs-CoinGecko-website 
        /// <summary>
        /// Static, so the fiat list is built once and shared by every instance.
        /// </summary>
        private static Dictionary<string, string> _fiatCurrencies;
        /// <summary>
        /// Subscribed ids and quote currencies are kept as sets, so a repeated subscription
        /// collapses into one entry. Nothing in this class removes them.
        /// </summary>
        private ConcurrentHashSet<string> _fromCurrencies = new ConcurrentHashSet<string>();
        private ConcurrentHashSet<string> _toCurrencies = new ConcurrentHashSet<string>();
        /// <summary>
        /// Callbacks that receive every refreshed price list; adding the same delegate again keeps
        /// a single entry.
        /// </summary>
        private ConcurrentHashSet<Func<List<CoinGecko_SimplePrice>, Task>> _simplePriceSubscribers = new ConcurrentHashSet<Func<List<CoinGecko_SimplePrice>, Task>>();
        /// <summary>
        /// Keyed by CoinGecko interval name, and each entry pairs it with an internal Interval and
        /// a Supported flag.
        /// </summary>
        public Dictionary<string, CoinGecko_Candle_Map> CandleMapping = new Dictionary<string, CoinGecko_Candle_Map>();

        public CoinGeckoMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            CandleMapping.Add("5m", new CoinGecko_Candle_Map("5m", Interval.OneMinute, false));
            CandleMapping.Add("hourly", new CoinGecko_Candle_Map("hourly", Interval.OneHour, true));
            CandleMapping.Add("daily", new CoinGecko_Candle_Map("daily", Interval.OneDay, true));
        }


        /// <summary>
        /// The requestor is initialised before any query. Coins and quote currencies load before
        /// the events fire, so listeners see filled collections. The timer starts last, with an
        /// infinite period, so it fires once until re-armed.
        /// </summary>
        public override async Task Init()
        {
            await Requestor.Init(false);
            await UpdateCoins();
            await UpdateVsCurrencies();
            InvokeExchangeCurrenciesUpdated();
            InvokeExchangeInstrumentsUpdated();
            
            _subscriptionTimer = new Timer(OnSubscriptionTimer, null, _subscriptionTimerInterval, Timeout.Infinite);
        }

        /// <summary>
        /// This is async void because Timer needs a void callback, so every exception is caught
        /// here. An uncaught one would escape on a thread-pool thread. A failure while logging is
        /// swallowed for the same reason.
        /// </summary>
        private async void OnSubscriptionTimer(object? state)
        {
            try
            {
                await RefreshSubscribedSimplePricesAndNotify();
            }
            catch (Exception e)
            {
                try
                {
                    await Logger.Error(e);
                }
                catch (Exception)
                {}
            }
        }

        /// <summary>
        /// If the check finds the monitor offline or a set empty, no request is sent. The finally
        /// block still re-arms the timer, so polling continues after early returns and errors.
        /// </summary>
        public async Task RefreshSubscribedSimplePricesAndNotify()
        {
            try
            {
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                if (_fromCurrencies.IsEmpty)
                {
                    return;
                }

                if (_toCurrencies.IsEmpty)
                {
                    return;
                }

                if (_simplePriceSubscribers.IsEmpty)
                {
                    return;
                }

                // One request covers the whole cross product: subscribing (bitcoin, usd) and
                // (ethereum, eur) asks for ids "bitcoin,ethereum" against "usd,eur", giving up to
                // four prices.
                var simplePrices = await GetAllSubscribedSimplePrices();

                // ToList takes a snapshot, so callbacks added during notification wait for the
                // next round.
                await NotifyChanges(_simplePriceSubscribers.ToList(), simplePrices); 

            }
            catch (Exception e)
            {
                await Logger.Error(e);
            }
            finally
            {
                _subscriptionTimer?.Change(_subscriptionTimerInterval, Timeout.Infinite);
            }
        }
        /// <summary>
        /// This only records the subscription and sends no request; the first prices reach the
        /// callback on the next timer tick.
        /// </summary>
        public Task SubscribeToSimplePrices(string fromCoinGeckoId, string toSymbolExchange, Func<List<CoinGecko_SimplePrice>, Task> callBack)
        {
            _fromCurrencies.Add(fromCoinGeckoId);
            _toCurrencies.Add(toSymbolExchange);
            _simplePriceSubscribers.Add(callBack);
            return Task.CompletedTask;
        }
        public async Task UpdateCoins()
        {
            var query = new QueryParameters
            {
                EndPoint = "/coins/list",
                Method = MITEVEX.Models.EngineModels.HttpMethod.Get
            };

            var coins = await Requestor.Query<List<CoinGecko_Coin>>(query);

            coins.Result.ForEach(c =>
            {
                // The response list is assumed non-null; each coin is stored under its id.
                Coins.TryAdd(c.Id, c);
            });

        }

        public async Task UpdateVsCurrencies()
        {
            var query = new QueryParameters
            {
                EndPoint = "/simple/supported_vs_currencies",
                Method = MITEVEX.Models.EngineModels.HttpMethod.Get
            };

            var vsCurrencies = await Requestor.Query<List<string>>(query);

            vsCurrencies.Result.ForEach(x =>
            {
                VsCurrencies.Add(x);
            });
        }

        /// <summary>
        /// Built lazily on first call, loading rates only if none are cached. It keeps rates whose
        /// Type is exactly "fiat", mapping rate key to display name. Later calls return the same
        /// dictionary even if rates change.
        /// </summary>
        public async Task<Dictionary<string, string>> GetFiatCurrencies()
        {
            if(_fiatCurrencies == null)
            {
                if (ExchangeRates.IsEmpty)
                {
                    await UpdateExchangeRates();
                }

                var fiatCurrencies = new Dictionary<string, string>();

                foreach (var rate in ExchangeRates)
                {
                    if(rate.Value.Type == "fiat") 
                    {
                        fiatCurrencies.Add(rate.Key, rate.Value.Name);
                    }
                }

                _fiatCurrencies = fiatCurrencies;
            }

            return _fiatCurrencies;
        }

        public async Task UpdateExchangeRates()
        {
            var query = new QueryParameters
            {
                EndPoint = "/exchange_rates",
                Method = HttpMethod.Get
            };

            var exchangeRates = await Requestor.Query<CoinGecko_ExchangeRates>(query);

            foreach (var rate in exchangeRates.Result.Rates)
            {
                // TryAdd means a second call adds new rate keys but leaves existing rate objects,
                // and their values, unchanged.
                ExchangeRates.TryAdd(rate.Key, rate.Value);
            }

        }

        public async Task<CoinGecko_SimplePrice> GetSimplePrice(string coinId, string vs_Currency)
        {
            var list = await GetSimplePrices(new List<string> { coinId }, new List<string> { vs_Currency });
            // Returns null when the API gives no price for the pair or the coin id is not in
            // Coins.
            return list.FirstOrDefault();
        }

        /// <summary>
        /// The response maps coin id to quote currency to price. Ids not in Coins are skipped.
        /// Coins loads only when empty, so an id listed after the first load is dropped.
        /// </summary>
        public async Task<List<CoinGecko_SimplePrice>> GetSimplePrices(List<string> coinIds, List<string> vs_Currencies)
        {
            if (Coins.IsEmpty)
            {
                await UpdateCoins();
            }

            string coinIdsCsv = String.Join(",", coinIds);
            string vsCurrenciesCSV = String.Join(",", vs_Currencies);

            var query = new QueryParameters
            {
                EndPoint = "/simple/price",
                Method = MITEVEX.Models.EngineModels.HttpMethod.Get
            };

            query.Parameters.Add("ids", coinIdsCsv);
            query.Parameters.Add("vs_currencies", vsCurrenciesCSV);

            var response = await Requestor.Query<Dictionary<string, Dictionary<string, decimal>>>(query);
            var simplePrices = new Dictionary<string, CoinGecko_SimplePrice>();

            foreach (var item in response.Result)
            {
                if (Coins.TryGetValue(item.Key, out CoinGecko_Coin coin))
                {
                    foreach (var price in item.Value)
                    {
                        // The key is the plain concatenation of id and currency, e.g. "bitcoin" +
                        // "usd" gives "bitcoinusd".
                        string key = coin.Id + price.Key;

                        if (!simplePrices.TryGetValue(key, out CoinGecko_SimplePrice simplePrice))
                        {
                            simplePrice = new CoinGecko_SimplePrice();
                            simplePrice.BaseCurrencyId = coin.Id;
                            simplePrice.BaseCurrencySymbol = coin.Symbol;
                            simplePrice.QuoteCurrencySymbol = price.Key;
                            simplePrices.Add(key, simplePrice);
                        }

                        simplePrice.Price = price.Value;
                    }
                }
            }

            return simplePrices.Values.ToList();
        }

        /// <summary>
        /// Each response row is [timestamp in ms, open, high, low, close]. Rows with a repeated
        /// timestamp keep the first. Volume is not set, and the result is sorted oldest first.
        /// </summary>
        public async Task<List<MITEVEX.Models.DTO.Public.MarketCandleDTO>> GetMarketCandles(string symbol, string vsCurrency, DateTime from, DateTime to, string interval)
        {
            var query = new QueryParameters
            {
                EndPoint = "/coins/" + symbol + "/ohlc",
                Method = MITEVEX.Models.EngineModels.HttpMethod.Get
            };

            query.Parameters.Add("vs_currency", vsCurrency);

            // TimeSpan.Days counts whole days only: a 36-hour range sends days=1, and a range
            // under 24 hours sends 0.
            var days = (to - from).Days;

            query.Parameters.Add("days", days);
            query.Parameters.Add("interval", interval);

            var response = await Requestor.Query<List<List<decimal>>>(query);
            var candles = new Dictionary<DateTime, MarketCandle>();

            for (int x = 0; x < response.Result.Count; x++)
            {
                MarketCandle candle = new MarketCandle();
                candle.ExchangeName = MITEVEX.WebService.Models.ExchangeName.CoinGecko;
                candle.ExchangeSite = ExchangeSite;
                candle.SymbolExchange = symbol;
                candle.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(response.Result[x][0].ParseInto<long>());
                candle.Open = response.Result[x][1].ParseInto<decimal>();
                candle.High = response.Result[x][2].ParseInto<decimal>();
                candle.Low = response.Result[x][3].ParseInto<decimal>();
                candle.Close = response.Result[x][4].ParseInto<decimal>();
                candle.Final = true;
                candles.TryAdd(candle.StartDateTimeUTC, candle);
            }

            return candles.Values.OrderBy(x => x.StartDateTimeUTC).Select(x => x.GetDTO()).ToList();
        }

        /// <summary>
        /// Prices rows are [timestamp in ms, price] and are stored as Close. Volume comes from the
        /// TotalVolumes row at the same index. Open, High and Low keep their defaults.
        /// </summary>
        public async Task<List<MITEVEX.Models.DTO.Public.MarketCandleDTO>> GetHistoricalChartData(string symbol, string vsCurrency, DateTime from, DateTime to, string interval)
        {
            var query = new QueryParameters
            {
                EndPoint = "/coins/" + symbol + "/market_chart",
                Method = MITEVEX.Models.EngineModels.HttpMethod.Get
            };

            query.Parameters.Add("vs_currency", vsCurrency);
            var days = (to - from).Days;
            query.Parameters.Add("days", days);
            query.Parameters.Add("interval", interval);

            var response = await Requestor.Query<CoinGecko_Historical_ChartData>(query);

            var candles = new Dictionary<DateTime, MarketCandle>();

            for (int x = 0; x < response.Result.Prices.Count; x++)
            {
                MarketCandle c = new MarketCandle();
                c.ExchangeName = MITEVEX.WebService.Models.ExchangeName.CoinGecko;
                c.ExchangeSite = ExchangeSite;
                c.SymbolExchange = symbol;
                c.StartDateTimeUTC = TimeUtils.DateTimeFromMilliseconds(response.Result.Prices[x][0].ParseInto<long>());
                c.Close = response.Result.Prices[x][1].ParseInto<decimal>();
                c.Volume = response.Result.TotalVolumes[x][1].ParseInto<decimal>();
                c.Final = true;
                candles.TryAdd(c.StartDateTimeUTC, c);
            }

            return candles.Values.OrderBy(x => x.StartDateTimeUTC).Select(x => x.GetDTO()).ToList();
        }

        /// <summary>
        /// Sends the current sets as they stand, so the cross-product rule above applies.
        /// </summary>
        public Task<List<CoinGecko_SimplePrice>> GetAllSubscribedSimplePrices()
        {
            return GetSimplePrices(_fromCurrencies.ToList(), _toCurrencies.ToList());
        }

        public async Task<CoinGecko_Ping> Ping()
        {
            var query = new QueryParameters
            {
                EndPoint = "/ping",
                Method = HttpMethod.Get
            };

            var response = await Requestor.Query<CoinGecko_Ping>(query);
            return response.Result;
        }

        /// <summary>
        /// The timer is set to null so the finally block in the refresh finds nothing to re-arm
        /// once disposal has begun.
        /// </summary>
        public override void Dispose()
        {
            _subscriptionTimer?.Dispose();
            _subscriptionTimer = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// One entry of the coin list; Id is the key used throughout the provider.
    /// </summary>
    public class CoinGecko_Coin
    {
        [System.Text.Json.Serialization.JsonPropertyName("id")]
        public string Id { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("symbol")]
        public string Symbol { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return $"Symbol: {Symbol}, ID: {Id}, Name: {Name}";
        }

    }
    /// <summary>
    /// Each row holds [timestamp, value] as strings, converted later with ParseInto.
    /// </summary>
    public class CoinGecko_Historical_ChartData
    {
        [System.Text.Json.Serialization.JsonPropertyName("prices")]
        public List<List<string>> Prices { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("market_caps")]
        public List<List<string>> MarketCaps { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("total_volumes")]
        public List<List<string>> TotalVolumes { get; set; }
    }

    /// <summary>
    /// Has no JSON attributes; GetSimplePrices fills it from the nested price dictionary.
    /// </summary>
    public class CoinGecko_SimplePrice
    {
        public string BaseCurrencyId { get; set; }
        public string BaseCurrencySymbol { get; set; }
        public string QuoteCurrencySymbol { get; set; }
        public decimal Price { get; set; }

        public override string ToString()
        {
            return $"{BaseCurrencySymbol}-{QuoteCurrencySymbol} = {Price}";
        }
    }

    /// <summary>
    /// Pairs a CoinGecko interval name with an internal Interval and a flag saying whether it is
    /// supported.
    /// </summary>
    public class CoinGecko_Candle_Map
    {
        public CoinGecko_Candle_Map(string coinGeckoInterval, Interval swInterval, bool supported)
        {
            CoinGeckoInterval = coinGeckoInterval;
            SWInterval = swInterval;
            Supported = supported;
        }

        public string CoinGeckoInterval { get; set; }
        public Interval SWInterval { get; set; }
        public bool Supported { get; set; }
    }

    /// <summary>
    /// The exchange-rate response's "rates" object, keyed by rate key.
    /// </summary>
    public class CoinGecko_ExchangeRates
    {
        [System.Text.Json.Serialization.JsonPropertyName("rates")]
        public Dictionary<string, CoinGecko_ExchangeRate> Rates { get; set; } = new Dictionary<string, CoinGecko_ExchangeRate>();
    }
    public class CoinGecko_ExchangeRate
    {
        [System.Text.Json.Serialization.JsonPropertyName("name")]
        public string Name { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("unit")]
        public string Unit { get; set; }

        /// <summary>
        /// Nullable, so a missing value deserialises as null instead of zero.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("value")]
        public decimal? Value { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// Holds the ping reply text.
    /// </summary>
    public class CoinGecko_Ping
    {
        [System.Text.Json.Serialization.JsonPropertyName("gecko_says")]
        public string GeckoSays { get; set; }
    }
}
