/*
 * Routes public market data from the client-side socket to per-exchange consumers registered by
 * bob id. Subscription helpers build a SubscriptionRequest and pass it to the base Subscribe.
 * HandleData splits each incoming message by data kind: currencies and instruments go to market
 * data providers, and every other kind goes to pipelines. For each item it also builds a topic key
 * in the same "exchange|channel|symbol" format as GetSubscriptionID, so NotifyMessagesPerTopic can
 * mark the matching subscriptions as having received data.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    /// <summary>
    /// Connects to the "public" endpoint using the static key from the base class.
    /// </summary>
    public class ClientSidePublicBosSocket : ClientSideBosSocket<SWPublicSocketMessage>
    {
        /// <summary>
        /// Keyed by bob id. Registration uses TryAdd, so a second registration for the same id is
        /// ignored and the first one stays.
        /// </summary>
        private SWConcDictionary<int, IClientSidePublicPipeline> _clientSidePipeLines = new SWConcDictionary<int, IClientSidePublicPipeline>();
        private SWConcDictionary<int, ClientSideMarketDataProvider> _clientSideMarketDataProviders = new SWConcDictionary<int, ClientSideMarketDataProvider>();

        public ClientSidePublicBosSocket(ExchangeServicePackage exchangeServicePackage, SWFunnel sWFunnel, ClientCertificateManager clientCertificateManager, IServerConfig serverConfig) :
            base("public", _key, exchangeServicePackage.Logger, "Client Side Public BosSocket", "This socket provides market data.", exchangeServicePackage, sWFunnel, clientCertificateManager, serverConfig)
        {

        }

        internal void RegisterClientSidePipeLine(int bobId, IClientSidePublicPipeline pipeLine)
        {
            _clientSidePipeLines.TryAdd(bobId, pipeLine);
        }

        internal void RegisterClientSideMarketDataProvider(int bobId, ClientSideMarketDataProvider mdp)
        {
            _clientSideMarketDataProviders.TryAdd(bobId, mdp);
        }

        /// <summary>
        /// Copies every field except Subscribe, so the subscribe and unsubscribe messages built
        /// from one request describe the same stream and yield the same subscription id.
        /// </summary>
        protected override SubscriptionRequest CreateSubscriptionRequest(bool subscribe, SubscriptionRequest request)
        {
            return new SubscriptionRequest
            {
                BobId = request.BobId,
                Subscribe = subscribe,
                Channel = request.Channel,
                SymbolSW = request.SymbolSW,
                TimeIntervalMilliseconds = request.TimeIntervalMilliseconds
            };
        }

        /// <summary>
        /// Example: a bob id that is not a defined ExchangeName, channel "Trades" and symbol "X"
        /// give "None|Trades|X". A null symbol leaves the key ending in "|".
        /// </summary>
        protected override string GetSubscriptionID(SubscriptionRequest request)
        {
            var exchangeName = ParseExchangeNameFromBobId(request.BobId);
            return $"{exchangeName}|{request.Channel}|{request.SymbolSW}";
        }

        /// <summary>
        /// Currencies and instruments are subscribed without a symbol, so their keys end in "|".
        /// This matches the topics HandleData adds for those channels.
        /// </summary>
        public async Task SubscribeToSWCurrencies(SWSubscribeType subscribeType, int bobId)
        {
            await SubscribeToGenericChannel(subscribeType, null, bobId, SWChannel.Currencies, 0);
        }

        public async Task SubscribeToSWInstruments(SWSubscribeType subscribeType, int bobId)
        {
            await SubscribeToGenericChannel(subscribeType, null, bobId, SWChannel.Instruments, 0);
        }

        /// <summary>
        /// The channel is stored as the enum's name through ToString. That is the same text the
        /// channel interpolations in HandleData produce, so the keys match.
        /// </summary>
        internal async Task SubscribeToGenericChannel(SWSubscribeType subscribeType, string? symbolSW, int bobId, SWChannel channel, int timeIntervalMilliseconds = 0)
        {
            var marketDataPacketMessage = new SWSocketMessageBase();
            marketDataPacketMessage.SubscriptionRequest = new SubscriptionRequest();
            marketDataPacketMessage.SubscriptionRequest.BobId = bobId;
            marketDataPacketMessage.SubscriptionRequest.Subscribe = subscribeType == SWSubscribeType.Subscribe;
            marketDataPacketMessage.SubscriptionRequest.Channel = channel.ToString();
            marketDataPacketMessage.SubscriptionRequest.SymbolSW = symbolSW;
            marketDataPacketMessage.SubscriptionRequest.TimeIntervalMilliseconds = timeIntervalMilliseconds;
            await Subscribe(marketDataPacketMessage);
        }

        /// <summary>
        /// Items whose bob id has no registered consumer are dropped, but their topic is still
        /// recorded. The subscription therefore still counts as receiving data.
        /// </summary>
        protected async override Task HandleData(SWPublicSocketMessage message)
        {
            var summary = message.GetPublicSocketMessageSummary();

            var topics = new HashSet<string>();

            if (message.Currencies != null)
            {
                // Grouped by bob id so each provider gets one list per message instead of one call
                // per item.
                foreach (var currenciesMessages in message.Currencies.GroupBy(x => x.BobId))
                {
                    if (_clientSideMarketDataProviders.TryGetValue(currenciesMessages.Key, out var clientSideMarketDataProvider))
                    {
                        clientSideMarketDataProvider.HandleCurrencies(currenciesMessages.ToList());
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(currenciesMessages.Key)}|{SWChannel.Currencies}|");
                }
            }

            if (message.Instruments != null)
            {
                foreach (var instrumentsMessages in message.Instruments.GroupBy(x => x.BobId))
                {
                    if (_clientSideMarketDataProviders.TryGetValue(instrumentsMessages.Key, out var clientSideMarketDataProvider))
                    {
                        clientSideMarketDataProvider.HandleInstruments(instrumentsMessages.ToList());
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(instrumentsMessages.Key)}|{SWChannel.Instruments}|");
                }
            }

            //BBO BBO
            if (message.BBOs != null)
            {
                // Items are awaited one at a time, so each pipeline sees them in the order they
                // appear in the message.
                foreach (BBODTO bbo in message.BBOs)
                {
                    if (_clientSidePipeLines.TryGetValue(bbo.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleBBO(bbo);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(bbo.BobId)}|{SWChannel.BBOs}|{bbo.SymbolSW}");
                }
            }

            //Price
            if (message.Prices != null)
            {
                foreach (SWPriceDTO price in message.Prices)
                {
                    if (_clientSidePipeLines.TryGetValue(price.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleSWPrice(price);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(price.BobId)}|{SWChannel.Prices}|{price.SymbolSW}");

                    
                }
            }

            //Trade
            if (message.Trades != null)
            {
                foreach (SWTradeDTO tradePrint in message.Trades)
                {
                    if (_clientSidePipeLines.TryGetValue(tradePrint.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleSWTrade(tradePrint);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(tradePrint.BobId)}|{SWChannel.Trades}|{tradePrint.SymbolSW}");
                }
            }

            //TradeMetadatum
            if (message.TradeMetadata != null)
            {
                foreach (SWTradeMetadatumDTO tradeMetadatum in message.TradeMetadata)
                {
                    if (_clientSidePipeLines.TryGetValue(tradeMetadatum.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleSWTradeMetadatum(tradeMetadatum);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(tradeMetadatum.BobId)}|{SWChannel.TradeMetadata}|{tradeMetadatum.SymbolSW}");
                }
            }

            ////OrderBookSnapshot
            if (message.Orderbooks != null)
            {
                foreach (OrderBookSnapshot orderBookSnapshot in message.Orderbooks)
                {
                    if (_clientSidePipeLines.TryGetValue(orderBookSnapshot.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleOrderBook(orderBookSnapshot);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(orderBookSnapshot.BobId)}|{SWChannel.Orderbooks}|{orderBookSnapshot.SymbolSW}");
                }
            }

            if (message.FullOrderbookSnapshots != null)
            {
                foreach (OrderBookSnapshot orderBookSnapshot in message.FullOrderbookSnapshots)
                {
                    if (_clientSidePipeLines.TryGetValue(orderBookSnapshot.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleFullOrderbookSnapshots(orderBookSnapshot);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(orderBookSnapshot.BobId)}|{SWChannel.FullOrderbookSnapshots}|{orderBookSnapshot.SymbolSW}");
                }
            }

            ////OrderBookUpdate
            if (message.FullOrderbookDeltas != null)
            {
                // FullOrderbookDeltas holds a single update rather than a list, so there is no
                // loop here.
                SWOrderBookUpdate orderBookUpdate = message.FullOrderbookDeltas;
                if (_clientSidePipeLines.TryGetValue(orderBookUpdate.BobId, out var clientSidePipeLine))
                {
                    await clientSidePipeLine.HandleFullOrderbookDeltas(orderBookUpdate);
                }
                topics.Add($"{ParseExchangeNameFromBobId(orderBookUpdate.BobId)}|{SWChannel.FullOrderbookDeltas}|{orderBookUpdate.SymbolSW}");
            }

            ////CurrencyConverterPrice
            if (message.CurrencyConverterPrices != null)
            {
                foreach (CurrencyConverterPrice currencyConverterPrice in message.CurrencyConverterPrices)
                {
                    if (_clientSidePipeLines.TryGetValue(currencyConverterPrice.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleCurrencyConverterPrice(currencyConverterPrice);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(currencyConverterPrice.BobId)}|{SWChannel.CurrencyConverterPrices}|{currencyConverterPrice.SymbolSW}");
                }
            }

            ////MarketCandle
            if (message.MarketCandles != null)
            {
                foreach (MarketCandleDTO marketCandle in message.MarketCandles)
                {
                    if (_clientSidePipeLines.TryGetValue(marketCandle.BobId, out var clientSidePipeLine))
                    {
                        await clientSidePipeLine.HandleMarketCandle(marketCandle);
                    }
                    topics.Add($"{ParseExchangeNameFromBobId(marketCandle.BobId)}|{SWChannel.MarketCandles}|{marketCandle.SymbolSW}");
                }
            }


            // The HashSet removes duplicate topics, so each subscription is marked once per
            // message however many items it had.
            NotifyMessagesPerTopic(topics);
        }
    }
}
