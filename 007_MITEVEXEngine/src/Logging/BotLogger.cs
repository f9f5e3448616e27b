/*
 * Persists bot log entries as one line each, in a file under the bot persistence folder, by
 * overriding the base logger's hooks that turn a BotLogEntryDTO into 'date - [thread id] - entry
 * type - text' and back. Parsed entries are tagged with the bot guid from the constructor, not
 * with anything read from the line.
 */
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace MITEVEX.Engine.Logging
{
    public class BotLogger : FilePerProcessLogger<BotLogEntryDTO>, IFilePerProcessLogger<BotLogEntryDTO>
    {
        string _botGuid { get; set; }

        public BotLogger(string logFileName, string botGuid, IBufferManager bufferManager, ILogger logger)
            : base(bufferManager, logger, Path.Combine(FilePathService.GetBotPersistenceFolder(), logFileName), logFileName, true)
        {
            _botGuid = botGuid;
        }

        protected override BotLogEntryDTO ConstructLogItemPoco(string logLine)
        {
            // The text may itself contain ' - ', so only the first three parts are parsed and the
            // text is recovered below by stripping the rebuilt prefix.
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

            if (!Enum.TryParse(parts[2], out BotLogEntryType botLogEntryType))
            {
                throw new ArgumentException(logLine + " does not contain a valid BotLogEntryType");
            }

            // The strip matches only when re-formatting the parsed date, thread and type gives
            // back the stored prefix exactly.
            string entry = logLine.Replace($"{dateTimeUTC.ToString(dateFormat)} - [{threadId}] - {botLogEntryType} - ", "");

            return new BotLogEntryDTO(dateTimeUTC, botLogEntryType, entry, _botGuid);
        }

        protected override string CreateLogLine(BotLogEntryDTO logItem)
        {
            // The thread written is the one formatting the line; parsing checks it is an integer
            // but does not keep it.
            return $"{logItem.DateTimeUTC.ToString(dateFormat)} - [{Thread.CurrentThread.ManagedThreadId}] - {logItem.BotLogEntryType} - {logItem.Entry}";
        }

        /// <summary>
        /// No in-memory copy of bot entries is kept.
        /// </summary>
        protected override void InternalEnqueue(BotLogEntryDTO logEventArgs)
        {

        }
    }
}
