/*
 * Abstract base for a trading bot: it owns the bot's legs, its BotInfo state, its per-bot log and
 * the notification streams that push state changes to subscriber callbacks. Inbound updates arrive
 * through internal methods such as BotLegInfoUpdated, BotLegFeedbackUpdated, NotifyOrdersChanged
 * and OnTradeFeedback. These cache the latest value and enqueue it onto an SWBuffer created in the
 * constructor, and each buffer's handler is a Dispatch method that awaits every callback in the
 * matching subscriber set. The logging helpers write a BotLogEntryDTO through BotLogger and then
 * enqueue it for log subscribers, so CreateBotLogger must run before any of them, because they
 * dereference _botLogger without a null check. State changes are guarded by StartMonitoringOnly,
 * StartRunning, Stop, Archive and HandleExceptionInMainCodePath, and Dispose clears every
 * subscriber set before releasing the logger and buffers.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ConcurrentCollections;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Bots.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Bots;
using MITEVEX.Models.Logging;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Algos.Bots;

public abstract class Bot : IBot
{
    //~~~
    private ILogger _logger;
    /// <summary>
    /// Raw texts of info messages already logged with onceOnly set; AddInfoLogEntryAndNotify checks
    /// this set and skips any text it already holds.
    /// </summary>
    private ConcurrentHashSet<string> _onceOnlyInfoMessages = new();
    /// <summary>
    /// Kept apart from the info set, so the same text can be logged once as info and once as a
    /// warning.
    /// </summary>
    private ConcurrentHashSet<string> _onceOnlyWarningMessages = new();

    //~~~
    private SWBuffer<EmptyBufferType> _incomingBotLegInfoBuffer;
    /// <summary>
    /// Both incoming buffers carry only EmptyBufferType as a signal. The actual leg data is written
    /// into _botLegInfo or _botLegFeedback before the signal is enqueued, so the handler reads the
    /// cached state rather than the buffered item.
    /// </summary>
    private SWBuffer<EmptyBufferType> _incomingBotLegFeedbackBuffer;

    //~~~
    protected IClock _clock;
    /// <summary>
    /// Nothing in this class creates or starts this timer; the base only supplies
    /// DataCaptureAndFeedback_Timer_Tick_Base and ShouldStopDataCaptureAndFeedbackTimer for a tick
    /// to use.
    /// </summary>
    protected Timer _dataCaptureAndFeedbackTimer;
    protected long _defaultDataCaptureAndFeedbackTimerInterval = 250;

    //~~~
    protected BotParametersDTO _botParameters = null;
    protected BotExpectations _botExpectations = null;
    /// <summary>
    /// GetBotLegs, the order and fill snapshots, the cancel and close loops and the
    /// subscription-stopping helpers all iterate this dictionary, so a leg missing from it is
    /// skipped by all of them.
    /// </summary>
    protected SWConcDictionary<Guid, BotLeg> _botLegs = new(); //key: BotLeg Guid
    /// <summary>
    /// Holds only the latest order book per leg guid; OnOrderbookSnapshot overwrites the entry, so
    /// no history is kept.
    /// </summary>
    protected SWConcDictionary<Guid, OrderBookSnapshot> _botLegOrderbookSnapshots = new();
    protected readonly BotServicePackage _botServicePackage;
    protected readonly BotFather _botFather;

    //~~~
    protected BotInfo _botInfo;
    /// <summary>
    /// Created with CreateLastItemBuffer, unlike the log, trade, order and fill buffers, which use
    /// CreateAllItemsBuffer.
    /// </summary>
    protected SWBuffer<BotInfoDTO> _botInfoNotificationBuffer;

    /// <summary>
    /// Stays null until CreateBotLogger runs. The recent-entries and file getters tolerate null,
    /// but every Add...LogEntry helper calls LogItem on it directly.
    /// </summary>
    private BotLogger _botLogger;
    protected SWBuffer<BotLogEntryDTO> _botLogNotificationBuffer;

    //~~~
    protected BotFeedback _botFeedback;
    protected SWBuffer<BotFeedbackDTO> _botFeedbackNotificationBuffer;

    /// <summary>
    /// A separate buffer and subscriber set from _botFeedbackNotificationBuffer, even though both
    /// carry BotFeedbackDTO, so feedback snapshots can go to different listeners.
    /// </summary>
    protected SWBuffer<BotFeedbackDTO> _botFeedbackSnapshotNotificationBuffer;

    //~~~
    protected ConcurrentQueue<BotTradeFeedbackDTO> _botTradeFeedback = new();
    /// <summary>
    /// Nothing in this class assigns it. It is read by GetUserCurrencyAtCreation and appended as
    /// the unit in the manual market order log message.
    /// </summary>
    protected string _userCurrencyAtCreation { get; set; }
    protected SWBuffer<BotTradeFeedbackDTO> _botTradeFeedbackNotificationBuffer;

    //~~~
    internal string GetUserCurrencyAtCreation()
    {
        return _userCurrencyAtCreation;
    }

    //~~~
    protected SWBuffer<BotOrdersDTO> _botOrderDeltaNotificationBuffer;
    /// <summary>
    /// Fed only by NotifyOrdersChanged and NotifyFillsChanged; these carry deltas, while the full
    /// state comes from GetBotOrderSnapshots and GetBotFillsSnapshot.
    /// </summary>
    protected SWBuffer<BotFillsDTO> _botFillDeltaNotificationBuffer;

    //~~~
    protected SWConcDictionary<Guid, BotLegInfoDTO> _botLegInfo = new(); //key: BotLeg Guid
    /// <summary>
    /// Private, so derived bots reach it only through BotLegInfoUpdated, which also refreshes the
    /// _botLegInfo cache.
    /// </summary>
    private SWBuffer<BotLegInfoDTO> _botLegInfoNotificationBuffer;

    //~~~
    protected SWConcDictionary<Guid, BotLegFeedbackDTO> _botLegFeedback = new();
    /// <summary>
    /// Mirrors _botLegInfo for leg feedback: BotLegFeedbackUpdated caches the DTO by BotLegGuid,
    /// then enqueues it here.
    /// </summary>
    private SWBuffer<BotLegFeedbackDTO> _botLegFeedbackNotificationBuffer;

    //~~~
    protected Bot(ILogger logger, IClock clock, BotServicePackage botsServicePackage, BotFather botFather)
    {
        // A fresh guid is made on every construction; it prefixes buffer names and is stamped on
        // every log entry this bot writes.
        Guid botGuid = Guid.NewGuid();
        _botServicePackage = botsServicePackage;
        _botFather = botFather;
        _botInfo = new BotInfo(clock, botGuid);

        _logger = logger;
        _clock = clock;

        // Buffer names combine the concrete type name with the first six characters of the guid,
        // e.g. "MyBot|" + "a1b2c3|" + "InfoNotification" gives "MyBot|a1b2c3|InfoNotification",
        // which tells apart buffers of several bots of one type.
        string bufferNamePrefix = GetType().Name + "|";
        string bufferNamePrefix2 = _botInfo.BotGuid.ToString().Substring(0, 6) + "|";
        // All-items buffer, so every log entry reaches DispatchBotLogNotification rather than just
        // the newest one.
        _botLogNotificationBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<BotLogEntryDTO>(
            DispatchBotLogNotification, //need to dispatch it, so its swexchange subscribers can receive it
            bufferNamePrefix + bufferNamePrefix2 + "LogNotification", null);

        // The info, feedback and feedback-snapshot buffers are all made with CreateLastItemBuffer
        // and the same argument of 250, each with its own Dispatch handler.
        _botInfoNotificationBuffer = _botServicePackage.BufferManager.CreateLastItemBuffer<BotInfoDTO>(DispatchBotInfo, 250,
            bufferNamePrefix + bufferNamePrefix2 + "InfoNotification", null);

        _botFeedbackNotificationBuffer = _botServicePackage.BufferManager.CreateLastItemBuffer<BotFeedbackDTO>(DispatchBotFeedback, 250,
            bufferNamePrefix + bufferNamePrefix2 + "FeedbackNotification", null);

        _botFeedbackSnapshotNotificationBuffer = _botServicePackage.BufferManager.CreateLastItemBuffer<BotFeedbackDTO>(DispatchBotFeedbackSnapshot, 250,
            bufferNamePrefix + bufferNamePrefix2 + "FeedbackSnapshotNotification", null);

        // Trade feedback, order deltas and fill deltas use all-items buffers, so each individual
        // item is handed to its dispatch method.
        _botTradeFeedbackNotificationBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<BotTradeFeedbackDTO>(
            DispatchBotTradeFeedback, //need to dispatch it, so its swexchange subscribers can receive it
            bufferNamePrefix + bufferNamePrefix2 + "OrderPlacementFeedback", null);

        _botOrderDeltaNotificationBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<BotOrdersDTO>(
            DispatchBotOrders, //need to dispatch it, so its swexchange subscribers can receive it
            bufferNamePrefix + bufferNamePrefix2 + "OrdersDeltaNotification", null);

        _botFillDeltaNotificationBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<BotFillsDTO>(
            DispatchBotFills, //need to dispatch it, so its swexchange subscribers can receive it
            bufferNamePrefix + bufferNamePrefix2 + "FillsDeltaNotification", null);

        // BotLegInfoUpdatedInternal is virtual, so this buffer routes the leg-info signal into the
        // derived bot's override; it is created with 0 where the outbound last-item buffers use
        // 250.
        _incomingBotLegInfoBuffer = _botServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>(BotLegInfoUpdatedInternal, 0,
            bufferNamePrefix + bufferNamePrefix2 + "IncomingBotLegInfoUpdated");

        _botLegInfoNotificationBuffer =
            _botServicePackage.BufferManager.CreateAllItemsBuffer<BotLegInfoDTO>(DispatchBotLegInfo, //we need to dispatch bot leg info so their references can
                //be discarded by the desktop client if they've expired - mem leaks
                bufferNamePrefix + bufferNamePrefix2 + "BotLegFeedbackNotification", null);

        //~~~
        _incomingBotLegFeedbackBuffer = _botServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>(BotLegFeedBackUpdatedBase, 0,
            bufferNamePrefix + bufferNamePrefix2 + "IncomingBotLegFeedbackUpdated");

        // BotLegFeedbackUpdated enqueues here right after signalling
        // _incomingBotLegFeedbackBuffer, so subscribers receive each leg feedback DTO as well.
        _botLegFeedbackNotificationBuffer =
            _botServicePackage.BufferManager.CreateAllItemsBuffer<BotLegFeedbackDTO>(DispatchBotLegFeedback, //we need to dispatch bot leg info so their references can
                //be discarded by the desktop client if they've expired - mem leaks
                bufferNamePrefix + bufferNamePrefix2 + "BotLegFeedbackNotification", null);
    }

    //~~~
    public Guid GetBotGuid()
    {
        return _botInfo.BotGuid;
    }

    public BotName GetBotName()
    {
        return _botInfo.BotName;
    }

    public BotInfoDTO GetBotInfo()
    {
        return _botInfo.GetDTO();
    }

    /// <summary>
    /// GetParams is abstract, so the parameters part of the overview comes from the derived bot.
    /// </summary>
    public BotOverviewDTO GetBotOverviewExHash()
    {
        return new BotOverviewDTO
        {
            BotInfo = GetBotInfo(),
            BotParameters = GetParams()
        };
    }

    public BotFeedbackDTO GetFeedbackBase()
    {
        // _botFeedback is never assigned in this class, so a derived bot must set it before this
        // getter or the feedback subscriptions are used.
        return _botFeedback.GetDTO();
    }

    public BotExpectations GetBotExpectationsBase()
    {
        return _botExpectations;
    }

    //~~~
    public abstract Type GetParamType();

    //~~~
    public abstract BotParametersDTO GetParams();
    public abstract Type GetFeedbackType();
    public abstract Type GetExpectationsType();
    /// <summary>
    /// Exactly two states count as terminal, Stopped and FinishedRunning; Archive requires one of
    /// them.
    /// </summary>
    public bool IsInTerminalState()
    {
        if (_botInfo.State is BotState.Stopped or BotState.FinishedRunning)
        {
            return true;
        }
        return false;
    }

    public abstract bool ManagesClientOrderId(string clientOrderId);

    //~~~~~~
    public BotOrdersDTO GetBotOrderSnapshots()
    {
        // The timestamp is taken once, before the legs are walked, so it marks when building the
        // snapshot began.
        BotOrdersDTO dto = new BotOrdersDTO
        {
            DateTimeUTC = _clock.UTCNow,
            BotGuid = GetBotGuid()
        };

        foreach (KeyValuePair<Guid, BotLeg> kvp in _botLegs)
        {
            var guid = kvp.Key;
            var leg = kvp.Value;
            // `x with { }` makes a shallow copy of each order record, so the snapshot handed to
            // subscribers is a separate object from the one the leg keeps.
            dto.BotLegOrders.Add(new BotLegOrdersDTO(guid, leg.Params.LegName,
                leg.GetOrders().Select(x => x with { }).ToList()));
        }

        return dto;
    }

    public BotFillsDTO GetBotFillsSnapshot()
    {
        BotFillsDTO dto = new BotFillsDTO
        {
            DateTimeUTC = _clock.UTCNow,
            BotGuid = GetBotGuid()
        };

        foreach (KeyValuePair<Guid, BotLeg> kvp in _botLegs)
        {
            var guid = kvp.Key;
            var leg = kvp.Value;
            // Same copying as the order snapshot, applied to each leg's fills.
            dto.BotLegFills.Add(new BotLegFillsDTO(guid, leg.Params.LegName,
                leg.GetFills().Select(x => x with { }).ToList()));
        }

        return dto;
    }

    public List<BotTradeFeedbackDTO> GetTradeFeedbacks()
    {
        // ToList returns a copy of the queue at this moment. Items are only ever enqueued in this
        // class, so the list holds every trade feedback since construction.
        return _botTradeFeedback.ToList();
    }

    //~~~
    public List<BotLogEntryDTO> GetRecentBotLogEntries()
    {
        // Returns an empty list when no logger has been created yet.
        return _botLogger?.RecentLogItems ?? [];
    }

    public Task<List<BotLogEntryDTO>> GetAllLogEntriesFromFile()
    {
        // Without a logger, it returns an already-completed task holding an empty list instead of
        // reading a file.
        return _botLogger?.GetFullLogHistory() ?? Task.FromResult(new List<BotLogEntryDTO>());
    }

    //~~~~~~
    /// <summary>
    /// For the BotGenerator to get the BotLeg, after it's created by a Bot, and apply the link the leg to the exchange.
    /// This should have no other use.
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="botLeg"></param>
    /// <returns></returns>
    internal bool TryGetBotLeg(Guid guid, out BotLeg botLeg)
    {
        // Plain lookup in _botLegs by leg guid; returns false and a null leg when the guid is
        // absent.
        return _botLegs.TryGetValue(guid, out botLeg);
    }

    internal List<BotLeg> GetBotLegs()
    {
        // Copies the values into a new list, so callers can iterate while legs are added or
        // removed.
        return _botLegs.Select(x => x.Value).ToList();
    }

    //~~~~~~
    public List<SWSubscription> GetSWSubscriptions()
    {
        // Only five of the nine subscriber sets are reported: info, logs, feedback, feedback
        // snapshots and order deltas. Empty sets are skipped entirely.
        List<SWSubscription> swSubscriptions = [];

        if (!_botInfoSubscribers.IsEmpty)
        {
            // Each set is copied before being handed on, so later subscribe or unsubscribe calls
            // do not change the returned subscriptions.
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotInfoDTO, Task>>(_botInfoSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotInfo.ToString(), copyAtThisPointInTime));
        }

        if (!_botLogSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotLogEntryDTO, Task>>(_botLogSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotLogs.ToString(), copyAtThisPointInTime));
        }

        if (!_botFeedbackSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotFeedbackDTO, Task>>(_botFeedbackSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotFeedback.ToString(), copyAtThisPointInTime));
        }

        if (!_botFeedbackSnapshotSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotFeedbackDTO, Task>>(_botFeedbackSnapshotSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotFeedbackSnapshots.ToString(), copyAtThisPointInTime));
        }

        if (!_botOrdersDeltaSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotOrdersDTO, Task>>(_botOrdersDeltaSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotOrders.ToString(), copyAtThisPointInTime));
        }

        //~~~
        List<SWSubscription> botSpecificSWSubscriptions = GetBotSpecificSubscriptions();
        // IsNullOrEmpty accepts a null list from the derived override, so returning null there
        // adds nothing instead of throwing.
        if (!botSpecificSWSubscriptions.IsNullOrEmpty())
        {
            swSubscriptions.AddRange(botSpecificSWSubscriptions);
        }

        return swSubscriptions;
    }

    public List<SWSubscription> GetSWSubscriptions(object invocationTargetClass)
    {
        List<SWSubscription> swSubscriptions = [];

        if (!_botInfoSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotInfoDTO, Task>>(_botInfoSubscribers);
            // Same as the parameterless overload, but invocationTargetClass is passed to
            // ExchangeUtils and to the derived override.
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotInfo.ToString(), copyAtThisPointInTime, invocationTargetClass));
        }

        if (!_botLogSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotLogEntryDTO, Task>>(_botLogSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotLogs.ToString(), copyAtThisPointInTime, invocationTargetClass));
        }

        if (!_botFeedbackSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotFeedbackDTO, Task>>(_botFeedbackSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotFeedback.ToString(), copyAtThisPointInTime, invocationTargetClass));
        }

        if (!_botFeedbackSnapshotSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotFeedbackDTO, Task>>(_botFeedbackSnapshotSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotFeedbackSnapshots.ToString(), copyAtThisPointInTime, invocationTargetClass));
        }

        if (!_botOrdersDeltaSubscribers.IsEmpty)
        {
            var copyAtThisPointInTime = new ConcurrentHashSet<Func<BotOrdersDTO, Task>>(_botOrdersDeltaSubscribers);
            swSubscriptions.AddRange(ExchangeUtils.GetBasicSWSubscriptions(SWChannel.BotOrders.ToString(), copyAtThisPointInTime, invocationTargetClass));
        }

        //~~~
        List<SWSubscription> botSpecificSWSubscriptions = GetBotSpecificSubscriptions(invocationTargetClass);
        if (!botSpecificSWSubscriptions.IsNullOrEmpty())
        {
            swSubscriptions.AddRange(botSpecificSWSubscriptions);
        }

        return swSubscriptions;
    }

    //~~~~~~
    public virtual async Task<bool> StartMonitoringOnly()
    {
        // The base only validates the state. It returns true without changing it, so an override
        // must move the state on itself after calling this.
        BotState prerequisiteStateBeforeStart = BotState.Ready;
        if (_botInfo.State != prerequisiteStateBeforeStart)
        {
            await AddWarningLogEntryAndNotify(_botInfo.BotName + " Bot was not in a '" + prerequisiteStateBeforeStart + "' state - can only start monitoring with a bot when its state is '" +
                                              prerequisiteStateBeforeStart + "'.");
            return false;
        }
        return true;
    }

    public virtual async Task<bool> StartRunning()
    {
        // Running is reachable only from Monitoring; a bot still in Ready is refused with a
        // warning and false.
        BotState prerequisiteStateBeforeStart = BotState.Monitoring;
        if (_botInfo.State != prerequisiteStateBeforeStart)
        {
            await AddWarningLogEntryAndNotify(_botInfo.BotName + " Bot was not in a '" + prerequisiteStateBeforeStart + "' state - can only start running a bot when its state is '" +
                                              prerequisiteStateBeforeStart + "'.");
            return false;
        }

        return true;
    }

    public virtual async Task<bool> Stop(BotStopReason stopReason)
    {
        // Only Monitoring and Running can be stopped, so a second Stop on a Stopped bot logs a
        // warning and returns false.
        BotState[] botStatesInWhichItCanBeStopped = [BotState.Monitoring, BotState.Running];
        if (!botStatesInWhichItCanBeStopped.Contains(_botInfo.State))
        {
            await AddWarningLogEntryAndNotify(_botInfo.BotName + " Bot was not in an expected state. It can only stop when its state is either '" + botStatesInWhichItCanBeStopped[0] +
                                              "' or '" + botStatesInWhichItCanBeStopped[1] + "'.");
            return false;
        }

        //~~~
        _botInfo.State = BotState.Stopped;
        _botInfo.BotStopReason = stopReason;
        _botInfo.EndedUTC = _clock.UTCNow;

        // Writes the human-readable reason as a warning first, then the serialised BotInfo.
        await AddLogEntryAndNotify(stopReason);
        await AddLogEntryAndNotify(_botInfo);

        return true;
    }
    
    public async Task<bool> CancelAllOpenOrders()
    {
        var prerequisiteStateBeforeCancel = new HashSet<BotState>()
        {
            BotState.Ready,
            BotState.Monitoring,
            BotState.Running,
        };

        if (prerequisiteStateBeforeCancel.Contains(_botInfo.State))
        {
            await AddWarningLogEntryAndNotify("Cannot cancel all open orders on bot " + _botInfo.BotName + " when its state is '" + _botInfo.State + "'.");
            return false;
        }

        await CancelAllOpenOrdersInternal();
        return true;
    }

    protected virtual async Task CancelAllOpenOrdersInternal()
    {
        // All leg cancels are started before any is awaited, so they run concurrently and are
        // awaited together.
        List<Task> tasks = [];

        var botLegs = GetBotLegs();
        foreach (var botLeg in botLegs)
        {
            tasks.Add(botLeg.CancelAllOpenOrdersInternal());
        }

        await Task.WhenAll(tasks).WithAggregatedExceptions();
    }

    public async Task PlaceManualMarketOrderOnBotLeg(Guid botLegGuid, decimal signedQuantityUserCurrency)
    {
        // An unknown leg guid throws before anything is logged or flagged.
        if (!_botLegs.TryGetValue(botLegGuid, out BotLeg botLeg))
        {
            throw new NotImplementedException("Could not find BotLeg with guid " + botLegGuid);
        }

        await AddInfoLogEntryAndNotify(
            $"Placing manual market order on leg {_botInfo.BotName} for {signedQuantityUserCurrency:F2} {_userCurrencyAtCreation}.");
        // The manual-trade flag is set and logged before the order is sent, so it stays true even
        // if PlaceMarketOrderOnLeg throws.
        _botInfo.ThereWereManualTrades = true;
        await AddLogEntryAndNotify(_botInfo);

        await PlaceMarketOrderOnLeg(botLeg, signedQuantityUserCurrency);
    }

    internal async Task<bool> Archive()
    {
        // Two gates apply in order: the bot must be terminal, and it must currently be Displayed.
        // Only then does it switch to Archived and log BotInfo.
        if (!this.IsInTerminalState())
        {
            await AddWarningLogEntryAndNotify("Bot can only be archived if it is in a terminal state.");
            return false;
        }

        if (_botInfo.DisplayState != BotDisplayState.Displayed)
        {
            await AddWarningLogEntryAndNotify("Bot can only be archived if it is displaying in the BotFather.");
            return false;
        }

        _botInfo.DisplayState = BotDisplayState.Archived;
        await this.AddLogEntryAndNotify(_botInfo);

        return true;
    }

    public virtual Task<bool> SubscribeToLogNotifications(SWSubscribeType subscribe,
        Func<BotLogEntryDTO, Task> callback)
    {
        // Any value other than Subscribe unsubscribes. Log subscribers receive no replay of past
        // entries on subscribing.
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botLogSubscribers.Add(callback);
                return Task.FromResult(subscribed);
            default:
                bool unsubscribed = _botLogSubscribers.TryRemove(callback);
                return Task.FromResult(unsubscribed);
        }
    }

    public virtual async Task<bool> SubscribeToBotInfoNotifications(SWSubscribeType subscribe,
        Func<BotInfoDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botInfoSubscribers.Add(callback);
                // Only a callback that was newly added gets the current BotInfo at once; re-adding
                // an existing callback returns false and sends nothing.
                if (subscribed)
                {
                    BotInfoDTO dto = _botInfo.GetDTO();
                    await callback(dto);
                }
                return subscribed;
            default:
                bool unsubscribed = _botInfoSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }

    public virtual async Task<bool> SubscribeToBotFeedbackNotifications(SWSubscribeType subscribe,
        Func<BotFeedbackDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botFeedbackSubscribers.Add(callback);
                if (subscribed)
                {
                    // A new feedback subscriber gets the current feedback as its first message,
                    // then later changes through DispatchBotFeedback.
                    BotFeedbackDTO dto = _botFeedback.GetDTO();
                    await callback(dto);
                }
                return subscribed;

            default:
                bool unsubscribed = _botFeedbackSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }

    public virtual async Task<bool> SubscribeToBotFeedbackSnapshot(SWSubscribeType subscribe,
        Func<BotFeedbackDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botFeedbackSnapshotSubscribers.Add(callback);
                if (subscribed)
                {
                    // Replays the same current feedback DTO, but the callback is added to the
                    // snapshot set rather than the feedback set.
                    BotFeedbackDTO dto = _botFeedback.GetDTO();
                    await callback(dto);
                }
                return subscribed;

            default:
                bool unsubscribed = _botFeedbackSnapshotSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }

    public virtual Task<bool> SubscribeToBotTradeFeedback(SWSubscribeType subscribe,
        Func<BotTradeFeedbackDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                // No replay here; earlier trade feedback is still available through
                // GetTradeFeedbacks.
                bool subscribed = _botTradeFeedbackSubscribers.Add(callback);
                return Task.FromResult(subscribed);

            default:
                bool unsubscribed = _botTradeFeedbackSubscribers.TryRemove(callback);
                return Task.FromResult(unsubscribed);
        }
    }

   
    public virtual async Task<bool> SubscribeToBotOrderDeltas(SWSubscribeType subscribe, Func<BotOrdersDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botOrdersDeltaSubscribers.Add(callback);
                if (subscribed)
                {
                    // A new subscriber first receives the full order snapshot; after that, only
                    // deltas from NotifyOrdersChanged.
                    var dto = GetBotOrderSnapshots();
                    await callback(dto);
                }
                return subscribed;

            default:
                bool unsubscribed = _botOrdersDeltaSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }

    public virtual async Task<bool> SubscribeToBotFillDeltas(SWSubscribeType subscribe, Func<BotFillsDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botFillDeltaSubscribers.Add(callback);
                if (subscribed)
                {
                    // Same pattern for fills: a full snapshot first, then deltas from
                    // NotifyFillsChanged.
                    var dto = GetBotFillsSnapshot();
                    await callback(dto);
                }
                return subscribed;

            default:
                bool unsubscribed = _botFillDeltaSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }
    
    public virtual async Task<bool> SubscribeToBotLegInfoNotifications(SWSubscribeType subscribe,
        Func<BotLegInfoDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botLegInfoSubscribers.Add(callback);
                if (subscribed)
                {
                    // Replays one callback per leg with that leg's last cached info, awaited one
                    // after another.
                    foreach (BotLegInfoDTO dto in _botLegInfo.ValuesList)
                    {
                        await callback(dto);
                    }
                }
                return subscribed;

            default:
                bool unsubscribed = _botLegInfoSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }

    public virtual async Task<bool> SubscribeToBotLegFeedbackNotifications(SWSubscribeType subscribe,
        Func<BotLegFeedbackDTO, Task> callback)
    {
        switch (subscribe)
        {
            case SWSubscribeType.Subscribe:
                bool subscribed = _botLegFeedbackSubscribers.Add(callback);
                if (subscribed)
                {
                    // Replays each leg's last cached feedback, one awaited callback per leg.
                    foreach (BotLegFeedbackDTO dto in _botLegFeedback.ValuesList)
                    {
                        await callback(dto);
                    }
                }
                return subscribed;

            default:
                bool unsubscribed = _botLegFeedbackSubscribers.TryRemove(callback);
                return unsubscribed;
        }
    }

    //~~~~~~
    internal virtual Task OnOrderbookSnapshot(Guid botLegGuid, OrderBookSnapshot obs)
    {
        // Overwrites any earlier snapshot for the leg; nothing in this class reads this
        // dictionary.
        _botLegOrderbookSnapshots[botLegGuid] = obs;
        return Task.CompletedTask;
    }

    internal async Task BotLegInfoUpdated(BotLegInfoDTO dto)
    {
        // The cache is updated before the signal is enqueued, so the incoming buffer's handler
        // sees this DTO. The DTO is then also queued for leg-info subscribers.
        _botLegInfo[dto.BotLegGuid] = dto;

        await _incomingBotLegInfoBuffer.Enqueue(EmptyBufferType.Empty);
        await _botLegInfoNotificationBuffer.Enqueue(dto);
    }

    protected virtual async Task BotLegInfoUpdatedInternal(EmptyBufferType empty)
    {
        // Default behaviour for bots that do not override: a once-only warning, so the log is not
        // flooded on every leg update.
        await AddWarningLogEntryAndNotify(_botInfo.BotName + " does not implement the method BotLegInfoUpdatedInternal yet. Override this method in derived bot for custom behaviour.", true);
    }

    internal async Task BotLegFeedbackUpdated(BotLegFeedbackDTO dto)
    {
        // Same cache-then-signal order as BotLegInfoUpdated, feeding BotLegFeedBackUpdatedBase.
        _botLegFeedback[dto.BotLegGuid] = dto;

        await _incomingBotLegFeedbackBuffer.Enqueue(EmptyBufferType.Empty);
        await _botLegFeedbackNotificationBuffer.Enqueue(dto);
    }

    /// <summary>
    /// Any exception from the derived handler is treated as fatal to the bot and routed to
    /// HandleExceptionInMainCodePath, which stops it.
    /// </summary>
    private async Task BotLegFeedBackUpdatedBase(EmptyBufferType empty)
    {
        try
        {
            await BotLegFeedBackUpdatedInternal();
        }
        catch (Exception ex)
        {
            try
            {
                await HandleExceptionInMainCodePath(ex);
            }
            catch (Exception ex2)
            {
                //suppress
                // the user should already have an idea this bot is broken given the exceptions created in AddErrorLogEntryAndNotify
            }
        }
    }

    /// <summary>
    /// Default implementation logs a once-only warning; derived bots override it to react to leg
    /// feedback changes.
    /// </summary>
    protected virtual async Task BotLegFeedBackUpdatedInternal()
    {
        await AddWarningLogEntryAndNotify(_botInfo.BotName + " does not implement the method BotLegFeedBackUpdatedInternal yet. Override this method in derived bot for custom behaviour.", true);
    }

    //~~~~~~
    readonly ConcurrentHashSet<Func<BotInfoDTO, Task>> _botInfoSubscribers = new();

    /// <summary>
    /// Subscribers are awaited one at a time. An exception from one ends the loop for the remaining
    /// callbacks and propagates to the buffer, whereas DispatchBotLogNotification catches per
    /// subscriber.
    /// </summary>
    private async Task DispatchBotInfo(BotInfoDTO botInfo)
    {
        foreach (var item in _botInfoSubscribers)
        {
            await item(botInfo);
        }
    }

    readonly ConcurrentHashSet<Func<BotLogEntryDTO, Task>> _botLogSubscribers = new();

    readonly ConcurrentHashSet<Func<BotFeedbackDTO, Task>> _botFeedbackSubscribers = new();
    protected ConcurrentQueue<BotFeedbackDTO> _botFeedbackSnapshots = new();

    private async Task DispatchBotFeedback(BotFeedbackDTO botFeedback)
    {
        foreach (var item in _botFeedbackSubscribers)
        {
            await item(botFeedback);
        }
    }

    /// <summary>
    /// Subscribers are fed by _botFeedbackSnapshotNotificationBuffer and replayed the current
    /// feedback on subscribing.
    /// </summary>
    readonly ConcurrentHashSet<Func<BotFeedbackDTO, Task>> _botFeedbackSnapshotSubscribers = new();
    private async Task DispatchBotFeedbackSnapshot(BotFeedbackDTO bfs)
    {
        foreach (var item in _botFeedbackSnapshotSubscribers)
        {
            await item(bfs);
        }
    }

    readonly ConcurrentHashSet<Func<BotTradeFeedbackDTO, Task>> _botTradeFeedbackSubscribers = new();
    /// <summary>
    /// Delivers one trade feedback item at a time to each subscriber, in the set's enumeration
    /// order.
    /// </summary>
    private async Task DispatchBotTradeFeedback(BotTradeFeedbackDTO botOrderPlacementFeedback)
    {
        foreach (var item in _botTradeFeedbackSubscribers)
        {
            await item(botOrderPlacementFeedback);
        }
    }

    readonly ConcurrentHashSet<Func<BotOrdersDTO, Task>> _botOrdersDeltaSubscribers = new();
    private async Task DispatchBotOrders(BotOrdersDTO botOrders)
    {
        foreach (var item in _botOrdersDeltaSubscribers)
        {
            await item(botOrders);
        }
    }

    readonly ConcurrentHashSet<Func<BotFillsDTO, Task>> _botFillDeltaSubscribers = new();
    private async Task DispatchBotFills(BotFillsDTO botFills)
    {
        foreach (var item in _botFillDeltaSubscribers)
        {
            await item(botFills);
        }
    }

    /// <summary>
    /// Only enqueues the delta; the orders themselves are held by the legs.
    /// </summary>
    internal async Task NotifyOrdersChanged(BotOrdersDTO bo)
    {
        await _botOrderDeltaNotificationBuffer.Enqueue(bo);
    }

    internal async Task NotifyFillsChanged(BotFillsDTO bf)
    {
        await _botFillDeltaNotificationBuffer.Enqueue(bf);
    }

    readonly ConcurrentHashSet<Func<BotLegInfoDTO, Task>> _botLegInfoSubscribers = new();

    private async Task DispatchBotLegInfo(BotLegInfoDTO boltLegInfo)
    {
        foreach (var item in _botLegInfoSubscribers)
        {
            await item(boltLegInfo);
        }
    }

    readonly ConcurrentHashSet<Func<BotLegFeedbackDTO, Task>> _botLegFeedbackSubscribers = new();

    private async Task DispatchBotLegFeedback(BotLegFeedbackDTO botLegFeedback)
    {
        foreach (var item in _botLegFeedbackSubscribers)
        {
            await item(botLegFeedback);
        }
    }

    //~
    protected void StopOnlineMonitorSubscription()
    {
        // Removes this bot's handler from the shared online monitor; HandleExceptionInMainCodePath
        // calls it.
        _botServicePackage.OnlineMonitor
            .SubscribeToOnlineStatusChanged(SWSubscribeType.UnSubscribe, OnlineMonitor_OnlineStatusChanged);
    }

    protected async Task StopPublicSubscriptions()
    {
        // All legs stop their public subscriptions concurrently and are awaited together.
        await Task.WhenAll(GetBotLegs().Select(x => x.StopPublicSubscriptions())).WithAggregatedExceptions();
    }
    protected async Task StopPublicSubscriptionsButDontCheckForExceptions()
    {
        // Uses the legs' non-checking stop variant; HandleExceptionInMainCodePath uses this during
        // shutdown after an error.
        await Task.WhenAll(GetBotLegs().Select(x => x.StopPublicSubscriptionsButDontCheckForExceptions())).WithAggregatedExceptions();
    }

    protected async Task StopPrivateSubscriptions()
    {
        await Task.WhenAll(GetBotLegs().Select(x => x.StopPrivateSubscriptions())).WithAggregatedExceptions();
    }

    protected async Task StopPrivateSubscriptionsButDontCheckForExceptions()
    {
        await Task.WhenAll(GetBotLegs().Select(x => x.StopPrivateSubscriptionsButDontCheckForExceptions())).WithAggregatedExceptions();
    }

    /// <summary>
    /// Records the trade feedback in the history queue and the notification buffer but writes no
    /// log entry; the Guid overload of AddLogEntryAndNotify does both.
    /// </summary>
    internal async Task OnTradeFeedback(Guid botLegGuid, SWTradeFeedback tradeFeedback)
    {
        BotTradeFeedbackDTO btf = new()
        {
            BotGuid = GetBotGuid(),
            BotLegGuid = botLegGuid,
            DateTimeUTC = _clock.UTCNow,
            TradeFeedback = tradeFeedback.DisplayString
        };

        _botTradeFeedback.Enqueue(btf);
        await _botTradeFeedbackNotificationBuffer.Enqueue(btf);
    }

    /// <summary>
    /// Each tick runs these steps in order: verify every leg has its exchange and instrument (this
    /// throws otherwise), warn about congested buffers, then ask the derived bot whether it has
    /// finished.
    /// </summary>
    protected async Task DataCaptureAndFeedback_Timer_Tick_Base()
    {
        RaiseExceptionIfSWExchangesOrAccountInstrumentsAreNull();

        // The warning is not once-only, so it repeats on every tick while any buffer stays above
        // 1000 entries.
        var thresholdForAlert = 1000;
        var bufferCriticalThreshold = _botServicePackage.BufferManager.GetBuffersWithLotsOfEntries(thresholdForAlert);
        if (bufferCriticalThreshold.Count() > 0)
        {
            string message =
                $"There are buffers with lots of entries - this could have a severe impact on your bot's performance. ";
            message += string.Join("|", bufferCriticalThreshold);
            await AddWarningLogEntryAndNotify(message);
        }

        bool? done = await CheckIfBotIsFinishedBuyingAndSelling();
        // A null result is treated like false: the bot keeps running.
        if (done.HasValue && done.Value == true)
        {
            // The state becomes FinishedRunning before the cancels start, so the state is already
            // final while the orders are still being cancelled.
            await SetBotToFinishedRunning();
            await CancelAllOpenOrdersInternal();
        }
    }

    protected virtual bool HasUnfilledOrders()
    {
        // True if any leg's last reported info has unfilled orders; legs that have never reported
        // do not count.
        return _botLegInfo.Values.Any(li => li.HasUnfilledOrders);
    }

    protected async Task SetBotToFinishedRunning()
    {
        // Calling this again is harmless: once FinishedRunning, it returns without logging again
        // or changing EndedUTC.
        if (_botInfo.State == BotState.FinishedRunning)
        {
            return;
        }

        _botInfo.State = BotState.FinishedRunning;
        _botInfo.EndedUTC = _clock.UTCNow;
        await AddLogEntryAndNotify(_botInfo);

        // Both BotInfo and feedback are logged only if dirty, then a plain info line marks the
        // finish.
        await AddLogEntryAndNotify(_botFeedback);
        await AddInfoLogEntryAndNotify("Bot is finished running.");
    }

    protected bool ShouldStopDataCaptureAndFeedbackTimer()
    {
        // The timer should keep going only while Running, or while FinishedRunning with unfilled
        // orders. For example, FinishedRunning with one leg still reporting unfilled orders
        // returns false; once no leg reports any, it returns true.
        if (_botInfo.State == BotState.Stopped || _botInfo.State == BotState.Ready ||
            _botInfo.State == BotState.Monitoring || DetermineWhetherBotIsCompleted())
        {
            return true;
        }

        return false;
    }

    protected bool DetermineWhetherBotIsCompleted()
    {
        if (_botInfo.State == BotState.FinishedRunning && !HasUnfilledOrders())
            return true;

        return false;
    }

    protected static bool GetSWExchangeAndAccountInstrument(string apiKeyUniqueId, string symbolSW, SubWay subWay,
        out SWExchangeBase swExchange, out AccountInstrumentDTO accountInstrument)
    {
        swExchange = null;
        accountInstrument = null;

        // The && short-circuits, so if the exchange lookup fails the instrument is never looked up
        // and both outs stay as set above.
        bool success =
            subWay.TryGetSWExchangeInternal(apiKeyUniqueId, out swExchange) &&
            swExchange.TryGetAccountInstrument(symbolSW, out accountInstrument);

        return success;
    }

    public string GetBotLegFeedbackKey(BotLegFeedbackDTO dto) => dto.BotLegGuid.ToString();

    //~~~~~~
    // this is only for exceptions that will affect the whole bot and require stopping - not algo-specific exception handling
    // algo-specific handling should be done in the respective bot's class
    public async Task HandleExceptionInMainCodePath(Exception ex)
    {
        // State, reason and end time are set before logging, so the BotInfo entry records Stopped
        // with the Error reason.
        _botInfo.State = BotState.Stopped;
        _botInfo.BotStopReason = BotStopReason.Error;
        _botInfo.EndedUTC = _clock.UTCNow;

        await AddErrorLogEntryAndNotify(ex);
        await AddLogEntryAndNotify(_botInfo);

        //~~~
        await _botServicePackage.Funnel.AppFeedback("Exception encountered with " + _botInfo.BotName + " Bot! Check its logs.", LoggerLevel.Error);
        // Shutdown order: public feeds, then the online monitor, then private feeds, and finally
        // the cancellation of open orders. An exception from the cancel step leaves this method,
        // and BotLegFeedBackUpdatedBase swallows it.
        await StopPublicSubscriptionsButDontCheckForExceptions();
        StopOnlineMonitorSubscription();
        await StopPrivateSubscriptionsButDontCheckForExceptions();
        await CancelAllOpenOrdersInternal();
    }

    //~~~~~~
    protected async Task AddLogEntryAndNotify(BotInfo botInfo)
    {
        // The dirty gate means repeated calls with no change write nothing and notify no one.
        if (!botInfo.IsDirty)
        {
            return;
        }

        BotInfoDTO dto = botInfo.GetDTO();
        BotLogEntryType bt = BotLogEntryType.BotInfo;
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, SWSerializer.Serialize(dto), GetBotGuid().ToString());
        // IsDirty is cleared before the awaited writes, so a call arriving during them returns
        // early instead of logging the same state twice.
        botInfo.IsDirty = false;

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);

        //~~~
        await _botInfoNotificationBuffer.Enqueue(dto);
    }

    /// <summary>
    /// Same dirty gate and timestamp refresh as the BotFeedback overload of AddLogEntryAndNotify,
    /// but no log entry is written; only feedback subscribers are notified.
    /// </summary>
    protected async Task NotifyFeedbackChanged(BotFeedback feedback)
    {
        if (!feedback.IsDirty)
        {
            return;
        }

        feedback.UpdateFeedbackDateTimeUTC();
        BotFeedbackDTO dto = feedback.GetDTO();
        feedback.IsDirty = false;

        //~~~
        await _botFeedbackNotificationBuffer.Enqueue(dto);
    }

    protected async Task AddLogEntryAndNotify(BotFeedback feedback)
    {
        if (!feedback.IsDirty)
        {
            return;
        }

        // The feedback timestamp is refreshed only when something changed, and before the DTO is
        // built, so the DTO carries the new time.
        feedback.UpdateFeedbackDateTimeUTC();
        BotFeedbackDTO dto = feedback.GetDTO();
        BotLogEntryType bt = BotLogEntryType.BotFeedback;
        string contentJSON = SWSerializer.Serialize(dto);
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, contentJSON, GetBotGuid().ToString());
        feedback.IsDirty = false;

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);

        //~~~
        await _botFeedbackNotificationBuffer.Enqueue(dto);
    }

    /// <summary>
    /// No dirty check, so every call writes a log entry. Leg feedback subscribers are fed
    /// separately by BotLegFeedbackUpdated, not by this method.
    /// </summary>
    protected async Task AddLogEntry(BotLegFeedbackDTO dto)
    {
        BotLogEntryType bt = BotLogEntryType.BotLegFeedback;
        string contentJSON = SWSerializer.Serialize(dto);
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, contentJSON, GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    internal async Task AddLogEntryAndNotify(Guid botLegGuid, SWTradeFeedback tradeFeedback)
    {
        BotTradeFeedbackDTO btf = new()
        {
            BotGuid = GetBotGuid(),
            BotLegGuid = botLegGuid,
            DateTimeUTC = _clock.UTCNow,
            TradeFeedback = tradeFeedback.DisplayString
        };

        // Like OnTradeFeedback, it stores the item and notifies subscribers, then also serialises
        // it into the bot log.
        _botTradeFeedback.Enqueue(btf);
        await _botTradeFeedbackNotificationBuffer.Enqueue(btf);

        var bt = BotLogEntryType.TradeFeedback;
        string contentJSON = SWSerializer.Serialize(btf);
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, contentJSON, GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    protected async Task AddLogEntryAndNotify(BotStopReason stopReason)
    {
        // Only the four listed reasons produce a message; any other reason returns without logging
        // anything.
        string str = "";
        switch (stopReason)
        {
            case BotStopReason.Manually:
                str = "The bot was stopped Manually.";
                break;
            case BotStopReason.PCWentToSleep:
                str = "The bot was stopped because the PC went to sleep.";
                break;
            case BotStopReason.ReconFailed:
                str =
                    "The bot was stopped as a safety precaution because Sandwich was unable to reconcile an order this bot placed with the exchange. Sandwich tried to reconcile it multiple times. The bot risks overtrading when it cannot track & reconcile its orders. This problem most often arises due to poor internet connectivity.";
                break;
            case BotStopReason.Error:
                str = "The bot encountered an error.";
                break;
            default:
                return;
        }

        await AddWarningLogEntryAndNotify(str);
    }

    internal async Task AddInfoLogEntryAndNotify(string infoMessage, bool onceOnly = false)
    {
        if (onceOnly)
        {
            // The raw text is the key. The first call records it and appends the suffix, and later
            // calls with the same raw text return before logging.
            if (_onceOnlyInfoMessages.Contains(infoMessage))
            {
                return;
            }

            _onceOnlyInfoMessages.Add(infoMessage);
            infoMessage += " This message will be logged once only.";
        }

        BotLogEntryType bt = BotLogEntryType.Info;
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, infoMessage, GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    internal async Task AddWarningLogEntryAndNotify(string warningMessage, bool onceOnly = false)
    {
        if (onceOnly)
        {
            if (_onceOnlyWarningMessages.Contains(warningMessage))
            {
                return;
            }

            _onceOnlyWarningMessages.Add(warningMessage);
            warningMessage += " This message will be logged once only.";
        }

        BotLogEntryType bt = BotLogEntryType.Warning;
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, warningMessage, GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    /// <summary>
    /// e.ToString() includes the exception type, message and stack trace, so the whole trace ends
    /// up in the bot log.
    /// </summary>
    protected async Task AddErrorLogEntryAndNotify(Exception e)
    {
        BotLogEntryType bt = BotLogEntryType.Exception;
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, e.ToString(), GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    internal async Task AddLogEntryForNewFill(string botLegName, SWFillDTO dto)
    {
        BotLogEntryType bt = BotLogEntryType.NewFill;
        // The entry text is the leg name, a colon, then the fill's log string.
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, botLegName + ": " + dto.ToLogString(), GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    internal async Task AddLogEntryForUpdatedFill(string botLegName, SWFillDTO dto)
    {
        BotLogEntryType bt = BotLogEntryType.UpdatedFill;
        BotLogEntryDTO ble = new BotLogEntryDTO(_clock.UTCNow, bt, botLegName + ": " + dto.ToLogString(), GetBotGuid().ToString());

        await _botLogger.LogItem(ble, LoggerLevel.Debug);
        await NotifyItemLogged(ble);
    }

    //
    protected void CreateBotLogger()
    {
        // Idempotent: a second call keeps the existing logger. The file path is built from the
        // construction time, bot name and guid.
        var shouldInitiateBotLogger = _botLogger == null;
        if (shouldInitiateBotLogger)
        {
            string fileNameAndPath = BotPersistor.GetIndividualBotLogFileNameAndPath(_botInfo.ConstructedUTC, _botInfo.BotName, _botInfo.BotGuid);
            _botLogger = new BotLogger(fileNameAndPath, GetBotGuid().ToString(), _botServicePackage.BufferManager, _logger);
        }
    }

    protected void DisposeOfBotLogger()
    {
        // The reference is not cleared after disposal, so a later CreateBotLogger will not create
        // a replacement.
        _botLogger?.Dispose();
    }

    /// <summary>
    /// Every log helper funnels through here; it is virtual, so a derived bot can change how logged
    /// entries are published.
    /// </summary>
    protected virtual Task NotifyItemLogged(BotLogEntryDTO ble)
    {
        return _botLogNotificationBuffer.Enqueue(ble);
    }

    private async Task DispatchBotLogNotification(BotLogEntryDTO entry)
    {
        // Each callback is wrapped on its own, so one failing log subscriber does not stop
        // delivery to the rest.
        foreach (var botLogNotificationSubscriber in _botLogSubscribers)
        {
            try
            {
                if (botLogNotificationSubscriber != null)
                {
                    await botLogNotificationSubscriber(entry);
                }
            }
            catch (Exception e)
            {
                await _logger.Error(e, nameof(DispatchBotLogNotification));
                // Swallow - display funnel? No.
            }
        }
    }

    //~~~
    private async Task OnlineMonitor_OnlineStatusChanged(OnlineMonitorEventArgs e)
    {
        try
        {
            // The status is stored on the feedback before any logging, so it changes even if the
            // logging below throws.
            _botFeedback.OnlineStatus = e.Status;
            if (e.Status == OnlineStatus.Online)
            {
                await AddInfoLogEntryAndNotify(
                    "The Online Monitor indicates that your internet connection is online and stable again.");
            }
            else if (e.Status == OnlineStatus.Unstable)
            {
                string warningMessage =
                    "The Online Monitor indicates that your internet connection is UNSTABLE. This may have a significant impact on your algo. Please fix your internet.";
                await AddWarningLogEntryAndNotify(warningMessage);
                // Unstable and Offline also log a health summary; any status other than the three
                // handled only updates the field.
                await LogInternetHealth();
            }
            else if (e.Status == OnlineStatus.Offline)
            {
                string warningMessage =
                    $"The Online Monitor indicates that your internet connection is OFFLINE. This will have a significant impact on your algo. Please fix your internet.";
                await AddWarningLogEntryAndNotify(warningMessage);
                await LogInternetHealth();
            }
        }
        catch (Exception ex)
        {
            try
            {
                await AddErrorLogEntryAndNotify(ex);
            }
            catch (Exception ex2)
            {
                //swallow
            }
        }
    }

    private Task LogInternetHealth()
    {
        string infoMessage = "Internet Health Summary. ";
        // Endpoints are listed from worst packet loss to best, e.g. losses of 0.5 and 5 are
        // written with 5 first.
        var eps = _botServicePackage.OnlineMonitor.LatestInternetHealth.Values.OrderByDescending(x => x.PacketLoss);
        foreach (var ep in eps)
        {
            infoMessage += "EndPoint: " + ep.EndPoint + " Packet Loss: " + ep.PacketLoss + "%. ";
        }
        return AddInfoLogEntryAndNotify(infoMessage);
    }

    //~~~
    protected virtual void RaiseExceptionIfSWExchangesOrAccountInstrumentsAreNull()
    {
        // Delegates the check to each leg; the first leg without an exchange or instrument throws
        // and ends the loop.
        foreach (var botLeg in _botLegs.Values)
        {
            botLeg.RaiseExceptionIfSWExchangeOrAccountInstrumentIsNull();
        }
    }

    //~~~
    public async Task ClosePositionsAtMarket()
    {
        string message = "Bot.ClosePositionsAtMarket called: this is a method that was developed for debugging purposes only: to close positions at market quickly. Do not call this in production bots. Users should trade out of sizeable positions / use a bot to trade out of positions.";

        await this._logger.Warn(message);
        await AddInfoLogEntryAndNotify(message);

        // Closes every leg's position at market concurrently and awaits them all together.
        List<Task> closeTasks = new();

        foreach (var botLeg in _botLegs.Values)
        {
            closeTasks.Add(botLeg.ClosePositionAtMarket());
        }

        await Task.WhenAll(closeTasks).WithAggregatedExceptions();
    }

    //~~~
    public virtual void Dispose()
    {
        // The subscriber sets are cleared first, so a dispatch that still runs during disposal
        // finds no callbacks.
        _botInfoSubscribers.Clear();

        _botLogSubscribers.Clear();

        _botFeedbackSubscribers.Clear();
        _botFeedbackSnapshotSubscribers.Clear();

        _botTradeFeedbackSubscribers.Clear();

        _botOrdersDeltaSubscribers.Clear();
        _botFillDeltaSubscribers.Clear();

        _botLegInfoSubscribers.Clear();

        _botLegFeedbackSubscribers.Clear();

        //~~~
        DisposeOfBotLogger();

        // Every buffer created in the constructor is handed back to the BufferManager here,
        // including both incoming signal buffers.
        _botServicePackage.BufferManager.DisposeOfBuffer(_botLogNotificationBuffer);
        _botServicePackage.BufferManager.DisposeOfBuffer(_botInfoNotificationBuffer);

        _botServicePackage.BufferManager.DisposeOfBuffer(_botFeedbackNotificationBuffer);
        _botServicePackage.BufferManager.DisposeOfBuffer(_botFeedbackSnapshotNotificationBuffer);

        _botServicePackage.BufferManager.DisposeOfBuffer(_botTradeFeedbackNotificationBuffer);

        _botServicePackage.BufferManager.DisposeOfBuffer(_botOrderDeltaNotificationBuffer);
        _botServicePackage.BufferManager.DisposeOfBuffer(_botFillDeltaNotificationBuffer);

        _botServicePackage.BufferManager.DisposeOfBuffer(_incomingBotLegInfoBuffer);
        _botServicePackage.BufferManager.DisposeOfBuffer(_botLegInfoNotificationBuffer);

        _botServicePackage.BufferManager.DisposeOfBuffer(_incomingBotLegFeedbackBuffer);
        _botServicePackage.BufferManager.DisposeOfBuffer(_botLegFeedbackNotificationBuffer);
    }

    //~~~~~~
    public abstract Task<BotCreationFeedback> Create(BotParametersDTO prms, WebService.Models.OrderCreationSource creationSource, bool addToSession = true);

    internal abstract string GetSerialisedBotToPersist();

    internal abstract void ConstructBotFromSerialisedFileContents(string serializedFileContents);
    public abstract Task<List<ValidationFeedback>> TryEditParams(BotParametersDTO prms);

    public abstract Task WriteBotLogsToCSV();

    /// <summary>
    /// Called by the parameterless GetSWSubscriptions; a null or empty result adds nothing.
    /// </summary>
    protected abstract List<SWSubscription> GetBotSpecificSubscriptions();
    protected abstract List<SWSubscription> GetBotSpecificSubscriptions(object invocationTargetClass);

    /// <summary>
    /// Used by PlaceManualMarketOrderOnBotLeg; the sign of the quantity carries the side, and the
    /// amount is in the user's currency.
    /// </summary>
    protected abstract Task PlaceMarketOrderOnLeg(BotLeg leg, decimal signedQuantityUserCurrency);

    /// <summary>
    /// Consulted on every timer tick: true finishes the bot and cancels its orders, while false or
    /// null keep it running.
    /// </summary>
    protected abstract Task<bool?> CheckIfBotIsFinishedBuyingAndSelling();

    protected abstract Task BotSpecificExceptionHandling(Exception ex);
}
