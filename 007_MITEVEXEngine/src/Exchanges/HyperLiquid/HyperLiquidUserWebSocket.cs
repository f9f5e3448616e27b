/*
 * Adds per-account channels to the HyperLiquid socket. Each method passes the keyID as the user
 * field and no coin, except activeAssetData, which also carries a coin and a dex. The base
 * socket's message counting appends the user value to the topic, so these subscriptions are
 * credited per account.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class HyperLiquidUserWebSocket : HyperLiquidWebSocket
    {
        public HyperLiquidUserWebSocket(ApiKey key, ILogger logger, string name, string description,
           Func<string, string, HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, List<HyperliquidDex> dexes) : base(key, logger, name, description, messageProcessor, exchangeServicePackage, sWFunnel, dexes) { }

        public async Task SubscribeToOrders(SWSubscribeType subscribeType, string keyID)
        {
            await Subscribe(subscribeType, "orderUpdates", null, keyID);
        }

        public async Task SubscribeToFills(SWSubscribeType subscribeType, string keyID)
        {
            await Subscribe(subscribeType, "userFills", null, keyID);
        }

        public async Task SubscribeToUserWebData3(SWSubscribeType subscribeType, string keyID)
        {
            await Subscribe(subscribeType, "webData3", null, keyID);
        }
        public async Task SubscribeToSpotState(SWSubscribeType subscribeType, string keyID)
        {
            await Subscribe(subscribeType, "spotState", null, keyID);
        }

        /// <summary>
        /// Argument order matters here: coin fills the symbol slot, keyID the user slot, and dex
        /// the last optional slot after nSigFigs and interval.
        /// </summary>
        public async Task SubscribeToActiveAssetData(SWSubscribeType subscribeType, string keyID, string coin, string dex)
        {
            await Subscribe(subscribeType, "activeAssetData", coin, keyID, null, null, dex);
        }

        /// <summary>
        /// Sends one clearinghouseState subscription per entry in the dex list given to the
        /// constructor, awaiting each in turn; a null entry yields a subscription with no dex name.
        /// </summary>
        public async Task SubscribeToClearingHouseStateForAllDexes(SWSubscribeType subscribeType, string keyID)
        {
            foreach (var dex in _dexes)
            {
                await Subscribe(subscribeType, "clearinghouseState", null, keyID, null, null, dex?.Name);
            }
        }
    }
}
