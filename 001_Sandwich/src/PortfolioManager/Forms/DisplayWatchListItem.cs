/*
 * Builds the user's watch list from the favourites in user settings and keeps each row's prices,
 * 24-hour trade metadata and instrument data current from live subscriptions. WatchListDOM is a
 * lazily created single instance. It passes favourite lists, prices, trade metadata and instrument
 * deltas through buffers whose handlers apply them to DisplayWatchListItem rows, keyed by an int
 * derived from exchange name and symbol. Reconciling favourites adds and subscribes new rows,
 * removes and unsubscribes dropped ones, then publishes the row list. The update handlers raise a
 * display-list update only when some field actually changed.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using System.Data.Common;
using System.Reflection;

namespace Sandwich.PortfolioManager.Forms;

/// <summary>
/// Wraps an instrument so watch-list rows can expose and sort it; ordering is by SymbolExchange.
/// </summary>
public record DisplayInstrument : SWInstrumentDTO, IComparable
{
    public DisplayInstrument(SWInstrumentDTO instrument) : base(instrument)
    {

    }

    /// <summary>
    /// Recomputed from GetInstrumentKindSW on every read rather than stored.
    /// </summary>
    public InstrumentKindSW InstrumentKindSW { get { return this.GetInstrumentKindSW(); } }

    /// <summary>
    /// Null sorts before this instance (returns 1), a non-DisplayInstrument argument throws, and
    /// otherwise the result is the SymbolExchange comparison.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
        {
            return 1;
        }

        // The as-cast yields null for any other type, such as a plain SWInstrumentDTO, so the
        // pattern fails and the exception is thrown.
        if (!((obj as DisplayInstrument) is DisplayInstrument displayInstrument))
        {
            throw new ArgumentException("Object is not of type DisplayInstrumnet");
        }

        return this.SymbolExchange.CompareTo(displayInstrument.SymbolExchange);
    }
}
/// <summary>
/// One watch-list row: copies a favourite's identity fields and holds live values that WatchListDOM
/// writes in place.
/// </summary>
public class DisplayWatchListItem : FavouriteSymbol, IAggregator<DisplayWatchListItem>, IDisplayObject<FavouriteSymbol>
{
    /// <summary>
    /// Set only by the FavouriteSymbol constructor; with the parameterless constructor it stays
    /// null, and the currency properties below then return null.
    /// </summary>
    private DisplayInstrument _displayInstrumnet;

    /// <summary>
    /// A fresh Guid per instance, so rows rebuilt after a reload get new IDs.
    /// </summary>
    public Guid ID { get; } = Guid.NewGuid();

    public List<string> LastUpdatedProperties { get; } = new List<string>();

    public DateTime UpdateDateTime { get; set; } = DateTime.Now;
    public bool Fav { get; set; } = true;

    public DisplayWatchListItem() { }
    /// <summary>
    /// favouriteSymbol.Instrument is dereferenced here, so it must be non-null; for example, a
    /// FundingIntervalInMinutes of 480 gives FundingIntervalInHours 8.
    /// </summary>
    public DisplayWatchListItem(FavouriteSymbol favouriteSymbol)
    {
        var _minutesInHour = 60;
        this.BaseCurrency = favouriteSymbol.BaseCurrency;
        this.SymbolSW = favouriteSymbol.SymbolSW;
        this.SymbolExchange = favouriteSymbol.SymbolExchange;
        this.ExchangeName = favouriteSymbol.ExchangeName;
        this.ExchangeSite = favouriteSymbol.ExchangeSite;
        this.Instrument = favouriteSymbol.Instrument;
        this.FundingIntervalInHours = (int?)(favouriteSymbol.Instrument.FundingIntervalInMinutes / _minutesInHour);
        _displayInstrumnet = new DisplayInstrument(favouriteSymbol.Instrument);
    }

    public int CustomOrderIndex { get; set; }

    #region Instrument
    /// <summary>
    /// These read through Instrument on each access, so in-place instrument updates from the deltas
    /// handler show up without touching the row.
    /// </summary>
    public string QuoteCurrency { get { return Instrument.QuoteCurrency; } }
    public DisplayInstrument DisplayInstrumnet { get { return _displayInstrumnet; } }
    
    public InstrumentKind InstrumentKind { get { return Instrument.InstrumentKind; } }
    public string Underlying { get { return Instrument.SWDisplayBaseCurrency; } }
    #endregion

    #region Prices
    public decimal? LastPrice { get; set; } = null;
    public decimal? MarkPrice { get; set; } = null;
    public decimal? IndexPrice { get; set; } = null;
    public decimal? PreviousLastPrice { get; set; } = null;
    #endregion

    #region Trade Metadata
    public decimal? Change24Hr { get; set; } = null;
    /// <summary>
    /// Both currency labels come from the wrapped instrument's default quantity currency, which is
    /// the unit of the DefaultCurrency values.
    /// </summary>
    public string? Volume24HrCurrency { get { return _displayInstrumnet?.GetDefaultQuantityCurrency();}}
    public decimal? Volume24HrDefaultCurrency { get; set; } = null;

    /// <summary>
    /// Filled by the trade-metadata handler by converting the 24-hour volume into UserCurrency.
    /// </summary>
    public decimal? Volume24HrUserCurrency { get; set; } = null;
    /// <summary>
    /// Read live from settings, so this label can change before Volume24HrUserCurrency is
    /// recalculated on the next metadata message.
    /// </summary>
    public string UserCurrency { get { return UserSettings.Instance.UserBaseCurrency; } }

    public decimal? High24Hr { get; set; } = null;
    public decimal? Low24Hr { get; set; } = null;

    public decimal? OpenInterestDefaultCurrency { get; set; } = null;
    public string? OpenInterestCurrency { get 
        {   if (_displayInstrumnet != null) { 
                return _displayInstrumnet.GetDefaultQuantityCurrency();
            } 
            return null;
        } }

    public decimal? FundingRate { get; set; } = null;
    public DateTime? FundingTime { get; set; } = null;
    public decimal? FundingAPR { get; set; } = null;
    public int? FundingIntervalInHours { get; set; }
    #endregion

    public object Trade { get ; set; }

    #region IAggregator
    /// <summary>
    /// Contains always throws and Update does nothing; rows change only through WatchListDOM's
    /// handlers.
    /// </summary>
    public bool Contains(FavouriteSymbol sw_object)
    {
        throw new NotSupportedException();
    }

    public void Update(FavouriteSymbol s)
    {
        
    }

    /// <summary>
    /// Only string, bool and enum properties aggregate: if every row holds the same value it is
    /// returned, otherwise null. For example, rows with ExchangeName "A" and "A" give "A", while
    /// "A" and "B" give null. Other types, including the nullable decimals, and an empty list
    /// always give null.
    /// </summary>
    public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayWatchListItem> values)
    {
        var propName = property.Name;
        if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
        {
            var dist = values.Select(x => property.GetValue(x)).Distinct().ToList();
            if (dist.Count == 1)
            {
                return dist.Single();
            }
        }
        return null;
    }
    #endregion
}

/// <summary>
/// Owns the watch-list rows and the subscriptions that feed them.
/// </summary>
public class WatchListDOM : DisplayObjectManager<DisplayWatchListItem>
{
    /// <summary>
    /// Guards creation of the single instance.
    /// </summary>
    private static SemaphoreSlim _creationSemaphore = new(1);
    private SWBuffer<List<FavouriteSymbol>> _watchListFavouriteBuffer;
    private SWBuffer<SWPriceDTO> _watchListPriceBuffer;
    private SWBuffer<SWTradeMetadatumDTO> _watchListTradeMetaDataBuffer;
    private SWBuffer<List<SWInstrumentDTO>> _SWInstrumentsUpdatedBuffer;

    private static WatchListDOM _instance;
    public static WatchListDOM Instance
    {
        get
        {
            // Every read of Instance waits on the semaphore, even after creation. If the
            // constructor throws, null is returned and _instance stays null, so the next read
            // tries again.
            _creationSemaphore.Wait();
            try
            {
                if (_instance == null)
                {
                    _instance = new WatchListDOM();
                }
                return _instance;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                _creationSemaphore.Release();
            }
        }
    }

    /// <summary>
    /// Rows keyed by CreateHash. _bobs records which subscription source each row used, so that
    /// removal can unsubscribe from the same one.
    /// </summary>
    private SWConcDictionary<int, DisplayWatchListItem> _watchListItems = new();
    private static SemaphoreSlim _semaphore = new(1);
    private SWConcDictionary<DisplayWatchListItem, MITEVEX.Models.Interfaces.IBob> _bobs = new();
    /// <summary>
    /// The buffers must exist before the initial favourites are enqueued, because that enqueue and
    /// the handlers it triggers use them. The enqueue is not awaited here.
    /// </summary>
    private WatchListDOM()
    {
        _watchListFavouriteBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<List<FavouriteSymbol>>(UpdateWatchListFromFavourites, 0, "DOM_WatchList-FavouriteBuffer");
        _watchListPriceBuffer = WinFormsServiceProvider.BufferManager
                .CreateChannelPerKeyBuffer<SWPriceDTO>(Prices_BufferMethod, 0, GetKeyFromPrice, "DOM_WatchList-PriceBuffer");
        _watchListTradeMetaDataBuffer = WinFormsServiceProvider.BufferManager
                .CreateChannelPerKeyBuffer<SWTradeMetadatumDTO>(TradeMetaDatum_BufferMethod, 0, GetKeyFromTradeMetadatum, "DOM_WatchList-TradeMetaDatumBuffer");
        _SWInstrumentsUpdatedBuffer = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<List<SWInstrumentDTO>>(SWInstrumentDeltas_BufferMethod, "DOM_Watchlist-SWInstrumentsUpdatedBuffer");
        _watchListFavouriteBuffer.Enqueue(UserSettings.Instance.TradeSettings.Favourites.ToList());
        UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;


        WinFormsServiceProvider.SubWay.SubscribeToReloadAllProgress(SWSubscribeType.Subscribe, Instance_OnReloadAll);
    }

    /// <summary>
    /// Per-key buffer keys include ExchangeSite, unlike the int row keys.
    /// </summary>
    private string GetKeyFromPrice(SWPriceDTO price)
    {
        return $"{price.ExchangeName}|{price.ExchangeSite}|{price.SymbolSW}";
    }

    private string GetKeyFromTradeMetadatum(SWTradeMetadatumDTO swTradeMetadatum)
    {
        return $"{swTradeMetadatum.ExchangeName}|{swTradeMetadatum.ExchangeSite}|{swTradeMetadatum.SymbolSW}";
    }

    /// <summary>
    /// The row and source maps are cleared without unsubscribing. Every favourite in the
    /// re-enqueued list is then treated as new and subscribed again.
    /// </summary>
    private async Task Instance_OnReloadAll(ReloadAllDTO e)
    {
        try
        {
            _watchListItems.Clear();
            _bobs.Clear();
            await _watchListFavouriteBuffer.Enqueue(UserSettings.Instance.TradeSettings.Favourites.ToList());
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error(ex);
        }
    }

    /// <summary>
    /// An async void event handler, so every exception is caught here; a failure while logging is
    /// also swallowed, so it never escapes to the settings event.
    /// </summary>
    private async void Instance_OnSettingsChanged(object sender, EventArgs e)
    {
        try
        {
            await _watchListFavouriteBuffer.Enqueue(UserSettings.Instance.TradeSettings.Favourites.ToList());

        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error(ex); }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Reconciles rows with a favourites list. Keys that exist now but are not produced by any
    /// favourite are deleted; keys with no row are added. For example, with rows {A, B} and
    /// favourites [B, C], C is added, A is removed and B is left untouched. A null list changes
    /// nothing.
    /// </summary>
    private async Task UpdateWatchListFromFavourites(List<FavouriteSymbol> favs)
    {
        try
        {
            if (favs == null)
            {
                return;
            }

            List<int> keysToDelete = _watchListItems.Keys.ToList();
            List<Task> tasks = new List<Task>();

            foreach(var favourite in favs)
            {
                int hash = CreateHash(favourite);
                // Removing each seen key leaves keysToDelete holding only rows that are no longer
                // favourites.
                keysToDelete.Remove(hash);
                if (!_watchListItems.ContainsKey(hash))
                {
                    var watchItem = new DisplayWatchListItem(favourite);
                    _watchListItems.TryAdd(hash, watchItem);
                    // Subscription runs in the background, so the list is published without
                    // waiting. A new row appears with null prices until the first callbacks
                    // arrive.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            var bob = await WinFormsServiceProvider.SubWay.GetBob(favourite.ExchangeName, favourite.ExchangeSite, true);
                            // The source is stored per row only after GetBob completes; removal
                            // relies on this entry to unsubscribe.
                            _bobs.TryAdd(watchItem, bob);
                            await bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, favourite.SymbolSW, CallBack_Prices);
                            await bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, favourite.SymbolSW, CallBack_TradeMetaDatum);
                            bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.Subscribe, CallBack_SWInstrumentsDeltas);
                        }
                        catch (Exception ex)
                        {
                            try { await WinFormsServiceProvider.Logger.Error(ex); }
                            catch (Exception) { }
                        }
                    });
                }
            }
            // Unsubscribes with the same symbol and callbacks used when subscribing, so the source
            // can match the earlier subscription.
            foreach(var key in keysToDelete)
            {
                if (_watchListItems.TryRemove(key, out var deletedItem))
                {
                    if (deletedItem is null) { continue; }
                    if (_bobs.TryRemove(deletedItem, out var deletedBob))
                    {
                        if(deletedBob is null) { continue; }
                        try
                        {
                            await deletedBob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, deletedItem.SymbolSW, CallBack_Prices);
                            await deletedBob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, deletedItem.SymbolSW, CallBack_TradeMetaDatum);
                            deletedBob.SubscribeToSWInstrumentDeltas(SWSubscribeType.UnSubscribe, CallBack_SWInstrumentsDeltas);
                        }
                        catch (Exception ex)
                        {
                            await WinFormsServiceProvider.Logger.Error(ex);
                        }
                    }
                    deletedBob = null;
                }
                deletedItem = null;
            }

            // Publishes a snapshot of the current rows; later price and metadata changes mutate
            // these same objects and only raise the update event.
            SetDisplayList(_watchListItems.Select(x => x.Value).ToList());

            await RaiseDisplayListUpdated(this);
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error(ex);
        }
    }
    /// <summary>
    /// Passes only the added or updated instruments on to the buffer.
    /// </summary>
    private async Task CallBack_SWInstrumentsDeltas(SWInstrumentsNotification notification)
    {
        await _SWInstrumentsUpdatedBuffer.Enqueue(notification.AddedOrUpdated);
    }
    /// <summary>
    /// Matches instruments to rows with the same exchange-and-symbol formula as the row keys, then
    /// updates the row's Instrument in place. No display update is raised here.
    /// </summary>
    private async Task SWInstrumentDeltas_BufferMethod(List<SWInstrumentDTO> list)
    {
        foreach (var instrument in list)
        {
            var konst = CreateHashFromSWInstrument(instrument);
            if (_watchListItems.TryGetValue(konst, out var item))
            {
                SWModelsDTOPublicExtensions.Update(item.Instrument, instrument);
            }
        }
    }

    private Task CallBack_Prices(SWPriceDTO price)
    {
        return _watchListPriceBuffer.Enqueue(price);
    }
    /// <summary>
    /// PreviousLastPrice keeps the last price from before the most recent change. For example, with
    /// LastPrice 100, a price of 101 gives Previous 100 and Last 101; a repeat of 101 changes
    /// nothing and Previous stays 100.
    /// </summary>
    private async Task Prices_BufferMethod(SWPriceDTO price)
    {
        var konst = CreateHash(price);
        if (_watchListItems.TryGetValue(konst, out var item))
        {
            if (item is null) { return; }
            try
            {
                bool changes = false;
                var previousLastPrice = item.PreviousLastPrice;
                if (item.LastPrice != price.LastPrice)
                {
                    previousLastPrice = item.LastPrice;
                    item.LastPrice = price.LastPrice;
                    changes = true;
                }
                // This comparison only differs when LastPrice just changed, since
                // previousLastPrice starts as the stored value.
                if (item.PreviousLastPrice != previousLastPrice)
                {
                    item.PreviousLastPrice = previousLastPrice;
                    changes = true;
                }
                if (item.MarkPrice != price.MarkPrice)
                {
                    item.MarkPrice = price.MarkPrice;
                    changes = true;
                }
                if (item.IndexPrice != price.IndexPrice)
                {
                    item.IndexPrice = price.IndexPrice;
                    changes = true;
                }
                if (changes)
                {
                    await RaiseDisplayListUpdated(this);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }
    }

    private Task CallBack_TradeMetaDatum(SWTradeMetadatumDTO swTradeMetadatum)
    {
        return _watchListTradeMetaDataBuffer.Enqueue(swTradeMetadatum);
    }
    /// <summary>
    /// Copies metadata fields onto the matching row and recalculates the user-currency volume on
    /// every message. This way a change of user base currency is picked up even when the volume
    /// itself has not changed.
    /// </summary>
    private async Task TradeMetaDatum_BufferMethod(SWTradeMetadatumDTO swTradeMetadatum)
    {
        var _minutesInHour = 60;
        var konst = CreateHash(swTradeMetadatum);
        if (_watchListItems.TryGetValue(konst, out var item))
        {
            if (item is null) { return; }
            try
            {
                bool changes = false;
                if (item.Change24Hr != swTradeMetadatum.Change24Hr)
                {
                    item.Change24Hr = swTradeMetadatum.Change24Hr;
                    changes = true;
                }
                if (item.Volume24HrDefaultCurrency != swTradeMetadatum.Volume24HrInDefaultCurrency)
                {
                    item.Volume24HrDefaultCurrency = swTradeMetadatum.Volume24HrInDefaultCurrency;
                    changes = true;
                }
                var currentCurrency = item.DisplayInstrumnet.GetDefaultQuantityCurrency();
                var value = item.Volume24HrDefaultCurrency;
                var desiredCurrency = UserSettings.Instance.UserBaseCurrency;
                
                // For a quantity currency of "cont", the volume is converted into the multiplier
                // currency first. For example, Multiplier 10 and a volume of 500 give 5000 in the
                // multiplier currency.
                if (currentCurrency == "cont")
                {
                    currentCurrency = item.Instrument.GetMultiplierCurrency();
                    value = item.Instrument.Multiplier * item.Volume24HrDefaultCurrency;
                }
                
                // If there is no volume or no currency, no conversion is done and
                // Volume24HrUserCurrency keeps its previous value.
                if (value.HasValue && !String.IsNullOrWhiteSpace(currentCurrency))
                {
                    var convertedValue = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(currentCurrency, desiredCurrency, value, item.Instrument.ExchangeName, item.Instrument.ExchangeSite);
                    if (item.Volume24HrUserCurrency != convertedValue.ReturnedValue)
                    {
                        item.Volume24HrUserCurrency = convertedValue.ReturnedValue;
                        changes = true;
                    }
                }

                if (item.High24Hr != swTradeMetadatum.High24Hr)
                {
                    item.High24Hr = swTradeMetadatum.High24Hr;
                    changes = true;
                }
                if (item.Low24Hr != swTradeMetadatum.Low24Hr)
                {
                    item.Low24Hr = swTradeMetadatum.Low24Hr;
                    changes = true;
                }
                if (item.OpenInterestDefaultCurrency != swTradeMetadatum.OpenInterestInDefaultCurrency)
                {
                    item.OpenInterestDefaultCurrency = swTradeMetadatum.OpenInterestInDefaultCurrency;
                    changes = true;
                }
                if (item.FundingRate != swTradeMetadatum.PredictedFundingRate)
                {
                    item.FundingRate = swTradeMetadatum.PredictedFundingRate;
                    changes = true;
                }
                if (item.FundingTime != swTradeMetadatum.PredictedFundingTimeUTC)
                {
                    item.FundingTime = swTradeMetadatum.PredictedFundingTimeUTC;
                    changes = true;
                }
                if (item.FundingAPR != swTradeMetadatum.PredictedFundingAPR)
                {
                    item.FundingAPR = swTradeMetadatum.PredictedFundingAPR;
                    changes = true;
                }
                // Recomputed from the instrument here because instrument deltas may have changed
                // FundingIntervalInMinutes since the row was built.
                int? fundingIntervalInHours = (int?)(item.Instrument.FundingIntervalInMinutes / _minutesInHour);
                if (item.FundingIntervalInHours != fundingIntervalInHours)
                {
                    item.FundingIntervalInHours = fundingIntervalInHours;
                    changes = true;
                }

                if (changes)
                {
                    await RaiseDisplayListUpdated(this);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }
    }

    /// <summary>
    /// All four key builders use the same exchange-name and symbol formula, so favourites, prices,
    /// metadata and instruments resolve to the same row. ExchangeSite is not part of the key, so
    /// favourites that differ only by site share one row. String hash codes are only meaningful
    /// within the running process, which is all these in-memory keys need.
    /// </summary>
    private int CreateHash(FavouriteSymbol favourite)
    {
        return (favourite.ExchangeName + "|" + favourite.SymbolSW).GetHashCode();
    }

    private int CreateHashFromSWInstrument(ISWInstrument swi)
    {
        return (swi.ExchangeName + "|" + swi.SymbolSW).GetHashCode();
    }
    private int CreateHash(SWPriceDTO price)
    {
        return (price.ExchangeName + "|" + price.SymbolSW).GetHashCode();
    }

    private int CreateHash(SWTradeMetadatumDTO swTradeMetadatum)
    {
        return (swTradeMetadatum.ExchangeName + "|" + swTradeMetadatum.SymbolSW).GetHashCode();
    }

}
