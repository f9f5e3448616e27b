/*
 * Authenticated Bitget socket for spot account streams, on the same private endpoint as the
 * futures socket. Each method issues a single subscribe or unsubscribe under instrument type
 * "SPOT" with "default" as the instrument value, so ids look like "orders|SPOT|default". There is
 * no positions channel, so among this socket's channels only account confirmations raise
 * SWBPODone, with Balances.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class PrivateSpotBitgetBosSocket : BitgetBosSocketBase
    {
        /// <summary>
        /// Holds the provider passed to the constructor.
        /// </summary>
        protected override BitgetMarketDataProvider BitgetMarketDataProvider { get; set; }

        protected override bool NeedsAuthentication()
        {
            return true;
        }

        public override string WsUrlLive { get; } = "wss://ws.bitget.com/v2/ws/private";
        public override string WsUrlTest { get; } = "wss://wspap.bitget.com/v2/ws/private";

        public PrivateSpotBitgetBosSocket(Func<string, string, string, Task> messageHandler,
                                                ApiKey key,
                                             ILogger logger,
                                      string name,
                                      string description,
                              BitgetMarketDataProvider bitgetMarketDataProvider,
                           ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel) : base(messageHandler,
                                                key,
                                             logger,
                                      name,
                                      description,
                           exchangeServicePackage, sWFunnel)
        {
            BitgetMarketDataProvider = bitgetMarketDataProvider;
        }

        public async Task SubscribeToAccountChannel(SWSubscribeType subscribeType)
        {
            // "default" goes into the coin field only for the account channel, the same as in the
            // futures socket.
            await Subscribe(subscribeType, "SPOT", "account", true, "default", true);
        }

        public async Task SubscribeToFillChannel(SWSubscribeType subscribeType)
        {
            // Here and below, "default" goes into the instrument id field, so the id is
            // "fill|SPOT|default".
            await Subscribe(subscribeType, "SPOT", "fill", true, "default", false);
        }

        public async Task SubscribeToOrdersChannel(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, "SPOT", "orders", true, "default", false);
        }

        public async Task SubscribeToTriggerOrdersChannel(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, "SPOT", "orders-algo", true, "default", false);
        }
    }
}
