/*
 * Holds one price candle for a symbol, exchange and interval as a mutable record, and GetDTO hands
 * callers a separate copy.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public;
public record MarketCandleDTO : IMarketCandle, IGetDTO<MarketCandleDTO>
{
    public int BobId { get; set; } = 0;
    public ExchangeName ExchangeName { get; set; }
    public ExchangeSite ExchangeSite { get; set; }
    public string SymbolExchange { get; set; }
    public string SymbolSW { get; set; }
    public Interval Interval { get; set; }
    public DateTime StartDateTimeUTC { get; set; }
    public decimal Open { get; set; } = 0;
    public decimal High { get; set; } = 0;
    public decimal Low { get; set; } = 0;
    public decimal Close { get; set; } = 0;
    public decimal Volume { get; set; } = 0;
    public bool? Final { get; set; }

    /// <summary>
    /// The empty with-expression builds a new record with the same values, and every member is a
    /// value type or string, so changes to the copy never reach this instance.
    /// </summary>
    public MarketCandleDTO GetDTO() => this with { };
}
