/*
 * Requestor for custom-balance accounts that adds no behaviour to HttpRequestorBase; it passes its
 * arguments through and sets the base flag to true.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.CustomBalance
{
    public class CustomBalanceHttpRequestor : HttpRequestorBase
    {
        public CustomBalanceHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger, ExchangeServicePackage exchangeServicePackage)
            : base(key, syncContext, restLogger, exchangeServicePackage, true)
        {

        }
    }
}
