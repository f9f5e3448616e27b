/*
 * Connects an engine account to HTX spot trading through authenticated REST calls and a private
 * spot socket. Callers register async callbacks per stream. The first callback on a stream
 * subscribes the socket channel, and removing the last one unsubscribes it. Socket messages reach
 * HandleSpotMessage, are deserialized one item at a time, and are passed to a snapshot of the
 * matching callbacks through NotifyChanged. Alongside the socket, a one-shot timer that is
 * re-armed after each run polls regular and conditional open orders about every five seconds and
 * pushes them to the order subscribers. Init must run before any spot Subscribe method, because it
 * creates the socket those methods call.
 */
using ConcurrentCollections;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Exchanges.Bitget;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.HTX
{
    public class HTXPrivateExchange : PrivateExchangeBase
    {
        /// <summary>
        /// Created in Init. It stays null until then, so the spot Subscribe methods and
        /// HandleSpotMessage depend on Init having run.
        /// </summary>
        HTXPrivateSpotBosSocket? _spotBosSocket;
        HTXCoinMarginedFuturesBosSocket? _coinMarginedFuturesBosSocket;

        /// <summary>
        /// One-shot timer with no period. Each tick re-arms it from its finally block, so polls
        /// never overlap and the gap is measured from the end of the previous poll.
        /// </summary>
        Timer? _fiveSecondTimer;

        /// <summary>
        /// Each map is used as a set of callbacks: the bool value is always false and only the keys
        /// matter. The count of each map decides when the matching socket channel is subscribed or
        /// unsubscribed.
        /// </summary>
        SWConcDictionary<Func<List<HTX_Spot_Account_Update>, Task>, bool> _spotAccountUpdatesSubscribers = new();
        SWConcDictionary<Func<List<HTX_Futures_Account_Equity>, Task>, bool> _futuresAccountEquitySubscribers = new();
        SWConcDictionary<Func<List<HTX_Spot_Order>, Task>, bool> _spotOrdersSubscribers = new();
        SWConcDictionary<Func<List<HTX_Spot_User_Trade>, Task>, bool> _spotTradesSubscribers = new();
        /// <summary>
        /// Only forwards its dependencies to PrivateExchangeBase. No socket or timer exists until
        /// Init runs.
        /// </summary>
        public HTXPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor,
            exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public override async Task Init()
        {
            // The timer is created without a due time, then armed for a single fire 5000 ms later
            // with Timeout.Infinite as the period.
            _fiveSecondTimer = new Timer(FiveSecondTimer_Tick);
            _fiveSecondTimer.Change(5000, System.Threading.Timeout.Infinite);

            _spotBosSocket = new HTXPrivateSpotBosSocket(HandleSpotMessage, Requestor.Key, Logger, _exchangeServicePackage, _sWFunnel);
            // The socket connection and the requestor initialisation run concurrently, and Init
            // completes only when both have finished.
            await Task.WhenAll(_spotBosSocket.Connect(), Requestor.Init(false)).WithAggregatedExceptions();
        }

        public async Task SubscribeToSpotAccountUpdates(SWSubscribeType subscribeType, Func<List<HTX_Spot_Account_Update>, Task> callBack)
        {
            // Reference-counted subscription. For example, callback A subscribes and the count
            // becomes 1, so the socket subscribes. B joins (count 2) and nothing is sent. A leaves
            // (count 1) and nothing is sent. B leaves (count 0) and the socket unsubscribes.
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // TryAdd returns false for a callback that is already registered, so a duplicate
                // subscribe neither adds a second entry nor resends the socket request.
                bool added = _spotAccountUpdatesSubscribers.TryAdd(callBack, false);

                if (added && _spotAccountUpdatesSubscribers.Count == 1)
                    await _spotBosSocket.SubscribeToSpotAccountUpdates(subscribeType);
            }
            else
            {
                // Removing an unknown callback returns false, so it never triggers an unsubscribe.
                bool removed = _spotAccountUpdatesSubscribers.TryRemove(callBack, out _);

                if (removed && _spotAccountUpdatesSubscribers.Count == 0)
                    await _spotBosSocket.SubscribeToSpotAccountUpdates(subscribeType);
            }
        }

        public async Task SubscribeToSpotOrders(SWSubscribeType subscribeType, Func<List<HTX_Spot_Order>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                bool added = _spotOrdersSubscribers.TryAdd(callBack, false);

                if (added && _spotOrdersSubscribers.Count == 1)
                {
                    await _spotBosSocket.SubscribeToSpotOrders(subscribeType);
                    // Right after the channel opens, a REST snapshot of open orders goes to the
                    // subscribers. The new subscriber therefore sees existing orders without
                    // waiting for the next order change or timer tick.
                    await QuerySpotOrdersAndNotifyCallbacks();
                }
            }
            else
            {
                bool removed = _spotOrdersSubscribers.TryRemove(callBack, out _);

                if (removed && _spotOrdersSubscribers.Count == 0)
                    await _spotBosSocket.SubscribeToSpotOrders(subscribeType);
            }
        }


        public async Task SubscribeToSpotTrades(SWSubscribeType subscribeType, Func<List<HTX_Spot_User_Trade>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                bool added = _spotTradesSubscribers.TryAdd(callBack, false);

                if (added && _spotTradesSubscribers.Count == 1)
                    await _spotBosSocket.SubscribeToSpotTrades(subscribeType);
            }
            else
            {
                bool removed = _spotTradesSubscribers.TryRemove(callBack, out _);

                if (removed && _spotTradesSubscribers.Count == 0)
                    await _spotBosSocket.SubscribeToSpotTrades(subscribeType);
            }
        }


        /// <summary>
        /// async void is required by the TimerCallback signature. Every exception is caught here
        /// because an exception escaping an async void method would not be observed by any caller.
        /// </summary>
        private async void FiveSecondTimer_Tick(object? state)
        {
            try
            {
                // The tick does not check whether anyone is subscribed, so polling continues even
                // when the order subscriber map is empty.
                await QuerySpotOrdersAndNotifyCallbacks();
            }
            catch (Exception ex)
            {
                try
                {
                    // The inner try swallows logging failures so that the finally block still
                    // re-arms the timer.
                    await Logger.Error(ex, nameof(FiveSecondTimer_Tick));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Re-arming happens whether the poll succeeded or failed. Dispose sets the field
                // to null, so a tick that finishes after disposal skips re-arming.
                _fiveSecondTimer?.Change(5000, System.Threading.Timeout.Infinite);
            }
        }

        public async Task QuerySpotOrdersAndNotifyCallbacks()
        {
            try
            {
                var orders = await GetAllOpenOrders();
                // Keys are copied with ToList so callbacks added or removed while notifications
                // run do not change the list being notified.
                await NotifyChanged(_spotOrdersSubscribers.Keys.ToList(), orders);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so a failed poll or snapshot never
                // propagates to the timer or to SubscribeToSpotOrders.
                await Logger.Error("Error retrieving open orders on HTX Spot Exchange. Error: " + e, nameof(QuerySpotOrdersAndNotifyCallbacks));
            }
        }

        public async Task QuerySpotOrderDetailsAndNotifyCallbacks(string orderId)
        {
            try
            {
                var order = await GetSpotOrderDetail(orderId);
                // A single refreshed order is wrapped in a list so it reaches the same List-based
                // callbacks as polled and socket updates.
                await NotifyChanged(_spotOrdersSubscribers.Keys.ToList(), new List<HTX_Spot_Order>() { order });
            }
            catch (Exception e)
            {
                await Logger.Error("Error retrieving open orders on HTX Spot Exchange. Error: " + e, nameof(QuerySpotOrderDetailsAndNotifyCallbacks));
            }
        }

        public async Task<List<HTX_Account>> GetAccounts()
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/account/accounts",
                Method = HttpMethod.Get,
                PerformAuthentication = true
            };
            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            // Data holds the raw payload of the v1 envelope. It is turned back into text and
            // deserialized into the target type, a pattern repeated by the REST methods below.
            return Requestor.DeserializeObject<List<HTX_Account>>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task<HTX_Account> GetBalances(string accountId)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/account/accounts/" + accountId + "/balance",
                Method = HttpMethod.Get,
                PerformAuthentication = true
            };
            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            return Requestor.DeserializeObject<HTX_Account>(response.Result.Data.ToString(), queryParameters);
        }

        private async Task<List<HTX_Spot_Order>> GetSpotOrders()
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/order/openOrders",
                Method = HttpMethod.Get,
                PerformAuthentication = true,
            };

            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            return Requestor.DeserializeObject<List<HTX_Spot_Order>>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task<HTX_Spot_Order> GetSpotOrderDetail(string orderId)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/order/orders/" + orderId,
                Method = HttpMethod.Get,
                PerformAuthentication = true,
            };

            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            return Requestor.DeserializeObject<HTX_Spot_Order>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task<List<HTX_Spot_Order>> GetConditionalSpotOrders()
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v2/algo-orders/opening",
                Method = HttpMethod.Get,
                PerformAuthentication = true,
            };

            var response = await Requestor.Query<HTX_Response_Base_v2>(queryParameters);
            // The null-conditional operator lets a v2 envelope with no Data pass null to
            // DeserializeObject instead of failing here.
            return Requestor.DeserializeObject<List<HTX_Spot_Order>>(response.Result.Data?.ToString(), queryParameters);
        }

        public async Task<List<HTX_Spot_Order>> GetAllOpenOrders()
        {
            // Both requests start when the list is built, before anything is awaited, so they run
            // concurrently.
            List<Task<List<HTX_Spot_Order>>> orderTasks =
            [
                GetSpotOrders(),
                GetConditionalSpotOrders()
            ];

            // If either request fails, the await throws and no partial list is returned.
            await Task.WhenAll(orderTasks).WithAggregatedExceptions();
            // Regular open orders come first in the result, followed by conditional orders.
            return orderTasks.SelectMany(t => t.Result).ToList();
        }

        public async Task<long> PlaceSpotOrder(HTX_Spot_Place_Order order)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/order/orders/place",
                Method = HttpMethod.Post,
                PerformAuthentication = true,
                JsonToPost = order.SerializeIgnoreNull(),
            };

            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            // The returned value is the exchange-assigned order id, parsed from Data as a long.
            return Requestor.DeserializeObject<long>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task<List<HTX_Spot_BatchOrder_Response>> PlaceSpotBatchOrder(List<HTX_Spot_Place_Order> orders)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/order/batch-orders",
                Method = HttpMethod.Post,
                PerformAuthentication = true,
                JsonToPost = orders.SerializeIgnoreNull()
            };

            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            return Requestor.DeserializeObject<List<HTX_Spot_BatchOrder_Response>>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task CancelSpotOrder(string orderId)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/order/orders/" + orderId + "/submitcancel",
                Method = HttpMethod.Post,
                PerformAuthentication = true,
            };

            // The response is awaited but not read, so the only signal of failure is an exception
            // from Query.
            var result = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
        }

        public async Task<HTX_Batch_Order_Cancellation_Response> CancelSpotOrders(List<string> orderIds)
        {
            //The maximum number of order lists supported by method: 50 

            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/order/orders/batchcancel",
                Method = HttpMethod.Post,
                PerformAuthentication = true,
                JsonToPost = new HTX_Spot_Batch_Cancellation() { ClientOrderIds = orderIds }.SerializeIgnoreNull()
            };

            var response = await Requestor.Query<HTX_Response_Base_v2>(queryParameters);
            return Requestor.DeserializeObject<HTX_Batch_Order_Cancellation_Response>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task CancelSpotAlgoOrder(string orderId)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v2/algo-orders/cancellation",
                Method = HttpMethod.Post,
                PerformAuthentication = true,
                JsonToPost = new HTX_Spot_Algo_Cancellation() { ClientOrderIds = [orderId] }.SerializeIgnoreNull()
            };

            var result = await Requestor.Query<HTX_Response_Base_v2>(queryParameters);
        }

        public async Task<HTX_Batch_AlgoOrder_Cancellation_Response> CancelSpotAlgoOrders(List<string> orderIds)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v2/algo-orders/cancellation",
                Method = HttpMethod.Post,
                PerformAuthentication = true,
                JsonToPost = new HTX_Spot_Algo_Cancellation() { ClientOrderIds = orderIds }.SerializeIgnoreNull()
            };

            var response = await Requestor.Query<HTX_Response_Base_v2>(queryParameters);
            return Requestor.DeserializeObject<HTX_Batch_AlgoOrder_Cancellation_Response>(response.Result.Data.ToString(), queryParameters);
        }


        public async Task HandleSpotMessage(HTX_Private_Spot_Socket_Base_Message hsb)
        {
            // The channel name decides which subscriber map receives the message. Messages on any
            // other channel are ignored.
            if (hsb.Channel == _spotBosSocket.SpotAccountUpdatesSubscription)
            {
                List<HTX_Spot_Account_Update> accountUpdates = new(1);
                var update = _spotBosSocket.DeserializeObject<HTX_Spot_Account_Update>(hsb.Data.ToString());
                // The currency is upper-cased before subscribers see it.
                update.Currency = update.Currency.ToUpper();

                accountUpdates.Add(update);

                await NotifyChanged(_spotAccountUpdatesSubscribers.Keys.ToList(), accountUpdates);
            }
            else if (hsb.Channel == _spotBosSocket.SpotOrdersSubscription)
            {
                var orders = new List<HTX_Spot_Order>(1);
                var order = _spotBosSocket.DeserializeObject<HTX_Spot_Order>(hsb.Data.ToString());
                orders.Add(order);

                await NotifyChanged(_spotOrdersSubscribers.Keys.ToList(), orders);
            }
            else if (hsb.Channel == _spotBosSocket.SpotTradesSubscription)
            {
                var trades = new List<HTX_Spot_User_Trade>(1);
                var trade = _spotBosSocket.DeserializeObject<HTX_Spot_User_Trade>(hsb.Data.ToString());
                trades.Add(trade);

                await NotifyChanged(_spotTradesSubscribers.Keys.ToList(), trades);
            }
        }

        public async Task SubscribeToFuturesAccountEquity(SWSubscribeType subscribeType, Func<List<HTX_Futures_Account_Equity>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                bool added = _futuresAccountEquitySubscribers.TryAdd(callBack, false);

                if (added && _futuresAccountEquitySubscribers.Count == 1)
                    await _coinMarginedFuturesBosSocket.SubscribeToFuturesAccountEquity(subscribeType);
            }
            else
            {
                bool removed = _futuresAccountEquitySubscribers.TryRemove(callBack, out _);

                if (removed && _futuresAccountEquitySubscribers.Count == 0)
                    await _coinMarginedFuturesBosSocket.SubscribeToFuturesAccountEquity(subscribeType);
            }
        }

        public async Task<long> GetUID()
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v2/user/uid",
                Method = HttpMethod.Get,
                PerformAuthentication = true
            };

            // This endpoint's response is read with HTX_Validation_Base instead of the v1 or v2
            // envelope types.
            var response = await Requestor.Query<HTX_Validation_Base>(queryParameters);
            return Requestor.DeserializeObject<long>(response.Result.Data.ToString(), queryParameters);
        }

        public async Task<long> GetAccountID()
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v1/account/accounts",
                Method = HttpMethod.Get,
                PerformAuthentication = true
            };
            var response = await Requestor.Query<HTX_Response_Base_v1>(queryParameters);
            var accounts = Requestor.DeserializeObject<List<HTX_Account>>(response.Result.Data.ToString(), queryParameters);
            // The match is a case-sensitive comparison with "spot". Only the first spot account's
            // Id is returned.
            var spotAccount = accounts.Where(a => a.Type == "spot").FirstOrDefault();
            return spotAccount.Id;
        }

        private async Task<List<APIKeyInfo>> GetAPIKeyInfo(long uid)
        {
            QueryParameters queryParameters = new()
            {
                EndPoint = "/v2/user/api-key",
                Method = HttpMethod.Get,
                PerformAuthentication = true
            };
            // AddOrOverride replaces any uid already present, and the uid is sent as a query
            // parameter.
            queryParameters.Parameters.AddOrOverride("uid", uid.ToString());

            var response = await Requestor.Query<HTX_Validation_Base>(queryParameters);
            return Requestor.DeserializeObject<List<APIKeyInfo>>(response.Result.Data.ToString(), queryParameters);
        }

        internal async override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameters)
        {
            var keyInfo = new SWApiKeyValidationResultInfo();

            try
            {
                var uid = await GetUID();
                var keyInfoData = await GetAPIKeyInfo(uid);
                // Of the keys listed for the user, only the entry whose AccessKey equals the key
                // this requestor signs with is kept.
                var keyInfoDatum = keyInfoData.Where(x => x.AccessKey == Requestor.Key.Id).FirstOrDefault();

                if (keyInfoDatum == null)
                    return keyInfo;

                keyInfo.Valid = true;
                keyInfo.EmailAddress = string.Empty;
                keyInfo.Created = TimeUtils.DateTimeFromMilliseconds(keyInfoDatum.CreateTime);
                // Expiry is counted from now. For example, ValidDays 30 gives now plus 30 days,
                // while 0 gives now and marks the key invalid below.
                keyInfo.Expiry = SWDateTime.UTCNow.AddDays(keyInfoDatum.ValidDays);

                if (keyInfoDatum.ValidDays <= 0)
                {
                    await Logger.Warn("This HTX API key has expired. Please refresh API keys on exchange and re-enter in Sandwich.");
                    keyInfo.Valid = false;
                }

                keyInfo.Name = keyInfoDatum.Note;
                keyInfo.Permissions = keyInfoDatum.Permission;
            }
            catch (Exception ex)
            {
                // Failures are reported through Error on the result and not thrown, so callers
                // always receive a result object.
                keyInfo.Valid = false;
                keyInfo.Error = ex.Message;
            }

            return keyInfo;
        }

        public override Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            // The method is not async, so the exception is thrown directly to the caller and not
            // returned as a faulted task.
            throw new NotSupportedException();
        }

        public override void Dispose()
        {
            // The timer is disposed first so no new poll starts while the sockets are torn down.
            _fiveSecondTimer?.Dispose();
            _fiveSecondTimer = null;

            _spotAccountUpdatesSubscribers?.Clear();
            _futuresAccountEquitySubscribers?.Clear();

            // Sockets are disposed before base.Dispose, after the subscriber maps are cleared.
            _spotBosSocket?.Dispose();
            _coinMarginedFuturesBosSocket?.Dispose();
            base.Dispose();
        }
    }
}
