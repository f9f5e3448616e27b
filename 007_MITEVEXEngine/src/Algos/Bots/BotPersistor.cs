/*
 * Keeps bot state on disk in the bot persistence folder. There is one JSON index that maps each
 * bot guid to its overview, plus one JSON file per bot named from its construction date, name and
 * guid. Construction starts a background load of the index, and each method that reads or changes
 * the index awaits that load first. After loading, a self-re-arming timer runs a pass about every
 * 5 seconds. Each pass rewrites changed bots, trims old archived entries and deletes any file in
 * the folder that no index entry accounts for. One semaphore guards the load; the other serializes
 * every index mutation and write.
 */
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Utilities.FilePathService;
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Security;

namespace MITEVEX.Engine.Algos.Bots
{
    public class BotPersistor
    {
        readonly BotFather _botFather;
        readonly ILogger _logger;
        bool _initialized;
        Timer? _persistenceTimer;
        /// <summary>
        /// Guards the one-time load together with _initialized, so that concurrent first callers
        /// load the index only once.
        /// </summary>
        readonly SemaphoreSlim _creationSemaphore = new(1, 1);
        /// <summary>
        /// Held by the timer pass and by the mark-archived, delete and insert-or-update calls, so
        /// the index and its files are never written by two of them at once.
        /// </summary>
        readonly SemaphoreSlim _singleUserSemaphore = new(1, 1);


        /// <summary>
        /// Keyed by bot guid and replaced wholesale when the index file is loaded, which is why it
        /// is not readonly.
        /// </summary>
        SWConcDictionary<Guid, BotOverviewDTO> _botOverViewIndex = [];
        /// <summary>
        /// Only the newest archived entries by CreatedUTC, up to this count, survive each timer
        /// pass.
        /// </summary>
        int _numberOfArchivedBotsToKeep = 50;
        /// <summary>
        /// Held only in memory, so a file whose deletion threw is skipped by every later pass until
        /// the process restarts.
        /// </summary>
        ConcurrentCollections.ConcurrentHashSet<string> _failedFiles = [];

        public BotPersistor(ILogger logger, BotFather botFather)
        {
            _botFather = botFather;
            _logger = logger;
            // Fire-and-forget: the constructor returns before the index is loaded, and callers
            // rely on InitializeIfNecesary to wait for it.
            InitializeAsync();
        }

