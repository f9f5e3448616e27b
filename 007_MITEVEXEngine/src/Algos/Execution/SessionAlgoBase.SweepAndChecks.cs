/*
 * Finishes and checks an execution algo's run: sweeping its unfilled quantity with a market order,
 * cancelling open orders, deciding when timers and private data subscriptions can stop, recording
 * order-placement results, and validating parameters before creation. The sweep works from the
 * fill state in _algoFeedbackBase and refuses to run while _exchangeOrderIdsMarkedForRecon is
 * non-empty; that set is filled by the placement-feedback handlers further down, which the sweep
 * itself then calls with its own order's result. Completion checks read only _algoInfoBase.State
 * and HadUnfilledOrders. The validation helpers are static and return lists of errors and warnings
 * rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using ConcurrentCollections;
using log4net;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution
{
    public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo, IDisposable
        where TParams : ExecutionAlgoParameters where TFeedback : ExecutionAlgoFeedbackDTO where TExpectations : AlgoExpectations
    {
        #region Sweep

        /// <summary>
        /// Sweeps whatever quantity is still unfilled with one market order. It is guarded by
        /// _haltAndSweepSem, waits for order responses, cancels active orders, and recomputes the
        /// signed remainder before placing the order.
        /// </summary>
        private async Task SweepRemaining()
        {
            // WaitAsync(0) does not block: if the semaphore is already held, the call returns
            // false at once and this sweep gives up. The return happens before the try, so the
            // finally never releases a semaphore this call did not acquire.
            if (!await _haltAndSweepSem.WaitAsync(0))
            {
                await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} is already attempting to sweep remaining quantity.");
                return;
            }
            try
            {
                // Orders whose state could not be confirmed are held in
                // _exchangeOrderIdsMarkedForRecon. Sweeping then could place quantity that those
                // orders may already have filled, so the sweep stops here.
                if (ThereAreAlgoOrdersInRecon)
                {
                    await AddWarningLogEntryAndNotify($"There are {_exchangeOrderIdsMarkedForRecon.Count()} orders that are still awaiting recon. Cannot sweep remaining quantity with orders in this state.", false);
                    return;
                }
                //pause to allow for order responses
                await Task.Delay(3000);

                // Any order still active is cancelled first, and the 1500 ms pause gives its final
                // fill updates time to reach FilledVolume before the remainder is read below.
                if (GetOrders().Any(o => o.IsActive))
                {
                    await CancelAllOpenOrdersInternal();
                    await Task.Delay(1500);
                }
                // Uses magnitudes, so the sign convention of the two totals does not matter. For
                // example, total 10 with 4 filled gives 6, which becomes -6 for a sell.
                decimal remainingVolume = Math.Abs(_algoFeedbackBase.TotalVolumeToPlace) - Math.Abs(_algoFeedbackBase.FilledVolume);

                if (_algoParams.BuySell == BuySell.Sell)
                {
                    remainingVolume *= -1;
                }

                // The remainder must point the same way as the side: positive for a buy, negative
                // for a sell. Zero, or an overfill (total 10, filled 11 gives -1 for a buy and +1
                // for a sell), means there is nothing to sweep.
                if (_algoParams.BuySell == BuySell.Buy && remainingVolume <= 0 || _algoParams.BuySell == BuySell.Sell && remainingVolume >= 0 )
                {
                    await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} volume already filled and will not sweep remaining.");
                    return;
                }

                var accountInstrument = _algoParams.AccountInstrument!;


                // The message shows the quantity rounded down to the instrument's step size, while
                // the order below carries remainingVolume as computed.
                await AddInfoLogEntryAndNotify($"{_algoInfoBase.AlgoName} will attempt to sweep remaining quantity of {InstrumentHelper.RoundQuantityStepSizeDown(accountInstrument, remainingVolume)} {accountInstrument.GetDefaultQuantityCurrency()} at market.");

                // The order is tagged with this algo's GUID as SourceGuid;
                // KeepForceUpdatingOrdersFor30SecondsAfterSweeping later uses that tag to find the
                // algo's orders.
                var swPlaceOrder = new SWPlaceMarketOrder()
                {
                    SourceGuid = GetAlgoGuid(),
                    SymbolSW = accountInstrument.SymbolSW,
                    Quantity = remainingVolume,
                    OrderSide = _algoParams.OrderSide,
                    MarginMode = accountInstrument.MarginMode,
                };

                // ReduceOnly
                if (_algoParams.ReduceOnly)
                {
                    // ReduceOnly is only ever switched on here, never explicitly set to false.
                    swPlaceOrder.ReduceOnly = true;
                }

                // The last known price goes with the market order. The result then runs through
                // the placement-feedback handlers, which update the order counters and may mark
                // the order for recon.
                var feedback = await PlaceOrder(swPlaceOrder, _algoFeedbackBase.LastPrice);

                await ProcessOrderPlacementFeedback(feedback);
            }
            catch (Exception ex)
            {
                // Both handlers run and the exception is not rethrown, so the caller of a failed
                // sweep sees normal completion.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            finally
            {
                _haltAndSweepSem?.Release();
            }
        }

        /// <summary>
        /// Polls 15 times, 2 seconds apart, for about 30 seconds in total. Each pass takes this
        /// algo's orders from the exchange's internal list (matched by SourceGuid) and feeds them
        /// to OnOrders as a synthetic notification, so updates are processed even if no push
        /// arrives.
        /// </summary>
        protected async Task KeepForceUpdatingOrdersFor30SecondsAfterSweeping()
        {
            for (int i = 0; i < 15; i ++)
            {
                var updatedOrders = _swExchange.GetOrdersInternal().Where(o => o.SourceGuid == GetAlgoGuid()).Select(o => o.GetDTO()).ToList();
                await OnOrders(new SWOrderNotification{ ApiKeyUniqueId = _algoInfoBase.ApiKeyUniqueId, AddedOrUpdated = updatedOrders});
                await Task.Delay(2000);
            }
        }

        #endregion

        #region Cancelling Open Orders

        /// <summary>
        /// Cancels whatever GetActiveOrders returns. It is virtual, so derived algos can cancel in
        /// their own way; SweepRemaining goes through this method.
        /// </summary>
        protected virtual async Task CancelAllOpenOrdersInternal()
        {
            await CancelOrders(GetActiveOrders());
        }

        /// <summary>
        /// Builds one cancel request per order, copying its API key, id and creation source. The
        /// funnel is called only when there is at least one request, so an empty list makes no call
        /// and logs nothing.
        /// </summary>
        protected async Task CancelOrders(List<SWOrderDTO> ordersToCancel)
        {
            var swCancelOrders = new List<SWCancelOrder>();
            foreach (var order in ordersToCancel)
            {
                var cancelOrder = new SWCancelOrder()
                {
                    ApiKeyUniqueId = order.ApiKeyUniqueId, OrderId = order.Id
                };
                cancelOrder.AddOrderCreationSource(order.OrderCreationSource);

                swCancelOrders.Add(cancelOrder);
            }

            List<SWTradeFeedback> feedbacks = new List<SWTradeFeedback>();
            if (swCancelOrders.Count > 0)
            {
                feedbacks = await _algosServicePackage.Funnel.CancelOrders(swCancelOrders);
            }
            // Process feedback to log notification buffer
            if (feedbacks.Count > 0)
            {
                foreach (var tf in feedbacks)
                {
                    // The buffer is checked per feedback; when it is null, cancel results are
                    // dropped without being logged.
                    if (_logNotificationBuffer != null)
                    {
                        await AddLogEntryAndNotify(tf);
                    }
                }
            }
        }
        #endregion

        #region Algo creation

        /// <summary>
        /// Copies identity fields from the parameters into _algoInfoBase. Missing values fall back
        /// to an empty account name and symbols, ExchangeName.None, and ExchangeSite.Live.
        /// </summary>
        protected void SetupAlgoInfoOnCreation(ExecutionAlgoParameters parms, ExecutionAlgoName name, DateTime creationTimeUTC, OrderCreationSource creationSource)
        {
            _algoInfoBase.AlgoName = name;
            _algoInfoBase.CreatedUTC = creationTimeUTC;
            _algoInfoBase.CreationSource = creationSource;

            _algoInfoBase.ApiKeyUniqueId = parms.ApiKeyDTO.UniqueId;
            _algoInfoBase.AccountName = parms.ApiKeyDTO.AccountName ?? "";
            _algoInfoBase.ExchangeName = parms.ApiKeyDTO?.ExchangeName ?? ExchangeName.None;
            _algoInfoBase.Site = parms.ApiKeyDTO?.Site ?? ExchangeSite.Live;
            _algoInfoBase.SymbolSW = parms.AccountInstrument?.SymbolSW ?? "";
            _algoInfoBase.SymbolExchange = parms.AccountInstrument?.SymbolExchange ?? "";
        }

        /// <summary>
        /// Throws a plain Exception when the state differs from the one given; the message assumes
        /// a timer callback is the caller.
        /// </summary>
        protected void RaiseExceptionIfAlgoIsNotInExpectedState(AlgorithmState expectedState)
        {
            if (_algoInfoBase.State != expectedState)
            {
                throw new Exception($"{_algoInfoBase.AlgoName} Algo's timer fired but its state is not '{expectedState}'. Race condition enountered.");
            }
        }

        #endregion

        #region Post algo processing

        /// <summary>
        /// Returns the maker share of filled quantity as a fraction from 0 to 1, not times 100. For
        /// example, maker fills of 3 and a taker fill of 1 give 3 / 4 = 0.75. The result is null
        /// when fills are null or empty, when their total is zero, or when any fill has an unknown
        /// IsMaker.
        /// </summary>
        private decimal? CalculateMakerPercentage()
        {
            var sWFillDTOs = GetFills();

            decimal? valueForMakerFills = 0;
            decimal valueForAllFills = 0;
            decimal? percentageOfMakerValue = null;
            if (sWFillDTOs != null)
            {
                foreach (var fill in sWFillDTOs)
                {
                    if (fill.IsMaker == null)
                    {
                        // A single fill of unknown liquidity makes the whole ratio unknown, so the
                        // loop stops rather than give a partial figure.
                        valueForMakerFills = null;
                        break;
                    }

                    if (fill.IsMaker.Value)
                    {
                        valueForMakerFills += fill.FilledQuantity;
                    }

                    valueForAllFills += fill.FilledQuantity;
                }

                if(valueForMakerFills !=null && valueForAllFills != 0)
                {
                    percentageOfMakerValue = valueForMakerFills.Value / valueForAllFills;
                }         

            }

            return percentageOfMakerValue;
        }
        #endregion

        #region reduce-only algos

        /// <summary>
        /// Maps the close sides to the position they reduce. Open sides throw, and any other side
        /// (plain Buy or Sell) maps to Net.
        /// </summary>
        private PositionSide GetReduceOnlyPositionSide()
        {
            return _algoParams.OrderSide switch
            {
                OrderSide.CloseLong => PositionSide.Long,
                OrderSide.CloseShort => PositionSide.Short,
                OrderSide.OpenLong or OrderSide.OpenShort => throw new Exception($"Invalid OrderSide {_algoParams.OrderSide} for reduce-only algo."),
                _ => PositionSide.Net
            };
        }

        /// <summary>
        /// An algo counts as reduce-only when the flag is set or when its side is a close side,
        /// even with the flag off.
        /// </summary>
        private bool IsReduceOnlyAlgo()
        {
            return _algoParams.ReduceOnly || _algoParams.OrderSide == OrderSide.CloseLong || _algoParams.OrderSide == OrderSide.CloseShort;
        }

        #endregion

        #region Completion checks

        /// <summary>
        /// The timer should stop once the algo is Stopped or in Error, or has finished running with
        /// no unfilled orders left.
        /// </summary>
        private bool ShouldStopDataCaptureAndFeedbackTimer()
        {
            if (_algoInfoBase.State == AlgorithmState.Stopped || _algoInfoBase.State == AlgorithmState.Error || _algoInfoBase.State == AlgorithmState.Error)
            {
                return true;
            }

            if (_algoInfoBase.State == AlgorithmState.Stopped)
            {
                return true;
            }

            if (DetermineWhetherAlgoIsCompleted())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the private subscription alive until fills are settled: either the algo completed
        /// normally, or it reached a terminal state with no unfilled orders outstanding.
        /// </summary>
        private bool ShouldUnsubscribeFromPrivateData()
        {
            // stop unsubscribing from private data any earlier because i need to see the fill updates
            if (DetermineWhetherAlgoIsCompleted())
            {
                return true;
            }

            // stop unsubscribing from private data any earlier because i need to see the fill updates
            if (!_algoInfoBase.HadUnfilledOrders && IsInTerminalState())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks membership in _terminalStates. It is virtual so derived algos can widen or narrow
        /// what counts as terminal.
        /// </summary>
        protected virtual bool IsInTerminalState()
        {
            return _terminalStates.Contains(_algoInfoBase.State);
        }

        /// <summary>
        /// Broader than DetermineWhetherAlgoIsCompleted: it accepts Stopped too and ignores
        /// unfilled orders.
        /// </summary>
        protected bool IsInCompletedState()
        {
            return _algoInfoBase.State == AlgorithmState.Stopped || _algoInfoBase.State == AlgorithmState.FinishedRunning;
        }

        /// <summary>
        /// True only for FinishedRunning with HadUnfilledOrders false; a finished algo that still
        /// has unfilled orders is not yet complete.
        /// </summary>
        protected bool DetermineWhetherAlgoIsCompleted()
        {
            return _algoInfoBase.State == AlgorithmState.FinishedRunning && !_algoInfoBase.HadUnfilledOrders;
        }

        /// <summary>
        /// A sell is done once the exchange position is zero or negative, and a buy once it is zero
        /// or positive. For example, selling down a long of 5 finishes when the quantity reaches 0.
        /// </summary>
        protected bool DetermineWhetherReduceOnlyAlgoIsCompleted(SWPosition position)
        {
            return (_algoParams.BuySell == BuySell.Sell && position.QuantityExchange <= 0) || (_algoParams.BuySell == BuySell.Buy && position.QuantityExchange >= 0);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Estimates the price one timer interval's slice would trade at. It returns false with
        /// sweepPrice 0 when there is no order book snapshot, or when the book offers no usable
        /// price.
        /// </summary>
        private bool EstimatePeriodicSweepPrice(out decimal sweepPrice)
        {
            sweepPrice = 0;
            // The field is read once, so every lookup below uses the same snapshot object even if
            // the field is replaced meanwhile.
            var currentOrderBook = _orderbookSnapshot;
            if (currentOrderBook != null)
            {
                decimal sizeToEstimate = 0;
                // The slice is total quantity times interval seconds divided by run length. For
                // example, 100 with a 5000 ms interval over 1000 s gives 100 × 5 / 1000 = 0.5.
                // Other parameter types, or a length of zero, leave the size at 0 and skip the
                // depth estimate.
                if (_algoParams is SmartTWAPParams { TotalTimeSpanInSeconds: > 0 } smartTWAPParams)
                {
                    if (smartTWAPParams.TotalTimeSpanInSeconds != 0)
                        sizeToEstimate = _algoParams.TotalOrderQuantity *
                                    (_dataCaptureAndFeedbackTimerInterval / 1000M) /
                                    smartTWAPParams.TotalTimeSpanInSeconds;
                }
                else if (_algoParams is TimeSliceParams { TotalTimeSpanInSeconds: > 0 } timeSliceParams)
                {
                    if (timeSliceParams.TotalTimeSpanInSeconds != 0)
                        sizeToEstimate = _algoParams.TotalOrderQuantity *
                                    (_dataCaptureAndFeedbackTimerInterval / 1000M) /
                                    timeSliceParams.TotalTimeSpanInSeconds;
                }

                EstimatedMarketFill? emf = null;
                if (sizeToEstimate != 0)
                {
                    if (_algoParams.BuySell == BuySell.Sell)
                    {
                        // Sells are estimated as negative sizes, whatever sign the slice had.
                        sizeToEstimate = -1 * Math.Abs(sizeToEstimate);
                    }

                    emf = currentOrderBook.EstimateMarketFill(sizeToEstimate);
                }

                if (emf != null)
                {
                    // if the books are too thin, fall back to popping the best price level
                    if (emf.AveragePrice != null && emf.FilledSize == sizeToEstimate)
                    {
                        sweepPrice = emf.AveragePrice.Value;
                        return true;
                    }
                }

                //fall back to the best of level 1
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    if (currentOrderBook.Offers.FirstOrDefault()?.Price != null)
                    {
                        sweepPrice = currentOrderBook.Offers.FirstOrDefault()!.Price!.Value;
                        return true;
                    }
                }

                if (currentOrderBook.Bids.FirstOrDefault()?.Price != null)
                {
                    sweepPrice = currentOrderBook.Bids.FirstOrDefault()!.Price!.Value;
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// Gives 5 seconds when the algo has a stop reason and is not on one particular exchange,
        /// and 30 seconds otherwise.
        /// </summary>
        private int GetPrivateDataUnsubscribeWaitTimeMilliseconds()
        {
            if (_algoInfoBase.AlgoStopReason != AlgorithmStopReason.None && _algoInfoBase.ExchangeName != ExchangeName.Hyperliquid)
            {
                return 5000;
            }
            return 30000;
        }

        #endregion

        #region Feedback Helper Methods

        /// <summary>
        /// Each item is a SWPlaceOrderFeedback, so the call binds to the private, more specific
        /// overload, which only updates counters and the recon set. The log entry is then added
        /// here, once per item.
        /// </summary>
        protected async Task ProcessOrderPlacementFeedback(List<SWPlaceOrderFeedback> swPlaceOrderFeedbacks)
        {
            foreach (var tf in swPlaceOrderFeedbacks)
            {
                await ProcessOrderPlacementFeedback(tf);
                await AddLogEntryAndNotify(tf);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type, so both plain placements and cancel-replace amendments
        /// update the counters. Every feedback is logged exactly once here, whatever its type.
        /// </summary>
        protected async Task ProcessOrderPlacementFeedback(SWTradeFeedback swTradeFeedback)
        {
            //all trades respond with SWTradeFeedback, but only some have SWPlaceOrderFeedback           
            if (swTradeFeedback is SWPlaceOrderFeedback swPlaceOrderFeedback)
            {
                await ProcessOrderPlacementFeedback(swPlaceOrderFeedback);
            }

            if (swTradeFeedback is SWAmendOrderCancelReplaceFeedback swAmendOrderCancelReplaceFeedback)
            {
                await ProcessOrderPlacementFeedback(swAmendOrderCancelReplaceFeedback);
            }

            await AddLogEntryAndNotify(swTradeFeedback);
        }

        private async Task ProcessOrderPlacementFeedback(SWPlaceOrderFeedback swPlaceOrderFeedback)
        {
            // Every placement result increments exactly one counter; any state other than
            // Successful or Failed counts as unknown.
            switch (swPlaceOrderFeedback.TradeState)
            {
                case TradeState.Successful:
                    _algoFeedbackBase.NumberOfSuccessfulOrders++;
                    break;
                case TradeState.Failed:
                    _algoFeedbackBase.NumberOfFailedOrders++;
                    break;
                default:
                    _algoFeedbackBase.NumberOfUnknownOrders++;
                    break;
            }

            // Without a client order id, the feedback is counted but not tracked, and cannot be
            // marked for recon either.
            if (!string.IsNullOrEmpty(swPlaceOrderFeedback.ClientOrderId))
            {
                _uniqueOrderIds.TryAdd(swPlaceOrderFeedback.ClientOrderId, swPlaceOrderFeedback.ExchangeOrderId);

                // The exchange acknowledged the order, but it was not added to the local order
                // book. Its exchange id goes into the recon set, which blocks SweepRemaining until
                // it is cleared.
                if (!swPlaceOrderFeedback.OrderAddedToSWExchange && !string.IsNullOrWhiteSpace(swPlaceOrderFeedback.ExchangeOrderId))
                {
                    _exchangeOrderIdsMarkedForRecon.Add(swPlaceOrderFeedback.ExchangeOrderId);
                    await AddWarningLogEntryAndNotify($"An order's state could not be determined - algo might not place new trades whilst it waits for recon. ExchangeOrderId: {swPlaceOrderFeedback.ExchangeOrderId}", false);
                }
            }
        }

        /// <summary>
        /// Only the placement half of a cancel-replace is counted; a null PlaceOrderFeedback
        /// records nothing.
        /// </summary>
        private async Task ProcessOrderPlacementFeedback(SWAmendOrderCancelReplaceFeedback swAmendOrderCancelReplaceFeedback)
        {
            if (swAmendOrderCancelReplaceFeedback.PlaceOrderFeedback != null)
            {
                await ProcessOrderPlacementFeedback(swAmendOrderCancelReplaceFeedback.PlaceOrderFeedback);
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Base class validations
        /// </summary>
        protected static async Task<List<ValidationFeedback>> DefaultAlgoValidation(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource creationSource)
        {
            // Every check runs and adds to one list, so a caller gets all problems at once.
            // Entries of type Error and Warning are mixed, and telling them apart is left to the
            // caller.
            List<ValidationFeedback> feedback = new List<ValidationFeedback>();
            var billingPolicy = executionAlgoHelper.GetBillingPolicy();

            //Policy acknowledgement
            if (!await billingPolicy.AllowUserToPlaceOrderFrom(prms.AccountInstrument.ExchangeName, prms.AccountInstrument.ExchangeSite, creationSource))
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "BillingPolicy",
                    Message = "Algo creation failed: user has not acknowledged billing policy.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            //Computer is setup to sleep
            (bool, string) computerIsSetToSleep = await executionAlgoHelper.ComputerIsSetToSleep();
            if (computerIsSetToSleep.Item1)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "SleepSettings",
                    Message = computerIsSetToSleep.Item2,
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            if (prms.ApiKeyDTO == null)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "Account",
                    Message = "The account you are trying to use is null. Please ensure that the account is loaded before starting an algo.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // Any side outside the six listed values is rejected.
            if (prms.OrderSide != OrderSide.Buy && prms.OrderSide != OrderSide.Sell && prms.OrderSide != OrderSide.OpenLong && prms.OrderSide != OrderSide.CloseLong && prms.OrderSide != OrderSide.OpenShort && prms.OrderSide != OrderSide.CloseShort)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "OrderSide",
                    Message = "Please select either Buy, Sell, OpenLong, CloseLong, OpenShort or CloseShort.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // Only exactly zero is rejected here; the sign of the quantity is not checked.
            if (prms.TotalOrderQuantity == 0)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "TotalOrderVolume",
                    Message = "TotalOrderVolume cannot be zero",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            if (prms.AccountInstrument.QuantityStepSize != null)
            {
                // Rounding only produces a warning, which shows the rounded figure; for example,
                // 1.234 with a step of 0.01 would show 1.23.
                var roundedTotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(prms.AccountInstrument, prms.TotalOrderQuantity);
                if (roundedTotalOrderQuantity != prms.TotalOrderQuantity)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = "TotalOrderVolume",
                        Message = $"TotalOrderVolume will be rounded to {roundedTotalOrderQuantity}.",
                        ValidationFeedbackType = ValidationFeedbackType.Warning
                    });
                }
            }

            // 2025-03-03 show a warning if the executed quantity may differ from submitted quantity
            if (prms.AccountInstrument.ExecutedQuantityMayDifferFromSubmittedQuantityBuy && prms.BuySell == BuySell.Buy)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "TotalOrderVolume",
                    Message = $"Executed quantity may differ from submitted quantity due to exchange fees or order side requirements.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            if (prms.AccountInstrument.ExecutedQuantityMayDifferFromSubmittedQuantitySell && prms.BuySell == BuySell.Sell)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "TotalOrderVolume",
                    Message = $"Executed quantity may differ from submitted quantity due to exchange fees or order side requirements.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            // Reduce-only combined with an open side is an error; with Buy, Sell or a close side
            // it passes.
            if (prms.ReduceOnly)
            {
                if (prms.OrderSide == OrderSide.OpenLong || prms.OrderSide == OrderSide.OpenShort)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = "ReduceOnly",
                        Message = "ReduceOnly cannot be set when opening a position.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            return feedback;
        }

        /// <summary>
        /// Checks a clip size against the total and the instrument's minimums. Comparisons use
        /// magnitudes, so a negative clip on a sell is judged like a positive one.
        /// </summary>
        protected static List<ValidationFeedback> IndividualClipSizeAlgoValidation(ExecutionAlgoParameters prms, decimal individualClipSize)
        {
            var feedback = new List<ValidationFeedback>();

            // The clip must be strictly smaller than the total; a clip of 10 for a total of 10 is
            // an error.
            if (Math.Abs(individualClipSize) >= Math.Abs(prms.TotalOrderQuantity))
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "IndividualOrderVolume",
                    Message = "IndividualOrderVolume must be less than TotalOrderVolume.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // A zero clip also adds its own error, alongside the size check above when the total
            // is zero too.
            if (individualClipSize == 0)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "IndividualOrderVolume",
                    Message = "IndividualOrderVolume cannot be zero",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // The minimum quantity check is skipped when the instrument has no minimum, and it
            // only warns.
            if (prms.AccountInstrument.MinQuantity != null)
            {
                if (prms.AccountInstrument.MinQuantity.Value > Math.Abs(individualClipSize))
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = "IndividualOrderVolume",
                        Message = "Clip size is less than minimum order size",
                        ValidationFeedbackType = ValidationFeedbackType.Warning
                    });
                }
            }

            // The minimum value is compared directly with the clip quantity, and a smaller clip
            // only warns.
            if (prms.MinValueInDefaultQuantityCurrency > Math.Abs(individualClipSize))
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "IndividualOrderVolume",
                    Message = "Clip size is less than minimum order value",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            return feedback;
        }
        #endregion
    }
}
