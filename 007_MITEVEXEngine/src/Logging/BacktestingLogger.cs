/*
 * Collects warnings and errors in memory during a backtest instead of writing them anywhere,
 * implementing ILogger with most members doing nothing. Warn and both Error overloads append a
 * BacktestingLogEntry to one queue, and the two Once methods filter repeats through hash sets
 * keyed on message text before calling Warn or Error. GetLogEntries returns a copy of everything
 * recorded, while debug, info, UI errors and history queries record nothing.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Logging
{
    public class BacktestingLogger : ILogger
    {
        /// <summary>
        /// Insertion-ordered record of warning and error entries; the code here only adds to it and
        /// never clears it.
        /// </summary>
        private Queue<BacktestingLogEntry> _logs = new Queue<BacktestingLogEntry>();
        /// <summary>
        /// Texts already logged by the Once methods; warnings and errors are tracked apart, so one
        /// text can appear once as each.
        /// </summary>
        private ConcurrentHashSet<string> _uniqueWarningMessages = new ConcurrentHashSet<string>();
        private ConcurrentHashSet<string> _uniqueErrorMessages = new ConcurrentHashSet<string>();

#pragma warning disable 67
        public event EventHandler<SWLogEvent> OnLog;
#pragma warning restore 67

        /// <summary>
        /// No history is kept, so both history getters return a new empty list.
        /// </summary>
        public List<SWLogEvent> GetHistoricalLogEventArgs()
        {
            return new List<SWLogEvent>();
        }

        public List<SWAppFeedback> GetHistoricalAppFeedbackEventArgs()
        {
            return new List<SWAppFeedback>();
        }

        public Task Debug(string message)
        {
            return Task.CompletedTask;
        }

        public Task Info(string message)
        {
            return Task.CompletedTask;
        }

        public Task Warn(string message)
        {
            _logs.Enqueue(new BacktestingLogEntry() { LoggerLevel = MITEVEX.Models.Logging.LoggerLevel.Warn, Message = message });
            return Task.CompletedTask;
        }

        /// <summary>
        /// CallerMemberName fills the caller unless it is passed explicitly, as LogErrorMessageOnce
        /// does to keep the original caller.
        /// </summary>
        public Task Error(string message, [CallerMemberName] string callingMemberName = "")
        {
            _logs.Enqueue(new BacktestingLogEntry() { LoggerLevel = MITEVEX.Models.Logging.LoggerLevel.Error, Message = "Error from CallingMemberName (" + callingMemberName + "), Message: " + message });
            return Task.CompletedTask;
        }

        public Task Error(Exception exception, [CallerMemberName] string callingMemberName = "")
        {
            // A null exception still records an entry, with an empty detail after the prefix.
            _logs.Enqueue(new BacktestingLogEntry() { LoggerLevel = MITEVEX.Models.Logging.LoggerLevel.Error, Message = $"Error from CallingMemberName ({callingMemberName}), ex.ToString: {exception?.ToString()}" });
            return Task.CompletedTask;
        }

        public Task Error_UI(Exception exception, [CallerMemberName] string callingMemberName = "")
        {
            return Task.CompletedTask;
        }

        public Task LogDebugMessageOnce(string message, object o = null)
        {
            return Task.CompletedTask;
        }

        public Task LogInfoMessageOnce(string message, object o = null)
        {
            return Task.CompletedTask;
        }


        /// <summary>
        /// Only the message text is the key, so a later call with the same text but a different
        /// object is dropped. A serialization failure leaves the detail empty, and any other
        /// failure is swallowed so this method does not throw.
        /// </summary>
        public Task LogWarningMessageOnce(string message, object o = null)
        {
            try
            {
                if (_uniqueWarningMessages.Contains(message))
                {
                    return Task.CompletedTask;
                }
                else
                {
                    _uniqueWarningMessages.Add(message);
                    string additionalDetail = "";

                    if (o != null)
                    {
                        try
                        {
                            additionalDetail = SWSerializer.Serialize(o);
                        }
                        catch (Exception) { }
                    }

                    Warn(message + additionalDetail + " This message will be logged once only.");
                    return Task.CompletedTask;
                }
            }
            catch (Exception)
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Forwards callingMemberName so the stored entry names the member that called this method
        /// rather than this method itself.
        /// </summary>
        public Task LogErrorMessageOnce(string message, [CallerMemberName] string callingMemberName = "")
        {
            try
            {
                if (_uniqueErrorMessages.Contains(message))
                {
                    return Task.CompletedTask;
                }
                else
                {
                    _uniqueErrorMessages.Add(message);
                    Error(message + " This message will be logged once only.", callingMemberName);
                    return Task.CompletedTask;
                }
            }
            catch (Exception)
            {
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Returns a copy, so later logging does not change a list a caller already holds.
        /// </summary>
        public List<BacktestingLogEntry> GetLogEntries()
        {
            return _logs.ToList();
        }

        /// <summary>
        /// Backtests offer no log subscription, so any call throws.
        /// </summary>
        public bool SubscribeToLogEvents(SWSubscribeType subscribe, Func<SWLogEvent, Task> callback)
        {
            throw new NotSupportedException();
        }
    }

    public class BacktestingLogEntry
    {
        public MITEVEX.Models.Logging.LoggerLevel LoggerLevel { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "LoggerLevel " + LoggerLevel.ToString() + ", message " + Message + ". ";
        }
    }
}
