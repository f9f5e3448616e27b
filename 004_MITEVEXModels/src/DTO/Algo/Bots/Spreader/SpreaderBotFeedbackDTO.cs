/*
 * Holds a spreader bot's feedback as a record of settable properties with no logic of its own,
 * extending the members inherited from BotFeedbackDTO. Because it is a record, equality compares
 * every property, including the inherited ones, so two snapshots with equal figures are equal, and
 * with-expressions give altered copies.
 */
namespace MITEVEX.Models.DTO.Algo.Bots.Spreader;

public record SpreaderBotFeedbackDTO : BotFeedbackDTO, ISpreaderBotFeedback
{
    public int NumberOfPairTrades { get; set; }
    /// <summary>
    /// Nullable members stay null until assigned, so a reader can tell an unset value from a real
    /// zero.
    /// </summary>
    public decimal? SpreadBidPriceInBps { get; set; }
    public decimal? SpreadBidSizeInUserCurrency { get; set; }
    public decimal? SpreadOfferPriceInBps { get; set; }
    public decimal? SpreadOfferSizeInUserCurrency { get; set; }
    public decimal? SpreadAtWhichToBuyTakerTaker { get; set; }
    public decimal? SpreadAtWhichToSellTakerTaker { get; set; }

    /// <summary>
    /// Anchor and Contra members mirror each other field for field; these non-nullable quantities
    /// read 0 rather than null until assigned.
    /// </summary>
    public decimal AnchorFilledQuantityBuysUserCurrency { get; set; }
    public decimal AnchorFilledQuantitySellsUserCurrency { get; set; }
    public decimal AnchorBuyQuantityRemainingUserCurrency { get; set; }
    public decimal AnchorSellQuantityRemainingUserCurrency { get; set; }
    public decimal AnchorNetFilledQuantityUserCurrency { get; set; }
    public decimal? AnchorUPnLUserCurrencyGrossOfFees { get; set; }
    public decimal ContraFilledQuantityBuysUserCurrency { get; set; }
    public decimal ContraFilledQuantitySellsUserCurrency { get; set; }
    public decimal ContraBuyQuantityRemainingUserCurrency { get; set; }
    public decimal ContraSellQuantityRemainingUserCurrency { get; set; }
    public decimal ContraNetFilledQuantityUserCurrency { get; set; }
    public decimal? ContraUPnLUserCurrencyGrossOfFees { get; set; }
    public decimal? AverageSpreadPurchasePriceInBps { get; set; }
    public decimal? AverageSpreadSalePriceInBps { get; set; }
    public decimal? NetFilledQuantityUserCurrency { get; set; }
    public decimal? RPnLUserCurrencyGrossOfFees { get; set; }
    public decimal? UPnLUserCurrencyGrossOfFees { get; set; }
    public decimal? ExchangeFeesPaidInUserCurrency { get; set; }
    public decimal? ExchangeFeesPaidInBasisPoints { get; set; }
    public decimal? MakerPercentage { get; set; }
    /// <summary>
    /// Nothing here computes this from the PnL members, so whatever fills the record must set it.
    /// </summary>
    public decimal ProfitUserCurrency { get; set; }
    /// <summary>
    /// Both flags default to false until set.
    /// </summary>
    public bool FinalBuyTradeHasBeenPlaced { get; set; }
    public bool FinalSellTradeHasBeenPlaced { get; set; }
}
