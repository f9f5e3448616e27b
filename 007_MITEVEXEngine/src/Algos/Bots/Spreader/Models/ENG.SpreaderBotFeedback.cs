/*
 * Wraps a SpreaderBotFeedbackDTO, held in the base class's _dto, and exposes its spread quotes,
 * per-side fill quantities, PnL, fee and completion figures as read/write properties. Every setter
 * writes straight into that DTO. Each setter raises IsDirty only when the new value differs from
 * the stored one, so reassigning an equal value leaves the flag as it was, and no setter here ever
 * clears it. Snapshots leave through GetDTO or GetDerivedDTO. Both return copies rather than the
 * live DTO, with the per-leg available balances rebuilt from BotLegAvailableBalances.
 */
using MITEVEX.Engine.Algos.Bots.Models;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Bots;

namespace MITEVEX.Engine.Algos.Bots.Spreader.Models;

/// <summary>
/// Every accessor goes through _sbfdto, so an instance whose _dto is not a SpreaderBotFeedbackDTO
/// fails with InvalidCastException on first property access.
/// </summary>
public class SpreaderBotFeedback : BotFeedback, ISpreaderBotFeedback
{
    /// <summary>
    /// Re-casts _dto on every access instead of caching it, so accessors always follow the current
    /// _dto. A null _dto casts to null, and the member access that follows then throws
    /// NullReferenceException.
    /// </summary>
    private SpreaderBotFeedbackDTO _sbfdto => (SpreaderBotFeedbackDTO)_dto;

    /// <summary>
    /// Builds feedback for a new bot from an empty DTO and the given bot id, and stamps
    /// UpdatedDateTimeUTC from the injected clock rather than the system time.
    /// </summary>
    public SpreaderBotFeedback(IClock clock, Guid botGuid) : base(clock)
    {
        // Assigned first so that _sbfdto has a target before any accessor runs.
        _dto = new SpreaderBotFeedbackDTO();
        this.BotGuid = botGuid;
        UpdatedDateTimeUTC = _clock.UTCNow;
    }

    /// <summary>
    /// Wraps an existing DTO by reference, not by copy, so writes through these setters change the
    /// caller's object too, and the caller's later writes show up here. Unlike the other
    /// constructor, it sets neither BotGuid nor UpdatedDateTimeUTC and does not touch IsDirty. A
    /// null dto is accepted here but makes every later property access throw.
    /// </summary>
    public SpreaderBotFeedback(IClock clock, SpreaderBotFeedbackDTO dto) : base(clock)
    {
        _dto = dto;
    }


