/*
 * Keeps market data for one exchange. It holds an instrument map that is refreshed by REST polling
 * and patched by a socket instruments channel. It answers REST queries for tickers, trades, open
 * interest, funding rates, candles and position tiers. Init builds two sockets that both feed
 * HandleSocketMessage, arms a refresh timer, initialises the requestor, then loads instruments and
 * connects the sockets in parallel. HandleSocketMessage routes each message by channel name to the
 * matching per-symbol callback set, and ticker messages are also merged into a cached snapshot.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using System.Threading.Channels;

namespace MITEVEX.Engine.Exchanges.OKX;

public class OKXMarketDataProvider : MarketDataProviderBase
{
    /// <summary>
    /// One-shot timer. Each tick re-arms it from its finally block, so refreshes never overlap.
    /// </summary>
    private System.Threading.Timer? _publicDataUpdateTimer = null;
    /// <summary>
    /// Carries the ticker, trade, open-interest, funding-rate, order-book and instruments channels.
    /// Its socket object also deserializes those messages in HandleSocketMessage.
    /// </summary>
    private OKXPublicBosSocket? _okxPublicBosSocket = null;
    /// <summary>
    /// Used only for candle subscriptions, and its socket object deserializes the candle messages.
    /// </summary>
    private OKXPublicBusinessBosSocket? _okxPublicBusinessBosSocket = null;

    /// <summary>
    /// Keyed by instrument id. UpdateInstruments rebuilds it in full, and the instruments channel
    /// upserts single entries into it.
    /// </summary>
    public SWConcDictionary<string, OKX_Instrument> Instruments { get; } = new SWConcDictionary<string, OKX_Instrument>();

    /// <summary>
    /// Keyed by instrument id. Each value is a set, so the same delegate registered twice for one
    /// symbol is held once.
    /// </summary>
    private SWConcDictionary<string, ConcurrentHashSet<Func<OKX_Ticker, Task>>> _tickerSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<OKX_OpenInterest, Task>>> _openInterestSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<OKX_FundingRate, Task>>> _fundingRateSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<OKX_OrderBook_Message, Task>>> _fullOrderbookSubscribers = new();
    private SWConcDictionary<string, ConcurrentHashSet<Func<OKX_Trade, Task>>> _tradeSubscribers = new();
    /// <summary>
    /// HandleSocketMessage looks up a freshly built key from SymbolExchange and
    /// ExchangeSpecificInterval. A stored key therefore matches only if this type compares by those
    /// values.
    /// </summary>
    private SWConcDictionary<ExchangeCandleSubscription, ConcurrentHashSet<Func<OKX_Candlestick_Message, Task>>> _candleSubscribers = new();

    /// <summary>
    /// Latest merged ticker per instrument id. Filled by UpdateTicker and handed to the ticker
    /// subscription helper.
    /// </summary>
    private SWConcDictionary<string, OKX_Ticker> _tickers = new SWConcDictionary<string, OKX_Ticker>();

    public OKXMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage,
        SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    public override async Task Init()
    {
        // Both sockets are given the same HandleSocketMessage callback. The channel argument is
        // the only thing that tells their messages apart.
        _okxPublicBosSocket = new OKXPublicBosSocket(
            Requestor.Key,
            Logger,
            HandleSocketMessage,
            "OKX Public BosSocket",
            "OKX Public BosSocket",
            _exchangeServicePackage,
            _sWFunnel
        );

        _okxPublicBusinessBosSocket = new OKXPublicBusinessBosSocket(
            Requestor.Key,
            Logger,
            HandleSocketMessage,
            "OKX Public Business BosSocket",
            "OKX Public Business BosSocket",
            _exchangeServicePackage,
            _sWFunnel
        );

        // Created without a due time. The Change call below schedules the first tick at 120000 ms
        // with period -1, meaning a single tick with no repeat.
        _publicDataUpdateTimer = new Timer(_publicDataUpdateTimer_Tick);
        _publicDataUpdateTimer?.Change(120 * 1000, -1); //two minutes

        // The requestor must be ready before UpdateInstruments issues its REST queries.
        await Requestor.Init(false);

        // If either task throws, Init faults here and the stability handlers below are never
        // attached.
        await Task.WhenAll(
            UpdateInstruments(),
            GetSocketsGoing()
        ).WithAggregatedExceptions();

        // Handlers are attached only after both sockets are initialised and connected.
        _okxPublicBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
        _okxPublicBusinessBosSocket.BosSocketStabilityReport += OnBosSocketStabilityReport;
    }

    /// <summary>
    /// Timer callback declared async void, so no caller can observe its exceptions. The catch below
    /// therefore keeps any exception from leaving the method.
    /// </summary>
    protected async void _publicDataUpdateTimer_Tick(object? state)
    {
        try
        {
            // While offline the refresh is skipped, but the finally block still re-arms the timer
            // for the next check.
            if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
            {
                return;
            }            

            await UpdateInstruments();
        }
        catch (Exception exception)
        {
            // A failure while logging is swallowed too, so nothing escapes the async void.
            try { await Logger.Error(exception, nameof(_publicDataUpdateTimer_Tick)); } catch (Exception) { }
        }
        finally
        {
            // After the first two-minute delay, refreshes follow one minute after each tick
            // finishes.
            _publicDataUpdateTimer?.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite); //one minute
        }
    }

    /// <summary>
    /// Builds a complete new instrument set from four sources. Swap, futures and spot are fetched
    /// by type and run in parallel with the options fetch.
    /// </summary>
    private async Task UpdateInstruments()
    {
        var newInstruments = new SWConcDictionary<string, OKX_Instrument>();

        var types = new List<OKXInstrumentType>()
        {
            OKXInstrumentType.SWAP, OKXInstrumentType.FUTURES, OKXInstrumentType.SPOT
        };

        var tasks = types.Select(d => GetInstrumentsByType(d)).ToList();
        tasks.Add(GetOptionsInstruments());

        // Every task has completed past this point, so reading t.Result below does not block.
        await Task.WhenAll(tasks).WithAggregatedExceptions();

        tasks.ForEach(t =>
        {
            t.Result.ForEach(i =>
            {
                // TryAdd keeps the first entry for a repeated id. Tasks are read in the order
                // swap, futures, spot, options.
                newInstruments.TryAdd(i.InstrumentId, i);
            });
        });

        // The get-only shared map is updated in place rather than reassigned, so existing
        // references to Instruments stay valid.
        Instruments.UpdateToOnly(newInstruments);

        // Update events are raised only after the map holds the new data.
        InvokeExchangeInstrumentsUpdated();
        InvokeExchangeCurrenciesUpdated();
    }

    /// <summary>
    /// Order matters: each socket is initialised, then connected, and only then subscribed. The
    /// public socket joins the instruments channel immediately; the business socket waits for
    /// candle subscriptions.
    /// </summary>
    private async Task GetSocketsGoing()
    {
        await _okxPublicBosSocket.Init();
        await _okxPublicBosSocket.Connect();
        await _okxPublicBosSocket.SubscribeToInstrumentsChannel();

        await _okxPublicBusinessBosSocket.Init();
        await _okxPublicBusinessBosSocket.Connect();
    }

    /// <summary>
    /// Pages backward from endDateTime in batches of 300. The last row of each batch is used as the
    /// cursor, so that row is treated as the oldest. Paging stops on an empty batch, on a repeated
    /// cursor (that batch is not added), or on a batch shorter than 300.
    /// </summary>
    public async Task<List<List<string>>> GetCandleStickHistory(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime)
    {
        List<List<string>> allKlines = new List<List<string>>();

        List<List<string>> currentBatch = [];
        long? previousLastTimestamp = null;

        do
        {
            // Fetch candlestick data
            currentBatch = await GetCandleStickHistoryRaw(symbolExchange, interval, startDateTime, endDateTime, 300);
            if (currentBatch.Count == 0)
                break;

            // Extract the timestamp
            var currentLastTimestamp = ConversionHelper.ParseInto<long>(currentBatch.Last()[0]); // First element is the timestamp

            // Avoid infinite loop if `limit` is not enforced correctly.
            if (previousLastTimestamp == currentLastTimestamp)
                break;

            // Update the endTime for the next batch
            previousLastTimestamp = currentLastTimestamp;
            // Example: a last row stamped 1700000000000 sets the next end to 1699999999999 ms, so
            // the next page starts strictly before the rows already collected.
            endDateTime = TimeUtils.DateTimeFromMilliseconds(currentLastTimestamp - 1);

            // Append the batch to all results
            allKlines.AddRange(currentBatch);
        } while (currentBatch.Count == 300); // Continue if a full batch is returned

        return allKlines;
    }


    /// <summary>
    /// Fetches a single page. Each inner list is one candle row whose index 0 holds the millisecond
    /// timestamp, which the caller parses.
    /// </summary>
    private async Task<List<List<string>>> GetCandleStickHistoryRaw(string symbolExchange, string interval, DateTime startDateTime, DateTime endDateTime, int limit)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/market/history-candles"
        };

        qp.Parameters.Add("instId", symbolExchange);
        qp.Parameters.Add("bar", interval);
        //OKX params are reversed
        qp.Parameters.Add("before", TimeUtils.MillisecondsFromDateTimeUTC(startDateTime).ToString()); 
        qp.Parameters.Add("after", TimeUtils.MillisecondsFromDateTimeUTC(endDateTime).ToString());
        qp.Parameters.Add("limit", limit.ToString());

        // Data is returned as received, with no reordering or filtering.
        var response = await Requestor.Query<OKX_QueryResponse_Base<List<List<string>>>>(qp);
        return response.Result.Data;
    }

    public async Task<List<OKX_Status>> QueryExchangeStatus()
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/system/status"
        };

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Status>>>(qp);
        return response.Result.Data;
    }

    /// <summary>
    /// Returns the first element of the response and throws when the list is empty.
    /// </summary>
    public async Task<OKX_Server_Time> GetServerTime()
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/time"
        };

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Server_Time>>>(qp);
        if (response.Result.Data.Count < 1)
        {
            throw new Exception("Could not retrieve UTC time for OKX.");
        }

        return response.Result.Data[0];
    }

    /// <summary>
    /// One query per instrument type. UpdateInstruments passes swap, futures and spot here.
    /// </summary>
    private async Task<List<OKX_Instrument>> GetInstrumentsByType(OKXInstrumentType type)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/instruments"
        };

        qp.Parameters.Add("instType", type.ToString());

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Instrument>>>(qp);

        return response.Result.Data;
    }

    /// <summary>
    /// Narrows the instrument query to one underlying. Options are gathered this way, one
    /// underlying at a time.
    /// </summary>
    private async Task<List<OKX_Instrument>> GetInstrumentsByTypeAndUnderlying(
        OKXInstrumentType derivativeInstType,
        string underlying)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/instruments"
        };

        qp.Parameters.Add("instType", derivativeInstType.ToString());
        qp.Parameters.Add("uly", underlying.ToString());

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Instrument>>>(qp);

        return response.Result.Data;
    }

    /// <summary>
    /// Queries run one underlying after another, and each iteration is padded to about 101 ms.
    /// Example: a 40 ms request is followed by a 61 ms delay; a request of 100 ms or longer gets no
    /// delay.
    /// </summary>
    private async Task<List<OKX_Instrument>> GetOptionsInstruments()
    {
        var instruments = new List<OKX_Instrument>();
        var underlyings = await GetUnderlying(OKXInstrumentType.OPTION);

        foreach (var underlying in underlyings)
        {
            var start = SWDateTime.UTCNow;
            instruments.AddRange(await GetInstrumentsByTypeAndUnderlying(OKXInstrumentType.OPTION, underlying));
            var end = SWDateTime.UTCNow;
            var difference = Convert.ToInt32((end - start).TotalMilliseconds);

            if (difference < 100)
                await Task.Delay(101 - difference);
        }
        return instruments;
    }

    /// <summary>
    /// Only the first inner list of Data is used. An empty Data yields an empty list, in which case
    /// no option instruments are loaded.
    /// </summary>
    private async Task<List<string>> GetUnderlying(OKXInstrumentType instType)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/underlying"
        };

        qp.Parameters.Add("instType", instType.ToString());

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<List<string>>>>(qp);

        if (response.Result.Data.Count > 0)
            return response.Result.Data[0];

        return new List<string>();
    }
    /// <summary>
    /// Returns every ticker of the given instrument type in one call.
    /// </summary>
    public async Task<List<OKX_Ticker>> GetTickers(OKXInstrumentType okxInstrumentType)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/market/tickers"
        };

        qp.Parameters.Add("instType", okxInstrumentType.ToString());

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Ticker>>>(qp);
        return response.Result.Data;
    }



    /// <summary>
    /// The symbol must already be in Instruments, or this throws, because its instrument type is
    /// needed for the query. All tickers of that type are fetched and the matching one is picked.
    /// </summary>
    public async Task<OKX_Ticker> GetLatestTicker(string symbolExchange)
    {
        if (!Instruments.TryGetValue(symbolExchange, out var instrument))
        {
            throw new Exception($"Could not retrieve Instrument from symbolExchange {symbolExchange} on Exchange {Requestor.Key.ExchangeName.ToString()}");
        }

        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/market/tickers"
        };

        qp.Parameters.Add("instType", instrument.InstrumentType);

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Ticker>>>(qp);

        // A missing match returns an empty ticker object instead of null.
        return response.Result.Data.Where(i => i.InstId == symbolExchange).FirstOrDefault() ?? new OKX_Ticker();
    }

    public async Task<OKX_Trade> GetLatestTrade(string symbolExchange)
    {

        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/market/trades"
        };

        qp.Parameters.Add("instId", symbolExchange);
        // A limit of 1 asks for only the latest trade. An empty result yields an empty trade
        // object.
        qp.Parameters.Add("limit", "1");

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Trade>>>(qp);

        return response.Result.Data.FirstOrDefault() ?? new OKX_Trade();
    }

    public async Task<OKX_OpenInterest> GetOpenInterest(string symbolExchange)
    {
        // Same precondition as GetLatestTicker: the symbol's instrument type must be known
        // locally, or this throws.
        if (!Instruments.TryGetValue(symbolExchange, out var instrument))
        {
            throw new Exception($"Could not retrieve Instrument from symbolExchange {symbolExchange} on Exchange {Requestor.Key.ExchangeName.ToString()}");
        }

        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/open-interest"
        };

        qp.Parameters.Add("instType", instrument.InstrumentType);
        qp.Parameters.Add("instId", symbolExchange);

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_OpenInterest>>>(qp);

        return response.Result.Data.FirstOrDefault() ?? new OKX_OpenInterest();
    }

    /// <summary>
    /// Pages backward through funding history 400 rows at a time. The before bound stays fixed at
    /// startTime while after moves to one millisecond below the oldest FundingTime seen. Example:
    /// an oldest FundingTime of 1700000000000 sets the next after to 1699999999999. Paging stops on
    /// an empty page or one shorter than 400.
    /// </summary>
    public async Task<List<OKX_FundingRateHistory>> GetFundingRateHistory(string symbolExchange, DateTime startTime, DateTime endTime)
    {
        long lastEndTime = TimeUtils.MillisecondsFromDateTimeUTC(endTime);

        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/funding-rate-history"
        };

        qp.Parameters.Add("instId", symbolExchange);
        //OKX params are reversed
        qp.Parameters.Add("before", TimeUtils.MillisecondsFromDateTimeUTC(startTime));
        qp.Parameters.Add("limit", 400);

        var fullhistory = new List<OKX_FundingRateHistory>();
        var history = new List<OKX_FundingRateHistory>();
        do
        {
            // AddOrOverride replaces the previous cursor value rather than adding a second
            // parameter.
            qp.Parameters.AddOrOverride("after", lastEndTime);
            var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_FundingRateHistory>>>(qp);
            history = response.Result.Data;

            if (history.Count == 0)
            {
                break;
            }

            fullhistory.AddRange(history);
            lastEndTime = history.Min(x => x.FundingTime) - 1;

        } while (history.Count == 400);

        return fullhistory;

    }

    public async Task<OKX_FundingRate> GetFundingRate(string symbolExchange)
    {
        QueryParameters qp = new()
        {
            EndPoint = "/api/v5/public/funding-rate"
        };

        qp.Parameters.Add("instId", symbolExchange);

        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_FundingRate>>>(qp);

        return response.Result.Data.FirstOrDefault() ?? new OKX_FundingRate();
    }

    /// <summary>
    /// All symbols go into a single instFamily value joined by commas. A null Data is returned as
    /// an empty list.
    /// </summary>
    public async Task<List<OKX_Position_Tiers>> GetPositionTiers(List<string> symbols, decimal tier, string instrumentType, string marginMode)
    {
        List<OKX_Position_Tiers> tierInfo = new List<OKX_Position_Tiers>();

        QueryParameters qp = new QueryParameters()
        {
            Method = MITEVEX.Models.EngineModels.HttpMethod.GET,
            EndPoint = "/api/v5/public/position-tiers",
        };

        qp.Parameters.Add("instType", instrumentType);
        qp.Parameters.Add("tdMode", marginMode);
        qp.Parameters.Add("instFamily", string.Join(",", symbols));
        qp.Parameters.Add("tier", tier);


        var response = await Requestor.Query<OKX_QueryResponse_Base<List<OKX_Position_Tiers>>>(qp);

        return response.Result.Data ?? new List<OKX_Position_Tiers>();
    }

    public async Task SubscribeToTicker(SWSubscribeType subscribeType, string symbolExchange, Func<OKX_Ticker, Task> callBack)
    {
        // Ticker is the only topic that also passes the _tickers cache to the shared subscription
        // helper.
        await SubscribeToMarketDataTopic<OKX_Ticker>(_tickerSubscribers, subscribeType, symbolExchange, callBack, _okxPublicBosSocket.SubscribeToTickerFeed, GetLatestTicker, _tickers);

    }

    public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange, Func<OKX_Trade, Task> callBack)
    {
        await SubscribeToMarketDataTopic<OKX_Trade>(_tradeSubscribers, subscribeType, symbolExchange, callBack, _okxPublicBosSocket.SubscribeToTradeFeed, GetLatestTrade);
    }

    public async Task SubscribeToOpenInterest(SWSubscribeType subscribeType, string symbolExchange, Func<OKX_OpenInterest, Task> callBack)
    {
        await SubscribeToMarketDataTopic<OKX_OpenInterest>(_openInterestSubscribers, subscribeType, symbolExchange, callBack, _okxPublicBosSocket.SubscribeToOpenInterest, GetOpenInterest);
    }

    public async Task SubscribeToFundingRates(SWSubscribeType subscribeType, string symbolExchange, Func<OKX_FundingRate, Task> callBack)
    {
        await SubscribeToMarketDataTopic<OKX_FundingRate>(_fundingRateSubscribers, subscribeType, symbolExchange, callBack, _okxPublicBosSocket.SubscribeToFundingRates, GetFundingRate);
    }

    public async Task SubscribeToOrderbook(SWSubscribeType subscribeType, string symbolExchange, Func<OKX_OrderBook_Message, Task> callBack)
    {
        // No REST fetch function is passed here, so order-book data reaches subscribers only
        // through the socket.
        await SubscribeToMarketDataTopic<OKX_OrderBook_Message>(_fullOrderbookSubscribers, subscribeType, symbolExchange, callBack, _okxPublicBosSocket.SubscribeToOrderbook);
    }

    public async Task SubscribeToMarketCandles(SWSubscribeType subscribeType, ExchangeCandleSubscription exchangeCandleSubscription, Func<OKX_Candlestick_Message, Task> callBack)
    {
        // Candles use the business socket and a separate base helper keyed by
        // ExchangeCandleSubscription rather than by symbol.
        await SubscribeToMarketCandles<OKX_Candlestick_Message>(_candleSubscribers, subscribeType, exchangeCandleSubscription, callBack, _okxPublicBusinessBosSocket.SubscribeToCandles);
    }
    
    /// <summary>
    /// Dispatches one socket message by channel. Within a message, items are handled in order and
    /// each item's callbacks are awaited before the next item.
    /// </summary>
    public async Task HandleSocketMessage(string channel, string message)
    {
        switch (channel)
        {
            case "tickers":
                var tickerResponse = _okxPublicBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_Ticker>>>(message);

                foreach (var ticker in tickerResponse.Data)
                {

                    // The cache is merged before subscribers are called, but subscribers receive
                    // the incoming ticker rather than the merged one.
                    UpdateTicker(ticker);

                    if (_tickerSubscribers.TryGetValue(ticker.InstId, out var tickerSubscribers))
                    {
                        // Copying the set to a list means subscriptions added or removed while
                        // callbacks run do not change this pass.
                        var tasks = tickerSubscribers.ToList();
                        await NotifyChanged(tasks, ticker);
                    }
                }
                break;
            case "trades":
                var tradeResponse = _okxPublicBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_Trade>>>(message);

                foreach (var trade in tradeResponse.Data)
                {
                    if (_tradeSubscribers.TryGetValue(trade.InstrumentId, out var tradesSubscribers))
                    {
                        var tasks = tradesSubscribers.ToList();
                        await NotifyChanged(tasks, trade);
                    }
                }
                break;
            case "open-interest":
                var openInterestResponse = _okxPublicBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_OpenInterest>>>(message);

                foreach (var openInterest in openInterestResponse.Data)
                {
                    if (_openInterestSubscribers.TryGetValue(openInterest.InstrumentId, out var openInterestSubscribers))
                    {
                        var tasks = openInterestSubscribers.ToList();
                        await NotifyChanged(tasks, openInterest);
                    }
                }
                break;
            case "funding-rate":
                var fundingRateResponse = _okxPublicBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_FundingRate>>>(message);

                foreach (var fundingRate in fundingRateResponse.Data)
                {
                    if (_fundingRateSubscribers.TryGetValue(fundingRate.InstrumentId, out var fundingRateSubscribers))
                    {
                        var tasks = fundingRateSubscribers.ToList();
                        await NotifyChanged(tasks, fundingRate);
                    }
                }
                break;
            case "instruments":
                var instrumentsResponse = _okxPublicBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_Instrument>>>(message);

                foreach (var instrument in instrumentsResponse.Data)
                {
                    // Entries are upserted but never removed here. Removal happens only through
                    // the full rebuild in UpdateInstruments.
                    Instruments[instrument.InstrumentId] = instrument;
                }

                InvokeExchangeInstrumentsUpdated();
                InvokeExchangeCurrenciesUpdated();
                break;
            case "books":
                var orderBookResponse = _okxPublicBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<OKX_OrderBook_Message>>>(message);
                // Only the first book in Data is used. Action and InstrumentId are copied onto it
                // from the message envelope.
                var orderBook = orderBookResponse.Data.FirstOrDefault();
                orderBook.Action = orderBookResponse.Action;
                orderBook.InstrumentId = orderBookResponse.Argument.InstrumentId;
                if (_fullOrderbookSubscribers.TryGetValue(orderBook.InstrumentId, out var fullOrderbookSubscribers))
                {
                    var tasks = fullOrderbookSubscribers.ToList();
                    await NotifyChanged(tasks, orderBook);
                }
                break;
            default:
                // Candle channel names begin with "candle", so [6..] keeps the suffix after those
                // six characters; for example "candle1m" gives "1m".
                if (channel != null && channel.StartsWith("candle"))
                {
                    // Candle payloads are raw string rows and are deserialized by the business
                    // socket.
                    var candleResponse = _okxPublicBusinessBosSocket.DeserializeObject<OKX_WebSocket_Response_Base_WithData<List<List<string>>>>(message);
                    var symbol = candleResponse.Argument.InstrumentId;
                    var intervalInMs = candleResponse.Argument.Channel[6..];
                    var candleStickData = new OKX_Candlestick_Message { InstrumentId = symbol, Candlesticks = candleResponse.Data, Interval = intervalInMs };
                    var exchangeCandleSubscription = new ExchangeCandleSubscription { SymbolExchange = symbol, ExchangeSpecificInterval = intervalInMs };
                    if (_candleSubscribers.TryGetValue(exchangeCandleSubscription, out var candleSubs))
                    {
                        var tasks = candleSubs.ToList();
                        await NotifyChanged(tasks, candleStickData);
                    }
                }
                else
                {
                    // Any other channel, including a null one, is reported through the log-once
                    // warning.
                    await Logger.LogWarningMessageOnce($"{ExchangeName} received unhandled message from channel: '{channel}'. ", message);
                }
                break;
        }
    }

    /// <summary>
    /// The first ticker seen for an instrument is stored as it arrives. Later tickers overwrite
    /// only the fields they carry, while TimeStamp is always replaced even when empty.
    /// </summary>
    private void UpdateTicker(OKX_Ticker newTicker)
    {

        if (!_tickers.TryGetValue(newTicker.InstId, out var ticker))
        {
            _tickers.TryAdd(newTicker.InstId, newTicker);
            return;

        }


        ticker.Last = newTicker.Last ?? ticker.Last;
        ticker.LastSz = newTicker.LastSz ?? ticker.LastSz;
        ticker.AskPx = newTicker.AskPx ?? ticker.AskPx;
        ticker.AskSz = newTicker.AskSz ?? ticker.AskSz;
        ticker.BidPx = newTicker.BidPx ?? ticker.BidPx;
        ticker.BidSz = newTicker.BidSz ?? ticker.BidSz;
        ticker.Open24h = newTicker.Open24h ?? ticker.Open24h;
        ticker.High24h = newTicker.High24h ?? ticker.High24h;
        ticker.Low24h = newTicker.Low24h ?? ticker.Low24h;
        ticker.VolCcy24h = newTicker.VolCcy24h ?? ticker.VolCcy24h;
        ticker.Vol24h = newTicker.Vol24h ?? ticker.Vol24h;
        ticker.TimeStamp = newTicker.TimeStamp;
        ticker.SodUtc0 = newTicker.SodUtc0 ?? ticker.SodUtc0;
        ticker.SodUtc8 = newTicker.SodUtc8 ?? ticker.SodUtc8;
    }

    /// <summary>
    /// Unsubscribes and resubscribes the order-book channel directly on the socket. The subscriber
    /// dictionary is not touched, so registered callbacks stay and receive what the renewed
    /// subscription sends.
    /// </summary>
    public async Task RefreshFullOrderBook(string symbolExchange)
    {

        await _okxPublicBosSocket.SubscribeToOrderbook(SWSubscribeType.UnSubscribe, symbolExchange);
        await Logger.Warn("Refreshing OKX FullOrderBook for symbolExchange " + symbolExchange);
        await _okxPublicBosSocket.SubscribeToOrderbook(SWSubscribeType.Subscribe, symbolExchange);

    }

    public override void Dispose()
    {

        // Setting the timer to null lets a tick already running skip its re-arm through the
        // null-conditional Change.
        _publicDataUpdateTimer?.Dispose();
        _publicDataUpdateTimer = null;

        if (_okxPublicBosSocket != null)
        {
            // The stability handler is detached before each socket is disposed, and the base class
            // is disposed last.
            _okxPublicBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _okxPublicBosSocket.Dispose();
        }

        if (_okxPublicBusinessBosSocket != null)
        {
            _okxPublicBusinessBosSocket.BosSocketStabilityReport -= OnBosSocketStabilityReport;
            _okxPublicBusinessBosSocket.Dispose();
        }

        base.Dispose();
    }
}
