/*
 * Holds the shared helpers of the execution algo base class: it splits a total order into
 * randomised clip sizes, checks the exchange and position mode before trading, and turns status,
 * exception, stop, feedback and trade events into algo log entries. Most events go through one
 * pattern: an AlgoLogEntryDTO is built, written to the per-algo event log file if that logger
 * exists, and enqueued on a notification buffer for the UI. Info and feedback overloads only act
 * when their object is dirty, and they clear the flag so the same state is not sent twice. The
 * file also handles emailing the zipped algo logs, the error shutdown path and disposal of timers,
 * subscriptions and buffers.
 */
using MessagePack;
using System;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.Logging;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.WebService.Models;
using System.Threading.Tasks;
using System.IO.Compression;

namespace MITEVEX.Engine.Algos.Execution
{
    public abstract partial class SessionAlgoBase<TParams, TFeedback, TExpectations> : ISessionAlgo
        where TParams : ExecutionAlgoParameters
        where TFeedback : ExecutionAlgoFeedbackDTO
        where TExpectations : AlgoExpectations
    {
        /// <summary>
        /// States in which an algo has ended; Error appears twice in the initializer, and the set
        /// keeps it once.
        /// </summary>
        protected static HashSet<AlgorithmState> _terminalStates = new HashSet<AlgorithmState>()
        {
            AlgorithmState.Stopped, AlgorithmState.FinishedRunning, AlgorithmState.Error, AlgorithmState.Error
        };

        /// <summary>
        /// Default interval for the data capture and feedback timer, 5 * 1000 = 5000.
        /// </summary>
        protected static long _defaultDataCaptureAndFeedbackTimerInterval = 5 * 1000;

        //Some algos will define their own arrays of clips according to their unique criteria
        protected decimal[] GetCorrectlyFormattedClipQuantities(decimal? sizeVariability, int numberOfClips)
        {
            //Set base array of orders based on exact minimum order size or MinValueInTargetCurrency whichever is highest. 
            Func<decimal?, int, decimal[]> getArray = (e, n) =>
            {
                // The sign of TotalOrderQuantity is ignored while building sizes; sells are
                // negated at the end instead.
                decimal total = Math.Abs(_algoParams.TotalOrderQuantity);
                decimal[] quantities = new decimal[n];
                // Floor for every clip: the larger of the instrument minimum quantity (0 when
                // unset) and MinValueInDefaultQuantityCurrency.
                decimal atMinIndividualOrderQuantity = Math.Max(_algoParams.AccountInstrument.MinQuantity ?? 0, _algoParams.MinValueInDefaultQuantityCurrency);
                decimal quantitiesUsed = 0;

                // Gives each clip the floor until the next one would pass the total; clips after
                // that stay at 0. With total 10, four clips and a floor of 1, this gives [1,1,1,1]
                // and 4 used.
                for (int i = 0; i < n; i++)
                {
                    if (quantitiesUsed + atMinIndividualOrderQuantity > total)
                        break;
                    quantities[i] = atMinIndividualOrderQuantity;
                    quantitiesUsed += atMinIndividualOrderQuantity;
                }

                //Random shuffle using Gaussian distribution
                Random r = new Random();

                // What is left after the floors is spread over all n clips. In the example,
                // remaining is 6 and the target average is 1.5 per clip.
                decimal remaining = total - quantities.Sum(x => x);
                var targetAverageIndividualQty = remaining / n;

                for (int i = 0; i < n; i++)
                {
                    // Stops once the draws have used up the remainder. The last draw may take
                    // remaining below zero, so the sum can exceed the total; the retry loop after
                    // the lambda catches that case.
                    if (remaining <= 0) break;
                    //Use a Gaussian distribution instead for non extreme outcolmes.
                    var v = r.NextGaussian(x1: targetAverageIndividualQty, stdDev: targetAverageIndividualQty * sizeVariability ?? 0);
                    // Rounds the draw down to the quantity step, and Abs keeps a negative Gaussian
                    // draw from shrinking a clip.
                    var updatedRandomQty = Math.Abs(InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, v));
                    quantities[i] += updatedRandomQty;
                    remaining -= updatedRandomQty;
                }

                //Ensure its exactly correct with leftover
                remaining = total - quantities.Sum(x => x);

                //Dish out bits as precisely as possible so it can get as close to target as possible

                Random r2 = new Random();
                // Each pass of the loop below adds one of three increments built from the step
                // size. With step 0.1 and four clips, step is 4 * 0.1 * 1000 = 400 and step2 is
                // 200. The loop adds 10 while more than 400 is left, 1 while more than 200 is
                // left, and otherwise 0.1.
                var minQuantityStepSize = _algoParams.AccountInstrument.QuantityStepSize ?? 1; //Default to 1
                var step = n * // mult by to get per clip
                    minQuantityStepSize * 1000; //mult by 1000 to get first step size

                var step2 = n * //mult by to get per clip
                    minQuantityStepSize * 500; //mult by 500 to get second step size
                var addSmaller = minQuantityStepSize * 100;
                var addSmaller2 = minQuantityStepSize * 10;

                // Runs until remaining reaches zero or less. A last step larger than the rest
                // makes the sum exceed the total, which the retry loop catches.
                while (remaining > 0)
                {
                    // Each increment goes to a randomly chosen clip.
                    var randomIndex = r2.Next(0, n - 1);
                    if (remaining > step)
                    {
                        quantities[randomIndex] += addSmaller;
                        remaining -= addSmaller;
                    }
                    else if (remaining > step2)
                    {
                        quantities[randomIndex] += addSmaller2;
                        remaining -= addSmaller2;
                    }
                    else
                    {
                        quantities[randomIndex] += minQuantityStepSize;
                        remaining -= minQuantityStepSize;
                    }
                }

                return quantities;
            };

            // Builds one candidate, and the loop below regenerates it up to 100 times when it sums
            // to more than the absolute total.
            var newArray = getArray(sizeVariability, numberOfClips);

            var maxLoopIterations = 100;
            for (int i = 0; i < maxLoopIterations; i++)
            {
                // Compares against the absolute total, because candidates are still unsigned at
                // this point.
                var totalOrderQuantity = Math.Abs(_algoParams.TotalOrderQuantity);
                //Ensure it doesn't sum to more than we had (i.e. we reached the minimum possible order quantity)
                if (newArray.Sum() <= totalOrderQuantity)
                    break;
                //And throw an exception if its impossible still. 
                //This shouldn't occur anymore, but in case it did, User must be informed about what has happened here in a friendly way. 
                newArray = getArray(sizeVariability, numberOfClips);

                // Only on the last pass, after the last regeneration, does the user-facing
                // exception stop algo creation.
                if (i == maxLoopIterations - 1)
                    throw new Exception($"Unable to create algo with the specified parameters. This can happen when you are trading individual order quantities close to the minimum quantity for this instrument. Please edit the parameters (increase individual order volume) and try again.");
            }

            ///Invert the values if wanted to sell
            if (_algoParams.BuySell == BuySell.Sell)
                newArray = newArray.Select(x => -1m * x).ToArray();

            // The result has numberOfClips entries. For a sell, every entry is negative.
            return newArray;
        }

