/*
 * Gives signed-in access to a VALR account: REST calls for balances, staking balances, API key
 * details, transaction history and orders, plus one shared account websocket. The socket is
 * created when the first callback subscribes and disposed when the last one leaves. Each socket
 * message reaches HandleSocketMessage and is fanned out to every current subscriber.
 * GetCustomHeaderItems supplies the signed headers the socket uses. GetHistoricalTrades pages
 * backwards through transaction history using a beforeId cursor until an empty page comes back.
 * Init readies the requestor and should run before any query.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;

using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.VALR
{
    public class VALRPrivateExchange : PrivateExchangeBase
    {
        /// <summary>
        /// Casts the base Requestor on every access, so an InvalidCastException follows if the
        /// constructor was given a requestor of another type.
        /// </summary>
        private VALRHttpRequestor VALRHttpRequestor
        {
            get
            {
                return (VALRHttpRequestor)Requestor;
            }
        }

        public VALRAccountsBosSocket VALRAccountsBosSocket { get; private set; }

        /// <summary>
        /// Serves as a concurrent set of callbacks; only the keys matter, and the stored value is
        /// always false. The key count decides when the socket is opened or disposed.
        /// </summary>
        private SWConcDictionary<Func<List<VALR_Base_Socket_Message<object>>, Task>, bool> _accountsWebSocketSubscribers = new SWConcDictionary<Func<List<VALR_Base_Socket_Message<object>>, Task>, bool>();

        /// <summary>
        /// Allows one subscribe or unsubscribe at a time. Without it, two first subscribers
        /// arriving together could both see Count == 1 and build two sockets, or an unsubscribe
        /// could dispose a socket while it is being set up.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim _accountsSocketLock = new System.Threading.SemaphoreSlim(1, 1);

        public VALRPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
        }

        public override async Task Init()
        {
            await Requestor.Init(false);
        }

        public async Task SubscribeToAccountsWebSocketFeed(SWSubscribeType subscribeType, Func<List<VALR_Base_Socket_Message<object>>, Task> callBack)
        {
            await _accountsSocketLock.WaitAsync();
            try
            {
                if (subscribeType == SWSubscribeType.Subscribe)
                {
                    // TryAdd returns false for a callback that is already registered, making a
                    // repeat subscribe a no-op. Only the change from zero to one subscriber builds
                    // and connects the socket; later subscribers join the running one.
                    if (_accountsWebSocketSubscribers.TryAdd(callBack, false) && _accountsWebSocketSubscribers.Count == 1)
                    {
                        VALRAccountsBosSocket = new VALRAccountsBosSocket(Requestor.Key, Logger, HandleSocketMessage, _exchangeServicePackage, _sWFunnel);
                        // The signing callback is attached before Connect and Init are awaited, so
                        // the socket has it from the start.
                        VALRAccountsBosSocket.GetCustomHeaders = GetCustomHeaderItems;

                        await VALRAccountsBosSocket.Connect();
                        await VALRAccountsBosSocket.Init();
                    }
                }
                else
                {
                    // Removing a callback that was never added does nothing. Only the change from
                    // one subscriber to zero disposes the socket.
                    if (_accountsWebSocketSubscribers.TryRemove(callBack, out _) && _accountsWebSocketSubscribers.Count == 0)
                    {
                        VALRAccountsBosSocket.Dispose();
                    }
                }
            }
            finally
            {
                _accountsSocketLock.Release();
            }
        }

        /// <summary>
        /// Wraps each message in a one-item list. ToList takes a snapshot of the subscribers, so
        /// callbacks added or removed during delivery do not affect this round.
        /// </summary>
        public async Task HandleSocketMessage(VALR_Base_Socket_Message<object> vbsm)
        {
            List<VALR_Base_Socket_Message<object>> toSend = new List<VALR_Base_Socket_Message<object>> { vbsm };
            await NotifyChanges(_accountsWebSocketSubscribers.Keys.ToList(), toSend);
        }

        public async Task<List<VALR_Balance>> GetWalletBalances()
        {
            QueryParameters qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/v1/account/balances";
            qp.PerformAuthentication = true;

            // Result here is a property of the awaited response wrapper, not Task.Result, so it
            // does not block.
            return (await VALRHttpRequestor.Query<List<VALR_Balance>>(qp)).Result;
        }

        public async Task<List<VALR_Staking_Balance>> GetStakingBalances()
        {
            QueryParameters qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/v1/staking/balances";
            qp.PerformAuthentication = true;

            return (await VALRHttpRequestor.Query<List<VALR_Staking_Balance>>(qp)).Result;
        }

        public async Task<VALR_ApiKeyInfo> GetAPIKeyInfo()
        {
            QueryParameters qp = new QueryParameters();
            qp.Method = HttpMethod.GET;
            qp.EndPoint = "/v1/account/api-keys/current";
            qp.PerformAuthentication = true;

            return (await VALRHttpRequestor.Query<VALR_ApiKeyInfo>(qp)).Result;
        }

        /// <summary>
        /// Converts any failure into a result instead of throwing. On success, Valid is true and
        /// the key's name, creation time and permissions are filled in. On an exception, the error
        /// is logged, Valid is false, and Error holds the exchange's own message for an
        /// ExchangeException or the plain exception message otherwise.
        /// </summary>
        internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            var keyInfo = new SWApiKeyValidationResultInfo();
            try
            {
                var response = await GetAPIKeyInfo();
                keyInfo.Valid = true;
                // If the conversion fails, it throws inside the try, and the key is reported as
                // invalid.
                keyInfo.Created = Convert.ToDateTime(response.AddatedAt);
                keyInfo.Name = response.Label;
                // For example, permissions ["A", "B"] become "A, B".
                keyInfo.Permissions = String.Join(", ",response.Permissions);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(ValidateApiKey));
                keyInfo.Valid = false;

                if (ex is ExchangeException)
                {
                    keyInfo.Error = ((ExchangeException)ex).ExchangeError.ExchangeErrorMessage;
                }
                else
                {
                    keyInfo.Error = ex.Message;
                }
            }
            return keyInfo;
        }

        /// <summary>
        /// Fetches one page of at most 200 rows; skip stays at 0 because paging is done with
        /// beforeId. Cancellation is checked once, before the request.
        /// </summary>
        async Task<List<VALR_TransactionHistory>> GetTransactionHistory(HistoricalTradesParams historicalTradesParams, string beforeId = "")
        {
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
            {
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            QueryParameters qp = new QueryParameters();
            qp.PerformAuthentication = true;
            qp.EndPoint = "/v1/account/transactionhistory";
            qp.Method = HttpMethod.GET;
            qp.Parameters.Add("skip", 0);
            qp.Parameters.Add("limit", 200);
            // ToString does not convert to UTC; the dates are written as given, with a literal Z
            // added, so callers should pass UTC values.
            qp.Parameters.Add("startTime", historicalTradesParams.StartDate.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fff") + "Z");
            qp.Parameters.Add("endTime", historicalTradesParams.EndDate.ToString("yyyy-MM-ddTHH\\:mm\\:ss.fff") + "Z");
            // The first call passes an empty beforeId, and the parameter is left out entirely.
            if (beforeId != "")
            {
                qp.Parameters.Add("beforeId", beforeId);
            }

            return (await Requestor.Query<List<VALR_TransactionHistory>>(qp)).Result;
        }

        /// <summary>
        /// Builds the full history page by page. After each page, the oldest entry (earliest
        /// EventAt, ties broken by the smallest ID) becomes the next beforeId. The dictionary keyed
        /// by ID drops rows repeated across pages. Paging stops on an empty page, or when the
        /// cursor comes back unchanged. For example, if page one's oldest ID is X, the next request
        /// sends beforeId = X; if that page's oldest is still X, the loop ends with a warning.
        /// </summary>
        async Task<List<VALR_TransactionHistory>> GetAllTransactions(HistoricalTradesParams historicalTradesParams)
        {
            Dictionary<string, VALR_TransactionHistory> transactions = new Dictionary<string, VALR_TransactionHistory>();
            var beforeId = "";
            string avoidEndlessLoopId = "";
            List<VALR_TransactionHistory> res = new List<VALR_TransactionHistory>();
            do
            {
                //assign current to compare against when done
                avoidEndlessLoopId = beforeId;
                //request for current beforeId
                res = await GetTransactionHistory(historicalTradesParams, beforeId);
                //populate transactions and set next beforeId
                if (res.Count > 0)
                {
                    // TryAdd keeps the first copy of a duplicate ID and ignores later ones.
                    res.ForEach(r => transactions.TryAdd(r.ID, r));
                    beforeId = res.OrderBy(t => t.EventAt).ThenBy(x => x.ID).FirstOrDefault()?.ID ?? "done";

                    if (beforeId == avoidEndlessLoopId)
                    {
                        await Logger.Warn($"{Requestor.Key.ExchangeName} encountered a rare situation where it could get stuck in an endless loop. Breaking out of loop - might not have all historical trade data. Try break up the request.");
                        break;
                    }
                }
            } while (res.Count > 0);
            // The returned list is ordered oldest first by EventAt.
            return transactions.Values.OrderBy(t => t.EventAt).ToList();
        }

        /// <summary>
        /// Every transaction, whatever its kind, goes into one list under the single key "Spot",
        /// stored as object.
        /// </summary>
        public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
        {
            Dictionary<string, List<object>> tradeType = new Dictionary<string, List<object>>();

            var transactions = await GetAllTransactions(historicalTradesParams);

            List<object> trades = new List<object>();
            transactions.ForEach(x => trades.Add(x));
            tradeType.Add("Spot", trades);

            return tradeType;
        }

        #region "Order Functions"
        /// <summary>
        /// Dispatches on the runtime type of the order. Any other subclass of VALR_PlaceOrderBase
        /// throws.
        /// </summary>
        public async Task<VALR_Order_Placement_Feedback> PlaceOrder(VALR_PlaceOrderBase placeOrder)
        {
            if (placeOrder is VALR_PlaceMarketOrder)
            {
                return await PlaceMarketOrder((VALR_PlaceMarketOrder)placeOrder);
            }
            else if (placeOrder is VALR_PlaceLimitOrder)
            {
                return await PlaceLimitOrder((VALR_PlaceLimitOrder)placeOrder);
            }
            else
            {
                throw new Exception("Unknown VALR order type.");
            }
        }

        /// <summary>
        /// Posts the order object itself as the JSON body to the limit endpoint and returns the
        /// exchange's placement feedback.
        /// </summary>
        async Task<VALR_Order_Placement_Feedback> PlaceLimitOrder(VALR_PlaceLimitOrder placeOrder)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = $"/v1/orders/limit";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;
            qp.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrder);
            return (await VALRHttpRequestor.Query<VALR_Order_Placement_Feedback>(qp)).Result;

        }

        /// <summary>
        /// Same as PlaceLimitOrder, except the body goes to the market endpoint.
        /// </summary>
        async Task<VALR_Order_Placement_Feedback> PlaceMarketOrder(VALR_PlaceMarketOrder placeOrder)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = $"/v1/orders/market";
            qp.Method = HttpMethod.POST;
            qp.PerformAuthentication = true;
            qp.JsonToPost = SWSerializer.SerializeIgnoreNull(placeOrder);
            return (await VALRHttpRequestor.Query<VALR_Order_Placement_Feedback>(qp)).Result;
        }

        public async Task<VALR_Order_Status_Rest> GetOrderStatus(string currencypair, VALR_Order_Placement_Feedback fb)
        {
            QueryParameters qp = new QueryParameters();
            // The pair and the Id from the placement feedback are put into the path as given, so
            // fb must not be null.
            qp.EndPoint = $"/v1/orders/{currencypair}/orderid/{fb.Id}";
            qp.Method = HttpMethod.GET;
            qp.PerformAuthentication = true;

            return (await VALRHttpRequestor.Query<VALR_Order_Status_Rest>(qp)).Result;

        }

        /// <summary>
        /// Sends a DELETE with a JSON body holding the order ID and pair. The response is read as
        /// object and discarded, so only an exception from Query signals failure.
        /// </summary>
        public async Task CancelOrder(string orderId, string symbolExchange)
        {
            QueryParameters qp = new QueryParameters();
            qp.EndPoint = $"/v1/orders/order";
            qp.Method = HttpMethod.DELETE;
            qp.PerformAuthentication = true;

            VALR_Cancel_Order vco = new VALR_Cancel_Order();
            vco.OrderId = orderId;
            vco.Pair = symbolExchange;

            qp.JsonToPost = SWSerializer.SerializeIgnoreNull(vco);
            await VALRHttpRequestor.Query<object>(qp);
        }
        #endregion

        /// <summary>
        /// Builds new headers on each call. It signs a GET of /ws/account with an empty body, using
        /// the current UTC time in milliseconds as the timestamp, and returns the key ID, signature
        /// and that same timestamp.
        /// </summary>
        public Dictionary<string, string> GetCustomHeaderItems()
        {
            string timestamp = TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow).ToString();

            string signature = VALRHttpRequestor.SignRequest(Requestor.Key.Secret, timestamp, HttpMethod.GET.ToString(), "/ws/account", "");

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("X-VALR-API-KEY", Requestor.Key.Id);
            dict.Add("X-VALR-SIGNATURE", signature);
            dict.Add("X-VALR-TIMESTAMP", timestamp);

            return dict;
        }

        /// <summary>
        /// Clears subscribers and disposes the socket if one was ever created before base cleanup.
        /// It does not take _accountsSocketLock.
        /// </summary>
        public override void Dispose()
        {
            _accountsWebSocketSubscribers?.Clear();
            VALRAccountsBosSocket?.Dispose();
            base.Dispose();
        }
    }
}