    public int NumberOfPairTrades
    {
        get => _sbfdto.NumberOfPairTrades;
        set
        {
            // Compares before writing: assigning 3 over a stored 3 skips both the write and the
            // dirty mark, so only real changes flag the object.
            if (_sbfdto.NumberOfPairTrades != value)
            {
                _sbfdto.NumberOfPairTrades = value;
                // The guard means the IsDirty setter runs only on the clean-to-dirty transition.
                // Once the object is dirty, later changes leave the flag alone.
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    #region Bid and Offer Metrics
    public decimal? SpreadBidPriceInBps
    {
        get => _sbfdto.SpreadBidPriceInBps;
        set
        {
            // This is a nullable comparison. Null against 12.5 counts as a change and marks the
            // object dirty, null against null does not, and assigning null over a value clears it
            // and also marks it dirty.
            if (_sbfdto.SpreadBidPriceInBps != value)
            {
                _sbfdto.SpreadBidPriceInBps = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? SpreadBidSizeInUserCurrency
    {
        get => _sbfdto.SpreadBidSizeInUserCurrency;
        set
        {
            if (_sbfdto.SpreadBidSizeInUserCurrency != value)
            {
                _sbfdto.SpreadBidSizeInUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? SpreadOfferPriceInBps
    {
        get => _sbfdto.SpreadOfferPriceInBps;
        set
        {
            if (_sbfdto.SpreadOfferPriceInBps != value)
            {
                _sbfdto.SpreadOfferPriceInBps = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? SpreadOfferSizeInUserCurrency
    {
        get => _sbfdto.SpreadOfferSizeInUserCurrency;
        set
        {
            if (_sbfdto.SpreadOfferSizeInUserCurrency != value)
            {
                _sbfdto.SpreadOfferSizeInUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? SpreadAtWhichToBuyTakerTaker
    {
        get => _sbfdto.SpreadAtWhichToBuyTakerTaker;
        set
        {
            if (_sbfdto.SpreadAtWhichToBuyTakerTaker != value)
            {
                _sbfdto.SpreadAtWhichToBuyTakerTaker = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? SpreadAtWhichToSellTakerTaker
    {
        get => _sbfdto.SpreadAtWhichToSellTakerTaker;
        set
        {
            if (_sbfdto.SpreadAtWhichToSellTakerTaker != value)
            {
                _sbfdto.SpreadAtWhichToSellTakerTaker = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    #endregion

    #region Anchor Side
    public decimal AnchorFilledQuantityBuysUserCurrency
    {
        get => _sbfdto.AnchorFilledQuantityBuysUserCurrency;
        set
        {
            // Decimal equality goes by value, not scale. Writing 100.00 over 100.0 is treated as
            // no change, so the stored value keeps its old scale and IsDirty is untouched.
            if (_sbfdto.AnchorFilledQuantityBuysUserCurrency != value)
            {
                _sbfdto.AnchorFilledQuantityBuysUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal AnchorFilledQuantitySellsUserCurrency
    {
        get => _sbfdto.AnchorFilledQuantitySellsUserCurrency;
        set
        {
            if (_sbfdto.AnchorFilledQuantitySellsUserCurrency != value)
            {
                _sbfdto.AnchorFilledQuantitySellsUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal AnchorBuyQuantityRemainingUserCurrency
    {
        get => _sbfdto.AnchorBuyQuantityRemainingUserCurrency;
        set
        {
            if (_sbfdto.AnchorBuyQuantityRemainingUserCurrency != value)
            {
                _sbfdto.AnchorBuyQuantityRemainingUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal AnchorSellQuantityRemainingUserCurrency
    {
        get => _sbfdto.AnchorSellQuantityRemainingUserCurrency;
        set
        {
            if (_sbfdto.AnchorSellQuantityRemainingUserCurrency != value)
            {
                _sbfdto.AnchorSellQuantityRemainingUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Stored as given: nothing in this class derives it from the anchor buy and sell fill
    /// quantities, so whoever updates those must set this as well.
    /// </summary>
    public decimal AnchorNetFilledQuantityUserCurrency
    {
        get => _sbfdto.AnchorNetFilledQuantityUserCurrency;
        set
        {
            if (_sbfdto.AnchorNetFilledQuantityUserCurrency != value)
            {
                _sbfdto.AnchorNetFilledQuantityUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? AnchorUPnLUserCurrencyGrossOfFees
    {
        get => _sbfdto.AnchorUPnLUserCurrencyGrossOfFees;
        set
        {
            if (_sbfdto.AnchorUPnLUserCurrencyGrossOfFees != value)
            {
                _sbfdto.AnchorUPnLUserCurrencyGrossOfFees = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    #endregion

    #region Contra Side
    public decimal ContraFilledQuantityBuysUserCurrency
    {
        get => _sbfdto.ContraFilledQuantityBuysUserCurrency;
        set
        {
            if (_sbfdto.ContraFilledQuantityBuysUserCurrency != value)
            {
                _sbfdto.ContraFilledQuantityBuysUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal ContraFilledQuantitySellsUserCurrency
    {
        get => _sbfdto.ContraFilledQuantitySellsUserCurrency;
        set
        {
            if (_sbfdto.ContraFilledQuantitySellsUserCurrency != value)
            {
                _sbfdto.ContraFilledQuantitySellsUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal ContraBuyQuantityRemainingUserCurrency
    {
        get => _sbfdto.ContraBuyQuantityRemainingUserCurrency;
        set
        {
            if (_sbfdto.ContraBuyQuantityRemainingUserCurrency != value)
            {
                _sbfdto.ContraBuyQuantityRemainingUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal ContraSellQuantityRemainingUserCurrency
    {
        get => _sbfdto.ContraSellQuantityRemainingUserCurrency;
        set
        {
            if (_sbfdto.ContraSellQuantityRemainingUserCurrency != value)
            {
                _sbfdto.ContraSellQuantityRemainingUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Likewise independent of the contra buy and sell fills, so it must be set alongside them.
    /// </summary>
    public decimal ContraNetFilledQuantityUserCurrency
    {
        get => _sbfdto.ContraNetFilledQuantityUserCurrency;
        set
        {
            if (_sbfdto.ContraNetFilledQuantityUserCurrency != value)
            {
                _sbfdto.ContraNetFilledQuantityUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? ContraUPnLUserCurrencyGrossOfFees
    {
        get => _sbfdto.ContraUPnLUserCurrencyGrossOfFees;
        set
        {
            if (_sbfdto.ContraUPnLUserCurrencyGrossOfFees != value)
            {
                _sbfdto.ContraUPnLUserCurrencyGrossOfFees = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    #endregion

    #region Stats

    public decimal? AverageSpreadPurchasePriceInBps
    {
        get => _sbfdto.AverageSpreadPurchasePriceInBps;
        set
        {
            if (_sbfdto.AverageSpreadPurchasePriceInBps != value)
            {
                _sbfdto.AverageSpreadPurchasePriceInBps = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    public decimal? AverageSpreadSalePriceInBps
    {
        get => _sbfdto.AverageSpreadSalePriceInBps;
        set
        {
            if (_sbfdto.AverageSpreadSalePriceInBps != value)
            {
                _sbfdto.AverageSpreadSalePriceInBps = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Independent of the anchor and contra net quantities above; no setter here recomputes one
    /// from the others.
    /// </summary>
    public decimal? NetFilledQuantityUserCurrency
    {
        get => _sbfdto.NetFilledQuantityUserCurrency;
        set
        {
            if (_sbfdto.NetFilledQuantityUserCurrency != value)
            {
                _sbfdto.NetFilledQuantityUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? RPnLUserCurrencyGrossOfFees
    {
        get => _sbfdto.RPnLUserCurrencyGrossOfFees;
        set
        {
            if (_sbfdto.RPnLUserCurrencyGrossOfFees != value)
            {
                _sbfdto.RPnLUserCurrencyGrossOfFees = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Not summed from AnchorUPnL and ContraUPnL; each of the three is set on its own.
    /// </summary>
    public decimal? UPnLUserCurrencyGrossOfFees
    {
        get => _sbfdto.UPnLUserCurrencyGrossOfFees;
        set
        {
            if (_sbfdto.UPnLUserCurrencyGrossOfFees != value)
            {
                _sbfdto.UPnLUserCurrencyGrossOfFees = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? ExchangeFeesPaidInUserCurrency
    {
        get => _sbfdto.ExchangeFeesPaidInUserCurrency;
        set
        {
            if (_sbfdto.ExchangeFeesPaidInUserCurrency != value)
            {
                _sbfdto.ExchangeFeesPaidInUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Held separately from ExchangeFeesPaidInUserCurrency, so setting one never updates the other.
    /// </summary>
    public decimal? ExchangeFeesPaidInBasisPoints
    {
        get => _sbfdto.ExchangeFeesPaidInBasisPoints;
        set
        {
            if (_sbfdto.ExchangeFeesPaidInBasisPoints != value)
            {
                _sbfdto.ExchangeFeesPaidInBasisPoints = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal? MakerPercentage
    {
        get => _sbfdto.MakerPercentage;
        set
        {
            if (_sbfdto.MakerPercentage != value)
            {
                _sbfdto.MakerPercentage = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public decimal ProfitUserCurrency
    {
        get => _sbfdto.ProfitUserCurrency;
        set
        {
            if (_sbfdto.ProfitUserCurrency != value)
            {
                _sbfdto.ProfitUserCurrency = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Nothing here stops the flag returning to false. Setting true and then false marks the object
    /// dirty on the first change, and it stays dirty afterwards.
    /// </summary>
    public bool FinalBuyTradeHasBeenPlaced
    {
        get => _sbfdto.FinalBuyTradeHasBeenPlaced;
        set
        {
            if (_sbfdto.FinalBuyTradeHasBeenPlaced != value)
            {
                _sbfdto.FinalBuyTradeHasBeenPlaced = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    public bool FinalSellTradeHasBeenPlaced
    {
        get => _sbfdto.FinalSellTradeHasBeenPlaced;
        set
        {
            if (_sbfdto.FinalSellTradeHasBeenPlaced != value)
            {
                _sbfdto.FinalSellTradeHasBeenPlaced = value;
                if (!IsDirty)
                    IsDirty = true;
            }
        }
    }

    #endregion

    #region DTO

    /// <summary>
    /// A record copy with `with { }` is shallow and would still share the live balance dictionary.
    /// The copy therefore gets a new dictionary of per-entry copies, so callers can change the
    /// snapshot without touching this feedback.
    /// </summary>
    public override BotFeedbackDTO GetDTO()
    {
        var dto = _sbfdto with { };
        // Filled from this.BotLegAvailableBalances, so the snapshot holds whatever that property
        // contains at the moment of the call.
        dto.BotLegAvailableBalances = new Dictionary<Guid, MITEVEX.Models.EngineModels.AvailableBalanceDTO>();
        foreach (var kvp in this.BotLegAvailableBalances)
        {
            // Each balance is record-copied as well; a null value would make this `with` throw
            // NullReferenceException.
            dto.BotLegAvailableBalances.Add(kvp.Key, kvp.Value with { });
        }
        return dto;
    }

    /// <summary>
    /// Builds the same snapshot as GetDTO but typed as SpreaderBotFeedbackDTO, so callers need no
    /// downcast. Each call returns a new, independent object, so two calls never share a
    /// dictionary.
    /// </summary>
    public SpreaderBotFeedbackDTO GetDerivedDTO()
    {
        // This body duplicates GetDTO, so a change to how snapshots are built must be made in both
        // places.
        var dto = _sbfdto with { };
        dto.BotLegAvailableBalances = new Dictionary<Guid, MITEVEX.Models.EngineModels.AvailableBalanceDTO>();
        foreach (var kvp in this.BotLegAvailableBalances)
        {
            dto.BotLegAvailableBalances.Add(kvp.Key, kvp.Value with { });
        }
        return dto;
    }

    #endregion

}
