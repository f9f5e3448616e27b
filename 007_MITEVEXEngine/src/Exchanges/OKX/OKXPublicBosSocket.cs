/*
 * Connects to OKX's unauthenticated public channel and offers one method per market-data feed.
 * Each is a thin call into SubscribeToChannel with a fixed channel name and either an instrument
 * ID or an instrument type. The ID-based feeds use channels in the base class's ID channel set, so
 * their confirmations and data map back to the same "channel|ID" key.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.OKX;

#nullable disable

public class OKXPublicBosSocket : OKXBosSocketBase
{
    public OKXPublicBosSocket(ApiKey key, MITEVEX.Models.Interfaces.ILogger logger, Func<string, string, Task> messageProcessor, string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(key, logger, messageProcessor, name, description, exchangeServicePackage, sWFunnel)
    {
        // Overrides two base-class timing settings for this public connection.
        SendDelay = 250;
        MaximumMessageProcessDelay = 20000;
    }

    public override string WsUrlTest { get => "wss://wspap.okx.com:8443/ws/v5/public?brokerId=9999"; }
    public override string WsUrlLive { get => "wss://ws.okx.com:8443/ws/v5/public"; }

    public async Task SubscribeToInstrumentsChannel()
    {
        // Fetching all instrument types
        var instTypes = new List<string>() { "SPOT", "SWAP", "FUTURES", "OPTION" };
        // Four subscriptions, one per instrument type, keyed "instruments|SPOT" through
        // "instruments|OPTION" because no instrument ID is passed.
        foreach (var instType in instTypes)
        {
            await SubscribeToChannel("instruments", SWSubscribeType.Subscribe, instrumentType: instType);
        }
    }

    public async Task SubscribeToTickerFeed(SWSubscribeType subscribeType, string symbolExchange)
    {
        await SubscribeToChannel("tickers", subscribeType, symbolExchange);
    }

    public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbolExchange)
    {
        await SubscribeToChannel("trades", subscribeType, symbolExchange);
    }

    public async Task SubscribeToOrderbook(SWSubscribeType subscribeType, string symbolExchange)
    {
        await SubscribeToChannel("books", subscribeType, symbolExchange);
    }

    public async Task SubscribeToOpenInterest(SWSubscribeType subscribeType, string symbolExchange)
    {
        await SubscribeToChannel("open-interest", subscribeType, symbolExchange);
    }

    public async Task SubscribeToFundingRates(SWSubscribeType subscribeType, string symbolExchange)
    {
        await SubscribeToChannel("funding-rate", subscribeType, symbolExchange);
    }

    protected override bool NeedsAuthentication()
    {
        return false;
    }

    /// <summary>
    /// Throws instead of building a login request, since NeedsAuthentication reports none is
    /// needed.
    /// </summary>
    protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
    {
        throw new NotImplementedException("Not needed for public exchange");
    }
}
