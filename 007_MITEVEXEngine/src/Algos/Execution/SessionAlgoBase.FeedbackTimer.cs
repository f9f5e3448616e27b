/*
 * Runs a session algo's periodic feedback cycle. Each tick refreshes the shared feedback object
 * with a sweep-price average, the maker percentage and the order quantity converted into the
 * user's currency. It then runs algo-specific work, publishes the feedback, logs warnings and
 * re-arms its own one-shot timer. Failures go to the general and algo-specific exception handlers,
 * and the timer is still re-armed. A separate helper unsubscribes the algo from the full order
 * book.
 */
using ConcurrentCollections;
using MessagePack;
using Nethereum.Signer;
using NuGet.Versioning;
using MITEVEX.Core;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces.Algos.Execution;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Security.Claims;

namespace MITEVEX.Engine.Algos.Execution;

public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo
    where TParams : ExecutionAlgoParameters
    where TFeedback : ExecutionAlgoFeedbackDTO
    where TExpectations : AlgoExpectations
{
    /// <summary>
    /// Timer callback that reschedules itself as a one-shot through Change at the end of the try
    /// block, or in the catch block after a failure. Because the method is async void, any exception escaping it would be unobservable and
    /// can bring down the process, so everything is caught below.
    /// </summary>
    protected async void DataCaptureAndFeedback_Timer_Tick(object? state)
    {
        // The catch block reuses this value, so a failure before the snapshot reduction still
        // reschedules at the default interval.
        long nextInterval = _defaultDataCaptureAndFeedbackTimerInterval;

        try
        {
            // A null account or exchange throws here, which skips the whole cycle and lands in the
            // catch block.
            RaiseExceptionIfAccountOrSWExchangeIsNull(out _);
            // This may trim _feedbackSnapshots. Its returned interval is what the catch block uses
            // if any later step fails.
            nextInterval = ReduceFeedbackSnapshotsAndReturnNewTimerIntervalIfNecessary();

            var sweepPrices = new List<decimal>();
            // The snapshots are copied to a list before they are enumerated. Only snapshots that
            // carry a sweep price contribute.
            foreach (var snapshot in _feedbackSnapshots.ToList())
            {
                if (snapshot.PeriodicSweepPrice.HasValue)
                {
                    sweepPrices.Add(snapshot.PeriodicSweepPrice.Value);
                }
            }

            // The current estimate joins the historical values, so snapshots at 100 and 102 plus
            // an estimate of 104 give a MarketTWAP of 102. A failed estimate clears
            // PeriodicSweepPrice, but historical prices still feed the average.
            if (EstimatePeriodicSweepPrice(out var periodicSweepPrice))
            {
                _algoFeedbackBase.PeriodicSweepPrice = periodicSweepPrice;
                sweepPrices.Add(periodicSweepPrice);
            }
            else
            {
                _algoFeedbackBase.PeriodicSweepPrice = null;
            }

            // Average throws on an empty sequence. With no prices, MarketTWAP keeps its previous
            // value.
            if (sweepPrices.Any())
            {
                _algoFeedbackBase.MarketTWAP = sweepPrices.Average();
            }

            // Once the flag is cleared, this method never computes the maker percentage again for
            // this algo instance.
            if (_makerPercentCalcIsFast)
            {
                var calculationStart = SWDateTime.UTCNow;
                var makerPercentage = CalculateMakerPercentage();

                // A slow result is discarded rather than published, and the metric is set to null.
                if (SWDateTime.UTCNow - calculationStart > _oneSecond)
                {
                    _makerPercentCalcIsFast = false;
                    await AddInfoLogEntryAndNotify("Calculating maker percentage for this algo took more than one second. This can happen if the machine has been running for a long time and there are lots of Fills on the Exchange. In order to preserve Algo stability, this metric will no longer be calculated for this algo. Please reboot your PC at the next available opportunity.");
                    _algoFeedbackBase.MakerPercentage = null;
                }
                else if (_algoFeedbackBase.MakerPercentage != makerPercentage)
                {
                    _algoFeedbackBase.MakerPercentage = makerPercentage;
                }
            }

            var quantityCurrency = _algoParams.AccountInstrument!.GetDefaultQuantityCurrency();
            var totalOrderQuantity = _algoParams.TotalOrderQuantity;

            // Contract quantities are expressed in the multiplier's currency. For example, 10
            // contracts with a multiplier of 0.01 become 0.1, and a missing multiplier counts as
            // 1.
            if (_algoParams.AccountInstrument!.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                quantityCurrency = _algoParams.AccountInstrument!.GetMultiplierCurrency();
                var multiplier = _algoParams.AccountInstrument!.Multiplier.GetValueOrDefault(1m);
                totalOrderQuantity = _algoParams.TotalOrderQuantity * multiplier;
            }

            var conversion = await _algosServicePackage.TheCurrencyConverter.ConvertCurrency(quantityCurrency,
                                                                                             _algoFeedbackBase.UserCurrencyAtTimeOfCreation,
                                                                                             totalOrderQuantity,
                                                                                             _algoParams.AccountInstrument!.ExchangeName,
                                                                                             _algoParams.AccountInstrument!.ExchangeSite,
                                                                                             0);

            // If the conversion yields no value, the previously stored converted total is left
            // unchanged.
            if (conversion.ReturnedValue.HasValue)
            {
                _algoFeedbackBase.TotalOrderQuantityInCurrentUserCurrency = conversion.ReturnedValue.Value;
            }

            // This runs before publishing, so anything a subclass sets on the feedback goes out in
            // the same notification.
            await AlgoSpecificFeedbackWork();

            await AddLogEntryAndNotify(_algoFeedbackBase, false, true);

            // While any buffer stays above 1000 entries, this warning repeats on every tick.
            var entryThreshold = 1000;
            var buffersWithLotsOfEntries = _algosServicePackage.BufferManager.GetBuffersWithLotsOfEntries(entryThreshold);
            if (buffersWithLotsOfEntries.Count > 0)
            {
                var message = "There are buffers with lots of entries - this could have a severe impact on your algo's performance. ";
                message += string.Join("|", buffersWithLotsOfEntries);
                await AddWarningLogEntryAndNotify(message, false);
            }

            // The counter wraps to zero near the long maximum, so the modulo test below keeps
            // working. Zero itself satisfies the every-fifth-tick check.
            _counter_dataCaptureAndFeedbackTimer++;
            if (_counter_dataCaptureAndFeedbackTimer >= _near_long_maxValue)
            {
                _counter_dataCaptureAndFeedbackTimer = 0;
            }

            // The sleep-setting reminder is logged on every fifth tick, not on each one.
            if (_algoInfoBase.ComputerSettingsAllowSleepWhenAlgoStarted && _counter_dataCaptureAndFeedbackTimer % 5 == 0)
            {
                await AddDebugLogEntryAndNotify("COMPUTER SETTINGS ALLOW SLEEP AND ALGO WAS STARTED IN SPITE OF THE WARNING NOT TO DO SO.");
            }

            // An interval of Timeout.Infinite makes the Change call below disable the timer
            // instead of rescheduling it.
            if (ShouldStopDataCaptureAndFeedbackTimer())
            {
                nextInterval = Timeout.Infinite;
                StopPublicAndOnlineMonitorSubscriptions(false);
            }

            // The period of Timeout.Infinite keeps the timer one-shot, so a tick never overlaps the previous
            // one. This is skipped when the timer field is null.
            _dataCaptureAndFeedbackTimer?.Change(nextInterval, Timeout.Infinite);
        }
        catch (Exception ex)
        {
            // The handlers have their own try so that a failure inside them cannot prevent the
            // rescheduling that follows. Such failures are swallowed.
            try
            {
                await HandleExceptionInMainCodePath(ex);
                await AlgoSpecificExceptionHandling(ex);
            }
            catch (Exception) { }

            // If the failure came after the stop check set Timeout.Infinite, this call disables
            // the timer rather than restarting it.
            try
            {
                _dataCaptureAndFeedbackTimer?.Change(nextInterval, Timeout.Infinite);
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Builds a subscription matching the algo's OnOrderBook handler and instrument, and sends an
    /// unsubscribe request when the exchange's Bob is available. The "Unsubscribed" message is
    /// logged even when Bob is null and nothing was sent.
    /// </summary>
    private async Task StopSubscriptions(bool ignoreExceptionsWhenUnsubscribing)
    {
        try
        {
            // The instrument's quantity currency type is cast directly to the order book's
            // quantity currency enum.
            var sub = new SWOrderBookSubscription(OnOrderBook,
                                                  _algoParams.AccountInstrument!,
                                                  (OrderbookQuantityCurrencyType)_algoParams.AccountInstrument!.DefaultQuantityCurrencyType);

            if (_swExchange?.Bob != null)
            {
                await _swExchange.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe,
                                                                 _algoParams.AccountInstrument!.SymbolSW,
                                                                 sub);
            }

            await AddInfoLogEntryAndNotify("Unsubscribed from Full Orderbooks.");
        }
        catch (Exception ex)
        {
            // With the flag set, exceptions are dropped silently. Otherwise a warning and the
            // exception itself are both logged.
            if (!ignoreExceptionsWhenUnsubscribing)
            {
                await AddWarningLogEntryAndNotify("There was an exception when unsubscribing from Full Orderbooks.", false);
                await AddLogEntryAndNotify(ex);
            }
        }
    }
}
