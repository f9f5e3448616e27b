using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange;

/// <summary>
/// Sync context for backtesting: rate-limit weights come straight from the query parameters.
/// </summary>
public class BacktestingSyncContext : SyncContext
{
	public BacktestingSyncContext(ExchangeName exchangeName, ILogger logger, RateLimitMonitor rateLimitMonitor)
		: base(exchangeName, logger, rateLimitMonitor)
	{
	}

	protected override Task<List<RateLimitTopicAndWeight>> GetRateLimitTopicsAndWeights(QueryParameters qp)
	{
		// Note for backtesting we take the standard rate limit topics and weights that are passed in
		return Task.FromResult(qp.RateLimitTopicsAndWeight);
	}
}