        //Notify the user that if the computer is set to sleep their algos will stop.
        //They start the algo and the first thing done is to check that and notify them
        private void CheckComputerSleepSettingsAtAlgoStart()
        {
            // Fire-and-forget, so algo start never waits on the sleep check. Every failure is
            // handled inside the task.
            _ = Task.Run(async () =>
            {
                try
                {
                    // Only the first and third results are unpacked; the warning path uses only
                    // isLikely.
                    var (isLikely, _, acStatus) = await _algosServicePackage.SleepHelper.ComputerIsSetToSleep();
                    if (isLikely == true)
                    {
                        // Marks the algo info so the sleep setting is recorded with the algo, and
                        // the info notify below publishes it.
                        _algoInfoBase.ComputerSettingsAllowSleepWhenAlgoStarted = true;
                        await AddLogEntryAndNotify(_algoInfoBase);

                        var msg = $"COMPUTER SETTINGS ALLOW SLEEP AND ALGO WAS STARTED IN SPITE OF THE WARNING NOT TO DO SO.";
                        await AddWarningLogEntryAndNotify(msg);
                        await _logger.Warn(msg);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        // Failures in the sleep check are only logged as debug, and a failure of
                        // that logging is swallowed, so nothing escapes the background task.
                        await AddDebugLogEntryAndNotify($"Caught exception at algo start when trying to determine computer sleep and logging that. " + ex.ToString());
                    }
                    catch (Exception) { }
                }
            });
        }

