/*
 * Contract for a bot leg's running feedback: filled buy and sell quantities in user and default
 * currency, average prices, remaining quantities, net position, realised and unrealised PnL, fees,
 * maker share and available balance. Every member is settable, so whoever implements or fills it
 * owns all of its state.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Algo.Bots.Legs;

public interface IBotLegFeedback
{
    Guid BotLegGuid { get; set; }
    DateTime UpdatedDateTimeUTC { get; set; }
    decimal FilledQuantityBuysUserCurrency { get; set; }
    decimal FilledQuantitySellsUserCurrency { get; set; }
    decimal FilledQuantityBuysDefaultCurrency { get; set; }
    decimal FilledQuantitySellsDefaultCurrency { get; set; }
    decimal AverageBuyPriceQuote { get; set; }
    decimal AverageSellPriceQuote { get; set; }
    bool IsFinishedBuying { get; set; }
    bool IsFinishedSelling { get; set; }
    decimal BuyQuantityRemainingUserCurrency { get; set; }
    decimal SellQuantityRemainingUserCurrency { get; set; }
    decimal NetPositionSizeDefaultCurrency { get; set; }
    decimal NetPositionAverageEntryPrice { get; set; }
    /// <summary>
    /// Realised PnL in quote currency is non-nullable, while the user-currency figure, fees and
    /// maker percentage are nullable and may be absent.
    /// </summary>
    decimal RPnLQuoteGrossOfFees { get; set; }
    decimal? RPnLUserCurrencyGrossOfFees { get; set; }
    decimal? ExchangeFeesPaidInUserCurrency { get; set; }
    decimal? ExchangeFeesPaidInBasisPoints { get; set; }

    
    decimal? MakerPercentage { get; set; }
    decimal ProfitUserCurrency { get; set; }
   

 

  
    decimal? UPnLQuoteCurrencyGrossOfFeesFromPosition { get; set; }
    /// <summary>
    /// These members record the price behind the unrealised PnL figures and the source it came
    /// from.
    /// </summary>
    string PriceUsedForUPnLSource { get; set; }
    decimal? PriceUsedForUPnL { get; set; }
    decimal? UPnLQuoteCurrencyGrossOfFees { get; set; }
    decimal? UPnLUserCurrencyGrossOfFees { get; set; }
    AvailableBalanceDTO AvailableBalance { get; set; }
    
}
