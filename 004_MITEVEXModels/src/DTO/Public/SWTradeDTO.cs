using System;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Public;

public record SWTradeDTO : ISWTrade, IGetDTO<SWTradeDTO>
{
    public int BobId { get; set; }
    public WebService.Models.ExchangeName ExchangeName { get; set; }
    /// <summary>
    /// If defined this is the simple name/permanent name, value as we use it on all exchanges.
    /// </summary>
    public string? SymbolSW { get; set; }
    public string? SymbolExchange { get; set; }

    public DateTime DateTimeUTC { get; set; }
    /// <summary>
    /// Price and Volume are not nullable and read as zero when never set.
    /// </summary>
    public decimal Price { get; set; }
    public decimal Volume { get; set; }
    public BuySell BuySell { get; set; }
    public OrderType OrderType { get; set; }

    public string? TradeID { get; set; }

    public SWTradeDTO GetDTO()
    {
        // The empty with-expression gives a separate copy, so its properties can be reassigned
        // without touching this trade.
        return this with
        {
        };
    }
}
