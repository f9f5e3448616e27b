/*
 * Wraps an instrument definition DTO in a mutable object whose properties read and write the DTO's
 * fields directly and track whether anything has changed. Every setter compares the incoming value
 * with the stored one and, only on a difference, writes it and raises IsDirty. IsDirty starts true
 * and nothing in the class clears it, so a consumer must reset it to false after handling the
 * instance for later changes to show up. GetDTO hands out a copy of the backing DTO, so callers
 * can read a snapshot without holding the live state.
 */
using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Models.Public
{
    /// <summary>
    /// The class implements the instrument contract, DTO retrieval, the symbol-display property set
    /// and the dirty flag over one backing DTO. Apart from the two constructors and GetDTO, its
    /// members are pass-through properties that all follow the same compare, write, mark-dirty
    /// pattern.
    /// </summary>
    [GenerateUpdateMethod(typeof(ISWInstrument))]
    public class SWInstrument :
        ISWInstrument,
        IGetDTO<SWInstrumentDTO>,
        IRequiredInstrumentPropertiesForSymbolDisplay,
        IIsDirty
    {
        /// <summary>
        /// Holds all of the instrument's state; no property keeps its own field. It is protected,
        /// so a derived class can write to it directly, but such writes skip the comparison and
        /// leave IsDirty unchanged.
        /// </summary>
        protected SWInstrumentDTO _dto;

        /// <summary>
        /// Starts true, so a fresh instance counts as changed whether it was built empty or from an
        /// existing DTO. Setters only ever set it to true; clearing it is left to the consumer.
        /// </summary>
        public bool IsDirty { get; set; } = true;

        /// <summary>
        /// Starts from a default DTO, so every property reads that DTO's default values until set.
        /// </summary>
        public SWInstrument()
        {
            _dto = new SWInstrumentDTO();
        }

        /// <summary>
        /// Keeps the given DTO as the backing state without checking it; a null argument makes
        /// every later getter and setter throw NullReferenceException.
        /// </summary>
        public SWInstrument(SWInstrumentDTO dto)
        {
            _dto = dto;
        }


        /// <summary>
        /// A stored integer read from and written to the DTO like any other field; it is not
        /// computed from the other properties, so changing them leaves it as it was.
        /// </summary>
        public int HashCode
        {
            get => _dto.HashCode;
            set
            {
                // The write happens only when the value really differs, so assigning the current
                // value again keeps a cleared flag cleared. Example: with IsDirty false and
                // HashCode 5, setting 5 leaves IsDirty false, while setting 6 stores 6 and makes
                // IsDirty true.
                if (_dto.HashCode != value)
                {
                    _dto.HashCode = value;
                    // The check only skips a redundant write; assigning true unconditionally would
                    // give the same result.
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }



        /// <summary>
        /// Plain integer identifier; any value, including zero or negative, is stored without
        /// validation.
        /// </summary>
        public int BobId
        {
            get => _dto.BobId;
            set
            {
                if (_dto.BobId != value)
                {
                    _dto.BobId = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.WebService.Models.ExchangeName ExchangeName
        {
            get => _dto.ExchangeName;
            set
            {
                // Enum values are compared by their underlying number, so only a different member
                // (or a different cast number) counts as a change.
                if (_dto.ExchangeName != value)
                {
                    _dto.ExchangeName = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.WebService.Models.ExchangeSite ExchangeSite
        {
            get => _dto.ExchangeSite;
            set
            {
                if (_dto.ExchangeSite != value)
                {
                    _dto.ExchangeSite = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public string SymbolExchange
        {
            get => _dto.SymbolExchange;
            set
            {
                // String inequality is ordinal and case-sensitive, so "abc" replaced by "ABC"
                // marks the instance dirty, and null and the empty string count as different
                // values.
                if (_dto.SymbolExchange != value)
                {
                    _dto.SymbolExchange = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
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
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Stored separately from SymbolExchange and SymbolSW; changing one symbol field never
        /// updates the others.
        /// </summary>
        public string ExchangeTradingView
        {
            get => _dto.ExchangeTradingView;
            set
            {
                if (_dto.ExchangeTradingView != value)
                {
                    _dto.ExchangeTradingView = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public string SymbolTradingView
        {
            get => _dto.SymbolTradingView;
            set
            {
                if (_dto.SymbolTradingView != value)
                {
                    _dto.SymbolTradingView = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Two kind fields are kept side by side, one typed from the web-service models and one
        /// from the engine models; each is set and compared on its own, and nothing here keeps them
        /// consistent.
        /// </summary>
        public MITEVEX.WebService.Models.ExchangeInstrumentKind ExchangeInstrumentKind
        {
            get => _dto.ExchangeInstrumentKind;
            set
            {
                if (_dto.ExchangeInstrumentKind != value)
                {
                    _dto.ExchangeInstrumentKind = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.Models.EngineModels.InstrumentKind InstrumentKind
        {
            get => _dto.InstrumentKind;
            set
            {
                if (_dto.InstrumentKind != value)
                {
                    _dto.InstrumentKind = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// The currency properties are free-form strings compared ordinally; no format or code
        /// check is applied before storing.
        /// </summary>
        public string BaseCurrency
        {
            get => _dto.BaseCurrency;
            set
            {
                if (_dto.BaseCurrency != value)
                {
                    _dto.BaseCurrency = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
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
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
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
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Boolean flags only change when the new value is the opposite of the stored one, so
        /// repeated assignments of the same flag never mark the instance dirty.
        /// </summary>
        public bool SWInstrumentTradeable
        {
            get => _dto.SWInstrumentTradeable;
            set
            {
                if (_dto.SWInstrumentTradeable != value)
                {
                    _dto.SWInstrumentTradeable = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool DerivativeUnderlyingForCurrencyConversion
        {
            get => _dto.DerivativeUnderlyingForCurrencyConversion;
            set
            {
                if (_dto.DerivativeUnderlyingForCurrencyConversion != value)
                {
                    _dto.DerivativeUnderlyingForCurrencyConversion = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.Models.EngineModels.FuturePeriodicity FuturePeriodicity
        {
            get => _dto.FuturePeriodicity;
            set
            {
                if (_dto.FuturePeriodicity != value)
                {
                    _dto.FuturePeriodicity = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Optional expiry; null and a date differ, and two nulls are equal.
        /// </summary>
        public DateTime? ExpiryDateTime
        {
            get => _dto.ExpiryDateTime;
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind is treated as no change and the stored Kind stays
                // as it was.
                if (_dto.ExpiryDateTime != value)
                {
                    _dto.ExpiryDateTime = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Optional decimal; null counts as a distinct value from any number, including zero.
        /// </summary>
        public decimal? Multiplier
        {
            get => _dto.Multiplier;
            set
            {
                // Decimal equality ignores scale, so replacing 1.0 with 1.00 is not a change and
                // the stored value keeps its original scale.
                if (_dto.Multiplier != value)
                {
                    _dto.Multiplier = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Currency-type enum paired with Multiplier; the two are set independently and no rule
        /// here ties them together.
        /// </summary>
        public MITEVEX.Models.EngineModels.CurrencyType MultiplierCurrencyType
        {
            get => _dto.MultiplierCurrencyType;
            set
            {
                if (_dto.MultiplierCurrencyType != value)
                {
                    _dto.MultiplierCurrencyType = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Optional decimal; zero and negative intervals are stored as given.
        /// </summary>
        public decimal? FundingIntervalInMinutes
        {
            get => _dto.FundingIntervalInMinutes;
            set
            {
                if (_dto.FundingIntervalInMinutes != value)
                {
                    _dto.FundingIntervalInMinutes = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.Models.EngineModels.OptionKind OptionKind
        {
            get => _dto.OptionKind;
            set
            {
                if (_dto.OptionKind != value)
                {
                    _dto.OptionKind = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Optional strike; stored regardless of which OptionKind is set.
        /// </summary>
        public decimal? StrikePrice
        {
            get => _dto.StrikePrice;
            set
            {
                if (_dto.StrikePrice != value)
                {
                    _dto.StrikePrice = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.Models.EngineModels.CurrencyType ExposureCurrencyType
        {
            get => _dto.ExposureCurrencyType;
            set
            {
                if (_dto.ExposureCurrencyType != value)
                {
                    _dto.ExposureCurrencyType = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public MITEVEX.Models.EngineModels.CurrencyType DefaultQuantityCurrencyType
        {
            get => _dto.DefaultQuantityCurrencyType;
            set
            {
                if (_dto.DefaultQuantityCurrencyType != value)
                {
                    _dto.DefaultQuantityCurrencyType = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// The quantity and value limits below are independent optional decimals; the setters
        /// perform no cross-field checks, so for example MinQuantity may be stored above
        /// MaxQuantityLimit.
        /// </summary>
        public decimal? MinQuantity
        {
            get => _dto.MinQuantity;
            set
            {
                if (_dto.MinQuantity != value)
                {
                    _dto.MinQuantity = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MaxQuantityLimit
        {
            get => _dto.MaxQuantityLimit;
            set
            {
                if (_dto.MaxQuantityLimit != value)
                {
                    _dto.MaxQuantityLimit = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MaxQuantityMarket
        {
            get => _dto.MaxQuantityMarket;
            set
            {
                if (_dto.MaxQuantityMarket != value)
                {
                    _dto.MaxQuantityMarket = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MaxValueLimit
        {
            get => _dto.MaxValueLimit;
            set
            {
                if (_dto.MaxValueLimit != value)
                {
                    _dto.MaxValueLimit = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MaxValueMarket
        {
            get => _dto.MaxValueMarket;
            set
            {
                if (_dto.MaxValueMarket != value)
                {
                    _dto.MaxValueMarket = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Currency string for the maximum-value limits, stored separately from MinValueCurrency.
        /// </summary>
        public string MaxValueCurrency
        {
            get => _dto.MaxValueCurrency;
            set
            {
                if (_dto.MaxValueCurrency != value)
                {
                    _dto.MaxValueCurrency = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Step sizes are stored as given, including zero, negative or null; nothing here rounds
        /// other values to them.
        /// </summary>
        public decimal? QuantityStepSize
        {
            get => _dto.QuantityStepSize;
            set
            {
                if (_dto.QuantityStepSize != value)
                {
                    _dto.QuantityStepSize = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? ValueStepSize
        {
            get => _dto.ValueStepSize;
            set
            {
                if (_dto.ValueStepSize != value)
                {
                    _dto.ValueStepSize = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MarginAdjustmentIncrementSize
        {
            get => _dto.MarginAdjustmentIncrementSize;
            set
            {
                if (_dto.MarginAdjustmentIncrementSize != value)
                {
                    _dto.MarginAdjustmentIncrementSize = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? PriceStepSize
        {
            get => _dto.PriceStepSize;
            set
            {
                if (_dto.PriceStepSize != value)
                {
                    _dto.PriceStepSize = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// The four bid and ask limit multipliers are separate optional decimals; each setter
        /// updates only its own field.
        /// </summary>
        public decimal? BidPriceLimitMultiplierUp
        {
            get => _dto.BidPriceLimitMultiplierUp;
            set
            {
                if (_dto.BidPriceLimitMultiplierUp != value)
                {
                    _dto.BidPriceLimitMultiplierUp = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? BidPriceLimitMultiplierDown
        {
            get => _dto.BidPriceLimitMultiplierDown;
            set
            {
                if (_dto.BidPriceLimitMultiplierDown != value)
                {
                    _dto.BidPriceLimitMultiplierDown = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? AskPriceLimitMultiplierUp
        {
            get => _dto.AskPriceLimitMultiplierUp;
            set
            {
                if (_dto.AskPriceLimitMultiplierUp != value)
                {
                    _dto.AskPriceLimitMultiplierUp = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? AskPriceLimitMultiplierDown
        {
            get => _dto.AskPriceLimitMultiplierDown;
            set
            {
                if (_dto.AskPriceLimitMultiplierDown != value)
                {
                    _dto.AskPriceLimitMultiplierDown = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public decimal? MinValue
        {
            get => _dto.MinValue;
            set
            {
                if (_dto.MinValue != value)
                {
                    _dto.MinValue = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Currency string for MinValue, compared ordinally like the other strings.
        /// </summary>
        public string MinValueCurrency
        {
            get => _dto.MinValueCurrency;
            set
            {
                if (_dto.MinValueCurrency != value)
                {
                    _dto.MinValueCurrency = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// The getter returns the DTO's live list, so adding or removing items on it changes the
        /// instance without raising IsDirty; only assigning a new list goes through the comparison.
        /// </summary>
        public List<MITEVEX.Models.EngineModels.TimeInForce> SupportedTimeInForce
        {
            get => _dto.SupportedTimeInForce;
            set
            {
                // SequenceEqual compares element by element in order, so a list with the same
                // items in another order, such as [A, B] against [B, A], counts as a change. Both
                // the stored list and the new value must be non-null, because SequenceEqual throws
                // ArgumentNullException on a null argument.
                if (_dto.SupportedTimeInForce.SequenceEqual(value) == false)
                {
                    // Only a list with different contents replaces the stored reference; an equal
                    // list leaves the old list object in place.
                    _dto.SupportedTimeInForce = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool PostOnlySupported
        {
            get => _dto.PostOnlySupported;
            set
            {
                if (_dto.PostOnlySupported != value)
                {
                    _dto.PostOnlySupported = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool MarketOrdersSupported
        {
            get => _dto.MarketOrdersSupported;
            set
            {
                if (_dto.MarketOrdersSupported != value)
                {
                    _dto.MarketOrdersSupported = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool CanDoNativeAmendOrder
        {
            get => _dto.CanDoNativeAmendOrder;
            set
            {
                if (_dto.CanDoNativeAmendOrder != value)
                {
                    _dto.CanDoNativeAmendOrder = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool CanCancelAdvancedOrder
        {
            get => _dto.CanCancelAdvancedOrder;
            set
            {
                if (_dto.CanCancelAdvancedOrder != value)
                {
                    _dto.CanCancelAdvancedOrder = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool MarginModeRequired
        {
            get => _dto.MarginModeRequired;
            set
            {
                if (_dto.MarginModeRequired != value)
                {
                    _dto.MarginModeRequired = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Boolean capability flags such as this one follow the same pattern: stored in the DTO and
        /// marked dirty only on a real change.
        /// </summary>
        public bool NotifyBBOFromOrderBook
        {
            get => _dto.NotifyBBOFromOrderBook;
            set
            {
                if (_dto.NotifyBBOFromOrderBook != value)
                {
                    _dto.NotifyBBOFromOrderBook = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool ExecutedQuantityMayDifferFromSubmittedQuantityBuy
        {
            get => _dto.ExecutedQuantityMayDifferFromSubmittedQuantityBuy;
            set
            {
                if (_dto.ExecutedQuantityMayDifferFromSubmittedQuantityBuy != value)
                {
                    _dto.ExecutedQuantityMayDifferFromSubmittedQuantityBuy = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool ExecutedQuantityMayDifferFromSubmittedQuantitySell
        {
            get => _dto.ExecutedQuantityMayDifferFromSubmittedQuantitySell;
            set
            {
                if (_dto.ExecutedQuantityMayDifferFromSubmittedQuantitySell != value)
                {
                    _dto.ExecutedQuantityMayDifferFromSubmittedQuantitySell = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Same rules as SupportedTimeInForce: order-sensitive comparison, non-null lists required,
        /// and in-place edits through the getter bypass the dirty flag.
        /// </summary>
        public List<MITEVEX.Models.EngineModels.TimeInForce> ReduceOnlyTIFSupported
        {
            get => _dto.ReduceOnlyTIFSupported;
            set
            {
                if (_dto.ReduceOnlyTIFSupported.SequenceEqual(value) == false)
                {
                    _dto.ReduceOnlyTIFSupported = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public bool ReduceOnlyMarketSupported
        {
            get => _dto.ReduceOnlyMarketSupported;
            set
            {
                if (_dto.ReduceOnlyMarketSupported != value)
                {
                    _dto.ReduceOnlyMarketSupported = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Display currencies are stored apart from BaseCurrency and QuoteCurrency; setting one
        /// pair does not copy into the other.
        /// </summary>
        public string SWDisplayBaseCurrency
        {
            get => _dto.SWDisplayBaseCurrency;
            set
            {
                if (_dto.SWDisplayBaseCurrency != value)
                {
                    _dto.SWDisplayBaseCurrency = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        public string SWDisplayQuoteCurrency
        {
            get => _dto.SWDisplayQuoteCurrency;
            set
            {
                if (_dto.SWDisplayQuoteCurrency != value)
                {
                    _dto.SWDisplayQuoteCurrency = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// Nullable int compared with lifted equality, so null against 0 counts as a change.
        /// </summary>
        public int? SWDisplayMultiplier
        {
            get => _dto.SWDisplayMultiplier;
            set
            {
                if (_dto.SWDisplayMultiplier != value)
                {
                    _dto.SWDisplayMultiplier = value;
                    if (IsDirty == false)
                    {
                        IsDirty = true;
                    }
                }
            }
        }


        /// <summary>
        /// The with-expression returns a copy of the DTO, so reassigning properties on the result
        /// does not affect this instance. The copy is shallow: both list properties still point to
        /// the same List objects, so editing their items changes this instance too. IsDirty is left
        /// untouched.
        /// </summary>
        public SWInstrumentDTO GetDTO() => _dto with { };
    }
}
