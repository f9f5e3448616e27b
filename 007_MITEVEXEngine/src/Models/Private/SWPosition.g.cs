using MITEVEX.Models;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Models.Private
{
    /// <summary>
    /// This class is generated and is a wrapper to <see cref="SWPositionDTO">
    /// </summary>

    [GenerateUpdateMethod(typeof(SWPositionDTO))]
    public class SWPosition : CCUser, ISWPosition, ISWPositionAPI, IRequiredInstrumentPropertiesForSymbolDisplay, IGetDTO<SWPositionDTO>, IIsDirty
    {
        SWPositionDTO _dto;

        public bool IsDirty { get; set; } = true;

        public SWPosition(){ _dto = new(); }
        public SWPosition(SWPositionDTO dto)
        {
            _dto = dto;
        }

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

        public MITEVEX.WebService.Models.ExchangeName ExchangeName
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

        public MITEVEX.WebService.Models.ExchangeSite ExchangeSite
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

        public object Tag
        { 
            get => _dto.Tag;
            set
            { 
                if (_dto.Tag != value) _dto.Tag = value;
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

        public MITEVEX.WebService.Models.ExchangeInstrumentKind ExchangeInstrumentKind
        {
            get => _dto.ExchangeInstrumentKind;
            set
            {
                if (value != _dto.ExchangeInstrumentKind)
                {
                    _dto.ExchangeInstrumentKind = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public string SymbolExchange
        {
            get => _dto.SymbolExchange;
            set
            {
                if (value != _dto.SymbolExchange)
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

        public bool CanCloseAtMarket
        {
            get => _dto.CanCloseAtMarket;
            set
            {
                if (_dto.CanCloseAtMarket != value)
                {
                    _dto.CanCloseAtMarket = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }


        public decimal QuantityExchange
        { 
            get => _dto.QuantityExchange;
            set
            {
                if (_dto.QuantityExchange != value)
                {
                    _dto.QuantityExchange = value;
                    if (!IsDirty) IsDirty = true;
                    if (!IsDirtyForCurrencyConversion) IsDirtyForCurrencyConversion = true;
                }
            }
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

        public decimal EntryQuantityBaseCurrency
        {
            get => _dto.EntryQuantityBaseCurrency;
            set
            {
                if (_dto.EntryQuantityBaseCurrency != value)
                {
                    _dto.EntryQuantityBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal EntryQuantityQuoteCurrency
        {
            get => _dto.EntryQuantityQuoteCurrency;
            set
            {
                if (_dto.EntryQuantityQuoteCurrency != value)
                {
                    _dto.EntryQuantityQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? EntryQuantityInCurrentUserCurrency
        {
            get => _dto.EntryQuantityInCurrentUserCurrency;
            set
            {
                if (_dto.EntryQuantityInCurrentUserCurrency != value)
                {
                    _dto.EntryQuantityInCurrentUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? CurrentValueUserCurrency
        {
            get
            {
                if (!EntryQuantityInCurrentUserCurrency.HasValue || !UnrealisedPnLUserCurrency.HasValue) return null;
                return EntryQuantityInCurrentUserCurrency.Value + UnrealisedPnLUserCurrency.Value;
            }
            set
            {

            }
        }

        public string ExposureCurrency
        {
            get => _dto.ExposureCurrency;
            set
            {
                if (_dto.ExposureCurrency != value)
                {
                    _dto.ExposureCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? ExposureBaseCurrency
        {
            get => _dto.ExposureBaseCurrency;
            set
            {
                if (_dto.ExposureBaseCurrency != value)
                {
                    _dto.ExposureBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? ExposureQuoteCurrency
        {
            get => _dto.ExposureQuoteCurrency;
            set
            {
                if (_dto.ExposureQuoteCurrency != value)
                {
                    _dto.ExposureQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? ExposureUserCurrency
        {
            get => _dto.ExposureUserCurrency;
            set
            {
                if (_dto.ExposureUserCurrency != value)
                {
                    _dto.ExposureUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal Multiplier
        {
            get => _dto.Multiplier;
            set
            {
                if (_dto.Multiplier != value)
                {
                    _dto.Multiplier = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal Delta
        {
            get => _dto.Delta;
            set
            {
                if (_dto.Delta != value)
                {
                    _dto.Delta = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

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

        public MarginMode MarginMode
        {
            get => _dto.MarginMode;
            set
            {
                if (_dto.MarginMode != value)
                {
                    _dto.MarginMode = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public bool CanEditMarginMode
        {
            get => _dto.CanEditMarginMode;
            set
            {
                if (_dto.CanEditMarginMode != value)
                {
                    _dto.CanEditMarginMode = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? Leverage
        {
            get => _dto.Leverage;
            set
            {
                if (_dto.Leverage != value)
                {
                    _dto.Leverage = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }


        public bool CanEditLeverage
        {
            get => _dto.CanEditLeverage;
            set
            {
                if (_dto.CanEditLeverage != value)
                {
                    _dto.CanEditLeverage = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public bool CanAdjustMargin
        {
            get => _dto.CanAdjustMargin;
            set
            {
                if (_dto.CanAdjustMargin != value)
                {
                    _dto.CanAdjustMargin = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MaxMarginIncrease
        {
            get => _dto.MaxMarginIncrease;
            set
            {
                if (_dto.MaxMarginIncrease != value)
                {
                    _dto.MaxMarginIncrease = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MaxMarginDecrease
        {
            get => _dto.MaxMarginDecrease;
            set
            {
                if (_dto.MaxMarginDecrease != value)
                {
                    _dto.MaxMarginDecrease = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal EntryPriceQuoteCurrency
        {
            get => _dto.EntryPriceQuoteCurrency;
            set
            {
                if (_dto.EntryPriceQuoteCurrency != value)
                {
                    _dto.EntryPriceQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }
        
        public decimal? BreakEvenPriceQuoteCurrency
        {
            get => _dto.BreakEvenPriceQuoteCurrency;
            set
            {
                if (_dto.BreakEvenPriceQuoteCurrency != value)
                {
                    _dto.BreakEvenPriceQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarkPriceQuoteCurrency
        {
            get => _dto.MarkPriceQuoteCurrency;
            set
            {
                if (_dto.MarkPriceQuoteCurrency != value)
                {
                    _dto.MarkPriceQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? LastPriceQuoteCurrency
        {
            get => _dto.LastPriceQuoteCurrency;
            set
            {
                if (_dto.LastPriceQuoteCurrency != value)
                {
                    _dto.LastPriceQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? LiquidationPriceQuoteCurrency
        {
            get => _dto.LiquidationPriceQuoteCurrency;
            set
            {
                if (_dto.LiquidationPriceQuoteCurrency != value)
                {
                    _dto.LiquidationPriceQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? LiquidationPercentageFromMark
        {
            get => this.GetLiquidationPercentageFromMark();
            set { }
        }

        public decimal? UnrealisedPnLQuoteCurrency
        {
            get => _dto.UnrealisedPnLQuoteCurrency;
            set
            {
                if (_dto.UnrealisedPnLQuoteCurrency != value)
                {
                    _dto.UnrealisedPnLQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? UnrealisedPnLBaseCurrency
        {
            get => _dto.UnrealisedPnLBaseCurrency;
            set
            {
                if (_dto.UnrealisedPnLBaseCurrency != value)
                {
                    _dto.UnrealisedPnLBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? UnrealisedPnLUserCurrency
        {
            get => _dto.UnrealisedPnLUserCurrency;
            set
            {
                if (_dto.UnrealisedPnLUserCurrency != value)
                {
                    _dto.UnrealisedPnLUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? UnrealisedPnLSettlementCurrency
        {
            get => _dto.UnrealisedPnLSettlementCurrency;
            set
            {
                if (_dto.UnrealisedPnLSettlementCurrency != value)
                {
                    _dto.UnrealisedPnLSettlementCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? RealisedPnLQuoteCurrency
        {
            get => _dto.RealisedPnLQuoteCurrency;
            set
            {
                if (_dto.RealisedPnLQuoteCurrency != value)
                {
                    _dto.RealisedPnLQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? RealisedPnLBaseCurrency
        {
            get => _dto.RealisedPnLBaseCurrency;
            set
            {
                if (_dto.RealisedPnLBaseCurrency != value)
                {
                    _dto.RealisedPnLBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? RealisedPnLUserCurrency
        {
            get => _dto.RealisedPnLUserCurrency;
            set
            {
                if (_dto.RealisedPnLUserCurrency != value)
                {
                    _dto.RealisedPnLUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? RealisedPnLSettlementCurrency
        {
            get => _dto.RealisedPnLSettlementCurrency;
            set
            {
                if (_dto.RealisedPnLSettlementCurrency != value)
                {
                    _dto.RealisedPnLSettlementCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? TotalPnLQuoteCurrency
        {
            get => _dto.TotalPnLQuoteCurrency;
            set
            {
                if (_dto.TotalPnLQuoteCurrency != value)
                {
                    _dto.TotalPnLQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? TotalPnLBaseCurrency
        {
            get => _dto.TotalPnLBaseCurrency;
            set
            {
                if (_dto.TotalPnLBaseCurrency != value)
                {
                    _dto.TotalPnLBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? TotalPnLUserCurrency
        {
            get => _dto.TotalPnLUserCurrency;
            set
            {
                if (_dto.TotalPnLUserCurrency != value)
                {
                    _dto.TotalPnLUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? TotalPnLSettlementCurrency
        {
            get => _dto.TotalPnLSettlementCurrency;
            set
            {
                if (_dto.TotalPnLSettlementCurrency != value)
                {
                    _dto.TotalPnLSettlementCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginInitialQuoteCurrency
        {
            get => _dto.MarginInitialQuoteCurrency;
            set
            {
                if (_dto.MarginInitialQuoteCurrency != value)
                {
                    _dto.MarginInitialQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginInitialBaseCurrency
        {
            get => _dto.MarginInitialBaseCurrency;
            set
            {
                if (_dto.MarginInitialBaseCurrency != value)
                {
                    _dto.MarginInitialBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginInitialUserCurrency
        {
            get => _dto.MarginInitialUserCurrency;
            set
            {
                if (_dto.MarginInitialUserCurrency != value)
                {
                    _dto.MarginInitialUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginInitialSettlementCurrency
        {
            get => _dto.MarginInitialSettlementCurrency;
            set
            {
                if (_dto.MarginInitialSettlementCurrency != value)
                {
                    _dto.MarginInitialSettlementCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginMaintenanceQuoteCurrency
        {
            get => _dto.MarginMaintenanceQuoteCurrency;
            set
            {
                if (_dto.MarginMaintenanceQuoteCurrency != value)
                {
                    _dto.MarginMaintenanceQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginMaintenanceBaseCurrency
        {
            get => _dto.MarginMaintenanceBaseCurrency;
            set
            {
                if (_dto.MarginMaintenanceBaseCurrency != value)
                {
                    _dto.MarginMaintenanceBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginMaintenanceUserCurrency
        {
            get => _dto.MarginMaintenanceUserCurrency;
            set
            {
                if (_dto.MarginMaintenanceUserCurrency != value)
                {
                    _dto.MarginMaintenanceUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginMaintenanceSettlementCurrency
        {
            get => _dto.MarginMaintenanceSettlementCurrency;
            set
            {
                if (_dto.MarginMaintenanceSettlementCurrency != value)
                {
                    _dto.MarginMaintenanceSettlementCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginTotalQuoteCurrency
        {
            get => _dto.MarginTotalQuoteCurrency;
            set
            {
                if (_dto.MarginTotalQuoteCurrency != value)
                {
                    _dto.MarginTotalQuoteCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginTotalBaseCurrency
        {
            get => _dto.MarginTotalBaseCurrency;
            set
            {
                if (_dto.MarginTotalBaseCurrency != value)
                {
                    _dto.MarginTotalBaseCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginTotalUserCurrency
        {
            get => _dto.MarginTotalUserCurrency;
            set
            {
                if (_dto.MarginTotalUserCurrency != value)
                {
                    _dto.MarginTotalUserCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? MarginTotalSettlementCurrency
        {
            get => _dto.MarginTotalSettlementCurrency;
            set
            {
                if (_dto.MarginTotalSettlementCurrency != value)
                {
                    _dto.MarginTotalSettlementCurrency = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? InstrumentOpenInterest
        {
            get => _dto.InstrumentOpenInterest;
            set
            {
                if (_dto.InstrumentOpenInterest != value)
                {
                    _dto.InstrumentOpenInterest = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? PercentageOfOpenInterest
        {
            get
            {
                if (InstrumentOpenInterest == 0 || InstrumentOpenInterest == null) return null;
                decimal positionSize = Math.Abs(QuantityExchange);
                if (!InstrumentOpenInterest.HasValue) return null;
                return positionSize / InstrumentOpenInterest.Value;
            }
            set
            {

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


        public decimal? EntryPriceImpliedVolatility
        {
            get => _dto.EntryPriceImpliedVolatility;
            set
            {
                if (_dto.EntryPriceImpliedVolatility != value)
                {
                    _dto.EntryPriceImpliedVolatility = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? Gamma
        {
            get => _dto.Gamma;
            set
            {
                if (_dto.Gamma != value)
                {
                    _dto.Gamma = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? Theta
        {
            get => _dto.Theta;
            set
            {
                if (_dto.Theta != value)
                {
                    _dto.Theta = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? Vega
        {
            get => _dto.Vega;
            set
            {
                if (_dto.Vega != value)
                {
                    _dto.Vega = value;
                    if (!IsDirty) IsDirty = true;
                }
            }
        }

        public decimal? ROIExchange
        {
            get => this.GetExchangeROI();
            set { }
        }

        public decimal? ROMSW
        {
            get => this.GetSWROM();
            set { }
        }

        public decimal? AbsoluteEntryQuantityInCurrentUserCurrency
        {
            get => this.GetAbsoluteEntryQuantityInCurrentUserCurrency();
            set { }
        }

        public decimal? AbsoluteLiquidationPercentageFromMark
        {
            get => this.GetAbsoluteLiquidationPercentageFromMark();
            set { }
        }

        public decimal? RON
        {
            get => this.GetRON();
            set { }
        }

        public override string ToString()
        {
            return $"SymbolSW: {SymbolSW} QuantityExchange: {QuantityExchange.ToString()}";
        }

        /// <summary>
        /// Gets a DTO representing this model.
        /// </summary>
        public SWPositionDTO GetDTO()
        {
            //everything in this class is also in the dto, so we need to wipe out any issues there
            var dto = _dto with {};
            dto.CurrentValueUserCurrency = CurrentValueUserCurrency;
            dto.LiquidationPercentageFromMark = LiquidationPercentageFromMark;
            dto.ROIExchange = ROIExchange;
            dto.ROMSW = ROMSW;
            dto.AbsoluteEntryQuantityInCurrentUserCurrency = AbsoluteEntryQuantityInCurrentUserCurrency;
            dto.AbsoluteLiquidationPercentageFromMark = AbsoluteLiquidationPercentageFromMark;
            dto.RON = RON;
            dto.CurrencyConversions = CurrencyConversions;
            dto.PercentageOfOpenInterest = PercentageOfOpenInterest;
            return dto;

        }

        
        public void SetToZero()
        {
            QuantityExchange = 0;
            EntryQuantityBaseCurrency = 0;
            EntryQuantityQuoteCurrency = 0;
            EntryQuantityInCurrentUserCurrency = 0;
            CurrentValueUserCurrency = 0;
            ExposureBaseCurrency = 0;
            ExposureQuoteCurrency = 0;
            ExposureUserCurrency = 0;
            EntryPriceQuoteCurrency = 0;
            BreakEvenPriceQuoteCurrency = 0;
            MarkPriceQuoteCurrency = 0;
            LastPriceQuoteCurrency = 0;
            LiquidationPriceQuoteCurrency = 0;
            LiquidationPercentageFromMark = 0;
            UnrealisedPnLQuoteCurrency = 0;
            UnrealisedPnLBaseCurrency = 0;
            UnrealisedPnLUserCurrency = 0;
            UnrealisedPnLSettlementCurrency = 0;
            RealisedPnLQuoteCurrency = 0;
            RealisedPnLBaseCurrency = 0;
            RealisedPnLUserCurrency = 0;
            RealisedPnLSettlementCurrency = 0;
            TotalPnLQuoteCurrency = 0;
            TotalPnLBaseCurrency = 0;
            TotalPnLUserCurrency = 0;
            TotalPnLSettlementCurrency = 0;
            MarginInitialQuoteCurrency = 0;
            MarginInitialBaseCurrency = 0;
            MarginInitialUserCurrency = 0;
            MarginInitialSettlementCurrency = 0;
            MarginMaintenanceQuoteCurrency = 0;
            MarginMaintenanceBaseCurrency = 0;
            MarginMaintenanceUserCurrency = 0;
            MarginMaintenanceSettlementCurrency = 0;
            MarginTotalQuoteCurrency = 0;
            MarginTotalBaseCurrency = 0;
            MarginTotalUserCurrency = 0;
            MarginTotalSettlementCurrency = 0;
        }
    }
}
