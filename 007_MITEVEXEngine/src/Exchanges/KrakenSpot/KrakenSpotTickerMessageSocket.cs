/*
 * Builds a ticker snapshot either from a socket message shaped as [channel ID, ticker object,
 * channel name, pair] or from an already parsed REST ticker. The socket path hands each key ("a",
 * "b", "c", "v", "p", "t", "l", "h", "o") to the matching helper type from the spread file. The
 * REST path creates the same helpers empty and copies fields one by one. Both give the same
 * property layout, so consumers need not know which source was used.
 */
using System;
using System.Text.Json;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Exchanges.KrakenSpot;

/// <summary>
/// Models the Kraken Ticker message gathered from the Websocket connection.
/// </summary>
public sealed class KrakenSpotTickerMessageSocket
{
    public KrakenSpotTickerMessageSocket(JsonElement? tokenArray)
    {
        var jsonArray = tokenArray.Value;
        var restTickerMessageJsonElement = jsonArray[1];

        ChannelId = jsonArray[0].GetInt32();
        Pair = jsonArray[3].GetString();
        // GetProperty throws KeyNotFoundException when a key is missing, so all nine keys are
        // required and the first missing one aborts construction.
        Ask = new BestPriceVolume(restTickerMessageJsonElement.GetProperty("a"));
        Bid = new BestPriceVolume(restTickerMessageJsonElement.GetProperty("b"));
        Close = new ClosePriceVolume(restTickerMessageJsonElement.GetProperty("c"));
        Volume = new TodayAnd24HourValue<decimal>(restTickerMessageJsonElement.GetProperty("v"));
        VolumeWeightedAveragePrice = new TodayAnd24HourValue<decimal>(restTickerMessageJsonElement.GetProperty("p"));
        Trades = new TodayAnd24HourValue<int>(restTickerMessageJsonElement.GetProperty("t"));
        LowPrice = new TodayAnd24HourValue<decimal>(restTickerMessageJsonElement.GetProperty("l"));
        HighPrice = new TodayAnd24HourValue<decimal>(restTickerMessageJsonElement.GetProperty("h"));
        // TodayAnd24HourValue indexes elements 0 and 1, so "o" must arrive here as an array of at
        // least two elements. A plain string value makes the indexer throw.
        OpenPrice = new TodayAnd24HourValue<decimal>(restTickerMessageJsonElement.GetProperty("o"));
    }

    /// <summary>
    /// ChannelId is left 0 because the REST ticker has no channel.
    /// </summary>
    public KrakenSpotTickerMessageSocket(KrakenSpotTickerMessageRest restMessage)
    {
        Pair = restMessage.Pair;
        Ask = new BestPriceVolume();
        Ask.BestPrice = restMessage.AskBestPrice;
        Ask.WholeLotVolume = restMessage.AskWholeLotVolume;
        Ask.LotVolume = restMessage.AskLotVolume;

        Bid = new BestPriceVolume();
        Bid.BestPrice = restMessage.BidBestPrice;
        Bid.WholeLotVolume = restMessage.BidWholeLotVolume;
        Bid.LotVolume = restMessage.BidLotVolume;

        Close = new ClosePriceVolume();
        Close.LotVolume = restMessage.LastCloseLotVolume;
        Close.Price = restMessage.LastClosePrice;

        Volume = new TodayAnd24HourValue<decimal>();
        Volume.Last24Hours = restMessage.VolumeLast24Hours;
        Volume.Today = restMessage.VolumeToday;

        VolumeWeightedAveragePrice = new TodayAnd24HourValue<decimal>();
        VolumeWeightedAveragePrice.Last24Hours = restMessage.PriceLast24Hours;
        VolumeWeightedAveragePrice.Today = restMessage.PriceToday;

        Trades = new TodayAnd24HourValue<int>();
        // The REST counts are long while Trades holds int, so Convert.ToInt32 throws
        // OverflowException above int.MaxValue.
        Trades.Last24Hours = Convert.ToInt32(restMessage.NumTradesLast24Hours);
        Trades.Today = Convert.ToInt32(restMessage.NumTradesToday);

        LowPrice = new TodayAnd24HourValue<decimal>();
        LowPrice.Last24Hours = restMessage.LowLast24Hours;
        LowPrice.Today = restMessage.LowToday;

        HighPrice = new TodayAnd24HourValue<decimal>();
        HighPrice.Last24Hours = restMessage.HighLast24Hours;
        HighPrice.Today = restMessage.HighToday;

        // Only Today is filled. Last24Hours keeps its default of 0 because the REST ticker has a
        // single opening price.
        OpenPrice = new TodayAnd24HourValue<decimal>();
        OpenPrice.Today = restMessage.OpenToday;
    }

    public int ChannelId { get; set; }
    public string Pair { get; set; }
    public BestPriceVolume Ask { get; set; }
    public BestPriceVolume Bid { get; set; }
    public ClosePriceVolume Close { get; set; }
    public TodayAnd24HourValue<decimal> Volume { get; set; }
    public TodayAnd24HourValue<decimal> VolumeWeightedAveragePrice { get; set; }
    public TodayAnd24HourValue<int> Trades { get; set; }
    public TodayAnd24HourValue<decimal> LowPrice { get; set; }
    public TodayAnd24HourValue<decimal> HighPrice { get; set; }
    public TodayAnd24HourValue<decimal> OpenPrice { get; set; }
}