        private void InitializeAsync()
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    await InitializeIfNecesary();
                }
                catch (Exception ex)
                {
                    // A failing logger is swallowed so that nothing escapes the detached task.
                    try { await _logger.Error(ex); } catch(Exception ex2) { }
                }
            });
        }

        /// <summary>
        /// Double-checked: the first test skips the semaphore once loaded, and the second, after
        /// waiting, stops a caller that queued behind the one doing the load.
        /// </summary>
        private async Task InitializeIfNecesary()
        {
            if (_initialized)
            {
                return;
            }

            try
            {
                await _creationSemaphore.WaitAsync();

                if (_initialized)
                {
                    return;
                }

                var botOverViewIndexFileNameAndPath = GetBotOverViewIndexFileNameAndPath();
                if (!File.Exists(botOverViewIndexFileNameAndPath))
                {
                    // An empty index file is created, so the index stays empty and the next write
                    // fills the file.
                    File.Create(botOverViewIndexFileNameAndPath).Dispose();
                }
                else
                {
                    var fileContents = await File.ReadAllTextAsync(botOverViewIndexFileNameAndPath);
                    if (string.IsNullOrEmpty(fileContents))
                    {
                        _botOverViewIndex = new();
                    }
                    else
                    {
                        // A null deserialization result falls back to an empty index rather than
                        // leaving a null field.
                        _botOverViewIndex = SWSerializer.Deserialize<SWConcDictionary<Guid, BotOverviewDTO>>(fileContents) ?? new();
                    }
                }

                // The timer is created unscheduled and fired once after 50 ms; each tick re-arms
                // it in its finally block, so passes never overlap.
                _persistenceTimer = new Timer(PersistenceTimer_Tick);
                _persistenceTimer.Change(50, Timeout.Infinite);

                _initialized = true;
            }
            catch (Exception ex)
            {
                // The load is treated as done with an empty index, so callers are not blocked; the
                // next index write overwrites whatever was in the file.
                _botOverViewIndex = new();
                _initialized = true;
                await _logger.Error($"There was an exception when loading the {GetBotOverViewIndexFileName()} file. The contents are lost and will be overwritten on the next update. ex.ToString(): {ex.ToString()}");
            }
            finally
            {
                _creationSemaphore.Release();
            }
        }

        /// <summary>
        /// This is async void because it is a timer callback, so every exception has to be caught
        /// here or it would escape the callback.
        /// </summary>
        async void PersistenceTimer_Tick(object? state)
        {            
            try
            {
                var start = SWDateTime.UTCNow;

                await UpdatePersistedBots();

                if (SWDateTime.UTCNow - start > new TimeSpan(0, 1, 0))
                {
                    await _logger.Warn("The process of saving Bots to disk is taking a very long time. Please archive and delete completed / unused algos and free up resources on your PC.");
                }
            }
            catch (Exception ex)
            {
                try { await _logger.Error(ex); } catch(Exception ex2) { }
            }
            finally
            {
                // The next pass is scheduled 5 seconds after this one ends, not after it starts,
                // so a slow pass only delays the next one.
                _persistenceTimer?.Change(5000, Timeout.Infinite); // 5 sec
            }
        }

        private async Task UpdatePersistedBots()
        {
            try
            {
                await _singleUserSemaphore.WaitAsync();

                // Dictonary contains new bot overviews. We will write a dictionary at the end if we change one of the entries, so that previously persisted bots remain persisted in the dictionary.
                bool writeDictionaryAfterwards = false; 

                // The overview and serialized form are rebuilt for every session bot on every
                // pass, and the hash comparison below decides whether anything is written.
                foreach (var bot in _botFather.GetSessionBots()) // Includes all bots (active, inactive, archived) that have been started or initialized during this session
                {
                    // String.GetHashCode is randomized per process in .NET, so this value is
                    // compared with SerialisedHash values that may have been loaded from the index
                    // file written by an earlier run.
                    var overview = bot.GetBotOverviewExHash();
                    var serialized = bot.GetSerialisedBotToPersist();

                    // https://stackoverflow.com/questions/36845430/persistent-hashcode-for-strings
                    var hash = serialized.GetDeterministicHashCode();

                    bool persist = false;

                    // A bot with an empty guid is logged and skipped, so it is never written by
                    // this pass.
                    if (overview.BotInfo.BotGuid == Guid.Empty)
                    {
                        await _logger.Warn("Please investigate why this bot has an empty guid!");
                    }
                    else
                    {
                        // Only bots already in the index are rewritten here; a session bot without
                        // an entry leaves persist false and gets into the index through AddBot or
                        // ArchiveBot.
                        if (_botOverViewIndex.TryGetValue(overview.BotInfo.BotGuid, out var previousOverview))
                        {
                            // Don't duplicate work
                            if (hash == previousOverview.SerialisedHash && previousOverview.BotInfo.InfoDateTimeUTC == overview.BotInfo.InfoDateTimeUTC)
                            {
                                continue;
                            }

                            // Either a changed hash or a changed InfoDateTimeUTC alone is enough
                            // to rewrite the bot file and the index.
                            persist = true;
                            writeDictionaryAfterwards = true;
                            // The fresh overview is given the hash before it replaces the old
                            // entry, so the next pass can skip this bot if nothing changes.
                            overview.SerialisedHash = hash;
                            _botOverViewIndex[overview.BotInfo.BotGuid] = overview;
                        }
 
                        if (persist)
                        {
                            await WriteSerialisedBotToFile(overview.BotInfo.ConstructedUTC, overview.BotInfo.BotName, overview.BotInfo.BotGuid, serialized);
                        }

                        serialized = string.Empty;
                    }
                }

                // Archived bots - Cleanup
                if (_botOverViewIndex.Values.Where(x => x.BotInfo.DisplayState == MITEVEX.Models.EngineModels.Algos.Bots.BotDisplayState.Archived).Count() > _numberOfArchivedBotsToKeep)
                {
                    // Example: with 53 archived entries and 50 kept, they are sorted newest
                    // CreatedUTC first, 50 are skipped and the 3 oldest are removed. These
                    // removals do not set writeDictionaryAfterwards.
                    var overviewsToDelete = _botOverViewIndex.Values.Where(x => x.BotInfo.DisplayState == MITEVEX.Models.EngineModels.Algos.Bots.BotDisplayState.Archived).OrderByDescending(x => x.BotInfo.CreatedUTC).Skip(_numberOfArchivedBotsToKeep).ToList();
                    
                    foreach (var overview in overviewsToDelete)
                    {
                        if (_botOverViewIndex.TryRemove(overview.BotInfo.BotGuid, out _))
                        {
                            // BotFather is told only when this call actually removed the entry.
                            await _botFather.ArchivedBotDeletedDuringBotPersistorCleanup(overview.BotInfo.BotGuid);
                        }
                    }
                }

                if (writeDictionaryAfterwards)
                {
                    await WriteBotOverViewIndexToFile();
                }

                // Every file in the folder starts as a deletion candidate, except the index file.
                var directory = FilePathService.GetBotPersistenceFolder();
                var filesAllSet = Directory.GetFiles(directory).ToHashSet();
                filesAllSet.Remove(GetBotOverViewIndexFileNameAndPath());

                // The expected .json and .log paths of each remaining entry are struck off.
                // Whatever is left, including files of entries trimmed or deleted above, gets
                // removed below. The match is an exact string comparison against paths built by
                // GetIndividualBaseFileNameAndPath.
                foreach (var overview in _botOverViewIndex.Values)
                {
                    var expectedFileName = GetSerializedBotFileNameAndPath(overview.BotInfo.ConstructedUTC, overview.BotInfo.BotName, overview.BotInfo.BotGuid);
                    filesAllSet.Remove(expectedFileName);

                    var expectedLogFileName = GetIndividualBotLogFileNameAndPath(overview.BotInfo.ConstructedUTC, overview.BotInfo.BotName, overview.BotInfo.BotGuid);
                    filesAllSet.Remove(expectedLogFileName);
                }

                foreach (var file in filesAllSet)
                {
                    try
                    {
                        // Files that failed before are not retried.
                        if (File.Exists(file) && !_failedFiles.Contains(file))
                        {
                            File.Delete(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Maybe a security exception, UAC, non-ASCII chars
                        // Rare - might as well catch all exceptions
                        // We will probably never know why it failed / what user did to make it happen
                        // Simply pass
                        // If we want to try again, we can restart the engine
                        await _logger.Warn($"Failed to clean up old file: {file}. Error: {ex.Message}");
                        _failedFiles.Add(file);
                    }
                }
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        /// <summary>
        /// This returns a new list, but it holds the same overview objects as the index.
        /// </summary>
        internal async Task<List<BotOverviewDTO>> GetPersistedBotOverviews()
        {
            await InitializeIfNecesary();
            return new List<BotOverviewDTO>(_botOverViewIndex.Values);
        }

        internal async Task AddBot(Bot bot)
        {
            await InsertOrUpdateBot(bot);
        }

        internal async Task ArchiveBot(Bot bot)
        {
            await InsertOrUpdateBot(bot);
        }
        /// <summary>
        /// Changes the indexed overview in place and rewrites the index; an unknown guid writes
        /// nothing. The state is forced to FinishedRunning unless it is already FinishedRunning or
        /// Stopped.
        /// </summary>
        internal async Task MarkPersistedBotAsArchived(BotInfoDTO botInfo)
        {
            await InitializeIfNecesary();

            await _singleUserSemaphore.WaitAsync();

            try
            {
                _ = _botOverViewIndex.TryGetValue(botInfo.BotGuid, out var overview);

                if (overview is not null)
                {
                    overview.BotInfo.DisplayState = MITEVEX.Models.EngineModels.Algos.Bots.BotDisplayState.Archived;
                    if (overview.BotInfo.State != MITEVEX.Models.EngineModels.Algos.Bots.BotState.FinishedRunning && overview.BotInfo.State != MITEVEX.Models.EngineModels.Algos.Bots.BotState.Stopped)
                    {
                        overview.BotInfo.State = MITEVEX.Models.EngineModels.Algos.Bots.BotState.FinishedRunning;
                    }

                    await WriteBotOverViewIndexToFile();
                }
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        /// <summary>
        /// The index is rewritten even if the guid was absent. The bot's .json and .log files stay
        /// on disk until the next timer pass deletes them as unaccounted for.
        /// </summary>
        internal async Task DeleteBot(Guid botGuid)
        {
            await InitializeIfNecesary();

            await _singleUserSemaphore.WaitAsync();

            try
            {
                _ = _botOverViewIndex.TryRemove(botGuid, out var _);
                await WriteBotOverViewIndexToFile();
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        /// <summary>
        /// Unlike the timer pass, this adds new guids and writes unconditionally. It stores the
        /// overview without assigning SerialisedHash, so unless the overview already carries one,
        /// the next pass sees a mismatch and writes the bot again.
        /// </summary>
        async Task InsertOrUpdateBot(Bot bot)
        {
            await InitializeIfNecesary();

            await _singleUserSemaphore.WaitAsync();

            try
            {
                var botOverview = bot.GetBotOverviewExHash();
                var serializedBot = bot.GetSerialisedBotToPersist();

                _botOverViewIndex[botOverview.BotInfo.BotGuid] = botOverview;
                // The index is written before the bot file.
                await WriteBotOverViewIndexToFile();

                await WriteSerialisedBotToFile(botOverview.BotInfo.ConstructedUTC, botOverview.BotInfo.BotName, botOverview.BotInfo.BotGuid, serializedBot);

                return;
            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        /// <summary>
        /// Does not wait for initialization and reads only the bot file, so a missing file surfaces
        /// as the exception File.ReadAllTextAsync throws.
        /// </summary>
        internal async Task<string> GetSerialisedBotFromFile(DateTime constructedUTC, MITEVEX.Models.EngineModels.Algos.Bots.BotName botName, Guid guid)
        {
            var serializedBot = await File.ReadAllTextAsync(GetSerializedBotFileNameAndPath(constructedUTC, botName, guid));
            return serializedBot;
        }

        private async Task WriteSerialisedBotToFile(DateTime constructedUTC, MITEVEX.Models.EngineModels.Algos.Bots.BotName botName, Guid guid, string serializedBot)
        {
            // Replaces the whole file on each call.
            await File.WriteAllTextAsync(GetSerializedBotFileNameAndPath(constructedUTC, botName, guid), serializedBot);
        }

        private async Task WriteBotOverViewIndexToFile()
        {
            // Serializes the live dictionary, so every entry in memory at this point, including
            // in-place edits, goes to disk.
            var serialized = SWSerializer.Serialize(_botOverViewIndex);
            await File.WriteAllTextAsync(GetBotOverViewIndexFileNameAndPath(), serialized);
        }

        private string GetBotOverViewIndexFileNameAndPath()
        {
            var botOverViewIndexFileNameAndPath = Path.Combine(FilePathService.GetBotPersistenceFolder(), GetBotOverViewIndexFileName());
            return botOverViewIndexFileNameAndPath;
        }

        private string GetBotOverViewIndexFileName()
        {
            return "BotOverViewIndex.json";
        }

        private static string GetSerializedBotFileNameAndPath(DateTime constructedUTC, MITEVEX.Models.EngineModels.Algos.Bots.BotName botName, Guid guid)
        {
            var fileName = $"{GetIndividualBaseFileNameAndPath(constructedUTC, botName, guid)}.json";
            return fileName;
        }

        /// <summary>
        /// Cleanup keeps this .log path for every indexed bot, so log files survive exactly as long
        /// as their bot's index entry.
        /// </summary>
        internal static string GetIndividualBotLogFileNameAndPath(DateTime constructedUTC, MITEVEX.Models.EngineModels.Algos.Bots.BotName botName, Guid guid)
        {
            var fileName = $"{GetIndividualBaseFileNameAndPath(constructedUTC, botName, guid)}.log";
            return fileName;
        }

        private static string GetIndividualBaseFileNameAndPath(DateTime constructedUTC, MITEVEX.Models.EngineModels.Algos.Bots.BotName botName, Guid guid)
        {
            // Produces an eight-digit construction date, the bot name and the guid joined by " -
            // "; the .json and .log paths differ only by extension.
            var coreFileName = $"{constructedUTC.ToString("yyyyMMdd")} - {botName} - {guid}";
            var filePath = Path.Combine(FilePathService.GetBotPersistenceFolder(), coreFileName);
            return filePath;
        }
    }
}
