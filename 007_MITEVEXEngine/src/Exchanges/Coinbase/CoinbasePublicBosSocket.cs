/*
 * Public Coinbase socket in which every subscription is sent without the API key. Setup subscribes
 * to heartbeats. Trades, tickers and the full order book each subscribe or unsubscribe one product
 * through the base Subscribe, and are tracked as "market_trades.<product>", "ticker.<product>" and
 * "l2_data.<product>".
 */
using System;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.Coinbase;

public class CoinbasePublicBosSocket : CoinbaseBosSocketBase
{
    public CoinbasePublicBosSocket(Func<CoinbaseSocketEvent, Task> messageHandler, ApiKey key, ILogger logger,
        string name, string description, ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(messageHandler, key, logger, name, description, exchangeServicePackage, sWFunnel)
    {
    }

    public async Task SetupCoinbasePublicSocket()
    {
        await base.SubscribeToHeartbeats(SWSubscribeType.Subscribe, false);
    }

    public async Task SubscribeToTrades(SWSubscribeType subscribeType, string symbolExchange)
    {
        await this.Subscribe(subscribeType, "market_trades", symbolExchange, false);
    }

    public async Task SubscribeToTickers(SWSubscribeType subscribeType, string symbolExchange)
    {
        await this.Subscribe(subscribeType, "ticker", symbolExchange, false);
    }

    /// <summary>
    /// The "level2" channel is tracked as "l2_data.&lt;product&gt;", the same key that incoming
    /// order book events resolve to, so counting and snapshot activation find this entry.
    /// </summary>
    public async Task SubscribeToFullOrderBook(SWSubscribeType subscribeType, string symbolExchange)
    {
        await this.Subscribe(subscribeType, "level2", symbolExchange, false);
    }

}
