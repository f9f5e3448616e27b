/*
 * Handles Binance coin-margined futures and portfolio-margin accounts for this exchange adapter.
 * It places and amends coin-margined orders and records each outcome on a feedback object. It
 * imports coin-margined fills from trade history and refreshes the hedge-mode flags. It also opens
 * portfolio-margin user-data subscriptions and applies their socket events to balances, positions
 * and orders. All of this goes through the shared `_orders`, `_fills`, `_balances` and
 * `_positions` maps, and ends with the matching Notify calls.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using static MITEVEX.Core.Utilities.Extensions;

namespace MITEVEX.Engine.Exchanges.Binance;

public partial class BinanceSWExchange : SWExchangeBase
{
    #region Private Methods
    
    /// <summary>
    /// Sends a coin-margined order and records the outcome on `tf`. The state moves from Sending to
    /// Successful, or the feedback is filled from the exchange error. Exceptions of any type other
    /// than ExchangeException propagate to the caller.
    /// </summary>
    private async Task PlaceOrder_CoinMarginedFutures(SWPlaceOrder order, Models.Public.SWInstrument swInstrument, SWPlaceOrderFeedback tf)
    {
        // Built outside the try, so an exception while building the request propagates before `tf`
        // is touched.
        var bo = CreateOrder_CoinMarginedFutures(order, swInstrument);
        
        try
        {
            tf.TradeState = TradeState.Sending;
            var result = await BinancePrivateExchange.PlaceOrder_CoinMarginedFuture(bo);
            tf.TradeState = TradeState.Successful;
            tf.ClientOrderId = result.ClientOrderId;
            // The exchange returns a numeric order id, and the feedback stores it as text.
            tf.ExchangeOrderId = result.OrderId.ToString();
            tf.ExchangeFeedback = result;
        }
        // Error intepreted from Exchange's HTTP response.
        catch (ExchangeException e)
        {
            // Set this to the one we submitted because MITEVEX error we return will be parsed 
            tf.ClientOrderId = order.ClientOrderId;
            // The client order id is set just before this call, so the failure feedback can still
            // be matched to the submitted order.
            tf.PopulateFailedTradeFeedbackFromExchangeException(e);
        }
        return;
    }
    
    /// <summary>
    /// Amends a coin-margined order. The request carries the original client id, symbol and side
    /// from `tf.OriginalOrder`, plus a full quantity and price. If no price can be found, `tf` is
    /// marked Failed and nothing is sent.
    /// </summary>
    private async Task AmendOrder_CoinMarginedFutures(SWAmendOrder amendOrder, Models.Public.SWInstrument swInstrument, SWNativeAmendOrderFeedback tf)
    {
        var bo = new Binance_Futures_AmendOrder();
                
        // The order id must parse as a long. Otherwise a plain Exception is thrown, which the
        // catch below does not handle.
        if (!long.TryParse(amendOrder.OrderId, out var orderId))
            throw new Exception($"Could not get orderId for {swInstrument.SymbolSW} on Binance");

        bo.OrderId = orderId;
        bo.OrigClientOrderId = tf.OriginalOrder.ClientOrderId;
        bo.Symbol = tf.OriginalOrder.SymbolExchange;
        // Side comes from the original order. The quantities below are sent as absolute values, so
        // the direction is carried only by this field.
        bo.Side = tf.OriginalOrder.BuySell == BuySell.Buy ? "BUY" : "SELL";

        // We must sent Quantity and Price, regardless of whether they're actually being changed.
            
        // quantity
        if (amendOrder.Quantity.HasValue)
            bo.Quantity = Math.Abs(amendOrder.Quantity.Value);
        else
            bo.Quantity = Math.Abs(tf.OriginalOrder.QuantityExchange);

        // price
        if (amendOrder.Price.HasValue)
            bo.Price = amendOrder.Price.Value;
        else if (tf.OriginalOrder.Price.HasValue) // retrieve the price from the prior order.
            bo.Price = tf.OriginalOrder.Price.Value;
        else
        {
            // Returning here leaves `tf` Failed with a message and sends no request.
            tf.TradeState = TradeState.Failed;
            tf.ErrorMessage = $"Could not get price for {swInstrument.SymbolSW} on Binance";
            return;
        }

        try
        {
            // Sending is set just before the await, so callers can see an amend in flight.
            tf.TradeState = TradeState.Sending;
            var result = await BinancePrivateExchange.AmendOrder_CoinMarginedFuture(bo);
            tf.ExchangeFeedback = result;
            tf.TradeState = TradeState.Successful;
        }
        // Error intepreted from Exchange's HTTP response.
        catch (ExchangeException e)
        {
            tf.PopulateFailedTradeFeedbackFromExchangeException(e);
        }
        return;
    }
    
    /// <summary>
    /// Pulls recent coin-margined trades for every relevant symbol and turns each unseen trade into
    /// a fill. Unknown orders are created on the way. Each new fill adds its commission to its
    /// order, and all new fills are notified once as a batch.
    /// </summary>
    private async Task ImportCoinMarginedFillsSinceLastReconAndUpdate()
    {
        try
        {
            // Set by the catch below after an authentication error, so later calls skip the
            // exchange entirely.
            if (_coinMarginedFuturesAuthenticationFailed) return;
            // No completed recon yet means there is no start time to query from.
            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default) return;
            
            // Symbols are taken from coin-margined orders that are still active or completed at or
            // after the last recon. Each symbol is queried once.
            var swInstrumentsFromWhichToQueryExchangeList = GetOrdersInternal()
                .Where(o => o.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture &&
                            (o.IsActive() || o.OrderCompletionTimeSWUTC >= _lastSuccessfulReconTimerCompletionTimeSWUTC))
                .Select(o => o.SymbolExchange)
                .Distinct().ToList();
            
            var allRequests = new List<Task<List<Binance_HistoricalTrades_Futures>>>();
            
            swInstrumentsFromWhichToQueryExchangeList.ForEach(s =>
            {
                // The start time is moved back by one recon interval so trades near the boundary
                // are fetched again; `_fills` removes the duplicates. Example: last recon at
                // 12:00:30 with a 30-second interval gives a start of 12:00:00.
                allRequests.Add(BinancePrivateExchange.GetBinanceHistoricalCoinMarginTrades(
                    startDate: _lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds),
                    symbol: s));
            });
            
            // Waits for every per-symbol request, so reading `t.Result` below does not block.
            await Task.WhenAll(allRequests).WithAggregatedExceptions();
            
            var btrl = allRequests.SelectMany(t => t.Result).ToList();

            var swFills = new List<SWFill>();
            foreach (var bh in btrl)
            {
                // Trades whose id is already in `_fills` were imported earlier and are skipped.
                if (_fills.TryGetValue(bh.Id, out var swFill)) continue;
                if (!_orders.TryGetValue(bh.OrderId, out var importedOrder))
                {
                    // The trade belongs to an order not yet tracked, so a net-side perp order
                    // keyed by the exchange order id is built from the trade.
                    importedOrder = GetNewSWOrder(bh.OrderId);
                    importedOrder.SymbolExchange = bh.Symbol;
                    importedOrder.PositionSide = PositionSide.Net;
                    importedOrder.InstrumentKind = InstrumentKind.Perp;
                    importedOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                    importedOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    importedOrder.ExchangeOrPOCOCreationTimeUTC = bh.Time;
                    var uniqueExchangeSymbol = new UniqueExchangeSymbol(bh.Symbol, ExchangeInstrumentKind.CoinMarginedFuture);
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} on Exchange {ExchangeName.Binance}");
                        // The new order is not stored when the instrument is unknown, so a later
                        // import builds it again from the same trade.
                        continue;
                    }
                    importedOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    importedOrder.InstrumentHashCode = swInstrument.HashCode;
                    importedOrder.SymbolSW = swInstrument.SymbolSW;
                    importedOrder.BaseCurrency = swInstrument.BaseCurrency;
                    importedOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                    importedOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    // Sets the source and creation fields when the order has a client order id.
                    // Fills below copy the source from the order.
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(importedOrder);
                    _orders.TryAdd(bh.OrderId, importedOrder);
                }
                
                swFill = GetNewSWFill(bh.Id);
                swFill.SourceGuid = importedOrder.SourceGuid;
                swFill.ExchangeName = PrivateExchange.ExchangeName;
                swFill.ExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture;
                swFill.OrderId = bh.OrderId;
                // Imported orders may have no client order id, so an empty string is stored
                // instead of null.
                swFill.ClientOrderId = importedOrder.ClientOrderId ?? "";
                swFill.SymbolExchange = bh.Symbol;
                swFill.SymbolSW = importedOrder.SymbolSW;
                swFill.QuantityExchangeUnit = importedOrder.QuantityExchangeUnit;
                swFill.ExecutionTimeUTC = bh.Time;
                swFill.IsMaker = bh.Maker;
                swFill.Tag = bh;
                swFill.Price = bh.Price;
                // The quantity is signed by the trade's buyer flag. Example: a quantity of 3 with
                // Buyer false becomes -3.
                swFill.FilledQuantity = Math.Abs(bh.Quantity);
                if (!bh.Buyer)
                    swFill.FilledQuantity *= -1;
                // The fee and fee currency are applied only when this call inserted the fill, so a
                // commission is never added twice for the same trade id.
                if (_fills.TryAdd(bh.Id, swFill))
                {
                    swFills.Add(swFill);
                    if (!string.IsNullOrEmpty(bh.CommissionAsset))
                        importedOrder.ExchangeFeeCurrency = bh.CommissionAsset;
                    importedOrder.AddExchangeFee(bh.Commission);
                }
            }
            
            // One notification covers the whole batch, and none is sent when nothing new was
            // found.
            if (swFills.Count > 0)
                await NotifyFills(swFills);
        }
        
        catch (ExchangeException e)
        {
            // Authentication errors are logged once and switch off later imports. All other
            // exchange errors are rethrown.
            if (_authenticationErrors.Contains(e.ExchangeError.ExchangeErrorCode))
            {
                await Logger.LogWarningMessageOnce("The API key you used to connect to " +
                                                   BinancePrivateExchange.ExchangeName +
                                                   " is either not permissioned for this IP address, or for Coin-Margined Futures trading.");
                _coinMarginedFuturesAuthenticationFailed = true;
            }
            else throw;
        }
    }
    
    /// <summary>
    /// Reads the USDT-margined and coin-margined position modes one after the other and stores them
    /// in the hedge-mode properties. If either changed, every instrument is pushed again as added
    /// or updated.
    /// </summary>
    private async Task UpdatePMHedgeMode()
    {
        var changed = false;
        
        var uMHedge = await BinancePrivateExchange.GetUMPositionMode();
        if (USDTMarginedInHedgeMode != uMHedge.DualSidePosition)
        {
            changed = true;
            USDTMarginedInHedgeMode = uMHedge.DualSidePosition;
        }

        var cmHedge = await BinancePrivateExchange.GetCMPositionMode();
        if (CoinMarginedInHedgeMode != cmHedge.DualSidePosition)
        {
            changed = true;
            CoinMarginedInHedgeMode = cmHedge.DualSidePosition;
        }

        if (changed)
        {
            // Every instrument is resent, not only those of the margin type that changed.
            var x = new SWInstrumentsNotification { AddedOrUpdated = Bob.GetSWInstruments() };
            await UpdateAccountInstruments(x);
        }
    }

    #endregion
    
    #region Portfolio-Margined Exchange
    
    /// <summary>
    /// On Subscribe, a snapshot of balances is loaded before the socket subscription. On
    /// unsubscribe, only the socket call is made.
    /// </summary>
    private async Task SubscribeToPortfolioMarginBalances(SWSubscribeType subscribeType)
    {
        // The snapshot load runs before the portfolio-margin check inside the shared subscribe
        // method.
        if(subscribeType == SWSubscribeType.Subscribe)
            await GetAllPMAccountBalancesAndUpdate();
        await SubscribeToPortfolioMarginUserDataUpdates(subscribeType);
    }
    
    /// <summary>
    /// Same order as for balances: a position snapshot on Subscribe, then the shared user-data
    /// subscription.
    /// </summary>
    protected async Task SubscribeToPortfolioMarginPositions(SWSubscribeType subscribeType)
    {
        if(subscribeType == SWSubscribeType.Subscribe)
            await GetAllPMAccountPositionsAndUpdate();
        await SubscribeToPortfolioMarginUserDataUpdates(subscribeType);
    }
    
    /// <summary>
    /// Same order again: open orders are loaded on Subscribe, then the shared user-data
    /// subscription is made.
    /// </summary>
    private async Task SubscribeToPortfolioMarginedOrders(SWSubscribeType subscribeType)
    {
        if(subscribeType == SWSubscribeType.Subscribe)
            await GetPMOpenOrdersAndUpdate();
        await SubscribeToPortfolioMarginUserDataUpdates(subscribeType);
    }
    
    /// <summary>
    /// All three subscribe paths end here and share one callback. Accounts that are not
    /// portfolio-margin return without subscribing.
    /// </summary>
    private async Task SubscribeToPortfolioMarginUserDataUpdates(SWSubscribeType subscribeType)
    {
        if (!BinancePrivateExchange.IsPortfolioMargin) return;
        
        await BinancePrivateExchange.SubscribeToPortfolioMarginUserDataUpdates(subscribeType, OnPortfolioMarginedUserDataUpdates);
    }
    
    /// <summary>
    /// Routes a price subscription to the USDT-margined or coin-margined handler. Any other kind
    /// only logs a warning once.
    /// </summary>
    private async Task HandlePortfolioMarginedPriceSubscription(SWSubscribeType subscribeType, string symbolSW, ExchangeInstrumentKind exchangeInstrumentKind)
    {
        if (exchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            await Bob.SubscribeToSWPrices(subscribeType, symbolSW, OnUSDTMarginedSWPrice);
        else if(exchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            await Bob.SubscribeToSWPrices(subscribeType, symbolSW, OnCoinMarginedSWPrice);
        else
            await Logger.LogWarningMessageOnce($"Binance Portfolio-Margined SWExchange encountered an exchange instrument kind it did not expect: {exchangeInstrumentKind}. Please log this with the development team to investigate.");
    }
    
    /// <summary>
    /// Routes trade-metadata subscriptions with the same kind rule as prices.
    /// </summary>
    private async Task HandlePortfolioMarginedTradeMetadataSubscription(SWSubscribeType subscribeType, string symbolSW, ExchangeInstrumentKind exchangeInstrumentKind)
    {
        if (exchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            await Bob.SubscribeToSWTradeMetadata(subscribeType, symbolSW, OnUSDTMarginedSWTradeMetadata);
        else if(exchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            await Bob.SubscribeToSWTradeMetadata(subscribeType, symbolSW, OnCoinMarginedSWTradeMetadata);
        else
            await Logger.LogWarningMessageOnce($"Binance Portfolio-Margined SWExchange encountered an exchange instrument kind it did not expect: {exchangeInstrumentKind}. Please log this with the development team to investigate.");
    }

    /// <summary>
    /// Dispatches each socket event. Balance changes are applied before position changes, and order
    /// changes come last. Events without a business unit are ignored.
    /// </summary>
    private async Task OnPortfolioMarginedUserDataUpdates(List<Binance_PM_UserData_Update> userDataUpdates)
    {
        foreach (var userDataUpdate in userDataUpdates)
        {
            if (userDataUpdate.EventBusinessUnit != null)
            {
                // A unit of "UM", in any case, maps to USDT-margined. Every other non-null unit is
                // treated as coin-margined.
                ExchangeInstrumentKind exchangeInstrumentKind = userDataUpdate.EventBusinessUnit.ToUpper() == "UM" ? 
                    ExchangeInstrumentKind.USDTMarginedFuture : 
                    ExchangeInstrumentKind.CoinMarginedFuture;
                
                if (userDataUpdate.BalanceAndPositionUpdate != null)
                {   
                    await UpdatePMBalancesFromSocket(userDataUpdate.TransactionTime,
                        userDataUpdate.BalanceAndPositionUpdate.Balances, exchangeInstrumentKind);
                    await UpdatePMPositionFromSocket(userDataUpdate.BalanceAndPositionUpdate.Positions, exchangeInstrumentKind);
                }
                if (userDataUpdate.OrderUpdate != null)
                {
                    await UpdatePMOrdersFromSocket(userDataUpdate.TransactionTime, userDataUpdate.OrderUpdate, exchangeInstrumentKind);
                }
            }
        }
    }
    
    #endregion

    #region Portfolio-Margined Account Balances
    /// <summary>
    /// Applies socket balance entries for one margin type and creates missing balances. It then
    /// notifies whenever the list is non-empty, even if every entry was skipped or held back by the
    /// time check.
    /// </summary>
    private async Task UpdatePMBalancesFromSocket(long timestamp, List<Binance_Futures_User_Data_Balance> balances, ExchangeInstrumentKind exchangeInstrumentKind)
    {
        foreach (var uBal in balances)
        {
            // Entries without a wallet balance are ignored completely.
            if (uBal.WalletBalance != null)
            {
                // The key includes the instrument kind, so the same asset under UM and CM is held
                // as two balances.
                var key = GetBalanceKey(exchangeInstrumentKind, uBal.Asset);
                if (!_balances.TryGetValue(key, out var swBalance))
                {
                    swBalance = GetNewSWBalance(key);
                    SetBaseCurrencyOnSWBalance(swBalance, uBal.Asset);
                    await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                    swBalance.ExchangeInstrumentKind = exchangeInstrumentKind;
                    _balances.TryAdd(key, swBalance);
                }
                // The write is gated on the event's transaction time, so older events do not
                // overwrite newer data.
                if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(timestamp, swBalance))
                {
                    swBalance.Tag = uBal;
                    swBalance.BaseCurrency_WalletBalance = uBal.WalletBalance.GetValueOrDefault();
                    // NAV is the new wallet balance plus the unrealised PnL already stored.
                    // Example: wallet 10 and UPnl -2 give a NAV of 8.
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
                }
            }
        }
        
        if (balances.Count > 0)
            await NotifyBalancesChanged();
    }
    #endregion
    
    #region Portfolio-Margined Position Balances

    /// <summary>
    /// Applies socket position entries to cross-margin positions keyed by instrument and side. It
    /// derives quote and base quantities and manages price subscriptions when a position opens or
    /// closes. It then notifies position changes and any instrument margin or leverage changes.
    /// </summary>
    private async Task UpdatePMPositionFromSocket(List<Binance_Futures_User_Data_Position> positions, ExchangeInstrumentKind exchangeInstrumentKind)
    {
        // Returns before any work once the exchange info is disposed. The check is repeated after
        // the await in the lookup failure path.
        if (_swExchangeInfo.IsDisposed)
            return;
        
        var accountInstrumentsChanged = false;

        // Check the quantity of all positions we were passing in. 
        foreach (var p in positions)
        {
            // Do not throw away a 0 quantity position because this is an event update.

            var positionSide = GetPositionSide(p.PositionSide);
            var uniqueExchangeSymbol = new UniqueExchangeSymbol(p.Symbol, exchangeInstrumentKind);
            // Entries for symbols with no account instrument are logged once and skipped.
            if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var accountInstrument))
            {
                if (_swExchangeInfo.IsDisposed)
                    return;
                
                await Logger.LogWarningMessageOnce(
                    $"Unable to look up AccountInstrument from symbolExchange {uniqueExchangeSymbol.SymbolExchange} for exchangeInstrumentKind {exchangeInstrumentKind.ToString()} on {Key.ExchangeName}. This position will not be shown.",p);
                continue;
            }

            // Portfolio-margin positions are always keyed as Cross margin.
            var posKey = GetPositionKey(accountInstrument, positionSide, MarginMode.Cross);
            if (!_positions.TryGetValue(posKey, out var position))
            {
                // A new position copies its fixed instrument data once, with a delta of 1.
                position = GetNewSWPosition(posKey);
                position.InstrumentHashCode = accountInstrument.HashCode;
                position.Id = posKey;
                position.ExchangeInstrumentKind = exchangeInstrumentKind;
                position.SymbolExchange = p.Symbol;
                position.SymbolSW = accountInstrument.SymbolSW;
                position.InstrumentKind = accountInstrument.InstrumentKind;
                position.QuantityExchangeUnit = accountInstrument.GetDefaultQuantityCurrency();
                position.BaseCurrency = accountInstrument.BaseCurrency;
                position.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
                position.QuoteCurrency = accountInstrument.QuoteCurrency;
                position.ExposureCurrency = accountInstrument.GetExposureCurrency();
                position.SettlementCurrency = accountInstrument.SettlementCurrency;
                position.ExpiryDateTime = accountInstrument.ExpiryDateTime;
                position.PositionSide = positionSide;
                position.Delta = 1;
                _positions.TryAdd(posKey, position);
            }
            
            // The update time passed is null, so this gate does not compare an exchange timestamp.
            if (await ShouldUpdateSWPositionBasedOnSWUpdateTime(null, position))
            {
                position.Tag = p;
                // Captures the quantity before it is overwritten, so the open and close cases
                // below can compare old with new.
                var isPositionClosedOut = position.QuantityExchange == 0;


                if (p.PositionAmount == null)
                {
                    await Logger.LogWarningMessageOnce(
                        $"Unable to obtain QuantityExchange for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.",
                        p);
                    // This return, like the ones for entry price and multiplier, ends the whole
                    // method. Later entries and both notifications are then skipped.
                    return;
                }
                // The quantity is stored before the entry price check, so it remains even if that
                // check returns.
                position.QuantityExchange = p.PositionAmount.Value;
                
                if (p.EntryPrice == null)
                {
                    await Logger.LogWarningMessageOnce(
                        $"Unable to obtain EntryPrice for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.",
                        p);
                    return;
                }

                if (exchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                {
                    if (accountInstrument.Multiplier == null)
                    {
                        await Logger.LogWarningMessageOnce(
                            $"Unable to obtain Multiplier for position {p.Symbol} on Exchange {Key.ExchangeName}. This position will not be shown.",
                            p);
                        return;
                    }
                    // Coin-margined quantity is counted in contracts. Quote notional is contracts
                    // times multiplier, and base is that notional divided by the entry price.
                    // Example: 10 contracts × 100 = 1000 quote, and at entry 50000 that gives 0.02
                    // base, with a quote exposure of -1000.
                    position.Multiplier = accountInstrument.Multiplier.Value;
                    position.EntryQuantityQuoteCurrency = position.QuantityExchange * position.Multiplier;
                    position.ExposureQuoteCurrency = -1.0M * position.EntryQuantityQuoteCurrency;
                    // A zero entry price leaves the base quantity at its previous value instead of
                    // dividing by zero.
                    if (p.EntryPrice.Value != 0)
                        position.EntryQuantityBaseCurrency = position.EntryQuantityQuoteCurrency / p.EntryPrice.Value;

                }
                else
                {
                    // USDT-margined quantity is already in base units. Example: 0.5 at entry 60000
                    // gives 30000 quote.
                    position.Multiplier = 1;
                    position.EntryQuantityBaseCurrency = position.QuantityExchange;
                    position.EntryQuantityQuoteCurrency = position.QuantityExchange * p.EntryPrice.Value;
                    position.ExposureBaseCurrency = position.EntryQuantityBaseCurrency;
                }

                // A position going from zero to non-zero starts price and metadata feeds, so it
                // can be marked to market.
                if (isPositionClosedOut && position.QuantityExchange != 0)
                {
                    // We are opening the position. Subscribe to price so we can handle MTM.
                    await HandlePortfolioMarginedPriceSubscription(SWSubscribeType.Subscribe, position.SymbolSW, exchangeInstrumentKind);
                    await HandlePortfolioMarginedTradeMetadataSubscription(SWSubscribeType.Subscribe, position.SymbolSW, exchangeInstrumentKind);
                }
               
                else if (!isPositionClosedOut && position.QuantityExchange == 0)
                {
                    // A position going from non-zero to zero stops both feeds.
                    await HandlePortfolioMarginedPriceSubscription(SWSubscribeType.UnSubscribe, position.SymbolSW, exchangeInstrumentKind);
                    await HandlePortfolioMarginedTradeMetadataSubscription(SWSubscribeType.UnSubscribe, position.SymbolSW, exchangeInstrumentKind);
                }

                position.MarginMode = MarginMode.Cross;

                // The account instrument is flagged as changed only when a value actually differs,
                // so the update event below fires only on real changes.
                if (accountInstrument.MarginMode != position.MarginMode)
                {
                    accountInstrumentsChanged = true;
                    accountInstrument.MarginMode = position.MarginMode;
                }

                // Both leverage fields of the instrument take `position.Leverage`, which this
                // method does not set.
                if (accountInstrument.CrossMarginLeverage != position.Leverage ||
                    accountInstrument.IsolatedMarginLeverage != position.Leverage)
                {
                    accountInstrumentsChanged = true;
                    accountInstrument.CrossMarginLeverage = position.Leverage; 
                    accountInstrument.IsolatedMarginLeverage = position.Leverage; 
                }
                
                if (p.EntryPrice != null)
                    position.EntryPriceQuoteCurrency = p.EntryPrice.Value;
                if (p.UnrealizedPnL != null)
                    position.UnrealisedPnLSettlementCurrency = p.UnrealizedPnL.Value;
                
                // Realised PnL is zeroed, so the total equals the unrealised PnL from the event.
                position.RealisedPnLSettlementCurrency = 0;
                position.TotalPnLSettlementCurrency = position.UnrealisedPnLSettlementCurrency + position.RealisedPnLSettlementCurrency;
            }
        }
        
        // Notified once for the batch, even when no entry passed the checks.
        if (positions.Count > 0)
            await NotifyPositionsChanged();
        
        if(accountInstrumentsChanged)
            InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
    }
    #endregion
}
