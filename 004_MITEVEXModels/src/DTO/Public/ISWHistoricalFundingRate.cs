/*
 * One past funding rate for an instrument at TimestampUTC. An APR figure and the funding interval
 * in minutes are stored beside it.
 */
using System;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISWHistoricalFundingRate
    {
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        string SymbolSW { get; set; }
        string SymbolExchange { get; set; }
        decimal FundingRate { get; set; }
        DateTime TimestampUTC { get; set; }

        decimal FundingAPR { get; set; }
        decimal FundingIntervalInMinutes { get; set; }


    }
}