        /// <summary>
        /// Tags an order before placement so logs and tracking can trace it back to this algo
        /// instance.
        /// </summary>
        private void AddOrderCreationSourceAndSourceGuid(SWPlaceOrder order)
        {
            //Add algo guid so that the strategy which placed this order can be accessed in the log file.
            order.AddOrderCreationSource(_algoInfoBase.CreationSource);
            // Adds two creation sources, the algo's CreationSource and then its AlgoName.
            order.AddOrderCreationSource(_algoInfoBase.AlgoName);

            //Set algoguid so that order can be associated with the strategy
            order.SourceGuid = GetAlgoGuid();
        }

        /// <summary>
        /// Error shutdown for this algo. After the timers stop, the final info is published, then
        /// an app-wide error message, then the sanitized exception for the UI, and subscriptions
        /// are dropped. Cancelling open orders comes last.
        /// </summary>
        public async Task HandleExceptionInMainCodePath(Exception ex)
        {
            // State and end time are set before anything is awaited. Both timers are disabled
            // (Timeout.Infinite in Timer.Change), so no further ticks run while orders are cancelled.
            _algoInfoBase.State = AlgorithmState.Error;
            // Setting the end time here puts it into the info published just below.
            _algoInfoBase.EndedUTC = _clock.UTCNow;

            //Ensure no more ticks are sent
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            _dataCaptureAndFeedbackTimer?.Change(Timeout.Infinite, Timeout.Infinite);

            //Notify that the algo has now concluded
            await AddLogEntryAndNotify(_algoInfoBase);

            // ExchangeName falls back to default when the params or API key are null.
            await _algosServicePackage.Funnel.AppFeedback(
                $"Exception encountered with {_algoInfoBase.AlgoName.ToString()} Algo! Check its logs.", LoggerLevel.Error, _algoParams?.ApiKeyDTO?.ExchangeName ?? default);

            //Notify the user what happened in the UI
            await AddLogEntryAndNotify(ex);

            //Unsubscribe from all online monitor events and public data events
            //Do not release any buffers, as those will be used and disposed every time the algo is selected again to show its logs
            StopPublicAndOnlineMonitorSubscriptions(false);

            //Ensure that no orders are left behind in case of exception
            await CancelAllOpenOrdersInternal();
        }

        /// <summary>
        /// The out value comes from TryGetSWExchangeInternal, looked up by the API key UniqueId.
        /// When that lookup fails, the method throws instead of returning.
        /// </summary>
        protected void RaiseExceptionIfAccountOrSWExchangeIsNull(out SWExchangeBase _swExchange)
        {
            if (_algosServicePackage.SubWay.TryGetSWExchangeInternal(_algoParams.ApiKeyDTO.UniqueId, out _swExchange)) { }
            else
                throw new Exception("The exchange from which this this algo was created is not loaded and the algo cannot continue. Did you unload or reload the account before starting the algo? Did you close your laptop (sleep your PC) whilst an algo was running?");
        }

        /// <summary>
        /// Throws only when the exchange still lists the instrument, its current PositionMode is
        /// non-null and differs from the mode stored at creation. A missing instrument or a null
        /// mode passes.
        /// </summary>
        protected void RaiseExceptionIfAccountInstrumentIsInDifferentPositionMode(SWExchangeBase swExchange)
        {
            if (swExchange.TryGetAccountInstrument(_algoParams.AccountInstrument.SymbolSW, out AccountInstrumentDTO? dto) && (dto?.PositionMode is not null))
            {
                if (dto.PositionMode != _algoParams.AccountInstrument.PositionMode)
                    throw new Exception($"{_algoInfoBase.AlgoName} Algo: Position mode mismatch detected. " +
                        $"Instrument was in '{_algoParams.AccountInstrument.PositionMode}' mode when this algo was created and is now in '{dto.PositionMode}' mode. " +
                        $"This will cause all trades to fail. Please recreate the algo with the new position mode.");
            }
        }

