/*
 * Routes one bot socket's channel subscription requests to the right bot and sends that bot's
 * pushed updates back over the same socket. A request's channel string is mapped to an SWChannel
 * and passed through a per-channel wrapper into HandleBotSubscription. That method resolves the
 * bot by guid, calls the bot's subscribe method with one of this class's Handle callbacks, and
 * sends a success response only when that call returns true. Each callback wraps its DTO in one
 * field of a new SWBotSocketMessage and sends it. The shared _disposed flag stops request handling
 * and callback sends once Dispose has run. Dispose then starts, without awaiting, an unsubscribe
 * pass over the channels the bot reports for this manager.
 */
using MITEVEX.Engine.Algos.Bots;
using MITEVEX.Engine.Algos.Bots.Spreader;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.Interfaces.Algos.Bots;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels
{
    /// <summary> This class manages a bot subscriptions for a specific BotSocket <see cref="EngineSideBotSocket"/> 
    /// It is responsible for keeping track of all Bot subscriptions for a specific BotSocket, and for sending updates to those subscriptions</summary>
    internal class BotSubscriptionManager : IDisposable
    {
        /// <summary>
        /// Set once by Dispose. HandleSubscriptionRequest and every Handle callback check it first
        /// and do nothing when it is true.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Resolves a parsed Guid to a live session bot in TryGetBotAndSendErrorMessageIfNotFound.
        /// </summary>
        private readonly BotFather _botFather;
        /// <summary>
        /// Used only for its Logger, to warn about channel strings that cannot be parsed during
        /// unsubscribe.
        /// </summary>
        private readonly BotServicePackage _botServicePackage;
        /// <summary>
        /// Guid string fixed at construction. RequestSubscriptionStatus uses it rather than any
        /// guid in a request, so status is always reported for this bot.
        /// </summary>
        private string _botGuid;

        /// <summary> Reference to the server socket this <see cref="BotSubscriptionManager"/> is associated with </summary>
        private EngineSideBotSocket _serverSocket;

        /// <summary>
        /// Only stores its arguments. No subscription exists until HandleSubscriptionRequest runs.
        /// </summary>
        internal BotSubscriptionManager(string botGuid, EngineSideBotSocket serverSocket, 
            BotServicePackage botsServicePackage, BotFather botFather)
        {
            _botFather = botFather;
            _botServicePackage = botsServicePackage;
            _botGuid = botGuid;
            _serverSocket = serverSocket;
        }

        /// <summary>
        /// Entry point for one subscription request. Unknown channel names get an error carrying
        /// the request's BobId. Otherwise the Subscribe flag picks the direction and the channel
        /// picks the handler.
        /// </summary>
        internal async Task HandleSubscriptionRequest(SWBotSocketMessage sm)
        {
            if (_disposed) return;

            // The lookup is on the raw wire string, so a name missing from NewDelhiChannels is
            // rejected before any bot lookup happens.
            if (!NewDelhiStatics.NewDelhiChannels.TryGetValue(sm.SubscriptionRequest.Channel, out SWChannel channel))
            {
                await SendErrorMessage("Unknown Channel " + sm.SubscriptionRequest.Channel, sm);
                return;
            }

            // A false Subscribe flag, which is the default for a bool, means UnSubscribe.
            SWSubscribeType subscriptionType = sm.SubscriptionRequest.Subscribe ? SWSubscribeType.Subscribe : SWSubscribeType.UnSubscribe;

            switch (channel)
            {
                case SWChannel.BotLogs:
                    await HandleBotLogsSubscription(sm, subscriptionType);
                    break;
                case SWChannel.BotInfo:
                    await HandleBotInfoSubscription(sm, subscriptionType);
                    break;
                case SWChannel.BotFeedback:
                    await HandleBotFeedbackSubscription(sm, subscriptionType);
                    break;
                case SWChannel.BotOrders:
                    await HandleBotOrdersSubscription(sm, subscriptionType);
                    break;
                case SWChannel.BotOrderPlacementFeedback:
                    await HandleBotOrderPlacementFeedbackSubscription(sm, subscriptionType);
                    break;
                case SWChannel.BotFeedbackSnapshots:
                    await HandleBotFeedbackSnapshotsSubscription(sm, subscriptionType);
                    break;
                case SWChannel.SpreadOrderbookSnapshots:
                    await HandleSpreadOrderbookSnapshotsSubscription(sm, subscriptionType);
                    break;
                case SWChannel.SpreaderBotCandles:
                    await HandleSpreaderBotCandleSubscription(sm, subscriptionType);
                    break;
                // Reached for a channel that is in NewDelhiChannels but has no bot handler in this
                // switch. The error names the parsed enum value rather than the raw string.
                default:
                    await SendErrorMessage($"Unknown Channel {channel}", sm);
                    break;
            }
        }

        /// <summary>
        /// Each wrapper binds one channel to its subscribe method, so HandleBotSubscription stays
        /// the same for every channel. UnsubscribeFromAllFeeds reuses these wrappers.
        /// </summary>
        private async Task HandleBotLogsSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToBotLogsNotifications);
        }
        private async Task HandleBotInfoSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToBotInfoNotifications);
        }
        private async Task HandleBotFeedbackSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToBotFeedbackNotifications);
        }
        private async Task HandleBotOrdersSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToBotOrderDeltas);
        }
        private async Task HandleBotOrderPlacementFeedbackSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToBotOrderPlacementFeedback);
        }
        private async Task HandleBotFeedbackSnapshotsSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToBotFeedbackSnapshot);
        }
        private async Task HandleSpreadOrderbookSnapshotsSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToSpreadOrderBookSnapshots);
        }
        private async Task HandleSpreaderBotCandleSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType)
        {
            await HandleBotSubscription(sm, subscriptionType, SubscribeToSpreaderBotCandles);
        }


        /// <summary>
        /// Shared path for every channel: resolve the bot (the lookup sends its own errors), run
        /// the channel's subscribe function, and acknowledge only on true. A false result sends
        /// nothing back. The response carries the bot's own guid, not the request's string.
        /// </summary>
        private async Task HandleBotSubscription(SWBotSocketMessage sm, SWSubscribeType subscriptionType,
            Func<IBot, SWSubscribeType, Task<bool>> subscribeFunc)
        {
            // Lookup errors are tagged with the request's MessageId but, unlike the
            // SendErrorMessage overload that takes the message, carry no BobId.
            var bot = await TryGetBotAndSendErrorMessageIfNotFound(sm.SubscriptionRequest.BotGuid, sm.MessageId);

            if (bot != null && await subscribeFunc(bot, subscriptionType))
                await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, bot.GetBotGuid(), subscriptionType);
        }

        /// <summary>
        /// The bot receives the matching Handle callback. The bool it returns decides whether a
        /// success response is sent.
        /// </summary>
        private async Task<bool> SubscribeToBotLogsNotifications(IBot bot, SWSubscribeType subscriptionType)
        {
            return await bot.SubscribeToLogNotifications(subscriptionType, HandleBotLogs);
        }

        private async Task<bool> SubscribeToBotInfoNotifications(IBot bot, SWSubscribeType subscriptionType)
        {
            return await bot.SubscribeToBotInfoNotifications(subscriptionType, HandleBotInfo);
        }

        private async Task<bool> SubscribeToBotFeedbackNotifications(IBot bot, SWSubscribeType subscriptionType)
        {
            return await bot.SubscribeToBotFeedbackNotifications(subscriptionType, HandleBotFeedback);
        }

        private async Task<bool> SubscribeToBotOrderDeltas(IBot bot, SWSubscribeType subscriptionType)
        {

            return await bot.SubscribeToBotOrderDeltas(subscriptionType, HandleBotOrderDeltas);
        }

        private async Task<bool> SubscribeToBotOrderPlacementFeedback(IBot bot, SWSubscribeType subscriptionType)
        {
            // This channel subscribes through the bot's trade feedback method. Its callback sends
            // a BotTradeFeedbackDTO in the BotOrderPlacementFeedback field.
            return await bot.SubscribeToBotTradeFeedback(subscriptionType, HandleBotOrderPlacementFeedback);
        }

        private async Task<bool> SubscribeToBotFeedbackSnapshot(IBot bot, SWSubscribeType subscriptionType)
        {
            // Spreader-only channel. For any other IBot the pattern match fails and &&
            // short-circuits, so nothing is subscribed. False comes back and no success response
            // is sent.
            return bot is SpreaderBot spreaderBot &&
                  await spreaderBot.SubscribeToBotFeedbackSnapshot(subscriptionType, HandleBotFeedbackSnapshots);
        }

        private async Task<bool> SubscribeToSpreadOrderBookSnapshots(IBot bot, SWSubscribeType subscriptionType)
        {
            // Same SpreaderBot-only rule as the feedback snapshot channel.
            return bot is SpreaderBot spreaderBot && await spreaderBot.SubscribeToSpreadOrderBookSnapshots(subscriptionType, HandleSpreaderBotOrderbookSnapshots);
        }
        private async Task<bool> SubscribeToSpreaderBotCandles(IBot bot, SWSubscribeType subscriptionType)
        {
            return bot is SpreaderBot spreaderBot && await spreaderBot.SubscribeToSpreaderBotCandles(subscriptionType, HandleSpreaderBotCandles);
        }
        /// <summary>
        /// Callbacks handed to the bot. Once disposed, each returns a completed task and sends
        /// nothing. Otherwise it sets exactly one field of a new SWBotSocketMessage and sends it
        /// over _serverSocket.
        /// </summary>
        private Task HandleBotLogs(BotLogEntryDTO botLogs)
        {
            if(_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { BotLogs = botLogs });
        }

        private Task HandleBotInfo(BotInfoDTO botInfo)
        {
            if(_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { BotInfo = botInfo });
        }

        private Task HandleBotFeedback(BotFeedbackDTO botFeedback)
        {
            if (_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { BotFeedback = botFeedback });
        }

        private Task HandleBotOrderDeltas(BotOrdersDTO botOrders)
        {
            if (_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { BotOrders = botOrders });
        }

        private Task HandleBotOrderPlacementFeedback(BotTradeFeedbackDTO botTradeFeedback)
        {
            if (_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { BotOrderPlacementFeedback = botTradeFeedback });
        }

        /// <summary>
        /// Snapshots use the same BotFeedbackDTO type as live feedback but go out in the separate
        /// BotFeedbackSnapshots field.
        /// </summary>
        private Task HandleBotFeedbackSnapshots(BotFeedbackDTO botFeedbackSnapshot)
        {
            if (_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { BotFeedbackSnapshots = botFeedbackSnapshot });
        }

        private Task HandleSpreaderBotOrderbookSnapshots(SpreadOrderbookSnapshot orderbook)
        {
            if (_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { SpreadOrderbookSnapshots = orderbook });
        }

        private Task HandleSpreaderBotCandles(SpreadCandleDTOExtended candle)
        {
            if (_disposed) return Task.CompletedTask;// If we are being disposed, we don't want to send any more messages
            return _serverSocket.Send(new SWBotSocketMessage() { SpreadCandle = candle });
        }

        /// <summary> Handles creating and sending error messages. It should still be awaited to ensure that the error message is sent before moving on </summary>
        private async Task SendErrorMessage(string message, SWBotSocketMessage sm)
        {
            // Passes the request's BobId and an empty final argument, so this overload needs
            // sm.SubscriptionRequest to be set.
            await _serverSocket.CreateErrorMessageAndSendItBack(sm.MessageId, message, sm.SubscriptionRequest.BobId, "");
        }

        /// <summary> Handles creating and sending error messages. It should still be awaited to ensure that the error message is sent before moving on </summary>
        private async Task SendErrorMessage(uint messageId, string message)
        {
            // Used by the bot lookup, which has only a message id, so this error carries no BobId.
            await _serverSocket.CreateErrorMessageAndSendItBack(messageId, message);
        }

        /// <summary>
        /// Gets a status of all subscriptions for a specific <see cref="EngineSideBotSocket"/>. It should still be awaited to ensure that the error message is sent before moving on
        /// </summary>
        internal async Task<List<SubscriptionStatusResponse>> RequestSubscriptionStatus(uint originalMessageId)
        {
            // If the bot cannot be resolved from _botGuid, an error goes out for originalMessageId
            // and the list comes back empty. Callers can therefore always AddRange the result.
            var ssrs = new List<SubscriptionStatusResponse>();

            var bot = await TryGetBotAndSendErrorMessageIfNotFound(_botGuid, originalMessageId);
            if (bot != null)
            {
                // The bot is asked for its subscriptions with this manager as the argument. Each
                // result becomes one row stamped with this bot's guid and the original message id.
                var subs = bot.GetSWSubscriptions(this);

                ssrs.AddRange(subs.Select(x => new SubscriptionStatusResponse()
                {
                    BotGuid = _botGuid,
                    OriginalMessageId = originalMessageId,
                    Channel = x.Channel,
                    SymbolSW = x.SymbolSW,
                    CurrencyType = x.CurrencyType,
                }).ToList());
            }

            return ssrs;
        }

        /// <summary>
        /// Three checks run in order, and each one sends its own error and returns null: a null or
        /// empty string, text that does not parse as a Guid, and a Guid with no session bot in
        /// BotFather. Only a parsed Guid that is found yields a bot.
        /// </summary>
        private async Task<IBot> TryGetBotAndSendErrorMessageIfNotFound(string botGuidString, uint messageId)
        {
            if (string.IsNullOrEmpty(botGuidString))
            {
                await SendErrorMessage(messageId, "BotGuid must be populated on Bot subscription.");
                return null;
            }

            if (!Guid.TryParse(botGuidString, out var botGuid))
            {
                await SendErrorMessage(messageId, "Invalid BotGuid format: " + botGuidString);
                return null;
            }

            if (!_botFather.TryGetSessionBot(botGuid, out var bot))
            {
                await SendErrorMessage(messageId, "Could not find Bot with Guid: " + botGuidString);
                return null;
            }

            return bot;
        }

        /// <summary>
        /// Echoes BobId, APIKeyUniqueId, MessageId and the raw channel string from the request.
        /// Success is always true because this runs only after a subscribe function returned true.
        /// </summary>
        private async Task CreateSuccessfulSubscriptionResponseAndSendItBack(SWBotSocketMessage osr, Guid botGuid, SWSubscribeType subscribeType)
        {
            
            SubscriptionResponse s = new SubscriptionResponse()
            {
                BobId = osr.SubscriptionRequest.BobId,
                APIKeyUniqueId = osr.SubscriptionRequest.APIKeyUniqueId,
                OriginalMessageId = osr.MessageId,
                BotGuid = botGuid.ToString(),
                Channel = osr.SubscriptionRequest.Channel,
                Subscribe = subscribeType == SWSubscribeType.Subscribe,
                Success = true
            };

            await _serverSocket.Send(new SWBotSocketMessage() { SubscriptionResponse = s });
        }

        /// <summary>
        /// Reads the current subscriptions through RequestSubscriptionStatus with message id 0,
        /// maps each channel string back to SWChannel, and calls the matching wrapper with
        /// UnSubscribe. The wrappers are called directly, so the _disposed check in
        /// HandleSubscriptionRequest does not apply here.
        /// </summary>
        private async Task UnsubscribeFromAllFeeds()
        {
            var subscriptions = await RequestSubscriptionStatus(0);
            foreach (var s in subscriptions)
            {
                // Channel strings that do not parse as SWChannel are logged as a warning and
                // skipped.
                if (Enum.TryParse<SWChannel>(s.Channel, out var channel))
                {
                    switch (channel)
                    {
                        case SWChannel.BotLogs:
                            await HandleBotLogsSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.BotInfo:
                            await HandleBotInfoSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.BotFeedback:
                            await HandleBotFeedbackSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.BotOrders:
                            await HandleBotOrdersSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.BotOrderPlacementFeedback:
                            await HandleBotOrderPlacementFeedbackSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.BotFeedbackSnapshots:
                            await HandleBotFeedbackSnapshotsSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.SpreadOrderbookSnapshots:
                            await HandleSpreadOrderbookSnapshotsSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                        case SWChannel.SpreaderBotCandles:
                            await HandleSpreaderBotCandleSubscription(new SWBotSocketMessage(), SWSubscribeType.UnSubscribe);
                            break;
                    }
                }
                else
                {
                    await _botServicePackage.Logger.LogWarningMessageOnce("Unexpected Channel " + s.Channel + " encountered in " + GetType().Name, null);
                }
            }
        }

        /// <summary>
        /// Sets _disposed first so the callbacks stop sending, then starts UnsubscribeFromAllFeeds
        /// without awaiting it. Dispose returns before the unsubscribes finish, and no exception
        /// from that task is observed here.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;

            _ = UnsubscribeFromAllFeeds();
        }
    }
}
