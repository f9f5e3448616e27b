/*
 * Wraps the Deribit private REST API and a private socket for one API key, covering orders,
 * positions, balances, sub-account transfers, historical trades and API-key validation. Init
 * creates the re-authentication timer, authenticates over REST, connects the socket with
 * HandleMessage as its message handler, then sizes rate limits from the account summary before
 * initialising the requestor. Most REST calls first go through AuthenticateRestIfNecessary, which
 * shares the RestIsAuthenticated flag with the timer so that an expiring token leads to a fresh
 * signed login. Socket messages are routed by channel prefix to sets of callbacks; for account
 * summaries and user trades, the first subscriber opens the socket subscription and the last one
 * to leave closes it.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using System.Timers;

namespace MITEVEX.Engine.Exchanges.Deribit
{
	public class DeribitPrivateExchange : PrivateExchangeBase
	{
		/// <summary>
		/// Created in Init with HandleMessage as its callback, so every private socket message
		/// comes back into this class for routing.
		/// </summary>
		private PrivateDeribitBosSocket _deribitBosSocket;

		/// <summary>
		/// Typed view of the requestor's sync context, used in SetupRateLimits for the matching and
		/// non-matching engine topic names.
		/// </summary>
		private DeribitSyncContext DeribitSyncContext => (DeribitSyncContext)Requestor.SyncContext;

		/// <summary>
		/// Created lazily by InitializeAndSetupRestAuthenticationTimerIfNecessary and restarted
		/// after each successful REST login with an interval derived from the token lifetime.
		/// </summary>
		private System.Timers.Timer _restAuthenticationTimer;        
		/// <summary>
		/// Cleared by the timer just before re-authenticating, so any REST call that goes through
		/// AuthenticateRestIfNecessary in the meantime logs in again instead of using an expiring
		/// token.
		/// </summary>
		internal bool RestIsAuthenticated { get; set; }
		internal Deribit_AuthenticationPackage RestAuthenticationPackage { get; set; }

		public DeribitMarketDataProvider DeribitMarketDataProvider => (DeribitMarketDataProvider)MarketDataProviderBase;

		/// <summary>
		/// Re-raised from the socket's event of the same name, with this exchange as the sender.
		/// </summary>
		public event EventHandler<SWDataType> SWBPODone;

		public DeribitPrivateExchange(Bob bob, HttpRequestorBase requestor, ServicePackages.ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
		{
			
		}

		public override async Task Init()
		{
			// The timer must exist before AuthenticateRest, which stops, reconfigures and starts
			// it.
			InitializeAndSetupRestAuthenticationTimerIfNecessary();

			// The REST login and its timer are in place before the socket is created and
			// connected.
			await AuthenticateRestIfNecessary();

            _deribitBosSocket = new PrivateDeribitBosSocket(Requestor.Key, Logger, this.DeribitMarketDataProvider, HandleMessage, _exchangeServicePackage, _sWFunnel);
			_deribitBosSocket.SWBPODone += _deribitBosSocket_SWBPODone;

			await _deribitBosSocket.Connect();

			// SetupRateLimits reads the account summary over REST, so it runs after
			// authentication.
			await SetupRateLimits();

			await this.Requestor.Init();
		}
        /// <summary>
        /// Idempotent: the timer and its Elapsed handler are attached only once, so repeated calls
        /// never add a second handler. After Dispose has set the field to null, it builds a new
        /// timer.
        /// </summary>
        private void InitializeAndSetupRestAuthenticationTimerIfNecessary()
		{
			if (_restAuthenticationTimer == null)
			{
				_restAuthenticationTimer = new System.Timers.Timer();
				_restAuthenticationTimer.Elapsed += _restAuthenticationTimer_Elapsed;
			}
		}

		/// <summary>
		/// Only the keys matter; the bool value is a placeholder, so the dictionary works as a
		/// concurrent set of callbacks.
		/// </summary>
		private SWConcDictionary<Func<List<Deribit_AccountSummary>, Task>, bool> _accountSummarySubscribers = new SWConcDictionary<Func<List<Deribit_AccountSummary>, Task>, bool>();

		public async Task SubscribeToAccountSummary(SWSubscribeType subscribeType, Func<List<Deribit_AccountSummary>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				// TryAdd returns false for a callback that is already registered, so a duplicate
				// subscription never resends the socket request. Only the transition from zero to
				// one subscriber subscribes on the socket.
				if (_accountSummarySubscribers.TryAdd(callBack, false) && _accountSummarySubscribers.Count() == 1)
					await _deribitBosSocket.SubscribeToAccountSummaries(subscribeType);
			}
			else
			{
                // Mirror of the subscribe path: the socket unsubscribe is sent only when a removal
                // succeeds and leaves the set empty.
                if (_accountSummarySubscribers.TryRemove(callBack, out var _) && _accountSummarySubscribers.Count() == 0)
					await _deribitBosSocket.SubscribeToAccountSummaries(subscribeType);
			}
		}

		private ConcurrentHashSet<Func<List<Deribit_Subscription_User_Changes>,Task>> _userChangesSubscribers = new ConcurrentHashSet<Func<List<Deribit_Subscription_User_Changes>, Task>>();
		/// <summary>
		/// On subscribe, a new callback also triggers a REST snapshot of positions and open orders,
		/// so listeners start from the current state instead of waiting for the next socket update.
		/// Removing a callback only drops it from the set.
		/// </summary>
		public async Task SubscribeToUserChanges(SWSubscribeType subscribeType, Func<List<Deribit_Subscription_User_Changes>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				if(!_userChangesSubscribers.Contains(callBack))
				{
                    _userChangesSubscribers.Add(callBack);

					if (_userChangesSubscribers.Count == 1)
					{
						await _deribitBosSocket.SubscribeToUserChanges(subscribeType);
					}

					// The snapshot is pushed to every registered callback, not only to the one
					// just added.
					var positions = await this.GetPositions();
					var orders = await GetOpenOrders();

                    Deribit_Subscription_User_Changes userChanges = new Deribit_Subscription_User_Changes { Positions = positions, Orders = orders };
					var results = new List<Deribit_Subscription_User_Changes> { userChanges };

                    await NotifyChanges(_userChangesSubscribers.ToList(), results);
                }
			}
			else
			{
				_userChangesSubscribers.TryRemove(callBack);
            }
		}

		/// <summary>
		/// Same key-only set pattern as the account summary subscribers, for the user trades feed.
		/// </summary>
		private SWConcDictionary<Func<List<Deribit_User_Trade>, Task>, bool> _userTradesSubscribers = new SWConcDictionary<Func<List<Deribit_User_Trade>, Task>, bool>();

		public async Task SubscribeToUserTrades(SWSubscribeType subscribeType, Func<List<Deribit_User_Trade>, Task> callBack)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				if (_userTradesSubscribers.TryAdd(callBack, false) && _userTradesSubscribers.Count() == 1)
					await _deribitBosSocket.SubscribeToUserTrades(subscribeType);
			}
			else
			{
				if (_userTradesSubscribers.TryRemove(callBack, out var _) && _userTradesSubscribers.Count() == 0)
					await _deribitBosSocket.SubscribeToUserTrades(subscribeType);
			}
		}

		/// <summary>
		/// Uses "any" as the currency to fetch positions across all currencies in one call. It
		/// stamps each position with the request time, so consumers can compare REST snapshots with
		/// socket updates.
		/// </summary>
		public async Task<List<Deribit_Position>> GetPositions()
		{
			await this.AuthenticateRestIfNecessary();

			QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_positions", Method = HttpMethod.Get };
			qp.Parameters.Add("currency", "any");
            qp.PerformAuthentication = true;

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<List<Deribit_Position>>>(qp);
			// RestRequestTimeUTC comes from the QueryParameters after Query returns, so it
			// reflects the time the request was sent.
			timedResponse.Result.Result.ForEach(p => p.RestRequestTimeUTC = qp.RequestTimeUTC);
			return timedResponse.Result.Result;
        }

		public async Task<List<Deribit_Order>> GetOpenOrders()
		{
			await AuthenticateRestIfNecessary();

			QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_open_orders", Method = HttpMethod.Get };
			qp.PerformAuthentication = true;

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<List<Deribit_Order>>>(qp);
			return timedResponse.Result.Result;
        }

		public async Task<Deribit_Order> QueryOrder(string orderId)
		{
            QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_order_state", Method = HttpMethod.Get };
			qp.PerformAuthentication = true;
            qp.Parameters.Add("order_id", orderId);

            var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_Order>>(qp);
            return timedResponse.Result.Result;
        }

		/// <summary>
		/// Delegates to the per-currency query using the first known currency key. If Currencies is
		/// empty, the currency passed on is null.
		/// </summary>
		public async Task<Deribit_AccountSummary> GetDeribitAccountSummary()
		{
			var queryCurrency = this.DeribitMarketDataProvider.Currencies.Keys.FirstOrDefault(); // this is used for just for queries. Any currency should do and will return extended user and sub accunt info

			return await GetDeribitAccountSummaryByCurrency(queryCurrency);
		}

		/// <summary>
		/// Requests the extended summary for one currency and stamps it with the request time.
		/// ValidateApiKey reads the Email field and SetupRateLimits reads the Limits field.
		/// </summary>
		public async Task<Deribit_AccountSummary> GetDeribitAccountSummaryByCurrency(string currency)
		{
            await this.AuthenticateRestIfNecessary();

            QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_account_summary", Method = HttpMethod.Get };
			qp.Parameters.Add("currency", currency);
			qp.Parameters.Add("extended", "true");
			qp.PerformAuthentication = true;

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_AccountSummary>>(qp);

            var result = timedResponse.Result.Result;
            result.RestRequestTimeUTC = qp.RequestTimeUTC;

            return result;
		}

		/// <summary>
		/// Queries every known currency at the same time. After all tasks finish, only the ones
		/// that completed successfully contribute to the result.
		/// </summary>
		public async Task<List<Deribit_AccountSummary>> GetAccountBalances()
		{
			List<Task<Deribit_AccountSummary>> tasks = new List<Task<Deribit_AccountSummary>>();
			this.DeribitMarketDataProvider.Currencies.Keys.ToList().ForEach(c => { tasks.Add(GetDeribitAccountSummaryByCurrency(c)); });
			await Task.WhenAll(tasks).WithAggregatedExceptions();

            return tasks.Where(t => t.IsCompletedSuccessfully).Select(x => x.Result).ToList();
		}

        /// <summary>
        /// Returns true only when the key whose Client_Id equals publicKey lists
        /// "wallet:read_write" in Max_Scope. An unmatched key gives false.
        /// </summary>
        public async Task<bool> GetDeribitAccountTransferPermissions(string publicKey)
        {
            await AuthenticateRestIfNecessary();

            QueryParameters qp = new QueryParameters() { EndPoint = "/private/list_api_keys", Method = HttpMethod.Get };
            qp.PerformAuthentication = true;

            var timedResponse = await Requestor.Query<Deribit_QueryResponse<List<Deribit_APIKeyInfo>>>(qp);

			foreach (var key in timedResponse.Result.Result)
                if (key.Client_Id == publicKey)
                    return key?.Max_Scope.Contains("wallet:read_write") ?? false;
			
            return false;
        }

		/// <summary>
		/// Sends optional 2FA data (authorization_data and challenge). The first attempt expects a
		/// list of keys. On an ExchangeException the same query is sent again and read as a single
		/// key object, wrapped in a one-element list. ValidateApiKey relies on this single-object
		/// shape to detect that a 2FA challenge is required.
		/// </summary>
		private async Task<List<Deribit_APIKeyInfo>> GetDeribitApiKeyInfo(ValidationParameters validationParameters)
		{
			await AuthenticateRestIfNecessary();

			QueryParameters qp = new QueryParameters() { EndPoint = "/private/list_api_keys", Method = HttpMethod.Get };

			if (validationParameters != null)
			{
				if (!String.IsNullOrEmpty(validationParameters.TwoFactorAuthenticationCode))
					qp.Parameters.Add("authorization_data", validationParameters.TwoFactorAuthenticationCode);

				if (!String.IsNullOrEmpty(validationParameters.Challenge))
					qp.Parameters.Add("challenge", validationParameters.Challenge);
			}

			qp.PerformAuthentication = true;

			List<Deribit_APIKeyInfo> apiKeyInformation = new List<Deribit_APIKeyInfo>();

			try
			{
				var timedResponses = await Requestor.Query<Deribit_QueryResponse<List<Deribit_APIKeyInfo>>>(qp);
				apiKeyInformation = timedResponses.Result.Result;      
				return apiKeyInformation;
			}
			catch (ExchangeException _)
			{
				// The retry reuses the same QueryParameters, including any 2FA values already
				// added.
				var timedResponses = await Requestor.Query<Deribit_QueryResponse<Deribit_APIKeyInfo>>(qp);
				apiKeyInformation.Add(timedResponses.Result.Result);
			}

			return apiKeyInformation;
		}

		public async Task<List<Deribit_SubAccount>> GetSubAccounts()
		{
			QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_subaccounts", Method = HttpMethod.Get };
			qp.PerformAuthentication = true;
			qp.Parameters.Add("with_portfolio", "true");

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<List<Deribit_SubAccount>>>(qp);
			return timedResponse.Result.Result;
        }

		/// <summary>
		/// Every non-null property of the transfer object becomes a query parameter. The result is
		/// the exchange's transfer response.
		/// </summary>
		public async Task<Deribit_Transfer_Response> SubAccountTransfer(Deribit_Subaccount_Transfer transfer)
		{
            QueryParameters qp = new QueryParameters() { EndPoint = "/private/submit_transfer_to_subaccount", Method = HttpMethod.Get };
            qp.PerformAuthentication = true;
			qp.Parameters.AddOrOverrideNonNullPocoProperties<Deribit_Subaccount_Transfer>(transfer);

            var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_Transfer_Response>>(qp);
            return timedResponse.Result.Result;
        }

        /// <summary>
        /// Deserializes the envelope, then passes the Data payload as a string to the handler for
        /// its channel prefix, where it is deserialized again into the specific type. Messages on
        /// any other channel are ignored.
        /// </summary>
        public async Task HandleMessage(string message)
		{
			var subscriptionResult = _deribitBosSocket.DeserializeObject<Deribit_Subscription_Results>(message);

			if (subscriptionResult.Channel.StartsWith("user.changes"))
				await HandleUserChangesMessage(subscriptionResult.Data.ToString());
			else if (subscriptionResult.Channel.StartsWith("user.portfolio."))
				await HandleAccountSummaryMessage(subscriptionResult.Data.ToString());
			else if (subscriptionResult.Channel.StartsWith("user.trades."))
                await HandleUserTradesMessage(subscriptionResult.Data.ToString());
        }

		/// <summary>
		/// Each portfolio message holds one summary, which is wrapped in a one-element list to
		/// match the callback signature.
		/// </summary>
		private async Task HandleAccountSummaryMessage(string message)
		{
			var accountSummary = _deribitBosSocket.DeserializeObject<Deribit_AccountSummary>(message);
			var accountSummaries = new List<Deribit_AccountSummary> { accountSummary };
            await NotifyChanges(_accountSummarySubscribers.Keys.ToList(), accountSummaries);
        }

		private async Task HandleUserChangesMessage(string message)
		{
			var userChanges = _deribitBosSocket.DeserializeObject<Deribit_Subscription_User_Changes>(message);
			var userChangesList = new List<Deribit_Subscription_User_Changes> { userChanges };
			await NotifyChanges(_userChangesSubscribers.ToList(), userChangesList);
		}

		/// <summary>
		/// Unlike the other two handlers, the trades payload is already an array, so it is
		/// deserialized straight into a list.
		/// </summary>
		private async Task HandleUserTradesMessage(string message)
		{
			var userTrade = _deribitBosSocket.DeserializeObject<List<Deribit_User_Trade>>(message);
            await NotifyChanges(_userTradesSubscribers.Keys.ToList(), userTrade);
        }

		/// <summary>
		/// The Buy flag picks the endpoint (/private/buy or /private/sell). The remaining non-null
		/// order properties become query parameters.
		/// </summary>
		public async Task<Deribit_Order_Placement_Feedback> PlaceOrder(Deribit_PlaceOrder placeOrder)
		{
			QueryParameters qp = new QueryParameters() { EndPoint = "", Method = HttpMethod.Get };
			if (placeOrder.Buy)
				qp.EndPoint = $"/private/buy";
			else
				qp.EndPoint = $"/private/sell";

            qp.PerformAuthentication = true;
			qp.Parameters.AddOrOverrideNonNullPocoProperties<Deribit_PlaceOrder>(placeOrder, true);

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_Order_Placement_Feedback>>(qp);
			return timedResponse.Result.Result;
		}

		public async Task<Deribit_Order> EditOrder(Deribit_EditOrder editOrder)
		{
			// Non-null properties of editOrder become the query parameters, and the exchange
			// returns the edited order.
			QueryParameters qp = new QueryParameters() { EndPoint = $"/private/edit", Method = HttpMethod.Get };

			qp.PerformAuthentication = true;
			qp.Parameters.AddOrOverrideNonNullPocoProperties<Deribit_EditOrder>(editOrder, true);

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_Order>>(qp);

			return timedResponse.Result.Result;
		}

		/// <summary>
		/// The response is read only so that exchange errors surface from Query; its content is
		/// discarded.
		/// </summary>
		public async Task CancelOrder(string orderId)
		{
			QueryParameters qp = new QueryParameters() { EndPoint = $"/private/cancel", Method = HttpMethod.Get };
			qp.PerformAuthentication = true;
			qp.Parameters.Add("order_id", orderId);

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<object>>(qp);
		}

		public async Task<List<Deribit_Execution_Report>> CancelAllOrders()
		{
			// With detailed set to "true", the call returns a list of execution reports instead of
			// only a count.
			QueryParameters qp = new QueryParameters() { EndPoint = "/private/cancel_all", Method = HttpMethod.Get };
			qp.PerformAuthentication = true;
			qp.Parameters.Add("detailed", "true");

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<List<Deribit_Execution_Report>>>(qp);

			return timedResponse.Result.Result;
		}

        private async Task AuthenticateRestIfNecessary()
		{
            if (!RestIsAuthenticated)
                await AuthenticateRest();
        }

        /// <summary>
        /// Signed client_signature login. The string signed with the key secret is timestamp,
        /// newline, nonce, newline, for example "1700000000000\n&lt;nonce&gt;\n". The timestamp is
        /// the requestor's estimate of server time in milliseconds. The resulting package is stored
        /// on both the HTTP requestor and this exchange.
        /// </summary>
        private async Task AuthenticateRest()
        {
            QueryParameters qp = new QueryParameters() { EndPoint = $"/public/auth", Method = HttpMethod.Get };
            qp.Parameters.Add("grant_type", "client_signature");
            string nonce = DeribitSigning.GenerateNonce(8);
            string ts = Requestor.GetServerUtcMillisecondsEstimate().ToString();
            string data = $"{ts}\n{nonce}\n";
            string signature = DeribitSigning.CreateSign(Requestor.Key.Secret, data);

            qp.Parameters.Add("client_id", Requestor.Key.Id);
            qp.Parameters.Add("timestamp", ts);
            qp.Parameters.Add("signature", signature);
            qp.Parameters.Add("nonce", nonce);

            var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_AuthenticationPackage>>(qp);

            ((DeribitHttpRequestor)this.Requestor).RestAuthenticationPackage = timedResponse.Result.Result;
            
            this.RestAuthenticationPackage = timedResponse.Result.Result;
            // The flag is set before the timer is rearmed, so a failure in the timer setup still
            // leaves the session marked as authenticated.
            RestIsAuthenticated = true;

            InitializeAndSetupRestAuthenticationTimerIfNecessary();

            // Stopping before changing the interval restarts the countdown from now. For example,
            // Expires_In 900 gives (900 - 30) * 1000 = 870000 ms.
            _restAuthenticationTimer.Stop();
            _restAuthenticationTimer.Interval = (this.RestAuthenticationPackage.Expires_In - 30) * 1000; // Deribit says need to re-authenticate every x seconds (where x = expires in) - we do it 30 before that
            _restAuthenticationTimer.Start();
        }

		/// <summary>
		/// async void, so any exception that escaped would not reach a caller. Everything is
		/// caught, and a failure while logging is swallowed as well.
		/// </summary>
		private async void _restAuthenticationTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				// Clearing the flag first makes concurrent REST callers re-authenticate on their
				// own. If AuthenticateRest then fails, the timer stays stopped and the next call
				// through AuthenticateRestIfNecessary tries the login again.
				RestIsAuthenticated = false;
				_restAuthenticationTimer.Stop();

				await AuthenticateRest();
			}
			catch (Exception ex)
			{
				try
				{
                    await Logger.Error($"Caught exception when the Rest authentication timer in {ExchangeName} elapsed: {ex}");
				}
				catch(Exception) { }
			}
		}

		/// <summary>
		/// Pages backwards through the transaction log for each requested currency, starting at
		/// EndDate. Each page ends one second before the oldest entry seen so far, and paging stops
		/// when a page comes back empty. All results are de-duplicated by Id and returned under the
		/// single key "Derivative".
		/// </summary>
		public override async Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
		{
			Dictionary<string, List<object>> tradesByType = new Dictionary<string, List<object>>();

			var deribitHistoricalTrades = new List<Deribit_HistoricalTrades>();
			var distinctExecutions = new List<Deribit_HistoricalTrades>();

			await AuthenticateRestIfNecessary();

			var currencies = this.DeribitMarketDataProvider.Currencies.Values.ToList();

			// Currencies are refreshed once if empty. If they are still empty, the method logs an
			// error and returns null instead of an empty dictionary.
			if (currencies.Count == 0)
			{
				await this.DeribitMarketDataProvider.UpdateDeribitCurrenciesAndIndices();
				currencies = this.DeribitMarketDataProvider.Currencies.Values.ToList();
				if (currencies.Count == 0)
				{
                    await Logger.Error($"Deribit Currencies are empty and as a consequence, Historical Trades cannot be populated. No historical trades data retrieved.");
                    return null;
				}
			}

			// total counts the requested instruments, while count only advances for currencies
			// that match one, so feedback reads like "(1/3)", then "(2/3)".
			var total = historicalTradesParams.Instruments.Count;
			var count = 1;

			foreach (var currency in currencies)
			{
				if (historicalTradesParams.Instruments.Contains(currency.Currency))
				{
					historicalTradesParams.Feedback($"Fetching {currency.Currency_Long} trades", $"({count}/{total})");

					var result = await GetDeribitHistoricalTrades(historicalTradesParams, currency, historicalTradesParams.EndDate);

					if (result?.Count == 0)
						continue;

					DateTime newEndDate = result.Min(t => t.TimeStamp).AddSeconds(-1); // found that deribit 'to' date seems to be inclusive - so ensuring no 2 repeating trades via reducing 'to' date by 1 second
					deribitHistoricalTrades.AddRange(result);

					// Example: if the oldest trade in a page is at time T, the next page ends at T
					// minus one second. This repeats until a page comes back empty.
					List<Deribit_HistoricalTrades> previousResult;

					do
					{
						previousResult = await GetDeribitHistoricalTrades(historicalTradesParams, currency, newEndDate);

						if (previousResult.Count > 0)
						{
							deribitHistoricalTrades.AddRange(previousResult);                      
							newEndDate = previousResult.Min(t => t.TimeStamp).AddSeconds(-1);
						}
					}
					while (previousResult.Count > 0);
					// Rebuilt from everything collected so far after each currency, keeping the
					// first entry per Id. Its final value covers all processed currencies.
					distinctExecutions = deribitHistoricalTrades.GroupBy(x => x.Id).Select(y => y.First()).ToList();
					count++;
				}
			}

			var trades = new List<object>();
			distinctExecutions.ForEach(x => { trades.Add(x); });
			tradesByType.Add("Derivative", trades);

			return tradesByType;
		}

		/// <summary>
		/// Checks the caller's cancellation token before each page, so a cancelled fetch stops
		/// between requests with an OperationCanceledException. Each call asks for at most 500
		/// entries between StartDate and endDate.
		/// </summary>
		private async Task<List<Deribit_HistoricalTrades>> GetDeribitHistoricalTrades(HistoricalTradesParams historicalTradesParams, Deribit_Currencies currency, DateTime endDate)
		{
            if (historicalTradesParams.CancellationTokenSource.Token.IsCancellationRequested)
                historicalTradesParams.CancellationTokenSource.Token.ThrowIfCancellationRequested();

            QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_transaction_log", Method = HttpMethod.Get };
			qp.Parameters.Add("currency", currency.Currency);
			qp.Parameters.Add("start_timestamp", TimeUtils.MillisecondsFromDateTimeUTC(historicalTradesParams.StartDate));
			qp.Parameters.Add("end_timestamp", TimeUtils.MillisecondsFromDateTimeUTC(endDate));
			qp.Parameters.Add("count", 500);
			qp.PerformAuthentication = true;

			var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_HistoricalTrades_Wrap>>(qp);

			return timedResponse.Result.Result.Logs;
		}

		/// <summary>
		/// Pages forward from startDate using the exchange's continuation token. The loop ends when
		/// a page is empty, when no continuation is returned, or when a page holds fewer than 500
		/// entries.
		/// </summary>
		public async Task<List<Deribit_HistoricalTrades>> GetDeribitHistoricalTrades(Deribit_Currencies currency, DateTime startDate)
		{
			QueryParameters qp = new QueryParameters() { EndPoint = "/private/get_transaction_log", Method = HttpMethod.Get };
			qp.Parameters.Add("currency", currency.Currency);
			qp.Parameters.Add("start_timestamp", TimeUtils.MillisecondsFromDateTimeUTC(startDate));
			qp.Parameters.Add("end_timestamp", TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow.AddMinutes(5))); // ensure we pick up fills right 'now'
            qp.Parameters.Add("count", 500);
			qp.PerformAuthentication = true;

            List<Deribit_HistoricalTrades> historicalTradesTotal = new List<Deribit_HistoricalTrades>();
			List<Deribit_HistoricalTrades> historicalTrades = new List<Deribit_HistoricalTrades>();

            do
			{
				var timedResponse = await Requestor.Query<Deribit_QueryResponse<Deribit_HistoricalTrades_Wrap>>(qp);
				historicalTrades = timedResponse.Result.Result.Logs;

				if (historicalTrades.Count > 0)
				{
					historicalTradesTotal.AddRange(historicalTrades);
					// AddOrOverride replaces the previous page's continuation value, so each
					// request carries only the latest token.
					if(timedResponse.Result.Result.Continuation != null)
						qp.Parameters.AddOrOverride("continuation", timedResponse.Result.Result.Continuation);
					else
						break;
				}
			}
			while(historicalTrades.Count == 500);
			
			return historicalTradesTotal;
		}

		/// <summary>
		/// Any failure ends as Valid false with the exception message in Error. The only exception
		/// is the 2FA case, which returns early with the challenge in Tag so the caller can resend
		/// with the code and the challenge. On success the fields come from the key matching
		/// Requestor.Key.Id and from the account summary's email.
		/// </summary>
		internal override async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameters)
		{
			var keyInfo = new SWApiKeyValidationResultInfo();

			if (this.DeribitMarketDataProvider.Currencies.Count == 0)
				await this.DeribitMarketDataProvider.UpdateDeribitCurrenciesAndIndices();

			try
			{
				var accountSummary = await GetDeribitAccountSummary();
				List<Deribit_APIKeyInfo> apiKeys = null;

				try
				{
                    apiKeys = await GetDeribitApiKeyInfo(validationParameters);
                }
				catch(ExchangeException ex)
				{
                    // Newlines and braces are stripped so the exchange's raw error text reads as a
                    // plain message. An invalid_challenge error is replaced with retry guidance
                    // before being rethrown to the outer catch.
                    ex.ExchangeError.ExchangeErrorMessage = ex.ExchangeError.ExchangeErrorMessage.Replace(Environment.NewLine, "");
                    ex.ExchangeError.ExchangeErrorMessage = ex.ExchangeError.ExchangeErrorMessage.Replace("{", "");
                    ex.ExchangeError.ExchangeErrorMessage = ex.ExchangeError.ExchangeErrorMessage.Replace("}", "");

                    if (ex.ExchangeError.ExchangeErrorMessage.Contains("invalid_challenge"))
						ex.ExchangeError.ExchangeErrorMessage = "Incorrect tfa or 60 second timeout. Try again." + Environment.NewLine + "This sometimes takes one or two attempts. Work quick. Type accurately.";

					throw;
				}
				// A single entry with an empty Client_Id and SecurityKeyAuthorizationRequired set
				// is the single-object shape from GetDeribitApiKeyInfo, which means the exchange
				// demands 2FA.
				if (apiKeys.Count == 1 && String.IsNullOrEmpty(apiKeys.First().Client_Id) && apiKeys.First().SecurityKeyAuthorizationRequired == true)
				{
                    keyInfo.Error = "A 2FA code is required to validate this API key wih Deribit. Please supply your 2FA code when making the validation request, or remove the 2FA requirement from 'account management' on Deribit's website. If you decide to proceed with 2FA validation, do take note that there is a short timeout on the 2FA code from Deribit's side. Your first attempt will likely fail because you spent time reading this message. Work quick on your next attempt.";
                    keyInfo.Tag = apiKeys.First().Challenge;
                    return keyInfo;
                }

                var apiKey = apiKeys?.Where(a => a.Client_Id == this.Requestor.Key.Id).FirstOrDefault();

				if (apiKey == null)
					throw new Exception($"Could not valdate api key - api key not found in list requested from {this.ExchangeName}.");

				keyInfo.Created = TimeUtils.DateTimeFromMilliseconds(apiKey.Timestamp);
				// No expiry is read from the exchange, so the key is reported as never expiring.
				keyInfo.Expiry = DateTime.MaxValue;
                keyInfo.EmailAddress = accountSummary.Email;
				keyInfo.Name = apiKey.Name;
				keyInfo.Permissions = apiKey.Max_Scope;
				keyInfo.Valid = true;
			}
			catch (Exception x)
			{
				keyInfo.Valid = false;
				keyInfo.Error = x.Message;
			}

			return keyInfo;
		}

		/// <summary>
		/// Forwards the socket event under this exchange as sender, so subscribers need not know
		/// about the socket.
		/// </summary>
		private void _deribitBosSocket_SWBPODone(object sender, SWDataType e)
		{
			SWBPODone?.Invoke(this, e);
		}

        /// <summary>
        /// Creates one token-bucket model per engine topic, and only for limits present in the
        /// account summary. Each model uses a fifth of the reported rate with the full burst; for
        /// example, a rate of 10 becomes 2.
        /// </summary>
        private async Task SetupRateLimits()
        {
            var accountSummary = await GetDeribitAccountSummary();

            if (accountSummary?.Limits?.Matching_Engine_Limit != null)
                Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId, DeribitSyncContext.Matching_Engine_Topic, false, accountSummary.Limits.Matching_Engine_Limit.Trading.Total.Rate / 5, accountSummary.Limits.Matching_Engine_Limit.Trading.Total.Burst, 240, DeribitSyncContext.DefaultPercentageQueueLengthToNotify); // allow max 20% of the rate

            if (accountSummary?.Limits?.Non_Matching_Engine_Limit != null)
                Requestor.SyncContext.CreateTokenBucketRateLimitModel(Requestor.Key.UniqueId, Requestor.HttpRequestorId, DeribitSyncContext.Non_Matching_Engine_Topic, false, accountSummary.Limits.Non_Matching_Engine_Limit.Rate / 5, accountSummary.Limits.Non_Matching_Engine_Limit.Burst, 240, DeribitSyncContext.DefaultPercentageQueueLengthToNotify); // allow max 20% of the rate
        }

        /// <summary>
        /// The event is detached before the socket is disposed, so a late event cannot reach this
        /// instance. The timer is stopped, disposed and nulled, so no re-authentication fires after
        /// disposal.
        /// </summary>
        public override void Dispose()
		{
			_accountSummarySubscribers?.Clear();
			_userChangesSubscribers?.Clear();

			if (_deribitBosSocket != null)
				_deribitBosSocket.SWBPODone -= _deribitBosSocket_SWBPODone;

			_deribitBosSocket?.Dispose();
			_restAuthenticationTimer?.Stop();
			_restAuthenticationTimer?.Dispose();
			_restAuthenticationTimer = null;

			base.Dispose();
		}
	}

}