        /// <summary>
        /// Every status change is first copied into the feedback. Online, Unstable and Offline each
        /// add one log entry, and the two degraded states also add the health summary.
        /// </summary>
        protected async Task OnlineMonitor_OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            try
            {
                // Any other status value only updates this field and logs nothing.
                _algoFeedbackBase.OnlineStatus = e.Status;

                if (e.Status == OnlineStatus.Online)
                {
                    await AddInfoLogEntryAndNotify($"The Online Monitor indicates that your internet connection is online and stable again.");
                    return;
                }
                else if (e.Status == OnlineStatus.Unstable)
                {
                    var msg = $"The Online Monitor indicates that your internet connection is UNSTABLE. This may have a significant impact on your algo. Please fix your internet.";
                    await AddWarningLogEntryAndNotify(msg);

                    //Provide feedback which can be interpretsed by algo for internet health
                    //Since the UI can only work with string messages (can't deserialize json objects)
                    await LogInternetHealth();
                    return;
                }
                else if (e.Status == OnlineStatus.Offline)
                {
                    var msg = $"The Online Monitor indicates that your internet connection is OFFLINE. This will have a significant impact on your algo. Please fix your internet.";
                    await AddWarningLogEntryAndNotify(msg);

                    //Provide feedback which can be interpretsed by algo for internet health
                    //Since the UI can only work with string messages (can't deserialize json objects)
                    await LogInternetHealth();
                    return;
                }
            }
            catch (Exception ex)
            {
                // A failure while logging the exception is swallowed, so the event handler never
                // throws.
                try
                {
                    await AddLogEntryAndNotify(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Builds one Info line from the monitor's latest health values, ordered by packet loss
        /// from highest down, so the worst endpoint is listed first.
        /// </summary>
        private Task LogInternetHealth()
        {
            string msg = $"Internet Health Summary. ";

            var data = _algosServicePackage.OnlineMonitor.LatestInternetHealth.Values;

            foreach (var item in data.OrderByDescending(x => x.PacketLoss))
            {
                msg += $"EndPoint: {item.EndPoint} Packet Loss: {item.PacketLoss}%. ";
            }

            return AddInfoLogEntryAndNotify(msg);
        }

        /// <summary>
        /// Idempotent: the logger is created once per algo instance.
        /// </summary>
        protected void CreateAlgoEventLogger()
        {
            if (_algoEventLogger == null)
            {
                // The log file name is built from the created time (default when null), symbol,
                // algo name and algo guid.
                var fileName = ExecutionAlgoCache.GetIndividualAlgoLogFileNameAndPath(_algoInfoBase.CreatedUTC.GetValueOrDefault(), GetParamsBase().AccountInstrument.SymbolSW, _algoInfoBase.AlgoName, GetAlgoGuid());
                _algoEventLogger = new(fileName, GetAlgoGuid().ToString(), _algosServicePackage.Logger, _algosServicePackage.BufferManager);
            }
        }

        /// <summary>
        /// Without a logger the entry is skipped with a one-time warning. Callers still enqueue the
        /// entry on the notification buffer, so the UI sees it anyway.
        /// </summary>
        private async Task LogItemIfLoggerIsCreated(AlgoLogEntryDTO logEntry)
        {
            if (_algoEventLogger == null)
            {
                await _logger.LogWarningMessageOnce("Attempt to add to Algo Event Log before the algo has been created. Not logging entry of type " + logEntry.AlgoEventType.ToString());
                return;
            }
            // The logger level is derived from the entry's AlgoEventType.
            await _algoEventLogger.LogItem(logEntry, EngineUtils.GetLoggerLevel(logEntry.AlgoEventType));
        }

        protected async Task AddDebugLogEntryAndNotify(string debugMessage)
        {
            var type = AlgoEventType.Debug;
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, type, debugMessage, GetAlgoGuid().ToString());

            await LogItemIfLoggerIsCreated(ale);

            await _logNotificationBuffer.Enqueue(ale);
        }

        protected async Task AddInfoLogEntryAndNotify(string infoMessage)
        {
            var type = AlgoEventType.Info;
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, type, infoMessage, GetAlgoGuid().ToString());

            await LogItemIfLoggerIsCreated(ale);

            await _logNotificationBuffer.Enqueue(ale);
        }

        /// <summary>
        /// With onceOnly, duplicates are detected by the exact caller text. The suffix is appended
        /// after the text is recorded, so the set holds the plain message.
        /// </summary>
        protected async Task AddWarningLogEntryAndNotify(string warningMessage, bool onceOnly = false)
        {
            if (onceOnly)
            {
                if (_onceOnlyWarningMessages.Contains(warningMessage))
                    return;

                _onceOnlyWarningMessages.Add(warningMessage);
                warningMessage += " This message will be logged once only.";
            }

            var type = AlgoEventType.Warning;
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, type, warningMessage, GetAlgoGuid().ToString());

            await LogItemIfLoggerIsCreated(ale);

            await _logNotificationBuffer.Enqueue(ale);
        }

