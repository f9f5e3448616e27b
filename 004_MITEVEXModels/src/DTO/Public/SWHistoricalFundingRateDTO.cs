/*
 * Record holding one historical funding-rate sample for a symbol on an exchange site, with its
 * rate, APR, interval length and UTC timestamp.
 */
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.DTO.Public;

public record SWHistoricalFundingRateDTO : ISWHistoricalFundingRate, IGetDTO<SWHistoricalFundingRateDTO>
{
    public int BobId { get; set; }
    public ExchangeName ExchangeName { get; set; }
    public ExchangeSite ExchangeSite { get; set; }
    public string SymbolSW { get; set; } = null!;
    public string SymbolExchange { get; set; } = null!;
    public decimal FundingRate { get; set; }
    public decimal FundingAPR { get; set; }
    public decimal FundingIntervalInMinutes { get; set; }
    public DateTime TimestampUTC { get; set; }
    public SWHistoricalFundingRateDTO GetDTO()
    {
        // An empty with-expression returns a member-wise copy, so editing the result leaves this
        // record unchanged.
        return this with { };
    }
}
