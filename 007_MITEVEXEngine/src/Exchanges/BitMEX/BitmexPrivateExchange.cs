/*
 * Wraps the authenticated BitMEX REST endpoints and a private socket for one API key, exposing
 * order, position, margin and account calls plus callback subscriptions. Init must run first,
 * because it creates the socket that every Subscribe method uses and passes it HandleSocketMessage
 * as its message handler. Subscribing stores a callback in one of four per-table registries and
 * asks the socket for that table. Incoming socket messages are routed by table name to a snapshot
 * of the matching registry. REST calls each build a QueryParameters and pass it to
 * Requestor.Query; the list-returning reads stamp each item with qp.RequestTimeUTC.
 */
using BitMexNet.Types;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
	public class BitmexPrivateExchange : PrivateExchangeBase
	{
		/// <summary>
		/// Stays null until Init runs and is set back to null in Dispose.
		/// </summary>
		BitmexPrivateSocket _bitmexBosSocket;

		/// <summary>
		/// Each registry uses its keys as the set of callbacks; the bool value is never read in
		/// this class.
		/// </summary>
		SWConcDictionary<Func<List<BitmexMarginUpdate>, Task>, bool> _balancesSubscribers = new SWConcDictionary<Func<List<BitmexMarginUpdate>, Task>, bool>();
		SWConcDictionary<Func<List<BitmexPositionUpdate>, Task>, bool> _positionsSubscribers = new SWConcDictionary<Func<List<BitmexPositionUpdate>, Task>, bool>();
		SWConcDictionary<Func<List<BitmexOrder>, Task>, bool> _ordersSubscribers = new SWConcDictionary<Func<List<BitmexOrder>, Task>, bool>();
		SWConcDictionary<Func<List<BitmexOrder>, Task>, bool> _executionSubscribers = new SWConcDictionary<Func<List<BitmexOrder>, Task>, bool>();

		public BitmexPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
		{
		}

		public override async Task Init()
		{
			// The socket shares the requestor's key, and HandleSocketMessage becomes its handler,
			// so socket data reaches the subscriber registries below.
			_bitmexBosSocket = new BitmexPrivateSocket(Requestor.Key, Logger, HandleSocketMessage, _exchangeServicePackage, _sWFunnel);
			var socketTask = _bitmexBosSocket.Connect();
			var requestorTask = Requestor.Init(false);
			// The socket connection and requestor initialisation run concurrently, and Init
			// finishes only after both complete.
			await Task.WhenAll([socketTask, requestorTask]);
		}

		public async Task SubscribeToBalances(SWSubscribeType subscribeType, Func<List<BitmexMarginUpdate>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				// The callback is registered before the socket subscription is requested.
				_balancesSubscribers.TryAdd(callBack, false);
				await _bitmexBosSocket.SubscribeToBalances();
			}
			else
			{
				// Unsubscribing only removes the callback; the socket subscription stays open, and
				// messages for this table still arrive and reach the remaining callbacks.
				_balancesSubscribers.TryRemove(callBack, out _);
			}
		}

		public async Task SubscribeToPositions(SWSubscribeType subscribeType, Func<List<BitmexPositionUpdate>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				_positionsSubscribers.TryAdd(callBack, false);
				await _bitmexBosSocket.SubscribeToPositions();
			}
			else
			{
				_positionsSubscribers.TryRemove(callBack, out bool _);
			}
		}

		public async Task SubscribeToOrders(SWSubscribeType subscribeType, Func<List<BitmexOrder>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				_ordersSubscribers.TryAdd(callBack, false);
				await _bitmexBosSocket.SubscribeToOrders();
			}
			else
			{
				_ordersSubscribers.TryRemove(callBack, out _);
			}
		}

		public async Task SubscribeToExecutions(SWSubscribeType subscribeType, Func<List<BitmexOrder>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				_executionSubscribers.TryAdd(callBack, false);
				await _bitmexBosSocket.SubscribeToExecutions();
			}
			else
			{
				_executionSubscribers.TryRemove(callBack, out _);
			}
		}


		public async Task<BitmexOrder> PlaceOrder(BitmexOrder placeOrder)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/order",
				Method = HttpMethod.Post,
				PerformAuthentication = true
			};

			// Copies the order object's properties into the request parameters, then adds the text
			// tag below.
			qp.Parameters.AddOrOverrideNonNullPocoProperties(placeOrder, false);

			//Used later to track these orders
			qp.Parameters.Add("text", "Sent from Sandwich Trading"); 

			var orderResponse = await Requestor.Query<BitmexOrder>(qp);

			return orderResponse.Result;
		}

		public async Task<BitmexOrder> AmendOrder(BitmexOrder placeOrder)
		{
			// Uses the same endpoint as PlaceOrder, but with PUT.
			var qp = new QueryParameters
			{
				EndPoint = "/order",
				Method = HttpMethod.Put,
				PerformAuthentication = true
			};

			qp.Parameters.AddOrOverrideNonNullPocoProperties(placeOrder, false);

			//Used later to track these orders
			qp.Parameters.Add("text", "Sent from Sandwich Trading");

			var orderResponse = await Requestor.Query<BitmexOrder>(qp);

			return orderResponse.Result;
		}

		public async Task CancelOrder(string orderId)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/order",
				Method = HttpMethod.Delete,
				PerformAuthentication = true,
				Parameters = { { "orderID", orderId } }
			};

			// The cancelled orders in the response are discarded; only completion or failure
			// reaches the caller.
			await Requestor.Query<List<BitmexOrder>>(qp);
		}

		public async Task<List<BitmexOrder>> CancelOrders(List<string> orderIds)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/order",
				Method = HttpMethod.Delete,
				PerformAuthentication = true,
				Parameters = { { "orderID", string.Join(",", orderIds) } }
			};

			var orderResponse = await Requestor.Query<List<BitmexOrder>>(qp);
			return orderResponse.Result;
		}

		/// <summary>
		/// Cancel all of account's orders.
		/// </summary>
		public async Task<List<BitmexOrder>> CancelAllOrders()
		{
			var qp = new QueryParameters
			{
				EndPoint = "/order/all",
				Method = HttpMethod.Delete,
				PerformAuthentication = true,
				Parameters = { { "targetAccountIds", ((ApiKeyExcludingPublicAndSecret)Requestor.Key).UserID } }
			};

			var orderResponse = await Requestor.Query<List<BitmexOrder>>(qp);
			return orderResponse.Result;
		}

		public async Task<BitmexUser> GetUserAccounts()
		{
			var qp = new QueryParameters
			{
				EndPoint = "/user",
				Method = HttpMethod.Get,
				PerformAuthentication = true
			};

			var orderResponse = await Requestor.Query<BitmexUser>(qp);
			return orderResponse.Result;
		}

		public async Task<List<BitmexMarginUpdate>> GetBalances()
		{
			var qp = new QueryParameters
			{
				EndPoint = "/user/margin",
				Method = HttpMethod.Get,
				PerformAuthentication = true,
				Parameters = { { "currency", "all" } }
			};

			var balancesResponse = await Requestor.Query<List<BitmexMarginUpdate>>(qp);
			// Every returned row carries the time of the REST request that produced it.
			balancesResponse.Result.ForEach(r => r.RestRequestTimeUTC = qp.RequestTimeUTC);
			return balancesResponse.Result;
		}

		public async Task<List<BitmexPositionUpdate>> GetPositions()
		{
			var qp = new QueryParameters
			{
				EndPoint = "/position",
				Method = HttpMethod.Get,
				PerformAuthentication = true,
			};

			var positionResponse = await Requestor.Query<List<BitmexPositionUpdate>>(qp);
			positionResponse.Result.ForEach(r => r.RestRequestTimeUTC = qp.RequestTimeUTC);
			return positionResponse.Result;
		}

		public async Task<List<BitmexOrder>> GetOpenOrders()
		{
			var qp = new QueryParameters
			{
				EndPoint = "/order",
				Method = HttpMethod.Get,
				PerformAuthentication = true,
			};

			// Serialised filter JSON restricts the GET /order query to orders that are still open.
			var filter = new BitmexQueryFilter
			{
				Open = true
			};

			qp.Parameters.Add("filter", filter.Json);

			var orderResponse = await Requestor.Query<List<BitmexOrder>>(qp);
			orderResponse.Result.ForEach(r => r.RestRequestTimeUTC = qp.RequestTimeUTC);
			return orderResponse.Result;
		}

		public async Task<BitmexOrder> QueryOrder(string orderId)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/order",
				Method = HttpMethod.Get,
				PerformAuthentication = true,
			};

			var filter = new BitmexQueryFilter
			{
				OrderID = orderId
			};

			qp.Parameters.Add("filter", filter.Json);
			var response = await Requestor.Query<List<BitmexOrder>>(qp);
			// The filter matches a single order ID, so the first row is the order, or the default
			// value if none matched.
			return response.Result.FirstOrDefault();
		}

		public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
		{
			// Copying the ticks into an Unspecified-kind DateTime means the "o" format writes no
			// zone or offset suffix, so the clock value is sent exactly as given.
			var startDate = new DateTime(historicalTradesParams.StartDate.Ticks, DateTimeKind.Unspecified);
			var endDate = new DateTime(historicalTradesParams.EndDate.Ticks, DateTimeKind.Unspecified);

			var qp = new QueryParameters
			{
				EndPoint = "/execution/tradeHistory",
				Method = HttpMethod.Get,
				PerformAuthentication = true,
				Parameters = {
					{ "count", 500 }, //Number of results to fetch.
					{ "reverse", true },
					{ "startTime", startDate.ToString("o") },
					{ "endTime",endDate.ToString("o") }
				}
			};

			var executions = new List<BitmexOrder>();

			var contiuePolling = false;
			var i = 0;

			// Pages through the history 500 rows at a time. For example, 1,200 rows arrive as
			// start 0 (500), start 500 (500) and start 1000 (200), and the short page stops the
			// loop. A total that is an exact multiple of 500 costs one extra request, which
			// returns 0 rows.
			do
			{
				// Cancellation is checked before each page, so throwing OperationCanceledException
				// discards every page already fetched.
				if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
				{
					historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();
				}

				// Overrides the offset from the previous iteration instead of adding a duplicate
				// key.
				qp.Parameters.AddOrOverride("start", i * 500); //Starting point for results.

				var response = await Requestor.Query<List<BitmexOrder>>(qp);
				executions.AddRange(response.Result);

				contiuePolling = response.Result.Count == 500;
				i++;
			}
			while (contiuePolling);

			var historicalTrades = new Dictionary<string, List<object>>();

			var trades = new List<object>();
			executions.ForEach(x => trades.Add(x));

			// Every execution is returned under the single key "All", boxed as object.
			historicalTrades.Add("All", trades);
			return historicalTrades;
		}

		/// <summary>
		/// Uses the same 500-row paging as GetHistoricalTrades, but with no cancellation check and
		/// a startTime formatted to the second with no zone.
		/// </summary>
		public async Task<List<BitmexOrder>> GetHistoricalExecutions(DateTime startTime)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/execution/tradeHistory",
				Method = HttpMethod.Get,
				PerformAuthentication = true,
				Parameters = {
					{ "count", 500 }, //Number of results to fetch.
					{ "startTime", startTime.ToString("yyyy-MM-dd HH:mm:ss") }
				}
			};

			var executions = new List<BitmexOrder>();

			var contiuePolling = false;
			var i = 0;

			do
			{
				qp.Parameters.AddOrOverride("start", i * 500); //Starting point for results.
				var orderResponse = await Requestor.Query<List<BitmexOrder>>(qp);
				executions.AddRange(orderResponse.Result);
				contiuePolling = orderResponse.Result.Count == 500;
				i++;
			}
			while (contiuePolling);
			return executions;
		}

		#region Account

		public async Task<List<BitmexApiKey>> GetApiKeys()
		{
			var qp = new QueryParameters
			{
				EndPoint = "/apiKey",
				Method = HttpMethod.Get,
				PerformAuthentication = true
			};

			var balancesResponse = await Requestor.Query<List<BitmexApiKey>>(qp);
			return balancesResponse.Result;
		}

		public async Task<BitmexPositionUpdate> SwitchIsolatePositionMargin(BitmexIsolateMargin margin)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/position/isolate",
				Method = HttpMethod.Post,
				PerformAuthentication = true
			};

			qp.Parameters.AddOrOverrideNonNullPocoProperties(margin, false);

			var positionResponse = await Requestor.Query<BitmexPositionUpdate>(qp);
			return positionResponse.Result;
		}


		public async Task<BitmexPositionUpdate> ChangePositionLeverage(BitmexPositionLeverage leverage)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/position/leverage",
				Method = HttpMethod.Post,
				PerformAuthentication = true
			};

			qp.Parameters.AddOrOverrideNonNullPocoProperties(leverage, false);

			var positionResponse = await Requestor.Query<BitmexPositionUpdate>(qp);
			return positionResponse.Result;
		}

		public async Task<BitmexPositionUpdate> TransferPositionMargin(string symbolExchange, decimal amount)
		{
			var qp = new QueryParameters
			{
				EndPoint = "/position/transferMargin",
				Method = HttpMethod.Post,
				PerformAuthentication = true,
				Parameters = {
					{ "symbol" , symbolExchange },
					{ "amount" , amount }
				}
			};

			var positionResponse = await Requestor.Query<BitmexPositionUpdate>(qp);
			return positionResponse.Result;
		}

		#endregion

		public async Task HandleSocketMessage(BitmexSocketsMessageBase message)
		{

			// Both the table name and the payload's generic type must match; order and execution
			// messages share the same payload type, so only Table tells them apart.
			if (message.Table == "margin" && message is BitmexSocketsDataMessage<List<BitmexMarginUpdate>> balancesResponse)
			{
				// ToList takes a snapshot of the callbacks, so subscribing or unsubscribing during
				// notification does not change this delivery.
				await NotifyChanges(_balancesSubscribers.Keys.ToList(), balancesResponse.Data);
			}

			else if (message.Table == "position" && message is BitmexSocketsDataMessage<List<BitmexPositionUpdate>> positionResponse)
			{
				await NotifyChanges(_positionsSubscribers.Keys.ToList(), positionResponse.Data);
			}

			else if (message.Table == "order" && message is BitmexSocketsDataMessage<List<BitmexOrder>> ordersResponse)
			{
				await NotifyChanges(_ordersSubscribers.Keys.ToList(), ordersResponse.Data);
			}

			else if (message.Table == "execution" && message is BitmexSocketsDataMessage<List<BitmexOrder>> executionResponse)
			{
				await NotifyChanges(_executionSubscribers.Keys.ToList(), executionResponse.Data);
			}
			else
			{
				// Any other table, or a table whose payload has an unexpected type, is only logged
				// at debug level.
				await Logger.Debug("Unknown message inside Bitmex2PrivateExchange: " + message);
			}
		}

		internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
		{
			var apiKeyInfo = new SWApiKeyValidationResultInfo();
			// Valid stays false unless a key with this requestor's Id is found and enabled.
			apiKeyInfo.Valid = false;

			try
			{
				var apiKeys = await GetApiKeys();

				// Keys are matched by Id; an Id that matches but is disabled sets Error and leaves
				// Valid false.
				foreach (var key in apiKeys)
				{
					if (key.Id == Requestor.Key.Id)
					{
						if (key.Enabled)
						{
							apiKeyInfo.Valid = true;
							apiKeyInfo.Permissions = String.Join(", ", key.Permissions);
							apiKeyInfo.Created = key.Created;
							apiKeyInfo.UserID = key.UserId;
						}
						else
						{
							apiKeyInfo.Error = "BitMEX API Key not enabled.";
						}
					}
				}

				// An Error of null at this point means no returned key had this Id.
				if (!apiKeyInfo.Valid && apiKeyInfo.Error == null)
				{
					apiKeyInfo.Error = "BitMEX API Key not found.";
				}

				//Check if this key has sub accounts
				var userResp = await GetUserAccounts();
				if (userResp.Accounts != null && userResp.Accounts.Count > 0)
				{
					await Logger.LogWarningMessageOnce("Sandwich does not yet support BitMex Sub Accounts. Please contact support if you would like this feature to be added.", null);
				}

				return apiKeyInfo;
			}
			catch (Exception e)
			{
				// Any exception, from either request, is reported through Error instead of being
				// rethrown.
				apiKeyInfo.Error = e.Message;
			}

			return apiKeyInfo;
		}

		public override void Dispose()
		{
			_bitmexBosSocket?.Dispose();
			// Setting the field to null lets a repeated Dispose skip the socket through the
			// null-conditional call.
			_bitmexBosSocket = null;
			base.Dispose();
		}
	}
}