        protected async Task AddLogEntryAndNotify(Exception ex)
        {
            var type = AlgoEventType.Exception;
            // The UI receives a condensed message built from exception messages, not the full
            // ex.ToString().
            var message = BuildSanitizedExceptionMessage(ex);
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, type, message, GetAlgoGuid().ToString());

            await LogItemIfLoggerIsCreated(ale);

            await _logNotificationBuffer.Enqueue(ale);
        }

        /// <summary>
        /// Walks the exception and at most four inner exceptions, five levels in total. Blank
        /// messages are skipped, and the rest are joined with " -&gt; " behind the outer type name.
        /// For example, InvalidOperationException "A" wrapping "B" gives
        /// "[InvalidOperationException] A -&gt; B".
        /// </summary>
        private string BuildSanitizedExceptionMessage(Exception ex)
        {
            var messages = new List<string>();
            var current = ex;

            for (int depth = 0; current != null && depth < 5; current = current.InnerException, depth++)
            {
                if (!String.IsNullOrWhiteSpace(current.Message))
                    messages.Add(current.Message);
            }

            var prefix = $"[{ex.GetType().Name}]";
            if (messages.Any())
                return prefix + " " + String.Join(" -> ", messages);

            // Used when every message in the chain is blank, so the output always has text after
            // the prefix.
            return prefix + " An error occurred during algorithm execution.";
        }

        protected async Task AddLogEntryAndNotify(AlgorithmStopReason stopReason)
        {
            // The stop reason is stored even when nothing is logged below.
            _algoInfoBase.AlgoStopReason = stopReason;

            // Nothing is logged unless the info is dirty. That keeps a stop from being reported
            // twice.
            if (!_algoInfoBase.IsDirty)
                return;

            string msg = "";
            if (stopReason == AlgorithmStopReason.Manually)
                msg = $"The algo was stopped Manually.";
            else if (stopReason == AlgorithmStopReason.PCWentToSleep)
                msg = $"The algo was stopped because the PC went to sleep.";
            else if (stopReason == AlgorithmStopReason.ReconFailed)
                msg = $"The algo was stopped as a safety precaution because Sandwich was unable to reconcile an order this algo placed with the exchange. " +
                    $"Sandwich tried to reconcile it multiple times. The algo risks overtrading when it cannot track & reconcile its orders. " +
                    $"This problem most often arises due to poor internet connectivity.";
            else if (stopReason == AlgorithmStopReason.ReduceOnlyMultiplePositions)
                msg = "The algo was stopped as a safety precaution because Sandwich detected multiple open positions in the selected instrument when running a reduce only algo. " +
                    "This is not an expected situation. Please send logs to the development team to determine what may have happened.";
            else
                return;

            // The DTO is taken before IsDirty is reset. Both the log text and the info buffer then
            // reflect the new stop reason.
            var dto = _algoInfoBase.GetDTO();
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, AlgoEventType.Info, msg, GetAlgoGuid().ToString());

            _algoInfoBase.IsDirty = false;

            await LogItemIfLoggerIsCreated(ale);
            await _logNotificationBuffer.Enqueue(ale);
            await _infoNotificationBuffer.Enqueue(dto);
        }

        /// <summary>
        /// Publishes the info only when it changed. The log entry carries the serialized DTO, so
        /// the log file has a full state snapshot.
        /// </summary>
        protected async Task AddLogEntryAndNotify(InternalAlgoInfo info)
        {
            if (!info.IsDirty)
                return;

            var dto = info.GetDTO();
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, AlgoEventType.Info, SWSerializer.Serialize(dto), GetAlgoGuid().ToString());

            info.IsDirty = false;

            await LogItemIfLoggerIsCreated(ale);
            await _logNotificationBuffer.Enqueue(ale);
            await _infoNotificationBuffer.Enqueue(dto);
        }

        /// <summary>
        /// Does nothing for unchanged feedback. writeToLogs controls the log file and log buffer,
        /// addSnapshot keeps a copy in _feedbackSnapshots, and the feedback buffer is always sent a
        /// snapshot when the feedback is dirty.
        /// </summary>
        protected async Task AddLogEntryAndNotify(InternalExecutionAlgoFeedback feedback, bool writeToLogs = true, bool addSnapshot = false)
        {
            if (!feedback.IsDirty)
                return;

            var snapshot = feedback.GetDTO();

            if (writeToLogs)
            {
                // The log entry serializes the feedback object itself, while the buffers receive
                // the DTO snapshot taken above.
                var ale = new AlgoLogEntryDTO(_clock.UTCNow, AlgoEventType.Feedback, SWSerializer.Serialize(feedback), GetAlgoGuid().ToString());

                await LogItemIfLoggerIsCreated(ale);

                await _logNotificationBuffer.Enqueue(ale);
            }

            if (addSnapshot)
                _feedbackSnapshots.Add(snapshot);

            // Cleared only after the snapshot is taken, so a later change marks it dirty again.
            feedback.IsDirty = false;

            await _feedbackNotificationBuffer.Enqueue(snapshot);
        }

        /// <summary>
        /// Sends each trade feedback to two places: its display string goes to the event log, and
        /// the object goes as a one-item list to the order placement feedback buffer.
        /// </summary>
        protected async Task AddLogEntryAndNotify(SWTradeFeedback tradeFeedback)
        {
            var ale = new AlgoLogEntryDTO(_clock.UTCNow, AlgoEventType.TradeFeedback, tradeFeedback.DisplayString, GetAlgoGuid().ToString());

            await LogItemIfLoggerIsCreated(ale);

            await _logNotificationBuffer.Enqueue(ale);

            //Also notify the trades tab of this event.
            await NotifyOrderPlacementFeedback(new() { tradeFeedback });
        }

        /// <summary>
        /// Wraps order changes with the algo guid and the current time for the order delta buffer.
        /// </summary>
        protected async Task NotifyOrdersChanged(List<SWOrderDTO> orders)
        {
            var o = new AlgoOrders()
            {
                AlgoGuid = GetAlgoGuid(),
                DateTimeUTC = _clock.UTCNow,
                Orders = orders
            };

            await _orderDeltaNotificationBuffer.Enqueue(o);
        }

        protected async Task NotifyOrderPlacementFeedback(List<SWTradeFeedback> tf)
        {
            var o = new AlgoOrderPlacementFeedback()
            {
                AlgoGuid = GetAlgoGuid(),
                DateTimeUTC = _clock.UTCNow,
                TradeFeedback = tf
            };

            await _orderPlacementFeedbackNotificationBuffer.Enqueue(o);
        }

        protected void DisposeAlgoEventLogger()
        {
            _algoEventLogger?.Dispose();
        }

        /// <summary>
        /// Copies this algo's cache and log files into a temp folder, zips them and emails the zip
        /// to the signed-in user's address. On success it records the send time in the engine
        /// settings and on the algo, then queues the algo for persistence. Every failure is
        /// returned as feedback text rather than thrown.
        /// </summary>
        public virtual async Task<SendAlgoLogsFeedback> SendAlgoLogs(string? userExplanation = null)
        {
            //Get user to liaise with anyhow
            var user = _algosServicePackage.CredentialsManager.SignedInUser;

            if (user == null)
                return new SendAlgoLogsFeedback("Could not find signed in user");

            //Sending logs file is a general feature for all algos and is part of this base class. 

            var success = _executionAlgoHelper.GetAlgoCacheAndLogFilePath(GetAlgoGuid(), out var paths);
            // Without the algo's file paths there is nothing to send, so the method stops before
            // creating any files.
            if (!success)
                return new SendAlgoLogsFeedback($"Could not find algo cache file.");

            var p = GetParamsBase();
            var info = GetAlgoInfo();
            string subject = "Algo Issue Report";

            string extraText = $"{info.AlgoName}";
            extraText += Environment.NewLine + $"Exchange: {p.ApiKeyDTO.ExchangeName}";
            // The symbol falls back to the info's SymbolSW when the params hold none.
            var symbol = p.SymbolSW;
            if (String.IsNullOrWhiteSpace(symbol))
                symbol = info.SymbolSW;
            extraText += Environment.NewLine + $"SymbolSW: " + symbol;
            extraText += Environment.NewLine + $"SymbolExchange: " + info.SymbolExchange;

            if (!String.IsNullOrWhiteSpace(userExplanation))
            {
                extraText += Environment.NewLine;
                extraText += Environment.NewLine + $"User Explanation:" + Environment.NewLine + userExplanation;
            }

            // The zip path is the cache folder path with ".zip" appended, so the zip sits next to
            // the folder and not inside it.
            var zipFilePath = FilePathService.GetExecutionAlgoCacheFolder() + ".zip";

            // Create a new folder to hold the log and cache files
            string newFolder = Path.Combine(FilePathService.GetExecutionAlgoCacheFolder(), "TempCompression");

            try
            {
                Directory.CreateDirectory(newFolder);

                var filesToCompress = new List<string>();

                foreach (var path in paths)
                {
                    // A file that fails to copy is logged and left out, and the zip is still built
                    // from the files that copied.
                    try
                    {
                        string tempFile = Path.Combine(newFolder, Path.GetFileName(path));

                        File.Copy(path, tempFile, true);

                        filesToCompress.Add(tempFile);
                    }
                    catch (Exception ex)
                    {
                        await _logger.Error(ex, nameof(SendAlgoLogs));
                    }
                }

                CompressionUtilities.CompressToZipFile(zipFilePath, filesToCompress);

                await _algosServicePackage
                    .EmailService.SendLogs(user.Email, subject, extraText, true, zipFilePath);

                // Updates a clone of the settings and writes it back through UpdateTo.
                var settings = _algosServicePackage.EngineSettingsService.GetEngineSettingsClone();
                settings.LogsLastSent = SWDateTime.UTCNow;
                _algosServicePackage.EngineSettingsService.UpdateTo(settings);

                _algoInfoBase.LogsSent = SWDateTime.UTCNow;
                _executionAlgoManager.AddAlgoToTemporaryHistoricalAlgosForPersistence(this);

                return new SendAlgoLogsFeedback(GetAlgoGuid(), GetAlgoInfo());
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(SendAlgoLogs));
                return new SendAlgoLogsFeedback(ex.Message);
            }
            finally
            {
                // Runs on success and on failure alike: the zip and the temp folder are deleted,
                // so the emailed zip is not left on disk.
                if (File.Exists(zipFilePath))
                {
                    File.Delete(zipFilePath);
                }
                if (Directory.Exists(newFolder))
                {
                    Directory.Delete(newFolder, true);
                }
            }
        }

        //IDisposable Implemenation
        public virtual void Dispose()
        {
            // Disposal stops the timers, flushes the event logger and drops every subscription,
            // then disposes the notification buffers in the background.
            _disposed = true;

            _timer?.Dispose();
            _timer = null;

            _dataCaptureAndFeedbackTimer?.Dispose();
            _dataCaptureAndFeedbackTimer = null;

            //Streams the write operations as a queue and will write everything to disk on Dispose
            //This does not have to be disposed individually. 
            //Doing so won't cause issues, but better to just dispose of the main logger
            _algoEventLogger?.Dispose();

            //Unregister events - should already be done but calling twice is ok.
            //ooverhead is acceptable for there for safety. 
            UnsubscribeFromPrivateDataIntheBackground(0);
            // true here, unlike the false used in the error path, which leaves buffers in place
            // for viewing logs later.
            StopPublicAndOnlineMonitorSubscriptions(true);

            //Clear the queue of orders to do at start of algo. 
            _tradeQueueForFirstTwoMinutes.Clear();

            // Not awaited, so Dispose returns before the buffers are disposed and the algo is
            // removed from the manager. Errors in this task are only logged.
            Task.Run(async () =>
            {
                try
                {
                    _algosServicePackage.BufferManager.DisposeOfBuffer(_logNotificationBuffer);
                    _algosServicePackage.BufferManager.DisposeOfBuffer(_infoNotificationBuffer);
                    _algosServicePackage.BufferManager.DisposeOfBuffer(_feedbackNotificationBuffer);
                    _algosServicePackage.BufferManager.DisposeOfBuffer(_orderDeltaNotificationBuffer);
                    _algosServicePackage.BufferManager.DisposeOfBuffer(_orderPlacementFeedbackNotificationBuffer);

                    //Remove from execution algo manager
                    await _executionAlgoManager.RemoveAlgo(this);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await _logger.Error(ex, nameof(Dispose));
                    }
                    catch (Exception) { }
                }
            });

            return;
        }
    }
}
