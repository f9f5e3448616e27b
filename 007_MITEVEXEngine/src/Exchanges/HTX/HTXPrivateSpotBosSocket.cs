/*
 * Runs a private spot websocket session: it builds a signed authentication request, keeps track of
 * subscriptions to account, order and trade topics, and sorts incoming frames. Subscription
 * entries are stored and looked up by topic through TryAddSubscription, TryGetSubscription and
 * TryRemoveSubscription. Subscribe writes an entry before sending its request, and ProcessMessage
 * later activates, deactivates or removes that entry when a "sub" or "unsub" reply with code "200"
 * arrives for the same channel. Push frames are handed to the delegate given to the constructor,
 * ping frames get a pong that echoes the ping's ts, and an auth reply with code "200" marks the
 * socket authenticated.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;

namespace MITEVEX.Engine.Exchanges.HTX
{
    public class HTXPrivateSpotBosSocket : HTXSocketBase
    {

        /// <summary>
        /// Awaited inside ProcessMessage for every frame whose action is "push"; anything it throws
        /// is caught and logged by ProcessMessage's catch block.
        /// </summary>
        private Func<HTX_Private_Spot_Socket_Base_Message, Task> _messageProcessor;
        /// <summary>
        /// Reading this throws, so the socket can only be pointed at the live URL.
        /// </summary>
        public override string WsUrlTest => throw new NotImplementedException("No testnet for HTX");
        public override string WsUrlLive => "wss://api.huobi.pro/ws/v2";



        /// <summary>
        /// These strings serve both as the Channel of sub/unsub requests and as the lookup key for
        /// subscription entries. A reply whose channel text differs from them is registered by
        /// ProcessMessage as a separate entry and does not update the original one.
        /// </summary>
        public string SpotAccountUpdatesSubscription = "accounts.update#2";
        public string SpotOrdersSubscription = "orders#*";
        public string SpotTradesSubscription = "trade.clearing#*";
        

        public HTXPrivateSpotBosSocket(Func<HTX_Private_Spot_Socket_Base_Message, Task> messageProcessor, ApiKey key, ILogger logger, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) 
            : base(key, logger, "HTX Private Spot Socket", "HTX Private Spot Socket", exchangeServicePackage, sWFunnel)
        {
            _messageProcessor = messageProcessor;
        }



        /// <summary>
        /// The unsubscribe request is built together with the subscribe request, so it is already
        /// stored in the entry when an unsubscribe is needed later; both requests carry the same
        /// topic as Channel.
        /// </summary>
        private BosSocketSubscriptionBase CreateBaseSubscription(string topic)
        {
            HTX_Private_Spot_Socket_Base_Message subscribeRequest = new HTX_Private_Spot_Socket_Base_Message(BosSocketRequestType.Subscribe);
            subscribeRequest.Action = "sub";
            subscribeRequest.Channel = topic;

            HTX_Private_Spot_Socket_Base_Message unsubscribeRequest = new HTX_Private_Spot_Socket_Base_Message(BosSocketRequestType.Unsubscribe);
            unsubscribeRequest.Action = "unsub";
            unsubscribeRequest.Channel = topic;

            return new BosSocketSubscriptionBase()
            {
                IsPrivate = true,
                SubscribeRequest = subscribeRequest,
                UnSubscribeRequest = unsubscribeRequest
            };
        }

        /// <summary>
        /// On subscribe, the entry is added before the request goes out so that the server's "sub"
        /// reply can find it and set IsActive. On unsubscribe, the entry may not exist yet, so the
        /// lookup is tried three times. Each miss waits 2000 ms, so after three misses the method
        /// gives up after about 6 s without sending anything.
        /// </summary>
        protected async Task Subscribe(SWSubscribeType subscribeType, string topic)
        {
            BosSocketSubscriptionBase bosSocketSubscriptionPOCO = CreateBaseSubscription(topic);
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                await WriteToSocketLog("Subscribe - " + topic);

                await TryAddSubscription(topic, bosSocketSubscriptionPOCO);

                await Send(bosSocketSubscriptionPOCO.SubscribeRequest, "Subscribe");
            }
            else
            {
                await WriteToSocketLog("Unsubscribe - " + topic);

                for (int i = 0; i < 3; i++)
                    if (TryGetSubscription(topic, out BosSocketSubscriptionBase subscription))
                    {
                        // Setting the flag before sending lets the "unsub" reply in ProcessMessage
                        // remove the entry instead of only deactivating it.
                        subscription.MarkedForUnsubscription = true;
                        await Send(subscription.UnSubscribeRequest, "Subscribe");
                        break;
                    }
                    else
                        await Task.Delay(2000);
            }
        }

        internal async Task SubscribeToSpotAccountUpdates(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, SpotAccountUpdatesSubscription);
        }

        internal async Task SubscribeToSpotOrders(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, SpotOrdersSubscription);
        }

        internal async Task SubscribeToSpotTrades(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, SpotTradesSubscription);
        }



        protected override async Task ProcessMessage(string message)
        {
            try
            {

                HTX_Private_Spot_Socket_Base_Message hsb = this.DeserializeObject<HTX_Private_Spot_Socket_Base_Message>(message, "ProcessMessage");


                // Any frame with a channel, including pushes for topics never subscribed here,
                // gets an entry created as already active. Later unsubscribe calls can then find
                // it, and a message count is logged for each channel.
                if (!string.IsNullOrEmpty(hsb.Channel))
                {
                    if (!TryGetSubscription(hsb.Channel, out _))
                    {
                        BosSocketSubscriptionBase bosSocketSubscriptionPOCO = CreateBaseSubscription(hsb.Channel);
                        bosSocketSubscriptionPOCO.IsActive = true;
                        await TryAddSubscription(hsb.Channel, bosSocketSubscriptionPOCO);   
                    }

                    LogMessageCount(hsb.Channel);
                }

                // Checks run in the order push, ping, sub, unsub, auth; each branch matches one
                // action value, and a frame matching none of them is ignored.
                if(hsb.Action == "push")
                {
                    await _messageProcessor.Invoke(hsb);
                    return;
                }

                if (hsb.Action == "ping")
                {
                    await SendPingResponse(hsb);
                    return;
                }

                if (hsb.Action == "sub")
                {
                    await WriteToSocketLog(message);

                    // Only a reply with code "200" for a known channel activates the entry; failed
                    // sub replies are written to the socket log above but leave IsActive
                    // unchanged.
                    if (!string.IsNullOrEmpty(hsb.Channel) && hsb.Code == "200")
                        if (TryGetSubscription(hsb.Channel, out BosSocketSubscriptionBase subscription))
                            subscription.IsActive = true;
                    return;
                }

                if(hsb.Action == "unsub")
                {
                    if (!string.IsNullOrEmpty(hsb.Channel) && hsb.Code == "200")
                        if (TryGetSubscription(hsb.Channel, out BosSocketSubscriptionBase subscription))
                        {
                            subscription.IsActive = false;

                            // Entries that were not marked through Subscribe stay registered but
                            // inactive after an unsub reply.
                            if (subscription.MarkedForUnsubscription)
                                await TryRemoveSubscription(hsb.Channel);
                        }
                }

                // The authentication reply arrives with action "req" on channel "auth", matching
                // the request built in GetAuthenticationRequest.
                if(hsb.Action == "req" && hsb.Channel == "auth")
                {
                    await HandleAuthenticationFeedback(hsb);
                    return;
                }


            }
            catch (Exception ex)
            {
                await Logger.Error(ex, "ProcessMessage");
            }
        }



        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            string requestPath = "/ws/v2";
            string host = WsBaseUrl.Substring(0, WsBaseUrl.Length - requestPath.Length);
            host = host.Replace("wss://", "");

            // The "s" format gives a sortable time with no zone suffix. It is escaped for the
            // signed string, so "T12:30:05" becomes "T12%3A30%3A05".
            string timesStamp = SWDateTime.UTCNow.ToString("s");
            string encodedTS = Uri.EscapeDataString(timesStamp);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("accessKey", Key.Id);
            dic.Add("signatureMethod", "HmacSHA256");
            dic.Add("signatureVersion", "2.1");
            dic.Add("timestamp", encodedTS);                 


            {
                var valueStringBuilder = "";
                // Ordinal sorting orders the keys as accessKey, signatureMethod, signatureVersion,
                // timestamp, and they are joined as key=value pairs separated by "&".
                var sortedKey = dic.Keys.ToArray();
                Array.Sort(sortedKey, StringComparer.Ordinal);
                for (var i = 0; i < dic.Count; i++)
                {
                    var key = (string)sortedKey.GetValue(i);
                    var value = dic[key];

                    if (i != 0)
                        valueStringBuilder += "&";

                    valueStringBuilder += key + "=" + value;
                }

                // The signed text is the method, host, path and parameter string, each on its own
                // line, and it is signed with HMAC-SHA256 keyed by the secret and then
                // Base64-encoded.
                var sb = "GET\n" +
                         host + "\n" +
                         requestPath + "\n" +
                         valueStringBuilder;

                string signature;
                using (HMACSHA256 hmac512 = new HMACSHA256(ASCIIEncoding.UTF8.GetBytes(Key.Secret)))
                    signature = Convert.ToBase64String(hmac512.ComputeHash(ASCIIEncoding.UTF8.GetBytes(sb.ToString())));

                HTX_Private_Spot_Socket_Base_Message authenticationBosRequest = new HTX_Private_Spot_Socket_Base_Message(BosSocketRequestType.Other);
                authenticationBosRequest.Action = "req";
                authenticationBosRequest.Channel = "auth";

                // authType and signature are sent in Params but are not part of the signed
                // parameter string.
                authenticationBosRequest.Params = new Dictionary<string, string>();
                authenticationBosRequest.Params.Add("authType", "api");

                // The request carries the raw timestamp; only the signed string used the escaped
                // form.
                dic["timestamp"] = timesStamp;
                foreach (var entry in dic)
                    authenticationBosRequest.Params.Add(entry.Key, entry.Value);

                authenticationBosRequest.Params.Add("signature", signature);

                return Task.FromResult((BosSocketRequestBase)authenticationBosRequest);
            }

        }


        /// <summary>
        /// A reply without code "200" leaves the socket unauthenticated and only logs an error
        /// record.
        /// </summary>
        private async Task HandleAuthenticationFeedback(HTX_Private_Spot_Socket_Base_Message hsb)
        {
            if(hsb.Code == "200")
            {
                await Logger.Debug("Authentication with HTXBosSocket successful.");
                await SetAsAuthenticated();
            }
            else
            {
                await LogExchangeError(hsb);
            }
        }

        /// <summary>
        /// Builds an error record from the reply's code, its raw JSON, the API key and the base
        /// URL, then logs it as an error.
        /// </summary>
        private async Task LogExchangeError(HTX_Private_Spot_Socket_Base_Message hsb)
        {
            ExchangeError exchangeError = new ExchangeError
            {
                ApiKey = Key
            };
            exchangeError.SetExchangeErrorMessageAndCode(ExchangeName.Binance, "", hsb.Code, _exchangeServicePackage.ExchangeErrorHelper);
            exchangeError.ExchangeErrorJson = hsb.Json;
            exchangeError.Base_URL = WsBaseUrl;
            await Logger.Error(exchangeError.ToString(), nameof(LogExchangeError));
        }


        public async Task SendPingResponse(HTX_Private_Spot_Socket_Base_Message ping)
        {
            // Data must deserialize to a map that contains "ts"; if the key is missing the indexer
            // throws, and ProcessMessage's catch logs the exception, so no pong is sent.
            long pingTS = this.DeserializeObject<Dictionary<string, long>>(ping.Data.ToString(), nameof(SendPingResponse))["ts"];

            HTX_Private_Spot_Socket_Base_Message request = new HTX_Private_Spot_Socket_Base_Message(BosSocketRequestType.Ping);
            request.Action = "pong";
            request.Data = new Dictionary<string, long>() { { "ts", pingTS } };

            await Send(request, "SendPingResponse");
        }
    }
}
