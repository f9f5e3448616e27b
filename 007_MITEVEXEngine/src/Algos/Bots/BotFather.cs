/*
 * Keeps the set of bots running in this session, stores them through a BotPersistor, and tells
 * subscribers when the displayed and archived lists change. InstantiateBot builds a bot.
 * AddBotToSession adds it to the session and watches its info changes through BotOverviewChanged.
 * ArchiveBot takes a bot out of the session or out of persistence and moves it to the archive.
 * Each change becomes a BotsChangedDTO that NotifyBotsChanged puts in a buffer, and the buffer's
 * handler passes it to every subscribed callback. A new subscriber first gets a snapshot that
 * merges session bots with the persisted displayed and archived overviews.
 */
using System.Threading.Tasks;

using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;

using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Bots;

using MITEVEX.Core.Utilities;
using MITEVEX.Utilities.Buffers;

using ConcurrentCollections;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.Algos.Bots.Spreader;

namespace MITEVEX.Engine.Algos.Bots
{
    public class BotFather : IBotFather
    {
        /// <summary>
        /// Running bots keyed by bot guid. ArchiveBot removes entries from here, BotOverviewChanged
        /// ignores guids missing from here, and TryGetPersistedBot refuses guids found here.
        /// </summary>
        private SWConcDictionary<Guid, Bot> _sessionBots = new SWConcDictionary<Guid, Bot>();

        private readonly BotServicePackage _botServicePackage;

        private SWSingleActionBuffer<BotsChangedDTO> _botsChangedBuffer;
        private ILogger _logger;
        private readonly SubWay _subWay;
        private readonly BotPersistor _botPersistor;
        /// <summary>
        /// Callbacks that receive each change. Because this is a set, subscribing the same delegate
        /// twice makes Add return false, so the second subscribe gets no snapshot.
        /// </summary>
        private ConcurrentHashSet<Func<BotsChangedDTO, Task>> _botsChangedSubscribers = new ConcurrentHashSet<Func<BotsChangedDTO, Task>>();

        public BotFather(BotServicePackage botsServicePackage)
        {
            _botServicePackage = botsServicePackage;
            _logger = botsServicePackage.Logger;
            _subWay = botsServicePackage.SubWay;
            _botPersistor = new BotPersistor(_logger, this);
            // NotifyBotsChanged only enqueues, and the buffer later calls
            // NotifyBotsChangedBehindBuffer with the queued item. Publishers therefore never call
            // subscribers directly.
            _botsChangedBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<BotsChangedDTO>(NotifyBotsChangedBehindBuffer, "BotFather|BotsChanged");
        }

        /// <summary>
        /// Only BotName.Spreader is handled, and any other name returns (null, null). The returned
        /// parameters are a new default SpreaderBotParametersDTO. The bot is not added to the
        /// session here.
        /// </summary>
        public async Task<(IBot bot, BotParametersDTO prms)> InstantiateBot(BotName botName, string apiKeyUniqueId = null)
        {
            switch (botName)
            {
                case BotName.Spreader:

                    SpreaderBotParametersDTO spreaderParams = new SpreaderBotParametersDTO();
                    if (EngineStatics.ClientSide)
                    {
                        // On a client-side engine the bot needs a socket and an HTTP requestor
                        // bound to one loaded API key, so a missing key throws before anything is
                        // built.
                        if (string.IsNullOrEmpty(apiKeyUniqueId))
                        {
                            throw new Exception("apiKeyUniqueId is required for client-side bot instantiation. The bot must be associated with a loaded API key.");
                        }
                        
                        ClientSideBotBosSocket botBosSocket = await _subWay.GetBotBosSocketForApiKey(apiKeyUniqueId);
                        NewDelhiHttpRequestor newDelhiHttpRequestor = _subWay.GetHttpRequestorForApiKey(apiKeyUniqueId);
                        ClientSideSpreaderBot spreader = new ClientSideSpreaderBot(_logger, new SWClock(), _botServicePackage, newDelhiHttpRequestor, botBosSocket, this);
                        // Init is awaited so the caller gets a client-side bot that is ready. The
                        // server-side SpreaderBot below gets no Init call here.
                        await spreader.Init();
                        return (spreader, spreaderParams);
                    }
                    else
                    {
                        SpreaderBot spreader = new SpreaderBot(_logger, new SWClock(), _botServicePackage, this);
                        return (spreader, spreaderParams);
                    }
            }

            return (null, null);
        }

