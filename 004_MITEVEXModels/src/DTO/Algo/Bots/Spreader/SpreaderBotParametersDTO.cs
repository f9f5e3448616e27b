using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader;

public record SpreaderBotParametersDTO : BotParametersDTO
{
    public SpreaderBotParametersDTO()
    {
        // Starts empty rather than null, so legs can be added straight after construction.
        BotLegParameters = new Dictionary<Guid, BotLegParameterDTO>();
    }

    /// <summary>
    /// If a value is provided for <see cref="TotalQuantityToBuyUserCurrency"/> and not <see cref="TotalQuantityToSellUserCurrency"/>
    /// then the quantity value passed in through API calls will be applied to buys. Note though that both values
    /// cannot be non-null
    /// </summary>
    public decimal? TotalQuantityToBuyUserCurrency { get; set; }

    /// <summary>
    /// If a value is provided for <see cref="TotalQuantityToSellUserCurrency"/> and not <see cref="TotalQuantityToBuyUserCurrency"/>
    /// then the quantity value passed in through API calls will be applied to sells. Note though that both values
    /// cannot be non-null
    /// </summary>
    public decimal? TotalQuantityToSellUserCurrency { get; set; }

    /// <summary>
    /// Both clip sizes are non-nullable and stay zero unless set, unlike the optional totals and
    /// spreads.
    /// </summary>
    public decimal MinClipQuantityUserCurrency { get; set; }

    public decimal MaxClipQuantityUserCurrency { get; set; }

    public decimal? SpreadAtWhichToBuyTakerTakerInBps { get; set; }

    public decimal? SpreadAtWhichToSellTakerTakerInBps { get; set; }

    /// <summary>
    /// Lockout defaults in seconds: 10 after an order, 45 after an unsuccessful one, 60 for
    /// insufficient balance.
    /// </summary>
    public int OrderLockoutSeconds { get; set; } = 10;

    public int UnsuccesfulOrderLockoutSeconds { get; set; } = 45;

    public int InsufficientBalanceLockoutSeconds { get; set; } = 60;

    public int ImbalanceRectificationSeconds { get; set; } = 60;

    public bool DontTradeCloseToPerpsFundingTime { get; set; } = true;
}
