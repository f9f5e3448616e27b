/*
 * Adds market-data channels to the shared HyperLiquid socket. Each Subscribe method passes a
 * channel name and symbol to the base Subscribe, which stores or reuses the subscription and sends
 * the request; incoming frames are routed by the base ProcessMessage. GetAllMids instead takes the
 * request/response path: it sends an info post and waits for the reply that carries the same
 * request ID.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public class HyperLiquidMarketDataWebSocket : HyperLiquidWebSocket
    {
        public HyperLiquidMarketDataWebSocket(ApiKey key, ILogger logger, string name, string description,
           Func<string, string, HyperLiquidSocketMessageWithData<HyperLiquidOrderbookMessage>, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, List<HyperliquidDex> dexes) : base(key, logger, name, description, messageProcessor, exchangeServicePackage, sWFunnel, dexes) { }

        /// <summary>
        /// Opens five l2Book subscriptions for one symbol: one with no figure count, then nSigFigs
        /// 5, 4, 3 and 2 in that order. Each call builds its own payload with that figure count, so
        /// each is stored and confirmed on its own.
        /// </summary>
        internal async Task SubscribeToOrderbookAllLevels(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, "l2Book", symbolExchange);

            for (int i = 5; i > 1; i--)
                await Subscribe(subscribeType, "l2Book", symbolExchange, null, i);
        }
        public async Task SubscribeToOrderbookSmallestLevel(SWSubscribeType subscribeType, string symbolExchange)
        {
            await Subscribe(subscribeType, "l2Book", symbolExchange);
        }
        public async Task SubscribeToTradeFeed(SWSubscribeType subscribeType, string symbol)
        {
            await Subscribe(subscribeType, "trades", symbol);
        }
        public async Task SubscribeToAssetContext(SWSubscribeType subscribeType, string symbol)
        {
            await Subscribe(subscribeType, "activeAssetCtx", symbol);
        }
        internal async Task SubscribeToBBO(SWSubscribeType subscribeType, string symbol)
        {
            await Subscribe(subscribeType, "bbo", symbol);
        }
        internal async Task SubscribeToCandles(SWSubscribeType subscribeType, string symbol, string interval)
        {
            // The interval goes in the sixth Subscribe argument; the null before it leaves
            // nSigFigs unset.
            await Subscribe(subscribeType, "candle", symbol, null, null, interval);
        }

        public async Task<Dictionary<string, decimal?>> GetAllMids()
        {
            // The ID is read from the counter now; SendPostRequestAndAwaitResponseAsync advances
            // the counter after registering this ID, so the next request gets a new one.
            var request = new HyperLiquidWebSocketPostRequest(BosSocketRequestType.Other, _requestID);

            request.Request = new HyperLiquidRequest()
            {
                Type = "info",
                Payload = new HyperLiquidWebsocketPayload()
                {
                    Type = "allMids",
                }
            };

            // Waits at most five seconds; after that the awaited task is cancelled and the
            // exception leaves this method.
            var response = await SendPostRequestAndAwaitResponseAsync(request, request.ID, TimeSpan.FromSeconds(5));
            var poco = SWSerializer.Deserialize<HyperLiquidSocketMessageWithData<HyperLiquidPostResponse<Dictionary<string, decimal?>>>>(response);
            return poco.Data.Response.Payload.Data;
        }
    }
}
