/*
 * Private Coinbase socket. SetupCoinbasePrivateSocket subscribes to heartbeats with the API key
 * attached. SubscribeToOrders adds or removes the authenticated "user" channel.
 */
using System;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.Coinbase;

public class CoinbasePrivateBosSocket : CoinbaseBosSocketBase
{
    /// <summary>
    /// Passed only into the user channel's requests, together with the key.
    /// </summary>
    private HttpRequestorBase _httpRequestor;

    public CoinbasePrivateBosSocket(Func<CoinbaseSocketEvent, Task> messageHandler, ApiKey key, ILogger logger, string name, string description, HttpRequestorBase httpRequestor, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
    {
        _httpRequestor = httpRequestor;
    }

    public async Task SetupCoinbasePrivateSocket()
    {
        await base.SubscribeToHeartbeats(SWSubscribeType.Subscribe, true);
    }

    public async Task SubscribeToOrders(SWSubscribeType subscribeType)
    {
        await this.Subscribe(subscribeType, "user", null, true, _httpRequestor);
    }


}
