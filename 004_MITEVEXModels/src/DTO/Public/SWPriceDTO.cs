using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Models.DTO.Public;

public record SWPriceDTO : ISWPrice, IGetDTO<SWPriceDTO>
{
    public int BobId { get; set; }
    public WebService.Models.ExchangeName ExchangeName { get; set; }
    public WebService.Models.ExchangeSite ExchangeSite { get; set; }
    /// <summary>
    /// If defined this is the simple name/permanent name, value as we use it on all exchanges.
    /// </summary>
    public string? SymbolSW { get; set; }
    public decimal? LastPrice { get; set; }
    public decimal? MarkPrice { get; set; }
    public decimal? IndexPrice { get; set; }
    public SWPriceDTO GetDTO()
    {
        // The empty with-expression returns a new record with every property copied, so setting
        // properties on the copy leaves this one unchanged.
        return this with
        {
        };
    }
}
