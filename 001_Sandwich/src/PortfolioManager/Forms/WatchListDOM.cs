/*
 * Keeps one shared watch list of display items in step with the user's favourite symbols and feeds
 * live price and trade metadata into those items. Each favourites list goes through a buffer into
 * UpdateWatchListFromFavourites. That method adds items keyed by a hash of exchange name and
 * symbol, subscribes new ones through their exchange connection, and unsubscribes and drops items
 * that are no longer listed. Incoming prices and metadata are queued on per-key buffers and
 * applied by Prices_BufferMethod and TradeMetaDatum_BufferMethod. Those write only the fields that
 * differ and raise the display update event when any field changed. Settings changes and
 * reload-all events queue the current favourites again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.CustomControls.AdvancedDataGridView.DisplayObjectManagers;
using Sandwich.CustomControls.Tables.Columns;
using Sandwich.CustomControls.Tables.UserControls;
using Sandwich.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Extensions;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms
{
    public class WatchListDOM : DisplayObjectManager<Sandwich.Forms.FavouriteSymbol, DisplayWatchListItem>
    {
        /// <summary>
        /// Serialises the lazy creation in Instance, so two threads reading it at once cannot each
        /// build a WatchListDOM.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Receives whole favourites lists and passes each one to UpdateWatchListFromFavourites.
        /// </summary>
        private SWBuffer<List<FavouriteSymbol>> _watchListFavouriteBuffer;
        /// <summary>
        /// Queues prices per exchange, site and symbol key until Prices_BufferMethod applies them
        /// to items.
        /// </summary>
        private SWBuffer<SWPrice> _watchListPriceBuffer;
        /// <summary>
        /// Queues trade metadata per exchange, site and symbol key until
        /// TradeMetaDatum_BufferMethod applies it to items.
        /// </summary>
        private SWBuffer<SWTradeMetadatum> _watchListTradeMetaDataBuffer;

        private static WatchListDOM? _instance;

        /// <summary>
        /// Builds the instance on first access. If the constructor throws, the exception is
        /// swallowed and null is returned, so the next access tries again.
        /// </summary>
        public static WatchListDOM Instance
        {
            get
            {
                _creationSemaphore.Wait();

                try
                {
                    if (_instance == null)
                    {
                        _instance = new WatchListDOM();
                    }

                    return _instance;
                }
                catch (Exception e)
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
        /// Watch list items keyed by CreateHash of exchange name and symbol. The exchange site is
        /// not part of this key, unlike the string keys used by the two per-key buffers.
        /// </summary>
        private ConcurrentDictionary<int, DisplayWatchListItem> _watchListItems = new ConcurrentDictionary<int, DisplayWatchListItem>();

        /// <summary>
        /// Exchange connection for each item, used later to unsubscribe. It is filled by a
        /// background task after the item is added, so an item can briefly have no entry here.
        /// </summary>
        private ConcurrentDictionary<DisplayWatchListItem, IBob> _bobs = new ConcurrentDictionary<DisplayWatchListItem, IBob>();

        /// <summary>
        /// The buffers are created before the first favourites list is queued, because that list is
        /// handed straight to the favourite buffer.
        /// </summary>
        private WatchListDOM()
        {
            _watchListFavouriteBuffer = BufferManager.Instance.CreateLastItemBuffer<List<Sandwich.Forms.FavouriteSymbol>>
                (UpdateWatchListFromFavourites, 0, "DOM_WatchList-FavouriteBuffer");

            _watchListPriceBuffer = BufferManager.Instance.CreateChannelPerKeyBuffer(Prices_BufferMethod,
                                                                                      0,
                                                                                      GetKeyFromPrice,
                                                                                      "DOM_WatchList-PriceBuffer");

            _watchListTradeMetaDataBuffer = BufferManager.Instance.CreateChannelPerKeyBuffer(TradeMetaDatum_BufferMethod,
                                                                                             0,
                                                                                             GetKeyFromTradeMetadatum,
                                                                                             "DOM_WatchList-TradeMetaDatumBuffer");

            // The initial queue call is not awaited, so the list may still be loading when the
            // constructor returns.
            _watchListFavouriteBuffer.Enqueue(UserSettings.Instance.TradeSettings.Favourites.ToList());

            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

            SandwichManager.Instance.OnReloadAll += Instance_OnReloadAll;
        }

        /// <summary>
        /// Converts a SWPrice to a string to represent a unique key.
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        private string GetKeyFromPrice(SWPrice price)
        {
            // Per-key buffer key; for example, exchange "X", site "S" and symbol "BTC" give
            // "X|S|BTC".
            return $"{price.ExchangeName}|{price.ExchangeSite}|{price.SymbolSW}";
        }

        private string GetKeyFromTradeMetadatum(SWTradeMetadatum swTradeMetadatum)
        {
            return $"{swTradeMetadatum.ExchangeName}|{swTradeMetadatum.ExchangeSite}|{swTradeMetadatum.SymbolSW}";
        }

        /// <summary>
        /// Clearing both maps first makes every current favourite count as new in the next update,
        /// so each one is created and subscribed again. No unsubscribe calls are made for the
        /// cleared entries.
        /// </summary>
        private async void Instance_OnReloadAll(object? sender, ReloadAllEventArgs e)
        {
            try
            {
                _watchListItems.Clear();
                _bobs.Clear();

                await _watchListFavouriteBuffer.Enqueue(UserSettings.Instance.TradeSettings.Favourites.ToList());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(Instance_OnReloadAll)}");
            }
        }

        /// <summary>
        /// Runs on any settings change, not only a favourites change. Unchanged symbols are left
        /// alone by the diff in UpdateWatchListFromFavourites.
        /// </summary>
        private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            await _watchListFavouriteBuffer.Enqueue(UserSettings.Instance.TradeSettings.Favourites.ToList());
        }

        /// <summary>
        /// Used add and remove items to and from the watch list.
        /// </summary>
        /// <param name="favs"></param>
        /// <returns></returns>
        private async Task UpdateWatchListFromFavourites(List<FavouriteSymbol> favs)
        {
            try
            {
                if (favs != null)
                {
                    //instantiate all the existing keys
                    var toBeRemoved = _watchListItems.Keys.ToList();

                    foreach (FavouriteSymbol favourite in favs)
                    {
                        //we are creating a closure

                        var favouriteCopy = favourite;

                        // Must hash the same way as the SWPrice and SWTradeMetadatum overloads, or
                        // incoming updates would not find this item.
                        var favouriteHash = CreateHash(favouriteCopy);

                        //remove this symbol from the ignore list
                        toBeRemoved.Remove(favouriteHash);

                        //if it does not exist
                        if (_watchListItems.ContainsKey(favouriteHash) == false)
                        {
                            //create a new item
                            var watchItem = new DisplayWatchListItem(favouriteCopy);

                            //post the item
                            _watchListItems.TryAdd(favouriteHash, watchItem);

                            // Not awaited: the connection lookup and subscriptions run in the
                            // background. The display list below is published before they finish.
                            Task.Run(async () =>
                            {
                                try
                                {
                                    //get the exchange
                                    var bob = await SubWay.Instance.GetBob(favouriteCopy.ExchangeName, favouriteCopy.ExchangeSite, true);

                                    //store it
                                    _bobs.TryAdd(watchItem, bob);

                                    await bob.SubscribeToSWPrices(SWSubscribeType.Channel, favouriteCopy.SymbolSW, CallBack_Prices);

                                    await bob.SubscribeToSWTradeMetadata(SWSubscribeType.Channel, favouriteCopy.SymbolSW, CallBack_TradeMetaDatum);
                                }
                                catch (Exception ex)
                                {
                                    Loggers.Instance?.LoggerAsync?.Error(ex, $"{nameof(UpdateWatchListFromFavourites)}");
                                }
                            });
                        }
                    }

                    //remove any existing items
                    foreach (var keyToRemove in toBeRemoved)
                    {
                        // An unsubscribe is issued only if the item's connection was already
                        // stored in _bobs. The item itself is removed either way.
                        if (_watchListItems.TryRemove(keyToRemove, out var watchListItemToRemove))
                        {
                            if (watchListItemToRemove != null)
                            {
                                if (_bobs.TryRemove(watchListItemToRemove, out var watchListBobToRemove))
                                {
                                    if (watchListBobToRemove != null)
                                    {
                                        //we should unsub from the prices

                                        await watchListBobToRemove.SubscribeToSWPrices(SWSubscribeType.Remove, watchListItemToRemove.SymbolSW, CallBack_Prices);

                                        await watchListBobToRemove.SubscribeToSWTradeMetadata(SWSubscribeType.Remove, watchListItemToRemove.SymbolSW, CallBack_TradeMetaDatum);
                                    }
                                }
                            }
                        }
                    }

                    // Rebuilt from the dictionary values, so the display order follows dictionary
                    // enumeration rather than the order of the favourites.
                    SetDisplayList(_watchListItems.Select(x => x.Value).ToList());

                    RaiseDisplayListUpdated(this);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(UpdateWatchListFromFavourites)}");
            }
        }

        /// <summary>
        /// Only queues the price; the item is updated later by Prices_BufferMethod.
        /// </summary>
        private Task CallBack_Prices(SWPrice price)
        {
            return _watchListPriceBuffer.Enqueue(price);
        }

        /// <summary>
        /// Find the correct item and update the prices on it
        /// </summary>
        /// <param name="price"></param>
        /// <returns></returns>
        private Task Prices_BufferMethod(SWPrice price)
        {
            var hash = CreateHash(price);

            // Prices for symbols no longer on the watch list are dropped here.
            if (!_watchListItems.TryGetValue(hash, out var watchItem) || watchItem == null)
            {
                return Task.CompletedTask;
            }

            try
            {
                bool hasChanged = false;

                // Example: an item has Last 100 and Previous 99. A price of 101 sets previous to
                // 100, Last to 101 and Previous to 100. A repeat price of 101 leaves previous at
                // 100, so nothing changes and no event is raised.
                var previous = watchItem.PreviousLastPrice;

                if (watchItem.LastPrice != price.LastPrice)
                {
                    previous = watchItem.LastPrice;
                    watchItem.LastPrice = price.LastPrice;
                    hasChanged = true;
                }

                if (watchItem.PreviousLastPrice != previous)
                {
                    watchItem.PreviousLastPrice = previous;
                    hasChanged = true;
                }

                if (watchItem.MarkPrice != price.MarkPrice)
                {
                    watchItem.MarkPrice = price.MarkPrice;
                    hasChanged = true;
                }

                if (watchItem.IndexPrice != price.IndexPrice)
                {
                    watchItem.IndexPrice = price.IndexPrice;
                    hasChanged = true;
                }

                //raise the event

                if (hasChanged)
                {
                    // Raised once per price, however many fields changed.
                    RaiseDisplayListUpdated(this);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(Prices_BufferMethod)}");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Only queues the metadata; the item is updated later by TradeMetaDatum_BufferMethod.
        /// </summary>
        private Task CallBack_TradeMetaDatum(SWTradeMetadatum swTradeMetadatum)
        {
            return _watchListTradeMetaDataBuffer.Enqueue(swTradeMetadatum);
        }

        private async Task TradeMetaDatum_BufferMethod(SWTradeMetadatum swTradeMetadatum)
        {
            var hash = CreateHash(swTradeMetadatum);

            // Metadata for symbols no longer on the watch list is dropped here.
            if (!_watchListItems.TryGetValue(hash, out var watchItem) || watchItem == null)
            {
                return;
            }

            try
            {
                bool hasChanged = false;

                if (watchItem.Change24Hr != swTradeMetadatum.Change24Hr)
                {
                    watchItem.Change24Hr = swTradeMetadatum.Change24Hr;
                    hasChanged = true;
                }

                if (watchItem.Volume24HrCurrency != swTradeMetadatum.Volume24HrCurrency)
                {
                    watchItem.Volume24HrCurrency = swTradeMetadatum.Volume24HrCurrency;
                    hasChanged = true;
                }

                if (watchItem.Volume24Hr != swTradeMetadatum.Volume24Hr)
                {
                    watchItem.Volume24Hr = swTradeMetadatum.Volume24Hr;
                    hasChanged = true;
                }

                // The volume is converted into the user's base currency. It starts from the
                // metadatum's volume currency and the item's Volume24Hr, which was just updated
                // above.
                var baseCurrency = swTradeMetadatum.Volume24HrCurrency;
                var baseSize = watchItem.Volume24Hr;
                var quoteCurrency = UserSettings.Instance.UserBaseCurrency;

                // A "cont" volume is re-expressed in the instrument's multiplier currency. For
                // example, 500 with a multiplier of 0.01 gives 5 in that currency. If either
                // operand is null, the product is null and the conversion below is skipped.
                if (baseCurrency == "cont")
                {
                    baseCurrency = watchItem.Instrument.MultiplierCurrency;
                    baseSize = watchItem.Instrument.Multiplier * watchItem.Volume24Hr;
                }

                //pass in the multiplier

                if (baseSize.HasValue && string.IsNullOrWhiteSpace(baseCurrency) == false)
                {
                    // Awaited inside the method, so the change event for this metadatum is raised
                    // only after the conversion returns.
                    var converted = await TheCurrencyConverter.Instance.ConvertCurrency(baseCurrency,
                                                                                        quoteCurrency,
                                                                                        baseSize,
                                                                                        watchItem.Instrument.ExchangeName,
                                                                                        watchItem.Instrument.ExchangeSite);

                    // The converted value counts as a change only when it differs from the stored
                    // one.
                    if (watchItem.Volume24HrUser != converted.ReturnedValue)
                    {
                        watchItem.Volume24HrUser = converted.ReturnedValue;
                        hasChanged = true;
                    }
                }

                if (watchItem.High24Hr != swTradeMetadatum.High24Hr)
                {
                    watchItem.High24Hr = swTradeMetadatum.High24Hr;
                    hasChanged = true;
                }

                if (watchItem.Low24Hr != swTradeMetadatum.Low24Hr)
                {
                    watchItem.Low24Hr = swTradeMetadatum.Low24Hr;
                    hasChanged = true;
                }

                if (watchItem.OpenInterest != swTradeMetadatum.OpenInterest)
                {
                    watchItem.OpenInterest = swTradeMetadatum.OpenInterest;
                    hasChanged = true;
                }

                if (watchItem.OpenInterestCurrency != swTradeMetadatum.OpenInterestCurrency)
                {
                    watchItem.OpenInterestCurrency = swTradeMetadatum.OpenInterestCurrency;
                    hasChanged = true;
                }

                if (watchItem.FundingRate != swTradeMetadatum.FundingRate)
                {
                    watchItem.FundingRate = swTradeMetadatum.FundingRate;
                    hasChanged = true;
                }

                if (watchItem.FundingTime != swTradeMetadatum.FundingTime)
                {
                    watchItem.FundingTime = swTradeMetadatum.FundingTime;
                    hasChanged = true;
                }

                if (watchItem.PredictedFundingRate != swTradeMetadatum.PredictedFundingRate)
                {
                    watchItem.PredictedFundingRate = swTradeMetadatum.PredictedFundingRate;
                    hasChanged = true;
                }

                if (watchItem.PredictedFundingTime != swTradeMetadatum.PredictedFundingTime)
                {
                    watchItem.PredictedFundingTime = swTradeMetadatum.PredictedFundingTime;
                    hasChanged = true;
                }

                //raise the event
                if (hasChanged)
                {
                    // Raised once per metadatum, however many fields changed.
                    RaiseDisplayListUpdated(this);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(TradeMetaDatum_BufferMethod)}");
            }
        }

        /// <summary>
        /// Hashes the text "exchange|symbol". All three overloads build the same string shape, so a
        /// price or metadatum finds the item created for the same exchange name and symbol whatever
        /// its site.
        /// </summary>
        private int CreateHash(FavouriteSymbol favourite)
        {
            return $"{favourite.ExchangeName}|{favourite.SymbolSW}".GetHashCode();
        }

        private int CreateHash(SWPrice price)
        {
            return $"{price.ExchangeName}|{price.SymbolSW}".GetHashCode();
        }

        private int CreateHash(SWTradeMetadatum swTradeMetadatum)
        {
            return $"{swTradeMetadatum.ExchangeName}|{swTradeMetadatum.SymbolSW}".GetHashCode();
        }
    }
}
