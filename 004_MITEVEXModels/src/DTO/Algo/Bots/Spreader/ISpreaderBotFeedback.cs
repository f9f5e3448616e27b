/*
 * Spreader-bot feedback extending IBotFeedback with spread quotes in basis points, pair-trade
 * count, per-leg fill totals for the anchor and contra legs, and overall PnL, fee and final-trade
 * status. The anchor and contra members mirror each other, so a value added for one leg usually
 * needs its counterpart.
 */
using MITEVEX.Models.Interfaces.Algos.Bots;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader;

public interface ISpreaderBotFeedback : IBotFeedback
{
    int NumberOfPairTrades { get; set; }
    decimal? SpreadBidPriceInBps { get; set; }
    decimal? SpreadBidSizeInUserCurrency { get; set; }
    decimal? SpreadOfferPriceInBps { get; set; }
    decimal? SpreadOfferSizeInUserCurrency { get; set; }
    /// <summary>
    /// Nullable spread levels at which the bot would buy or sell.
    /// </summary>
    decimal? SpreadAtWhichToBuyTakerTaker { get; set; }
    decimal? SpreadAtWhichToSellTakerTaker { get; set; }
    /// <summary>
    /// Anchor-leg totals, all in user currency; the contra block below repeats the same set for the
    /// other leg.
    /// </summary>
    decimal AnchorFilledQuantityBuysUserCurrency { get; set; }
    decimal AnchorFilledQuantitySellsUserCurrency { get; set; }
    decimal AnchorBuyQuantityRemainingUserCurrency { get; set; }
    decimal AnchorSellQuantityRemainingUserCurrency { get; set; }
    decimal AnchorNetFilledQuantityUserCurrency { get; set; }
    decimal? AnchorUPnLUserCurrencyGrossOfFees { get; set; }
    decimal ContraFilledQuantityBuysUserCurrency { get; set; }
    decimal ContraFilledQuantitySellsUserCurrency { get; set; }
    decimal ContraBuyQuantityRemainingUserCurrency { get; set; }
    decimal ContraSellQuantityRemainingUserCurrency { get; set; }
    decimal ContraNetFilledQuantityUserCurrency { get; set; }
    decimal? ContraUPnLUserCurrencyGrossOfFees { get; set; }
    decimal? AverageSpreadPurchasePriceInBps { get; set; }
    decimal? AverageSpreadSalePriceInBps { get; set; }
    /// <summary>
    /// Nullable, unlike the per-leg non-nullable net quantities.
    /// </summary>
    decimal? NetFilledQuantityUserCurrency { get; set; }

    decimal? RPnLUserCurrencyGrossOfFees { get; set; }
    decimal? UPnLUserCurrencyGrossOfFees { get; set; }
    decimal? ExchangeFeesPaidInUserCurrency { get; set; }
    decimal? ExchangeFeesPaidInBasisPoints { get; set; }
    decimal? MakerPercentage { get; set; }

    decimal ProfitUserCurrency { get; set; }


    /// <summary>
    /// Flags separate from quantities, marking that the last buy or sell trade has been placed.
    /// </summary>
    bool FinalBuyTradeHasBeenPlaced { get; set; }
    bool FinalSellTradeHasBeenPlaced { get; set; }
}
