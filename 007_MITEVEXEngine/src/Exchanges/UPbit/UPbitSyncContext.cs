/*
 * Classifies UPbit REST calls for rate limiting. Each endpoint maps to a topic and each topic to a
 * shared flag, and every request is charged weight 1 against its topic. An unknown endpoint or
 * topic is logged and charged nothing.
 */
namespace MITEVEX.Engine.Exchanges.UPbit
{
	public class UPbitSyncContext : SyncContext
	{
		private Dictionary<string, string> _endPointToTopicLookup = new Dictionary<string, string>();

		private Dictionary<string, bool> _topicToSharedLookup = new Dictionary<string, bool>();

		public UPbitSyncContext(MITEVEX.WebService.Models.ExchangeName exchangeName, MITEVEX.Models.Interfaces.ILogger logger, RateLimitMonitor rateLimitMonitor)
			: base(exchangeName, logger, rateLimitMonitor)
		{
			ShouldConsumeRateLimitsAndWait = true;
			// Keys are exact paths compared case-sensitively, so a path with an extra segment or
			// different casing finds no topic.
			_endPointToTopicLookup.Add("/v1/trades/ticks", "crix-trades");
			_endPointToTopicLookup.Add("/v1/order", "default");
			_endPointToTopicLookup.Add("/v1/orders", "default");
			_endPointToTopicLookup.Add("/v1/accounts", "default");
			_endPointToTopicLookup.Add("/v1/ticker", "ticker");
			_endPointToTopicLookup.Add("/v1/ticker/all", "default");
			_endPointToTopicLookup.Add("/v1/orderbook/supported_levels", "orderbook");
			_endPointToTopicLookup.Add("/v1/orderbook", "orderbook");
			_endPointToTopicLookup.Add("/v1/market/all", "market");
			// 'order' has no endpoint of its own; it is chosen only by the POST override below.
			_topicToSharedLookup.Add("order", false);
			_topicToSharedLookup.Add("orders", false);
			_topicToSharedLookup.Add("default", false);
			_topicToSharedLookup.Add("crix-trades", true);
			_topicToSharedLookup.Add("orderbook", true);
			_topicToSharedLookup.Add("ticker", true);
			_topicToSharedLookup.Add("market", true);
		}

		protected override async Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
		{
			string _topic;
			if (!_endPointToTopicLookup.TryGetValue(qp.EndPoint, out _topic))
			{
				await base.Logger.LogErrorMessageOnce("No url mapping for end point " + qp.EndPoint + ". Please ask a developer to add this", "GetRateLimitTopicsAndWeights");
				return new List<RateLimitTopicAndWeight>();
			}
			bool _shared;
			if (!_topicToSharedLookup.TryGetValue(_topic, out _shared))
			{
				await base.Logger.LogErrorMessageOnce("No shared mapping for topic " + _topic + ". Please ask a developer to add this", "GetRateLimitTopicsAndWeights");
				return new List<RateLimitTopicAndWeight>();
			}
			// The shared flag was taken from the topic looked up first. A POST to /v1/orders is
			// therefore charged to 'order' but keeps the 'default' flag, which is false.
			if (qp.EndPoint == "/v1/orders" && qp.Method == MITEVEX.Models.EngineModels.HttpMethod.POST)
			{
				_topic = "order";
			}
			return new List<RateLimitTopicAndWeight>
			{
				new RateLimitTopicAndWeight
				{
					Topic = _topic,
					Shared = _shared,
					Weight = 1
				}
			};
		}

		/// <summary>
		/// Checks the shared-flag table, so it also reports topics such as 'order' that no endpoint
		/// maps to directly.
		/// </summary>
		public bool KnownTopic(string topic)
		{
			return _topicToSharedLookup.ContainsKey(topic);
		}
	}
}
