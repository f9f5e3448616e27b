/*
 * Mainnet requestor that reuses the explorer requestor's headers, multipart handling and error
 * parsing but points at the mainnet base URL. SetL1Address records the address as the requestor id
 * only once.
 */
using System.Net.Http;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;

namespace MITEVEX.Engine.Exchanges.Lighter;

internal class LighterMainnetHttpRequestor : LighterExplorerHttpRequestor
{
    internal static string LighterMainNetLiveURL = "https://mainnet.zklighter.elliot.ai/";


    public LighterMainnetHttpRequestor(ApiKey key, SyncContext syncContext,
        RestLogger restLogger, ExchangeServicePackage exchangeServicePackage) : base(key, syncContext, restLogger, exchangeServicePackage)
    {
        URL_LIVE = LighterMainNetLiveURL;
    }

    public void SetL1Address(string l1Address)
    {
        // Once the id is non-empty, later addresses are ignored, so the first address set wins.
        if (!String.IsNullOrEmpty(HttpRequestorId)) return;

        HttpRequestorId = l1Address;
    }
}
