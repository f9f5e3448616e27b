/*
 * Three socket classes for Binance futures market data. Each subscribe method supplies a stream
 * suffix and a reply name, then delegates to SubscribeToStream in BinanceBosSocketBase.
 * USDT-margined streams are split across two addresses: the market socket carries mark price, 24h
 * ticker, aggregate trades and klines, while the public socket carries book ticker and depth. The
 * coin-margined socket serves all of these streams on one address. Callers must use the socket
 * whose class exposes the stream they want.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges.Binance
{
    /// <summary>
    /// USDT-margined socket for mark price, 24h ticker, aggregate trade and kline streams; book and
    /// depth streams belong to the public socket below.
    /// </summary>
    public class BinanceUSDTMarginedFuturesMarketBosSocket : BinanceBosSocketBase
    {
        public override string WsUrlTest => "wss://stream.binancefuture.com/ws";
        public override string WsUrlLive => "wss://fstream.binance.com/market/ws";
        /// <summary>
        /// Declared here rather than taken from the base, unlike the other reply names. As a public
        /// mutable field, changing it alters every later aggregate-trade subscription made by this
        /// instance.
        /// </summary>
        public string TradeFeedSubscriptionReturnName = "aggTrade";

        public BinanceUSDTMarginedFuturesMarketBosSocket(
            ApiKey key,
            ILogger logger,
            Func<string, string, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel)
            : base(key,
                   logger,
                   messageProcessor,
                   "Binance USDT-Margined Derivatives Market Stream BosSocket",
                   "Binance USDT-Margined Derivatives Market Stream BosSocket",
                   exchangeServicePackage,
                   sWFunnel)
        {
            // Sets the base SendDelay to 150 for both USDT-margined sockets; the coin-margined
            // socket uses 200.
            SendDelay = 150;
        }

        /// <summary>
        /// Passes the stream suffix and the reply name together, so the stream and the name used
        /// for its replies stay paired.
        /// </summary>
        public async Task SubscribeToUSDTMarkPriceStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@markPrice", MarkPriceSubscriptionReturnName);
        }

        public async Task SubscribeToUSDTMargined24HrTickerStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@ticker", TwentyFourHoursTickerSubscriptionReturnName);
        }

        public async Task SubscribeToUSDTMarginedAggregateTradeStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@aggTrade", TradeFeedSubscriptionReturnName);
        }

        public async Task SubscribeToUSDTMarginedKline(SWSubscribeType subscribeType, string exchangeSymbol, string interval)
        {
            // The interval is concatenated unchanged, so "1m" gives "@kline_1m"; the caller must
            // pass it in the exchange's own interval format.
            await SubscribeToStream(subscribeType, exchangeSymbol, "@kline_" + interval, KlineSubscriptionReturnName);
        }

    }
    /// <summary>
    /// USDT-margined socket for book ticker and order-book depth streams only.
    /// </summary>
    public class BinanceUSDTMarginedFuturesPublicBosSocket : BinanceBosSocketBase
    {
        public override string WsUrlTest => "wss://stream.binancefuture.com/ws";
        public override string WsUrlLive => "wss://fstream.binance.com/public/ws";

        public BinanceUSDTMarginedFuturesPublicBosSocket(
            ApiKey key,
            ILogger logger,
            Func<string, string, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel)
            : base(key,
                   logger,
                   messageProcessor,
                   "Binance USDT-Margined Derivatives Public Stream BosSocket",
                   "Binance USDT-Margined Derivatives Public Stream BosSocket",
                   exchangeServicePackage,
                   sWFunnel)
        {
            SendDelay = 150;
        }
        public async Task SubscribeToUSDTMarginedBookTickerStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@bookTicker", BookTickerSubscriptionReturnName);
        }

        public async Task SubscribeToUSDTMarginedPartialBookStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            // The partial book (top 20 levels, "@depth20@100ms") and the diff-depth stream below
            // share OrderBookSubscriptionReturnName, so the reply name alone does not distinguish
            // them.
            await SubscribeToStream(subscribeType, exchangeSymbol, "@depth20@100ms", OrderBookSubscriptionReturnName);
        }

        public async Task SubscribeToUSDTMarginedDiffDepthOrderBookStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@depth@100ms", OrderBookSubscriptionReturnName);
        }


    }

    /// <summary>
    /// Coin-margined socket that carries market and book streams on one address, unlike the
    /// USDT-margined split.
    /// </summary>
    public class BinanceCoinMarginedFuturesBosSocket : BinanceBosSocketBase
    {
        public override string WsUrlTest => "wss://dstream.binancefuture.com/ws";
        public override string WsUrlLive => "wss://dstream.binance.com/ws";
        /// <summary>
        /// Same public mutable reply name as the USDT-margined market socket, declared separately
        /// on this class.
        /// </summary>
        public string TradeFeedSubscriptionReturnName = "aggTrade";

        public BinanceCoinMarginedFuturesBosSocket(
            ApiKey key,
            ILogger logger,
            Func<string, string, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel)
            : base(key,
                   logger,
                   messageProcessor,
                   "Binance Coin-Margined Derivatives Market Stream BosSocket",
                   "Binance Coin-Margined Derivatives Market Stream BosSocket",
                   exchangeServicePackage,
                   sWFunnel)
        {
            // Uses a larger SendDelay than the USDT-margined sockets.
            SendDelay = 200;
        }

        public async Task SubscribeToCoinMarginedMarkPriceStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@markPrice", MarkPriceSubscriptionReturnName);
        }

        public async Task SubscribeToCoinMargined24HrTickerStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@ticker", TwentyFourHoursTickerSubscriptionReturnName);
        }

        public async Task SubscribeToCoinMarginedAggregateTradeStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@aggTrade", TradeFeedSubscriptionReturnName);
        }

        public async Task SubscribeToCoinMarginedKline(SWSubscribeType subscribeType, string exchangeSymbol, string interval)
        {
            // Same concatenation as the USDT kline method: "1h" gives "@kline_1h".
            await SubscribeToStream(subscribeType, exchangeSymbol, "@kline_" + interval, KlineSubscriptionReturnName);
        }


        public async Task SubscribeToCoinMarginedBookTickerStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            await SubscribeToStream(subscribeType, exchangeSymbol, "@bookTicker", BookTickerSubscriptionReturnName);
        }

        public async Task SubscribeToCoinMarginedDiffDepthOrderBookStream(SWSubscribeType subscribeType, string exchangeSymbol)
        {
            // Only the diff-depth stream is offered here; there is no partial-book method on this
            // socket.
            await SubscribeToStream(subscribeType, exchangeSymbol, "@depth@100ms", OrderBookSubscriptionReturnName);
        }


    }
}
