/*
 * Exchange data source identified by Id, exchange name and site, with async Init for setup. It
 * serves currencies, instruments, converter prices, candle history, historical funding rates and
 * prices. Callers can subscribe to or unsubscribe from BBO, full order book snapshots and deltas,
 * candles, prices, trade metadata, trades and its own info. Lookups come either as synchronous Try
 * methods with out values or as async Get methods, and every callback is an async Func.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;

public interface IBob : IDisposable
{
    int Id { get; }
    ExchangeName ExchangeName { get; }
    ExchangeSite ExchangeSite { get; }
    Task Init();
    List<SWCurrencyDTO> GetSWCurrencies();
    /// <summary>
    /// Looks up by the MITEVEX currency name; the next method looks up by the exchange's own name.
    /// </summary>
    bool TryGetSWCurrency(string currencySW, out SWCurrencyDTO swCurrency);
    bool TryGetSWCurrencyFromExchangeCurrency(string exchangeCurrency, out SWCurrencyDTO swCurrency);
    void SubscribeToSWCurrenciesDeltas(SWSubscribeType subscribeType, Func<SWCurrencyNotification, Task> swInstruments);
    List<SWInstrumentDTO> GetSWInstruments();
    bool TryGetSWInstrument(string symbolSW, out SWInstrumentDTO swInstrument);
    void SubscribeToSWInstrumentDeltas(SWSubscribeType subscribeType, Func<SWInstrumentsNotification, Task> swInstruments);
    /// <summary>
    /// Takes an ISWInstrument object rather than a symbol string, unlike the other lookups here.
    /// </summary>
    List<Interval> GetSupportedCandleIntervals(ISWInstrument instrument);
    bool TryGetCurrencyConverterPrice(string symbolSW, out CurrencyConverterPriceDTO ccPrice);
    /// <summary>
    /// Async even though it has the Try prefix, and it returns the list itself instead of a bool.
    /// </summary>
    Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping();
    Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolsSW);
    /// <summary>
    /// Both bounds are DateTime values in UTC, as their parameter names state.
    /// </summary>
    Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTimeUtc, DateTime endDateTimeUtc);
    Task<List<SWHistoricalFundingRateDTO>> GetHistoricalFundingRates(string symbolSW, DateTime startDateTimeUTC, DateTime endDateTimeUTC);
    bool TryGetSWPrice(string symbolSW, out SWPriceDTO swPrice);
    Task SubscribeToSWBBO(SWSubscribeType subscribeType, string symbolSW, Func<BBODTO, Task> callBack, int timeIntervalMilliseconds = 0);
    Task SubscribeToSWFullOrderBook(SWSubscribeType subscribeType, string symbolSW, SWOrderBookSubscription swOrderBookSubscription);
    Task SubscribeToSWMarketCandles(SWSubscribeType subscribeType, SWCandleSubscription swCandleSubscription, Func<MarketCandleDTO, Task> callBack);
    Task SubscribeToSWFullOrderBookDeltas(SWSubscribeType subscribeType, string symbolSW, SWOrderBookDeltasSubscription swOrderBookSubscription);
    Task SubscribeToSWPrices(SWSubscribeType subscribeType, string symbolSW, Func<SWPriceDTO, Task> callBack, int timeIntervalMilliseconds = 0);
    Task SubscribeToSWTradeMetadata(SWSubscribeType subscribeType, string symbolSW, Func<SWTradeMetadatumDTO, Task> callBack, int timeIntervalMilliseconds = 0);
    Task SubscribeToSWTrades(SWSubscribeType subscribeType, string symbolSW, Func<SWTradeDTO, Task> callBack);
    Task SubscribeToBobInfo(SWSubscribeType subscribeType, Func<BobInfoDTO, Task> callback);
    List<SWSubscription> GetSWSubscriptions();
    /// <summary>
    /// The overload takes any object as invocationTargetClass, while the parameterless overload
    /// takes no filter.
    /// </summary>
    List<SWSubscription> GetSWSubscriptions(object invocationTargetClass);
    /// <summary>
    /// IDisposable already declares Dispose, so one public Dispose method in the class satisfies
    /// both interfaces.
    /// </summary>
    void Dispose();

}
