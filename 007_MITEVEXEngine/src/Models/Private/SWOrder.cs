/*
 * Represents one exchange order as a mutable object over a wrapped SWOrderDTO. Almost every
 * property reads and writes a field of that DTO, and a setter that really changes the value raises
 * IsDirty. BuySell, OrderSide and IsActive are not stored here: they are computed on each read
 * through extension helpers, and assignments to them are discarded. Two setters do more than store
 * a value: changing OrderState to a state that is not active stamps a completion time, and
 * changing either fee field sets FeeToBeConverted. GetDTO returns a copy of the DTO with those
 * computed values written in, so the snapshot reflects the order's current state.
 */
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;

namespace MITEVEX.Engine.Models.Private;
[GenerateUpdateMethod(typeof(SWOrderDTO))]
public class SWOrder : CCUser
    , ISWOrder
    , ISWOrderAPI
    , IRequiredInstrumentPropertiesForSymbolDisplay
    , IGetDTO<SWOrderDTO>
    , IIsDirty
{
    /// <summary>
    /// Both constructors assign this field and nothing else in the class replaces it, so every
    /// stored property below reads and writes this one instance.
    /// </summary>
    private SWOrderDTO _dto;
    /// <summary>
    /// Set to true by the ExchangeFee and ExchangeFeeCurrency setters whenever either value
    /// changes. Nothing in this class clears it, so it stays true until other code sets it back to
    /// false.
    /// </summary>
    public bool FeeToBeConverted;
    /// <summary>
    /// Starts from an empty DTO and writes the currency through the UserCurrency property rather
    /// than the field, so the usual change check applies. IsDirty is already true from its
    /// initializer either way.
    /// </summary>
    public SWOrder(string userCurrency)
    {
        _dto = new SWOrderDTO();
        UserCurrency = userCurrency;
    }
    /// <summary>
    /// Wraps the given DTO as it is and leaves IsDirty alone, so an order built from an existing
    /// DTO still starts dirty because of the field initializer.
    /// </summary>
    public SWOrder(SWOrderDTO dto)
    {
        _dto = dto;
    }

    #region SWOrderDTO Properties

    /// <summary>
    /// Each stored property follows the same pattern: compare with the DTO value, write only when
    /// they differ, then raise IsDirty. Assigning an equal value leaves both the DTO and the flag
    /// untouched.
    /// </summary>
    public ExchangeName ExchangeName
    {
        get => _dto.ExchangeName;
        set
        {
            if (_dto.ExchangeName != value)
            {
                _dto.ExchangeName = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public ExchangeSite ExchangeSite
    {
        get => _dto.ExchangeSite;
        set
        {
            if (_dto.ExchangeSite != value)
            {
                _dto.ExchangeSite = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public int UniqueId
    {
        get => _dto.UniqueId;
        set
        {
            if (_dto.UniqueId != value)
            {
                _dto.UniqueId = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public int InstrumentHashCode
    {
        get => _dto.InstrumentHashCode;
        set
        {
            if (_dto.InstrumentHashCode != value)
            {
                _dto.InstrumentHashCode = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public string AccountName
    {
        get => _dto.AccountName;
        set
        {
            if (_dto.AccountName != value)
            {
                _dto.AccountName = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public string ApiKeyUniqueId
    {
        get => _dto.ApiKeyUniqueId;
        set
        {
            if (_dto.ApiKeyUniqueId != value)
            {
                _dto.ApiKeyUniqueId = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Tag is typed as object, so != compares references, not values. Assigning a newly boxed 5
    /// over an existing boxed 5 therefore still writes. Unlike the properties around it, this
    /// setter never raises IsDirty.
    /// </summary>
    public object Tag
    {
        get => _dto.Tag;
        set
        {
            if (_dto.Tag != value)
            {
                _dto.Tag = value;
            }
        }
    }
    public string Id
    {
        get => _dto.Id;
        set
        {
            if (_dto.Id != value)
            {
                _dto.Id = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public string ClientOrderId
    {
        get => _dto.ClientOrderId;
        set
        {
            if (_dto.ClientOrderId != value)
            {
                _dto.ClientOrderId = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public Guid SourceGuid
    {
        get => _dto.SourceGuid;
        set
        {
            if (_dto.SourceGuid != value)
            {
                _dto.SourceGuid = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public OrderCreationSource OrderCreationSource
    {
        get => _dto.OrderCreationSource;
        set
        {
            if (_dto.OrderCreationSource != value)
            {
                _dto.OrderCreationSource = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public string SymbolExchange
    {
        get => _dto.SymbolExchange;
        set
        {
            if (_dto.SymbolExchange != value)
            {
                _dto.SymbolExchange = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public string SymbolSW
    {
        get => _dto.SymbolSW;
        set
        {
            if (_dto.SymbolSW != value)
            {
                _dto.SymbolSW = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public PositionSide PositionSide
    {
        get => _dto.PositionSide;
        set
        {
            if (_dto.PositionSide != value)
            {
                _dto.PositionSide = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public InstrumentKind InstrumentKind
    {
        get => _dto.InstrumentKind;
        set
        {
            if (_dto.InstrumentKind != value)
            {
                _dto.InstrumentKind = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public ExchangeInstrumentKind ExchangeInstrumentKind
    {
        get => _dto.ExchangeInstrumentKind;
        set
        {
            if (_dto.ExchangeInstrumentKind != value)
            {
                _dto.ExchangeInstrumentKind = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
      
    /// <summary>
    /// This is only a stored flag. No setter in this class checks it before changing Price,
    /// quantity or any other field.
    /// </summary>
    public bool CanAmendOrder
    {
        get => _dto.CanAmendOrder;
        set
        {
            if (_dto.CanAmendOrder != value)
            {
                _dto.CanAmendOrder = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public string BaseCurrency
    {
        get => _dto.BaseCurrency;
        set
        {
            if (_dto.BaseCurrency != value)
            {
                _dto.BaseCurrency = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public string QuoteCurrency
    {
        get => _dto.QuoteCurrency;
        set
        {
            if (_dto.QuoteCurrency != value)
            {
                _dto.QuoteCurrency = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Also written by the first constructor. String != is an ordinal, case-sensitive comparison,
    /// so a value that differs only in letter case counts as a change and marks the order dirty.
    /// </summary>
    public string UserCurrency
    {
        get => _dto.UserCurrency;
        set
        {
            if (_dto.UserCurrency != value)
            {
                _dto.UserCurrency = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public string SWDisplayBaseCurrency
    {
        get => _dto.SWDisplayBaseCurrency;
        set
        {
            if (_dto.SWDisplayBaseCurrency != value)
            {
                _dto.SWDisplayBaseCurrency = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public string SettlementCurrency
    {
        get => _dto.SettlementCurrency;
        set
        {
            if (_dto.SettlementCurrency != value)
            {
                _dto.SettlementCurrency = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// A change from null to a date, or back to null, counts as a difference and raises IsDirty.
    /// </summary>
    public DateTime? ExpiryDateTime
    {
        get => _dto.ExpiryDateTime;
        set
        {
            if (_dto.ExpiryDateTime != value)
            {
                _dto.ExpiryDateTime = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public OptionKind OptionKind
    {
        get => _dto.OptionKind;
        set
        {
            if (_dto.OptionKind != value)
            {
                _dto.OptionKind = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public decimal? StrikePrice
    {
        get => _dto.StrikePrice;
        set
        {
            if (_dto.StrikePrice != value)
            {
                _dto.StrikePrice = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public bool? ExecutionAlgoOrder
    {
        get => _dto.ExecutionAlgoOrder;
        set
        {
            if (_dto.ExecutionAlgoOrder != value)
            {
                _dto.ExecutionAlgoOrder = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public bool? BotOrder
    {
        get => _dto.BotOrder;
        set
        {
            if (_dto.BotOrder != value)
            {
                _dto.BotOrder = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public decimal QuantityExchange
    {
        get => _dto.QuantityExchange;
        set
        {
            if (value != _dto.QuantityExchange)
            {
                _dto.QuantityExchange = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Computed on every read by the GetBuySell extension over this order. The setter discards
    /// assignments and does not touch IsDirty.
    /// </summary>
    public BuySell BuySell
    {
        get => this.GetBuySell();
        set {}
    }
    /// <summary>
    /// Computed on every read by the GetOrderSide extension. As with BuySell, assignments are
    /// discarded.
    /// </summary>
    public OrderSide OrderSide
    {
        get => this.GetOrderSide();
        set {}
    }
    public string QuantityExchangeUnit
    {
        get => _dto.QuantityExchangeUnit;
        set
        {
            if (_dto.QuantityExchangeUnit != value)
            {
                _dto.QuantityExchangeUnit = value;

                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Decimal comparison ignores scale. Changing Price from 1.0m to 1.00m compares equal, so the
    /// DTO keeps 1.0 and IsDirty is not raised. A change between null and any number, including 0,
    /// does count.
    /// </summary>
    public decimal? Price
    {
        get => _dto.Price;
        set
        {
            if (value != _dto.Price)
            {
                _dto.Price = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Stored separately from OrderState, and neither setter updates the other, so keeping the two
    /// in step is up to the caller.
    /// </summary>
    public string OrderStateString
    {
        get => _dto.OrderStateString;
        set
        {
            if (_dto.OrderStateString != value)
            {
                _dto.OrderStateString = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// Stored separately from TimeInForce. Assigning one does not change the other.
    /// </summary>
    public string TimeInForceString
    {
        get => _dto.TimeInForceString;
        set
        {
            if (_dto.TimeInForceString != value)
            {
                _dto.TimeInForceString = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public OrderType OrderType
    {
        get => _dto.OrderType;
        set
        {
            if (_dto.OrderType != value)
            {
                _dto.OrderType = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public OrderState OrderState
    {
        get => _dto.OrderState;
        set
        {
            if (value != _dto.OrderState)
            {
                // The DTO is written before the IsActive check below, which reads this object, so
                // the check sees the new state rather than the old one.
                _dto.OrderState = value;
                if (!IsDirty) IsDirty = true;

                // Every change to a state for which IsActive is false stamps the time again.
                // Moving from one inactive state to another inactive state replaces the earlier
                // completion time. Moving back to an active state leaves the old stamp in place,
                // because nothing here clears it.
                if (!SWPocoExtensions.IsActive(this))
                {
                    // The stamp goes through the OrderCompletionTimeSWUTC setter, so it also
                    // raises IsDirty through that setter's own change check.
                    OrderCompletionTimeSWUTC = Time.SWDateTime.UTCNow;
                }
            }
        }
    }

    /// <summary>
    /// Updates the DTO on change but never raises IsDirty, so a change to this timestamp alone does
    /// not mark the order dirty.
    /// </summary>
    public DateTime LastUpdateTimeUTC
    {
        get => _dto.LastUpdateTimeUTC;
        set
        {
            if (_dto.LastUpdateTimeUTC != value)
            {
                _dto.LastUpdateTimeUTC = value;
            }
        }
    }
    /// <summary>
    /// Unlike LastUpdateTimeUTC, this raises IsDirty. DateTime != compares ticks only, so assigning
    /// the same instant with a different DateTimeKind counts as unchanged and the stored Kind
    /// stays.
    /// </summary>
    public DateTime LastReconTimeUTC
    {
        get => _dto.LastReconTimeUTC;
        set
        {
            if (_dto.LastReconTimeUTC != value)
            {
                _dto.LastReconTimeUTC = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public DateTime? OrderCompletionTimeSWUTC
    {
        get => _dto.OrderCompletionTimeSWUTC;
        set
        {
            if (_dto.OrderCompletionTimeSWUTC != value)
            {
                _dto.OrderCompletionTimeSWUTC = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    /// <summary>
    /// This is an auto-property held on this object, not in _dto. The DTO constructor does not fill
    /// it, and GetDTO does not copy it into the snapshot.
    /// </summary>
    public DateTime TimeReceivedAsReportedByExchange { get; set; }
    /// <summary>
    /// Writes with no change check and no IsDirty of its own, then copies the same value into
    /// LastUpdateTimeUTC, which also leaves IsDirty alone. Setting the creation time therefore also
    /// overwrites the last-update time: a stored update time later than the new creation time is
    /// moved back to it.
    /// </summary>
    public DateTime ExchangeOrPOCOCreationTimeUTC
    {
        get => _dto.ExchangeOrPOCOCreationTimeUTC;
        set
        {
            _dto.ExchangeOrPOCOCreationTimeUTC = value;
            LastUpdateTimeUTC = value;
        }
    }
    /// <summary>
    /// Because each new count differs from the stored one, every increment raises IsDirty.
    /// </summary>
    public int NumberOfRefreshAttempts
    {
        get => _dto.NumberOfRefreshAttempts;
        set
        {
            if (_dto.NumberOfRefreshAttempts != value)
            {
                _dto.NumberOfRefreshAttempts = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public TimeInForce TimeInForce
    {
        get => _dto.TimeInForce;
        set
        {
            if (_dto.TimeInForce != value)
            {
                _dto.TimeInForce = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public bool PostOnly
    {
        get => _dto.PostOnly;
        set
        {
            if (_dto.PostOnly != value)
            {
                _dto.PostOnly = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public bool ReduceOnly
    {
        get => _dto.ReduceOnly;
        set
        {
            if (_dto.ReduceOnly != value)
            {
                _dto.ReduceOnly = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// A change from null to 0 counts as a change and raises IsDirty, since a nullable decimal with
    /// no value never equals 0.
    /// </summary>
    public decimal? FilledQuantity
    {
        get => _dto.FilledQuantity;
        set
        {
            if (value != _dto.FilledQuantity)
            {
                _dto.FilledQuantity = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public decimal? FilledQuantityQuote
    {
        get => _dto.FilledQuantityQuote;
        set
        {
            if (value != _dto.FilledQuantityQuote)
            {
                _dto.FilledQuantityQuote = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public decimal? FilledQuantityUserCurrency
    {
        get => _dto.FilledQuantityUserCurrency;
        set
        {
            if (value != _dto.FilledQuantityUserCurrency)
            {
                _dto.FilledQuantityUserCurrency = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public decimal? AveragePrice
    {
        get => _dto.AveragePrice;
        set
        {
            if (value != _dto.AveragePrice)
            {
                _dto.AveragePrice = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Like ExchangeFee, a real change here also sets FeeToBeConverted on top of IsDirty.
    /// </summary>
    public string ExchangeFeeCurrency
    {
        get => _dto.ExchangeFeeCurrency;
        set
        {
            if (_dto.ExchangeFeeCurrency != value)
            {
                _dto.ExchangeFeeCurrency = value;
                if (!IsDirty) IsDirty = true;
                FeeToBeConverted = true;
            }
        }
    }
    public decimal ExchangeFee
    {
        get => _dto.ExchangeFee;
        set
        {
            if (value != _dto.ExchangeFee)
            {
                _dto.ExchangeFee = value;
                if (!IsDirty) IsDirty = true;
                FeeToBeConverted = true;
            }
        }
    }

    /// <summary>
    /// The quote, base and user-currency fee fields are plain stored values. Changing ExchangeFee
    /// or its currency does not recompute them in this class.
    /// </summary>
    public decimal? FeesQuoteCurrency
    {
        get => _dto.FeesQuoteCurrency;
        set
        {
            if (value != _dto.FeesQuoteCurrency)
            {
                _dto.FeesQuoteCurrency = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public decimal? FeesBaseCurrency
    {
        get => _dto.FeesBaseCurrency;
        set
        {
            if (value != _dto.FeesBaseCurrency)
            {
                _dto.FeesBaseCurrency = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }
    public decimal? FeesUserCurrency
    {
        get => _dto.FeesUserCurrency;
        set
        {
            if (value != _dto.FeesUserCurrency)
            {
                _dto.FeesUserCurrency = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// A change between null and a price counts as a difference, as with the other nullable
    /// decimals.
    /// </summary>
    public decimal? TriggerPrice
    {
        get => _dto.TriggerPrice;
        set
        {
            if (value != _dto.TriggerPrice)
            {
                _dto.TriggerPrice = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public TriggerReferencePrice TriggerReferencePrice
    {
        get => _dto.TriggerReferencePrice;
        set
        {
            if (_dto.TriggerReferencePrice != value)
            {
                _dto.TriggerReferencePrice = value;
                if (!IsDirty) IsDirty = true;
            }
        }

    }

    public decimal? TriggerOffsetPrice
    {
        get => _dto.TriggerOffsetPrice;
        set
        {
            if (value != _dto.TriggerOffsetPrice)
            {
                _dto.TriggerOffsetPrice = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public decimal? TriggerOffsetPercentage
    {
        get => _dto.TriggerOffsetPercentage;
        set
        {
            if (value != _dto.TriggerOffsetPercentage)
            {
                _dto.TriggerOffsetPercentage = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    #endregion SWOrderDTO Properties

    /// <summary>
    /// Starts true, so every new instance reports dirty, including one that wraps an existing DTO.
    /// The property setters only ever set it to true, so clearing it is left to callers.
    /// </summary>
    public bool IsDirty { get; set; } = true;

    /// <summary>
    /// Computed on each read by SWPocoExtensions.IsActive over this order, and the setter discards
    /// assignments. The same check decides whether the OrderState setter stamps a completion time.
    /// </summary>
    public bool IsActive
    { 
        get => SWPocoExtensions.IsActive(this);
        set { } }

    /// <summary>
    /// Shows only the OrderState value, with no id or symbol, so two different orders in the same
    /// state produce the same text.
    /// </summary>
    public override string ToString() => $"{OrderState}";

    /// <summary>
    /// Builds a copy of the wrapped DTO with a with expression. IsActive, BuySell and OrderSide are
    /// overwritten with values computed now, and CurrencyConversions with this object's current
    /// value. Every other field is carried over as stored. Later setter calls write to _dto, not to
    /// the returned copy, and calling this does not reset IsDirty.
    /// </summary>
    public SWOrderDTO GetDTO() => _dto with
    {
        IsActive = IsActive,
        BuySell = this.GetBuySell(),
        OrderSide = this.GetOrderSide(),
        CurrencyConversions = CurrencyConversions
    };
}
