/*
 * Declares the asynchronous handlers a client-side consumer implements to receive public market
 * data, from converter prices and best bid/offer to order books, candles and trades.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    internal interface IClientSidePublicPipeline
	{
		internal Task HandleCurrencyConverterPrice(CurrencyConverterPrice ccp);
		internal Task HandleBBO(BBODTO bbo);
		internal Task HandleFullOrderbookSnapshots(OrderBookSnapshot obs);
		internal Task HandleFullOrderbookDeltas(SWOrderBookUpdate obu);
		internal Task HandleMarketCandle(MarketCandleDTO mc);
		/// <summary>
		/// Takes the same OrderBookSnapshot type as HandleFullOrderbookSnapshots.
		/// </summary>
		internal Task HandleOrderBook(OrderBookSnapshot obs);
		internal Task HandleSWPrice(SWPriceDTO swp);
		internal Task HandleSWTradeMetadatum(SWTradeMetadatumDTO tm);
		internal Task HandleSWTrade(SWTradeDTO swt);
	}
}
