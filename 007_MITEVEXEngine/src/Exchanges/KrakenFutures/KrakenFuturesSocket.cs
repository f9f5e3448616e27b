/*
 * Websocket classes for the futures venue. An abstract base fixes the demo and live endpoint
 * addresses exposed as WsUrlTest and WsUrlLive. The public and private subclasses add no behaviour
 * and only forward key, logger, name, description, service package and funnel up the chain, so the
 * two sockets differ only in the name and description their creator passes.
 */
using System.Net.WebSockets;
using System.Text.Json;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.Interfaces;
using ILogger = MITEVEX.Models.Interfaces.ILogger;

namespace MITEVEX.Engine.Exchanges.KrakenFutures;

public abstract class KrakenFuturesBosSocketBase : BosSocketBase
{
    /// <summary>
    /// The two addresses differ only in host, demo versus live, and share the same v1 path.
    /// </summary>
    public override string WsUrlTest { get; } = "wss://demo-futures.kraken.com/ws/v1";
    public override string WsUrlLive { get; } = "wss://futures.kraken.com/ws/v1";

    protected KrakenFuturesBosSocketBase(ApiKey key, Logger logger, string name, string description,
        ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description,
        exchangeServicePackage,
        sWFunnel)
    {
    }

    protected override Task<BosSocketRequestBase?> GetAuthenticationRequest()
    {
        throw new NotImplementedException(this.GetType().Name +
                                          " does not implement the method GetAuthenticationRequest yet. Please log a feature request.");
    }
}

public class PublicKrakenFuturesBosSocket : KrakenFuturesBosSocketBase
{
    public PublicKrakenFuturesBosSocket(ApiKey key, Logger logger, string name, string description,
        ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description,
        exchangeServicePackage, sWFunnel)
    {
    }
}

public class PrivateKrakenFuturesBosSocket : KrakenFuturesBosSocketBase
{
    public PrivateKrakenFuturesBosSocket(ApiKey key, Logger logger, string name, string description,
        ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, name, description,
        exchangeServicePackage, sWFunnel)
    {
    }
}
