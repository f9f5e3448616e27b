/*
 * Loads USDT-margined futures account state from Binance into the shared balance, position and
 * order dictionaries, and builds Binance futures requests for placing and amending orders. The
 * account import refreshes balances per asset, reconciles them, then creates or refreshes
 * positions keyed by instrument, side and margin mode. When a position's quantity moves to or from
 * zero, the account import subscribes or unsubscribes its price and trade-metadata feeds. The
 * position-information import only enriches positions that the account import has already created,
 * so it must run after it. Open orders pass through UpdateUSDTMarginedOrders, which order
 * reconciliation also calls back into. An authentication error sets
 * _usdtMarginedFuturesAuthenticationFailed, and after that the three import methods here return
 * early.
 */
using System;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange
    {
        /// <summary>
        /// Takes one account snapshot and applies it in two passes, balances first and then
        /// positions, notifying listeners after each pass. It returns quietly if the exchange info
        /// is disposed or an earlier call hit an authentication error.
        /// </summary>
        private async Task ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions()
        {
            try
            {
                if (_swExchangeInfo.IsDisposed)
                {
                    return;
                }

                if (_usdtMarginedFuturesAuthenticationFailed)
                {
                    return;
                }

                var usdtMarginedAccountInformation = await BinancePrivateExchange.GetUSDTMarginedAccountInformation();

                // enforceRecon starts true and is cleared whenever a stale balance is skipped.
                // This keeps reconciliation from removing balances based on a snapshot that was
                // only partly applied.
                var enforceRecon = true;
                foreach (var bBal in usdtMarginedAccountInformation.Assets)
                {
                    // Assets with a null wallet balance get no balance entry at all. Their asset
                    // names still go into the reconciliation set built below.
                    if (bBal.WalletBalance != null)
                    {
                        // The key combines instrument kind and asset, so the same asset held for
                        // another instrument kind keeps a separate entry.
                        var key = GetBalanceKey(ExchangeInstrumentKind.USDTMarginedFuture, bBal.Asset);
                        if (!_balances.TryGetValue(key, out var swBalance))
                        {
                            // A new balance gets its kind and currencies set before TryAdd puts it
                            // into the shared dictionary.
                            swBalance = GetNewSWBalance(key);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                            SetBaseCurrencyOnSWBalance(swBalance, bBal.Asset);
                            await SetSWBalanceDisplayBaseCurrency(swBalance);
                            _balances.TryAdd(key, swBalance);
                        }

                        // The snapshot's exchange UpdateTime is checked against the balance. If
                        // the check fails, the balance keeps its current values and reconciliation
                        // is switched off for this run.
                        if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(usdtMarginedAccountInformation.UpdateTime, swBalance))
                        {
                            enforceRecon = false;
                            continue;
                        }

                        // Tag keeps the raw exchange asset record alongside the normalised fields.
                        swBalance.Tag = bBal;
                        swBalance.BaseCurrency_WalletBalance = bBal.WalletBalance.Value;
                        swBalance.BaseCurrency_InitialMargin = bBal.InitialMargin;
                        // Maintenance margin from the exchange is stored in the VariationMargin
                        // field.
                        swBalance.BaseCurrency_VariationMargin = bBal.MaintMargin;
                        // A missing unrealised profit counts as zero, so NAV can still be
                        // computed. For example, a wallet balance of 1000 with unrealised profit
                        // -25 gives a NAV of 975.
                        swBalance.BaseCurrency_UPnl = bBal.UnrealizedProfit ?? 0;
                        swBalance.BaseCurrency_RPnl = null;
                        swBalance.BaseCurrency_Available = bBal.AvailableBalance;
                        swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
                    }
                }

                // Reconciliation receives every asset named in the snapshot, including those
                // skipped for a null wallet balance. It is limited to balances of kind
                // USDTMarginedFuture.
                if (enforceRecon)
                {
                    await ReconcileBalancesAndRemoveIfNecessary(
                        usdtMarginedAccountInformation.Assets.Select(b => b.Asset).ToHashSet(),
                        ExchangeInstrumentKind.USDTMarginedFuture);
                }

                // Listeners are notified after the balance pass even when no balance changed.
                await NotifyBalancesChanged();

                // Each position key seen in the snapshot is collected here. Keys are added before
                // the staleness and null checks, so a position skipped for those reasons still
                // counts as present and is not zeroed by reconciliation.
                var positionKeysInMessage = new HashSet<string>();

                bool accountInstrumentsChanged = false;

                foreach (var p in usdtMarginedAccountInformation.Positions)
                {
                    var positionSide = GetPositionSide(p.PositionSide);

                    var exchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                    var uniqueExchangeSymbol = new UniqueExchangeSymbol(p.Symbol, exchangeInstrumentKind);
                    // A symbol without an account instrument cannot be keyed. If the exchange info
                    // has been disposed, the import ends here instead of logging a warning for
                    // every position.
                    if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var accountInstrument))
                    {
                        if (_swExchangeInfo.IsDisposed)
                        {
                            return;
                        }

                        await Logger.LogWarningMessageOnce(
                            $"Unable to look up AccountInstrument from symbolExchange {uniqueExchangeSymbol.SymbolExchange} for exchangeInstrumentKind {exchangeInstrumentKind} on {Key.ExchangeName}. This position will not be shown.", p);
                        continue;
                    }

                    // The key combines instrument, side and margin mode (from the Isolated flag),
                    // so one symbol held long and short in hedge mode gives two positions.
                    var positionKey = GetPositionKey(accountInstrument, positionSide, p.Isolated ? MarginMode.Isolated : MarginMode.Cross);
                    positionKeysInMessage.Add(positionKey);

                    // Static instrument data is copied only once, when the position is created.
                    // Delta and Multiplier are fixed at 1, and quantity is measured in the base
                    // currency.
                    if (!_positions.TryGetValue(positionKey, out var swPosition))
                    {
                        swPosition = GetNewSWPosition(positionKey);
                        swPosition.InstrumentHashCode = accountInstrument.HashCode;
                        swPosition.Id = positionKey;

                        swPosition.ExchangeInstrumentKind = exchangeInstrumentKind;
                        swPosition.SymbolExchange = p.Symbol;
                        swPosition.SymbolSW = accountInstrument.SymbolSW;
                        swPosition.InstrumentKind = accountInstrument.InstrumentKind;
                        swPosition.BaseCurrency = accountInstrument.BaseCurrency;
                        swPosition.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
                        swPosition.QuantityExchangeUnit = swPosition.BaseCurrency;

                        swPosition.QuoteCurrency = accountInstrument.QuoteCurrency;
                        swPosition.ExposureCurrency = accountInstrument.GetExposureCurrency();
                        swPosition.SettlementCurrency = accountInstrument.SettlementCurrency;
                        swPosition.ExpiryDateTime = accountInstrument.ExpiryDateTime;
                        swPosition.PositionSide = positionSide;
                        swPosition.Delta = 1;
                        swPosition.Multiplier = 1;

                        _positions.TryAdd(positionKey, swPosition);
                    }

                    // Staleness here is judged by the REST request time, not by an exchange
                    // timestamp.
                    if (!await ShouldUpdateSWPositionBasedOnSWUpdateTime(usdtMarginedAccountInformation.RestRequestTimeUTC, swPosition))
                    {
                        enforceRecon = false;
                        continue;
                    }

                    swPosition.Tag = p;

                    // With a null amount, only Tag has been updated on the position.
                    if (p.PositionAmount == null)
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to obtain QuantityExchange for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", p);
                        continue;
                    }

                    // The old quantity is captured before it is overwritten, so a move to or from
                    // zero can be detected below.
                    var oldQuantity = swPosition.QuantityExchange;

                    swPosition.QuantityExchange = p.PositionAmount.Value;
                    // Exchange quantity is already in base currency, so the entry and exposure
                    // quantities in base currency mirror QuantityExchange.
                    swPosition.EntryQuantityBaseCurrency = swPosition.QuantityExchange;
                    // If EntryPrice is null, the quantity has already been written, but
                    // subscriptions, margin mode, leverage, PnL and margin fields are not updated.
                    if (p.EntryPrice == null)
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to obtain EntryPrice for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.", p);
                        continue;
                    }

                    // For example, an amount of -0.5 at an entry price of 30000 gives -15000. The
                    // sign follows the position's direction.
                    swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * p.EntryPrice.Value;
                    swPosition.ExposureBaseCurrency = swPosition.EntryQuantityBaseCurrency;

                    // Subscriptions follow only zero crossings. Opening from flat subscribes both
                    // feeds with this file's USDT-margined handlers, and closing to flat
                    // unsubscribes them. Any change between two non-zero amounts leaves the
                    // subscriptions as they are.
                    if (oldQuantity == 0 && swPosition.QuantityExchange != 0)
                    {
                        await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnUSDTMarginedSWPrice);
                        await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnUSDTMarginedSWTradeMetadata);
                    }
                    else if (oldQuantity != 0 && swPosition.QuantityExchange == 0)
                    {
                        await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnUSDTMarginedSWPrice);
                        await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnUSDTMarginedSWTradeMetadata);
                    }

                    // Margin mode and leverage are mirrored onto the shared account instrument.
                    // Any difference sets accountInstrumentsChanged, so the update event fires
                    // once after the loop rather than once per position.
                    swPosition.MarginMode = p.Isolated ? MarginMode.Isolated : MarginMode.Cross;
                    swPosition.Leverage = p.Leverage;
                    if (accountInstrument.MarginMode != swPosition.MarginMode)
                    {
                        accountInstrumentsChanged = true;
                        accountInstrument.MarginMode = swPosition.MarginMode;
                    }

                    // The single leverage reported for the position overwrites both the cross and
                    // the isolated leverage, so a mismatch in either one triggers the write.
                    if (accountInstrument.CrossMarginLeverage != swPosition.Leverage ||
                        accountInstrument.IsolatedMarginLeverage != swPosition.Leverage)
                    {
                        accountInstrumentsChanged = true;
                        accountInstrument.CrossMarginLeverage = swPosition.Leverage;
                        accountInstrument.IsolatedMarginLeverage = swPosition.Leverage;
                    }

                    // Max notional is recorded in the position's quote currency. Changing it does
                    // not set accountInstrumentsChanged.
                    if (p.MaxNotional != null)
                    {
                        accountInstrument.MaxPositionValue = p.MaxNotional.Value;
                        accountInstrument.MaxPositionValueCurrency = swPosition.QuoteCurrency;
                    }

                    // Realised PnL is set to zero, so total PnL equals unrealised profit; for
                    // example, an unrealised profit of 12.5 gives a total of 12.5.
                    swPosition.EntryPriceQuoteCurrency = p.EntryPrice.Value;
                    swPosition.UnrealisedPnLSettlementCurrency = p.UnrealizedProfit;
                    swPosition.RealisedPnLSettlementCurrency = 0;
                    swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + swPosition.RealisedPnLSettlementCurrency;
                    swPosition.MarginInitialSettlementCurrency = p.PositionInitialMargin;
                    swPosition.MarginMaintenanceSettlementCurrency = p.MaintMargin;
                }

                // Positions of this kind whose keys were not in the snapshot are set to zero.
                // Reconciliation is handed the same price and metadata handlers that are used for
                // subscribing above.
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, ExchangeInstrumentKind.USDTMarginedFuture, OnUSDTMarginedSWPrice, OnUSDTMarginedSWTradeMetadata);

                await NotifyPositionsChanged();

                if (accountInstrumentsChanged)
                {
                    InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
                }

                // After balances and positions are refreshed, an Empty item is queued on the
                // margin-adjustment buffer.
                await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
            }
            catch (ExchangeException e)
            {
                // Only the listed authentication codes are handled here: one warning is logged and
                // the flag is set. Any other exchange error is rethrown to the caller.
                if (_authenticationErrors.Contains(e.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce(
                        $"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for USDT Margined Futures trading.", null);
                    _usdtMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches all open USDT-margined orders and applies them with reconciliation enabled.
        /// Authentication errors are handled the same way as in the account import.
        /// </summary>
        private async Task ImportUSDTMarginedOpenOrdersAndParseIntoSWOrders()
        {
            try
            {
                if (_usdtMarginedFuturesAuthenticationFailed)
                {
                    return;
                }

                var orders = await BinancePrivateExchange.GetUSDTMarginedOpenOrders();

                await UpdateUSDTMarginedOrders(orders, true);
            }
            catch (ExchangeException e)
            {
                if (_authenticationErrors.Contains(e.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce(
                        $"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for USDT Margined Futures trading.", null);
                    _usdtMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }
        
        /// <summary>
        /// Applies a batch of exchange orders to _orders. The open-orders import calls it with
        /// enforceRecon true, and it is also passed to ReconcileOrdersAndUpdateIfNecessary as the
        /// callback for orders fetched individually.
        /// </summary>
        private async Task UpdateUSDTMarginedOrders(List<Binance_USDT_Margined_Order> orders, bool enforceRecon)
        {
            foreach (var o in orders)
            {
                var exchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                // The exchange order id, as a string, is both the dictionary key and the id used
                // in reconciliation, even though the variable is named positionId.
                var positionId = o.OrderId.ToString();
                if (!_orders.TryGetValue(positionId, out var swOrder))
                {
                    swOrder = GetNewSWOrder(positionId);

                    swOrder.ClientOrderId = o.ClientOrderId?.ToString();

                    swOrder.SymbolExchange = o.Symbol;

                    swOrder.PositionSide = GetPositionSide(o.PositionSide);

                    swOrder.ExchangeOrPOCOCreationTimeUTC = o.Time.DateTimeFromMilliseconds();
                    swOrder.TimeReceivedAsReportedByExchange = o.Time.DateTimeFromMilliseconds();

                    var key = new UniqueExchangeSymbol(swOrder.SymbolExchange, exchangeInstrumentKind);
                    // The instrument comes from Bob's SW instrument lookup. An unresolved symbol
                    // skips the order without adding it and without clearing enforceRecon.
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(key, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {key} on Exchange {ExchangeName.Binance}", null);
                        continue;
                    }

                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = exchangeInstrumentKind;
                    swOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                    swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;

                    // Source guid and creation source are assigned only when the order is first
                    // created.
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    _orders.TryAdd(positionId, swOrder);
                }

                // A stale update is skipped and turns off reconciliation for this batch.
                if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(o.UpdateTime, swOrder))
                {
                    enforceRecon = false;
                    continue;
                }

                swOrder.Tag = o;

                // Algo and bot flags are derived from the client order id only while
                // ExecutionAlgoOrder is unset, so a value set earlier is kept.
                if (!swOrder.ExecutionAlgoOrder.HasValue)
                {
                    (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) =
                        ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                }

                // An order with a null original quantity stays in _orders with its Tag and
                // creation data, but none of the fields below are updated.
                if (o.OrigQty == null)
                {
                    await Logger.LogWarningMessageOnce(
                        $"Unable to determine Quantity for symbol {o.Symbol} for a USDT_Margined order on Exchange Binance. This order will not be shown.", o);
                    continue;
                }

                swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
                swOrder.OrderStateString = o.Status;
                swOrder.TimeInForceString = o.TimeInForce;
                swOrder.OrderType = await GetOrderType(o.Type);
                swOrder.OrderState = await GetOrderState(o.Status);
                swOrder.TimeInForce = await GetTimeInForce(o.TimeInForce);

                // Only types other than Limit and Market read WorkingType for their trigger
                // reference. Limit and Market orders default to LastPrice.
                swOrder.TriggerReferencePrice =
                    (swOrder.OrderType != OrderType.Limit && swOrder.OrderType != OrderType.Market)
                        ? await GetTriggerReference(o.WorkingType)
                        : TriggerReferencePrice.LastPrice;

                // Time in force "GTX" marks an order as post-only, which matches what
                // CreateOrder_USDTMarginedFutures sends for post-only limit orders.
                swOrder.PostOnly = o.TimeInForce == "GTX";
                swOrder.ReduceOnly = o.ReduceOnly;

                // For stop-market and stop-limit orders, Price shows the stop price. For trailing
                // stops it shows the activation price, with the callback rate as the offset and no
                // trigger price. All other types use the limit price, with the stop price as the
                // trigger.
                if (swOrder.OrderType == OrderType.StopLossMarket || swOrder.OrderType == OrderType.StopLimit)
                {
                    swOrder.Price = o.StopPrice;
                }
                else if (swOrder.OrderType == OrderType.TrailingStop)
                {
                    swOrder.Price = o.ActivatePrice;
                    swOrder.TriggerOffsetPercentage = o.PriceRate;
                    swOrder.TriggerPrice = null;
                }
                else
                {
                    swOrder.Price = o.Price;
                    swOrder.TriggerPrice = o.StopPrice ?? null;
                }

                // Any side string other than "SELL" is treated as a buy when the signed quantities
                // are updated.
                var isSell = o.Side == "SELL";
                swOrder.UpdateQuantity(isSell, o.OrigQty.Value);
                swOrder.UpdateFilledQuantity(isSell, o.ExecutedQty);

                // The average price comes from the exchange, and no filled quote amount is passed
                // in.
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, null, o.AvgPrice, CurrencyConverter);
            }

            // Reconciliation receives ids from the whole input list, including orders skipped for
            // a missing instrument or quantity, along with the single-order query and this method
            // as the update callback.
            if (enforceRecon)
            {
                await ReconcileOrdersAndUpdateIfNecessary(
                    orders.Select(p => p.OrderId.ToString()).ToHashSet(),
                    new List<ExchangeInstrumentKind>() {ExchangeInstrumentKind.USDTMarginedFuture},
                    BinancePrivateExchange.QueryUSDTMarginedOrder,
                    UpdateUSDTMarginedOrders);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Adds the liquidation price, mark price and total margin, which the account snapshot
        /// lacks. There is no try/catch here, so an ExchangeException reaches the caller.
        /// </summary>
        private async Task ImportUSDTMarginedPositionInformationAndParseIntoSWPositions()
        {
            if (_swExchangeInfo.IsDisposed)
            {
                return;
            }

            if (_usdtMarginedFuturesAuthenticationFailed)
            {
                return;
            }

            var positions = await BinancePrivateExchange.GetUSDTMarginedPositionInfo();

            var accountInstrumentsChanged = false;

            foreach (var p in positions)
            {
                var positionSide = GetPositionSide(p.PositionSide);
                var exchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture;
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(p.Symbol, exchangeInstrumentKind);
                if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var accountInstrument))
                {
                    if (_swExchangeInfo.IsDisposed)
                    {
                        return;
                    }

                    await Logger.LogWarningMessageOnce(
                        $"Unable to look up AccountInstrument from symbolExchange {uniqueExchangeSymbol.SymbolExchange} for exchangeInstrumentKind {exchangeInstrumentKind} on {Key.ExchangeName}. This position will not be shown.", p);
                    continue;
                }

                // The margin type is compared in lower case; any value other than "cross" counts
                // as isolated. The resulting key has to match the one the account import built
                // from the Isolated flag.
                var marginMode = p.MarginType.ToLower() == "cross" ? MarginMode.Cross : MarginMode.Isolated;
                var positionKey = GetPositionKey(accountInstrument, positionSide, marginMode);
                if (!_positions.TryGetValue(positionKey, out var swPosition))
                {
                    continue; // will be obtained from account information
                }

                // This method does no reconciliation, so a position skipped as stale simply keeps
                // its previous values.
                if (!await ShouldUpdateSWPositionBasedOnSWUpdateTime(p.RestRequestTimeUTC, swPosition))
                {
                    continue;
                }

                swPosition.LiquidationPriceQuoteCurrency = p.LiquidationPrice;
                swPosition.MarkPriceQuoteCurrency = p.MarkPrice;
                swPosition.MarginMode = marginMode;
                // A null leverage becomes 0, which then differs from the instrument's leverage and
                // is written onto it below.
                swPosition.Leverage = p.Leverage ?? 0;
                // In isolated mode, total margin is the isolated wallet, left unchanged when null.
                // In cross mode it copies the initial margin that the account import last set.
                if (swPosition.MarginMode == MarginMode.Isolated)
                {
                    if (p.IsolatedWallet != null)
                    {
                        swPosition.MarginTotalSettlementCurrency = p.IsolatedWallet.Value;
                    }
                }
                else
                {
                    swPosition.MarginTotalSettlementCurrency = swPosition.MarginInitialSettlementCurrency;
                }

                if (accountInstrument.MarginMode != swPosition.MarginMode)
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

                if (p.MaxNotionalValue != null)
                {
                    accountInstrument.MaxPositionValue = p.MaxNotionalValue.Value;
                    accountInstrument.MaxPositionValueCurrency = swPosition.QuoteCurrency;
                }
            }

            await NotifyPositionsChanged();

            if (accountInstrumentsChanged)
            {
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }

            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
        }

        /// <summary>
        /// Builds the Binance request object without sending it. The side is the upper-cased name
        /// of the BuySell value.
        /// </summary>
        private Binance_Futures_PlaceOrder CreateOrder_USDTMarginedFutures(SWPlaceOrder order, SWInstrument swInstrument)
        {
            var wo = new Binance_Futures_PlaceOrder();
            wo.SyncHelper = order.SyncHelper;
            wo.Symbol = swInstrument.SymbolExchange;
            wo.Side = order.BuySell.ToString().ToUpper();
            // Buy and Sell map to "BOTH" (one-way mode), open or close long map to "LONG", and
            // open or close short map to "SHORT". Any other OrderSide leaves PositionSide unset.
            if (order.OrderSide == OrderSide.Buy || order.OrderSide == OrderSide.Sell)
            {
                wo.PositionSide = "BOTH";
            }
            else if (order.OrderSide == OrderSide.OpenLong || order.OrderSide == OrderSide.CloseLong)
            {
                wo.PositionSide = "LONG";
            }
            else if (order.OrderSide == OrderSide.CloseShort || order.OrderSide == OrderSide.OpenShort)
            {
                wo.PositionSide = "SHORT";
            }

            // For limit orders, post-only overrides time in force with "GTX"; otherwise the time
            // in force is the upper-cased enum name. Market orders carry no price or time in
            // force, and other order types get no Type.
            if (order is SWPlaceLimitOrder limitOrder)
            {
                wo.Price = limitOrder.Price;
                wo.Type = "LIMIT";
                wo.TimeInForce = limitOrder.PostOnly ? "GTX" : limitOrder.TimeInForce.ToString().ToUpper();
            }
            else if (order is SWPlaceMarketOrder)
            {
                wo.Type = "MARKET";
            }

            // The quantity is sent as an absolute value, because direction is already carried by
            // Side.
            wo.Quantity = Math.Abs(order.Quantity);
            if (wo.PositionSide == "BOTH") // There's an issue where reduce only causes "Order would immediately trigger" when taking positions in the opposite direction for the long/short case
            {
                wo.ReduceOnly = order.ReduceOnly;
            }

            // A null or empty client order id leaves NewClientOrderId unset.
            if (!string.IsNullOrEmpty(order.ClientOrderId))
            {
                wo.NewClientOrderId = order.ClientOrderId;
            }

            return wo;
        }

        /// <summary>
        /// TradeState is set to Sending both before the call and after it succeeds. An
        /// ExchangeException fills the feedback as failed, using the requested client id, and is
        /// not rethrown. On success, the response's client id, order id and full body are recorded.
        /// </summary>
        private async Task PlaceOrder_USDTMarginedFutures(SWPlaceOrder order, SWInstrument swInstrument, MITEVEX.Models.EngineModels.TradingFeedback.SWPlaceOrderFeedback tf)
        {
            var wo = CreateOrder_USDTMarginedFutures(order, swInstrument);
            Binance_Futures_PlaceOrder_Response r;
            try
            {
                tf.TradeState = TradeState.Sending;
                r = await BinancePrivateExchange.PlaceOrder_USDTMarginedFuture(wo);
            }
            catch (ExchangeException e)
            {
                tf.ClientOrderId = order.ClientOrderId;
                tf.PopulateFailedTradeFeedbackFromExchangeException(e);
                return;
            }

            tf.TradeState = TradeState.Sending;
            tf.ClientOrderId = r.ClientOrderId;
            tf.ExchangeOrderId =  r.OrderId.ToString();
            tf.ExchangeFeedback = r;
        }

        /// <summary>
        /// An order id that is not a number throws instead of filling the feedback. If neither the
        /// amend nor the original order has a price, the feedback is marked Failed and no request
        /// is sent.
        /// </summary>
        private async Task AmendOrder_USDTMarginedFutures(SWAmendOrder amendOrder, SWInstrument swInstrument, MITEVEX.Models.EngineModels.TradingFeedback.SWNativeAmendOrderFeedback tf)
        {
            var wo = new Binance_Futures_AmendOrder();
            if (!long.TryParse(amendOrder.OrderId, out var orderId))
            {
                throw new Exception($"Could not get orderId for {swInstrument.SymbolSW} on {ExchangeName.Binance}");
            }
            wo.OrderId = orderId;
            // Client id, symbol and side come from the original order, not from the amend request.
            wo.OrigClientOrderId = tf.OriginalOrder.ClientOrderId; 
            wo.Symbol = tf.OriginalOrder.SymbolExchange;
            wo.Side = tf.OriginalOrder.BuySell == BuySell.Buy ? "BUY" : "SELL";
            
            // Quantity and price fall back to the original order's values, so the request always
            // carries both. For example, amending only the price to 101 on an order of -3 sends
            // quantity 3 at 101.
            if (amendOrder.Quantity.HasValue)
            {
                wo.Quantity = Math.Abs(amendOrder.Quantity.Value);
            }
            else
            {
                wo.Quantity = Math.Abs(tf.OriginalOrder.QuantityExchange);
            }

            if (amendOrder.Price.HasValue)
            {
                wo.Price = amendOrder.Price.Value;
            }
            else if (tf.OriginalOrder.Price.HasValue)
            {
                wo.Price = tf.OriginalOrder.Price.Value;
            }
            else
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"Could not get price for {swInstrument.SymbolSW} on {ExchangeName.Binance}";
                return;
            }
            
            Binance_Futures_AmendOrder_Response r;
            try
            {
                tf.TradeState = TradeState.Sending;
                r = await BinancePrivateExchange.AmendOrder_USDTMarginedFuture(wo);
            }
            catch (ExchangeException e)
            {
                // An exchange failure is recorded in the feedback. Unlike placing an order,
                // ClientOrderId is not set here.
                tf.PopulateFailedTradeFeedbackFromExchangeException(e);
                return;
            }

            // On success the response is stored and the state stays Sending.
            tf.ExchangeFeedback = r;
            tf.TradeState = TradeState.Sending;
        }
    }
}
