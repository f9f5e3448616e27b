/*
 * Keeps an in-memory dictionary of algo overviews keyed by algo Guid, loaded lazily on first use
 * and mirrored either to disk or to remote servers. On the client side the dictionary is filled
 * from every healthy server over HTTP, and full algos are fetched from the server tied to their
 * API key. Otherwise it is read from one JSON index file, with one JSON file per algo in the same
 * folder. UpdateCachedAlgos folds the manager's live session algos into the dictionary by
 * comparing serialized hashes, writes changed files, trims archived entries and deletes folder
 * files that no entry maps to. One semaphore serializes loading and another serializes reading or
 * rewriting entries.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Engine.Settings;

namespace MITEVEX.Engine.Algos.Execution
{
    public class ExecutionAlgoCache
    {
        private readonly ExecutionAlgoManager _executionAlgoManager;
        private readonly SubWay _subWay;
        private ILogger _logger;
        private bool _initialized = false;

        /// <summary>
        /// Guards InitializeIfNecessary so that concurrent first calls load the dictionary only
        /// once.
        /// </summary>
        private SemaphoreSlim _singleCreationSemaphore = new(1, 1);
        /// <summary>
        /// Serializes GetHistoricalAlgo and UpdateCachedAlgos; SemaphoreSlim is not reentrant, so
        /// code holding it must not call either of them.
        /// </summary>
        private SemaphoreSlim _singleUserSemaphore = new(1, 1);

        /// <summary>
        /// Replaced as a whole when the index file is read or when loading fails.
        /// </summary>
        private SWConcDictionary<Guid, AlgoOverview> _algoCache = new();
        /// <summary>
        /// Upper bound on archived entries kept after each UpdateCachedAlgos pass; non-archived
        /// entries are never trimmed.
        /// </summary>
        private int _numberOfArchivedAlgosToCache = 50;
        private HashSet<Guid> _historicalAlgosThatFailedToRetrieve = new();


        public ExecutionAlgoCache(ILogger logger, SubWay subWay, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
        {
            _executionAlgoManager = executionAlgoManager;
            _subWay = subWay;
            _logger = logger;            
        }

        /// <summary>
        /// _initialized is set only on success, so after a failure every later caller attempts the
        /// load again.
        /// </summary>
        private async Task InitializeIfNecessary()
        {
            try
            {
                await _singleCreationSemaphore.WaitAsync();
                // Checked inside the semaphore, so a caller that waited behind a successful load
                // returns without reloading.
                if (_initialized)
                    return;

                // On the client side the disk file is not read; the dictionary becomes the union
                // of what each healthy server reports.
                if (EngineStatics.ClientSide)
                {
                    var httpRequestorList = _subWay.GetHttpRequestorForAllHealthyServers();

                    var tasks = new List<Task<List<AlgoOverview>>>();
                    foreach (var httpRequestor in httpRequestorList)
                    {
                        tasks.Add(httpRequestor.GetCachedAlgos());
                    }
                    // If any server fails, the exception reaches the catch below. The cache is
                    // then left empty and not marked initialized, so the load is retried later.
                    await Task.WhenAll(tasks).WithAggregatedExceptions();

                    // Duplicate Guids across servers keep the first entry in requestor order,
                    // because TryAdd does not overwrite.
                    foreach (var result in tasks.SelectMany(t => t.Result).ToList())
                    {
                        _algoCache.TryAdd(result.Info.AlgoGuid, result);
                    }

                    _initialized = true;
                    return;
                }

                var file = GetExecutionAlgoCacheFileNameAndPath();
                if (File.Exists(file) == false)
                {
                    // Seeds the index file from the in-memory dictionary, so the next load reads
                    // the file instead of creating it.
                    var serialisedCache = SWSerializer.Serialize<SWConcDictionary<Guid, AlgoOverview>>(_algoCache);
                    await File.WriteAllTextAsync(file, serialisedCache);
                }
                else
                {
                    var algosJson = await File.ReadAllTextAsync(file);
                    // A read or parse failure goes to the catch.
                    _algoCache = SWSerializer.Deserialize<SWConcDictionary<Guid, AlgoOverview>>(algosJson);
                }

                _initialized = true;
            }
            catch (Exception ex)
            {
                // Leaving the cache uninitialized lets a later call retry the load, and updates
                // are skipped until it succeeds.
                _algoCache = new();//just ignore the contents and go with what is in memory.
                await _logger.Error("There was an exception when loading the ExecutionAlgoCache File. The load will be retried on the next call. ex.ToString():"+ex.ToString(), nameof(InitializeIfNecessary));
            }
            finally 
            {
                _singleCreationSemaphore.Release();
            }
        }

        internal async Task<List<AlgoOverview>> GetCachedAlgos()
        {
            await InitializeIfNecessary();
            // Returns a new list, so callers can enumerate it while the dictionary keeps changing.
            return new List<AlgoOverview>(_algoCache.Select(y => y.Value));
        }

        /// <summary>
        /// Returns null when the Guid is unknown, the file is missing or deserialization fails.
        /// When a known entry yields null without an exception, that entry is evicted.
        /// </summary>
        internal async Task<ISessionAlgo> GetHistoricalAlgo(Guid algoGuid)
        {
            await InitializeIfNecessary();
            ISessionAlgo? historicAlgo = null;
            try
            {
                await _singleUserSemaphore.WaitAsync();
                if (_algoCache.TryGetValue(algoGuid, out var liteCachedAlgo))
                {
                    string serialisedAlgo = string.Empty;
                    if (EngineStatics.ClientSide)
                    {
                        var apiKeyUniqueId = liteCachedAlgo.Info.ApiKeyUniqueId;
                        serialisedAlgo = await _subWay.GetHttpRequestorForApiKey(apiKeyUniqueId).GetHistoricalAlgo(algoGuid);
                    }
                    else
                    {
                        var individualAlgoFile = GetIndividualAlgoJsonFileNameAndPath(liteCachedAlgo.Info.CreatedUTC.GetValueOrDefault(), liteCachedAlgo.Info.SymbolSW, liteCachedAlgo.Info.AlgoName, liteCachedAlgo.Info.AlgoGuid);
                        // When the file is missing, the empty string is still passed on, and
                        // TryInstantiateAlgoFromFileContents decides the outcome.
                        if (File.Exists(individualAlgoFile))
                        {
                            serialisedAlgo = File.ReadAllText(individualAlgoFile);
                        }
                    }

                    historicAlgo = await GetHistoricAlgoFromSerialisedFileContents(liteCachedAlgo.Info.AlgoName, liteCachedAlgo.Info.ApiKeyUniqueId, serialisedAlgo);
                }
            }
            catch(Exception ex)
            {
                await _logger.Error($"Failed to get historic algo for {algoGuid}. ex.ToString(): " + ex.ToString(), nameof(GetHistoricalAlgo));
                // Returns before the eviction below, so an exception leaves the entry in the
                // cache.
                return historicAlgo;
            }
            finally
            {
                _singleUserSemaphore.Release();
            }

            // Runs after the finally has released _singleUserSemaphore; UpdateCachedAlgos waits on
            // it, so calling it while still holding the semaphore would block forever.
            if (historicAlgo == null)
            {
                _historicalAlgosThatFailedToRetrieve.Add(algoGuid);
                //clean up the cache if necessary.
                if (_algoCache.TryRemove(algoGuid, out var pathToIndivualFile))
                {
                    // The forced rewrite drops the entry from the index file, and its cleanup then
                    // deletes the algo's .json and .log files because no entry maps to them any
                    // more.
                    await UpdateCachedAlgos(true);
                }
            }    
           
            return historicAlgo;
        }

        /// <summary>
        /// Returns false when the reloaded copy serializes to the same hash as the in-memory algo;
        /// otherwise it writes the algo's file and returns true. The reload goes through
        /// GetHistoricalAlgo, so it takes _singleUserSemaphore and may evict an unreadable entry.
        /// </summary>
        internal async Task<bool> PersistIndividualAlgoFileIfNecessaryAndUpdateAlgoCache(ISessionAlgo algoInMemory)
        {
            var serialisedAlgo = algoInMemory.GetSerialisedAlgoToPersist();
            var hash = serialisedAlgo.GetDeterministicHashCode();

            var liteCachedHash = 0;
            // A null result here may have already removed the entry from the cache, in which case
            // the TryRemove below finds nothing.
            var cachedAlgo = await GetHistoricalAlgo(algoInMemory.GetAlgoGuid());
            if (cachedAlgo != null)
            {
                var serialisedCachedAlgo = cachedAlgo.GetSerialisedAlgoToPersist();
                liteCachedHash = serialisedCachedAlgo.GetDeterministicHashCode();

                if (hash == liteCachedHash)
                {
                    //The algo matches what we have in cache, no need to do persist changes.
                    return false;
                }
            }

            var algoInfo = algoInMemory.GetAlgoInfo();
            var file = GetIndividualAlgoJsonFileNameAndPath(algoInfo.CreatedUTC.GetValueOrDefault(), algoInfo.SymbolSW, algoInfo.AlgoName, algoInfo.AlgoGuid);
            await File.WriteAllTextAsync(file, serialisedAlgo);
            
            // Replaces the overview only for an entry that already exists; new algos enter the
            // dictionary through UpdateCachedAlgos.
            if (_algoCache.TryRemove(algoInfo.AlgoGuid, out var pathToIndivualFile))
            {
                _algoCache.TryAdd(algoInfo.AlgoGuid, new AlgoOverview(algoInMemory));
            }

            return true;
        }

        /// <summary>
        /// Merges live session algos into the dictionary and then syncs the folder on disk.
        /// forceDictionaryOverwrite rewrites the index file even when no hash changed, which
        /// callers use after editing or removing entries directly.
        /// </summary>
        internal async Task UpdateCachedAlgos(bool forceDictionaryOverwrite = false)
        {
            await InitializeIfNecessary();
            // After a failed load the dictionary is empty, so continuing would treat every algo
            // file not held by a live session as stale and delete it below.
            if (_initialized == false)
                return;

            try
            {
                await _singleUserSemaphore.WaitAsync();

                //Update the cached algos in memory
                bool writeDictionaryAfterwards = false;
                var sessionAlgos = _executionAlgoManager.GetSessionAlgos();
                foreach (var algo in sessionAlgos)
                {
                    var serialisedAlgo = algo.GetSerialisedAlgoToPersist();
                    // The hash of the serialized text is the change test: if it equals the stored
                    // SerialisedHash, there is nothing to write for this algo.
                    var hash = serialisedAlgo.GetDeterministicHashCode();
                    var algoInfo = algo.GetAlgoInfo();
                    var cachedHashesHaveUpdated = false;

                    // Unknown Guid: a new overview carrying the hash is added.
                    if(_algoCache.TryGetValue(algoInfo.AlgoGuid, out var cachedLiteAlgo) == false)
                    {
                        cachedHashesHaveUpdated = true;
                        writeDictionaryAfterwards = true;
                        var liteAlgo = new AlgoOverview(algo);
                        liteAlgo.SerialisedHash = hash;
                        _algoCache.TryAdd(algoInfo.AlgoGuid, liteAlgo);
                    }
                    else
                    {
                        if (cachedLiteAlgo.SerialisedHash == hash)
                        {
                            continue; //The algo matches what we have in cache, no need to do persist changes.
                        }
                        // Changed hash: the overview is replaced by a fresh one built from the
                        // live algo.
                        cachedHashesHaveUpdated = true;
                        writeDictionaryAfterwards = true;
                        var liteAlgo = new AlgoOverview(algo);
                        liteAlgo.SerialisedHash = hash;
                        _algoCache[liteAlgo.Info.AlgoGuid] = liteAlgo;
                    }
                  
                    //Update the individual file on disk if necessary
                    if (EngineStatics.ClientSide == false && cachedHashesHaveUpdated)
                    {
                        var file = GetIndividualAlgoJsonFileNameAndPath(algoInfo.CreatedUTC.GetValueOrDefault(), algoInfo.SymbolSW, algoInfo.AlgoName, algoInfo.AlgoGuid);
                        await File.WriteAllTextAsync(file, serialisedAlgo);
                    }

                    serialisedAlgo = string.Empty;
                }

                //Remove any excess archived algos 
                if (_algoCache.Values.Where(x => x.IsArchived).Count() > _numberOfArchivedAlgosToCache)
                {
                    var algosToRemove = _algoCache.Values.Where(x => x.IsArchived).OrderByDescending(x => x.Info.InfoDateTimeUTC).Skip(_numberOfArchivedAlgosToCache).ToList();
                    foreach (var algoToRemove in algosToRemove)
                    {
                        _algoCache.TryRemove(algoToRemove.Info.AlgoGuid, out var removed);
                    }
                }

                //Get an updated list of all files
                var allFiles = Directory.GetFiles(FilePathService.GetExecutionAlgoCacheFolder()).ToHashSet();

                // Runs before the index file is rewritten and before any deletion, so the copies
                // hold the earlier contents.
                BackupFilesIfNecessary(allFiles);

                if (EngineStatics.ClientSide == false && (writeDictionaryAfterwards | forceDictionaryOverwrite))
                {
                    //Write the algo cache list file
                    var serialisedAlgoCache = SWSerializer.Serialize<SWConcDictionary<Guid, AlgoOverview>>(_algoCache);
                    await File.WriteAllTextAsync(GetExecutionAlgoCacheFileNameAndPath(), serialisedAlgoCache);
                }

                //Now clean up any old files
                allFiles.Remove(GetExecutionAlgoCacheFileNameAndPath());

                //Remove all the algos from the list first.
                foreach (var cacheLiteAlgo in _algoCache.Values)
                {
                    // Entries without Info cannot be mapped to file names, so their files stay in
                    // the set and are deleted below. When such entries exist,
                    // BackupFilesIfNecessary has already copied the folder.
                    if (cacheLiteAlgo.Info == null)
                        continue;

                    // Without CreatedUTC the default date prefix is used, matching how the files
                    // were written.
                    var file = GetIndividualAlgoJsonFileNameAndPath(cacheLiteAlgo.Info.CreatedUTC.GetValueOrDefault(), cacheLiteAlgo.Info.SymbolSW, cacheLiteAlgo.Info.AlgoName, cacheLiteAlgo.Info.AlgoGuid);
                    // Matching is by exact path string, so only names built the same way as when
                    // the file was written are spared.
                    allFiles.Remove(file);
                    var log = GetIndividualAlgoLogFileNameAndPath(cacheLiteAlgo.Info.CreatedUTC.GetValueOrDefault(), cacheLiteAlgo.Info.SymbolSW, cacheLiteAlgo.Info.AlgoName, cacheLiteAlgo.Info.AlgoGuid);
                    allFiles.Remove(log);
                }
                
                //Now we're left with files that relate to old algos. Delete them.
                foreach (var file in allFiles)
                {
                    //delete the file 
                    try
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed deletion is logged and the loop continues with the remaining
                        // files.
                        await _logger.LogWarningMessageOnce($"Failed to clean up old file: {file}. Error: {ex.Message}", null);
                    }
                }

            }
            finally
            {
                _singleUserSemaphore.Release();
            }
        }

        //Back up the files before we mutate them.
        private void BackupFilesIfNecessary(HashSet<string> files)
        {
            // Backs up only when some entry lacks Info. That is the case where the cleanup in
            // UpdateCachedAlgos deletes files that no entry can be mapped to.
            if (_algoCache.Values.Any(a => a.Info == null))
            {
                var backupFolder = GetExecutionAlgoCacheBackupFolderPath();
                Directory.CreateDirectory(backupFolder);

                foreach (var file in files)
                {
                    var destinationFilePath = Path.Combine(backupFolder, Path.GetFileName(file));
                    // Any file whose name ends with the index file name is copied under the plain
                    // index name.
                    if (file.EndsWith(GetExecutionAlgoCacheFileName()))
                    {
                        destinationFilePath = Path.Combine(backupFolder, GetExecutionAlgoCacheFileName());
                    }

                    // An existing backup is never overwritten, so the first copy taken of each
                    // name is the one kept.
                    if (!File.Exists(destinationFilePath))
                    {
                        File.Copy(file, destinationFilePath, false);
                    }
                }
            }
        }

        /// <summary>
        /// Skips InitializeIfNecessary, so before a successful load the dictionary is empty, the
        /// lookup fails and the note is dropped. Otherwise it edits the cached overview's params in
        /// place and forces an index rewrite.
        /// </summary>
        internal async Task UpdateCachedAlgosNotes(Guid algoGuid, string newNote)
        {
            if(_algoCache.TryGetValue(algoGuid, out var liteAlgo))
            {
                liteAlgo.Params.Notes = newNote;
                await UpdateCachedAlgos(true);
            }
        }

        /// <summary>
        /// Removes the entry only when it is archived, forcing an index rewrite whose cleanup
        /// deletes its files. It returns the found overview, archived or not, or a placeholder
        /// holding only the Guid when none exists.
        /// </summary>
        internal async Task<AlgoOverview> RemoveArchivedAlgoFromCache(Guid algoGuid) 
        {
            await InitializeIfNecessary();

            if(_algoCache.TryGetValue(algoGuid, out var sendThisAlgo) && sendThisAlgo.IsArchived)
            {
                if(_algoCache.TryRemove(algoGuid, out var removed))
                 await UpdateCachedAlgos(true);
            }

            return sendThisAlgo ?? new AlgoOverview {  Info = new()
            {
                AlgoGuid = algoGuid,
            }};
        }


        /// <summary>
        /// A failed instantiation is logged as a warning and yields null, which GetHistoricalAlgo
        /// treats as a retrieval failure.
        /// </summary>
        private async Task<ISessionAlgo> GetHistoricAlgoFromSerialisedFileContents(ExecutionAlgoName executionAlgoName, string apiKeyUniqueId, string fileContents)
        {
            var (succeeded, historicAlgo, executionAlgoParams) = await _executionAlgoManager.ExecutionAlgoHelper.TryInstantiateAlgoFromFileContents(executionAlgoName, fileContents, apiKeyUniqueId);
            if (succeeded == false || historicAlgo == null)
            {
                await _logger.Warn($"ExecutionAlgoCache does not know how to deserialize an algo of type {executionAlgoName}. Please log a feature request and ask a developer to look at this.");
            }

            return historicAlgo;
        }

        /// <summary>
        /// Flips the display state in place and forces a rewrite. If more than 50 entries are
        /// archived and this one's InfoDateTimeUTC is not among the 50 newest, the cap in
        /// UpdateCachedAlgos drops it in that same pass.
        /// </summary>
        internal async Task MarkCachedAlgoAsArchived(Guid algoGuid)
        {
            await InitializeIfNecessary();
            if (_algoCache.TryGetValue(algoGuid, out var liteAlgo) && liteAlgo.IsArchived == false)
            {
                liteAlgo.Info.DisplayState = AlgorithmDisplayState.Archived;
                await this.UpdateCachedAlgos(true);
            }
        }

        public string GetExecutionAlgoCacheFileNameAndPath()
        {
            return Path.Combine(FilePathService.GetExecutionAlgoCacheFolder(), GetExecutionAlgoCacheFileName());
        }

        public string GetExecutionAlgoCacheBackupFolderPath()
        {
            // The backup folder sits inside the cache folder, which the non-recursive listing in
            // UpdateCachedAlgos skips.
            return Path.Combine(FilePathService.GetExecutionAlgoCacheFolder(), "Backup");
        }

        private string GetExecutionAlgoCacheFileName()
        {
            return $"ExecutionAlgoCache.json";
        }

        private static string GetIndividualAlgoJsonFileNameAndPath(DateTime createdUTC, string symbolSW, ExecutionAlgoName algoName, Guid algoGuid)
        {
            // The .json and .log names share one base name, which the cleanup in UpdateCachedAlgos
            // relies on to keep both files for each cached entry.
            return GetIndividualBaseFileNameAndPath(createdUTC, symbolSW, algoName, algoGuid) + ".json";
        }

        internal static string GetIndividualAlgoLogFileNameAndPath(DateTime createdUTC, string symbolSW, ExecutionAlgoName algoName, Guid algoGuid)
        {
            return GetIndividualBaseFileNameAndPath(createdUTC, symbolSW, algoName, algoGuid) + ".log";
        }

        private static string GetIndividualBaseFileNameAndPath(DateTime createdUTC, string symbolSW, ExecutionAlgoName algoName, Guid algoGuid)
        {
            // The base name joins the creation date as yyyyMMdd, the symbol, the algo name and the
            // Guid with " - ", so the same inputs always give the same path.
            var fileName = $"{createdUTC.ToString("yyyyMMdd")} - {symbolSW} - {algoName} - {algoGuid.ToString()}";
            return Path.Combine(FilePathService.GetExecutionAlgoCacheFolder(), fileName);
        }
    }
}
