/*
 * Turns Bitget futures position messages and spot or futures fill messages into the engine's
 * shared SWPosition and SWFill objects, which are cached in the _positions and _fills
 * dictionaries. For positions, each entry is matched to an SWInstrument and keyed by symbol, kind,
 * side and margin mode. A missing position is created, and a stored one is refreshed only when its
 * exchange update time passes the check. Price and trade-metadata subscriptions follow changes of
 * quantity to or from zero, and account instrument margin settings are mirrored. For fills, each
 * entry is attached to a known order in _orders and created once per trade id, and new fills are
 * announced in one batch. Both paths can then reconcile against the ids seen and always end with a
 * change notification.
 */
using log4net;
using Nethereum.ABI.Decoders;
using Nethereum.Model;
using Newtonsoft.Json.Linq;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Bitget;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Exchanges.Binance;
using log4net.Repository.Hierarchy;
using System.Net.WebSockets;
using log4net.Repository;
using static MITEVEX.Engine.Exchanges.Bitget.BitgetSWExchange;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public partial class BitgetSWExchange : SWExchangeBase
    {
        #region Positions Futures

        /// <summary>
        /// Applies one batch of Bitget futures positions. enforceRecon asks for reconciliation
        /// against the keys seen in this batch, and instrumentType is used only by that
        /// reconciliation.
        /// </summary>
        private async Task UpdateFuturesPositions(List<Bitget_Futures_Position> positions, bool enforceRecon, ExchangeInstrumentKind instrumentType)
        {
            // A key is added before the Available and OpenPriceAvg checks below, so a position
            // skipped by those checks still counts as present during reconciliation.
            var positionKeysInMessage = new HashSet<string>();

            // Collects margin-mode or leverage changes so the account-instrument event is raised
            // at most once, after the loop.
            var accountInstrumentsChanged = false;

            // An empty list, or a single entry with a null Symbol, forces reconciliation. Such an
            // entry adds no key, so reconciliation receives an empty set.
            if (positions.Count == 0 || (positions.Count == 1 && positions.First().Symbol == null))
            {
                enforceRecon = true;
            }

            foreach (var position in positions)
            {
                if (position.Symbol != null)
                {
                    SWInstrument swInstrument;

                    // The lookup uses the position's own ExchangeInstrumentKind, not the
                    // instrumentType parameter.
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(new UniqueExchangeSymbol(position.Symbol, position.ExchangeInstrumentKind), out swInstrument))
                    {
                        await Logger.LogWarningMessageOnce($"Unable to look up SWInstrument from symbolExchange {position.Symbol} for exchangeInstrumentKind {position.ExchangeInstrumentKind.ToString()} on {Key.ExchangeName}. This position will not be shown.", position);
                        continue;
                    }

                    PositionSide positionSide;

                    // "one_way_mode" gives a Net side. Any other mode takes its side from HoldSide
                    // through GetPositionSide.
                    if (position.PosMode == "one_way_mode")
                    {
                        positionSide = PositionSide.Net;
                    }
                    else
                    {
                        positionSide = GetPositionSide(position.HoldSide);
                    }

                    // Any margin mode other than "isolated" counts as cross, so the same symbol
                    // held in cross and in isolated mode becomes two separate positions.
                    var positionKey = GetPositionKey(swInstrument.SymbolSW, swInstrument.ExchangeInstrumentKind, positionSide, position.MarginMode == "isolated" ? MarginMode.Isolated : MarginMode.Cross);

                    // Identity fields such as symbol, currencies, expiry and side are set only
                    // when the position is first created. Delta and Multiplier are fixed at 1.
                    if (!_positions.TryGetValue(positionKey, out var swPosition))
                    {
                        swPosition = GetNewSWPosition(positionKey);

                        swPosition.InstrumentHashCode = swInstrument.HashCode;

                        swPosition.Id = positionKey;
                        swPosition.ExchangeInstrumentKind = position.ExchangeInstrumentKind;

                        swPosition.SymbolExchange = position.Symbol;
                        swPosition.SymbolSW = swInstrument.SymbolSW;
                        swPosition.InstrumentKind = swInstrument.InstrumentKind;

                        swPosition.BaseCurrency = swInstrument.BaseCurrency;
                        swPosition.QuantityExchangeUnit = swPosition.BaseCurrency;
                        swPosition.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;

                        swPosition.QuoteCurrency = swInstrument.QuoteCurrency;
                        swPosition.ExposureCurrency = swInstrument.GetExposureCurrency();

                        swPosition.SettlementCurrency = swInstrument.SettlementCurrency;

                        swPosition.ExpiryDateTime = swInstrument.ExpiryDateTime;

                        swPosition.PositionSide = positionSide;

                        swPosition.Delta = 1;
                        swPosition.Multiplier = 1;

                        _positions.TryAdd(positionKey, swPosition);
                    }


                    // Tag is replaced with the latest raw message even when the update-time check
                    // below rejects the numeric update.
                    swPosition.Tag = position;

                    

                    positionKeysInMessage.Add(positionKey);


                    // When the message is not considered newer, the stored numbers stay unchanged,
                    // but the key still counts as seen.
                    if(await ShouldUpdateSWPositionBasedOnExchangeUpdateTime(position.UTime, swPosition))
                    {
                        {
                            // Available is only checked for null here; its value is not used
                            // anywhere in this method.
                            if (position.Available == null)
                            {
                                await Logger.LogWarningMessageOnce($"Unable to obtain QuantityExchange for position {position.Symbol} on Exchange {Key.ExchangeName.ToString()}. This position will not be shown.", position);
                                continue;
                            }

                            // The previous quantity is kept so that subscriptions can follow a
                            // change to or from zero.
                            var oldQuantity = swPosition.QuantityExchange;

                            // A null Total keeps the previous quantity. A "short" HoldSide negates
                            // it, so a Total of 3 short is stored as -3.
                            if (position.Total != null)
                            {
                                swPosition.QuantityExchange = position.Total.Value;

                                if (position.HoldSide == "short")
                                {
                                    swPosition.QuantityExchange = -swPosition.QuantityExchange;
                                }
                            }


                            swPosition.MarginInitialSettlementCurrency = position.MarginSize;
                            swPosition.MarginTotalSettlementCurrency = swPosition.MarginInitialSettlementCurrency;


                            // The entry base quantity carries the same sign as QuantityExchange.
                            swPosition.EntryQuantityBaseCurrency = swPosition.QuantityExchange;

                            if (position.OpenPriceAvg == null)
                            {
                                await Logger.LogWarningMessageOnce($"Unable to obtain EntryPrice for position {position.Symbol} on Exchange {Key.ExchangeName.ToString()}. This position will not be shown.", position);
                                continue;
                            }

                            // Entry value in quote currency, for example -3 * 2000 = -6000 for a
                            // short of 3 opened at an average of 2000.
                            swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * position.OpenPriceAvg.Value;


                            swPosition.ExposureBaseCurrency = swPosition.EntryQuantityBaseCurrency;


                            // Opening from zero subscribes to prices and trade metadata for the
                            // symbol, and going back to zero unsubscribes both. Other quantity
                            // changes leave the subscriptions as they are.
                            if (oldQuantity == 0 && swPosition.QuantityExchange != 0)
                            {
                                await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnMarginedSWPrice);
                                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnMarginedSWTradeMetadata);
                            }
                            else if (oldQuantity != 0 && swPosition.QuantityExchange == 0)
                            {
                                await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnMarginedSWPrice);
                                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnMarginedSWTradeMetadata);
                            }


                            // Uses the same "isolated"-or-cross rule as the position key.
                            swPosition.MarginMode = position.MarginMode == "isolated" ? MarginMode.Isolated : MarginMode.Cross;
                            swPosition.Leverage = position.Leverage == null ? null : position.Leverage.Value;

                            // When either the cross or the isolated leverage differs from the
                            // position's leverage, both are overwritten with it. Each change marks
                            // the account instruments as changed.
                            if (TryGetAccountInstrumentInternal(swPosition.SymbolSW, out var accountInstrument))
                            {
                                if(accountInstrument.MarginMode != swPosition.MarginMode)
                                {
                                    accountInstrumentsChanged = true;
                                    accountInstrument.MarginMode = swPosition.MarginMode;
                                }

                                if (accountInstrument.CrossMarginLeverage != swPosition.Leverage || accountInstrument.IsolatedMarginLeverage != swPosition.Leverage)
                                {
                                    accountInstrumentsChanged = true;
                                    accountInstrument.CrossMarginLeverage = swPosition.Leverage;
                                    accountInstrument.IsolatedMarginLeverage = swPosition.Leverage;
                                }
                            }


                            swPosition.EntryPriceQuoteCurrency = position.OpenPriceAvg.Value;
                            // A mark price of 0 keeps the previous mark price.
                            if (position.MarkPrice != 0)
                            {
                                swPosition.MarkPriceQuoteCurrency = position.MarkPrice;
                            }
                            // A null or non-positive liquidation price is stored as 0.
                            swPosition.LiquidationPriceQuoteCurrency = position.LiquidationPrice == null || position.LiquidationPrice <= 0 ? 0 : position.LiquidationPrice;



                            swPosition.UnrealisedPnLQuoteCurrency = position.UnrealizedPL;
                            // Total PnL is unrealised plus realised, with a null realised value
                            // counted as 0. For example, 50 unrealised and null realised gives 50.
                            // A null unrealised value gives null.
                            swPosition.TotalPnLQuoteCurrency = swPosition.UnrealisedPnLQuoteCurrency == null ? null : swPosition.UnrealisedPnLQuoteCurrency + (swPosition.RealisedPnLQuoteCurrency ?? 0);


                            swPosition.MarginInitialSettlementCurrency = position.MarginSize;
                            swPosition.MarginTotalSettlementCurrency = swPosition.MarginTotalSettlementCurrency;
                        }
                    }
                }
            }



            // Reconciliation receives the same price and metadata handlers used for subscriptions
            // above.
            if (enforceRecon)
            {
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, instrumentType, OnMarginedSWPrice, OnMarginedSWTradeMetadata);
            }




            // Runs on every call, even when no position changed.
            await NotifyPositionsChanged();


            if (accountInstrumentsChanged)
            {
                // Raised only after the positions notification and only when a margin setting
                // changed.
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }
        }


        #endregion




        #region Spot & Futures Fills


        /// <summary>
        /// Converts spot fills into SWFills attached to cached orders. The instrument lookup always
        /// uses the Spot kind.
        /// </summary>
        private async Task UpdateSpotFills(List<Bitget_Fill> fills, bool enforceRecon)
        {
            var swFills = new List<SWFill>();


            // Order ids of fills first seen in this batch; these drive reconciliation.
            var exchangeOrderIds = new HashSet<string>();


            foreach (var fill in fills)
            {
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(new UniqueExchangeSymbol(fill.Symbol, ExchangeInstrumentKind.Spot), out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {new UniqueExchangeSymbol(fill.Symbol, ExchangeInstrumentKind.Spot)?.ToString()} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                    continue;
                }

                // A fill without a trade id is skipped, because the trade id is the key into
                // _fills.
                if (string.IsNullOrEmpty(fill.TradeId))
                {
                    continue;
                }

                // A fill whose order is not in _orders is logged and dropped. Nothing in this
                // method retries it later.
                if (_orders.TryGetValue(fill.OrderId, out var swOrder))
                {
                    // An already cached fill keeps its identity fields. Only its price and
                    // quantity are rewritten below.
                    if (!_fills.TryGetValue(fill.TradeId, out var swFill))
                    {
                        exchangeOrderIds.Add(fill.OrderId);

                        swFill = GetNewSWFill(fill.TradeId);

                        swFill.SourceGuid = swOrder.SourceGuid;

                        swFill.ExchangeName = PrivateExchange.ExchangeName;
                        swFill.OrderId = swOrder.Id;
                        swFill.ClientOrderId = swOrder.ClientOrderId;
                        swFill.SymbolExchange = swOrder.SymbolExchange;
                        swFill.SymbolSW = swOrder.SymbolSW;
                        swFill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                        // UTime is in milliseconds. A null UTime uses the current time instead.
                        swFill.ExecutionTimeUTC = fill.UTime == null ? SWDateTime.UTCNow : TimeUtils.DateTimeFromMilliseconds(fill.UTime.Value);

                        swFill.Tag = fill;

                        // A fill is a maker fill only when TradeScope equals "maker", ignoring
                        // case. A null TradeScope gives false.
                        swFill.IsMaker = fill.TradeScope?.ToLower() == "maker";
                    }

                    
                    // A null or zero average price keeps the previous price.
                    if(fill.PriceAvg != null && fill.PriceAvg != 0)
                    {
                        swFill.Price = fill.PriceAvg.Value;
                    }
                    if (fill.Size != null)
                    {
                        // Size is stored as a magnitude, and a "sell" side then makes it negative.
                        // For example, a size of 0.5 sold becomes -0.5.
                        swFill.FilledQuantity = Math.Abs(fill.Size.Value);
                    }
                    if (fill.Side.ToLower() == "sell")
                    {
                        swFill.FilledQuantity *= -1;
                    }


                    // TryAdd succeeds only for a fill not yet in _fills, so only new fills are
                    // announced. Cached fills are updated in place without a notification.
                    if (_fills.TryAdd(fill.TradeId, swFill))
                    {
                        swFills.Add(swFill);
                    }
                }
                else
                {
                    await Logger.Warn($"Unable to find order with ID {fill.OrderId}");
                }
            }

            // New fills are announced together in one call.
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            if (enforceRecon)
            {
                // Reconciliation looks at spot orders only, querying them with QuerySpotOrder and
                // applying the results through UpdateSpotOrders.
                await ReconcileOrdersAndUpdateIfNecessary(exchangeOrderIds, new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot }, _bitgetPrivateExchange.QuerySpotOrder, UpdateSpotOrders);
            }

            // Runs on every call, whether or not fills or reconciliation changed anything.
            await NotifyOrdersChanged();
        }
        /// <summary>
        /// Same flow as the spot version, but the instrument kind comes from each fill's
        /// InstrumentType. Price, BaseVolume and QuoteVolume are used, and OrderId is taken from
        /// the fill itself.
        /// </summary>
        private async Task UpdateFuturesFills(List<Bitget_Fill> fills, bool enforceRecon)
        {
            var swFills = new List<SWFill>();


            var exchangeOrderIds = new HashSet<string>();


            foreach (var fill in fills)
            {
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(new UniqueExchangeSymbol(fill.Symbol, fill.InstrumentType), out var swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {new UniqueExchangeSymbol(fill.Symbol, fill.InstrumentType)?.ToString()} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                    continue;
                }

                if (string.IsNullOrEmpty(fill.TradeId))
                {
                    continue;
                }

                if (_orders.TryGetValue(fill.OrderId, out var swOrder))
                {
                    if (!_fills.TryGetValue(fill.TradeId, out var swFill))
                    {
                        exchangeOrderIds.Add(fill.OrderId);

                        swFill = GetNewSWFill(fill.TradeId);

                        swFill.SourceGuid = swOrder.SourceGuid;

                        swFill.ExchangeName = PrivateExchange.ExchangeName;
                        swFill.OrderId = fill.OrderId;
                        swFill.ClientOrderId = swOrder.ClientOrderId;
                        swFill.SymbolExchange = swOrder.SymbolExchange;
                        swFill.SymbolSW = swOrder.SymbolSW;
                        swFill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();

                        swFill.ExecutionTimeUTC = fill.UTime == null ? SWDateTime.UTCNow : TimeUtils.DateTimeFromMilliseconds(fill.UTime.Value);

                        swFill.Tag = fill;

                        swFill.IsMaker = fill.TradeScope?.ToLower() == "maker";
                    }


                    // A null or zero price keeps the previous price.
                    if(fill.Price != null && fill.Price != 0)
                    {
                        swFill.Price = fill.Price.Value;
                    }
                    if (fill.BaseVolume != null)
                    {
                        // The base volume is stored as a magnitude, and the side check below sets
                        // its sign.
                        swFill.FilledQuantity = Math.Abs(fill.BaseVolume.Value);
                    }
                    // Sides containing "sell" or "close_long", and a side of exactly "close", are
                    // stored as negative quantities. All other sides stay positive.
                    if (fill.Side.ToLower().Contains("sell") || fill.Side.ToLower().Contains("close_long") || fill.Side.ToLower() == "close")
                    {
                        swFill.FilledQuantity *= -1;
                    }
                    // QuoteVolume is stored as received, without the sign applied to
                    // FilledQuantity. For example, close_long with a base of 2 at 100 gives -2
                    // and, if the exchange sends 200, a quote value of 200.
                    if(fill.QuoteVolume != null)
                    {
                        swFill.FilledQuantityQuote = fill.QuoteVolume.Value;
                    }


                    // As with spot fills, only fills newly added to _fills are announced.
                    if (_fills.TryAdd(fill.TradeId, swFill))
                    {
                        swFills.Add(swFill);
                    }
                }
                else
                {
                    await Logger.Warn($"Unable to find order with ID {fill.OrderId}");
                }
            }

            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            if (enforceRecon)
            {
                if (enforceRecon)
                {
                    // The kind used for reconciliation comes from the first fill only. An empty
                    // list falls back to the InstrumentType of a new Bitget_Fill. Order ids from
                    // every fill are reconciled under that one kind.
                    var instrumentType = fills.FirstOrDefault(new Bitget_Fill()).InstrumentType;

                    // Picks the order-query method that matches that instrument kind.
                    var queryOrderMethod = GetQueryOrderMethod(instrumentType);

                    await ReconcileOrdersAndUpdateIfNecessary(exchangeOrderIds, new List<ExchangeInstrumentKind> { instrumentType }, queryOrderMethod, UpdateFuturesOrders);
                }
            }

            // Runs on every call, as in the spot version.
            await NotifyOrdersChanged();
        }


        #endregion
    }
}
