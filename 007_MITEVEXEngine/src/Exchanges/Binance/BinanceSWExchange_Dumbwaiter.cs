/*
 * Binance part of the exchange wrapper: account-settings changes, background polling timers and
 * the first-time loading of balances, positions and orders. Each settings call (margin mode,
 * leverage, position margin, position mode) builds a feedback object, looks up the cached account
 * instrument or position, and picks a Binance call by instrument kind. The feedback is sent
 * through the matching Provide…Feedback method and returned on every path. The timer handlers are
 * one-shot callbacks that re-arm themselves in `finally`, so each tick starts a fixed delay after
 * the previous one ends and ticks never overlap. The Subscribe…Deltas overrides share a guard
 * pattern: a semaphore plus a Loaded flag in `_swExchangeInfo` make the full import and stream
 * subscription run once, on the first subscriber.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Tasks;
    using MITEVEX.Core.Utilities;
    using MITEVEX.Engine.Models.Private;
    using MITEVEX.Engine.Time;
    using MITEVEX.Models.DTO.Private;
    using MITEVEX.Models.EngineModels;
    using MITEVEX.Models.EngineModels.GeneralFeedback;
    using MITEVEX.Models.SubscriptionModels;
    using MITEVEX.Utilities.Buffers;

    public partial class BinanceSWExchange : SWExchangeBase
    {

        #region MITEVEX methods

        #region Trading_SW

        #region Trading Config

        /// <summary>
        /// Both_cross/isolated account instrument supported.
        /// </summary>
        public async override Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
        {
            // Exchange name, site and requested mode are filled in before any check, so even the
            // lookup-failure feedback tells the caller which exchange and mode it was about.
            var marginFeedback = new SWMarginAndLeverageFeedback();
            marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            marginFeedback.MarginMode = newMarginMode;

            // An unknown symbol ends here with a failed feedback and no exchange request.
            if(TryGetAccountInstrument(symbolSW, out var ai) == false)
            {
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            // Send exchange request
            var marginChange = new Binance_Margin_Change();
            marginChange.Symbol = ai.SymbolExchange;
            // Only `MarginMode.Isolated` maps to ISOLATED; every other mode value is sent as
            // CROSSED.
            marginChange.MarginType = newMarginMode == MarginMode.Isolated ? Binance_Margin_Type.ISOLATED : Binance_Margin_Type.CROSSED;

            try
            {
                // The endpoint is chosen by the instrument kind cached on the account instrument.
                // Kinds other than the two futures kinds return a failed feedback without
                // contacting the exchange.
                switch( ai.ExchangeInstrumentKind)
                {
                    case WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture:
                        await this.BinancePrivateExchange.ChangeUSDTMarginedMarginType( marginChange);
                        marginFeedback.Success = true;
                        break;
                    case WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture:
                        await this.BinancePrivateExchange.ChangeCoinMarginedMarginType(marginChange);
                        marginFeedback.Success = true;
                        break;
                    default:
                        marginFeedback.Success = false;
                        marginFeedback.ErrorMessage = "Selected exchange instrument does not support changing margin mode on Binance.";
                        await ProvideMarginAndLeverageFeedback(marginFeedback);
                        return marginFeedback;
                }
            }
            catch (ExchangeException ex)
            {
                marginFeedback.Success = false;
                marginFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                marginFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            if (marginFeedback.Success == false)
            {
                marginFeedback.ErrorMessage = $"Could not change margin mode to {newMarginMode} on Binance";
            }

            // Fires the margin-mode/leverage timer at once (due time 0, no period), so positions
            // are re-imported right away and the cached state shows the new mode without waiting
            // for the 10-second cycle.
            _timerMarginModeLeverage?.Change(0, Timeout.Infinite);

            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        /// <summary>
        /// Both cross/isolated account instrument supported.
        /// </summary>
        public async override Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
        {
            // Portfolio-margin accounts are handed off completely before any feedback object is
            // built here, so that method provides its own feedback.
            if (this.BinancePrivateExchange.IsPortfolioMargin == true)
            {
                return await AdjustPMInstrumentLeverage(symbolSW, leverage);
            }

            var leverageFeedback = new SWMarginAndLeverageFeedback();
            leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
            leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

            // Check account instrument supported
            if (TryGetAccountInstrument(symbolSW, out var ai) == false)
            {
                leverageFeedback.Success = false;
                leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            // Send exchange request
            var leverageChange = new Binance_Initial_Leverage();
            leverageChange.Symbol = ai.SymbolExchange;
            // The cast truncates toward zero: a request of 12.7 is sent as 12, and 0.5 as 0.
            leverageChange.Leverage = (int)leverage;

            try
            {
                switch (ai.ExchangeInstrumentKind)
                {
                    case WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture:
                        var exLeverage = await this.BinancePrivateExchange.ChangeUSDTMarginedInitialLeverage(leverageChange);
                        // The reported leverage is the value the exchange returns, not the
                        // requested one, so a truncated or adjusted value is visible to the
                        // caller.
                        leverageFeedback.Leverage = exLeverage.Leverage;
                        leverageFeedback.Success = true;
                        break;
                    case WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture:
                        var exLeverageC = await this.BinancePrivateExchange.ChangeCoinMarginedInitialLeverage(leverageChange);
                        leverageFeedback.Leverage = exLeverageC.Leverage;
                        leverageFeedback.Success = true;
                        break;
                    default:
                        leverageFeedback.Success = false;
                        leverageFeedback.ErrorMessage = "Selected exchange instrument does not support changing leverage on Binance.";
                        await ProvideMarginAndLeverageFeedback(leverageFeedback);
                        return leverageFeedback;
                }
            }
            catch (ExchangeException ex)
            {
                leverageFeedback.Success = false;
                leverageFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                leverageFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            // Triggers an immediate margin/leverage poll, as after a margin-mode change.
            _timerMarginModeLeverage?.Change(0, Timeout.Infinite);

            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        #endregion Trading Config

        #region Position Management

        /// <summary>
        ///     Manage margin supported for usdt margined (inverse_perpetual) instruments and coin margined (linear_perpetual) instruments.
        /// </summary>
        /// <param name="positionId"></param>
        /// <param name="amount">Positive to add to margin, and negative to reduce margin</param>
        /// <returns></returns>
        public async override Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
        {
            // Looks up the cached position by id, sends an add or remove margin request, then
            // re-imports account and position data for that instrument family so local margin
            // figures match the exchange. Feedback is provided on every exit path.
            var marginFeedback = new SWMarginAndLeverageFeedback();

            marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            // The signed amount is echoed back unchanged, while the request below carries only its
            // magnitude.
            marginFeedback.IsolatedMarginToAddOrReduce = amount;


            if (_positions.TryGetValue(positionId, out SWPosition position) == false)
            {
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = $"Failed to look up position {positionId} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            // The DTO is taken before the transfer, so the feedback holds the position as it was
            // before its margin changed.
            marginFeedback.Position = position.GetDTO();

            // Send exchange request
            var marginChange = new Binance_Margin_Transfer();
            marginChange.Symbol = position.SymbolExchange;
            // Only a strictly positive amount is an add. For example, -25 gives Remove with Amount
            // 25, and 0 gives Remove with Amount 0.
            marginChange.Type = Math.Sign(amount) == 1 ? Binance_Margin_ChangeType.Add : Binance_Margin_ChangeType.Remove;
            marginChange.Amount = Math.Abs(amount);
            // Net positions map to BOTH and Long to LONG; any other side value is sent as SHORT.
            if (position.PositionSide == PositionSide.Net)
            {
                marginChange.PositionSide = "BOTH";
            }
            else if (position.PositionSide == PositionSide.Long)
            {
                marginChange.PositionSide = "LONG";
            }
            else
            {
                marginChange.PositionSide = "SHORT";
            }

            try
            {
                switch (position.ExchangeInstrumentKind)
                {
                    case WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture:
                        await this.BinancePrivateExchange.ModifyUSDTMarginedIsolatedPositionMargin(marginChange);
                        marginFeedback.Success = true;
                        // Account and position imports run concurrently after the exchange
                        // accepted the change. An ExchangeException from either is caught below
                        // and turns the feedback into a failure, even though the transfer itself
                        // succeeded.
                        await Task.WhenAll([
                            ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions(),
                            ImportUSDTMarginedPositionInformationAndParseIntoSWPositions()
                        ]).WithAggregatedExceptions();
                        break;
                    case WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture:
                        await this.BinancePrivateExchange.ModifyCoinMarginedIsolatedPositionMargin(marginChange);
                        marginFeedback.Success = true;
                        await Task.WhenAll([
                            ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts(),
                            ImportCoinMarginedPositionsInformationAndParseIntoSWPositions()
                        ]).WithAggregatedExceptions();
                        break;
                    default:
                        marginFeedback.Success = false;
                        marginFeedback.ErrorMessage = "Selected exchange instrument does not support modifying margin on Binance.";
                        await ProvideMarginAndLeverageFeedback(marginFeedback);
                        return marginFeedback;
                }
            }
            catch (ExchangeException ex)
            {
                marginFeedback.Success = false;
                marginFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                marginFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            // An empty marker is queued only after a successful transfer and refresh; error paths
            // return before this line.
            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);

            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        /// <summary>
        /// Usdt margined (inverse_perpetual) and coin margined (linear_perpetual) instruments supported.  Cross/isolated.
        /// </summary>
        /// <param name="newPositionMode"></param>
        public async override Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionMode, bool exchangeInstrumentKindWide = true)
        {
            // Picks a position-mode endpoint from two choices: portfolio margin or not, and
            // stable-coin family (CoinMarginedFuture and Spot kinds) or the other family
            // (USDTMarginedFuture kind). On code 200 it updates the instrument's HedgeMode, the
            // family-wide hedge flag and the account instruments.
            var positionModeFeedback = new SWPositionModeFeedback();
            positionModeFeedback.ExchangeName = PrivateExchange.ExchangeName;
            positionModeFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

            try
            {
                if (TryGetAccountInstrumentInternal(symbolSW, out AccountInstrument ai) == false)
                {
                    positionModeFeedback.Success = false;
                    positionModeFeedback.ErrorMessage = $"Cannot lookup account instrument for symbol MITEVEX: {symbolSW} on {nameof(Binance)}";
                    await ProvidePositionModeFeedback(positionModeFeedback);
                    return positionModeFeedback;
                }

                // Holds the exchange's reply; it is read only when an endpoint was chosen.
                Binance_ErrorPayload exchangeFeedback = null;

                // Selects which family-wide hedge flag is updated on success. It starts true and
                // is cleared only in the USDTMarginedFuture branches.
                bool StableCoinMargined = true;
                // Non null indicates the action to undertake.
                Func<PositionMode, Task<Binance_ErrorPayload>> changePositionModeFunc = null;

                // Operate on either pm_stablem cross_margin, or pm_coinm cross_margin as the option to change position mode for entire exchangeInstrumentKind.
                if (this.BinancePrivateExchange.IsPortfolioMargin)
                {
                    switch(ai.ExchangeInstrumentKind)
                    {
                        case WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture:
                        case WebService.Models.ExchangeInstrumentKind.Spot:
                            changePositionModeFunc = BinancePrivateExchange.ChangePositionModePMStableM;
                            break;
                        case WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture:
                            changePositionModeFunc = BinancePrivateExchange.ChangePositionModePMCoinM;
                            StableCoinMargined = false;
                            break;
                        default:
                            // Unhandled kinds leave the delegate null, so no request is sent. The
                            // feedback is provided with Success false and no ErrorMessage set.
                            await Logger.Error($"{ai.ExchangeInstrumentKind} is not catered for to change position modes on {nameof(Binance)}", "ChangePositionMode");
                            positionModeFeedback.Success = false;
                            break;
                    }
                }
                else
                {
                    switch (ai.ExchangeInstrumentKind)
                    {
                        case WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture:
                        case WebService.Models.ExchangeInstrumentKind.Spot:
                            changePositionModeFunc = BinancePrivateExchange.ChangePositionModeStableM;
                            break;
                        case WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture:
                            changePositionModeFunc = BinancePrivateExchange.ChangePositionModeCoinM;
                            StableCoinMargined = false;
                            break;
                        default:
                            await Logger.Error($"{ai.ExchangeInstrumentKind} is not catered for to change position modes on {nameof(Binance)}", "ChangePositionMode");
                            positionModeFeedback.Success = false;
                            break;
                    }
                }

                if (changePositionModeFunc != null)
                {
                    exchangeFeedback = await changePositionModeFunc(newPositionMode);
                    // Success is decided by the code in the returned payload, not by the absence
                    // of an exception; any other code copies the payload message into the
                    // feedback.
                    if (exchangeFeedback.Code == 200)
                    {
                        positionModeFeedback.PositionMode = newPositionMode;
                        positionModeFeedback.Success = true;

                        // Both the single instrument's flag and the whole family's flag are
                        // updated, because a position-mode change applies to all instruments
                        // served by the chosen endpoint.
                        ai.HedgeMode = newPositionMode == PositionMode.Hedge ? true : false ;
                        if (StableCoinMargined)
                        {
                            this.USDTMarginedInHedgeMode = newPositionMode == PositionMode.Hedge ? true : false;
                        }
                        else
                        {
                            this.CoinMarginedInHedgeMode = newPositionMode == PositionMode.Hedge ? true : false;
                        }

                        // All instruments returned by `Bob.GetSWInstruments()` are passed as
                        // added-or-updated, so every account instrument is rebuilt and picks up
                        // the new hedge flags.
                        var someInstruments = new SWInstrumentsNotification();
                        someInstruments.AddedOrUpdated = this.Bob.GetSWInstruments();
                        await UpdateAccountInstruments(someInstruments);
                    }
                    else
                    {
                        positionModeFeedback.ErrorMessage = exchangeFeedback.Message;
                    }
                }
            }
            catch (ExchangeException ex)
            {
                positionModeFeedback.Success = false;
                positionModeFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                positionModeFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
            }
            // Unlike the other settings methods, this one provides feedback once at the end, so
            // failures and successes share a single exit.
            await ProvidePositionModeFeedback(positionModeFeedback);
            return positionModeFeedback;
        }

        #endregion Position Management

        #region Import Exchange Data

        /// <summary>
        /// Every 10 seconds, pushes a balance-change notification and, for non-portfolio accounts,
        /// refreshes coin-margined balances and margin amounts. Returning early while offline still
        /// runs `finally`, so polling resumes once the monitor reports online again.
        /// </summary>
        protected override async void SlowChangingDataPushingTimer_Tick(object state)
        {
            try
            {

                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                {
                    return;
                }

                // NotifyBalancesChanged runs concurrently with the import rather than after it, so
                // a notification may go out before this tick's imported values arrive.
                List<Task> importsTasks = new List<Task> { NotifyBalancesChanged() };

                if (this.BinancePrivateExchange.IsPortfolioMargin == false)
                {
                    importsTasks.Add(ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts());
                }
                // Pm is not preimpted on the margin amounts pushing from the account stream.
                await Task.WhenAll(importsTasks).WithAggregatedExceptions();

            }
            catch (Exception ex)
            {
                // Errors are logged and logging errors swallowed, so nothing escapes this async
                // void handler and the `finally` re-arm always runs.
                try
                {
                    await Logger.Error(ex, nameof(SlowChangingDataPushingTimer_Tick));
                }
                catch (Exception)
                {
                    //logging of message failed.
                }
            }
            finally
            {
                // One-shot re-arm: the next tick is due 10 s after this one finishes, so a slow
                // tick pushes the schedule back instead of overlapping.
                _slowChangingDataPushingTimer?.Change(10 * 1000, Timeout.Infinite);
            }
        }
        #region Exchange<->MITEVEX Positions Balances And Orders Recons


        /// <summary>
        /// Full reconciliation of balances, positions, orders and fills against the exchange every
        /// 30 seconds, after which completed orders are pruned.
        /// </summary>
        async void _timerBPORecon_Tick(object state)
        {
            try
            {
                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                {
                    return;
                }


                // Spot balances, spot open orders and funding balances are reconciled in both
                // account modes; the futures set depends on portfolio margin.
                List<Task> imports = new List<Task> { ImportSpotAccountInformationAndParseIntoSWBalances(), ImportSpotOpenOrdersAndParseIntoSWOrders(), GetAndUpdateFundingBalances() };
                if (this.BinancePrivateExchange.IsPortfolioMargin)
                {
                    // Portfolio-margin accounts reconcile through three combined PM calls instead
                    // of the separate per-family imports and fill catch-ups below.
                    imports.Add(GetAllPMAccountBalancesAndUpdate());
                    imports.Add(GetPMActivePositionsAndUpdate());
                    imports.Add(GetPMOpenOrdersAndUpdate());
                }
                else
                {
                    imports.Add(ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
                    imports.Add(ImportUSDTMarginedOpenOrdersAndParseIntoSWOrders());
                    imports.Add(ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts());
                    imports.Add(ImportCoinMarginedPositionsInformationAndParseIntoSWPositions());
                    imports.Add(ImportCoinMarginedOpenOrdersAndParseIntoSWOrders());
                    imports.Add(ImportSpotFillsSinceLastReconAndUpdate());
                    imports.Add(ImportUSDTMarginedFillsSinceLastReconAndUpdate());
                    imports.Add(ImportCoinMarginedFillsSinceLastReconAndUpdate());
                }
                // All imports run concurrently. If any throws, the catch below logs it and the
                // pruning and success timestamp are skipped for this tick.
                await Task.WhenAll(imports).WithAggregatedExceptions();

                // Remove filled and cancelled orders, except if they were added in the last imports -->
                // order changes may have come in while we were importing and may involve orders that occurred before the import, due to the order of information from the exchange.
                await RemoveCompletedUnfilledOrdersIfNecessary();

                // Recorded only when every import and the pruning step finished without throwing,
                // so it marks the last fully successful reconciliation.
                _lastSuccessfulReconTimerCompletionTimeSWUTC = SWDateTime.UTCNow;

            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(_timerBPORecon_Tick));
                }
                catch (Exception)
                {
                    //logging of message failed.
                }
            }
            finally
            {
                // Re-armed as a one-shot timer 30 s after completion, whether the tick succeeded,
                // failed or returned early while offline.
                _timerBPORecon?.Change(30 * 1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Refreshes positions, which carry margin mode and leverage, every 10 s. The settings
        /// methods above also fire it at once with Change(0, Infinite).
        /// </summary>
        async void _timerMarginModeLeverage_Tick(object state)
        {
            try
            {
                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                {
                    return;
                }

                List<Task> imports = new List<Task> { };
                if (this.BinancePrivateExchange.IsPortfolioMargin)
                {
                    imports.Add(GetAllPMAccountPositionsAndUpdate());
                }
                else
                {
                    imports.Add(ImportUSDTMarginedPositionInformationAndParseIntoSWPositions());
                    imports.Add(ImportCoinMarginedPositionsInformationAndParseIntoSWPositions());
                }
                await Task.WhenAll(imports).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(_timerMarginModeLeverage_Tick));
                }
                catch (Exception)
                {
                    //logging of message failed.
                }
            }
            finally
            {
                _timerMarginModeLeverage?.Change(10 * 1000, Timeout.Infinite);
            }
        }


        /// <summary>
        /// Refreshes hedge mode every 10 s. The portfolio-margin branch returns after its own
        /// update, and because that return is inside `try`, the `finally` re-arm still runs.
        /// </summary>
        async void _timerHedgeMode_Tick(object state)
        {
            try
            {
                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                {
                    return;
                }
                if (this.BinancePrivateExchange.IsPortfolioMargin)
                {
                    await UpdatePMHedgeMode();
                    return;
                }
                await UpdateHedgeMode();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(_timerHedgeMode_Tick));
                }
                catch (Exception)
                {
                    //logging of message failed.
                }
            }
            finally
            {
                _timerHedgeMode?.Change(10 * 1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Refreshes Simple Earn and staking balances concurrently, then re-arms after
        /// `MasterUtilities.MillisecondsInMinute`.
        /// </summary>
        async void _timerStakingBalances_Tick(object state)
        {
            try
            {
                if (_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck == false)
                {
                    return;
                }

                await Task.WhenAll([
                    GetAndUpdateSimpleEarnBalances(),
                    GetAndUpdateStakingBalances(),
                ]).WithAggregatedExceptions();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(_timerStakingBalances_Tick));
                }
                catch (Exception)
                {
                    //logging of message failed.
                }
            }
            finally
            {
                _timerStakingBalances?.Change(MasterUtilities.MillisecondsInMinute, Timeout.Infinite);
            }
        }


        #endregion

        /// <summary>
        /// Registers the callback through the base class, then, under a semaphore, loads every
        /// balance source the first time. `BalancesLoaded` is set only after that load succeeds, so
        /// a failed first load is tried again on the next subscription.
        /// </summary>
        public async override Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            // The base call is always given `false` for the snapshot flag, whatever the caller
            // passed.
            await  base.SubscribeToBalanceDeltas(subscribeType, callBack, false);
            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();
                if (_swExchangeInfo.BalancesLoaded == false)
                {

                    await SubscribeToAllBalancesForInitialization(SWSubscribeType.Subscribe);

                    // These flags are read only after all balance subscriptions have completed.
                    // Loading is treated as failed only when all five are set; any single working
                    // sub-account lets loading continue.
                    if (_spotAuthenticationFailed && _crossMarginAuthenticationFailed 
                        && _isolatedMarginAuthenticationFailed
                        && _usdtMarginedFuturesAuthenticationFailed
                        && _coinMarginedFuturesAuthenticationFailed
                        )
                    {
                        throw new Exception("Loading failed: Authentication failed for all Binance's internal exchanges: Spot, USDT-Margined derivatives, Coin-Margined derivatives, Cross Margin, and Isolated Margin Trading.");
                    }

                    // Set before the notification, so listeners told of the change already see
                    // balances as loaded.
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
        /// Starts every balance source at once. Spot, cross margin, isolated margin, funding,
        /// Simple Earn and staking are included in both modes; the futures and options sources
        /// depend on portfolio margin.
        /// </summary>
        protected virtual async Task SubscribeToAllBalancesForInitialization(SWSubscribeType subscribeType)
        {
            var subscribeSpot = SubscribeToSpotBalances(subscribeType);
            var subscribeMarginCross = SubscribeToCrossMarginBalances(subscribeType);
            var subscribeMarginIsolated = SubscribeToIsolatedMarginBalances(subscribeType);
            var subscribeFundingBalances =  GetAndUpdateFundingBalances();
            var subscribeSimpleEarnBalances = GetAndUpdateSimpleEarnBalances();
            var subscribeStakingBalances = GetAndUpdateStakingBalances();


            List<Task> allTasks = new List<Task> { subscribeSpot, subscribeMarginCross, subscribeMarginIsolated, subscribeFundingBalances, subscribeSimpleEarnBalances, subscribeStakingBalances };
            if (this.BinancePrivateExchange.IsPortfolioMargin)
            {
                allTasks.Add(SubscribeToPortfolioMarginBalances(subscribeType));
            }

            else
            {
                var subscribeUsdtMargined = SubscribeToUSDTMarginedBalances(subscribeType);
                allTasks.Add(subscribeUsdtMargined);
                var subscribeCoinMargined = SubscribeToCoinMarginedBalances(subscribeType);
                allTasks.Add(subscribeCoinMargined);
                var subscribeOptions = SubscribeToOptionsBalances(subscribeType);
                allTasks.Add(subscribeOptions);
            }

            await Task.WhenAll(allTasks).WithAggregatedExceptions();

            // Sent once, after every source has finished, rather than once per source.
            await NotifyBalancesChanged();

        }

        /// <summary>
        /// On Subscribe, the REST snapshot is imported before the user-data stream is attached; on
        /// other subscribe types only the stream call is made.
        /// </summary>
        protected async Task SubscribeToSpotBalances(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await ImportSpotAccountInformationAndParseIntoSWBalances();
            }

            await SubscribeToSpotUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// The permission test and the import run for every subscribe type, not only Subscribe; the
        /// subscribe type is passed through to the import.
        /// </summary>
        async Task SubscribeToCrossMarginBalances(SWSubscribeType subscribeType)
        {
            await TestCrossMarginAccountPermissionsOnAccountLoad();

            await ImportCrossMarginAccountInformationAndParseIntoSWBalances(subscribeType);
            await SubscribeToCrossMarginUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// Isolated-margin balances come only from the user-data stream, so none are present until
        /// its events arrive.
        /// </summary>
        async Task SubscribeToIsolatedMarginBalances(SWSubscribeType subscribeType)
        {
            // Unlike cross_margin there is no separate method GetMarginAccount to import iso_margin balances amounts/borrowed.
            await SubscribeToIsolatedMarginUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// On Subscribe, imports USDT-margined account data, which fills both balances and
        /// positions, then attaches that family's user-data stream.
        /// </summary>
        async Task SubscribeToUSDTMarginedBalances(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions();
            }

            await SubscribeToUSDTMarginedUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// On Subscribe, imports coin-margined account data (balances and position margin amounts)
        /// before attaching that family's user-data stream.
        /// </summary>
        async Task SubscribeToCoinMarginedBalances(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts();
            }

            await SubscribeToCoinMarginedUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// Registers the callback, then on the first subscription loads positions under its own
        /// semaphore. This is independent of the balance and order loads, so the same user-data
        /// streams may be subscribed from more than one path.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);
            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();
                if (_swExchangeInfo.PositionsLoaded == false)
                {

                    await SubscribeToAllPositionsForInitialization(SWSubscribeType.Subscribe);

                    // Set only after initialization returns without throwing, so a failure leaves
                    // positions unloaded and the next subscription retries.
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
        /// Portfolio-margin accounts use one combined position subscription; otherwise the
        /// USDT-margined, coin-margined and options sources run concurrently.
        /// </summary>
        protected virtual async Task SubscribeToAllPositionsForInitialization(SWSubscribeType subscribeType)
        {
            List<Task> allTasks = new List<Task>();
            if (this.BinancePrivateExchange.IsPortfolioMargin)
            {
                allTasks.Add(SubscribeToPortfolioMarginPositions(subscribeType));
            }
            else
            {
                var subscribeUsdtMargined = SubscribeToUSDTMarginedPositions(subscribeType);
                allTasks.Add(subscribeUsdtMargined);
                var subscribeCoinMargined = SubscribeToCoinMarginedPositions(subscribeType);
                allTasks.Add(subscribeCoinMargined);
                var subscribeOptions = SubscribeToOptionsPositions(subscribeType);
                allTasks.Add(subscribeOptions);
            }
            await Task.WhenAll(allTasks).WithAggregatedExceptions();
        }

        async Task SubscribeToUSDTMarginedPositions(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions();
            }

            await SubscribeToUSDTMarginedUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// The account import gives margin amounts and the position import gives the positions;
        /// they run one after the other, both before the stream is attached.
        /// </summary>
        async Task SubscribeToCoinMarginedPositions(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts();
                await ImportCoinMarginedPositionsInformationAndParseIntoSWPositions();
            }

            await SubscribeToCoinMarginedUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// Registers the callback, then on the first subscription loads open orders. The same
        /// success also marks fills as loaded.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);
            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (_swExchangeInfo.OrdersLoaded == false)
                {

                    await SubscribeToAllOrdersForInitialization(SWSubscribeType.Subscribe);

                    _swExchangeInfo.OrdersLoaded = true;
                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Spot, cross-margin and isolated-margin orders load in both modes; the futures and
        /// options order sources depend on portfolio margin, and all of them run concurrently.
        /// </summary>
        protected virtual async Task SubscribeToAllOrdersForInitialization(SWSubscribeType subscribeType)
        {
            var subscribeSpot = SubscribeToSpotOrders(subscribeType);
            var subscribeCrossMargin = SubscribeToCrossMarginOrders(subscribeType);
            var subscribeIsolatedMargin = SubscribeToIsolatedMarginOrders(subscribeType);

            List<Task> allTasks = new List<Task> { subscribeSpot, subscribeCrossMargin, subscribeIsolatedMargin };
            if (this.BinancePrivateExchange.IsPortfolioMargin)
            {
                allTasks.Add(SubscribeToPortfolioMarginedOrders(subscribeType));
            }
            else
            {
                var subscribeUsdtMargined = SubscribeToUSDTMarginedOrders(subscribeType);
                allTasks.Add(subscribeUsdtMargined);
                var subscribeCoinMargined = SubscribeToCoinMarginedOrders(subscribeType);
                allTasks.Add(subscribeCoinMargined);
                var subscribeOptions = SubscribeToOptionsOrders(subscribeType);
                allTasks.Add(subscribeOptions);
            }

            await Task.WhenAll(allTasks).WithAggregatedExceptions();
        }

        /// <summary>
        /// On Subscribe, spot open orders are imported before the spot user-data stream is
        /// attached.
        /// </summary>
        protected async Task SubscribeToSpotOrders(SWSubscribeType subscribeType)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await ImportSpotOpenOrdersAndParseIntoSWOrders();
            }

            await SubscribeToSpotUserDataUpdates(subscribeType);
        }

        /// <summary>
        /// Open orders are imported for every subscribe type, with the type passed through, before
        /// the cross-margin stream call.
        /// </summary>
        async Task SubscribeToCrossMarginOrders(SWSubscribeType subscribeType)
        {
            await ImportCrossMarginOpenOrdersAndParseIntoSWOrders(subscribeType);
            await SubscribeToCrossMarginUserDataUpdates(subscribeType);
        }
        #endregion Import Exchange Data

        #endregion Trading_SW

        #endregion MITEVEX methods

    }
}
