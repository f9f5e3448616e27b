/*
 * 24-hour market statistics and funding data for one instrument; every figure is nullable, so
 * missing ones stay null.
 */
using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISWTradeMetaDatum
    {
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        string SymbolSW { get; set; }
        string SymbolExchange { get; set; }
        decimal? Change24Hr { get; set; }
        decimal? High24Hr { get; set; }
        decimal? Low24Hr { get; set; }
        /// <summary>
        /// Volume and open interest are each stored twice, in the default currency and in the user
        /// currency.
        /// </summary>
        decimal? Volume24HrInDefaultCurrency { get; set; }
        decimal? OpenInterestInDefaultCurrency { get; set; }
        decimal? Volume24HrInUserCurrency { get; set; }
        decimal? OpenInterestInUserCurrency { get; set; }
        /// <summary>
        /// Predicted funding and last funding each come as a rate, APR, EIR and UTC time. All four
        /// fields must be set together to stay consistent.
        /// </summary>
        decimal? PredictedFundingRate { get; set; }
        decimal? PredictedFundingAPR { get; set; }
        decimal? PredictedFundingEIR { get; set; }
        DateTime? PredictedFundingTimeUTC { get; set; }
        decimal? LastFundingRate { get; set; }
        decimal? LastFundingAPR { get; set; }
        decimal? LastFundingEIR { get; set; }
        DateTime? LastFundingTimeUTC { get; set; }
        decimal? ContinuouslyCompoundedImpliedFundingCostPerYear { get; set; }
        decimal? ImpliedFundingCostEIR { get; set; }
    }
}