        /// <summary>
        /// Only useful on a ClientSide Engine
        /// </summary>
        public async Task<bool> SubscribeToBotsChanged(SWSubscribeType subscribe, Func<BotsChangedDTO, Task> callback)
        {
            bool success = false;
            if (subscribe == SWSubscribeType.Subscribe)
            {
                // The snapshot is built and sent only when the callback was actually added. It
                // goes to this one callback directly, not through the buffer.
                success = _botsChangedSubscribers.Add(callback);
                if (success)
                {
                    BotsChangedDTO botsChanged = new BotsChangedDTO();
                    botsChanged.DisplayAdded = await GetDisplayedBotOverviewsForStartup();
                    botsChanged.ArchiveAdded = await GetArchivedBotOverviewsForStartup();
                    await callback(botsChanged);
                }
            }
            else
            {
                // Returns false when the callback was not subscribed.
                success = _botsChangedSubscribers.TryRemove(callback);
            }

            return success;
        }

        private Task NotifyBotsChanged(BotsChangedDTO botsChanged)
        {
            return _botsChangedBuffer.Enqueue(botsChanged);
        }

        private async Task NotifyBotsChangedBehindBuffer(BotsChangedDTO botsChanged)
        {
            // Subscribers are awaited one after another. If one throws, the later subscribers do
            // not get that item.
            foreach (var subscriber in _botsChangedSubscribers)
            {
                await subscriber(botsChanged);
            }
        }

        /// <summary>
        /// Need to take running bots and archived bots and include running bots in the archived bots displayed.
        /// </summary>
        private async Task<List<BotOverviewDTO>> GetDisplayedBotOverviewsForStartup()
        {
            // Keyed by guid so a bot that is both running and persisted appears only once. Its
            // live overview, added first, wins over the stored one.
            Dictionary<Guid, BotOverviewDTO> displayedBots = new Dictionary<Guid, BotOverviewDTO>();
            //add all running bots first
            foreach (var bot in _sessionBots.Values)
            {
                displayedBots.Add(bot.GetBotGuid(), bot.GetBotOverviewExHash());

            }

            // Only persisted overviews marked Displayed are merged, and those whose guid is
            // already in the session are skipped.
            foreach (var overview in (await _botPersistor.GetPersistedBotOverviews()).Where(x => x.BotInfo.DisplayState == BotDisplayState.Displayed).ToList())
            {
                if (!displayedBots.ContainsKey(overview.BotInfo.BotGuid))
                {
                    displayedBots.Add(overview.BotInfo.BotGuid, overview);
                }
            }

            return displayedBots.Values.ToList();
        }

        private async Task<List<BotOverviewDTO>> GetArchivedBotOverviewsForStartup()
        {
            // Unlike the displayed list, this does not check the session, so the persisted
            // Archived state is taken as it stands.
            return (await _botPersistor.GetPersistedBotOverviews()).Where(x => x.BotInfo.DisplayState == BotDisplayState.Archived).ToList();
        }

        public bool TryGetSessionBot(Guid botGuid, out IBot bot)
        {
            Bot tempBot;
            // On a miss the out value is null and the method returns false.
            bool hasBot = _sessionBots.TryGetValue(botGuid, out tempBot);

            if (hasBot)
            {
                bot = tempBot;
                return hasBot;
            }
            else
            {
                bot = null;
                return hasBot;
            }
        }

        public async Task StopAllBots()
        {
            // Works on a copied list. Every bot gets Stop(Manually) at the same time, and all the
            // tasks are awaited together. Stopped bots stay in the session.
            List<Bot> sessionBots = GetSessionBots();
            List<Task> archiveCommands = new List<Task>();

            foreach (Bot b in sessionBots)
            {
                archiveCommands.Add(b.Stop(BotStopReason.Manually));
            }

            await Task.WhenAll(archiveCommands).WithAggregatedExceptions();
        }

        public async Task ArchiveBot(BotInfoDTO botInfo)
        {
            BotOverviewDTO oldBotOverview;
            Bot bot;
            // A bot in the session is archived live. Otherwise only its persisted record is
            // changed.
            if (_sessionBots.TryGetValue(botInfo.BotGuid, out bot))
            {
                var isArchived = await bot.Archive();
                // A failed Archive throws before the bot is removed from the session, so it stays
                // there and keeps running.
                if (!isArchived)
                {
                    throw new Exception("There was a problem trying to archive bot with Guid: " + botInfo.BotGuid.ToString());
                }
                Bot removedBot;
                if (!_sessionBots.TryRemove(bot.GetBotGuid(), out removedBot))
                {
                    throw new Exception("There was a problem to archive bot with Guid: " + botInfo.BotGuid.ToString() + ". Problem removing from internal collection.");
                }

                // The overview is read before Dispose because the same object is published below
                // as both DisplayRemoved and ArchiveAdded.
                oldBotOverview = bot.GetBotOverviewExHash();
                await bot.SubscribeToBotInfoNotifications(SWSubscribeType.UnSubscribe, BotOverviewChanged);
                await _botPersistor.ArchiveBot(bot);

                bot.Dispose();
            }
            else
            {
                // The bot is not in the session, so it must exist in persistence or archiving
                // fails.
                var overviews = await _botPersistor.GetPersistedBotOverviews();
                oldBotOverview = overviews.Where(x => x.BotInfo.BotGuid == botInfo.BotGuid).FirstOrDefault();
                if (oldBotOverview == null)
                {
                    throw new Exception("There was a problem recalling the bot with Guid: " + botInfo.BotGuid.ToString() + " from persistence.");
                }

                await _botPersistor.MarkPersistedBotAsArchived(botInfo);
                // Read again after marking so the overview published below comes from the updated
                // persisted data.
                overviews = await _botPersistor.GetPersistedBotOverviews();
                oldBotOverview = overviews.Where(x => x.BotInfo.BotGuid == botInfo.BotGuid).FirstOrDefault();
                if (oldBotOverview == null)
                {
                    throw new Exception("There was a problem recalling the bot with Guid: " + botInfo.BotGuid.ToString() + " from persistence.");
                }
            }

            BotsChangedDTO botsChanged = new BotsChangedDTO();
            botsChanged.DisplayRemoved = new List<BotOverviewDTO>() { oldBotOverview };
            botsChanged.ArchiveAdded = new List<BotOverviewDTO>() { oldBotOverview };
            await NotifyBotsChanged(botsChanged);
        }

