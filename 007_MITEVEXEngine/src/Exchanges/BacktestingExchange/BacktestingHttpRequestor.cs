/*
 * HTTP requestor for the backtesting exchange. It forwards key, sync context, REST logger and
 * service package to HttpRequestorBase, with true as the base's final argument.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange
{
	public class BacktestingHttpRequestor : HttpRequestorBase
	{
		public BacktestingHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage)
			: base(key, syncContext, restLogger, exchangeServicePackage, true)
		{
		}
	}
}
