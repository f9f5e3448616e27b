/*
 * Authenticated Bitget socket for futures account streams. Each public method subscribes or
 * unsubscribes one channel across USDT-FUTURES, USDC-FUTURES and COIN-FUTURES in that order,
 * awaiting each call before the next. Every call therefore sends three requests and uses three
 * slots of the base class's hourly limit. All ids use "default" as the instrument value, and only
 * the account channel puts it in the coin field instead of the instrument id.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public class PrivateDerivativesBitgetBosSocket : BitgetBosSocketBase
    {
        /// <summary>
        /// Overrides the base property so that the provider passed to the constructor is held here.
        /// </summary>
        protected override BitgetMarketDataProvider BitgetMarketDataProvider { get; set; }

        protected override bool NeedsAuthentication()
        {
            return true;
        }

        public override string WsUrlLive { get; } = "wss://ws.bitget.com/v2/ws/private";
        public override string WsUrlTest { get; } = "wss://wspap.bitget.com/v2/ws/private";

        public PrivateDerivativesBitgetBosSocket(Func<string, string, string, Task> messageHandler,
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
            // The stored ids become "account|USDT-FUTURES|default" and so on. Each account
            // confirmation raises SWBPODone with Balances, so one full subscribe can raise it up
            // to three times.
            await Subscribe(subscribeType, "USDT-FUTURES", "account", true, "default", true);
            await Subscribe(subscribeType, "USDC-FUTURES", "account", true, "default", true);
            await Subscribe(subscribeType, "COIN-FUTURES", "account", true, "default", true);
        }

        public async Task SubscribeToFillChannel(SWSubscribeType subscribeType)
        {
            // Unlike the account channel, "default" goes into the instrument id field here and in
            // the channels below.
            await Subscribe(subscribeType, "USDT-FUTURES", "fill", true, "default", false);
            await Subscribe(subscribeType, "USDC-FUTURES", "fill", true, "default", false);
            await Subscribe(subscribeType, "COIN-FUTURES", "fill", true, "default", false);
        }

        public async Task SubscribeToOrdersChannel(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, "USDT-FUTURES", "orders", true, "default", false);
            await Subscribe(subscribeType, "USDC-FUTURES", "orders", true, "default", false);
            await Subscribe(subscribeType, "COIN-FUTURES", "orders", true, "default", false);
        }

        public async Task SubscribeToTriggerOrdersChannel(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, "USDT-FUTURES", "orders-algo", true, "default", false);
            await Subscribe(subscribeType, "USDC-FUTURES", "orders-algo", true, "default", false);
            await Subscribe(subscribeType, "COIN-FUTURES", "orders-algo", true, "default", false);
        }

        /// <summary>
        /// Each positions confirmation raises SWBPODone with Positions, once per product type.
        /// </summary>
        public async Task SubscribeToPositionsChannel(SWSubscribeType subscribeType)
        {
            await Subscribe(subscribeType, "USDT-FUTURES", "positions", true, "default", false);
            await Subscribe(subscribeType, "USDC-FUTURES", "positions", true, "default", false);
            await Subscribe(subscribeType, "COIN-FUTURES", "positions", true, "default", false);
        }

    }
}
