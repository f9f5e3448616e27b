/*
 * Keeps a client-side websocket to the platform's own API and holds a local table of subscriptions
 * that follows what the server reports. Outgoing messages get a rolling message id and a UTC
 * timestamp in SendAsync or Subscribe, then go to the base Send. Incoming frames are decompressed
 * in ProcessData and parsed in ProcessMessage. There they either update the subscription table,
 * get logged as server errors, or reach the subclass's HandleData. Two one-shot timers, started in
 * the constructor and re-armed after each run, send a ping every 10 seconds and request the
 * server's subscription list every 15 seconds, but only while the socket is open and connected.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Models.EngineModels;
using MITEVEX.Engine.Time;
using MITEVEX.WebService.Models;
using MITEVEX.Models.DTO.Public;
using System.Threading;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    /// <summary>
    /// T is the concrete message type every incoming string is deserialized into. It must derive
    /// from SWSocketMessageBase so this class can read the ping, subscription, status and error
    /// fields before handing the message to HandleData.
    /// </summary>
    public abstract class ClientSideBosSocket<T> : BosSocketBase where T : SWSocketMessageBase
    {
        /// <summary>
        /// One static key shared by every subclass instance and passed up to the base constructor.
        /// NeedsAuthentication returns false, so the socket never builds an authentication request
        /// from it.
        /// </summary>
        protected static readonly ApiKey _key = new ApiKey
        {
            ExchangeName = ExchangeName.None,
            AccountName = "ClientSide",
            Id = "VeryUniqueId",
            Secret = "WellKeptSecret",
            Valid = true,
            Created = SWDateTime.Now
        };

        private readonly IServerConfig _serverConfig;
        /// <summary>
        /// Path suffix appended to the configured websocket base URL, for example "public" for the
        /// public subclass.
        /// </summary>
        private string _endpoint;

        /// <summary>
        /// The test and live URLs are built the same way, so both resolve to the configured base
        /// URL plus the endpoint.
        /// </summary>
        public override string WsUrlTest
        {
            get
            {
                return NewDelhiStatics.GetApiWebSocketBaseUrl(_serverConfig) + _endpoint;
            }
        }

        public override string WsUrlLive
        {
            get
            {
                return NewDelhiStatics.GetApiWebSocketBaseUrl(_serverConfig) + _endpoint;
            }
        }


        /// <summary>
        /// Starts at 1 and is shared by SendAsync and Subscribe. Both reset it to 1 once it exceeds
        /// 4294967195, which is 100 below uint.MaxValue (4294967295), so the post-increment never
        /// wraps to 0.
        /// </summary>
        private uint _messageId = 1;
        private Timer _pingTimer;
        /// <summary>
        /// Both timers are created with period Infinite and re-armed in their callbacks' finally
        /// blocks. The delay therefore counts from the end of the previous run, and two runs of the
        /// same callback never overlap.
        /// </summary>
        private int _pingTimerDelayMS = 10000;

        private Timer _listSubscriptionsTimer;
        private int _listSubscriptionsTimerDelayMS = 15000;

        /// <summary>
        /// The timers start here, so the first ping is attempted 10 seconds after construction and
        /// the first status request 15 seconds after. Until the socket is open and connected, each
        /// tick does nothing except re-arm.
        /// </summary>
        public ClientSideBosSocket(string endpoint, ApiKey key, ILogger logger, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, ClientCertificateManager clientCertificateManager, IServerConfig serverConfig) :
            base(key, logger, name, description, exchangeServicePackage, sWFunnel, clientCertificateManager)
        {
            _serverConfig = serverConfig;
            _endpoint = endpoint;

            UseSubscriptionsNew_ACTIVE_mechanism = true;

            _listSubscriptionsTimer = new Timer(ListSubscriptionsTimerCallback, null, _listSubscriptionsTimerDelayMS, Timeout.Infinite);
            _pingTimer = new Timer(PingTimerCallBack, null, _pingTimerDelayMS, Timeout.Infinite);

            // Connection headers are produced on demand by GetCustomHeaderItems, which signs
            // against WsUrlLive.
            GetCustomHeaders = GetCustomHeaderItems;
        }

        /// <summary>
        /// Timer callbacks cannot return a Task, so this method is async void. Every exception is
        /// caught here because one escaping an async void method is rethrown on the thread pool and
        /// can end the process.
        /// </summary>
        private async void PingTimerCallBack(object? state)
        {
            try
            {
                if (IsOpen && IsConnected)
                {
                    var request = new SWSocketMessageBase();
                    request.PingPong = "ping";
                    await SendAsync(request);
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed so that the finally block still re-arms the
                // timer.
                try
                {
                    await Logger.Error(ex, "PingTimerCallBack");
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                try
                {
                    // Dispose sets the field to null, so after disposal the null-conditional call
                    // skips re-arming. The catch covers a dispose that happens between the null
                    // check and Change.
                    _pingTimer?.Change(_pingTimerDelayMS, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {

                }
            }
        }

        private async void ListSubscriptionsTimerCallback(object? state)
        {
            try
            {
                if (IsOpen && IsConnected)
                {
                    // The server's reply comes back as SubscriptionStatusResponses and is handled
                    // in ProcessMessage.
                    await MakeSubscriptionStatusRequest();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, "ListSubscriptionsTimerCallback");
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                _listSubscriptionsTimer?.Change(_listSubscriptionsTimerDelayMS, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Must return the same key for a request, a subscription response and a status entry that
        /// describe the same stream. That shared key is the only way responses find the entry that
        /// Subscribe added.
        /// </summary>
        protected abstract string GetSubscriptionID(SubscriptionRequest request);


        /// <summary>
        /// Builds both the subscribe and the unsubscribe message from one request, calling
        /// CreateSubscriptionRequest with true and then false, so the stored entry carries
        /// ready-made requests for both directions.
        /// </summary>
        protected BosSocketSubscriptionBase CreateBaseSubscription(SubscriptionRequest request)
        {
            var subscriptionRequestMessage = new SWSocketMessageBase();
            subscriptionRequestMessage.SubscriptionRequest = CreateSubscriptionRequest(true, request);

            var unsubscriptionRequestMessage = new SWSocketMessageBase();
            unsubscriptionRequestMessage.SubscriptionRequest = CreateSubscriptionRequest(false, request);

            var subscription = new BosSocketSubscriptionBase
            {
                SubscribeRequest = CreateClientSideRequestBase(subscriptionRequestMessage),
                UnSubscribeRequest = CreateClientSideRequestBase(unsubscriptionRequestMessage)
            };
            return subscription;
        }

        protected abstract SubscriptionRequest CreateSubscriptionRequest(bool subscribe, SubscriptionRequest request);

        /// <summary>
        /// Chooses the request type for the base class. A subscription request follows its
        /// Subscribe flag, and a status request counts as Subscription. Anything else, such as a
        /// ping or an error response, keeps the default of UnSubscription.
        /// </summary>
        protected ClientSideRequestBase CreateClientSideRequestBase(SWSocketMessageBase socketMessage)
        {
            var type = BosSocketRequestType.UnSubscription;
            if (socketMessage.SubscriptionRequest != null)
            {
                type = socketMessage.SubscriptionRequest.Subscribe ? BosSocketRequestType.Subscription : BosSocketRequestType.UnSubscription;
            }
            else if (socketMessage.SubscriptionStatusRequest == true)
            {
                type = BosSocketRequestType.Subscription;
            }
            return new ClientSideRequestBase(type, socketMessage);
        }

        protected Task MakeSubscriptionStatusRequest()
        {
            var subscriptionStatusRequestMessage = new SWSocketMessageBase();
            subscriptionStatusRequestMessage.SubscriptionStatusRequest = true;
            return SendAsync(subscriptionStatusRequestMessage);
        }

        /// <summary>
        /// Incoming binary frames are compressed. A failure in decompression or in handling is
        /// logged, and the frame is dropped.
        /// </summary>
        protected override async Task ProcessData(byte[] data)
        {
            try
            {
                var decompressed = EngineUtils.Decompress(data);
                await ProcessMessage(decompressed);
            }
            catch (Exception e)
            {
                await Logger.Error(e, "ProcessData");
            }
        }

        protected abstract Task HandleData(T message);

        /// <summary>
        /// The order of checks matters. Empty strings and pongs stop first. Subscription responses
        /// return after updating the table. Status lists do not return, so they fall through to the
        /// error check and to HandleData. An error response returns after logging, and only what
        /// remains reaches HandleData.
        /// </summary>
        protected override async Task ProcessMessage(string messageString)
        {
            uint? messageId = null;
            try
            {
                if (string.IsNullOrEmpty(messageString))
                {
                    return;
                }

                T? message = null;
                try
                {
                    // A parse failure is only logged here. The message stays null, and the null
                    // check below returns.
                    message = SWSerializer.Deserialize<T>(messageString);
                }
                catch (Exception)
                {
                    await Logger.Error($"messageString that failed parsing was: ", "ProcessMessage");
                    await Logger.Error(messageString, "ProcessMessage");
                }
                if (message == null)
                {
                    var error = "NewDelhiPublicClientSocket could not deserialize message: " + messageString;
                    await Logger.Error(error, "ProcessMessage");
                    return;
                }

                if (message.PingPong == "pong")
                {
                    return;
                }

                // Recorded only after a successful parse, so the catch block can send back an
                // error that names this id. Failures before this point are only logged.
                messageId = message.MessageId;

                if (message.SubscriptionResponse != null)
                {
                    var subID = GetSubscriptionID(message.SubscriptionResponse);
                    // A response whose Success is not true changes nothing and ends at the return
                    // below.
                    if (message.SubscriptionResponse.Success == true)
                    {
                        if (message.SubscriptionResponse.Subscribe == true)
                        {
                            await WriteToSocketLog("Received message: " + messageString);

                            // A confirmed subscribe with no local entry is adopted into the table,
                            // so later status lists find it.
                            if (!TryGetSubscription(subID, out var sub))
                            {
                                sub = CreateBaseSubscription(message.SubscriptionResponse);
                                await TryAddSubscription(subID, sub);
                            }
                            sub.IsActive = true;
                            sub.MessageNoticed();
                        }
                        else // subscribe == false
                        {
                            await WriteToSocketLog("Received message: " + messageString);

                            // The entry is removed only if Subscribe marked it for unsubscription.
                            // Otherwise it stays in the table, inactive.
                            if (TryGetSubscription(subID, out var sub))
                            {
                                sub.IsActive = false;
                                if (sub.MarkedForUnsubscription)
                                {
                                    await TryRemoveSubscription(subID);
                                }
                            }
                        }
                    }



                    return;
                }

                // Reconciles the table with the server's list. Example: local entries A, B and C,
                // server lists A and D. D is added as active. B and C become inactive, and either
                // is removed if marked. A's IsActive is left unchanged.
                if (message.SubscriptionStatusResponses != null)
                {
                    var foundSubscriptionIDs = new HashSet<string>();

                    // Sorting only fixes the order in which missing entries are added.
                    foreach (var subscriptionStatus in message.SubscriptionStatusResponses.OrderBy(x => x.BobId).ThenBy(y => y.Channel))
                    {
                        // Implement in child classes
                        var subID = GetSubscriptionID(subscriptionStatus);

                        if (!TryGetSubscription(subID, out var sub))
                        {
                            sub = CreateBaseSubscription(subscriptionStatus);
                            sub.IsActive = true;
                            sub.MessageNoticed();
                            await TryAddSubscription(subID, sub);
                        }

                        foundSubscriptionIDs.Add(subID);
                    }

                    foreach(var subscription in GetBosSocketSubscriptionsInternal())
                    {
                        if(!foundSubscriptionIDs.Contains(subscription.SubscriptionId))
                        {
                            subscription.IsActive = false;

                            if (subscription.MarkedForUnsubscription)
                            {
                                await TryRemoveSubscription(subscription.SubscriptionId);
                            }
                        }
                    }
                }

                // Server error responses are logged once and never reach HandleData.
                if (message.ErrorResponse != null)
                {
                    var info = "This client side websocket received an error message relating to the message it sent with original message id " + message.ErrorResponse.OriginalMessageId;
                    if (!string.IsNullOrEmpty(message.ErrorResponse.Message))
                    {
                        info = info + " The message read: " + message.ErrorResponse.Message;
                    }

                    await Logger.LogWarningMessageOnce(info, null);
                    return;
                }

                await HandleData(message);
            }
            catch (Exception e)
            {
                await Logger.Error(e, "ProcessMessage");
                // When the failing message carried an id, an error naming that id is sent back.
                // Any failure while sending it is swallowed.
                if (messageId.HasValue)
                {
                    try
                    {
                        var errorResponse = new ErrorResponse();
                        errorResponse.OriginalMessageId = messageId.Value;
                        errorResponse.Message = $"There was an error with messageId {messageId}. " + e.Message;
                        var request = new SWPublicSocketMessage();
                        request.ErrorResponse = errorResponse;
                        var clientSideRequest = new ClientSideRequestBase(BosSocketRequestType.Other, request);
                        await Send(clientSideRequest, "ProcessMessage");
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// For a subscribe, the entry is added to the table before the request is sent, and the
        /// server's confirmation in ProcessMessage then sets it active. The incoming message must
        /// carry a non-null SubscriptionRequest.
        /// </summary>
        protected async Task Subscribe(SWSocketMessageBase socketMessage)
        {
            if(_messageId > 4294967195)
            {
                _messageId = 1;
            }
            socketMessage.MessageId = _messageId++;
            socketMessage.SendingTimeStampUTC = SWDateTime.UTCNow;
            var request = socketMessage.SubscriptionRequest;
            var bosSocketSubscriptionPOCO = CreateBaseSubscription(request);
            string topic = GetSubscriptionID(request);
            if (request.Subscribe == true)
            {
                await WriteToSocketLog("Subscribe - " + topic);
                await TryAddSubscription(topic, bosSocketSubscriptionPOCO);
                await Send(CreateClientSideRequestBase(socketMessage), "Subscribe");
            }
            else 
            {
                await WriteToSocketLog("Unsubscribe - " + topic);
                // An unsubscribe waits for the entry to exist: up to three checks, each failed
                // check followed by a 2-second delay, so about 6 seconds at most. If the entry
                // never appears, nothing is sent. Once found, it is marked so that the
                // confirmation or the next status list removes it.
                for (int ii = 0; ii < 3; ii++)
                {
                    if (TryGetSubscription(topic, out var sub))
                    {
                        sub.MarkedForUnsubscription = true;
                        await Send(CreateClientSideRequestBase(socketMessage), "Subscribe");
                        break;
                    }
                    await Task.Delay(2000);
                }
            }
        }

        /// <summary>
        /// Stamps the next id and the current UTC time before wrapping and sending, so every
        /// message sent through here carries its own id.
        /// </summary>
        protected async Task SendAsync(SWSocketMessageBase socketMessage)
        {
            if (_messageId > 4294967195)
            {
                _messageId = 1;
            }
            socketMessage.MessageId = _messageId++;
            socketMessage.SendingTimeStampUTC = SWDateTime.UTCNow;
            var request = CreateClientSideRequestBase(socketMessage);
            await Send(request, "SendAsync");
        }

        protected override bool NeedsAuthentication()
        {
            return false;
        }

        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The headers come from an ECDSA signing helper over the live URL and the engine settings.
        /// </summary>
        public Dictionary<string, string> GetCustomHeaderItems()
        {
            return SWCryptographyService.GetWebSocketECDSAHeaderItems(WsUrlLive, _exchangeServicePackage.EngineSettingsService);
        }

        /// <summary>
        /// Topics with no local entry are ignored. Each matched entry records that data arrived.
        /// </summary>
        protected void NotifyMessagesPerTopic(HashSet<string> topics)
        {
            foreach (var topic in topics)
            {
                if (TryGetSubscription(topic, out var sub))
                {
                    sub.MessageNoticed();
                }
            }
        }

        /// <summary>
        /// Returns ExchangeName.None for a null id or for a value that is not a defined enum
        /// member. Unknown ids therefore still yield a key such as "None|Prices|X".
        /// </summary>
        protected ExchangeName ParseExchangeNameFromBobId(int? bobId)
        {
            if (bobId != null)
            {
                if(Enum.IsDefined(typeof(ExchangeName), bobId))
                {
                    return (ExchangeName)bobId.Value;
                }
            }
            return ExchangeName.None;
        }


        /// <summary>
        /// Goes through SendAsync, so the error gets a new id of its own and refers to the failed
        /// message only through OriginalMessageId.
        /// </summary>
        protected async Task CreateErrorMessageAndSendItBack(uint originalMessageId, string message, int? bobId)
        {
            var debugInfo = new ErrorResponse();
            debugInfo.BobId = bobId;
            debugInfo.OriginalMessageId = originalMessageId;
            debugInfo.Message = message;
            var request = new SWSocketMessageBase();
            request.ErrorResponse = debugInfo;
            await SendAsync(request);
        }

        /// <summary>
        /// The timers are disposed and nulled before the base is disposed. Nulling them stops the
        /// callbacks from re-arming.
        /// </summary>
        public override void Dispose()
        {
            _pingTimer?.Dispose();
            _pingTimer = null;
            _listSubscriptionsTimer?.Dispose();
            _listSubscriptionsTimer = null;
            base.Dispose();
        }
    }
}
