/*
 * Coin-margined futures support for one exchange connection. Private REST snapshots of the
 * account, positions and open orders are folded into the shared `_balances`, `_positions` and
 * `_orders` dictionaries, and place-order requests are built here. When a position goes from zero
 * to non-zero, the position import subscribes two stream handlers that keep mark price, last
 * price, unrealised PnL and open interest current between snapshots. The account import only fills
 * margin and leverage on positions the position import has already created, so positions must be
 * imported before those margins appear. Every import stops for good once an authentication error
 * code has been seen, and rethrows other `ExchangeException`s. A snapshot older than held data
 * turns off reconciliation for that pass.
 */
using Nethereum.ABI.Decoders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using System.Web;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Stream handler registered by the position import. For each coin-margined position on the
        /// symbol, it copies mark and last price only when the incoming value is present and
        /// differs, so an unchanged tick raises no notification. On a mark change it recomputes
        /// unrealised PnL with the inverse-contract formula, in settlement coin rather than quote
        /// currency.
        /// </summary>
        protected async Task OnCoinMarginedSWPrice(SWPriceDTO swPrice)
        {
            // Numerator of the mark-price reciprocal; at 1 both terms are plain reciprocals of
            // entry and mark price.
            decimal contractValuation = 1m;
            var positionChanges = false;
            foreach (var swPosition in GetPositionsForSymbolAndKind(swPrice.SymbolSW, ExchangeInstrumentKind.CoinMarginedFuture))
            {
                if (swPrice.MarkPrice != null && swPosition.MarkPriceQuoteCurrency != swPrice.MarkPrice)
                {
                    positionChanges = true;
                    swPosition.MarkPriceQuoteCurrency = swPrice.MarkPrice.Value;
                    
                    // Decimal division by a zero entry or mark price would throw, so PnL keeps its
                    // previous value until both prices are known.
                    if (swPosition.EntryPriceQuoteCurrency != 0 && swPosition.MarkPriceQuoteCurrency != 0)
                    {
                        // Worked example: multiplier 100 and 10 contracts give 1000 quote units.
                        // With entry 50000, 1/50000 = 0.00002; with mark 40000, 1/40000 =
                        // 0.000025. Delta is -0.000005, so PnL is -0.005 coin for a long; -10
                        // contracts gives +0.005.
                        var upnl = swPosition.Multiplier * swPosition.QuantityExchange;
                        var invEntryPrice = 1m / swPosition.EntryPriceQuoteCurrency;
                        var invMarkPrice = contractValuation / swPosition.MarkPriceQuoteCurrency;
                        var priceDelta = invEntryPrice - invMarkPrice;
                        swPosition.UnrealisedPnLSettlementCurrency = upnl * priceDelta;
                    }

                }

                // Last price only marks the positions as changed; it takes no part in the PnL
                // calculation.
                if (swPrice.LastPrice != null && swPosition.LastPriceQuoteCurrency != swPrice.LastPrice)
                {
                    positionChanges = true;
                    swPosition.LastPriceQuoteCurrency = swPrice.LastPrice.Value;
                }
            }

            // One notification per message, however many positions on the symbol changed.
            if (positionChanges)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Stream handler registered alongside the price handler. It copies the instrument's open
        /// interest onto each coin-margined position on the symbol when the value is present and
        /// different.
        /// </summary>
        private async Task OnCoinMarginedSWTradeMetadata(SWTradeMetadatumDTO tradeMetadatum)
        {
            var positionChanges = false;
            foreach (var swPosition in GetPositionsForSymbolAndKind(tradeMetadatum.SymbolSW, ExchangeInstrumentKind.CoinMarginedFuture))
            {
                if (tradeMetadatum.OpenInterestInDefaultCurrency != null && swPosition.InstrumentOpenInterest != tradeMetadatum.OpenInterestInDefaultCurrency)
                {
                    positionChanges = true;
                    swPosition.InstrumentOpenInterest = tradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }

            if (positionChanges)
            {
                await NotifyPositionsChanged();
            }
        }

        /// <summary>
        /// Applies the account snapshot: creates or updates one balance per asset, reconciles the
        /// balance set, then copies initial margin, maintenance margin and leverage onto existing
        /// positions.
        /// </summary>
        public async Task ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts()
        {
            try
            {
                // Once disposed, no request is sent and no shared state is touched.
                if (_swExchangeInfo.IsDisposed)
                {
                    return;
                }

                // After an authentication failure this product stays disabled for the rest of the
                // instance, so no further requests are made.
                if (_coinMarginedFuturesAuthenticationFailed)
                {
                    return;
                }

                var response = await this.BinancePrivateExchange.GetCoinMarginedAccountInformation();
                // Cleared as soon as any asset is skipped as stale, so a stale snapshot never
                // drives balance removal.
                var enforceRecon = true;

                foreach (var bBal in response.Assets)
                {
                    // Assets with a null wallet balance are neither created nor updated, yet their
                    // names still go into the set passed to reconciliation.
                    if (bBal.WalletBalance != null)
                    {
                        // The key combines instrument kind and asset, so a coin-margined balance
                        // in a coin does not share an entry with other kinds in the same coin.
                        var key = GetBalanceKey(ExchangeInstrumentKind.CoinMarginedFuture, bBal.Asset);
                        if (!_balances.TryGetValue(key, out var swBalance))
                        {
                            swBalance = GetNewSWBalance(key);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                            SetBaseCurrencyOnSWBalance(swBalance, bBal.Asset);
                            await SetSWBalanceDisplayBaseCurrency(swBalance);
                            _balances.TryAdd(key, swBalance);
                        }

                        // The response carries a single update time, so the staleness test uses
                        // the same timestamp for every asset.
                        if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(response.UpdateTime, swBalance))
                        {
                            enforceRecon = false;
                            continue;
                        }

                        // The raw exchange record is kept on the balance as its tag.
                        swBalance.Tag = bBal;
                        swBalance.BaseCurrency_WalletBalance = bBal.WalletBalance.Value;
                        swBalance.BaseCurrency_InitialMargin = bBal.InitialMargin;
                        // The exchange's maintenance margin is stored in the variation-margin
                        // field.
                        swBalance.BaseCurrency_VariationMargin = bBal.MaintMargin;
                        swBalance.BaseCurrency_UPnl = bBal.UnrealizedProfit ?? 0;
                        swBalance.BaseCurrency_RPnl = null;
                        swBalance.BaseCurrency_Available = bBal.AvailableBalance;
                        // Example: wallet balance 2.5 and unrealised PnL -0.1 give a NAV of 2.4.
                        swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
                    }
                }

                if (enforceRecon)
                {
                    // Reconciliation receives every asset name in the snapshot, so any
                    // coin-margined balance not listed there is dealt with by the base class.
                    await ReconcileBalancesAndRemoveIfNecessary(response.Assets.Select(b => b.Asset).ToHashSet(), ExchangeInstrumentKind.CoinMarginedFuture);
                }

                // Balances are notified even when the loop skipped every asset.
                await NotifyBalancesChanged();

                var changes = false;
                foreach (var swPos in response.Positions)
                {
                    var positionSide = GetPositionSide(swPos.PositionSide);
                    var exchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                    var uniqueInstrumentSymbol = new UniqueExchangeSymbol(swPos.Symbol, exchangeInstrumentKind);
                    // An unknown symbol is skipped with a one-time warning. If the lookup fails
                    // because the instance was disposed, the method returns quietly instead of
                    // logging.
                    if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueInstrumentSymbol, out var accountInstrument))
                    {
                        if (_swExchangeInfo.IsDisposed)
                        {
                            return;
                        }
                        await Logger.LogWarningMessageOnce("Unable to look up AccountInstrument from symbolExchange " + uniqueInstrumentSymbol.SymbolExchange + " for exchangeInstrumentKind " + exchangeInstrumentKind + " on " + Key.ExchangeName + ". This position will not be shown.", swPos);
                        continue;
                    }

                    // The margin mode comes from the account instrument, which the position import
                    // keeps in step with the exchange. The key built here must match the one that
                    // import used, or the lookup below misses.
                    var marginMode = accountInstrument.MarginMode;

                    var positionKey = GetPositionKey(accountInstrument, positionSide, marginMode);
                    // This import never creates positions; a position not yet built by the
                    // position import gets no margin values this pass.
                    if (!_positions.TryGetValue(positionKey, out var swPosition))
                    {
                        continue;
                    }

                    // Any matched position counts as a change, even if the copied values are the
                    // same as before.
                    changes = true;
                    swPosition.MarginInitialSettlementCurrency = swPos.PositionInitialMargin;
                    swPosition.MarginMaintenanceSettlementCurrency = swPos.MaintMargin;
                    swPosition.Leverage = swPos.Leverage;
                }

                if (changes)
                {
                    await NotifyPositionsChanged();
                }

                // An empty marker is queued for the margin-adjustment buffer after each successful
                // import.
                await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
            }
            catch (ExchangeException ex)
            {
                // Only the listed authentication codes are absorbed. They log a one-time warning
                // and set the flag checked at the top of every import. Any other exchange error is
                // rethrown with its original stack.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {this.BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for Coin Margined Futures trading.", null);
                    _coinMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies the position snapshot. Each record creates or updates a position and keeps the
        /// account instrument's margin mode, leverage and maximum position size in step. Stream
        /// subscriptions follow zero crossings, and unseen positions are reconciled.
        /// </summary>
        public async Task ImportCoinMarginedPositionsInformationAndParseIntoSWPositions()
        {
            try
            {
                if (_swExchangeInfo.IsDisposed)
                {
                    return;
                }

                if (_coinMarginedFuturesAuthenticationFailed)
                {
                    return;
                }

                var response = await this.BinancePrivateExchange.GetCoinMarginedPositionInformation();
                var enforceRecon = true;
                var accountInstrumentsChanged = false;
                // Every key seen in the snapshot is collected, including ones later skipped, so
                // reconciliation does not zero a position that was merely stale or incomplete.
                var positionKeysInMessage = new HashSet<string>();
                foreach (var swPos in response)
                {
                    var positionSide = GetPositionSide(swPos.PositionSide);
                    var exchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                    var uniqueInstrumentSymbol = new UniqueExchangeSymbol(swPos.Symbol, exchangeInstrumentKind);
                    if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueInstrumentSymbol, out var accountInstrument))
                    {
                        if (_swExchangeInfo.IsDisposed)
                        {
                            return;
                        }
                        
                        await Logger.LogWarningMessageOnce("Unable to look up AccountInstrument from symbolExchange " + uniqueInstrumentSymbol.SymbolExchange + " for exchangeInstrumentKind " + exchangeInstrumentKind + " on " + Key.ExchangeName + ". This position will not be shown.", swPos);
                        continue;
                    }

                    // Margin type is matched case-insensitively after trimming, and any value
                    // other than "cross" counts as isolated. The mode is part of the key, so one
                    // symbol in cross and in isolated mode gives two positions.
                    var marginMode = swPos.MarginType.ToLower().Trim() == "cross" ? MarginMode.Cross : MarginMode.Isolated;

                    var positionKey = GetPositionKey(accountInstrument, positionSide, marginMode);
                    positionKeysInMessage.Add(positionKey);
                    if (!_positions.TryGetValue(positionKey, out var swPosition))
                    {
                        // A new position copies its instrument identity and currencies from the
                        // account instrument and is stored before the staleness check, so it
                        // exists in the dictionary even if it is skipped below.
                        swPosition = GetNewSWPosition(positionKey);
                        swPosition.InstrumentHashCode = accountInstrument.HashCode;
                        swPosition.SymbolSW = accountInstrument.SymbolSW;
                        swPosition.SymbolExchange = swPos.Symbol;
                        swPosition.InstrumentKind = accountInstrument.InstrumentKind;
                        swPosition.ExchangeInstrumentKind = exchangeInstrumentKind;
                        swPosition.BaseCurrency = accountInstrument.BaseCurrency;
                        swPosition.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
                        swPosition.QuoteCurrency = accountInstrument.QuoteCurrency;
                        swPosition.SettlementCurrency = accountInstrument.SettlementCurrency;
                        swPosition.PositionSide = positionSide;
                        swPosition.Id = positionKey;
                        _positions.TryAdd(positionKey, swPosition);
                    }

                    // Futures
                    if (!await ShouldUpdateSWPositionBasedOnSWUpdateTime(swPos.RestRequestTimeUTC, swPosition))
                    {
                        // A position older than held data is left untouched, and the whole pass
                        // skips reconciliation.
                        enforceRecon = false;
                        continue;
                    }

                    swPosition.Tag = swPos;
                    
                    // A missing amount leaves the position with its earlier values and skips the
                    // remaining fields and any subscription change.
                    if (swPos.PositionAmount == null)
                    {
                        await Logger.LogWarningMessageOnce("Unable to obtain QuantityExchange for position " + swPos.Symbol + " on Exchange " + this.Key.ExchangeName + ". This position will not be shown.", swPos);
                        continue;
                    }
                    // The old quantity is kept so a zero crossing can be detected after the new
                    // amount is written.
                    var previousQuantityExchange = swPosition.QuantityExchange;
                    swPosition.QuantityExchange = swPos.PositionAmount.Value;
                    swPosition.QuantityExchangeUnit = accountInstrument.GetDefaultQuantityCurrency();

                    if (accountInstrument.Multiplier == null)
                    {
                        await Logger.LogWarningMessageOnce("Unable to obtain Multiplier for position " + swPos.Symbol + " on Exchange " + this.Key.ExchangeName + ". This position will not be shown.", swPos);
                        continue;
                    }

                    swPosition.Multiplier = accountInstrument.Multiplier.Value;
                    // Contracts times multiplier: 10 contracts at a multiplier of 100 give 1000
                    // quote units.
                    swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * swPosition.Multiplier;

                    if (swPos.EntryPrice == null)
                    {
                        await Logger.LogWarningMessageOnce("Unable to obtain EntryPrice for position " + swPos.Symbol + " on Exchange " + this.Key.ExchangeName + ". This position will not be shown.", swPos);
                        continue;
                    }

                    // With 1000 quote units at entry 50000 this gives 0.02 base. A zero entry
                    // price leaves the earlier base quantity in place instead of dividing by zero.
                    if (swPos.EntryPrice.Value != 0)
                    {
                        swPosition.EntryQuantityBaseCurrency = swPosition.EntryQuantityQuoteCurrency / swPos.EntryPrice.Value;
                    }

                    swPosition.ExposureCurrency = accountInstrument.GetExposureCurrency();
                    // Exposure in quote currency has the opposite sign to the position, so a long
                    // of 1000 quote units records -1000.
                    swPosition.ExposureQuoteCurrency = -1.0m * swPosition.EntryQuantityQuoteCurrency;

                    // Streams are subscribed only on a move from zero to non-zero and dropped only
                    // on a move back to zero. A position that stays open or stays flat makes no
                    // subscription calls, which avoids repeated registration.
                    if (previousQuantityExchange == 0 && swPosition.QuantityExchange != 0)
                    {
                        await this.Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnCoinMarginedSWPrice, 0);
                        await this.Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnCoinMarginedSWTradeMetadata, 0);
                    }
                    else if (previousQuantityExchange != 0 && swPosition.QuantityExchange == 0)
                    {
                        await this.Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnCoinMarginedSWPrice, 0);
                        await this.Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnCoinMarginedSWTradeMetadata, 0);
                    }
                    
                    // Delta is fixed at 1 for these futures.
                    swPosition.Delta = 1m;
                    swPosition.ExpiryDateTime = accountInstrument.ExpiryDateTime;
                    swPosition.MarginMode = swPos.MarginType.ToLower().Trim() == "cross" ? MarginMode.Cross : MarginMode.Isolated;
                    swPosition.Leverage = swPos.Leverage;

                    // The exchange's margin mode is written back to the account instrument, so
                    // later account imports build the same position key. The change is flagged for
                    // the update event at the end.
                    if (accountInstrument.MarginMode != swPosition.MarginMode)
                    {
                        accountInstrumentsChanged = true;
                        accountInstrument.MarginMode = swPosition.MarginMode;
                    }

                    // Both leverage fields are set to the position's leverage whenever either one
                    // differs from it.
                    if (accountInstrument.CrossMarginLeverage != swPosition.Leverage || accountInstrument.IsolatedMarginLeverage != swPosition.Leverage)
                    {
                        accountInstrumentsChanged = true;
                        accountInstrument.CrossMarginLeverage = swPosition.Leverage;
                        accountInstrument.IsolatedMarginLeverage = swPosition.Leverage;
                    }

                    // The exchange's maximum quantity is recorded as the instrument's maximum
                    // position value, in the position's base currency.
                    if (swPos.MaxQty != null)
                    {
                        accountInstrument.MaxPositionValue = swPos.MaxQty.Value;
                        accountInstrument.MaxPositionValueCurrency = swPosition.BaseCurrency;
                    }

                    swPosition.EntryPriceQuoteCurrency = swPos.EntryPrice.Value;
                    swPosition.MarkPriceQuoteCurrency = swPos.MarkPrice;
                    swPosition.LiquidationPriceQuoteCurrency = swPos.LiquidationPrice;
                    swPosition.UnrealisedPnLSettlementCurrency = swPos.UnRealizedProfit;
                    swPosition.RealisedPnLSettlementCurrency = null;
                    // Realised PnL is cleared, so total PnL equals unrealised PnL.
                    swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + (swPosition.RealisedPnLSettlementCurrency ?? 0m);

                    // Isolated positions take their margin from the isolated wallet when it is
                    // present. Cross positions reuse the initial margin, which the account import
                    // filled on an earlier pass.
                    if (swPosition.MarginMode == MarginMode.Isolated)
                    {
                        if (swPos.IsolatedWallet != null)
                        {
                            swPosition.MarginTotalSettlementCurrency = swPos.IsolatedWallet.Value;
                        }
                    }
                    else
                    {
                        swPosition.MarginTotalSettlementCurrency = swPosition.MarginInitialSettlementCurrency;
                    }
                }

                if (enforceRecon)
                {
                    // The same two handlers used for subscription are passed in, together with the
                    // keys seen in this snapshot.
                    await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, ExchangeInstrumentKind.CoinMarginedFuture, OnCoinMarginedSWPrice, OnCoinMarginedSWTradeMetadata);
                }

                await NotifyPositionsChanged();

                // The instrument-updated event fires only when a margin mode or leverage was
                // actually changed in this pass.
                if (accountInstrumentsChanged)
                {
                    InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
                }

                await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {this.BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for Coin Margined Futures trading.", null);
                    _coinMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Fetches all open coin-margined orders and hands them to the shared order update with
        /// reconciliation on, because the list is a full snapshot. Unlike the other imports, it
        /// does not check for disposal.
        /// </summary>
        private async Task ImportCoinMarginedOpenOrdersAndParseIntoSWOrders()
        {
            try
            {
                if (_coinMarginedFuturesAuthenticationFailed)
                {
                    return;
                }

                var coinMarginedOpenOrders = await this.BinancePrivateExchange.GetCoinMarginedOpenOrders();
                await UpdateCoinMarginedOrders(coinMarginedOpenOrders, true);
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {this.BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for Coin-Margined Futures trading.", null);
                    _coinMarginedFuturesAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Creates or updates one order per exchange record and may then reconcile the stored
        /// coin-margined orders against this batch. It is also passed to reconciliation as its
        /// update callback.
        /// </summary>
        private async Task UpdateCoinMarginedOrders(List<Binance_Coin_Margined_Order> orders, bool enforceRecon)
        {
            foreach (var order in orders)
            {
                var exchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;

                var orderId = order.OrderId.ToString();
                // Orders are keyed by the exchange's order id as a string.
                if (!_orders.TryGetValue(orderId, out var swOrder))
                {
                    swOrder = GetNewSWOrder(orderId);
                    swOrder.ClientOrderId = order.ClientOrderId?.ToString();
                    swOrder.SymbolExchange = order.Symbol;
                    // Only "LONG" and "SHORT" map to a hedged side; any other value, such as the
                    // one-way "BOTH", becomes Net.
                    switch(order.PositionSide.ToUpper().Trim())
                    {
                        case "LONG":
                            swOrder.PositionSide = PositionSide.Long;
                            break;
                        case "SHORT":
                            swOrder.PositionSide = PositionSide.Short;
                            break;
                        default:
                            swOrder.PositionSide = PositionSide.Net;
                            break;
                    }

                    var uniqueInstrumentSymbol = new UniqueExchangeSymbol(swOrder.SymbolExchange, exchangeInstrumentKind);
                    // An order whose instrument cannot be resolved is skipped before it is stored,
                    // so it is retried on the next update.
                    if (!this.Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueInstrumentSymbol, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueInstrumentSymbol} on Exchange {ExchangeName.Binance}", null);
                        continue;
                    }

                    swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder.InstrumentHashCode = swInstrument.HashCode;
                    swOrder.SymbolSW = swInstrument.SymbolSW;
                    swOrder.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = exchangeInstrumentKind;
                    swOrder.SettlementCurrency =  swInstrument.SettlementCurrency;
                    swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;
                    swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    // Both timestamps come from the order's creation time, which is given in epoch
                    // milliseconds.
                    swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.Time);
                    swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.Time);
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
                    _orders.TryAdd(orderId, swOrder);

                }

                // A record older than the stored order is skipped and turns off reconciliation for
                // this batch.
                if (!await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(order.UpdateTime, swOrder))
                {
                    enforceRecon = false;
                    continue;
                }

                swOrder.Tag = order;
                // Algo and bot links are taken from the client order id only while none is set, so
                // they are resolved at most once per stored order.
                if (swOrder.ExecutionAlgoOrder == null)
                {
                    (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                }

                // Without an original quantity, the order keeps its tag but skips state, price and
                // quantity updates.
                if (order.OrigQty == null)
                {
                    await Logger.LogWarningMessageOnce("Unable to determine Quantity for symbol " + order.Symbol + " for a Coin-Margined order on Exchange Binance. This order will not be shown.", order);
                    continue;
                }

                swOrder.OrderStateString = order.Status;
                swOrder.TimeInForceString = order.TimeInForce;
                swOrder.OrderType = await GetOrderType(order.Type);
                swOrder.OrderState = await GetOrderState(order.Status);
                swOrder.TimeInForce = await GetTimeInForce(order.TimeInForce);

                // Plain market and limit orders have no trigger. Every other type maps the
                // exchange's working type to a trigger reference.
                swOrder.TriggerReferencePrice = swOrder.OrderType == OrderType.Market || swOrder.OrderType == OrderType.Limit ? TriggerReferencePrice.None : await GetTriggerReference(order.WorkingType);

                // The "GTX" time in force is how post-only is expressed, matching the request
                // built below.
                swOrder.PostOnly = string.Equals(order.TimeInForce, "GTX");
                swOrder.ReduceOnly = order.ReduceOnly;
                // For stop-loss market and stop-limit orders, the stop price becomes the order
                // price. Trailing stops use the activation price plus a percentage offset. Other
                // types keep the limit price and carry any stop price as the trigger.
                if (swOrder.OrderType == OrderType.StopLossMarket || swOrder.OrderType == OrderType.StopLimit)
                {
                    swOrder.Price = order.StopPrice;
                }
                else if (swOrder.OrderType == OrderType.TrailingStop)
                {
                    swOrder.Price = order.ActivatePrice;
                    swOrder.TriggerOffsetPercentage = order.PriceRate;
                    swOrder.TriggerPrice = null;
                }
                else
                {
                    swOrder.Price = order.Price;
                    swOrder.TriggerPrice = order.StopPrice ?? null;
                }
                
                // "SELL" makes the quantity updates sign the order as a sell; any other side is
                // treated as a buy.
                var isSell = string.Equals(order.Side, "SELL");
                swOrder.UpdateQuantity(isSell, order.OrigQty);
                swOrder.UpdateFilledQuantity(isSell, order.ExecutedQty);
                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(this.Bob, isSell, null, order.AvgPrice, CurrencyConverter);
            }

            if (enforceRecon)
            {
                // Reconciliation receives every order id in the batch, including skipped ones,
                // along with the single-order query and this method as callback.
                await ReconcileOrdersAndUpdateIfNecessary(orders.Select(p => p.OrderId.ToString()).ToHashSet(), [ExchangeInstrumentKind.CoinMarginedFuture], this.BinancePrivateExchange.QueryCoinMarginedOrder, UpdateCoinMarginedOrders);
            }

            // Orders are notified after every batch, even when nothing was changed.
            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Maps a generic place-order request onto the exchange's futures order fields. The
        /// position side is derived from the order side, type and time in force from the order
        /// subtype, and quantity is sent unsigned.
        /// </summary>
        private Binance_Futures_PlaceOrder CreateOrder_CoinMarginedFutures(SWPlaceOrder order, SWInstrument swInstrument)
        {
            var request = new Binance_Futures_PlaceOrder();
            request.Symbol = swInstrument.SymbolExchange;
            request.SyncHelper = order.SyncHelper;
            request.Side = order.BuySell.ToString().ToUpper();
            // Plain buy and sell map to the one-way side. Open and close orders map to the long or
            // short hedge side by which position they act on.
            if (order.OrderSide == OrderSide.Buy || order.OrderSide == OrderSide.Sell)
            {
                request.PositionSide = nameof(Constants.CoinMarginedFutures.BotOrderSide.BOTH);
            }
            else if (order.OrderSide == OrderSide.OpenLong || order.OrderSide == OrderSide.CloseLong)
            {
                request.PositionSide = nameof(Constants.CoinMarginedFutures.BotOrderSide.LONG);
            }
            else if (order.OrderSide == OrderSide.CloseShort || order.OrderSide == OrderSide.OpenShort)
            {
                request.PositionSide = nameof(Constants.CoinMarginedFutures.BotOrderSide.SHORT);
            }

            if (order is SWPlaceLimitOrder limitOrder)
            {
                request.Price = limitOrder.Price;
                request.Type = nameof(Constants.CoinMarginedFutures.OrderType.LIMIT);
                // Post-only overrides the chosen time in force with "GTX"; otherwise the enum name
                // is sent in upper case.
                request.TimeInForce = limitOrder.PostOnly ? "GTX" : limitOrder.TimeInForce.ToString().ToUpper();
            }
            else if (order is SWPlaceMarketOrder)
            {
                // Market orders carry no price or time in force. Order subtypes other than limit
                // and market get no type.
                request.Type = nameof(Constants.CoinMarginedFutures.OrderType.MARKET);
            }

            // The sign of the quantity is dropped; direction is carried only by the side.
            request.Quantity = Math.Abs(order.Quantity);

            if (string.Equals(request.PositionSide, nameof(Constants.CoinMarginedFutures.BotOrderSide.BOTH)))
            {
                //In Hedged position mode, ReduceOnly parameter is not accepted in place order request.
                if (order.ReduceOnly)
                {
                    request.ReduceOnly = true;
                }
            }

            // A client order id is sent only when one is set, so the exchange assigns its own
            // otherwise.
            if (!string.IsNullOrEmpty(order.ClientOrderId))
            {
                request.NewClientOrderId = order.ClientOrderId;
            }

            return request;
        }
    }
}
