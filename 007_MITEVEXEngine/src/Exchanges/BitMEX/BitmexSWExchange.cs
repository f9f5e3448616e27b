/*
 * Connects a BitMEX futures account to the engine's common exchange model. Margin, position, order
 * and execution data arrive from BitmexPrivateExchange, either as REST replies or as stream
 * messages. Each record is cached in its native form and then translated into SWBalance,
 * SWPosition, SWOrder and SWFill objects, which live in the base-class dictionaries; listeners are
 * notified after each batch. The same Update* methods serve the streams, which never reconcile,
 * and a self-rescheduling timer that pulls full REST snapshots and does reconcile, so state
 * converges even when stream messages are lost. Trading calls build BitMEX requests, scale
 * quantities and amounts into exchange units, and report outcomes as feedback objects.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
    /// <summary>
    /// Derives from SWExchangeBase, which supplies the shared _positions, _orders, _fills and
    /// _balances dictionaries, the subscription semaphores, the timer field and the Notify*,
    /// Reconcile* and Ensure* helpers that this class feeds. Two conversions must stay mirror
    /// images between outgoing requests and incoming updates: GetScaleFactor for money amounts and
    /// the instrument multiplier for quantities.
    /// </summary>
    public class BitmexSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Downcast of the base PrivateExchange. It works only because this class is given a
        /// BitmexPrivateExchange; any other PrivateExchangeBase throws InvalidCastException on
        /// first use.
        /// </summary>
        private BitmexPrivateExchange BitmexPrivateExchange => (BitmexPrivateExchange)PrivateExchange;
        /// <summary>
        /// Provides the wallet-asset table (Currencies), from which GetScaleFactor reads each
        /// currency's Scale.
        /// </summary>
        private BitmexMarketDataProvider BitmexMDP => (BitmexMarketDataProvider)BitmexPrivateExchange.MarketDataProviderBase;

        /// <summary>
        /// Bob downcast. Its IsMultiplierInstrument decides whether quantities pass through the
        /// instrument multiplier in both directions.
        /// </summary>
        private BitmexBob BitmexBob => (BitmexBob)Bob;

        /// <summary>
        /// Never reassigned in this class. Every position key, SWPosition and SWOrder built here
        /// therefore uses the Net side, giving one position per symbol and margin mode.
        /// </summary>
        private PositionSide _bitMexPositionSide = PositionSide.Net;

        /// <summary>
        /// Native BitMEX position objects, keyed by the same position key as _positions. The cached
        /// instance is the one each SWPosition.Tag refers to, and later messages are folded into it
        /// through UpdateBaseObject.
        /// </summary>
        private SWConcDictionary<string, BitmexPositionUpdate> _bitmexNativePositions = new SWConcDictionary<string, BitmexPositionUpdate>();
        /// <summary>
        /// Keyed by the normalised currency, BTC rather than XBT, which is the same currency used
        /// to build balance keys.
        /// </summary>
        private SWConcDictionary<string, BitmexMarginUpdate> _bitmexNativeMargins = new SWConcDictionary<string, BitmexMarginUpdate>();
        /// <summary>
        /// Keyed by exchange OrderID, the same key that _orders uses.
        /// </summary>
        private SWConcDictionary<string, BitmexOrder> _bitmexNativeOrders = new SWConcDictionary<string, BitmexOrder>();
        /// <summary>
        /// Adds no state of its own. Work that needs the exchange connection happens in
        /// Init_Internal.
        /// </summary>
        public BitmexSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
        }

        /// <summary>
        /// Runs the shared initialisation first and only then arms the reconciliation timer, so the
        /// first REST pull never runs before the base state exists.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await Init_Internal_Common();

            // A due time of 5000 ms and a period of -1 make the timer fire once.
            // BPOReconTimer_Tick re-arms it in its finally block, so a new reconciliation pass can
            // start only after the previous one has finished, never alongside it.
            _bpoReconTimer = new Timer(BPOReconTimer_Tick);
            _bpoReconTimer?.Change(5000, -1);
        }

        public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            // Only futures are modelled here. Every balance, position and order key in this class
            // is built with ExchangeInstrumentKind.Future.
            return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Future };
        }

        /// <summary>
        /// The method is async void because it is a TimerCallback, so no caller can observe an
        /// exception it throws. For that reason the whole body sits inside a catch that even
        /// swallows a failure of the logger itself.
        /// </summary>
        private async void BPOReconTimer_Tick(object state)
        {
            try
            {
                // The early return still passes through finally, so the timer keeps ticking every
                // 30 s and reconciliation resumes as soon as the monitor reports online again.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck) // No recon spam in offlien mode (after previous comms issues)
                    return;

                // The four REST pulls start together. Balances, positions and open orders are full
                // snapshots, so they pass enforceRecon true; the fill replay passes false. On the
                // first pass the fill replay returns at once, because no completion time exists
                // yet.
                var reconTasks = new List<Task>() { GetBalancesAndUpdate(), GetPositionsAndUpdate(), GetOrdersAndUpdate(), GetFillsSinceLastReconAndUpdate() };
                try
                {
                    // If one pull fails, the failure is logged here. The notifications below and
                    // the completion-time update still run.
                    await Task.WhenAll(reconTasks).WithAggregatedExceptions();
                }
                catch (Exception except)
                {
                    await Logger.Error(except);
                }

                // Positions and orders are notified once, after all pulls have landed.
                // UpdatePositions and UpdateOrders also notify on their own, so listeners can see
                // these changes twice per pass.
                await NotifyPositionsChanged();
                await NotifyOrdersChanged();

                // Called last, once _orders reflects this pass's open-order snapshot and its
                // reconciliation.
                await RemoveCompletedUnfilledOrdersIfNecessary();

                // The next fill replay starts at this time minus _reconTimerIntervalSeconds. The
                // timestamp also advances when a pull above failed, because that failure was
                // caught in the inner block.
                _lastSuccessfulReconTimerCompletionTimeSWUTC = SWDateTime.UTCNow;
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex);
                }
                catch (Exception except) { }
            }
            finally
            {
                // Re-arms the one-shot timer with a 30 s due time on every path: a completed pass,
                // the offline early return, and an exception.
                _bpoReconTimer?.Change(30000, -1);
            }
        }

        /// <summary>
        /// Builds the starting AccountInstrument for an instrument. Spot instruments get only the
        /// API key id. Futures get BitMEX's margin and leverage capabilities and, when a matching
        /// position already exists, that position's mode and leverage.
        /// </summary>
        protected internal override MITEVEX.Engine.Models.Private.AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            var accountInstrument = new MITEVEX.Engine.Models.Private.AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);
            if (swi.InstrumentKind == InstrumentKind.Spot)
                return accountInstrument;

            // Margin mode and isolated leverage are editable per instrument, but cross leverage is
            // not (None). UpdatePositions turns these levels into each position's CanEditLeverage
            // flag.
            accountInstrument.MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument;
            accountInstrument.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.None;
            accountInstrument.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
            accountInstrument.MarginMode = MarginMode.Cross;

            // The key is built with MarginMode.Cross, so only a position stored under the
            // Cross-mode key is found here. In every other case the Cross default stays in place.
            var positionKey = GetPositionKey(swi.SymbolSW, swi.ExchangeInstrumentKind, _bitMexPositionSide, accountInstrument.MarginMode);

            MITEVEX.Engine.Models.Private.SWPosition swPosition;
            if (!_positions.TryGetValue(positionKey, out swPosition))
            {
                accountInstrument.MarginMode = MarginMode.Cross;
            }
            else
            {
                // Leverage goes only into the field that matches the position's mode. The other
                // leverage field keeps its default until UpdatePositions aligns it.
                accountInstrument.MarginMode = swPosition.MarginMode;
                if (accountInstrument.MarginMode == MarginMode.Isolated)
                {
                    accountInstrument.IsolatedMarginLeverage = swPosition.Leverage;
                }
                else if (accountInstrument.MarginMode == MarginMode.Cross)
                {
                    accountInstrument.CrossMarginLeverage = swPosition.Leverage;
                }
            }

            return accountInstrument;
        }

        /// <summary>
        /// Sends one isolate-margin request and judges success from the crossMargin flag in the
        /// reply, not merely from the absence of an error. Each handled path publishes this
        /// feedback before returning. A successful switch to Cross also calls
        /// AdjustAccountInstrumentLeverage, which publishes a second, separate leverage feedback.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
        {
            var marginFeedback = new SWMarginAndLeverageFeedback();
            marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            marginFeedback.MarginMode = newMarginMode;

            AccountInstrumentDTO ai;
            // An unknown symbol ends the call before any request is sent, with the lookup failure
            // published as feedback.
            if (!TryGetAccountInstrument(symbolSW, out ai))
            {
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            var isolateMargin = new BitmexIsolateMargin();
            isolateMargin.Symbol = ai.SymbolExchange;
            // Enabled is sent as a string; "true" asks BitMEX to isolate the position's margin.
            isolateMargin.Enabled = newMarginMode == MarginMode.Isolated ? "true" : "false";

            try
            {
                // Exceptions other than ExchangeException are not caught here. They leave the
                // method without any feedback being published.
                var positionReply = await BitmexPrivateExchange.SwitchIsolatePositionMargin(isolateMargin);
                switch (newMarginMode)
                {
                    case MarginMode.Isolated:
                        // A null reply makes !positionReply?.CrossMargin null, and ?? false turns
                        // that into failure. Otherwise a switch to Isolated counts as successful
                        // when the reply reports crossMargin false.
                        marginFeedback.Success = !positionReply?.CrossMargin ?? false;
                        break;
                    case MarginMode.Cross:
                        // This is actually the Isolated value  so it seems backwards.  The confusion is because BitMEX desceibes margin mode as the 
                        // opposite although the comments here in the code are correct.

                        // So you shouldn’t be changing the name of the enum, you need only put a comment on it to say that although it represents
                        // Isolated Margin it internally maps to the CrossMargin terminology that Bitmex have chosen. 

                        // It’s confusing, but true. All exchanges use different words but mean the same thing but in BitMEX’s world a Cross margin
                        // postion is one where the additional margin you lock to reduce the liquidation price is visible in the position, so it is
                        // really an Isolated margin position...confused yet?

                        // In summary
                        //      Sandwich New Margin Mode       ==      BitMEX parameter CrossMargin
                        //      MarginMode.Isolated            ==      false
                        //      MarginMode.Cross               ==      true

                        // Switch from crossed to isolated is via param crossMargin = false
                        // Switch from isolated to crossed is via param crossMargin = true  
                        marginFeedback.Success = positionReply?.CrossMargin ?? false;

                        // Every path that reaches this test has Enabled "false", so in practice it
                        // depends only on Success. The feedback returned by the leverage call is
                        // not merged into marginFeedback.
                        if (marginFeedback.Success && isolateMargin.Enabled == "false") // update leverage because margin mode has changed
                        {
                            await AdjustAccountInstrumentLeverage(ai.SymbolSW, 0); // 0 is used to enable cross margin with max leverage by Bitmex
                        }
                        break;
                    default:
                        // Any MarginMode value other than Isolated or Cross is reported as
                        // unsupported.
                        marginFeedback.Success = false;
                        marginFeedback.ErrorMessage = $"Selected exchange instrument does not support changing margin mode on BitMex";
                        await ProvideMarginAndLeverageFeedback(marginFeedback);
                        return marginFeedback;
                }
            }
            catch (ExchangeException ex)
            {
                marginFeedback.Success = false;
                // ExchangeFeedback carries the whole formatted exchange error, while ErrorMessage
                // carries only the exchange's own message text.
                marginFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                marginFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;

                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            // Reached when no exception occurred but the reply's crossMargin flag did not match
            // the requested mode, or the reply was null.
            if (!marginFeedback.Success)
            {
                marginFeedback.ErrorMessage = $"Could not change margin mode to {newMarginMode} on BitMex";
            }
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }
        /// <summary>
        /// Success here means only that ChangePositionLeverage returned without an
        /// ExchangeException; the reply itself is never inspected. A leverage of 0 is passed
        /// through unchanged, and AdjustAccountInstrumentMarginMode relies on that when switching
        /// to Cross.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
        {
            var leverageFeedback = new SWMarginAndLeverageFeedback();
            leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
            leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            leverageFeedback.Leverage = leverage;

            AccountInstrumentDTO ai;
            if (!TryGetAccountInstrument(symbolSW, out ai))
            {
                leverageFeedback.Success = false;
                leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            BitmexPositionLeverage args = new BitmexPositionLeverage();
            args.Symbol = ai.SymbolExchange;
            // Leverage is sent as a plain number and is not scaled by GetScaleFactor, unlike
            // margin amounts.
            args.Leverage = leverage;

            try
            {
                // The reply is not used. The stored position picks up the new leverage only when
                // the next position message or reconciliation pass arrives.
                var positionReply = await BitmexPrivateExchange.ChangePositionLeverage(args);
                leverageFeedback.Success = true;
            }
            catch (ExchangeException ex)
            {
                leverageFeedback.Success = false;
                leverageFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                leverageFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;

                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        /// <summary>
        /// positionId is a key of _positions, the engine's position key, not the exchange symbol.
        /// The symbol sent to BitMEX comes from the position that was found.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
        {
            var marginFeedback = new SWMarginAndLeverageFeedback();
            marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            marginFeedback.IsolatedMarginToAddOrReduce = amount;

            MITEVEX.Engine.Models.Private.SWPosition position;
            if (!_positions.TryGetValue(positionId, out position))
            {
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = $"Failed to look up position {positionId} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }
            // The position DTO is attached only after a successful lookup, so failure feedback for
            // an unknown key carries no position.
            marginFeedback.Position = position.GetDTO();

            // Converts the amount from settlement-currency units to the exchange's integer units.
            // With a factor of 100000000, an amount of 0.005 is sent as 500000; the sign passes
            // through unchanged.
            var scaleFactor = GetScaleFactor(position.SettlementCurrency);

            try
            {
                var positionReply = await BitmexPrivateExchange.TransferPositionMargin(position.SymbolExchange, amount * scaleFactor);
                marginFeedback.Success = true;
            }
            catch (ExchangeException ex)
            {
                marginFeedback.Success = false;
                marginFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                marginFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;

                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        /// <summary>
        /// The caller's callback is registered through the base class, with includeSnapshot forced
        /// to false. The BitMEX margin stream itself is opened only on the first call, guarded by
        /// the semaphore and BalancesLoaded, and always with Subscribe whatever subscribeType was
        /// passed.
        /// </summary>
        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

            try
            {
                // The flag is checked while the semaphore is held, so two concurrent first callers
                // cannot both open the stream.
                await _balancesSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await BitmexPrivateExchange.SubscribeToBalances(SWSubscribeType.Subscribe, OnBalances);
                    // Set only after the exchange subscription has returned. If that call throws,
                    // the flag stays false and a later call tries again.
                    _swExchangeInfo.BalancesLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _balancesSubscriptionSemaphore.Release();
            }
        }
        /// <summary>
        /// Follows the same once-only pattern as the balance subscription; the position stream
        /// feeds OnPositions.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);

            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.PositionsLoaded)
                {
                    await BitmexPrivateExchange.SubscribeToPositions(SWSubscribeType.Subscribe, OnPositions);
                    _swExchangeInfo.PositionsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _positionsSubscriptionSemaphore.Release();
            }
        }
        /// <summary>
        /// Follows the same once-only pattern; order stream messages are delivered to
        /// OnOrderUpdates.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.OrdersLoaded)
                {
                    await BitmexPrivateExchange.SubscribeToOrders(SWSubscribeType.Subscribe, OnOrderUpdates);
                    _swExchangeInfo.OrdersLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// The execution stream is also routed to OnOrderUpdates, because executions carry order
        /// fields and UpdateOrders creates fills from the ones whose ExecType is Trade.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack, false);

            try
            {
                await _fillSubscriptionSemaphore.WaitAsync();

                if (!_swExchangeInfo.FillsLoaded)
                {
                    await BitmexPrivateExchange.SubscribeToExecutions(SWSubscribeType.Subscribe, OnOrderUpdates);
                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _fillSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// A full REST snapshot, so enforceRecon is true and balances absent from it are handed to
        /// reconciliation.
        /// </summary>
        private async Task GetBalancesAndUpdate()
        {
            var balances = await BitmexPrivateExchange.GetBalances();
            await UpdateBalances(balances, true);
        }

        /// <summary>
        /// A full snapshot of positions. Keys absent from it go to
        /// ReconcilePositionsAndSetToZeroIfNecessary.
        /// </summary>
        private async Task GetPositionsAndUpdate()
        {
            var positions = await BitmexPrivateExchange.GetPositions();
            await UpdatePositions(positions, true);
        }

        /// <summary>
        /// Only open orders come back. Orders that have dropped out must be queried one by one
        /// during reconciliation to learn their final state.
        /// </summary>
        private async Task GetOrdersAndUpdate()
        {
            var orders = await BitmexPrivateExchange.GetOpenOrders();
            await UpdateOrders(orders, true);
        }

        /// <summary>
        /// Replays executions since the last completed pass, starting one timer interval earlier so
        /// that executions near the boundary are not lost. Repeats are harmless, because
        /// UpdateOrders adds each ExecID to _fills only once. enforceRecon is false because
        /// execution history is not a list of open orders.
        /// </summary>
        private async Task GetFillsSinceLastReconAndUpdate()
        {
            // A default DateTime means no pass has completed yet, so the first pass relies on the
            // other three pulls alone.
            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default(DateTime))
                return;

            var orders = await BitmexPrivateExchange.GetHistoricalExecutions(_lastSuccessfulReconTimerCompletionTimeSWUTC.AddSeconds(-_reconTimerIntervalSeconds));
            await UpdateOrders(orders, false);
        }

        /// <summary>
        /// Stream messages may cover only some currencies, so they never trigger the removal of
        /// balances.
        /// </summary>
        private async Task OnBalances(List<BitmexMarginUpdate> balances)
        {
            await UpdateBalances(balances, false);
        }
        /// <summary>
        /// Folds BitMEX margin records into SWBalance entries keyed by futures kind and normalised
        /// currency, converting integer amounts with GetScaleFactor. For full snapshots it then
        /// reconciles away currencies that were not seen, and it notifies listeners once per call.
        /// </summary>
        private async Task UpdateBalances(List<BitmexMarginUpdate> balances, bool enforceRecon)
        {
            var coinsInMessage = new HashSet<string>();
            foreach (var mex_balance in balances)
            {
                // Bitmex sends XBT for BTC and GWEI for ETH and LAMP for SOL so need to convert here
                var currency = mex_balance.Currency.ToUpper() switch
                {
                    "XBT" => "BTC",
                    "GWEI" => "ETH",
                    "LAMP" => "SOL",
                    _ => mex_balance.Currency.ToUpper(),
                };

                // Collected before the freshness check, so a currency skipped as stale still
                // counts as present and is not removed by reconciliation.
                coinsInMessage.Add(currency);

                BitmexMarginUpdate nativeBitmexMargin;
                // The first record for a currency becomes the cached native object. Later records
                // are folded into that same instance, which is then stored in the balance's Tag.
                if (_bitmexNativeMargins.TryGetValue(currency, out nativeBitmexMargin))
                {
                    BitmexMarginUpdate.UpdateBaseObject(nativeBitmexMargin, mex_balance);
                }
                else
                {
                    nativeBitmexMargin = mex_balance;
                    _bitmexNativeMargins.TryAdd(currency, nativeBitmexMargin);
                }

                var balanceKey = GetBalanceKey(ExchangeInstrumentKind.Future, currency);
                SWBalance swBalance;
                // A currency seen for the first time gets a new SWBalance, with its base and
                // display currency set before it is published in _balances.
                if (!_balances.TryGetValue(balanceKey, out swBalance))
                {
                    swBalance = GetNewSWBalance(balanceKey);
                    SetBaseCurrencyOnSWBalance(swBalance, currency);
                    await SetSWBalanceDisplayBaseCurrency(swBalance);
                    swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;

                    _balances.TryAdd(balanceKey, swBalance);
                }

                // The factor comes from the normalised currency, so XBT data is scaled with the
                // factor for BTC.
                var multiplier = GetScaleFactor(currency);

                // If the data is older than what the balance already holds, nothing is written and
                // reconciliation is switched off for the whole call, since an old snapshot could
                // remove balances that are actually current.
                if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(mex_balance.RestRequestTimeUTC, swBalance))
                {
                    enforceRecon = false;
                    continue;
                }

                swBalance.Tag = nativeBitmexMargin;
                // Each amount is copied only when present, so a partial message leaves earlier
                // values in place. For example, a WalletBalance of 250000000 with a multiplier of
                // 100000000 gives 2.5.
                if (mex_balance.WalletBalance.HasValue)
                    swBalance.BaseCurrency_WalletBalance = mex_balance.WalletBalance.Value / multiplier;
                if (mex_balance.UnrealisedPnl.HasValue)
                    swBalance.BaseCurrency_UPnl = mex_balance.UnrealisedPnl.Value / multiplier;
                if (mex_balance.RealisedPnl.HasValue)
                    swBalance.BaseCurrency_RPnl = mex_balance.RealisedPnl.Value / multiplier;
                // Recomputed from the stored values each time, so a message carrying only one of
                // the two PnL fields still yields a total that matches the parts.
                swBalance.BaseCurrency_TotalPnl = swBalance.BaseCurrency_UPnl + swBalance.BaseCurrency_RPnl;
                if (mex_balance.InitMargin.HasValue)
                    swBalance.BaseCurrency_InitialMargin = mex_balance.InitMargin.Value / multiplier;
                if (mex_balance.AvailableMargin.HasValue)
                    swBalance.BaseCurrency_Available = mex_balance.AvailableMargin.Value / multiplier;

                // NAV isn't in the bitmex data we get so make a calculation of it using base currency WalletBalance and UPnl.
                swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance +  swBalance.BaseCurrency_UPnl;
            }

            // Passes every currency seen in the message, including those skipped as stale.
            if (enforceRecon)
            {
                await ReconcileBalancesAndRemoveIfNecessary(coinsInMessage, ExchangeInstrumentKind.Future);
            }

            // Notified even when the list was empty or every entry was stale.
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Stream path with no reconciliation, because a message may cover only some symbols.
        /// </summary>
        private async Task OnPositions(List<BitmexPositionUpdate> positions)
        {
            await UpdatePositions(positions, false);
        }
        /// <summary>
        /// Maps each BitMEX position onto the SWPosition for its symbol and margin mode and fills
        /// in quantities, prices, PnL and margins. It keeps the account instrument's margin mode
        /// and leverage in line with the position and toggles trade-metadata subscriptions as
        /// positions open and close. AccountInstrument changes are published once, at the end.
        /// </summary>
        private async Task UpdatePositions(List<BitmexPositionUpdate> positions, bool enforceRecon)
        {
            var accountInstrumentsChanged = false;

            var positionKeysInMessage = new HashSet<string>();
            foreach (var pos in positions)
            {
                var ek = ExchangeInstrumentKind.Future;
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(pos.Symbol, ek);
                Models.Private.AccountInstrument accountInstrument;
                // Positions whose symbol the engine cannot map are dropped. A non-zero one is
                // logged as a warning and a flat one only at debug level, each message once.
                if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out accountInstrument))
                {
                    var errorMessage = "Unable to look up AccountInstrument from symbolExchange "
                        + uniqueExchangeSymbol.SymbolExchange + " for exchangeInstrumentKind " + ek.ToString() + " on "
                            + Key.ExchangeName.ToString() + ". This position will not be shown.";

                    if (pos.CurrentQty != null && pos.CurrentQty != 0)
                        await Logger.LogWarningMessageOnce(errorMessage, pos);
                    else
                        await Logger.LogDebugMessageOnce(errorMessage, pos);

                    continue;
                }

                MarginMode? positionMarginMode = null;
                // When a message omits crossMargin, the key falls back to the account instrument's
                // current mode, so the update lands on the existing position.
                if (pos.CrossMargin != null)
                {
                    //Make margin mode match whatever Bitmex list as the margin mode here
                    positionMarginMode = pos.CrossMargin == true ? MarginMode.Cross : MarginMode.Isolated;
                }
                var positionKey = GetPositionKey(accountInstrument, _bitMexPositionSide, positionMarginMode??accountInstrument.MarginMode);

                BitmexPositionUpdate nativeBitmexPosition;
                if (_bitmexNativePositions.TryGetValue(positionKey, out nativeBitmexPosition))
                {
                    BitmexPositionUpdate.UpdateBaseObject(nativeBitmexPosition, pos);
                }
                else
                {
                    nativeBitmexPosition = pos;
                    _bitmexNativePositions.TryAdd(positionKey, nativeBitmexPosition);
                }

                Models.Private.SWPosition swPos;
                if (!_positions.TryGetValue(positionKey, out swPos))
                {
                    // A first-seen key gets a new SWPosition whose identity fields come from the
                    // account instrument. These fields are written only at creation.
                    swPos = GetNewSWPosition(positionKey);
                    swPos.InstrumentHashCode = accountInstrument.HashCode;
                    swPos.Id = pos.Symbol;
                    swPos.InstrumentKind = accountInstrument.InstrumentKind;
                    swPos.ExchangeInstrumentKind = ExchangeInstrumentKind.Future;
                    swPos.PositionSide = _bitMexPositionSide;
                    swPos.SymbolExchange = pos.Symbol;
                    swPos.SymbolSW = accountInstrument.SymbolSW;
                    swPos.UserCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();
                    swPos.BaseCurrency = accountInstrument.BaseCurrency;
                    swPos.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
                    swPos.QuoteCurrency = accountInstrument.QuoteCurrency;
                    swPos.SettlementCurrency = accountInstrument.SettlementCurrency;
                    _positions.TryAdd(positionKey, swPos);
                }

                // Added before the freshness check, so a stale entry is not treated as missing
                // during reconciliation.
                positionKeysInMessage.Add(positionKey);

                // Stale data skips this position and switches off reconciliation for the whole
                // batch, for the same reason as in UpdateBalances.
                if (!await ShouldUpdateSWPositionBasedOnSWUpdateTime(pos.RestRequestTimeUTC, swPos))
                {
                    enforceRecon = false;
                    continue;
                }

                swPos.Tag = nativeBitmexPosition;

                // Captured before the quantity is rewritten, to detect a position opening or
                // closing below.
                var quantityExchangeBefore = swPos.QuantityExchange;

                swPos.QuantityExchangeUnit = accountInstrument.GetDefaultQuantityCurrency();

                // The sign comes from CurrentQty and the size from the notional, so the result
                // carries the position's sign whatever sign BitMEX gives the notional. Example:
                // CurrentQty -100, HomeNotional 0.0025 and ForeignNotional 100 give -0.0025 in
                // base and -100 in quote.
                if (pos.CurrentQty != null && pos.HomeNotional != null)
                    swPos.EntryQuantityBaseCurrency = Math.Sign(pos.CurrentQty.Value) * Math.Abs(pos.HomeNotional.Value);
                if (pos.CurrentQty != null && pos.ForeignNotional != null)
                    swPos.EntryQuantityQuoteCurrency = Math.Sign(pos.CurrentQty.Value) * Math.Abs(pos.ForeignNotional.Value);

                // Quote-exposure instruments report their quantity in quote units and an
                // opposite-signed quote exposure. The example above gives QuantityExchange -100
                // and ExposureQuoteCurrency 100.
                if (accountInstrument.ExposureCurrencyType == CurrencyType.QuoteCurrency)
                {
                    swPos.ExposureCurrency = accountInstrument.QuoteCurrency;
                    swPos.QuantityExchange = swPos.EntryQuantityQuoteCurrency;
                    swPos.ExposureQuoteCurrency = -1.0m * swPos.EntryQuantityQuoteCurrency;
                }
                else if (accountInstrument.ExposureCurrencyType == CurrencyType.BaseCurrency)
                {
                    swPos.ExposureCurrency = accountInstrument.BaseCurrency;
                    swPos.ExposureBaseCurrency = swPos.EntryQuantityBaseCurrency;
                    // The unit "cont" means the quantity is counted in raw contracts, so
                    // CurrentQty is used as is and the multiplier is stored alongside it.
                    if (swPos.QuantityExchangeUnit != "cont")
                    {
                        swPos.QuantityExchange = swPos.EntryQuantityBaseCurrency;
                    }
                    else
                    {
                        swPos.QuantityExchange = pos.CurrentQty.GetValueOrDefault();
                        swPos.Multiplier = accountInstrument.Multiplier.GetValueOrDefault();
                    }
                }

                // Opening a position subscribes to trade metadata and closing it unsubscribes.
                // Only symbols with a non-zero position therefore receive the open-interest
                // updates handled in OnSWTradeMetadata.
                if (quantityExchangeBefore == 0 && swPos.QuantityExchange != 0)
                {
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPos.SymbolSW, OnSWTradeMetadata);
                }
                else if ((quantityExchangeBefore != 0 && swPos.QuantityExchange == 0))
                {
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPos.SymbolSW, OnSWTradeMetadata);
                }

                // Set to 1 for every BitMEX position.
                swPos.Delta = 1;
                swPos.ExpiryDateTime = accountInstrument.ExpiryDateTime;

                // Left unchanged when the message omits crossMargin.
                if (pos.CrossMargin != null)
                    swPos.MarginMode = pos.CrossMargin == true ? MarginMode.Cross : MarginMode.Isolated;

                if (pos.Leverage != null)
                    swPos.Leverage = pos.Leverage.Value;

                // Each price is copied only when present, so partial updates keep the last known
                // value.
                if (pos.AvgCostPrice != null)
                    swPos.EntryPriceQuoteCurrency = pos.AvgCostPrice.Value;

                if (pos.MarkPrice != null)
                    swPos.MarkPriceQuoteCurrency = pos.MarkPrice.Value;

                if (pos.LastPrice != null)
                    swPos.LastPriceQuoteCurrency = pos.LastPrice.Value;

                if (pos.LiquidationPrice != null)
                    swPos.LiquidationPriceQuoteCurrency = pos.LiquidationPrice.Value;

                // Exchange PnL and margin values are integer amounts, divided here by the settlement
                // currency's scale factor.
                var scaleFactor = GetScaleFactor(swPos.SettlementCurrency);

                // Every PnL and margin value below is divided by the same factor. For example, an
                // UnrealisedPnl of -2500000 at 100000000 gives -0.025.
                if (pos.UnrealisedPnl != null)
                    swPos.UnrealisedPnLSettlementCurrency = pos.UnrealisedPnl.Value / scaleFactor;

                // Realised PnL is written only when both parts are present, and it is their sum. A
                // RebalancedPnl of 5000 plus a RealisedPnl of -2000 at 100000000 gives 0.00003.
                if (pos.RebalancedPnl != null && pos.RealisedPnl !=null)
                    swPos.RealisedPnLSettlementCurrency = (pos.RebalancedPnl.Value + pos.RealisedPnl.Value) / scaleFactor;

                // Recomputed from the stored parts, so it stays consistent when only one of them
                // changed.
                swPos.TotalPnLSettlementCurrency = swPos.RealisedPnLSettlementCurrency + swPos.UnrealisedPnLSettlementCurrency;

                if (pos.InitMargin != null)
                    swPos.MarginInitialSettlementCurrency = pos.InitMargin.Value / scaleFactor;

                if (pos.MaintMargin != null)
                    swPos.MarginMaintenanceSettlementCurrency = pos.MaintMargin.Value / scaleFactor;

                if (pos.PosMargin != null)
                    swPos.MarginTotalSettlementCurrency = pos.PosMargin.Value / scaleFactor;

                // Incase the exchange has already switched margin mode on its own for this instrument
                if (accountInstrument.MarginMode != swPos.MarginMode)
                {
                    // The account instrument follows whatever mode the exchange reports, and the
                    // change is published at the end of the call.
                    accountInstrumentsChanged = true;
                    accountInstrument.MarginMode = swPos.MarginMode;
                }

                // Always do these via the current position margin mode otherwise you can easily mix
                // up cross vs isolated and get wrong numbers in the AI
                switch (swPos.MarginMode)
                {
                    case MarginMode.Cross:
                        // With the defaults from SetupDefaultAccountInstrumentsValues this is
                        // false, because cross leverage is at level None. In Cross mode both
                        // leverage fields of the account instrument take the position's leverage.
                        swPos.CanEditLeverage = accountInstrument.CrossMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
                        if (accountInstrument.CrossMarginLeverage != swPos.Leverage || accountInstrument.IsolatedMarginLeverage != swPos.Leverage)
                        {
                            accountInstrumentsChanged = true;
                            accountInstrument.CrossMarginLeverage = swPos.Leverage;
                            accountInstrument.IsolatedMarginLeverage = swPos.Leverage;
                        }
                        break;
                    case MarginMode.Isolated:
                        // With the defaults this is true. Only the isolated leverage field is
                        // aligned, so the cross leverage value is left as it was.
                        swPos.CanEditLeverage = accountInstrument.IsolatedMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
                        if (accountInstrument.IsolatedMarginLeverage != swPos.Leverage)
                        {
                            accountInstrumentsChanged = true;
                            accountInstrument.IsolatedMarginLeverage = swPos.Leverage;
                        }
                        break;
                }
            }

            if (enforceRecon)
            {
                // The keys seen in this snapshot and OnSWTradeMetadata are handed to the base
                // class, which handles positions that did not appear.
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysInMessage, ExchangeInstrumentKind.Future, null, OnSWTradeMetadata);
            }

            await NotifyPositionsChanged();

            // Raised after the position notification, and only when a margin mode or leverage
            // actually differed.
            if (accountInstrumentsChanged)
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
        }

        /// <summary>
        /// Copies open interest from trade metadata onto every position of the symbol, and notifies
        /// only when a value changed.
        /// </summary>
        private async Task OnSWTradeMetadata(SWTradeMetadatumDTO sWTradeMetadatum)
        {
            Models.Private.AccountInstrument accountInstrument;
            // Metadata for a symbol without an account instrument is ignored, as is metadata
            // without open interest (the null check below).
            if (!TryGetAccountInstrumentInternal(sWTradeMetadatum.SymbolSW, out accountInstrument))
                return;

            bool somethingUpdated = false;

            var positionsForSymbol = GetPositionsForSymbolAndKind(accountInstrument);
            foreach (var position in positionsForSymbol)
            {
                if (sWTradeMetadatum.OpenInterestInDefaultCurrency != null && position.InstrumentOpenInterest != sWTradeMetadatum.OpenInterestInDefaultCurrency)
                {
                    somethingUpdated = true;
                    position.InstrumentOpenInterest = sWTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }

            if (somethingUpdated)
                await NotifyPositionsChanged();
        }

        /// <summary>
        /// Stream path for both order and execution messages, with no reconciliation.
        /// </summary>
        private async Task OnOrderUpdates(List<BitmexOrder> orders)
        {
            await UpdateOrders(orders, false);
        }
        /// <summary>
        /// Shared by the order stream, the execution stream, the REST pulls, and the base-class
        /// ensure and reconcile helpers that receive it as a callback. It creates or refreshes one
        /// SWOrder per BitMEX order and derives its type, prices, state, flags and quantities. Each
        /// new trade execution becomes an SWFill, which also adds its fee to the order.
        /// </summary>
        private async Task UpdateOrders(List<BitmexOrder> orders, bool enforceRecon)
        {
            var swFills = new List<Models.Private.SWFill>();

            foreach (BitmexOrder order in orders)
            {
                BitmexOrder nativeBitmexOrder;
                // The cache is keyed by OrderID, so order and execution messages for the same
                // order are folded into one native object.
                if (_bitmexNativeOrders.TryGetValue(order.OrderID, out nativeBitmexOrder))
                {
                    BitmexOrder.UpdateBaseObject(nativeBitmexOrder, order);
                }
                else
                {
                    nativeBitmexOrder = order;
                    _bitmexNativeOrders.TryAdd(order.OrderID, nativeBitmexOrder);
                }

                Models.Private.SWOrder swOrder;

                if (!_orders.TryGetValue(order.OrderID, out swOrder))
                {
                    swOrder = GetNewSWOrder(order.OrderID);
                    swOrder.ClientOrderId = order.ClOrdID;
                    swOrder.SymbolExchange = order.Symbol;
                    // The creation time falls back to the local clock when TransactTime is absent,
                    // and it is set only when the order is first seen.
                    swOrder.ExchangeOrPOCOCreationTimeUTC = order.TransactTime.HasValue ? order.TransactTime.Value : SWDateTime.UTCNow;
                    // A message without a symbol costs one QueryOrder call, made only when the
                    // order is first seen, because the symbol is needed for the instrument lookup
                    // below.
                    if (string.IsNullOrEmpty(order.Symbol))
                    {
                        var orderLong = await BitmexPrivateExchange.QueryOrder(order.OrderID);
                        swOrder.SymbolExchange = orderLong.Symbol;
                    }
                    swOrder.PositionSide = _bitMexPositionSide;
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    // The order is published in _orders before the instrument lookup, so an order
                    // whose instrument is unknown is still stored, even though the fields below
                    // are never filled for it.
                    _orders.TryAdd(order.OrderID, swOrder);
                }

                var swInstrumentUniqueExchangeSymbol = new UniqueExchangeSymbol(swOrder.SymbolExchange, ExchangeInstrumentKind.Future);
                SWInstrument swInstrument;
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(swInstrumentUniqueExchangeSymbol, out swInstrument))
                {
                    await Logger.LogWarningMessageOnce("Unable to look up SWInstrument from symbolExchange "
                        + swInstrumentUniqueExchangeSymbol.SymbolExchange + " on "
                            + Key.ExchangeName.ToString() + ". This order will not be shown.", order);
                    continue;
                }

                // Stale data skips the order and switches off reconciliation for the whole batch.
                if (!await ShouldUpdateSWOrderBasedOnSWUpdateTime(order.RestRequestTimeUTC, swOrder))
                {
                    enforceRecon = false;
                    continue;
                }

                swOrder.Tag = nativeBitmexOrder;

                // Parsed from the client order ID until a non-null algo order results. After that,
                // later updates keep the first result.
                if (swOrder.ExecutionAlgoOrder == null)
                    (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);

                // Instrument fields are rewritten on every update, so they always follow the
                // current instrument data.
                swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                swOrder.InstrumentHashCode = swInstrument.HashCode;
                swOrder.SymbolSW = swInstrument.SymbolSW;
                swOrder.InstrumentKind = swInstrument.InstrumentKind;
                swOrder.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                swOrder.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                swOrder.BaseCurrency = swInstrument.BaseCurrency;
                swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
                swOrder.SettlementCurrency = swInstrument.SettlementCurrency;
                swOrder.ExpiryDateTime = swInstrument.ExpiryDateTime;

                // Bitmex doesn't send a commission currency for orders, so assume it's base currentcy, but then the Exec messages will have the 
                // correct currency. 
                if (string.IsNullOrEmpty(swOrder.ExchangeFeeCurrency))
                    swOrder.ExchangeFeeCurrency = swOrder.BaseCurrency;
                // An execution's ExecCommCcy overrides the default. Later order messages keep it,
                // because the base currency is filled in only while the field is empty.
                if (!string.IsNullOrEmpty(order.ExecCommCcy))
                    swOrder.ExchangeFeeCurrency = order.ExecCommCcy;

                if (!string.IsNullOrEmpty(order.OrdType))
                {
                    swOrder.OrderType = await GetOrderType(order.OrdType);
                    // BitMEX also uses the Stop type for trailing stops; the peg offset and peg
                    // price type are what mark one.
                    if (order.OrdType.ToLower() == "stop")
                    {
                        if (order.PegOffsetValue != null && order.PegPriceType != null)
                        {
                            swOrder.OrderType = OrderType.TrailingStop;
                        }
                    }
                }

                // The price fields follow the mapped type. Limit-triggered orders keep both the
                // limit price and the trigger price, market-triggered and trailing orders show
                // StopPx as their price, and all other orders show their limit price.
                if (swOrder.OrderType == OrderType.StopLimit || swOrder.OrderType == OrderType.TakeProfitLimit)
                {
                    if (order.Price != null)
                        swOrder.Price = order.Price; // Only set this if it's not null because the field stops getting sent once it's no longer an open order.
                    if (order.StopPx != null)
                        swOrder.TriggerPrice = order.StopPx;  // Only set this if it's not null because the field stops getting sent once it's no longer an open order.
                }
                else if (swOrder.OrderType == OrderType.StopLossMarket || swOrder.OrderType == OrderType.TakeProfitMarket)
                {
                    if (order.StopPx != null)
                        swOrder.Price = order.StopPx;
                }
                else if (swOrder.OrderType == OrderType.TrailingStop)
                {
                    if (order.StopPx != null)
                        swOrder.Price = order.StopPx;

                    // The peg offset is copied onto TriggerOffsetPrice as received, with no
                    // scaling.
                    if (order.PegOffsetValue != null)
                        swOrder.TriggerOffsetPrice = order.PegOffsetValue;
                }
                else
                {
                    if (order.Price != null)
                        swOrder.Price = order.Price;
                }

                if (!string.IsNullOrEmpty(order.OrdStatus))
                {
                    swOrder.OrderStateString = order.OrdStatus;
                    // Empty statuses never reach the mapping, so the state from the last message
                    // that had one is kept.
                    swOrder.OrderState = await GetOrderState(order.OrdStatus);
                }
                if (!string.IsNullOrEmpty(order.TimeInForce))
                {
                    swOrder.TimeInForceString = order.TimeInForce;
                    // The raw string is kept next to the mapped value, so an Unknown mapping still
                    // shows what BitMEX sent.
                    swOrder.TimeInForce = await GetTimeInForce(order.TimeInForce);
                }
                // Orders carrying post-only or reduce-only get those flags and no trigger
                // reference. Any other ExecInst text is read as the trigger reference; for
                // example, "Close,LastPrice" gives LastPrice.
                if (!string.IsNullOrEmpty(order.ExecInst))
                {
                    // Need to separate out the ParticipateDoNotInitiate and ReduceOnly instructions
                    var postOnly = order.ExecInst.Contains("ParticipateDoNotInitiate");
                    var reduceOnly = order.ExecInst.Contains("ReduceOnly");

                    if (postOnly || reduceOnly)
                    {
                        swOrder.PostOnly = postOnly;
                        swOrder.ReduceOnly = reduceOnly;
                        swOrder.TriggerReferencePrice = TriggerReferencePrice.None;
                    }
                    else
                    {
                        swOrder.TriggerReferencePrice = await GetTriggerReferenceType(order.ExecInst);
                    }
                }

                // Messages without a Side fall back to the side already stored on the order.
                var orderIsSell = (order.Side ?? swOrder.BuySell.ToString()).ToLower() == "sell";
                // For multiplier instruments, BitMEX quantities are divided by the multiplier, the
                // inverse of PlaceOrder_Internal. An OrderQty of 5000 with a multiplier of 100
                // becomes 50.
                if (BitmexBob.IsMultiplierInstrument(swInstrument) && swInstrument.Multiplier!=null)
                    swOrder.UpdateQuantity(orderIsSell, order.OrderQty/swInstrument.Multiplier.Value);
                else
                    swOrder.UpdateQuantity(orderIsSell, order.OrderQty);

                if (BitmexBob.IsMultiplierInstrument(swInstrument) && swInstrument.Multiplier != null)
                    swOrder.UpdateFilledQuantity(orderIsSell, order.CumQty / swInstrument.Multiplier.Value);
                else
                    swOrder.UpdateFilledQuantity(orderIsSell, order.CumQty);

                await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, orderIsSell, null, order.AvgPx, CurrencyConverter);

                // A fill is created only once per ExecID, and only for executions of type Trade.
                // Other executions, and order messages without an ExecID, only update the order.
                if (order.ExecType?.ToLower() == "trade" && !string.IsNullOrEmpty(order.ExecID) && !_fills.TryGetValue(order.ExecID, out _))
                {
                    var swFill = GetNewSWFill(order.ExecID);
                    swFill.SourceGuid = swOrder.SourceGuid;
                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                    swFill.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swFill.OrderId = order.OrderID;
                    swFill.ClientOrderId = order.ClOrdID;
                    swFill.SymbolExchange = order.Symbol;
                    swFill.SymbolSW = swOrder.SymbolSW;
                    swFill.QuantityExchangeUnit = swOrder.QuantityExchangeUnit;
                    // The execution time falls back to the local clock when TransactTime is
                    // absent.
                    swFill.ExecutionTimeUTC = order.TransactTime.HasValue?order.TransactTime.Value:SWDateTime.UTCNow;
                    swFill.Tag = order;
                    // The maker flag is a case-insensitive match on "addedliquidity"; a missing
                    // indicator gives false.
                    swFill.IsMaker = order.LastLiquidityInd?.ToLower() == "addedliquidity";
                    if (order.LastPx != null)
                        swFill.Price = order.LastPx.Value;

                    // This is the number of units of the underlying asset, not the nominal.  So, for BTC/USD it will be
                    // in BTC.
                    if (order.LastQty != null)
                    {
                        // Uses the same multiplier division as the order quantity, taken as an
                        // absolute value. The sign is applied below from the order side.
                        if (BitmexBob.IsMultiplierInstrument(swInstrument) && swInstrument.Multiplier != null)
                            swFill.FilledQuantity = Math.Abs(order.LastQty.Value / swInstrument.Multiplier.Value);
                        else
                            swFill.FilledQuantity = Math.Abs(order.LastQty.Value);
                    }

                    // The sign comes from the stored order side, not from the message's Side
                    // field.
                    if (swOrder.OrderSide == OrderSide.Sell)
                    {
                        // We need to update the filled quantity here and ensure it matches what is in the Order PoCo, as per above
                        // for orders, but Bitmex has them the wrong way around and we do it for execution messages (aka fills).
                        // Don't know why they are different but that seems to be how it is right now.
                        swFill.FilledQuantity *= -1;
                    }

                    // Only the insert that wins TryAdd is notified and charged the fee, so fees
                    // are not double-counted when executions are replayed. The fee is Commission
                    // times the absolute HomeNotional; for example, 0.0005 times 0.02 gives
                    // 0.00001.
                    if (_fills.TryAdd(order.ExecID, swFill))
                    {
                        swFills.Add(swFill);
                  
                        // Add fees for this fill to the order
                        if (order.Commission != null && order.HomeNotional != null)
                            swOrder.AddExchangeFee(order.Commission.Value * Math.Abs(order.HomeNotional.Value));
                    }
                }
            }

            if (enforceRecon)
            {
                // The OrderIDs in this batch are handed over together with QueryOrder and this
                // method as callbacks. An open order missing from the snapshot can then be queried
                // and fed back through UpdateOrders.
                await ReconcileOrdersAndUpdateIfNecessary(
                    orders.Select(p => p.OrderID).ToHashSet(),
                    new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Future },
                    BitmexPrivateExchange.QueryOrder,
                    UpdateOrders
                );
            }

            // Fills are notified as one batch, before the order notification.
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            await NotifyOrdersChanged();
        }

        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            // The client order ID is generated by the base class with the arguments shown and
            // echoed onto the feedback.
            order.ClientOrderId = await GetBaseClientOrderId(false, 36, false, order.OrderCreationSource);
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

            // The creation source and source GUID are stored under the client ID. An empty ID is
            // only logged, and the order is still sent with an empty ClOrdID.
            if (!string.IsNullOrEmpty(order.ClientOrderId))
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            else
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.", null);
        }

        /// <summary>
        /// Turns a limit or market SWPlaceOrder into a BitMEX order and sends it. On success it
        /// makes sure the order appears in _orders and hands the result to the cashier. The sign of
        /// the quantity selects the side.
        /// </summary>
        protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            var bitmexPlaceOrder = new BitmexOrder();

            var sWPlaceOrderFeedback = BuildSWPlaceOrderFeedback(order);

            SWInstrument swInstrument;
            // An unknown symbol fails before any request is built or a client ID is generated.
            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out swInstrument))
            {
                sWPlaceOrderFeedback.TradeState = TradeState.Failed;
                sWPlaceOrderFeedback.ErrorMessage = Bob.ExchangeName.ToString() + " could not look up SWInstrument from SymbolSW: " + order.SymbolSW;
                await ProvideTradingFeedback(sWPlaceOrderFeedback);
                return sWPlaceOrderFeedback;
            }

            bitmexPlaceOrder.Symbol = swInstrument.SymbolExchange;
            // A client ID supplied by the caller is kept; otherwise one is generated.
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, sWPlaceOrderFeedback);
            }
            bitmexPlaceOrder.ClOrdID = order.ClientOrderId;
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

            if (order is SWPlaceLimitOrder)
            {
                var orderLimit = (SWPlaceLimitOrder)order;
                bitmexPlaceOrder.Price = orderLimit.Price;
                bitmexPlaceOrder.OrdType = "Limit";
                // Time-in-force values other than GTC, IOC and FOK are sent as the enum's own
                // name.
                bitmexPlaceOrder.TimeInForce = orderLimit.TimeInForce switch
                {
                    TimeInForce.GTC => "GoodTillCancel",
                    TimeInForce.IOC => "ImmediateOrCancel",
                    TimeInForce.FOK => "FillOrKill",
                    _ => orderLimit.TimeInForce.ToString(),
                };

                var execInst = "";

                // When both flags are set they are sent comma-separated in a single ExecInst; with
                // neither, ExecInst is an empty string.
                if (orderLimit.PostOnly && orderLimit.ReduceOnly)
                    execInst = String.Join(",", new string[] { "ParticipateDoNotInitiate", "ReduceOnly" });
                else if (orderLimit.ReduceOnly)
                    execInst = "ReduceOnly";
                else if (orderLimit.PostOnly)
                    execInst = "ParticipateDoNotInitiate";

                bitmexPlaceOrder.ExecInst = execInst;
            }
            else if (order is SWPlaceMarketOrder)
            {
                var orderMarket = (SWPlaceMarketOrder)order;
                bitmexPlaceOrder.OrdType = "Market";
                // Only ReduceOnly is mapped for market orders.
                if (orderMarket.ReduceOnly)
                    bitmexPlaceOrder.ExecInst = "ReduceOnly";
            }

            // Only the equivalent of post only with market or limit type order is supported here which keeps this simple.  If you need more esoteric order types that are
            // supported by this exchange then you'll need to use the native exchange API.
            if (order.Quantity >= 0)
                bitmexPlaceOrder.Side = "Buy";
            else
                bitmexPlaceOrder.Side = "Sell";

            // A zero or positive quantity is a Buy and a negative one a Sell. The size is sent as
            // an absolute value, multiplied for multiplier instruments, so a quantity of -50 with
            // a multiplier of 100 is sent as Sell 5000.
            if (BitmexBob.IsMultiplierInstrument(swInstrument))
                bitmexPlaceOrder.OrderQty = Math.Abs(order.Quantity) * swInstrument.Multiplier;
            else
                bitmexPlaceOrder.OrderQty = Math.Abs(order.Quantity);

            BitmexOrder bitmexFeedback;
            try
            {
                // Only ExchangeException becomes failed feedback. Any other exception propagates
                // with the state left at Sending.
                sWPlaceOrderFeedback.TradeState = TradeState.Sending;
                bitmexFeedback = await BitmexPrivateExchange.PlaceOrder(bitmexPlaceOrder);
            }
            catch (ExchangeException ex)
            {
                sWPlaceOrderFeedback.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(sWPlaceOrderFeedback);
                return sWPlaceOrderFeedback;
            }

            sWPlaceOrderFeedback.TradeState = TradeState.Successful;
            // The client order ID is replaced with the one the exchange echoes back.
            sWPlaceOrderFeedback.ClientOrderId = bitmexFeedback.ClOrdID;
            sWPlaceOrderFeedback.ExchangeOrderId = bitmexFeedback.OrderID;
            sWPlaceOrderFeedback.ExchangeFeedback = bitmexFeedback;

            if (!string.IsNullOrEmpty(sWPlaceOrderFeedback.ExchangeOrderId))
            {
                var info = new SWEnsureOrderAddedInfo
                {
                    ExchangeOrderId = sWPlaceOrderFeedback.ExchangeOrderId,
                    SymbolExchange = swInstrument.SymbolExchange,
                    ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                };
                // Passes QueryOrder and UpdateOrders, so the new order can be pulled in if no
                // stream update has arrived yet. The cashier is called only when an exchange order
                // ID exists.
                sWPlaceOrderFeedback.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders(info, BitmexPrivateExchange.QueryOrder, UpdateOrders);
                await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(sWPlaceOrderFeedback, swInstrument);
            }
            else
            {
                await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
            }

            await ProvideTradingFeedback(sWPlaceOrderFeedback);
            return sWPlaceOrderFeedback;
        }

        /// <summary>
        /// Only orders already in _orders can be cancelled through this call. After BitMEX accepts
        /// the cancel, EnsureThisOrderIsCancelled uses QueryOrder and UpdateOrders to bring the
        /// stored order to its cancelled state, and the outcome is reported on the feedback.
        /// </summary>
        public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            var sWCancelOrderFeedback = BuildSWCancelOrderFeedback(cancelOrder);

            Models.Private.SWOrder swOrder;
            if (!_orders.TryGetValue(cancelOrder.OrderId, out swOrder))
            {
                sWCancelOrderFeedback.TradeState = TradeState.Failed;
                sWCancelOrderFeedback.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await ProvideTradingFeedback(sWCancelOrderFeedback);
                return sWCancelOrderFeedback;
            }

            sWCancelOrderFeedback.SetSWOrder(swOrder.GetDTO());

            try
            {
                sWCancelOrderFeedback.TradeState = TradeState.Sending;
                await BitmexPrivateExchange.CancelOrder(cancelOrder.OrderId);
            }
            catch (ExchangeException ex)
            {
                sWCancelOrderFeedback.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(sWCancelOrderFeedback);
                return sWCancelOrderFeedback;
            }

            sWCancelOrderFeedback.TradeState = TradeState.Successful;
            sWCancelOrderFeedback.ExchangeOrderId = cancelOrder.OrderId;
            var info = new SWEnsureOrderAddedInfo
            {
                ExchangeOrderId = sWCancelOrderFeedback.ExchangeOrderId,
                SymbolExchange = swOrder.SymbolExchange,
                ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
            };
            sWCancelOrderFeedback.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(info, BitmexPrivateExchange.QueryOrder, UpdateOrders);
            await ProvideTradingFeedback(sWCancelOrderFeedback);

            return sWCancelOrderFeedback;
        }

        /// <summary>
        /// Sends every requested ID in one BitMEX call and matches the reply entries back by
        /// OrderID. Feedback is keyed by OrderID, so a duplicate ID in the request yields a single
        /// feedback entry.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
        {
            var swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();

            foreach (var cancelOrder in cancelOrders)
            {
                var sWCancelOrderFeedback = BuildSWCancelOrderFeedback(cancelOrder);
                
                Models.Private.SWOrder swOrder;
                if (!_orders.TryGetValue(cancelOrder.OrderId, out swOrder))
                {
                    sWCancelOrderFeedback.TradeState = TradeState.Failed;
                    sWCancelOrderFeedback.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                    // An order unknown here is reported as failed, but its ID is still part of the
                    // batch sent to the exchange.
                    await ProvideTradingFeedback(sWCancelOrderFeedback);
                }
                else
                {
                    sWCancelOrderFeedback.SetSWOrder(swOrder.GetDTO());
                }

                swTradeFeedback.TryAdd(cancelOrder.OrderId, sWCancelOrderFeedback);
            }

            foreach (var sWCancelOrderFeedback in swTradeFeedback.Values)
            {
                // Every entry, including the ones already reported as failed, is marked Sending
                // before the single request goes out.
                sWCancelOrderFeedback.TradeState = TradeState.Sending;
            }

            try
            {
                List<BitmexOrder> cancelledOrders;

                cancelledOrders = await BitmexPrivateExchange.CancelOrders(cancelOrders.Select(order => order.OrderId).ToList());

                foreach (var cancelledOrder in cancelledOrders)
                {
                    // Reply entries for IDs that were not requested are ignored.
                    if (!swTradeFeedback.TryGetValue(cancelledOrder.OrderID, out var sWCancelOrderFeedback))
                        continue;

                    // A per-order Error string marks that one cancel as failed, while the others
                    // in the batch may still succeed.
                    if (!string.IsNullOrEmpty(cancelledOrder.Error))
                    {
                        sWCancelOrderFeedback.TradeState = TradeState.Failed;
                        sWCancelOrderFeedback.ExchangeFeedback = cancelledOrder.Error;
                        sWCancelOrderFeedback.ErrorMessage = cancelledOrder.Error;
                        await ProvideTradingFeedback(sWCancelOrderFeedback);
                    }
                    else
                    {
                        sWCancelOrderFeedback.TradeState = TradeState.Successful;
                        var info = new SWEnsureOrderAddedInfo
                        {
                            ExchangeOrderId = sWCancelOrderFeedback.ExchangeOrderId,
                            SymbolExchange = sWCancelOrderFeedback.SWOrder?.SymbolExchange ?? cancelledOrder.Symbol,
                            ExchangeInstrumentKind =  sWCancelOrderFeedback.SWOrder?.ExchangeInstrumentKind ?? ExchangeInstrumentKind.Future,
                        };
                        sWCancelOrderFeedback.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(info, BitmexPrivateExchange.QueryOrder, UpdateOrders);
                        await ProvideTradingFeedback(sWCancelOrderFeedback);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, not only ExchangeException, marks every entry as failed and
                // publishes each one.
                foreach (var sWCancelOrderFeedback in swTradeFeedback.Values)
                {
                    sWCancelOrderFeedback.TradeState = TradeState.Failed;
                    sWCancelOrderFeedback.ExchangeFeedback = ex.Message;
                    sWCancelOrderFeedback.ErrorMessage = ex.Message;
                    await ProvideTradingFeedback(sWCancelOrderFeedback);
                }
            }

            return swTradeFeedback.Values.ToList<SWTradeFeedback>();
        }
        /// <summary>
        /// Feedback is built from the orders the exchange reports as cancelled, one entry per
        /// returned order. On an exception the method only logs and returns the entries built so
        /// far.
        /// </summary>
        public override async Task<List<SWTradeFeedback>> CancelAllOrders()
        {
            var swTradeFeedback = new Dictionary<string, SWCancelOrderFeedback>();

            try
            {
                var orders = await BitmexPrivateExchange.CancelAllOrders();
                foreach (var bitmexOrder in orders)
                {
                    var cancelOrder = new SWCancelOrder()
                    {
                        ApiKeyUniqueId = PrivateExchange.Requestor.Key.UniqueId,
                        OrderId = bitmexOrder.OrderID
                    };

                    var sWCancelOrderFeedback = BuildSWCancelOrderFeedback(cancelOrder);

                    Models.Private.SWOrder swOrder;
                    if (!_orders.TryGetValue(cancelOrder.OrderId, out swOrder))
                    {
                        sWCancelOrderFeedback.TradeState = TradeState.Failed;
                        sWCancelOrderFeedback.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                        await ProvideTradingFeedback(sWCancelOrderFeedback);
                    }
                    else
                    {
                        sWCancelOrderFeedback.SetSWOrder(swOrder.GetDTO());
                        // The stored order's creation source is attached to the cancel request
                        // built here.
                        cancelOrder.AddOrderCreationSource(swOrder.OrderCreationSource);
                    }

                    swTradeFeedback.TryAdd(cancelOrder.OrderId, sWCancelOrderFeedback);

                    // Per-order errors are reported individually, after the not-found check, so an
                    // order can receive two failure feedbacks.
                    if (!string.IsNullOrEmpty(bitmexOrder.Error))
                    {
                        sWCancelOrderFeedback.TradeState = TradeState.Failed;
                        sWCancelOrderFeedback.ExchangeFeedback = bitmexOrder.Error; ;
                        sWCancelOrderFeedback.ErrorMessage = bitmexOrder.Error;
                        await ProvideTradingFeedback(sWCancelOrderFeedback);
                    }
                    else
                    {
                        sWCancelOrderFeedback.TradeState = TradeState.Successful;
                        var info = new SWEnsureOrderAddedInfo
                        {
                            ExchangeOrderId = sWCancelOrderFeedback.ExchangeOrderId,
                            SymbolExchange = sWCancelOrderFeedback.SWOrder?.SymbolExchange ?? bitmexOrder.Symbol,
                            ExchangeInstrumentKind = sWCancelOrderFeedback.SWOrder?.ExchangeInstrumentKind ?? ExchangeInstrumentKind.Future,
                        };
                        sWCancelOrderFeedback.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled(info, BitmexPrivateExchange.QueryOrder, UpdateOrders);
                        await ProvideTradingFeedback(sWCancelOrderFeedback);
                    }
                }
            }
            catch (Exception ex)
            {
                await Logger.Error($"Exception cancelling all orders on {PrivateExchange.ExchangeName}: {ex.Message}");
            }

            return swTradeFeedback.Values.ToList<SWTradeFeedback>();
        }
        /// <summary>
        /// Sends only the fields the caller set. Success means AmendOrder did not throw an
        /// ExchangeException, and the stored order is not changed by this method.
        /// </summary>
        public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            var order = new BitmexOrder();

            var swNativeAmendOrderFeedback = BuildSWNativeAmendOrderFeedback(amendOrder);

            // Before making any trade requests check we are able to look up the original order to match it against its instrument.
            Models.Private.SWOrder swOrder;
            // The stored order is looked up before any request is sent, both to find its
            // instrument and to attach it to the feedback.
            if (!_orders.TryGetValue(amendOrder.OrderId, out swOrder))
            {
                swNativeAmendOrderFeedback.TradeState = TradeState.Failed;
                swNativeAmendOrderFeedback.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await ProvideTradingFeedback(swNativeAmendOrderFeedback);
                return swNativeAmendOrderFeedback;
            }
            swNativeAmendOrderFeedback.SetOriginalOrder(swOrder.GetDTO());

            SWInstrument swInstrument;
            if (!Bob.TryGetSWInstrumentInternal(swOrder.SymbolSW, out swInstrument))
            {
                swNativeAmendOrderFeedback.TradeState = TradeState.Failed;
                swNativeAmendOrderFeedback.ErrorMessage = Bob.ExchangeName.ToString() + " could not look up SWInstrument from SymbolSW: " + swOrder.SymbolSW;
                await ProvideTradingFeedback(swNativeAmendOrderFeedback);
                return swNativeAmendOrderFeedback;
            }
            
            order.Symbol = swInstrument.SymbolExchange;
            order.OrderID = amendOrder.OrderId;

            if (amendOrder.Quantity != null)
            {
                // The quantity is sent as an absolute size with the same multiplier scaling as
                // placement; the order's side is not part of the amend.
                if (BitmexBob.IsMultiplierInstrument(swInstrument))
                    order.OrderQty = Math.Abs(amendOrder.Quantity.Value) * swInstrument.Multiplier;
                else
                    order.OrderQty = Math.Abs(amendOrder.Quantity.Value);
            }
            if (amendOrder.Price != null)
                order.Price = amendOrder.Price;

            try
            {
                swNativeAmendOrderFeedback.TradeState = TradeState.Sending;
                var bitmexResponse = await BitmexPrivateExchange.AmendOrder(order);
            }
            catch (ExchangeException ex)
            {
                swNativeAmendOrderFeedback.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(swNativeAmendOrderFeedback);
                return swNativeAmendOrderFeedback;
            }

            swNativeAmendOrderFeedback.TradeState = TradeState.Successful;

            await ProvideTradingFeedback(swNativeAmendOrderFeedback);
            return swNativeAmendOrderFeedback;
        }

        /// <summary>
        /// Maps BitMEX time-in-force names case-insensitively. An empty value gives Unknown without
        /// logging; an unrecognised one is logged and also gives Unknown.
        /// </summary>
        private async Task<TimeInForce> GetTimeInForce(string timeInForce)
        {
            if (string.IsNullOrEmpty(timeInForce))
                return TimeInForce.Unknown;

            switch (timeInForce.ToLower())
            {
                case "goodtillcancel": return TimeInForce.GTC;
                case "immediateorcancel": return TimeInForce.IOC;
                case "fillorkill": return TimeInForce.FOK;
                default: await Logger.Error("Bitmex: Can't determine TimeInForce from string '" + timeInForce + "'"); return TimeInForce.Unknown;
            }
        }

        /// <summary>
        /// Empty and unrecognised statuses both map to Open, the latter with an error log, so an
        /// unexpected status never marks an order as closed.
        /// </summary>
        private async Task<OrderState> GetOrderState(string ordStatus)
        {
            if (string.IsNullOrEmpty(ordStatus))
                return OrderState.Open;

            switch (ordStatus.ToLower())
            {
                case "new": return OrderState.Open;
                case "canceled": return OrderState.Cancelled;
                case "filled": return OrderState.Filled;
                case "partiallyfilled": return OrderState.PartFilled;
                case "rejected": return OrderState.Rejected;
                default: await Logger.Error("Bitmex: Can't determine OrderState from string '" + ordStatus + "'"); return OrderState.Open;
            }
        }

        /// <summary>
        /// "stop" maps to StopLossMarket, which UpdateOrders may turn into TrailingStop.
        /// "marketiftouched" and "limitiftouched" become the take-profit types.
        /// </summary>
        private async Task<OrderType> GetOrderType(string ordType)
        {
            if (string.IsNullOrEmpty(ordType))
                return OrderType.Unknown;

            switch (ordType.ToLower())
            {
                case "limit": return OrderType.Limit;
                case "market": return OrderType.Market;
                case "stop": return OrderType.StopLossMarket;
                case "marketiftouched": return OrderType.TakeProfitMarket;
                case "stoplimit": return OrderType.StopLimit;
                case "limitiftouched": return OrderType.TakeProfitLimit;
                default: await Logger.Error("Bitmex: Can't determine OrderType from string '" + ordType + "'"); return OrderType.Unknown;
            }
        }

        /// <summary>
        /// Called only with a non-empty ExecInst, so there is no null check. "close" on its own
        /// maps to MarkPrice, and unknown combinations are logged and give None.
        /// </summary>
        private async Task<TriggerReferencePrice> GetTriggerReferenceType(string trigType)
        {
            switch (trigType.ToLower())
            {
                case "lastprice": return TriggerReferencePrice.LastPrice;
                case "close,lastprice": return TriggerReferencePrice.LastPrice;
                case "indexprice": return TriggerReferencePrice.IndexPrice;
                case "close,indexprice": return TriggerReferencePrice.IndexPrice;
                case "close": return TriggerReferencePrice.MarkPrice;
                default: await Logger.Error("Bitmex: Can't determine TriggerReferencePrice from string '" + trigType + "'"); return TriggerReferencePrice.None;
            }
        }

        /// <summary>
        /// Returns the power of ten that turns the exchange's integer amounts into whole units of
        /// currency. A wallet asset with Scale 6 gives 1000000.
        /// </summary>
        private decimal GetScaleFactor(string currency)
        {
            BitmexWalletAsset walletAsset;
            // The lookup uses the currency exactly as passed, and callers pass normalised names
            // such as BTC.
            if (BitmexMDP.Currencies.TryGetValue(currency, out walletAsset))
            {
                var scale = walletAsset.Scale;
                return (decimal)Math.Pow(10, scale);
            }
            else
            {
                if (currency == CurrencySW.USDT)
                    return 1000000; // This isn't published in the wallet assets but its value is derived from the fact that BTC is 100000000
                // Currencies absent from the wallet-asset table use the fixed fallbacks below, and
                // any other currency defaults to 100000000.
                if (currency == CurrencySW.ETH || currency == CurrencySW.SOL)
                    return 1000000000;

                return 100000000; // Assume satoshis (the value you get if not found in the wallet assets)                
            }
        }
    }
}
