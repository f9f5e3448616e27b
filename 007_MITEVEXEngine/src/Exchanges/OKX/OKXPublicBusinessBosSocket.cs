/*
 * Opens the OKX business endpoint through the public socket base and subscribes to candle data for
 * one instrument. The channel name is built by appending the caller's interval to "candle". It
 * passes the exchange symbol as the third argument, null as the fourth and false as the last,
 * unlike the private sockets, which pass true.
 */
using System;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXPublicBusinessBosSocket : OKXPublicBosSocket
    {
        public override string WsUrlTest => @"wss://wspap.okx.com:8443/ws/v5/business?brokerId=9999";
        public override string WsUrlLive => @"wss://ws.okx.com:8443/ws/v5/business";




        public OKXPublicBusinessBosSocket(ApiKey key, ILogger logger,
            Func<string, string, Task> messageProcessor,
            string name, string description,
            ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) :
            base(key, logger, messageProcessor, name, description, exchangeServicePackage, sWFunnel) { }


        public async Task SubscribeToCandles(SWSubscribeType subscribeType, string symbolExchange, string interval)
        {
            // With an interval of "1m" the channel becomes "candle1m"; a null or empty interval
            // leaves just "candle".
            await SubscribeToChannel("candle" + interval, subscribeType, symbolExchange, null, false);
        }
    }
}
