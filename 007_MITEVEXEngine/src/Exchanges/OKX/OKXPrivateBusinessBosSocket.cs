/*
 * Subscribes to the OKX business-endpoint channels for algo and advanced algo orders. Because it
 * derives from OKXPrivateBosSocket, it keeps that class's signed login and changes only the
 * endpoint URLs. Both methods send a fixed channel name with "ANY" as the fourth argument and true
 * as the last, the same arguments used by the inherited orders subscription.
 */
using System;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXPrivateBusinessBosSocket : OKXPrivateBosSocket
    {
        /// <summary>
        /// Overrides the private socket's URLs so the inherited login runs against the business
        /// path instead of the private one.
        /// </summary>
        public override string WsUrlTest => @"wss://wspap.okx.com:8443/ws/v5/business?brokerId=9999";
        public override string WsUrlLive => @"wss://ws.okx.com:8443/ws/v5/business";

        





        public OKXPrivateBusinessBosSocket(ApiKey key, ILogger logger,
            Func<string, string, Task> messageProcessor,
            string name, string description,
            ServicePackages.ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) :
            base(key, logger, messageProcessor, name, description, exchangeServicePackage, sWFunnel)
        {
        }

        public async Task SubscribeToAlgoOrdersChannel(SWSubscribeType subscribeType)
        {
            await SubscribeToChannel("orders-algo", subscribeType, null, "ANY", true);
        }

        public async Task SubscribeToAdvancedAlgoOrdersChannel(SWSubscribeType subscribeType)
        {
            await SubscribeToChannel("algo-advance", subscribeType, null, "ANY", true);
        }
    }
}
