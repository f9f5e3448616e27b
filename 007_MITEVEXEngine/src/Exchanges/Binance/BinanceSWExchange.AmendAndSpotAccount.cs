/*
 * Binance account handling for amending orders, refreshing Funding, Simple Earn, Staking and Spot
 * balances, and applying Spot user-data stream updates to the shared order, fill and balance
 * dictionaries. Amend requests are routed by portfolio-margin mode, then by the instrument kind of
 * the tracked order, and every failure is reported through the same feedback object that is
 * returned. Each balance refresh follows one pattern: get or create an SWBalance under a
 * kind-specific key, overwrite its amounts, pass the set of returned assets to
 * ReconcileBalancesAndRemoveIfNecessary for that kind, then call NotifyBalancesChanged. Spot calls
 * share the _spotAuthenticationFailed flag, which an authentication error sets and which makes
 * later Spot imports and subscriptions return early.
 */
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Core.Utilities;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using MITEVEX.Models.DTO.Public;
using Permission = MITEVEX.WebService.Models.Permission;
using System.Data;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Returns one feedback object for the amend, publishing it through ProvideTradingFeedback
        /// on every path handled here; the Spot branch returns the base class result instead.
        /// </summary>
        public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            // Portfolio-margin accounts skip the local order and instrument lookups entirely, so
            // none of the feedback built below applies to them.
            if (BinancePrivateExchange.IsPortfolioMargin)
            {
                return await AmendPMOrder(amendOrder);
            }

            // Built before any check so that every early failure can report through the same
            // object the caller receives.
            SWNativeAmendOrderFeedback tf = BuildSWNativeAmendOrderFeedback(amendOrder);

            // The order must already be tracked in _orders under its exchange order id; an unknown
            // id fails here without any request to the exchange.
            if (!_orders.TryGetValue(amendOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }
            // Attached before the instrument lookup so that even an instrument failure reports
            // which order it concerned.
            tf.SetOriginalOrder(swOrder.GetDTO());

            // The instrument resolved from the order's SymbolSW decides which amend path runs
            // below.
            if (!Bob.TryGetSWInstrumentInternal(swOrder.SymbolSW, out var swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = Bob.ExchangeName + " could not look up SWInstrument from SymbolSW: " + swOrder.SymbolSW;
                await ProvideTradingFeedback(tf);
                return tf;
            }

            switch (swInstrument.ExchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    // spot does not have an amend order API, so just send a cancel and a new order
                    return await base.AmendOrder(amendOrder);
                // The futures helpers fill in tf themselves; feedback is published only after the
                // helper finishes, so it carries the final state.
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    await AmendOrder_USDTMarginedFutures(amendOrder, swInstrument, tf);
                    await ProvideTradingFeedback(tf);
                    break;
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    await AmendOrder_CoinMarginedFutures(amendOrder, swInstrument, tf);
                    await ProvideTradingFeedback(tf);
                    break;
                // Any other instrument kind fails without calling the exchange.
                default:
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "Unhandled ExchangeInstrumentKind in BinanceSWExchange when trying to amend an order.";
                    await ProvideTradingFeedback(tf);
                    break;
            }
            return tf;
        }

        /// <summary>
        /// Replaces the Funding wallet amounts with the figures currently reported by Binance,
        /// creating SWBalance entries for assets not yet tracked.
        /// </summary>
        private async Task GetAndUpdateFundingBalances()
        {
            List<Binance_Funding_Balance> balances = await BinancePrivateExchange.GetFundingBalances();
            var enforceRecon = true;
            foreach (var bal in balances)
            {
                // Entries with a null Free value are skipped, so no balance is created or updated
                // for them, but their assets still enter the reconciliation set below.
                if(bal.Free.HasValue)
                {
                    // Funding balances are keyed by kind and asset only, so each asset has one
                    // Funding entry.
                    var key = GetBalanceKey(ExchangeInstrumentKind.Funding, bal.Asset, "");
                    if (!_balances.TryGetValue(key, out var swBalance))
                    {
                        swBalance = GetNewSWBalance(key);
                        SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
                        await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                        swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Funding;
                        _balances.TryAdd(key, swBalance);
                    }

                    // we should add this extra information to a SWBalanceProperty
                    // but for now, we just add it to the Tag object.
                    swBalance.Tag = bal;

                    // A null Locked counts as zero. For example, free 2.5 and locked 0.5 give a
                    // wallet balance and NAV of 3.0, with 2.5 available.
                    swBalance.BaseCurrency_WalletBalance = (bal.Free.GetValueOrDefault() + bal.Locked.GetValueOrDefault());
                    swBalance.BaseCurrency_Available = bal.Free;
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                }
            }

            if (enforceRecon)
            {
                // The asset set is built from every returned entry, including those skipped above
                // for a null Free.
                await ReconcileBalancesAndRemoveIfNecessary(balances.Select(b => b.Asset).ToHashSet(), ExchangeInstrumentKind.Funding);
            }

            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Merges flexible and locked Simple Earn positions into one Earn balance per asset; the
        /// flexible list must be processed first because the locked loop adds to its totals.
        /// </summary>
        private async Task GetAndUpdateSimpleEarnBalances()
        {
            List<Binance_Simple_Earn_Flexible_Balance> flexibleBalances = await BinancePrivateExchange.GetSimpleEarnFlexibleBalances();
            var enforceRecon = true;
            HashSet<string> flexibleBalanceKeys = new HashSet<string>();
            foreach (var bal in flexibleBalances)
            {
                // Zero totals create or update nothing, yet the asset still appears in the
                // reconciliation set built later.
                if(bal.TotalAmount != 0)
                {
                    var key = GetBalanceKey(ExchangeInstrumentKind.Earn, bal.Asset, "");
                    if (!_balances.TryGetValue(key, out var swBalance))
                    {
                        swBalance = GetNewSWBalance(key);
                        SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
                        await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                        swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Earn;
                        _balances.TryAdd(key, swBalance);
                    }
                    // Records which keys have been set this pass, so the locked loop
                    // knows whether to add or replace.
                    flexibleBalanceKeys.Add(key);
                    // we should add this extra information to a SWBalanceProperty
                    // but for now, we just add it to the Tag object.
                    swBalance.Tag = bal;

                    // A flexible position counts as fully available, so wallet balance, available
                    // amount and NAV all take the total amount.
                    swBalance.BaseCurrency_WalletBalance = bal.TotalAmount;
                    swBalance.BaseCurrency_Available = bal.TotalAmount;
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                }
            }

            // Fetched only after the flexible loop has finished, which the add-or-replace rule
            // below depends on.
            List<Binance_Simple_Earn_Locked_Balance> lockedBalances = await BinancePrivateExchange.GetSimpleEarnLockedBalances();
            foreach (var bal in lockedBalances)
            {
                if (bal.Amount != 0)
                {
                    var key = GetBalanceKey(ExchangeInstrumentKind.Earn, bal.Asset, "");

                    if (!_balances.TryGetValue(key, out var swBalance))
                    {
                        swBalance = GetNewSWBalance(key);
                        SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
                        await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                        swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Earn;
                        _balances.TryAdd(key, swBalance);
                    }

                    // we should add this extra information to a SWBalanceProperty
                    // but for now, we just add it to the Tag object.
                    swBalance.Tag = bal;

                    // Flexible and locked Simple Earn positions share one key per asset, and
                    // flexible ones are processed first, so a locked amount adds to the flexible
                    // total from this pass instead of replacing it. For example, flexible 10 plus
                    // locked 4 gives a wallet balance of 14. A locked-only asset starts from its
                    // first locked amount and adds any further ones.
                    if (flexibleBalanceKeys.Contains(key))
                    {
                        swBalance.BaseCurrency_WalletBalance += bal.Amount;
                    }
                    else
                    {
                        swBalance.BaseCurrency_WalletBalance = bal.Amount;
                        flexibleBalanceKeys.Add(key);
                    }
                    // Only the wallet balance and NAV change for locked amounts; the available
                    // amount is not set in this loop. With flexible 10 and locked 4, the wallet
                    // balance is 14 while the available amount stays 10.
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                }
            }

            // Combines both lists through their shared base type, zero-amount entries included, so
            // that reconciliation sees every Earn asset Binance returned.
            List<Binance_Simple_Earn_Base> allSimpleEarnBalances = new List<Binance_Simple_Earn_Base>();
            allSimpleEarnBalances.AddRange(flexibleBalances);
            allSimpleEarnBalances.AddRange(lockedBalances);

            if (enforceRecon)
            {
                await ReconcileBalancesAndRemoveIfNecessary(allSimpleEarnBalances.Select(b => b.Asset).ToHashSet(), ExchangeInstrumentKind.Earn);
            }
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Tracks a single Staking balance under the fixed asset name WBETH, filled from the ETH
        /// holding that Binance reports.
        /// </summary>
        private async Task GetAndUpdateStakingBalances()
        {
            var bal = await BinancePrivateExchange.GetStakingBalances();
            var enforceRecon = true;

            // A zero holding returns before reconciliation and notification, so an existing WBETH
            // staking balance keeps its last values.
            if (bal.HoldingInEth == 0)
            {
                return;
            }

            var key = GetBalanceKey(ExchangeInstrumentKind.Staking, "WBETH", "");
            if (!_balances.TryGetValue(key, out var swBalance))
            {
                swBalance = GetNewSWBalance(key);
                SetBaseCurrencyOnSWBalance(swBalance, "WBETH");
                await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Staking;
                _balances.TryAdd(key, swBalance);
            }

            swBalance.Tag = bal;

            // The holding counts as fully available, so wallet balance, available amount and NAV
            // all take the same figure.
            swBalance.BaseCurrency_WalletBalance = bal.HoldingInEth;
            swBalance.BaseCurrency_Available = bal.HoldingInEth;
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;

            var allBalances = new List<Binance_Staking_Balance>() { bal };

            if (enforceRecon)
            {
                // The reconciliation set always holds the single asset WBETH.
                await ReconcileBalancesAndRemoveIfNecessary(allBalances.Select(b => "WBETH").ToHashSet(), ExchangeInstrumentKind.Staking);
            }

            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Registers OnSpotAccountUpdate and OnSpotOrderUpdate as the stream handlers, unless Spot
        /// access has already been marked as failing authentication.
        /// </summary>
        protected async Task SubscribeToSpotUserDataUpdates(SWSubscribeType subscribeType)
        {
            try
            {
                // The flag is only ever set in this class's catch blocks, never cleared, so after
                // one authentication failure Spot subscriptions stop being attempted.
                if(_spotAuthenticationFailed)
                {
                    return;
                }
                await BinancePrivateExchange.SubscribeToSpotUserDataUpdates(subscribeType, OnSpotAccountUpdate, OnSpotOrderUpdate);
            }
            catch (ExchangeException ex)
            {
                // Authentication error codes are logged once as a warning, marked in the flag and
                // swallowed; any other exchange error is rethrown to the caller.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce("The API key you used to connect to " + BinancePrivateExchange.ExchangeName + " is either not permissioned for this IP address, or for Spot trading.", null);
                    _spotAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies Spot order stream updates to _orders and records new trade executions in _fills,
        /// then notifies listeners of the fills and order changes.
        /// </summary>
        private async Task OnSpotOrderUpdate(List<Binance_Spot_Order_Update> orderUpdates)
        {
            List<SWFill> swFills = new List<SWFill>();

            foreach (var bo in orderUpdates)
            {
                ExchangeInstrumentKind exchangeinstrumentKind = ExchangeInstrumentKind.Spot;
                // The exchange order id as a string is the same key AmendOrder uses to look up
                // tracked orders.
                var orderKey = bo.OrderId.ToString();
                // An untracked order gets a new SWOrder with its fixed properties set here; it is
                // stored in _orders only later, once the update passes the timestamp check.
                if (!_orders.TryGetValue(orderKey, out var no))
                {
                    no = GetNewSWOrder(orderKey);
                    no.ClientOrderId = bo.ClientOrderId?.ToString();
                    no.SymbolExchange = bo.Symbol;
                    no.PositionSide = PositionSide.Net;
                    no.InstrumentKind = InstrumentKind.None;
                    no.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                    no.TriggerReferencePrice = TriggerReferencePrice.None;
                    no.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.OrderCreationTime);
                    no.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bo.OrderCreationTime);
                    var exchangeSymbol = new MITEVEX.Models.EngineModels.UniqueExchangeSymbol(bo.Symbol, exchangeinstrumentKind);
                    // When no instrument matches, the update is dropped entirely and the new order
                    // is never stored.
                    if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(exchangeSymbol, out var swInstrument))
                    {
                        await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + exchangeSymbol + " on Exchange " + ExchangeName.Binance, null);
                        continue;
                    }
                    no.InstrumentHashCode = swInstrument.HashCode;
                    no.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    no.SymbolSW = swInstrument.SymbolSW;
                    no.BaseCurrency = swInstrument.BaseCurrency;
                    no.QuoteCurrency = swInstrument.QuoteCurrency;
                    no.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                }
                // Updates with a transaction time the order has already moved past are ignored, so
                // out-of-order stream messages cannot roll back state.
                if (await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(bo.TransactionTime, no))
                {
                    no.Tag = bo;
                    // Algo and bot markers are taken from the client order id once and kept on
                    // later updates.
                    if (!no.ExecutionAlgoOrder.HasValue)
                    {
                        (no.ExecutionAlgoOrder, no.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(no.ClientOrderId);
                    }
                    no.OrderStateString = bo.ExecutionStatus;
                    no.TimeInForceString = bo.TimeInForce;

                    no.OrderType = await GetOrderType(bo.OrderType);
                    no.OrderState = await GetOrderState(bo.ExecutionStatus);
                    no.TimeInForce = await GetTimeInForce(bo.TimeInForce);

                    // PostOnly is set for LIMIT_MAKER orders or maker executions and is never
                    // reset to false here.
                    if (bo.OrderType == "LIMIT_MAKER" || bo.Maker)
                    {
                        no.PostOnly = true;
                    }
                    // For StopLimit and TrailingStop orders the stop price becomes Price and
                    // TriggerPrice is left unchanged; all other types take the order price as
                    // Price and the stop price as TriggerPrice.
                    if (no.OrderType == OrderType.StopLimit || no.OrderType == OrderType.TrailingStop)
                    {
                        no.Price = bo.StopPrice;
                    }
                    else
                    {
                        no.Price = bo.OrderPrice;
                        no.TriggerPrice = bo.StopPrice ?? default(decimal?);
                    }

                    // The side is compared with the exact string "SELL"; any other value counts as
                    // a buy.
                    var orderSideSell = bo.Side == "SELL";

                    no.UpdateQuantity(orderSideSell, bo.OrderQuantity);
                    no.UpdateFilledQuantity(orderSideSell, bo.CumulativeFilledQuantity);
                    // Recomputes the quote filled amount and average price from the cumulative
                    // quote quantity, using the currency converter.
                    await no.UpdateFilledQuantityQuoteAndAveragePrice(Bob, orderSideSell, bo.CumulativeQuoteAssetFilledQuantity, null, CurrencyConverter);
                    if (!string.IsNullOrEmpty(bo.CommissionAsset))
                    {
                        no.ExchangeFeeCurrency = bo.CommissionAsset;
                    }
                    // Each update that carries a commission passes that amount to AddExchangeFee.
                    if (bo.Commission.HasValue) { no.AddExchangeFee(bo.Commission.Value); }

                    if (!_orders.ContainsKey(orderKey))
                        _orders.TryAdd(orderKey, no);

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(no);

                    // Only executions of type trade, in any letter case, create fills; status-only
                    // updates change the order alone.
                    if (bo.ExecutionType?.ToLower() == "trade")
                    {
                        var tradeId = bo.TradeId.ToString();
                        // Fills are keyed by trade id, so a repeated report of the same trade adds
                        // no second fill.
                        if (!_fills.TryGetValue(tradeId, out var fill))
                        {
                            fill = GetNewSWFill(tradeId);
                            fill.SourceGuid = no.SourceGuid;
                            fill.ExchangeName = PrivateExchange.ExchangeName;
                            fill.ExchangeInstrumentKind = exchangeinstrumentKind;
                            fill.OrderId = bo.OrderId.ToString();
                            fill.ClientOrderId = bo.ClientOrderId ?? "";
                            fill.SymbolExchange = bo.Symbol;
                            fill.SymbolSW = no.SymbolSW;
                            fill.QuantityExchangeUnit = no.QuantityExchangeUnit;
                            fill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.TransactionTime);
                            fill.IsMaker = bo.Maker;
                            fill.Tag = bo;
                            if (bo.LastFilledPrice.HasValue)
                            {
                                fill.Price = bo.LastFilledPrice.Value;
                            }
                            if (bo.OrderLastFilledQuantity.HasValue)
                            {
                                // The quantity is made positive first and then negated for sells,
                                // so a SELL with last filled quantity 0.2 records -0.2. A null
                                // quantity leaves the default value, which still goes through the
                                // sign step.
                                fill.FilledQuantity = Math.Abs(bo.OrderLastFilledQuantity.Value);
                            }
                            if (bo.Side == "SELL")
                            {
                                fill.FilledQuantity *= -1;
                            }
                            // Only fills actually added by this call are passed on to NotifyFills.
                            if (_fills.TryAdd(tradeId, fill))
                            {
                                swFills.Add(fill);
                            }
                        }
                    }
                }
            }

            // NotifyFills runs only when new fills exist, while NotifyOrdersChanged runs on every
            // batch, even one where every update was skipped.
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }


            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Applies Spot balance stream updates, checking each balance against the update's account
        /// timestamp before overwriting it.
        /// </summary>
        private async Task OnSpotAccountUpdate(List<Binance_Spot_Account_Update> accountUpdates)
        {
            foreach (var accountUpdate in accountUpdates)
            {
                foreach (var bal in accountUpdate.Balances)
                {
                    if (bal.Free.HasValue)
                    {
                        var key = GetBalanceKey(ExchangeInstrumentKind.Spot, bal.Asset, "");
                        if (!_balances.TryGetValue(key, out var swBalance))
                        {
                            swBalance = GetNewSWBalance(key);
                            SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
                            await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                            _balances.TryAdd(key, swBalance);
                        }
                        // An older account update leaves this balance unchanged, so a late message
                        // cannot overwrite newer figures.
                        if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(accountUpdate.LastAccountUpdateTime, swBalance))
                        {
                            swBalance.Tag = bal;
                            swBalance.BaseCurrency_WalletBalance = bal.Free.GetValueOrDefault() + bal.Locked.GetValueOrDefault();
                            // Spot balances carry no margin or realised PnL, so these fields are
                            // cleared on each accepted update.
                            swBalance.BaseCurrency_InitialMargin = null;
                            swBalance.BaseCurrency_VariationMargin = null;
                            swBalance.BaseCurrency_RPnl = null;
                            swBalance.BaseCurrency_Available = bal.Free;
                            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                        }
                    }
                }
            }
            // Listeners are notified after every batch, even if every balance in it was skipped.
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Takes a full Spot account snapshot, updates every balance with a non-null Free value,
        /// and reconciles only when none of those balances was newer than the snapshot.
        /// </summary>
        protected async Task ImportSpotAccountInformationAndParseIntoSWBalances()
        {
            try
            {
                if(_spotAuthenticationFailed)
                {
                    return;
                }
                Binance_Spot_Account_Information spotAccountInformation = await BinancePrivateExchange.GetSpotAccountInformation();

                var enforceRecon = true;
                foreach (var bal in spotAccountInformation.Balances)
                {
                    if (bal.Free.HasValue)
                    {
                        var key = GetBalanceKey(ExchangeInstrumentKind.Spot, bal.Asset, "");
                        if (!_balances.TryGetValue(key, out var swBalance))
                        {
                            swBalance = GetNewSWBalance(key);
                            SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
                            await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                            _balances.TryAdd(key, swBalance);
                        }
                        // A single stale balance turns off reconciliation for the whole pass,
                        // while the fresher balances are still updated.
                        if (!await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(spotAccountInformation.UpdateTime, swBalance))
                        {
                            enforceRecon = false;
                        }
                        else
                        {
                            swBalance.Tag = bal;
                            swBalance.BaseCurrency_WalletBalance = bal.Free.GetValueOrDefault() + bal.Locked.GetValueOrDefault();
                            swBalance.BaseCurrency_InitialMargin = null;
                            swBalance.BaseCurrency_VariationMargin = null;
                            swBalance.BaseCurrency_RPnl = null;
                            swBalance.BaseCurrency_Available = bal.Free;
                            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                        }
                    }
                }

                if (enforceRecon)
                {
                    // The asset set includes entries skipped for a null Free value.
                    await ReconcileBalancesAndRemoveIfNecessary(spotAccountInformation.Balances.Select(b => b.Asset).ToHashSet(), ExchangeInstrumentKind.Spot);
                }
                await NotifyBalancesChanged();
            }
            catch (ExchangeException ex)
            {
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce("The API key you used to connect to " + BinancePrivateExchange.ExchangeName + " is either not permissioned for this IP address, or for Spot trading.", null);
                    _spotAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Fetches current Spot open orders and hands them to UpdateSpotOrders, with the same early
        /// return and authentication handling as the other Spot calls.
        /// </summary>
        private async Task ImportSpotOpenOrdersAndParseIntoSWOrders()
        {
            try
            {
                if(_spotAuthenticationFailed)
                {
                    return;
                }
                List<Binance_Spot_Order> orders = await BinancePrivateExchange.GetSpotOpenOrders();
                await UpdateSpotOrders(orders, true);
            }
            catch (ExchangeException ex)
            {
                // Authentication error codes are logged once, set the shared Spot flag and are
                // swallowed; other exchange errors propagate.
                if (_authenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce("The API key you used to connect to " + BinancePrivateExchange.ExchangeName + " is either not permissioned for this IP address, or for Spot trading.", null);
                    _spotAuthenticationFailed = true;
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
