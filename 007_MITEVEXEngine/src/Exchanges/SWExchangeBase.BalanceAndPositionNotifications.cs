/*
 * Turns the exchange's balances and positions into notifications that are queued into each
 * subscriber's buffer. The change methods first refresh converted currency values, except on
 * ClientSideSWExchange. They then collect the items flagged IsDirty, clear those flags, and send
 * only those items as AddedOrUpdated. The removal methods send every item currently held as
 * Deleted. Each subscriber is handled inside its own try block, so an error with one is logged and
 * the loop carries on with the rest.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;
using System.Linq;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Exchanges
{
    public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {

        #region Base TASKS

        /// <summary>
        /// Each subscriber gets one notification with an empty AddedOrUpdated list and every
        /// balance now in _balances as Deleted. The Deleted list is rebuilt for each subscriber
        /// when the loop reaches it. _balances itself is left unchanged.
        /// </summary>
        protected async Task NotifyAllBalancesRemoved()
        {
            foreach (var pair in _balanceDeltaSubscribers)
            {
                try
                {
                    // Entries with a null key are skipped and get no notification.
                    if (pair.Key != null)
                    {
                        var buffer = pair.Value;

                        var notif = new SWBalanceNotification
                        {
                            ApiKeyUniqueId = this.Key.UniqueId,
                            AddedOrUpdated = new(),
                            Deleted = _balances.Select(x => x.Value.GetDTO()).ToList(),
                        };

                        // An exception from building the notification or from Enqueue is caught
                        // below and logged, so the loop goes on to the next subscriber.
                        await buffer.Enqueue(notif);
                    }
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(NotifyAllBalancesRemoved));
                }
            }

        }

        protected async Task NotifyBalancesChanged()
        {
            // After disposal the method returns before converting currencies or clearing any dirty
            // flags, so nothing is sent.
            if (_swExchangeInfo.IsDisposed)
                return;


            // The same list feeds both the currency refresh and the dirty scan below.
            var allBalances = _balances.ValuesList;

            //ClientSide do not use this method!
            if (this is not ClientSideSWExchange)
                await UpdateCustomCurrencyValuesOnBalances(allBalances);



            // The conversion runs before this scan, so sent DTOs carry the fresh converted values.
            // The conversion does not set IsDirty, so a balance whose only change is a new
            // conversion is not sent.
            List<SWBalance> dirtyList = new();
            foreach (var bal in allBalances)
            {
                if (bal.IsDirty)
                {
                    dirtyList.Add(bal);
                    // The flag is cleared when the balance is collected, before delivery. If
                    // enqueueing fails for a subscriber, that balance is not sent again until
                    // something marks it dirty again.
                    bal.IsDirty = false;
                }
            }

            if (dirtyList.Count > 0)
            {
                // A single DTO list is built and shared by the notification sent to every
                // subscriber.
                var balancesToSend = dirtyList.Select(x => x.GetDTO()).ToList();

                foreach (var pair in _balanceDeltaSubscribers)
                {
                    try
                    {
                        if (pair.Key != null)
                        {
                            var buffer = pair.Value;

                            // Only AddedOrUpdated is set here; Deleted keeps whatever default
                            // SWBalanceNotification gives it.
                            var notif = new SWBalanceNotification
                            {
                                ApiKeyUniqueId = this.Key.UniqueId,
                                AddedOrUpdated = balancesToSend
                            };

                            await buffer.Enqueue(notif);
                        }
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex, nameof(NotifyBalancesChanged));
                    }
                }
            }
        }

        /// <summary>
        /// UserCurrency is set from the engine settings on every call for every balance. The
        /// conversions run only when at least _minSecondsBetweenCurrencyConversions have passed
        /// since LastCurrencyConversionTime, or when IsDirtyForCurrencyConversion is set. For
        /// example, with a 10-second minimum, a last conversion 4 seconds ago and no dirty flag,
        /// only UserCurrency changes.
        /// </summary>
        internal virtual async Task UpdateCustomCurrencyValuesOnBalances(List<SWBalance> balances)
        {
            foreach (var bal in balances)
            {
                bal.UserCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();

                if ((SWDateTime.UTCNow - bal.LastCurrencyConversionTime) >= TimeSpan.FromSeconds(_minSecondsBetweenCurrencyConversions) || bal.IsDirtyForCurrencyConversion)
                {
                    // When a USD NAV is present, the USD amount is converted directly. Both UPnl
                    // fields are forced to 0 and the user-currency wallet balance is copied from
                    // the NAV. UserCurrency_Available is not touched in this branch.
                    if (bal.USD_NAV != null)
                    {
                        bal.BTC_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_NAV", "USD", "BTC", bal.USD_NAV, Key.ExchangeName, Key.Site);
                        bal.BTC_UPnl = 0;

                        bal.UserCurrency_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_NAV", "USD", bal.UserCurrency, bal.USD_NAV, Key.ExchangeName, Key.Site);
                        bal.UserCurrency_WalletBalance = bal.UserCurrency_NAV;
                        bal.UserCurrency_UPnl = 0;
                    }
                    else
                    {
                        // When a CoinGecko id is set, each field is converted from that id first.
                        // If the result is null, it is tried once more with CoinGeckoSymbol.
                        if (!string.IsNullOrEmpty(bal.CoinGeckoId))
                        {
                            bal.BTC_UPnl = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_UPnl", bal.CoinGeckoId, "BTC", bal.BaseCurrency_UPnl, Key.ExchangeName, Key.Site);
                            if (bal.BTC_UPnl == null)
                                bal.BTC_UPnl = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_UPnl", bal.CoinGeckoSymbol, "BTC", bal.BaseCurrency_UPnl, Key.ExchangeName, Key.Site);

                            bal.BTC_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_NAV", bal.CoinGeckoId, "BTC", bal.BaseCurrency_NAV, Key.ExchangeName, Key.Site);
                            if (bal.BTC_NAV == null)
                                bal.BTC_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_NAV", bal.CoinGeckoSymbol, "BTC", bal.BaseCurrency_NAV, Key.ExchangeName, Key.Site);


                            bal.UserCurrency_WalletBalance = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_WalletBalance", bal.CoinGeckoId, bal.UserCurrency, bal.BaseCurrency_WalletBalance, Key.ExchangeName, Key.Site);
                            if (bal.UserCurrency_WalletBalance == null)
                                bal.UserCurrency_WalletBalance = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_WalletBalance", bal.CoinGeckoSymbol, bal.UserCurrency, bal.BaseCurrency_WalletBalance, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_UPnl = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_UPnl", bal.CoinGeckoId, bal.UserCurrency, bal.BaseCurrency_UPnl, Key.ExchangeName, Key.Site);
                            if (bal.UserCurrency_UPnl == null)
                                bal.UserCurrency_UPnl = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_UPnl", bal.CoinGeckoSymbol, bal.UserCurrency, bal.BaseCurrency_UPnl, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_NAV", bal.CoinGeckoId, bal.UserCurrency, bal.BaseCurrency_NAV, Key.ExchangeName, Key.Site);
                            if (bal.UserCurrency_NAV == null)
                                bal.UserCurrency_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_NAV", bal.CoinGeckoSymbol, bal.UserCurrency, bal.BaseCurrency_NAV, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_Available = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_Available", bal.CoinGeckoId, bal.UserCurrency, bal.BaseCurrency_Available, Key.ExchangeName, Key.Site);
                            if (bal.UserCurrency_Available == null)
                                bal.UserCurrency_Available = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_Available", bal.CoinGeckoSymbol, bal.UserCurrency, bal.BaseCurrency_Available, Key.ExchangeName, Key.Site);
                        }
                        else
                        {
                            // Without a CoinGecko id, each field is converted from BaseCurrency
                            // with no fallback, so a null result stays null.
                            bal.BTC_UPnl = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_UPnl", bal.BaseCurrency, "BTC", bal.BaseCurrency_UPnl, Key.ExchangeName, Key.Site);

                            bal.BTC_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "BTC_NAV", bal.BaseCurrency, "BTC", bal.BaseCurrency_NAV, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_WalletBalance = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_WalletBalance", bal.BaseCurrency, bal.UserCurrency, bal.BaseCurrency_WalletBalance, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_UPnl = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_UPnl", bal.BaseCurrency, bal.UserCurrency, bal.BaseCurrency_UPnl, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_NAV = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_NAV", bal.BaseCurrency, bal.UserCurrency, bal.BaseCurrency_NAV, Key.ExchangeName, Key.Site);

                            bal.UserCurrency_Available = await bal.CurrencyConversions.CacheConversionAndReturnValue(this.CurrencyConverter, "UserCurrency_Available", bal.BaseCurrency, bal.UserCurrency, bal.BaseCurrency_Available, Key.ExchangeName, Key.Site);
                        }
                    }
                    // The timestamp and flag are reset after whichever branch ran. If a conversion
                    // throws, these lines are skipped and the exception leaves the method. The
                    // balance then still counts as due for conversion on the next call.
                    bal.LastCurrencyConversionTime = SWDateTime.UTCNow;
                    bal.IsDirtyForCurrencyConversion = false;
                }
            }
        }

        /// <summary>
        /// Works the same way as NotifyAllBalancesRemoved. It sends every position in _positions as
        /// Deleted, with an empty AddedOrUpdated list, to each subscriber with a non-null key.
        /// </summary>
        protected async Task NotifyAllPositionsRemoved()
        {
            foreach (var pair in _positionDeltasSubscribers)
            {
                try
                {
                    if (pair.Key != null)
                    {
                        var buffer = pair.Value;

                        var notif = new SWPositionNotification
                        {
                            ApiKeyUniqueId = this.Key.UniqueId,
                            AddedOrUpdated = new(),
                            Deleted = _positions.Select(x => x.Value.GetDTO()).ToList(),
                        };

                        // Failures are caught per subscriber and logged under this method's name.
                        await buffer.Enqueue(notif);
                    }
                }
                catch (Exception ex)
                {
                    await Logger.Error(ex, nameof(NotifyAllPositionsRemoved));
                }
            }
        }

        protected async Task NotifyPositionsChanged()
        {
            // Returns early after disposal, so PositionsCount is not updated and no exchange-info
            // or position notification goes out.
            if (_swExchangeInfo.IsDisposed)
                return;

            var positionList = _positions.ValuesList;

            // Only positions with a non-zero QuantityExchange are counted. For example, three
            // positions with one at zero quantity give 2. The updated count goes out through
            // NotifySWExchangeInfoChanged on every call, even when no position is dirty.
            _swExchangeInfo.PositionsCount = positionList.Where(x => x.QuantityExchange != 0).Count();

            //Send this first
            await NotifySWExchangeInfoChanged();

            //ClientSide do not use this method!
            if (this is not ClientSideSWExchange)
                await UpdateCustomCurrencyValuesOnPositions(positionList);

            // Collects dirty positions and clears their flags, the same way as for balances. The
            // conversion above runs first, so the DTOs reflect it.
            List<SWPosition> dirtyList = new();
            foreach (var position in positionList)
            {
                if (position.IsDirty)
                {
                    dirtyList.Add(position);
                    position.IsDirty = false;
                }
            }

            if (dirtyList.Count > 0)
            {
                // One DTO list is shared by all subscriber notifications. Nothing is sent when no
                // position was dirty.
                var positionsToSend = dirtyList.Select(x => x.GetDTO()).ToList();

                foreach (var pair in _positionDeltasSubscribers)
                {
                    try
                    {
                        if (pair.Key != null)
                        {
                            var buffer = pair.Value;

                            var notif = new SWPositionNotification
                            {
                                ApiKeyUniqueId = this.Key.UniqueId,
                                AddedOrUpdated = positionsToSend
                            };

                            // Errors from Enqueue are logged per subscriber. Those positions are
                            // no longer flagged dirty, so they are not sent again automatically.
                            await buffer.Enqueue(notif);
                        }
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex, nameof(NotifyPositionsChanged));
                    }
                }
            }
        }

        #endregion Base TASKS

    }
}
