/*
 * Writes and reads automation log entries for one log file in the automations folder, and keeps up
 * to 100 recent entries of each worker kind in memory. CreateLogLine turns an entry into a ' - '
 * separated line whose bracketed fields are type, source guid and thread id, and condition entries
 * carry two more bracketed fields for the last value and whether the condition was met.
 * ConstructLogItemPoco reverses this, choosing the concrete record from the type field.
 * InternalEnqueue routes each entry to the queue for its type, and the Recent properties hand out
 * copies of those queues.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace MITEVEX.Engine.Logging
{
    public class AutomationLogger : FilePerProcessLogger<AutomationLogItemBase>, IAutomationLogger, IFilePerProcessLogger<AutomationLogItemBase>
    {
        /// <summary>
        /// Each read builds a new list snapshot, so callers can enumerate it while other threads
        /// keep enqueuing.
        /// </summary>
        public List<AutomationWorkerLogItem> RecentAutomationWorkerLogs => _recentAutomationWorkerLogs.ToList();
        public List<AutomationConditionLogItem> RecentConditionWorkerLogs => _recentConditionWorkerLogs.ToList();
        public List<AutomationActionLogItem> RecentActionWorkerLogs => _recentActionWorkerLogs.ToList();
        public List<AutomationNotificationLogItem> RecentNotificationWorkerLogs => _recentNotificationWorkerLogs.ToList();

        /// <summary>
        /// One bounded queue per worker kind, filled only through InternalEnqueue and
        /// EnqueuAndShorten.
        /// </summary>
        private ConcurrentQueue<AutomationWorkerLogItem> _recentAutomationWorkerLogs = new ConcurrentQueue<AutomationWorkerLogItem>();
        private ConcurrentQueue<AutomationConditionLogItem> _recentConditionWorkerLogs = new ConcurrentQueue<AutomationConditionLogItem>();
        private ConcurrentQueue<AutomationActionLogItem> _recentActionWorkerLogs = new ConcurrentQueue<AutomationActionLogItem>();
        private ConcurrentQueue<AutomationNotificationLogItem> _recentNotificationWorkerLogs = new ConcurrentQueue<AutomationNotificationLogItem>();


        public AutomationLogger(string logFileName, IBufferManager bufferManager, ILogger logger)
            : base(bufferManager, logger, Path.Combine(FilePathService.GetAutomationsFolder(), logFileName), logFileName, true)
        {

        }

        protected override AutomationLogItemBase ConstructLogItemPoco(string logLine)
        {
            // A plain line has at least six parts: date, [type], [guid], [thread], level and
            // message; a message containing ' - ' adds further parts, which is why only a lower
            // bound is checked.
            string[] parts = logLine.Split(" - ");

            if (parts.Count() < 6)
            {
                throw new ArgumentException(logLine + " does not contain at least 6 parts split by ' - '");
            }

            if (!DateTime.TryParseExact(parts[0], dateFormat, null, System.Globalization.DateTimeStyles.AssumeLocal, out DateTime dateTimeUTC))
            {
                throw new ArgumentException(logLine + " does not start with a date");
            }

            // The type is parsed first because it decides which record the switch below builds.
            string type_as_string = parts[1].Replace("[", "").Replace("]", "");
            if (!Enum.TryParse(type_as_string, out AutomationLogType type))
            {
                throw new Exception("Cannot parse " + type_as_string + " to enum AutomationLogType");
            }

            if (!Guid.TryParse(parts[2].Replace("[", "").Replace("]", ""), out Guid loggedFrom))
            {
                throw new ArgumentException(logLine + " does not contain a valid Guid ID");
            }

            if (!int.TryParse(parts[3].Replace("[", "").Replace("]", ""), out int threadId))
            {
                throw new ArgumentException(logLine + " does not contain a valid threadId");
            }

            if (!Enum.TryParse(parts[4], out AutomationLogLevel logLevel))
            {
                throw new ArgumentException(logLine + " does not contain a valid AlgoEventType");
            }

            // For worker, action and notification entries the rebuilt prefix is stripped from the
            // whole line to recover the message, and a with-expression copies the record with the
            // parsed time set as LogEntryUtc.
            switch (type)
            {
                case AutomationLogType.AutomationWorker:
                    AutomationWorkerLogItem autoWorkItem = new AutomationWorkerLogItem(logLine.Replace($"{dateTimeUTC.ToString(dateFormat)} - [{type}] - [{loggedFrom}] - [{threadId}] - {logLevel} - ", ""), logLevel, loggedFrom);
                    autoWorkItem = autoWorkItem with { LogEntryUtc = dateTimeUTC };
                    return autoWorkItem;

                case AutomationLogType.ConditionWorker:
                    return CreateAutomationConditionLogItem(logLine, type, loggedFrom, dateTimeUTC, threadId, logLevel, parts);

                case AutomationLogType.ActionWorker:
                    AutomationActionLogItem autoActionItem = new AutomationActionLogItem(logLine.Replace($"{dateTimeUTC.ToString(dateFormat)} - [{type}] - [{loggedFrom}] - [{threadId}] - {logLevel} - ", ""), logLevel, loggedFrom);
                    autoActionItem = autoActionItem with { LogEntryUtc = dateTimeUTC };
                    return autoActionItem;

                case AutomationLogType.NotificationWorker:
                    AutomationNotificationLogItem notifItem = new AutomationNotificationLogItem(logLine.Replace($"{dateTimeUTC.ToString(dateFormat)} - [{type}] - [{loggedFrom}] - [{threadId}] - {logLevel} - ", ""), logLevel, loggedFrom);
                    notifItem = notifItem with { LogEntryUtc = dateTimeUTC };
                    return notifItem;

                // Reached for any AutomationLogType value outside the four handled cases, so such
                // lines are rejected rather than returned.
                default: throw new Exception("Unknown AutomationLogItem: " + type_as_string);
            }
        }

        /// <summary>
        /// Condition lines need eight parts. For example, a line whose sixth and seventh parts are
        /// '[42.5]' and '[True]' followed by ' - crossed' yields lastConditionValue '42.5',
        /// conditionMet true and message 'crossed'.
        /// </summary>
        private AutomationConditionLogItem CreateAutomationConditionLogItem(string logLine, AutomationLogType type, Guid loggedFrom, DateTime dateTimeUTC, int threadId, AutomationLogLevel logLevel, string[] items)
        {
            if (items.Count() < 8)
            {
                throw new ArgumentException(logLine + " does not contain at least 8 parts split by ' - '");
            }

            string lastConditionValue = items[5].TrimStart('[').TrimEnd(']');
            // A value that does not parse as a bool is read as false instead of rejecting the
            // line.
            bool.TryParse(items[6].Replace("[", "").Replace("]", ""), out bool conditionMet);

            // The prefix must be rebuilt with the same bracketed fields CreateLogLine writes, or
            // the strip finds no match and the whole line becomes the message.
            string message = logLine.Replace($"{dateTimeUTC.ToString(dateFormat)} - [{type}] - [{loggedFrom}] - [{threadId}] - {logLevel} - [{lastConditionValue}] - [{conditionMet}] - ", "");

            AutomationConditionLogItem conditionLogItem = new AutomationConditionLogItem(conditionMet, lastConditionValue, message, logLevel, loggedFrom);
            conditionLogItem = conditionLogItem with { LogEntryUtc = dateTimeUTC };
            return conditionLogItem;
        }

        protected override string CreateLogLine(AutomationLogItemBase logItem)
        {
            // Worker, action and notification entries share one layout; only condition entries add
            // the two bracketed fields that CreateAutomationConditionLogItem reads back.
            if (logItem is AutomationWorkerLogItem workerLogItem)
            {
                return $"{logItem.LogEntryUtc.ToString(dateFormat)} - [{logItem.AutomationLogType}] - [{logItem.LoggedFrom}] - [{Thread.CurrentThread.ManagedThreadId}] - {logItem.LogLevel} - {logItem.Message}";
            }
            else if (logItem is AutomationConditionLogItem conditionLogItem)
            {
                return $"{logItem.LogEntryUtc.ToString(dateFormat)} - [{logItem.AutomationLogType}] - [{logItem.LoggedFrom}] - [{Thread.CurrentThread.ManagedThreadId}] - {logItem.LogLevel} - [{conditionLogItem.LastConditionValue}] - [{conditionLogItem.ConditionWasMet}] - {logItem.Message}";
            }
            else if (logItem is AutomationActionLogItem)
            {
                return $"{logItem.LogEntryUtc.ToString(dateFormat)} - [{logItem.AutomationLogType}] - [{logItem.LoggedFrom}] - [{Thread.CurrentThread.ManagedThreadId}] - {logItem.LogLevel} - {logItem.Message}";
            }
            else if (logItem is AutomationNotificationLogItem)
            {
                return $"{logItem.LogEntryUtc.ToString(dateFormat)} - [{logItem.AutomationLogType}] - [{logItem.LoggedFrom}] - [{Thread.CurrentThread.ManagedThreadId}] - {logItem.LogLevel} - {logItem.Message}";
            }

            // Any other subclass of AutomationLogItemBase has no line layout and is refused.
            throw new Exception("Unknown AutomationLogItem: " + logItem.AutomationLogType);
        }

        /// <summary>
        /// Throws when an entry's AutomationLogType disagrees with its runtime class, so each queue
        /// holds only its own record type; a type outside the four known values is dropped without
        /// error.
        /// </summary>
        protected override void InternalEnqueue(AutomationLogItemBase logEventArgs)
        {
            switch (logEventArgs.AutomationLogType)
            {
                case AutomationLogType.AutomationWorker:
                    if (logEventArgs is not AutomationWorkerLogItem)
                    {
                        throw new ArgumentException($"Cannot enqueue type {logEventArgs.GetType()} in queue of AutomationWorkerLogItem");
                    }
                    EnqueuAndShorten<AutomationWorkerLogItem>(_recentAutomationWorkerLogs, (AutomationWorkerLogItem)logEventArgs);
                    break;

                case AutomationLogType.ConditionWorker:
                    if (logEventArgs is not AutomationConditionLogItem)
                    {
                        throw new ArgumentException($"Cannot enqueue type {logEventArgs.GetType()} in queue of AutomationConditionLogItem");
                    }
                    EnqueuAndShorten<AutomationConditionLogItem>(_recentConditionWorkerLogs, (AutomationConditionLogItem)logEventArgs);
                    break;

                case AutomationLogType.ActionWorker:
                    if (logEventArgs is not AutomationActionLogItem)
                    {
                        throw new ArgumentException($"Cannot enqueue type {logEventArgs.GetType()} in queue of AutomationActionLogItem");
                    }
                    EnqueuAndShorten<AutomationActionLogItem>(_recentActionWorkerLogs, (AutomationActionLogItem)logEventArgs);
                    break;

                case AutomationLogType.NotificationWorker:
                    if (logEventArgs is not AutomationNotificationLogItem)
                    {
                        throw new ArgumentException($"Cannot enqueue type {logEventArgs.GetType()} in queue of AutomationNotificationLogItem");
                    }
                    EnqueuAndShorten<AutomationNotificationLogItem>(_recentNotificationWorkerLogs, (AutomationNotificationLogItem)logEventArgs);
                    break;

                default: return;
            }
        }

        /// <summary>
        /// Adds the item, then drops the oldest until no more than 100 remain; with 101 entries a
        /// single TryDequeue brings the queue back to 100.
        /// </summary>
        void EnqueuAndShorten<T>(ConcurrentQueue<T> queue, T item)
        {
            queue.Enqueue(item);
            while (queue.Count > 100)
            {
                queue.TryDequeue(out var _);
            }
        }
    }
}
