/*
 * Runs a limit chase execution algo that works a total quantity through post-only GTC limit
 * orders. Each order rests at the best bid or offer, or a set fraction behind it, and its price is
 * raised for buys or lowered for sells when the touch moves away. Validate checks and adjusts the
 * parameters. Create rounds them, sets aside a reserve for a final order, registers the algo and
 * marks it Ready, while the serialised constructor restores a persisted algo instead. A one-shot
 * timer then drives each step: it stops once filled, places the first order, keeps one active
 * order by cancelling extras, replaces orders that are gone, and sends a final remainder order
 * near the end. Order notifications can also end the algo once the fill target is reached.
 */
#nullable enable
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution
{
    /// <summary>
    /// The generic arguments bind the base class to LimitChaseParams for input and
    /// LimitChaseFeedbackDTO for reporting. Fields used below but not declared here, such as
    /// _algoParams, _orders, _timer, _swExchange and _orderbookSnapshot, come from that base.
    /// </summary>
    public class LimitChase : SessionAlgoBase<LimitChaseParams, LimitChaseFeedbackDTO, AlgoExpectations>
    {
        /// <summary>
        /// Typed view of the base feedback object. The cast holds because the first constructor and
        /// ConstructAlgoFromSerialisedFileContents both assign a LimitChaseFeedback.
        /// </summary>
        protected LimitChaseFeedback _limitChaseFeedback => (LimitChaseFeedback)_algoFeedbackBase;
        /// <summary>
        /// Client order id of the last order this algo placed or amended. ThereIsNoActiveOrderLogic
        /// looks it up in _orders before it sends any replacement. It stays null until a placement
        /// or amend returns a result.
        /// </summary>
        private string? _clientOrderIdOfMostRecentOrder;
        /// <summary>
        /// Time of the last placement. PlaceFinalTrade waits until more than two seconds have
        /// passed since it. It starts at DateTime's default value, so the first check passes.
        /// </summary>
        private DateTime _lastTradeTime;

        /// <summary>
        /// Builds a fresh algo whose feedback is keyed by the algo guid. Create must be called next
        /// to set the parameters and move the state to Ready.
        /// </summary>
        public LimitChase(ILogger logger,
            IClock clock,
            AlgosServicePackage algosServicePackage,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            _algoFeedbackBase = new LimitChaseFeedback(clock, GetAlgoGuid());
            // With this flag set, the placement and amend paths check ThereAreAlgoOrdersInRecon
            // before sending anything.
            AlgoShouldStopWhenReconFails = true;
        }

        /// <summary>
        /// Restores a persisted algo. No feedback object is created here;
        /// ConstructAlgoFromSerialisedFileContents builds it from the persisted DTO.
        /// </summary>
        public LimitChase(ILogger logger,
            IClock clock,
            string serialisedAlgo,
            AlgosServicePackage algosServicePackage,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
        {
            AlgoShouldStopWhenReconFails = true;
        }

        /// <summary>
        /// Returns errors and warnings without throwing. The checks that add a rounding warning
        /// also write the rounded value back into the caller's object, so MaxOrderSize and
        /// LimitPrice can change. A failed cast returns that single error and skips every other
        /// check.
        /// </summary>
        public new static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
        {
            List<ValidationFeedback> feedback = new();
            LimitChaseParams typedParams;
            try
            {
                // An explicit cast to the wrong type throws InvalidCastException, which the catch
                // below turns into an error entry.
                typedParams = (LimitChaseParams)prms;
            }
            catch (Exception)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(prms),
                    Message = "Could not cast prms into the correct type. Are you passing the correct object?",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });

                return feedback;
            }

            (feedback).AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.LimitChase | orderCreationSource));

            // Exchange limit for one GTC limit order, in the default quantity currency. Null means
            // no limit is known, and both checks against it are then skipped.
            var maxOrderSize = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(typedParams.AccountInstrument, OrderType.Limit, TimeInForce.GTC);

            // Clip checks run only when both bounds are set. With just one bound set, neither this
            // block nor the no-bounds block below applies.
            if (typedParams.MinOrderSize.HasValue && typedParams.MaxOrderSize.HasValue)
            {
                if (prms.AccountInstrument.QuantityStepSize.HasValue)
                {
                    // When the step-rounded value differs from the input, a warning is added and
                    // the rounded value replaces MaxOrderSize. Every later check uses that new
                    // value.
                    decimal maxOrderSizeRoundedUp = InstrumentHelper.RoundQuantityStepSizeUp(prms.AccountInstrument, typedParams.MaxOrderSize.Value);
                    
                    if(maxOrderSizeRoundedUp != typedParams.MaxOrderSize.GetValueOrDefault())
                    {
                        feedback.Add(new ValidationFeedback
                        {
                            PropertyName = nameof(typedParams.MaxOrderSize),
                            Message = $"{nameof(typedParams.MaxOrderSize)} will be rounded to {maxOrderSizeRoundedUp}.",
                            ValidationFeedbackType = ValidationFeedbackType.Warning
                        });

                        typedParams.MaxOrderSize = maxOrderSizeRoundedUp;
                    }
                }

                // This is a signed comparison, unlike the magnitude comparisons against the total
                // that follow.
                if (typedParams.MinOrderSize.Value >= typedParams.MaxOrderSize.Value)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = $"Min and {nameof(typedParams.MaxOrderSize)}",
                        Message = $"{nameof(typedParams.MinOrderSize)} must be less than {nameof(typedParams.MaxOrderSize)}.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                // Both bounds are compared to the total by magnitude, so the sign of the total
                // does not change the outcome.
                if (Math.Abs(typedParams.MinOrderSize.Value) >= Math.Abs(typedParams.TotalOrderQuantity))
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.MinOrderSize),
                        Message = $"{nameof(typedParams.MinOrderSize)} must be less than {nameof(typedParams.TotalOrderQuantity)}.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                if (Math.Abs(typedParams.MaxOrderSize.Value) >= Math.Abs(typedParams.TotalOrderQuantity))
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.MaxOrderSize),
                        Message = $"{nameof(typedParams.MaxOrderSize)} must be less than {nameof(typedParams.TotalOrderQuantity)}.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                // The safety unit is the larger of MinValueInDefaultQuantityCurrency and the
                // instrument's MinQuantity; a null MinQuantity counts as 0. The total must be at
                // least 30 units. For example, MinValue 10 and MinQuantity 5 give a floor of 300,
                // so a total of 250 is rejected.
                decimal safetyFactorMultiplicationTarget = Math.Max(typedParams.MinValueInDefaultQuantityCurrency, typedParams.AccountInstrument.MinQuantity ?? 0m);
                decimal safetyFactorBasedMinimumTotalOrderSize = 30m * safetyFactorMultiplicationTarget;

                if (Math.Abs(typedParams.TotalOrderQuantity) < safetyFactorBasedMinimumTotalOrderSize)
                {
                    (feedback).Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.TotalOrderQuantity),
                        Message = $"Please adjust {nameof(typedParams.TotalOrderQuantity)} to be at least {30m * safetyFactorMultiplicationTarget}",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                // The magnitude of the max clip must fit within the exchange's single-order limit.
                if (maxOrderSize.HasValue)
                {
                    if (Math.Abs(typedParams.MaxOrderSize.Value) > maxOrderSize.Value)
                    {
                        feedback.Add(new ValidationFeedback
                        {
                            PropertyName = nameof(typedParams.MaxOrderSize),
                            Message = $"Please adjust the Max Clip Size to be less than or equal to the maximum limit order size of {maxOrderSize:N2} {typedParams.AccountInstrument.GetDefaultQuantityCurrency()} for this instrument.",
                            ValidationFeedbackType = ValidationFeedbackType.Error
                        });
                    }
                }
            }

            // Without clip bounds, GetQuantityToTrade sends the whole unfilled remainder as one
            // order, so the total itself must fit within the exchange limit.
            if (!typedParams.MinOrderSize.HasValue && !typedParams.MaxOrderSize.HasValue)
            {
                if (maxOrderSize.HasValue && Math.Abs(typedParams.TotalOrderQuantity) > maxOrderSize.Value)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.TotalOrderQuantity),
                        Message = $"Please adjust the Total Order Quantity to be less than or equal to the maximum limit order size of {maxOrderSize:N2} {typedParams.AccountInstrument.GetDefaultQuantityCurrency()} for this instrument.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            // ChaseDistance is a fraction of the touch price: 0.01 places a buy 1% below the bid.
            // Values from 0 to 0.5 inclusive pass.
            if(typedParams.ChaseDistance.HasValue)
            {
                if (typedParams.ChaseDistance.Value < 0m)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.ChaseDistance),
                        Message = $"ChaseDistance cannot be negative.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }

                if (typedParams.ChaseDistance.Value > 0.5m)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.ChaseDistance),
                        Message = $"ChaseDistance must be less than 50%.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            // A limit of zero or less only draws a warning. It is still rounded and kept.
            if (typedParams.LimitPrice.HasValue)
            {
                if (typedParams.LimitPrice.GetValueOrDefault() <= 0m)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.LimitPrice),
                        Message = "The algo noticed that you set a limit price that is less than or equal to zero.",
                        ValidationFeedbackType = ValidationFeedbackType.Warning
                    });
                }

                // Buys round the limit down to the price step and all other sides round it up. For
                // example, with a 0.5 step a buy limit of 100.3 becomes 100.0.
                var roundedUpPrice = typedParams.BuySell != BuySell.Buy ?
                       InstrumentHelper.RoundPriceStepSizeUp(typedParams.AccountInstrument, typedParams.LimitPrice.Value)
                       : InstrumentHelper.RoundPriceStepSizeDown(typedParams.AccountInstrument, typedParams.LimitPrice.Value);

                if (roundedUpPrice != typedParams.LimitPrice.Value)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.LimitPrice),
                        Message = "LimitPrice will be adjusted to match the exchange's price step interval.",
                        ValidationFeedbackType = ValidationFeedbackType.Warning
                    });

                    typedParams.LimitPrice = roundedUpPrice;
                }
            }

            if (typedParams.MinChaseSize.HasValue)
            {
                // GettingSuckeredIntoChasingDummyOrders compares this value with the touch size,
                // so it must be positive.
                if (typedParams.MinChaseSize.Value <= 0m)
                {
                    feedback.Add(new ValidationFeedback
                    {
                        PropertyName = nameof(typedParams.MinChaseSize),
                        Message = "MinChaseSize must be greater than zero.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            // This lower bound matches the clamp in GetNextTimerMillisecondInterval. An interval
            // above an hour only warns, but the timer still clamps it to 3600 seconds.
            int minimumTimeIntervalSeconds = 3;

            if (typedParams.TimeIntervalSeconds < minimumTimeIntervalSeconds)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.TimeIntervalSeconds),
                    Message = $"Minimum time interval is {minimumTimeIntervalSeconds} second.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            if (typedParams.TimeIntervalSeconds > 3600)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.TimeIntervalSeconds),
                    Message = $"The algo noticed that you have selected a time interval greater than 1 hour.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            return feedback;
        }

        /// <summary>
        /// Records creation info, refuses a second creation and revalidates, throwing on the first
        /// error. It then rounds the quantity and limit, computes the reserved volumes, registers
        /// with the manager and marks the algo Ready. Any exception is logged, handed to the
        /// algo-specific handler, the event logger is disposed, and the exception is returned
        /// inside the feedback rather than rethrown.
        /// </summary>
        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.LimitChase, _clock.UTCNow, creationSource);

                // Any state other than None means this instance was already created, so the call
                // is refused.
                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    string errorMessage = $"Cannot create {_algoInfoBase.AlgoName} Algo more than once.";
                    await AddWarningLogEntryAndNotify(errorMessage, false);

                    return new AlgoCreationFeedback(new Exception(errorMessage));
                }

                // Warnings are dropped and only errors abort creation. Validate may still have
                // adjusted MaxOrderSize and LimitPrice on prms, and those values are kept.
                List<ValidationFeedback> errors = (await Validate(prms, _executionAlgoHelper, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();

                if (errors.Count > 0)
                {
                    // Only the first error's message is carried. The catch below turns it into the
                    // returned feedback.
                    throw new Exception(errors.FirstOrDefault()?.Message ?? "null");
                }

                _algoParams = (LimitChaseParams)prms;

                CreateAlgoEventLogger();

                if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
                {
                    // The total is rounded down to the quantity step before it becomes the fill
                    // target.
                    _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                }

                if (_algoParams.LimitPrice.HasValue)
                {
                    // Rounds in the same direction per side as Validate, so a limit already
                    // adjusted there stays the same.
                    _algoParams.LimitPrice = _algoParams.BuySell == BuySell.Buy ? InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, _algoParams.LimitPrice.Value) : InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, _algoParams.LimitPrice.Value);
                }

                // IsFinished compares the filled volume with this target.
                _limitChaseFeedback.TotalVolumeToPlace = _algoParams.TotalOrderQuantity;

                await SetUserCurrencyTotalOrderAmountAtCreation();

                // Same safety unit as in Validate. Two units of it are held back from the random
                // clips so they can go out in the final trade.
                var safetyFactorMultiplicationTarget = Math.Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity ?? 0m);

                // A Timer built with only a callback has no due time, so neither timer runs until
                // it is scheduled elsewhere.
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                _timer = new Timer(Timer_Tick);

                // Reserved volumes are set only when both clip bounds exist. Otherwise they keep
                // their defaults and GettingCloseToTheEnd returns false.
                if (_algoParams.MinOrderSize.HasValue)
                {
                    if (_algoParams.MaxOrderSize.HasValue)
                    {
                        if (_algoParams.BuySell == BuySell.Buy)
                        {
                            // Example: a buy of 1000 with a safety unit of 10 and MinOrderSize 20
                            // gives 1000 - 20 = 980 as the clip target. Fills of 960 or more then
                            // switch to the final trade.
                            _limitChaseFeedback.TotalVolumeLessReservedVolume = _algoParams.TotalOrderQuantity - 2m * safetyFactorMultiplicationTarget;
                            _limitChaseFeedback.VolumeBeyondWhichToPlaceFinalTrade = _limitChaseFeedback.TotalVolumeLessReservedVolume - _algoParams.MinOrderSize.Value;
                        }
                        else
                        {
                            // With a negative sell total such as -1000 and the same inputs, adding
                            // gives -980 and -960. The magnitudes match the buy case.
                            _limitChaseFeedback.TotalVolumeLessReservedVolume = _algoParams.TotalOrderQuantity + 2m * safetyFactorMultiplicationTarget;
                            _limitChaseFeedback.VolumeBeyondWhichToPlaceFinalTrade = _limitChaseFeedback.TotalVolumeLessReservedVolume + _algoParams.MinOrderSize.Value;
                        }
                    }
                }

                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
                _timer = new Timer(Timer_Tick);

                // The algo is registered with the manager before its state becomes Ready. The info
                // and the feedback are then logged in that order.
                await _executionAlgoManager.AddAlgo(this);
                _algoInfoBase.State = AlgorithmState.Ready;
                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_limitChaseFeedback, true, false);

                return new AlgoCreationFeedback(GetAlgoGuid().ToString());
            }
            catch (Exception ex)
            {
                // Cleanup order: general handling, then algo-specific handling, then disposal of
                // the event logger created by CreateAlgoEventLogger.
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
                DisposeAlgoEventLogger();
                return new AlgoCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Rebuilds state from a persisted snapshot. A null result or missing AlgoInfo throws
        /// before any field is set. A failure while copying the fields logs a warning and rethrows.
        /// </summary>
        protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
        {
            var persistedAlgo = SWSerializer.Deserialize<PersistedSessionAlgo<LimitChaseParams, LimitChaseFeedbackDTO, AlgoExpectations>>(serialisedAlgo)!;

            if (persistedAlgo == null || persistedAlgo.AlgoInfo == null)
            {
                throw new Exception($"Failed to deserialize {GetType().Name} algo.");
            }

            try
            {
                _algoInfoBase = new(_clock, persistedAlgo.AlgoInfo.AlgoGuid, persistedAlgo.AlgoInfo);

                if (_algoInfoBase.State == AlgorithmState.Running)
                {
                    _algoInfoBase.State = AlgorithmState.Running;
                }

                _algoParams = persistedAlgo.AlgoParams;
                // The feedback is rebuilt from the persisted DTO so that the _limitChaseFeedback
                // cast holds.
                _algoFeedbackBase = new LimitChaseFeedback(_clock, persistedAlgo.AlgoFeedback);
                _cachedLogs = persistedAlgo.RecentAlgoLogs;
                _algoExpectations = persistedAlgo.AlgoExpectationsBase;
                // Persisted snapshots are appended to any already held rather than replacing them.
                _feedbackSnapshots.AddRange(persistedAlgo.AlgoFeedbackSnapshots);
                _uniqueOrderIds = persistedAlgo.AlgoInfo.UniqueOrderIds;
                _wasLoadedFromCache = true;
            }
            catch (Exception)
            {
                _logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
                throw;
            }
        }

        /// <summary>
        /// Returns the current feedback as its DTO type.
        /// </summary>
        public override LimitChaseFeedbackDTO GetFeedback()
        {
            return (LimitChaseFeedbackDTO)_limitChaseFeedback.GetDTO();
        }

        protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
        {
            if (!firstRequest)
            {
                // Clamped to 3 to 3600 seconds before scaling. For example, 5
                // becomes 5000 ms and 7200 becomes 3600000 ms.
                return Math.Clamp(_algoParams.TimeIntervalSeconds, 3, 3600) * 1000;
            }

            // The first scheduling uses a fixed 3 seconds, whatever interval is configured.
            return 3000;
        }

        /// <summary>
        /// One chase step. The timer is one-shot and is re-armed in finally, so the next tick is
        /// scheduled only after this one completes. Checks run in this order: terminal state,
        /// Running state, exchange present, reduce-only stop, finished, order book, first order.
        /// After those, the step keeps one active order and amends it when the price should move.
        /// </summary>
        private async void Timer_Tick(object? state)
        {
            try
            {
                if (IsInTerminalState())
                {
                    return;
                }

                // Throws unless the state is Running. The catch below logs the exception, and
                // finally still re-arms the timer unless the state is terminal.
                RaiseExceptionIfAlgoIsNotInExpectedState(AlgorithmState.Running);
                RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase _);

                if (_algoParams.ReduceOnly)
                {
                    await StopReduceOnlyAlgoIfNecessary();
                }

                // Checked before the order book, so a filled algo stops even when no market data
                // is present.
                if (IsFinished())
                {
                    await KillLimitChase();
                    return;
                }

                var bbo = _orderbookSnapshot?.GetBBO();

                // With no book snapshot, this tick is skipped and the next interval tries again.
                if (bbo == null)
                {
                    return;
                }

                // Until at least one order has succeeded or has an unknown outcome, each tick
                // places a fresh order instead of looking for one to amend.
                if (NoOrdersHaveBeenPlacedSuccessfully())
                {
                    await PlaceRunOfTheMillLimitOrder(bbo);
                    return;
                }

                // May cancel surplus active orders as a side effect.
                SWOrderDTO? activeOrder = await EnsureThereIsOneActiveOrderAndReturnIt();

                if (activeOrder == null)
                {
                    await ThereIsNoActiveOrderLogic(bbo);
                    return;
                }

                // Amends only when the touch size is above MinChaseSize and the target price is
                // strictly more aggressive than the resting price: higher for buys, lower for
                // sells.
                if(GettingSuckeredIntoChasingDummyOrders(bbo) || ThereIsNoNeedToAmend(bbo, activeOrder))
                {
                    return;
                }

                await AmendOrder(activeOrder, bbo);
            }
            catch (Exception ex)
            {
                // Errors raised by the handlers are swallowed so they do not escape this async
                // void method.
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await AlgoSpecificExceptionHandling(ex);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                ResetTimer();
            }
        }

        /// <summary>
        /// Ignores the notification once disposed, or when no added or updated order carries this
        /// algo's guid. Otherwise the base processes it, and then the fill target is checked.
        /// Errors are logged rather than rethrown.
        /// </summary>
        protected override async Task OnOrders(SWOrderNotification incoming)
        {
            try
            {
                if (_disposed || !incoming.AddedOrUpdated.Any(o => o.SourceGuid == GetAlgoGuid()))
                {
                    return;
                }

                await base.OnOrders(incoming);

                if (IsFinished())
                {
                    await KillLimitChase();
                    return;
                }
            }
            catch (Exception ex)
            {
                await AddLogEntryAndNotify(ex);
            }
        }

        /// <summary>
        /// Sends one post-only order for the whole unfilled remainder at the chase price. Unlike
        /// the other send paths, recon trouble here stops the algo. It does nothing when the last
        /// placement was two seconds ago or less, or when nothing is left. For example, a buy of
        /// 1000 with 965 filled places 35.
        /// </summary>
        private async Task PlaceFinalTrade(BBODTO bbo)
        {
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place the final trade whilst we wait for orders to be reconciled.");
                await Stop(AlgorithmStopReason.ReconFailed);
                return;
            }

            // Strictly more than two seconds must have passed since the last placement.
            if (_lastTradeTime.AddSeconds(2) < _clock.UTCNow)
            {
                // Magnitudes keep the remainder positive for both sides. The sign is applied again
                // for sells below.
                decimal finalTradeVolume = Math.Abs(_algoParams.TotalOrderQuantity) - Math.Abs(_limitChaseFeedback.FilledVolume);

                if (finalTradeVolume <= 0m)
                {
                    return;
                }

                // The remainder is rounded to the quantity step before the side sign is applied.
                finalTradeVolume = InstrumentHelper.RoundToQuantityStepSize(_algoParams.AccountInstrument, finalTradeVolume);

                if (_algoParams.BuySell == BuySell.Sell)
                {
                    finalTradeVolume = -1.0m * finalTradeVolume;
                }

                var placeOrder = new SWPlaceLimitOrder
                {
                    SourceGuid = GetAlgoGuid(),
                    SymbolSW = _algoParams.AccountInstrument.SymbolSW,
                    Quantity = finalTradeVolume,
                    Price = GetAmendOrderPrice(bbo),
                    OrderSide = _algoParams.OrderSide,
                    MarginMode = _algoParams.AccountInstrument.MarginMode,
                    TimeInForce = TimeInForce.GTC,
                    PostOnly = true
                };

                if (_algoParams.ReduceOnly)
                {
                    placeOrder.ReduceOnly = true;
                }

                // Logs first when the price equals the limit, then sends the order.
                await NotifyIfLimitPriceExceeded(placeOrder);
                var list = await PlaceOrder(placeOrder, placeOrder.Price);

                if (list.Count > 0)
                {
                    // The last entry of the result list becomes the tracked order.
                    _clientOrderIdOfMostRecentOrder = list.LastOrDefault()!.ClientOrderId;
                }

                await ProcessOrderPlacementFeedback(list);

                _lastTradeTime = _clock.UTCNow;
            }
        }

        /// <summary>
        /// Target price for both new orders and amends. Buys use the bid times (1 - ChaseDistance)
        /// rounded down; all other sides use the offer times (1 + ChaseDistance) rounded up; the
        /// result is then held at the limit. A null ChaseDistance counts as 0. Example: bid 100,
        /// distance 0.02, step 0.5, limit 97 gives 98, and min(98, 97) = 97.
        /// </summary>
        private decimal GetAmendOrderPrice(BBODTO bbo)
        {
            var oneConst = 1;

            if (_algoParams.BuySell == BuySell.Buy)
            {
                decimal price = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, bbo.Bid * (oneConst - _algoParams.ChaseDistance.GetValueOrDefault()));

                if (_algoParams.LimitPrice != null)
                {
                    price = Math.Min(price, _algoParams.LimitPrice.Value);
                }

                return price;
            }
            else
            {
                decimal price = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, bbo.Offer * (oneConst + _algoParams.ChaseDistance.GetValueOrDefault()));

                if (_algoParams.LimitPrice != null)
                {
                    price = Math.Max(price, _algoParams.LimitPrice.Value);
                }

                return price;
            }
        }

        /// <summary>
        /// Places one clipped post-only GTC order at the chase price. While algo orders are in
        /// recon it only logs and returns, and the timer tries again on the next tick.
        /// </summary>
        private async Task PlaceRunOfTheMillLimitOrder(BBODTO bbo)
        {
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                return;
            }

            var placeOrder = new SWPlaceLimitOrder
            {
                SourceGuid = GetAlgoGuid(),
                SymbolSW = _algoParams.AccountInstrument.SymbolSW,
                Quantity = GetQuantityToTrade(),
                Price = GetAmendOrderPrice(bbo),
                OrderSide = _algoParams.OrderSide,
                MarginMode = _algoParams.AccountInstrument.MarginMode,
                TimeInForce = TimeInForce.GTC,
                PostOnly = true
            };

            if (_algoParams.ReduceOnly)
            {
                placeOrder.ReduceOnly = true;
            }

            await NotifyIfLimitPriceExceeded(placeOrder);
            // The result list may be empty. The tracked id changes only when at least one result
            // comes back.
            var list = await PlaceOrder(placeOrder, placeOrder.Price);

            if (list.Count > 0)
            {
                //Last is really what wing we are chasing
                _clientOrderIdOfMostRecentOrder = list.LastOrDefault()!.ClientOrderId;
            }

            await ProcessOrderPlacementFeedback(list);

            // Recorded whether or not the placement succeeded, and PlaceFinalTrade measures its
            // two-second wait from this time.
            _lastTradeTime = _clock.UTCNow;
        }

        /// <summary>
        /// Moves the active order to the current chase price and keeps its creation source. A
        /// cancel-replace amend produces a new order, so that replacement's client order id becomes
        /// the tracked one. Otherwise the id from the amend feedback is tracked, also when the
        /// amend failed.
        /// </summary>
        public async Task AmendOrder(SWOrderDTO activeOrder, BBODTO bbo)
        {
            if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
            {
                await AddInfoLogEntryAndNotify("There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
                return;
            }

            SWAmendOrder amendOrder = new()
            {
                OrderId = activeOrder.Id,
                SourceGuid = GetAlgoGuid(),
                Price = GetAmendOrderPrice(bbo)
            };

            amendOrder.AddOrderCreationSource(activeOrder.OrderCreationSource);

            await NotifyIfLimitPriceExceeded(amendOrder);
            // The feedback type tells whether the exchange amended the order in place or as a
            // cancel-replace.
            SWTradeFeedback amendTradeFeedback = await _swExchange.AmendOrder(amendOrder);

            if (amendTradeFeedback.TradeState == TradeState.Successful)
            {
                if(amendTradeFeedback is SWAmendOrderCancelReplaceFeedback swAmendOrderCancelReplaceFeedback)
                {
                    _clientOrderIdOfMostRecentOrder = swAmendOrderCancelReplaceFeedback.PlaceOrderFeedback.ClientOrderId;
                }
                else
                {
                    _clientOrderIdOfMostRecentOrder = amendTradeFeedback.ClientOrderId;
                }
            }
            else
            {
                _clientOrderIdOfMostRecentOrder = amendTradeFeedback.ClientOrderId;
            }

            await ProcessOrderPlacementFeedback(amendTradeFeedback);
        }

        private async Task ThereIsNoActiveOrderLogic(BBODTO bbo)
        {
            // A replacement goes out once the last order this algo sent is known and no longer
            // active, or when no recent client order id is held. While a tracked order is still
            // active or unknown, nothing is placed.
            SWOrderDTO? mostRecentOrder = null;

            // A tracked id that is not yet in _orders means that order's state is unknown, so
            // nothing is sent.
            if(_clientOrderIdOfMostRecentOrder != null && !_orders.TryGetValue(_clientOrderIdOfMostRecentOrder, out mostRecentOrder))
            {
                return;
            }

            // A tracked id that maps to a null entry is handled the same way.
            if (_clientOrderIdOfMostRecentOrder != null && mostRecentOrder == null)
            {
                return;
            }

            if(mostRecentOrder == null || !mostRecentOrder.IsActive)
            {
                // Near the end, the remainder goes out as one final order instead of a random
                // clip.
                if (GettingCloseToTheEnd())
                {
                    await PlaceFinalTrade(bbo);
                }
                else
                {
                    await PlaceRunOfTheMillLimitOrder(bbo);
                }
            }
        }

        /// <summary>
        /// True before any order is sent, or when every order so far has failed outright. Orders
        /// with an unknown outcome count as possibly placed.
        /// </summary>
        private bool NoOrdersHaveBeenPlacedSuccessfully()
        {
            return _limitChaseFeedback.TotalNumberOfOrdersPlaced == 0 || (_limitChaseFeedback.NumberOfSuccessfulOrders == 0 && _limitChaseFeedback.NumberOfUnknownOrders == 0);
        }

        /// <summary>
        /// Compares magnitudes, so it works for negative sell targets. A zero target counts as
        /// finished at once.
        /// </summary>
        private bool IsFinished()
        {
            return Math.Abs(_limitChaseFeedback.FilledVolume) >= Math.Abs(_limitChaseFeedback.TotalVolumeToPlace);
        }

        /// <summary>
        /// Applies only when both clip bounds are set. With a threshold of 960 in magnitude, 960
        /// filled triggers the final trade.
        /// </summary>
        private bool GettingCloseToTheEnd()
        {
            if (_algoParams.MinOrderSize.HasValue && _algoParams.MaxOrderSize.HasValue)
            {
                return Math.Abs(_limitChaseFeedback.FilledVolume) >= Math.Abs(_limitChaseFeedback.VolumeBeyondWhichToPlaceFinalTrade);
            }

            return false;
        }

        private bool ThereIsNoNeedToAmend(BBODTO bbo, SWOrderDTO activeOrder)
        {
            // A resting order without a price is never amended.
            if (!activeOrder.Price.HasValue)
            {
                return true;
            }

            decimal amendOrderPrice = GetAmendOrderPrice(bbo);

            bool priceSmallerNoChange = _algoParams.BuySell == BuySell.Buy && 
                                        amendOrderPrice <= activeOrder.Price.Value;

            bool priceBiggerNoChange = _algoParams.BuySell == BuySell.Sell &&
                                       amendOrderPrice >= activeOrder.Price.Value;

            bool amendPriceLessThanOrEqual = priceSmallerNoChange || priceBiggerNoChange;

            return amendPriceLessThanOrEqual;
        }

        /// <summary>
        /// Treats a touch size at or below MinChaseSize as not worth following. With MinChaseSize
        /// 5, a bid of size 5 suppresses the amend on that tick. New placements do not check this.
        /// </summary>
        private bool GettingSuckeredIntoChasingDummyOrders(BBODTO bbo)
        {
            if (_algoParams.MinChaseSize != null)
            {
                decimal bboVol = _algoParams.BuySell == BuySell.Buy ? bbo.BidSize : bbo.OfferSize;

                if(bboVol <= _algoParams.MinChaseSize.Value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With both bounds set, it picks a uniform random clip between MinOrderSize and the
        /// smaller of MaxOrderSize and the volume left before the reserve. Without bounds, it takes
        /// the whole unfilled remainder. The result is rounded to the step, clamped into the bounds
        /// and made negative for sells. Example: 500 left, bounds 20 to 100, draw 0.25 gives 20 +
        /// 0.25 × 80 = 40.
        /// </summary>
        private decimal GetQuantityToTrade()
        {
            decimal quantity;

            if (_algoParams.MinOrderSize != null && _algoParams.MaxOrderSize != null)
            {
                decimal totalRemaining = Math.Abs(_limitChaseFeedback.TotalVolumeLessReservedVolume) - Math.Abs(_limitChaseFeedback.FilledVolume);
                decimal max = Math.Min(totalRemaining, _algoParams.MaxOrderSize.Value);
                // When totalRemaining is below MinOrderSize, max - min is negative and the draw
                // lands between the two values. The clamp below then lifts it to MinOrderSize.
                quantity = (decimal)Random.Shared.NextDouble() * (max - _algoParams.MinOrderSize.Value) + _algoParams.MinOrderSize.Value;
            }
            else
            {
                quantity = Math.Abs(_algoParams.TotalOrderQuantity) - Math.Abs(_limitChaseFeedback.FilledVolume);
            }

            quantity = InstrumentHelper.RoundToQuantityStepSize(_algoParams.AccountInstrument, quantity);

            // Max takes precedence over min. Both checks work on the unsigned quantity.
            if (_algoParams.MaxOrderSize != null && quantity >= _algoParams.MaxOrderSize)
            {
                quantity = _algoParams.MaxOrderSize.Value;
            }
            else if (_algoParams.MinOrderSize != null && quantity <= _algoParams.MinOrderSize)
            {
                quantity = _algoParams.MinOrderSize.Value;
            }

            if (_algoParams.BuySell != BuySell.Buy)
            {
                return -1 * quantity;
            }

            return quantity;
        }

        /// <summary>
        /// Stops the timer, cancels open orders, waits, then marks the algo Stopped and records the
        /// end time. An algo already in Stopped is left as it is.
        /// </summary>
        private async Task KillLimitChase()
        {
            if (_algoInfoBase.State != AlgorithmState.Stopped)
            {
                _timer?.Change(Timeout.Infinite, Timeout.Infinite); //After a long Send, _timer could have been set to null if the algo was stopped
                await CancelAllOpenOrdersInternal();
                await Task.Delay(500); //Chance for orders to be pulled

                _algoInfoBase.State = AlgorithmState.Stopped;
                _algoInfoBase.EndedUTC = _clock.UTCNow;
                await AddLogEntryAndNotify(_algoInfoBase);
            }
        }

        /// <summary>
        /// Returns the only active order. When several are active, it keeps the newest and cancels
        /// the rest. The newest is the one with the highest client order id parsed as Int64; if
        /// parsing fails it uses the highest exchange id; failing that, it takes the first in the
        /// list.
        /// </summary>
        private async Task<SWOrderDTO?> EnsureThereIsOneActiveOrderAndReturnIt()
        {
            List<SWOrderDTO>? activeOrders = GetActiveOrders();

            if (activeOrders == null || activeOrders.Count == 0)
            {
                return null;
            }

            if (activeOrders.Count == 1)
            {
                return activeOrders.FirstOrDefault();
            }

            SWOrderDTO orderToReturn = new()
            {
                ExchangeName = _algoParams.ApiKeyDTO.ExchangeName,
                ExchangeSite = _algoParams.ApiKeyDTO.Site,
                AccountName = _algoParams.ApiKeyDTO.AccountName,
                ApiKeyUniqueId = _algoParams.ApiKeyDTO.UniqueId
            };

            try //ideally every exchange should send client order ids - but if they don't:
            {
                // Any id that does not parse as Int64 throws, and the next ordering is tried.
                orderToReturn = activeOrders.OrderByDescending(o => Int64.Parse(o.ClientOrderId)).FirstOrDefault()!;
            }
            catch (Exception)
            {
                try
                {
                    orderToReturn = activeOrders.OrderByDescending(o => Int64.Parse(o.Id)).FirstOrDefault()!;
                }
                catch (Exception) //fallback - ideally never happen but want to be safe
                {
                    orderToReturn = activeOrders.FirstOrDefault()!;
                }
            }

            if (orderToReturn != null)
            {
                foreach (var order in activeOrders)
                {
                    // Every order except the kept one gets a cancel carrying its own creation
                    // source. The cancels are awaited one at a time.
                    if (order.Id != orderToReturn.Id)
                    {
                        //Cancel the rest
                        var cancelOrder = new SWCancelOrder
                        {
                            ApiKeyUniqueId = order.ApiKeyUniqueId,
                            OrderId = order.Id
                        };

                        cancelOrder.AddOrderCreationSource(order.OrderCreationSource);

                        await _swExchange.CancelOrder(cancelOrder);
                    }
                }
            }

            return orderToReturn;
        }

        /// <summary>
        /// Logs when the order price equals the limit, either because GetAmendOrderPrice clamped it
        /// or because the chase price landed exactly on it. This overload reads the side from the
        /// order; the amend overload reads the algo's side.
        /// </summary>
        private async Task NotifyIfLimitPriceExceeded(SWPlaceLimitOrder placeOrder)
        {
            if (placeOrder.Price == _algoParams.LimitPrice)
            {
                if (placeOrder.BuySell == BuySell.Buy)
                {
                    await AddInfoLogEntryAndNotify("Best bid is higher than limit price. Placing bid at limit price.");
                }
                else
                {
                    await AddInfoLogEntryAndNotify("Best offer is lower than limit price. Placing offer at limit price.");
                }
            }
        }

        private async Task NotifyIfLimitPriceExceeded(SWAmendOrder amendOrder)
        {
            if (amendOrder.Price == _algoParams.LimitPrice)
            {
                if (_algoParams.BuySell == BuySell.Buy)
                {
                    await AddInfoLogEntryAndNotify("Best bid is higher than limit price. Placing bid at limit price.");
                }
                else
                {
                    await AddInfoLogEntryAndNotify("Best offer is lower than limit price. Placing offer at limit price.");
                }
            }
        }

        /// <summary>
        /// Re-arms the one-shot timer with the configured interval unless the state is terminal. A
        /// null timer is skipped.
        /// </summary>
        private void ResetTimer()
        {
            if (!IsInTerminalState())
            {
                _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
            }
        }

        /// <summary>
        /// Refuses disposal while Running: it logs a warning on a background task, ignoring any
        /// logging error, and returns without disposing anything. In every other state, disposal
        /// goes through the base.
        /// </summary>
        public override void Dispose()
        {
            //Lets not allow an algo to be disposed in using example if it is currently placing orders
            AlgorithmState nonDisposableState = AlgorithmState.Running;

            if(_algoInfoBase.State == nonDisposableState)
            {
                Task.Run(async () => 
                { 
                    try
                    {
                        await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName} Algo when it is in a '{nonDisposableState}' state. Please stop it or wait for completion, then try again.", false);
                    }
                    catch (Exception)
                    {
                    }
                });

                return;
            }

            base.Dispose();
        }
    }
}
