/*
 * One OHLCV candle for an instrument over an Interval starting at StartDateTimeUTC, tagged with
 * its source, exchange and symbols.
 */
using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface IMarketCandle
    {
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        string SymbolExchange { get; set; }
        string SymbolSW { get; set; }
        Interval Interval { get; set; }
        DateTime StartDateTimeUTC { get; set; }
        decimal Open { get; set; }
        decimal High { get; set; }
        decimal Low { get; set; }
        decimal Close { get; set; }
        decimal Volume { get; set; }
        /// <summary>
        /// Nullable here, unlike the plain bool Final on ISpreadCandle, so copying between the two
        /// needs a choice for null.
        /// </summary>
        bool? Final { get; set; }
    }
}
