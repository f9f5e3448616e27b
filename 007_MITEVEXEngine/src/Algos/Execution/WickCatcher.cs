/*
 * Works a total order quantity as a series of GTC limit orders and aims to keep one order resting
 * at a time. Each order is priced a stalk distance behind the best bid or offer and capped by an
 * optional limit price. Validate checks the parameters, and Create rounds them, works out when the
 * final trade starts, and moves the algo to Ready. A repeating one-shot timer and incoming order
 * notifications both feed AlgoMainLogic, which uses a non-blocking semaphore so that only one pass
 * runs at a time. Each pass stops the algo when it is filled, places the first order or the next
 * order when none is unfilled, or amends the active order once the reference price has moved
 * beyond PriceSensitivity. _clientOrderIdOfMostRecentOrder carries the latest placed or amended
 * order from the placement and amend paths to the no-active-order path.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution;

/// <summary>
/// Session algo parameterised by WickCatcherParams, with WickCatcherFeedbackDTO as its feedback
/// snapshot and AlgoExpectations as its expectations type.
/// </summary>
public class WickCatcher : SessionAlgoBase<WickCatcherParams, WickCatcherFeedbackDTO, AlgoExpectations>
{
    /// <summary>
    /// Client order id of the latest placed or amended order, taken from placement acks or amend
    /// feedback. ThereIsNoActiveOrderLogic reads it to tell whether that order has shown up and
    /// finished. It stays null until the first placement, and
    /// ConstructAlgoFromSerialisedFileContents does not restore it, so it is also null after a
    /// reload.
    /// </summary>
    private string _clientOrderIdOfMostRecentOrder;
    
    /// <summary>
    /// Typed view of the shared feedback object; the cast only succeeds because both creation paths
    /// in this class assign a WickCatcherFeedback to _algoFeedbackBase.
    /// </summary>
    protected WickCatcherFeedback _wickCatcherFeedback => (WickCatcherFeedback)_algoFeedbackBase;
    
    /// <summary>
    /// Initial count 1, and it is only taken with WaitAsync(0), so a caller that finds it held
    /// skips its pass instead of queueing behind it.
    /// </summary>
    private SemaphoreSlim _mainLogicSemaphore = new SemaphoreSlim(1);
    
    public WickCatcher(
        MITEVEX.Models.Interfaces.ILogger logger,
        MITEVEX.Models.Interfaces.IClock clock,
        AlgosServicePackage algosServicePackage,
        ExecutionAlgoManager executionAlgoManager,
        ExecutionAlgoHelper executionAlgoHelper) 
        : base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
    {
        // The feedback is keyed by this instance's algo guid.
        _algoFeedbackBase = new WickCatcherFeedback(clock, GetAlgoGuid());
        
        // With this set, normal placement and amends are skipped while algo orders sit in recon,
        // and PlaceFinalTrade stops the algo instead.
        AlgoShouldStopWhenReconFails = true;
    }
    /// <summary>
    /// Rebuilds an algo from serialised text passed to the base;
    /// ConstructAlgoFromSerialisedFileContents below fills in the params and feedback.
    /// </summary>
    public WickCatcher(
        MITEVEX.Models.Interfaces.ILogger logger,
        MITEVEX.Models.Interfaces.IClock clock,
        string serialisedAlgo,
        AlgosServicePackage algosServicePackage,
        ExecutionAlgoManager executionAlgoManager,
        ExecutionAlgoHelper executionAlgoHelper) 
        : base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
    {
        // Restored algos keep the same recon behaviour as newly created ones.
        AlgoShouldStopWhenReconFails = true;
    }
    
    /// <summary>
    /// Returns both errors and warnings. As a side effect it rounds MaxOrderSize up to the quantity
    /// step on the passed parameters, so Create and later checks here see the rounded value.
    /// </summary>
    public static async Task<List<ValidationFeedback>> Validate(
        ExecutionAlgoParameters prms,
        ExecutionAlgoHelper executionAlgoHelper,
        OrderCreationSource orderCreationSource)
    {
        List<ValidationFeedback> feedback = new List<ValidationFeedback>();
        
        // A failed cast ends validation with a single error, because every later check needs the
        // typed fields.
        WickCatcherParams typedParams;
        try
        {
            typedParams = (WickCatcherParams)prms;
        }
        catch (Exception)
        {
            feedback.Add(new ValidationFeedback
            {
                PropertyName = nameof(prms),
                Message = $"Could not cast {nameof(prms)} into the correct type. Are you passing the correct object?",
                ValidationFeedbackType = ValidationFeedbackType.Error
            });
            return feedback;
        }
        
        // The WickCatcher flag is OR-ed into the caller's creation source before running the
        // shared checks.
        feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.WickCatcher | orderCreationSource));
        
        // Largest GTC limit order quantity with a safety margin for this instrument; null means no
        // cap is known and the size-cap checks below are skipped.
        decimal? maxLimitOrderSize = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(
            typedParams.AccountInstrument, 
            OrderType.Limit, 
            TimeInForce.GTC);
        
        // Clip-size rules apply only when both MinOrderSize and MaxOrderSize are set; with just
        // one of them, neither this branch nor the next applies.
        if (typedParams.MinOrderSize.HasValue && typedParams.MaxOrderSize.HasValue)
        {
            if (prms.AccountInstrument.QuantityStepSize.HasValue)
            {
                // Example: with a step of 0.01, a MaxOrderSize of 1.234 becomes 1.24, a warning is
                // added, and the parameter is overwritten.
                decimal maxOrderSizeRoundedUp =
                    InstrumentHelper.RoundQuantityStepSizeUp(prms.AccountInstrument, typedParams.MaxOrderSize!.Value);

                if (maxOrderSizeRoundedUp != typedParams.MaxOrderSize)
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

            // Clip sizes must form a non-empty range, because GetQuantityToTrade draws a random
            // size between them.
            if (typedParams.MinOrderSize.Value >= typedParams.MaxOrderSize.Value)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = "Min and " + nameof(typedParams.MaxOrderSize),
                    Message = $"{nameof(typedParams.MinOrderSize)} must be less than {nameof(typedParams.MaxOrderSize)}.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            
            // TotalOrderQuantity is compared by magnitude because it can carry the side's sign, as
            // Create's sell branch assumes.
            if (typedParams.MinOrderSize.Value.Abs() >= typedParams.TotalOrderQuantity.Abs())
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.MinOrderSize),
                    Message = $"{nameof(typedParams.MinOrderSize)} must be less than {nameof(typedParams.TotalOrderQuantity)}.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            
            if (typedParams.MaxOrderSize.Value.Abs() >= typedParams.TotalOrderQuantity.Abs())
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.MaxOrderSize),
                    Message = $"{nameof(typedParams.MaxOrderSize)} must be less than {nameof(typedParams.TotalOrderQuantity)}.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            
            // The smallest order either the algo or the exchange accepts; a missing exchange
            // minimum counts as 0.
            decimal minQtyAcrossAlgoAndExchange = Math.Max(typedParams.MinValueInDefaultQuantityCurrency, prms.AccountInstrument.MinQuantity ?? 0);

            // The total must cover at least 30 minimum orders; e.g. a minimum of 0.5 requires a
            // total of at least 15 in magnitude.
            if (typedParams.TotalOrderQuantity.Abs() < minQtyAcrossAlgoAndExchange * 30)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.TotalOrderQuantity),
                    Message = $"Please adjust {nameof(typedParams.TotalOrderQuantity)} to be at least {minQtyAcrossAlgoAndExchange * 30}",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // Every clip must fit under the exchange's limit-order cap, since each order is placed
            // as a single GTC limit order.
            if (maxLimitOrderSize.HasValue && typedParams.MaxOrderSize.Value.Abs() > maxLimitOrderSize)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.MaxOrderSize),
                    Message = $"Please adjust the Max Clip Size to be less than or equal to the maximum limit order size of {maxLimitOrderSize:N2} {prms.AccountInstrument.GetDefaultQuantityCurrency()} for this instrument.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
        }
        else if (!typedParams.MinOrderSize.HasValue && !typedParams.MaxOrderSize.HasValue && maxLimitOrderSize.HasValue && typedParams.TotalOrderQuantity.Abs() > maxLimitOrderSize)
        {
            // Reached when neither clip size is set. GetQuantityToTrade then sends the whole
            // remainder as one order, so the total itself must fit under the cap.
            feedback.Add(new ValidationFeedback
            {
                PropertyName = nameof(typedParams.TotalOrderQuantity),
                Message = $"Please adjust the Total Order Quantity to be less than or equal to the maximum limit order size of {maxLimitOrderSize:N2} {prms.AccountInstrument.GetDefaultQuantityCurrency()} for this instrument.",
                ValidationFeedbackType = ValidationFeedbackType.Error
            });
        }
        
        // StalkDistance is a fraction of the best price; 0 skips these checks and prices orders at
        // the best bid or offer.
        if (typedParams.StalkDistance != 0)
        {
            if (typedParams.StalkDistance < 0)
            {
                feedback.Add(new ValidationFeedback
                {
                    PropertyName = nameof(typedParams.StalkDistance),
                    Message = "Stalk Distance cannot be negative.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            
            if (typedParams.BuySell == BuySell.Buy)
            {
                if (prms.AccountInstrument.BidPriceLimitMultiplierDown.HasValue)
                {
                    // Example: a bid multiplier of 0.9 allows a stalk of at most 0.1, reported as
                    // 10.00%.
                    decimal maxStalkDistanceAccordingToBBOLimitingMechanism =
                        1.0m - prms.AccountInstrument.BidPriceLimitMultiplierDown.Value;

                    if (typedParams.StalkDistance > maxStalkDistanceAccordingToBBOLimitingMechanism)
                    {
                        feedback.Add(new ValidationFeedback()
                        {
                            PropertyName = nameof(typedParams.StalkDistance),
                            Message = "Stalk Distance for this instrument cannot be greater than " +
                                  $"{(maxStalkDistanceAccordingToBBOLimitingMechanism * 100):F2}%.",
                            ValidationFeedbackType = ValidationFeedbackType.Error
                        });
                    }
                }
                else if (typedParams.StalkDistance > 0.5m)
                {
                    // Without an instrument bid limit, the stalk is capped at 0.5, so a buy is
                    // priced at no less than half the best bid.
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.StalkDistance),
                        Message = "Stalk Distance cannot be greater than 50%.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }
            else if (typedParams.BuySell == BuySell.Sell)
            {
                if (prms.AccountInstrument.AskPriceLimitMultiplierUp.HasValue)
                {
                    // Example: an ask multiplier of 1.2 allows a stalk of at most 0.2, reported as
                    // 20.00%.
                    decimal maxStalkDistanceAccordingToBBOLimitingMechanism =
                        prms.AccountInstrument.AskPriceLimitMultiplierUp.Value - 1.0m;

                    if (typedParams.StalkDistance > maxStalkDistanceAccordingToBBOLimitingMechanism)
                    {
                        feedback.Add(new ValidationFeedback()
                        {
                            PropertyName = nameof(typedParams.StalkDistance),
                            Message = "Stalk Distance for this instrument cannot be greater than " +
                                      $"{(maxStalkDistanceAccordingToBBOLimitingMechanism * 100):F2}%.",
                            ValidationFeedbackType = ValidationFeedbackType.Error
                        });
                    }
                }
                else if (typedParams.StalkDistance > 0.5m)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = nameof(typedParams.StalkDistance),
                        Message = "Stalk Distance cannot be greater than 50%.",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }
        }
        
        // PriceSensitivity sets the band around the reference price inside which
        // ThereIsNoNeedToAmend leaves the order alone, so it cannot be negative.
        if (typedParams.PriceSensitivity != 0 && typedParams.PriceSensitivity < 0)
        {
            feedback.Add(new ValidationFeedback
            {
                PropertyName = nameof(typedParams.PriceSensitivity),
                Message = "Price Sensitivity cannot be negative.",
                ValidationFeedbackType = ValidationFeedbackType.Error
            });
        }
            
        // The timer never ticks faster than every 3 seconds; GetNextTimerMillisecondInterval
        // clamps to the same 3 to 3600 range.
        if (typedParams.TimeIntervalSeconds < 3)
        {
            feedback.Add(new ValidationFeedback
            {
                PropertyName = nameof(typedParams.TimeIntervalSeconds),
                Message = $"Minimum time interval is 3 seconds.",
                ValidationFeedbackType = ValidationFeedbackType.Error
            });
        }
        
        // Longer intervals are allowed and only produce a warning.
        if (typedParams.TimeIntervalSeconds > 3600)
        {
            feedback.Add(new ValidationFeedback()
            {
                PropertyName = nameof(typedParams.TimeIntervalSeconds),
                Message = $"The algo noticed that you have selected a time interval greater than 1 hour.",
                ValidationFeedbackType = ValidationFeedbackType.Warning
            });
        }
        
        return feedback;
    }
    
    /// <summary>
    /// Sets up algo info, validates and rounds the parameters, derives the final-trade thresholds,
    /// creates the timers, registers with the manager and ends in Ready. Any exception is handled,
    /// the event logger is disposed and the error is returned as feedback.
    /// </summary>
    public override async Task<AlgoCreationFeedback> Create(
        ExecutionAlgoParameters prms,
        OrderCreationSource creationSource)
    {
        try
        {
            SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.WickCatcher, _clock.UTCNow, creationSource);

            // A state other than None means this instance was already created, so a second Create
            // is refused.
            if (_algoInfoBase.State != AlgorithmState.None)
            {
                string errorMessage = $"Cannot create {_algoInfoBase.AlgoName.ToString()} Algo more than once.";
                await AddWarningLogEntryAndNotify(errorMessage, false);
                return new AlgoCreationFeedback(new Exception(errorMessage));
            }

            // Warnings are dropped, so only errors abort creation; the first error's message
            // becomes the thrown exception, which the catch below turns into feedback.
            var validation =
                (await Validate(prms, _executionAlgoHelper, creationSource))
                .Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();

            if (validation.Count > 0)
            {
                throw new Exception(validation.FirstOrDefault()?.Message ?? "null");
            }
        
            _algoParams = (WickCatcherParams)prms;

            CreateAlgoEventLogger();
            
            if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
            {
                // Rounding the total down keeps the algo from trading more than requested.
                _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
            }
            
            if (_algoParams.LimitPrice.HasValue)
            {
                // Buy limits round down and sell limits round up, so the cap never becomes less
                // strict. Example: with a step of 0.5, a buy limit of 100.3 becomes 100.0.
                _algoParams.LimitPrice = _algoParams.BuySell == BuySell.Buy
                    ? InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, _algoParams.LimitPrice.Value)
                    : InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, _algoParams.LimitPrice.Value);
            }

            _wickCatcherFeedback.TotalVolumeToPlace = _algoParams.TotalOrderQuantity;

            await SetUserCurrencyTotalOrderAmountAtCreation();

            // Same minimum as in Validate: the larger of the algo's minimum value and the exchange
            // minimum quantity.
            decimal minPossibleOrder = Math.Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity ?? 0);
            
            // Thresholds are set only when both clip sizes exist; otherwise GettingCloseToTheEnd
            // always returns false.
            if (_algoParams.MinOrderSize.HasValue)
            {
                if (_algoParams.MaxOrderSize.HasValue)
                {
                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        // Example buy: total 100, minimum possible order 1 and MinOrderSize 5 give
                        // a clip ceiling of 98 and a final-trade threshold of 93. Random clips
                        // stop once 93 is filled, and the rest is placed as one final trade.
                        _wickCatcherFeedback.TotalVolumeLessReservedVolume = _algoParams.TotalOrderQuantity - 2 * minPossibleOrder;
                        _wickCatcherFeedback.VolumeBeyondWhichToPlaceFinalTrade =
                            _wickCatcherFeedback.TotalVolumeLessReservedVolume - _algoParams.MinOrderSize.Value;
                    }
                    else
                    {
                        // Sell totals are negative, so the reserve is added: a total of -100 gives
                        // -98 and -93, and later comparisons use magnitudes.
                        _wickCatcherFeedback.TotalVolumeLessReservedVolume = _algoParams.TotalOrderQuantity + 2 * minPossibleOrder;
                        _wickCatcherFeedback.VolumeBeyondWhichToPlaceFinalTrade =
                            _wickCatcherFeedback.TotalVolumeLessReservedVolume + _algoParams.MinOrderSize.Value;
                    }
                }
            }
            
            // The single-argument Timer constructor leaves the timer unscheduled; nothing here
            // starts it.
            _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);

            // Main tick timer; each tick reschedules it once through ResetTimer.
            _timer = new Timer(Timer_Tick);

            await _executionAlgoManager.AddAlgo(this);

            // Ready is set only after registration, so a failure in AddAlgo leaves the state
            // unchanged.
            _algoInfoBase.State = AlgorithmState.Ready;
            
            await AddLogEntryAndNotify(_algoInfoBase);
            await AddLogEntryAndNotify(_wickCatcherFeedback, true);

            // On success the feedback carries the algo guid as a string.
            return new AlgoCreationFeedback(GetAlgoGuid().ToString());
        }
        catch (Exception ex)
        {
            // Failure path: the exception is handled, the event logger created above is disposed,
            // and the exception is returned rather than rethrown.
            await HandleExceptionInMainCodePath(ex);
            await AlgoSpecificExceptionHandling(ex);
            DisposeAlgoEventLogger();
            return new AlgoCreationFeedback(ex);
        }
    }
    
    /// <summary>
    /// Restores algo info, parameters, feedback, logs, expectations, snapshots and order ids from
    /// serialised text, and marks the algo as loaded from cache.
    /// </summary>
    protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
    {
        var persisted = SWSerializer.Deserialize<PersistedSessionAlgo<WickCatcherParams, WickCatcherFeedbackDTO, AlgoExpectations>>(serialisedAlgo);
        
        // A missing object or missing AlgoInfo is fatal, since every field below depends on it.
        if (persisted == null || persisted.AlgoInfo == null)
        {
            throw new Exception($"Failed to deserialize {GetType().Name} algo.");
        }

        try
        {
            _algoInfoBase = new InternalAlgoInfo(_clock, persisted.AlgoInfo.AlgoGuid, persisted.AlgoInfo);

            // A restored algo that was Running is demoted to Ready, so Timer_Tick, which requires
            // Running, does not act on it until its state changes again.
            if (_algoInfoBase.State == AlgorithmState.Running)
            {
                _algoInfoBase.State = AlgorithmState.Ready;
            }

            _algoParams = persisted.AlgoParams;
            // The feedback is rebuilt as a WickCatcherFeedback so the _wickCatcherFeedback cast
            // keeps working.
            _algoFeedbackBase = new WickCatcherFeedback(_clock, persisted.AlgoFeedback);
            _cachedLogs = persisted.RecentAlgoLogs;
            _algoExpectations = persisted.AlgoExpectationsBase;
            _feedbackSnapshots.AddRange(persisted.AlgoFeedbackSnapshots);
            _uniqueOrderIds = persisted.AlgoInfo.UniqueOrderIds;
            _wasLoadedFromCache = true;
        }
        catch (Exception)
        {
            // Logs a warning and rethrows, so the caller still sees the failure.
            _logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
            throw;
        }
    }
    
    /// <summary>
    /// Returns the DTO from the typed feedback object, cast to this algo's feedback type.
    /// </summary>
    public override WickCatcherFeedbackDTO GetFeedback()
    {
        return (WickCatcherFeedbackDTO)_wickCatcherFeedback.GetDTO();
    }

    /// <summary>
    /// Example: the first request always waits 3000 ms; later, an interval of 10 s gives 10000 ms,
    /// 1 s is raised to 3000 ms and 7200 s is cut to 3600000 ms.
    /// </summary>
    protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
    {
        if (!firstRequest)
        {
            return Math.Clamp(_algoParams.TimeIntervalSeconds, 3, 3600) * 1000;   
        }
        
        return 3000;
    }
    
    /// <summary>
    /// async void timer callback, so every exception is caught here; the finally block reschedules
    /// the timer even after an early return or an error.
    /// </summary>
    private async void Timer_Tick(object state)
    {
        try
        {
            if (IsInTerminalState())
            {
                return;
            }

            // Throws when the algo is not Running, and the catch below handles it like any other
            // error.
            RaiseExceptionIfAlgoIsNotInExpectedState(AlgorithmState.Running);

            RaiseExceptionIfAccountOrSWExchangeIsNull(out _);
            
            if (_algoParams.ReduceOnly)
            {
                await StopReduceOnlyAlgoIfNecessary();
            }
            
            // With no orderbook snapshot or no BBO, the tick does nothing and the next tick tries
            // again.
            BBODTO? bbo = _orderbookSnapshot?.GetBBO();

            if (bbo == null)
            {
                return;
            }

            decimal referencePrice = GetAmendOrderPrice(bbo);
            
            // Stored so that OnOrders can run the main logic with the latest price between ticks.
            _wickCatcherFeedback.ReferencePrice = referencePrice;
            
            // Only the timer path passes true, so only ticks amend a resting order.
            await AlgoMainLogic(referencePrice, true);
            await AddLogEntryAndNotify(_wickCatcherFeedback, true);
        }
        catch (Exception ex)
        {
            try
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            catch (Exception)
            {
                // Errors thrown by the handlers themselves are swallowed; the finally block still
                // runs.
                return;
            }
        }
        finally
        {
            ResetTimer();
        }
    }

    /// <summary>
    /// Checks run in a fixed order: terminal state, finished, unstable feed, nothing placed yet, no
    /// unfilled orders, then the amend check. Each case that acts returns, so a pass places or
    /// amends at most once.
    /// </summary>
    private async Task AlgoMainLogic(decimal referencePrice, bool amendIfNecessary)
    {
        // A zero timeout returns false at once if another pass holds the semaphore, so that caller
        // skips this pass.
        if (!await _mainLogicSemaphore.WaitAsync(0))
        {
            return;
        }

        try
        {
            if (IsInTerminalState())
            {
                return;
            }

            // Once the filled magnitude reaches the total, the algo cancels its orders and stops
            // instead of placing more.
            if (IsFinished())
            {
                await KillWickCatcher();
                return;
            }
        
            // While the exchange's public data is flagged unstable, the pass only logs a warning
            // and places nothing.
            if (_bobInfoDTO != null && !_bobInfoDTO.PublicDataIsStable)
            {
                await AddWarningLogEntryAndNotify(
                    $"The exchange's public data feed does not seem stable at the minute " +
                    $"{SWDateTime.UTCNow:yyyy-MM-dd HH:mm} and the algo will refrain from placing new orders" +
                    $" whilst the exchange is unstable.");
                
                return;
            }
            
            // Nothing placed, or everything placed so far failed outright, means the algo starts a
            // fresh order.
            if (NoOrdersHaveBeenPlacedSuccessfully())
            {
                await PlaceRunOfTheMillLimitOrder(referencePrice);
                return;
            }
            
            // With no unfilled order left, the next clip or the final trade may be due.
            if (!HasUnfilledOrders())
            {
                await ThereIsNoActiveOrderLogic(referencePrice);
                return;
            }
            
            if (amendIfNecessary)
            {
                SWOrderDTO? activeOrder = await EnsureThereIsOneActiveOrderAndReturnIt();

                // An order priced within PriceSensitivity of the reference price is left in place.
                if (ThereIsNoNeedToAmend(referencePrice, activeOrder))
                {
                    return;
                }
                
                await AmendOrder(activeOrder, referencePrice);
            }
        }
        catch (Exception ex)
        {
            await HandleExceptionInMainCodePath(ex);
            await AlgoSpecificExceptionHandling(ex);
        }
        finally
        {
            // Released in finally, so an exception or early return never leaves later passes
            // blocked.
            _mainLogicSemaphore?.Release();
        }
    }

    /// <summary>
    /// Reacts to order updates between ticks by rerunning the main logic without amending.
    /// </summary>
    protected override async Task OnOrders(SWOrderNotification incoming)
    {
        try
        {
            // Notifications that do not touch any of this algo's orders, and any that arrive after
            // disposal, are ignored.
            if (_disposed || !incoming.AddedOrUpdated.Any(o => o.SourceGuid == GetAlgoGuid()))
            {
                return;
            }
            
            // The base handling runs first, before this algo's main logic.
            await base.OnOrders(incoming);
            
            // No main logic runs until a timer tick has stored a reference price.
            if (_wickCatcherFeedback.ReferencePrice.HasValue)
            {
                await AlgoMainLogic(_wickCatcherFeedback.ReferencePrice.Value, false);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            catch (Exception)
            {
            }
        }
    }
    
    /// <summary>
    /// Places the whole remaining quantity at the reference price. Unlike the other placement
    /// paths, orders in recon stop the algo.
    /// </summary>
    private async Task PlaceFinalTrade(decimal referencePrice)
    {
        if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
        {
            await AddInfoLogEntryAndNotify($"There are algo orders in recon - this algo will not place the final trade whilst we wait for orders to be reconciled.");
            await Stop(AlgorithmStopReason.ReconFailed);
            return;
        }
        
        // Example: a total of -100 with -95 filled leaves 5; a result of zero or less places
        // nothing.
        decimal quantityToTrade = Math.Abs(_algoParams.TotalOrderQuantity) - Math.Abs(_wickCatcherFeedback.FilledVolume);

        if (quantityToTrade <= 0)
        {
            return;
        }
        
        quantityToTrade = InstrumentHelper.RoundToQuantityStepSize(
            _algoParams.AccountInstrument,
            quantityToTrade);

        if (_algoParams.BuySell == BuySell.Sell)
        {
            // The remainder is computed as a magnitude, so sells are negated here.
            quantityToTrade = -1 * quantityToTrade;
        }
        
        var placeOrder = new SWPlaceLimitOrder
        {
            SourceGuid = GetAlgoGuid(),
            SymbolSW = _algoParams.AccountInstrument.SymbolSW,
            Quantity = quantityToTrade,
            Price = referencePrice,
            OrderSide = _algoParams.OrderSide,
            MarginMode = _algoParams.AccountInstrument.MarginMode,
            TimeInForce = TimeInForce.GTC
        };

        if (_algoParams.ReduceOnly)
        {
            placeOrder.ReduceOnly = true;
        }
        
        await NotifyIfLimitPriceExceeded(placeOrder);
        
        List<SWPlaceOrderFeedback> acks = await PlaceOrder(placeOrder, placeOrder.Price);
        
        if (acks.Count > 0)
        {
            // The last ack's client order id is tracked, so ThereIsNoActiveOrderLogic waits on
            // that order.
            _clientOrderIdOfMostRecentOrder = acks.LastOrDefault()!.ClientOrderId;
        }

        await ProcessOrderPlacementFeedback(acks);
    }

    /// <summary>
    /// Turns the BBO into the working price by stalking away from the touch and applying the limit
    /// price.
    /// </summary>
    private decimal GetAmendOrderPrice(BBODTO bbo)
    {
        if (_algoParams.BuySell == BuySell.Buy)
        {
            // Example buy: a bid of 100 with a stalk of 0.02 gives 98, rounded down to the price
            // step; a limit of 97 then lowers it to 97, so a buy is never priced above its limit.
            decimal orderPrice = InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument,
                bbo.Bid * (1 - _algoParams.StalkDistance));

            if (_algoParams.LimitPrice.HasValue)
            {
                orderPrice = Math.Min(orderPrice, _algoParams.LimitPrice.Value);
            }
            
            return orderPrice;
        }
        else
        {
            // Sells stalk upward from the offer and round up; taking the maximum with the limit
            // keeps a sell from ever being priced below it.
            decimal orderPrice = InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument,
                bbo.Offer * (1 + _algoParams.StalkDistance));
            
            if (_algoParams.LimitPrice.HasValue)
            {
                orderPrice = Math.Max(orderPrice, _algoParams.LimitPrice.Value);
            }
            
            return orderPrice;
        }
    }

    /// <summary>
    /// Places one clip sized by GetQuantityToTrade at the reference price. While algo orders are in
    /// recon it only logs and places nothing, and the algo keeps running.
    /// </summary>
    private async Task PlaceRunOfTheMillLimitOrder(decimal referencePrice)
    {
        if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
        {
            await AddInfoLogEntryAndNotify($"There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
            return;
        }
        
        var placeOrder = new SWPlaceLimitOrder
        {
            SourceGuid = GetAlgoGuid(),
            SymbolSW = _algoParams.AccountInstrument.SymbolSW,
            Quantity = GetQuantityToTrade(),
            Price = referencePrice,
            OrderSide = _algoParams.OrderSide,
            MarginMode = _algoParams.AccountInstrument.MarginMode,
            TimeInForce = TimeInForce.GTC
        };

        if (_algoParams.ReduceOnly)
        {
            placeOrder.ReduceOnly = true;
        }
        
        await NotifyIfLimitPriceExceeded(placeOrder);

        List<SWPlaceOrderFeedback> acks = await PlaceOrder(placeOrder, placeOrder.Price);
        
        if (acks.Count > 0)
        {
            _clientOrderIdOfMostRecentOrder = acks.LastOrDefault()!.ClientOrderId;
        }

        await ProcessOrderPlacementFeedback(acks);
    }

    /// <summary>
    /// Moves the active order to the reference price. Like normal placement, it only logs and
    /// returns while orders are in recon.
    /// </summary>
    public async Task AmendOrder(SWOrderDTO activeOrder, decimal referencePrice)
    {
        if (AlgoShouldStopWhenReconFails && ThereAreAlgoOrdersInRecon)
        {
            await AddInfoLogEntryAndNotify($"There are algo orders in recon - this algo will not place new orders whilst we wait for recon.");
            return;
        }
        
        var amendOrder = new SWAmendOrder
        {
            OrderId = activeOrder.Id,
            SourceGuid = GetAlgoGuid(),
            Price = referencePrice
        };
        
        // The amend carries the same creation source as the order it changes.
        amendOrder.AddOrderCreationSource(activeOrder.OrderCreationSource);
        
        await NotifyIfLimitPriceExceeded(amendOrder);

        SWTradeFeedback feedback = await _swExchange.AmendOrder(amendOrder);

        // A successful cancel-replace creates a new order, so its client id is tracked. In every
        // other case the client id from the amend feedback is used.
        if (feedback.TradeState == TradeState.Successful && feedback is SWAmendOrderCancelReplaceFeedback amendOrderCancelReplaceFeedback)
        {
            _clientOrderIdOfMostRecentOrder = amendOrderCancelReplaceFeedback.PlaceOrderFeedback.ClientOrderId;
        }
        else
        {
            _clientOrderIdOfMostRecentOrder = feedback.ClientOrderId;
        }
        
        await ProcessOrderPlacementFeedback(feedback);
    }

    /// <summary>
    /// The timer is reset as one-shot (period Infinite), so each tick schedules only the next one,
    /// and nothing is scheduled once the algo is terminal.
    /// </summary>
    private void ResetTimer()
    {
        if (!IsInTerminalState())
        {
            _timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
        }
    }

    /// <summary>
    /// Example: a reference price of 100 and a sensitivity of 0.01 give a band of 99 to 101. An
    /// order at 100.5 is kept and one at 98 is amended; with a sensitivity of 0, any difference
    /// triggers an amend. An order with no price is never amended.
    /// </summary>
    private bool ThereIsNoNeedToAmend(decimal referencePrice, SWOrderDTO activeOrder)
    {
        if (!activeOrder.Price.HasValue)
        {
            return true;
        }
        
        decimal basePrice = referencePrice;
        decimal minPriceBuffer = basePrice * (1 - _algoParams.PriceSensitivity);
        decimal maxPriceBuffer = basePrice * (1 + _algoParams.PriceSensitivity);

        return activeOrder.Price.Value >= minPriceBuffer && activeOrder.Price.Value <= maxPriceBuffer;
    }

    /// <summary>
    /// Acts once the last tracked order is found and no longer active, or when no order is tracked,
    /// as after a reload. If a tracked order is not among the known orders yet, the algo waits for a
    /// later tick or notification.
    /// </summary>
    private async Task ThereIsNoActiveOrderLogic(decimal referencePrice)
    {
        // The tracked order is looked up among the known orders by client order id.
        var mostRecentPlacedOrder = GetOrders().Where(o => o.ClientOrderId == _clientOrderIdOfMostRecentOrder)
            .FirstOrDefault();

        // A tracked id with no matching order means the order has not shown up yet, so nothing is
        // placed that could double up.
        if (mostRecentPlacedOrder == null && _clientOrderIdOfMostRecentOrder != null)
        {
            return;
        }

        // No tracked id (first order or after a reload) or an inactive tracked order both lead to
        // the next placement.
        if (mostRecentPlacedOrder?.IsActive != true)
        {
            if (GettingCloseToTheEnd())
            {
                await PlaceFinalTrade(referencePrice);
            }
            else
            {
                await PlaceRunOfTheMillLimitOrder(referencePrice);
            }
        }
    }

    /// <summary>
    /// Orders with an unknown outcome count as possibly live, so they keep this false and stop a
    /// new order being placed on top of them.
    /// </summary>
    private bool NoOrdersHaveBeenPlacedSuccessfully()
    {
        return _wickCatcherFeedback.TotalNumberOfOrdersPlaced == 0 ||
               (_wickCatcherFeedback.NumberOfSuccessfulOrders == 0 && _wickCatcherFeedback.NumberOfUnknownOrders == 0);
    }

    /// <summary>
    /// Compares magnitudes, so it works for negative sell totals.
    /// </summary>
    private bool IsFinished()
    {
        return _wickCatcherFeedback.FilledVolume.Abs() >= _wickCatcherFeedback.TotalVolumeToPlace.Abs();
    }

    /// <summary>
    /// Only clip-sized algos have a final-trade threshold; without both sizes this is always false,
    /// and GetQuantityToTrade sends the remainder instead.
    /// </summary>
    private bool GettingCloseToTheEnd()
    {
        if (_algoParams.MinOrderSize.HasValue)
        {
            if (_algoParams.MaxOrderSize.HasValue)
            {
                return Math.Abs(_wickCatcherFeedback.FilledVolume) >=
                       Math.Abs(_wickCatcherFeedback.VolumeBeyondWhichToPlaceFinalTrade);
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a signed quantity: a random clip between MinOrderSize and the room left under the
    /// reserved total, or the whole remainder when clip sizes are not both set.
    /// </summary>
    private decimal GetQuantityToTrade()
    {
        decimal orderSize;
        
        if (_algoParams.MinOrderSize.HasValue)
        {
            if (_algoParams.MaxOrderSize.HasValue)
            {
                // Example: a ceiling of 98, 50 filled and a MaxOrderSize of 20 give a cap of 20,
                // so the clip is drawn from 5 to 20 with a MinOrderSize of 5. With 90 filled the
                // cap is 8, and the clip is drawn from 5 to 8.
                decimal maxOrderSizeCalculation =
                    Math.Min(
                        Math.Abs(_wickCatcherFeedback.TotalVolumeLessReservedVolume) - Math.Abs(_wickCatcherFeedback.FilledVolume),
                        _algoParams.MaxOrderSize.Value);

                orderSize = (decimal)Random.Shared.NextDouble() *
                            (maxOrderSizeCalculation - _algoParams.MinOrderSize.Value) +
                            _algoParams.MinOrderSize.Value;
            }
            else
            {
                orderSize = Math.Abs(_algoParams.TotalOrderQuantity) -
                            Math.Abs(_wickCatcherFeedback.FilledVolume);
            }
        }
        else
        {
            orderSize = Math.Abs(_algoParams.TotalOrderQuantity) -
                        Math.Abs(_wickCatcherFeedback.FilledVolume);
        }
        
        orderSize = InstrumentHelper.RoundToQuantityStepSize(
            _algoParams.AccountInstrument,
            orderSize);

        // These comparisons are lifted to nullable, so when a bound is null its check is false and
        // no clamp applies. With clip sizes, a size rounded past a bound is pulled back onto it.
        if (orderSize >= _algoParams.MaxOrderSize)
        {
            orderSize = _algoParams.MaxOrderSize.Value;
        }
        else if (orderSize <= _algoParams.MinOrderSize)
        {
            orderSize = _algoParams.MinOrderSize.Value;
        }
        
        // Clip sizes are magnitudes; sells are negated here.
        return _algoParams.BuySell == BuySell.Buy ? orderSize : -orderSize;
    }

    /// <summary>
    /// Stops the tick timer, cancels open orders, pauses half a second, then records Stopped with
    /// an end time. An algo that is already Stopped is left alone.
    /// </summary>
    private async Task KillWickCatcher()
    {
        if (_algoInfoBase.State != AlgorithmState.Stopped)
        {
            // Disabling the timer first keeps ticks from running while the orders are cancelled.
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);

            await CancelAllOpenOrdersInternal();
            
            await Task.Delay(500);

            _algoInfoBase.State = AlgorithmState.Stopped;
            _algoInfoBase.EndedUTC = _clock.UTCNow;
            
            await AddLogEntryAndNotify(_algoInfoBase);
        }
    }

    /// <summary>
    /// Returns null for no active orders and the only order when there is one. With several, it
    /// keeps the newest by numeric client order id, or else by numeric exchange id, or else the
    /// first, and cancels the rest.
    /// </summary>
    private async Task<SWOrderDTO?> EnsureThereIsOneActiveOrderAndReturnIt()
    {
        var activeOrders = GetActiveOrders();
        
        if (activeOrders == null || activeOrders.Count == 0)
        {
            return null;
        }
        
        if (activeOrders.Count == 1)
        {
            return activeOrders.FirstOrDefault();
        }

        SWOrderDTO orderToReturn = new SWOrderDTO
        {
            ExchangeName = _algoInfoBase.ExchangeName,
            ExchangeSite = _algoInfoBase.Site,
            AccountName = _algoInfoBase.AccountName,
            ApiKeyUniqueId = _algoInfoBase.ApiKeyUniqueId
        };

        try
        {
            // long.Parse throws on a non-numeric id, which moves on to the next ordering.
            orderToReturn = activeOrders.OrderByDescending(o => long.Parse(o.ClientOrderId)).FirstOrDefault();
        }
        catch (Exception)
        {
            try
            {
                orderToReturn = activeOrders.OrderByDescending(o => long.Parse(o.Id)).FirstOrDefault();
            }
            catch (Exception)
            {
                orderToReturn = activeOrders.FirstOrDefault();
            }
        }
        
        if (orderToReturn != null)
        {
            foreach (SWOrderDTO order in activeOrders)
            {
                // Orders are matched by exchange Id, so only the chosen order survives.
                if (order.Id != orderToReturn.Id)
                {
                    var cancel = new SWCancelOrder
                    {
                        ApiKeyUniqueId = order.ApiKeyUniqueId,
                        OrderId = order.Id
                    };
                    
                    cancel.AddOrderCreationSource(order.OrderCreationSource);
                    
                    await _swExchange.CancelOrder(cancel);
                }
            }        
        }

        return orderToReturn;
    }

    /// <summary>
    /// A price equal to the limit price is taken to mean the limit capped the stalked price, and an
    /// info log is written.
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
    
    /// <summary>
    /// Amend version; the amend has no side of its own, so the algo's side picks the message.
    /// </summary>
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
    /// A Running algo is not disposed: a warning is logged on a fire-and-forget task whose errors
    /// are swallowed, and the call returns. Any other state goes through the base disposal.
    /// </summary>
    public override void Dispose()
    {
        AlgorithmState nonDisposeableState = AlgorithmState.Running;
        
        if (_algoInfoBase.State == nonDisposeableState)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName.ToString()} " +
                                                      $"Algo when it is in a '{nonDisposeableState.ToString()}' state. Please " +
                                                      $"stop it or wait for completion, then try again.");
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
