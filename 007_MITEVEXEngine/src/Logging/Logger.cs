/*
 * Central application logger that also serves as a Microsoft.Extensions.Logging logger. Each
 * public logging call builds an event and passes it to LogMessageBehindBuffer, directly until
 * InjectCircularDependencies has run and through a buffer afterwards. That method writes the
 * message through the log4net root logger configured from a per-OS file, can raise an offline app
 * feedback for errors, and for non-debug events fans the event out to subscribers, the OnLog event
 * and a 100-item history. The "Once" methods suppress repeats per level, and Log maps Microsoft
 * log levels onto the same calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using log4net;
using ConcurrentCollections;
using Microsoft.Extensions.Logging;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Logging
{
    public class Logger : MITEVEX.Models.Interfaces.ILogger, Microsoft.Extensions.Logging.ILogger
    {
        /// <summary>
        /// Root log4net logger; its appenders come from the XML file the constructor loads.
        /// </summary>
        private ILog _log = LogManager.GetLogger("root");

        private SWSingleActionBuffer<SWLogEvent>? _logBuffer;

        /// <summary>
        /// Minimum level accepted by Log; with the default Warning, Trace, Debug and Information
        /// calls from Microsoft-style callers are dropped.
        /// </summary>
        public LogLevel LogLevelForUsersOfMSLogger { get; set; } = LogLevel.Warning;

        public event EventHandler<SWLogEvent> OnLog;

        /// <summary>
        /// Time of the last offline feedback; starting it at construction time means no offline
        /// feedback is raised in the first minute.
        /// </summary>
        private DateTime _offlineAppFeedbackShown = SWDateTime.Now;

        private int _queueSize = 100;
        
        private ConcurrentQueue<SWLogEvent> _logQueue = new ConcurrentQueue<SWLogEvent>();
        private ConcurrentQueue<SWAppFeedback> _appFeedbackQueue = new ConcurrentQueue<SWAppFeedback>();
        
        private IBufferManager? _bufferManager;
        private OnlineMonitor? _onlineMonitor;
        private SWFunnel? _sWFunnel;
        
        private SWSingleActionBuffer<SWLogEvent> _logEventBuffer;
        
        /// <summary>
        /// Callbacks awaited one after another for each non-debug event; being a set, it holds the
        /// same delegate only once.
        /// </summary>
        private ConcurrentHashSet<Func<SWLogEvent, Task>> _logEventSubscribers = new ConcurrentHashSet<Func<SWLogEvent, Task>>();
        
        /// <summary>
        /// Routes from the public logging methods to LogMessageBehindBuffer, and from there to
        /// DispatchLogEvents; both start as direct calls and are replaced by buffered versions in
        /// InjectCircularDependencies.
        /// </summary>
        private Func<SWLogEvent, Task> EnqueueIfLogBufferExists;
        private Func<SWLogEvent, Task> EnqueueIfBehindMessageBufferExists;

        private ConcurrentHashSet<string> _uniqueDebugMessages = new ConcurrentHashSet<string>();
        private ConcurrentHashSet<string> _uniqueInfoMessages = new ConcurrentHashSet<string>();
        private ConcurrentHashSet<string> _uniqueWarningMessages = new ConcurrentHashSet<string>();
        private ConcurrentHashSet<string> _uniqueErrorMessages = new ConcurrentHashSet<string>();
        
        public Logger()
        {
            // load "log4net.config" for Windows, "log4net_mac.config" for Mac, or "log4net_linux.config" for Linux
            // we don't have to be so specific here, but if we ever need to change anything we can always update the configurations individually as we wish

            string log4netConfigFileName = "log4net.config";
            
            if (OperatingSystem.IsMacOS()) log4netConfigFileName = "log4net_mac.config";
            if (OperatingSystem.IsLinux()) log4netConfigFileName = "log4net_linux.config";
            
            // The file is looked up next to the application binaries, not in the working
            // directory.
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Path.Combine(AppContext.BaseDirectory, log4netConfigFileName)));
            
            // Until dependencies are injected, events go straight through without buffering, so
            // logging already works during startup.
            EnqueueIfBehindMessageBufferExists = async args => await DispatchLogEvents(args).ConfigureAwait(false);
            
            EnqueueIfLogBufferExists = async args => await LogMessageBehindBuffer(args).ConfigureAwait(false);
        }

        public void InjectCircularDependencies(IBufferManager bufferManager, OnlineMonitor onlineMonitor, SWFunnel sWFunnel)
        {
            _bufferManager = bufferManager;
            _onlineMonitor = onlineMonitor;
            _sWFunnel = sWFunnel;
            
            // Both buffers come from the injected manager; if bufferManager is null they stay null
            // and the delegates set below drop every event.
            _logEventBuffer = _bufferManager?.CreateAllItemsBuffer<SWLogEvent>(DispatchLogEvents, "Logger|LoggerEventsBuffer");
            _logBuffer = _bufferManager?.CreateAllItemsBuffer<SWLogEvent>(LogMessageBehindBuffer, "Logger|LoggerBuffer");
            
            // From here on each call queues its event instead of handling it on the caller's path.
            EnqueueIfLogBufferExists = async args =>
            {
                if (_logBuffer is not null)
                {
                    await _logBuffer.Enqueue(args).ConfigureAwait(false);
                }
            };
            
            EnqueueIfBehindMessageBufferExists = async args =>
            {
                if (_logEventBuffer is not null)
                {
                    await _logEventBuffer.Enqueue(args).ConfigureAwait(false);
                }
            };
        }

        public bool SubscribeToLogEvents(SWSubscribeType subscribe, Func<SWLogEvent, Task> callback)
        {
            // Returns false when subscribing a delegate already present, or unsubscribing one that
            // isn't there.
            if (subscribe == SWSubscribeType.Subscribe) return _logEventSubscribers.Add(callback);
            
            return _logEventSubscribers.TryRemove(callback);
        }
        
        /// <summary>
        /// Subscribers run in sequence, so one that throws stops the later ones for that event.
        /// </summary>
        private async Task DispatchLogEvents(SWLogEvent args)
        {
            foreach (var subscriber in _logEventSubscribers)
            {
                await subscriber.Invoke(args).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Handles one event: every level is written through log4net, but only non-debug events go
        /// on to subscribers, OnLog and the history. Any exception is caught here, so a failing
        /// step skips the steps after it for that event.
        /// </summary>
        private async Task LogMessageBehindBuffer(SWLogEvent args)
        {
            try
            {
                switch (args.LogLevel)
                {
                    case LoggerLevel.Debug:
                        _log?.Debug(args.Message);
                        break;
                    case LoggerLevel.Info:
                        
                        _log?.Info(args.Message);
                        break;
                    
                    case LoggerLevel.Warn:
                        _log?.Warn(args.Message);
                        break;
                    
                    case LoggerLevel.Error:
                        
                        _log?.Error(args.Message);
                        
                        // Error_UI messages start with "UI Error from", while both Error overloads
                        // start with "Error from", so only the latter can raise the offline
                        // feedback.
                        if (!args.Message.StartsWith("UI"))
                        {
                            // Both are only set by InjectCircularDependencies.
                            if (_onlineMonitor != null && _sWFunnel != null)
                            {
                                await LogOfflineWarningMessageOnErrorIfNecessary().ConfigureAwait(false);
                            }
                        }
                        break;
                    
                    default:
                        _log?.Debug($"Encountered unknown log level inside sandwich logger: {args.LogLevel}. Developers please look at this.");
                        break;
                }

                if (args.LogLevel != LoggerLevel.Debug)
                {
                    // Order per event: subscribers (directly or via the events buffer), then
                    // OnLog, then history.
                    await EnqueueIfBehindMessageBufferExists(args).ConfigureAwait(false);

                    OnLog?.Invoke(this, args);

                    EnqueueLogHistory(args);
                }
            }
            catch (Exception ex)
            {
                
            }
            
        }

        /// <summary>
        /// Keeps the newest 100 events; the 101st enqueue drops the oldest.
        /// </summary>
        private void EnqueueLogHistory(SWLogEvent logEventArgs)
        {
            _logQueue.Enqueue(logEventArgs);

            while (_logQueue.Count > _queueSize) _logQueue.TryDequeue(out _);
        }
        
        private void EnqueueFeedbackHistory(SWAppFeedback appFeedbackEventArgs)
        {
            _appFeedbackQueue.Enqueue(appFeedbackEventArgs);

            while (_appFeedbackQueue.Count > _queueSize) _appFeedbackQueue.TryDequeue(out _);
        }
        
        /// <summary>
        /// Returns copies, so later logging doesn't change the returned lists.
        /// </summary>
        public List<SWLogEvent> GetHistoricalLogEventArgs()
        {
            return _logQueue.ToList();
        }
        
        public List<SWAppFeedback> GetHistoricalAppFeedbackEventArgs()
        {
            return _appFeedbackQueue.ToList();
        }
        
        public async Task Debug(string message)
        {
            await EnqueueIfLogBufferExists(new SWLogEvent(message, LoggerLevel.Debug, ExchangeName.None)).ConfigureAwait(false);
        }
        
        public async Task Info(string message)
        {
            await EnqueueIfLogBufferExists(new SWLogEvent(message, LoggerLevel.Info, ExchangeName.None)).ConfigureAwait(false);
        }

        public async Task Warn(string message)
        {
            await EnqueueIfLogBufferExists(new SWLogEvent(message, LoggerLevel.Warn, ExchangeName.None)).ConfigureAwait(false);
        }

        public async Task Error(string message, [CallerMemberName] string callingMemberName = "")
        {
            // The compiler fills in the caller's member name, e.g. a call from Start with "x" logs
            // "Error from CallingMemberName (Start), Message: x".
            await EnqueueIfLogBufferExists(new SWLogEvent("Error from CallingMemberName (" + callingMemberName + "), Message: " + message, LoggerLevel.Error, ExchangeName.None)).ConfigureAwait(false);

        }
        
        public async Task Error(Exception exception, [CallerMemberName] string callingMemberName = "")
        {
            await EnqueueIfLogBufferExists(new SWLogEvent("Error from CallingMemberName (" + callingMemberName + "), ex.ToString: " + exception.ToString(), LoggerLevel.Error, ExchangeName.None)).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Appends the stack trace after the exception text, and the "UI" prefix keeps it from
        /// raising the offline feedback.
        /// </summary>
        public async Task Error_UI(Exception exception, [CallerMemberName] string callingMemberName = "")
        {
            await EnqueueIfLogBufferExists(new SWLogEvent("UI Error from CallingMemberName (" + callingMemberName + $"), ex.ToString: {exception.ToString()}, Stack: {exception.StackTrace}", LoggerLevel.Error, ExchangeName.None)).ConfigureAwait(false);
        }

        /// <summary>
        /// Raises at most one offline feedback per minute: with the last one at 10:00:00, an error
        /// at 10:00:30 shows nothing and one at 10:01:01 shows a new one.
        /// </summary>
        private async Task LogOfflineWarningMessageOnErrorIfNecessary()
        {
            if (_onlineMonitor != null)
            {
                if (!_onlineMonitor.OnlineAtLastCheck)
                {
                    if (SWDateTime.Now > _offlineAppFeedbackShown.AddMinutes(1))
                    {
                        _offlineAppFeedbackShown = SWDateTime.Now;
                        
                        SWAppFeedback fargs = new SWAppFeedback("Sandwich has encountered an error and the PC does not seem to be online. Please see whether you can stabilise internet connectivity. Error messages around this time are often related to connectivity issues.", LoggerLevel.Error, ExchangeName.None);

                        if (_sWFunnel != null)
                        {
                            await _sWFunnel.OnAppFeedback(fargs).ConfigureAwait(false);
                        }
                        
                        // just log it in case there is any API that is listening to the appfeedback and then checking the message history directly.
                        EnqueueFeedbackHistory(fargs);
                    }
                }
            }

        }

        /// <summary>
        /// Repeats are detected on the message text alone, ignoring o. The serialized object is
        /// appended right after the message with no separator, so "Fill" with an object serialising
        /// to S logs "FillS This message will be logged once only."; a failed serialization leaves
        /// it out.
        /// </summary>
        public async Task LogDebugMessageOnce(string message, object? o = null)
        {
            try
            {
                if (_uniqueDebugMessages.Contains(message)) return;

                _uniqueDebugMessages.Add(message);
                
                string logInfo = "";

                if (o is not null)
                {
                    try
                    {
                        logInfo = SWSerializer.Serialize(o);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
                
                await Debug(message + logInfo + " This message will be logged once only.").ConfigureAwait(false);
            }
            catch (Exception e)
            {
                
            }
        }
        
        /// <summary>
        /// Same as LogDebugMessageOnce at Info level, with its own set of seen messages.
        /// </summary>
        public async Task LogInfoMessageOnce(string message, object? o = null)
        {
            try
            {
                if (_uniqueInfoMessages.Contains(message)) return;

                _uniqueInfoMessages.Add(message);
                
                string logInfo = "";

                if (o is not null)
                {
                    try
                    {
                        logInfo = SWSerializer.Serialize(o);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
                
                await Info(message + logInfo + " This message will be logged once only.").ConfigureAwait(false);
            }
            catch (Exception e)
            {
                
            }
        }
        
        /// <summary>
        /// Same as LogDebugMessageOnce at Warn level, with its own set of seen messages.
        /// </summary>
        public async Task LogWarningMessageOnce(string message, object? o = null)
        {
            try
            {
                if (_uniqueWarningMessages.Contains(message)) return;

                _uniqueWarningMessages.Add(message);
                
                string logInfo = "";

                if (o is not null)
                {
                    try
                    {
                        logInfo = SWSerializer.Serialize(o);
                    }
                    catch (Exception e)
                    {
                        
                    }
                }
                
                await Warn(message + logInfo + " This message will be logged once only.").ConfigureAwait(false);
            }
            catch (Exception e)
            {
                
            }
        }
        
        /// <summary>
        /// Takes no object; the caller's member name is passed on so Error reports the original
        /// caller, not this method.
        /// </summary>
        public async Task LogErrorMessageOnce(string message, [CallerMemberName]
            string callingMemberName = "")
        {
            try
            {
                if (_uniqueErrorMessages.Contains(message)) return;

                _uniqueErrorMessages.Add(message);
                
                await Error(message + " This message will be logged once only.", callingMemberName).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                
            }
        }

        #region Microsoft.Extensions.Logging.ILogger
        /// <summary>
        /// The logging calls' tasks are not awaited, so Log returns before the event is handled.
        /// </summary>
        public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (logLevel < LogLevelForUsersOfMSLogger) return;
            
            switch (logLevel)
            {
                case Microsoft.Extensions.Logging.LogLevel.Trace:
                    Debug(formatter(state, exception));
                    break;
                
                case Microsoft.Extensions.Logging.LogLevel.Debug:
                    Debug(formatter(state, exception));
                    break;
                
                case Microsoft.Extensions.Logging.LogLevel.Information:
                    Info(formatter(state, exception));
                    break;

                case Microsoft.Extensions.Logging.LogLevel.Warning:
                    Warn(formatter(state, exception));
                    break;
                
                case Microsoft.Extensions.Logging.LogLevel.Error:

                    // An exception takes precedence: the formatted message is dropped and only the
                    // exception text is logged.
                    if (exception is not null)
                    {
                        Error(exception);
                    }
                    else
                    {
                        Error(formatter(state, exception));
                    }
                    
                    break;
                
                // Critical has no level of its own and is logged as Error.
                case Microsoft.Extensions.Logging.LogLevel.Critical:
                    
                    if (exception is not null)
                    {
                        Error(exception);
                    }
                    else
                    {
                        Error(formatter(state, exception));
                    }
                    break;
                
                case Microsoft.Extensions.Logging.LogLevel.None:
                    // do nothing - don't want to break callers by throwing exceptions here.
                    break;
                
                default:
                    // Only values outside the LogLevel enum reach here.
                    throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
            }
        }

        /// <summary>
        /// Filtering happens in Log through LogLevelForUsersOfMSLogger instead.
        /// </summary>
        public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
        {
            // logging is always enabled (yes, this method name is confusing)
            return true;
        }

        /// <summary>
        /// Scopes are not supported; callers get null and the state is ignored.
        /// </summary>
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull
        {
            return null;
        }
        #endregion
    }
}
