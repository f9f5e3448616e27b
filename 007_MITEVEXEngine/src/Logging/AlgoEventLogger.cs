/*
 * Persists algo events as one text line per entry, in a file under the execution-algo cache
 * folder, by overriding the base logger's hooks that format an AlgoLogEntryDTO into a line and
 * parse a line back. A line reads date - [thread id] - event type - message, so the two overrides
 * must change together for lines to round-trip. Each parsed entry is tagged with the algo guid
 * given to the constructor, not with anything read from the line.
 */
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;

namespace MITEVEX.Engine.Logging
{
    public class AlgoEventLogger : FilePerProcessLogger<AlgoLogEntryDTO>, IFilePerProcessLogger<AlgoLogEntryDTO>
    {
        string _algoGuid { get; set; }

        public AlgoEventLogger(string logFileName, string algoGuid, ILogger logger, IBufferManager bufferManager)
                    : base(bufferManager, logger, Path.Combine(FilePathService.GetExecutionAlgoCacheFolder(), logFileName), logFileName, true)
        {
            _algoGuid = algoGuid;
        }

        protected override AlgoLogEntryDTO ConstructLogItemPoco(string logLine)
        {
            // The message itself may contain ' - ', so only the first three parts are parsed here
            // and the message is recovered below from the whole line.
            string[] parts = logLine.Split(" - ");

            if (parts.Count() < 4)
            {
                throw new ArgumentException(logLine + " does not contain at least 4 parts split by ' - '");
            }

            if (!DateTime.TryParseExact(parts[0], dateFormat, null, System.Globalization.DateTimeStyles.AssumeLocal, out DateTime dateTimeUTC))
            {
                throw new ArgumentException(logLine + " does not start with a date");
            }

            if (!int.TryParse(parts[1].Replace("[", "").Replace("]", ""), out int threadId))
            {
                throw new ArgumentException(logLine + " does not contain a valid threadId");
            }

            if (!Enum.TryParse(parts[2], out AlgoEventType logLevel))
            {
                throw new ArgumentException(logLine + " does not contain a valid AlgoEventType");
            }

            // Rebuilds the prefix from the parsed values and strips it, which only matches when
            // re-formatting gives back the stored text exactly, e.g. '[7]' for thread 7.
            string message = logLine.Replace($"{dateTimeUTC.ToString(dateFormat)} - [{threadId}] - {logLevel} - ", "");

            return new AlgoLogEntryDTO(dateTimeUTC, logLevel, message, _algoGuid);
        }

        protected override string CreateLogLine(AlgoLogEntryDTO logItem)
        {
            // The thread id written is that of the thread formatting the line; parsing checks it
            // is an integer but does not keep it.
            return $"{logItem.DateTimeUTC.ToString(dateFormat)} - [{Thread.CurrentThread.ManagedThreadId}] - {logItem.AlgoEventType} - {logItem.Entry}";
        }
        /// <summary>
        /// No in-memory copy of algo entries is kept.
        /// </summary>
        protected override void InternalEnqueue(AlgoLogEntryDTO logEventArgs)
        {

        }
    }
}