        internal async Task AddBotToSession(Bot bot)
        {
            // A duplicate guid returns silently: there is no notification, no info subscription
            // and no persistence.
            if (!_sessionBots.TryAdd(bot.GetBotGuid(), bot))
            {
                return;
            }

            BotsChangedDTO botsChanged = new BotsChangedDTO();
            // The order is DisplayAdded, then subscribing to the bot's info changes, then
            // persisting.
            botsChanged.DisplayAdded = new List<BotOverviewDTO>() { bot.GetBotOverviewExHash() };
            await NotifyBotsChanged(botsChanged);

            await bot.SubscribeToBotInfoNotifications(SWSubscribeType.Subscribe, BotOverviewChanged);
            await _botPersistor.AddBot(bot);
        }

        private async Task BotOverviewChanged(BotInfoDTO info)
        {
            Bot bot;
            // Notifications for bots no longer in the session, such as archived ones, are dropped.
            // The published overview is read from the live bot, not from info.
            if (!_sessionBots.TryGetValue(info.BotGuid, out bot))
            {
                return;
            }

            BotsChangedDTO botsChanged = new BotsChangedDTO();
            botsChanged.DisplayChanged = new List<BotOverviewDTO>() { bot.GetBotOverviewExHash() };
            await NotifyBotsChanged(botsChanged);
        }

        internal List<Bot> GetSessionBots()
        {
            // A copy, so callers can iterate while bots are added or removed.
            return _sessionBots.Values.ToList();
        }

        public async Task DeleteArchivedBot(Guid botGuid)
        {
            // The removal is announced before the persistor deletes. The guid is not checked to be
            // archived or present first.
            BotsChangedDTO botsChanged = new BotsChangedDTO();
            botsChanged.ArchivedRemovedAndDeleted = new List<Guid>() { botGuid };
            await NotifyBotsChanged(botsChanged);
            await _botPersistor.DeleteBot(botGuid);
        }

        /// <summary>
        /// Only announces the removal. It deletes nothing itself.
        /// </summary>
        internal async Task ArchivedBotDeletedDuringBotPersistorCleanup(Guid botGuid)
        {
            BotsChangedDTO botsChanged = new BotsChangedDTO();
            botsChanged.ArchivedRemovedAndDeleted = new List<Guid>() { botGuid };
            await NotifyBotsChanged(botsChanged);
        }

        public async Task<IBot> TryGetPersistedBot(Guid botGuid)
        {
            Bot sessionBot;
            // A bot in the session must be fetched through TryGetSessionBot. Rebuilding it from
            // file here would make a second instance.
            if (_sessionBots.TryGetValue(botGuid, out sessionBot))
            {
                throw new Exception("Bot in session, get bot from there first.");
            }
            var overviews = await _botPersistor.GetPersistedBotOverviews();
            var botOverview = overviews.Where(x => x.BotInfo.BotGuid == botGuid).FirstOrDefault();
            // A guid not found in persistence gives null rather than throwing.
            if (botOverview == null) { return null; }
            string serializedFileContents = await _botPersistor.GetSerialisedBotFromFile(botOverview.BotInfo.ConstructedUTC, botOverview.BotInfo.BotName, botOverview.BotInfo.BotGuid);
            // A client-side engine needs the apiKeyUniqueId; it is taken from the bot's first leg.
            // For a name InstantiateBot does not handle, Bot is null and the cast below fails.
            var instantiateResult = await InstantiateBot(botOverview.BotInfo.BotName, botOverview.BotParameters?.BotLegParameters?.Values.FirstOrDefault()?.ApiKeyUniqueId);
            // A fresh bot is instantiated and then filled from the file contents. It is not added
            // to the session here.
            var bot = instantiateResult.bot;
            ((Bot)bot).ConstructBotFromSerialisedFileContents(serializedFileContents);
            return bot;
        }
    }
}
