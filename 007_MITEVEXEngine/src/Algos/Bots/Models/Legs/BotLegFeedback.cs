/*
 * Holds one bot leg's running feedback in a BotLegFeedbackDTO: filled quantities, average prices,
 * net position, RPnL and UPnL figures, fees and available balance. Every setter compares the new
 * value with the stored one and raises IsDirty only on a real change, so writing the same figure
 * again leaves the flag alone. Setters never refresh UpdatedDateTimeUTC; callers stamp it through
 * UpdateFeedbackDateTimeUTC. GetDTO returns a copy with its own AvailableBalance, and derived
 * classes may override it.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Bots.Models.Legs
{
    // Don't declare as abstract - must be able to newly construct from the generic base class
    public class BotLegFeedback : IBotLegFeedback
    {
        /// <summary>
        /// Protected so derived classes can reach them; writing _dto fields directly skips the
        /// change check and leaves IsDirty as it was.
        /// </summary>
        protected IClock _clock;
        protected BotLegFeedbackDTO _dto;

        /// <summary>
        /// Creates the DTO and takes the clock before UpdateFeedbackDateTimeUTC runs, since that
        /// call reads both. A new object therefore carries the clock's time and is dirty unless
        /// that time equals the DTO's default.
        /// </summary>
        public BotLegFeedback(IClock clock)
        {
            _dto = new BotLegFeedbackDTO();
            _clock = clock;

            UpdateFeedbackDateTimeUTC();
        }

        /// <summary>
        /// Starts false; setters here only raise it, and only code in the same assembly can clear
        /// it.
        /// </summary>
        public bool IsDirty { get; internal set; }

        /// <summary>
        /// Changing any other property here does not move this timestamp. It only shows when
        /// UpdateFeedbackDateTimeUTC or a direct assignment last ran.
        /// </summary>
        public DateTime UpdatedDateTimeUTC
        {
            get { return _dto.UpdatedDateTimeUTC; }
            set
            {
                if (_dto.UpdatedDateTimeUTC != value)
                {
                    _dto.UpdatedDateTimeUTC = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Not set by the constructor, so it holds the DTO's default until assigned.
        /// </summary>
        public Guid BotLegGuid
        {
            get { return _dto.BotLegGuid; }
            set
            {
                if (_dto.BotLegGuid != value)
                {
                    _dto.BotLegGuid = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Each quantity, price and flag below is stored independently. For example, raising
        /// FilledQuantityBuysUserCurrency from 0 to 5 marks the object dirty but leaves
        /// BuyQuantityRemainingUserCurrency and the default-currency figures untouched.
        /// </summary>
        public decimal FilledQuantityBuysUserCurrency
        {
            get { return _dto.FilledQuantityBuysUserCurrency; }
            set
            {
                if (_dto.FilledQuantityBuysUserCurrency != value)
                {
                    _dto.FilledQuantityBuysUserCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal FilledQuantitySellsUserCurrency
        {
            get { return _dto.FilledQuantitySellsUserCurrency; }
            set
            {
                if (_dto.FilledQuantitySellsUserCurrency != value)
                {
                    _dto.FilledQuantitySellsUserCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal FilledQuantityBuysDefaultCurrency
        {
            get { return _dto.FilledQuantityBuysDefaultCurrency; }
            set
            {
                if (_dto.FilledQuantityBuysDefaultCurrency != value)
                {
                    _dto.FilledQuantityBuysDefaultCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal FilledQuantitySellsDefaultCurrency
        {
            get { return _dto.FilledQuantitySellsDefaultCurrency; }
            set
            {
                if (_dto.FilledQuantitySellsDefaultCurrency != value)
                {
                    _dto.FilledQuantitySellsDefaultCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Stored as given; nothing here averages fills, so callers keep it consistent with the
        /// filled quantities.
        /// </summary>
        public decimal AverageBuyPriceQuote
        {
            get { return _dto.AverageBuyPriceQuote; }
            set
            {
                if (_dto.AverageBuyPriceQuote != value)
                {
                    _dto.AverageBuyPriceQuote = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal AverageSellPriceQuote
        {
            get { return _dto.AverageSellPriceQuote; }
            set
            {
                if (_dto.AverageSellPriceQuote != value)
                {
                    _dto.AverageSellPriceQuote = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// These flags change independently of the remaining quantities; reaching zero remaining
        /// does not set them here.
        /// </summary>
        public bool IsFinishedBuying
        {
            get { return _dto.IsFinishedBuying; }
            set
            {
                if (_dto.IsFinishedBuying != value)
                {
                    _dto.IsFinishedBuying = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public bool IsFinishedSelling
        {
            get { return _dto.IsFinishedSelling; }
            set
            {
                if (_dto.IsFinishedSelling != value)
                {
                    _dto.IsFinishedSelling = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// No lower bound is enforced, so a negative remaining quantity is stored as is.
        /// </summary>
        public decimal BuyQuantityRemainingUserCurrency
        {
            get { return _dto.BuyQuantityRemainingUserCurrency; }
            set
            {
                if (_dto.BuyQuantityRemainingUserCurrency != value)
                {
                    _dto.BuyQuantityRemainingUserCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal SellQuantityRemainingUserCurrency
        {
            get { return _dto.SellQuantityRemainingUserCurrency; }
            set
            {
                if (_dto.SellQuantityRemainingUserCurrency != value)
                {
                    _dto.SellQuantityRemainingUserCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Position size and entry price are separate inputs; setting one does not recompute the
        /// other.
        /// </summary>
        public decimal NetPositionSizeDefaultCurrency
        {
            get { return _dto.NetPositionSizeDefaultCurrency; }
            set
            {
                if (_dto.NetPositionSizeDefaultCurrency != value)
                {
                    _dto.NetPositionSizeDefaultCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal NetPositionAverageEntryPrice
        {
            get { return _dto.NetPositionAverageEntryPrice; }
            set
            {
                if (_dto.NetPositionAverageEntryPrice != value)
                {
                    _dto.NetPositionAverageEntryPrice = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal RPnLQuoteGrossOfFees
        {
            get { return _dto.RPnLQuoteGrossOfFees; }
            set
            {
                if (_dto.RPnLQuoteGrossOfFees != value)
                {
                    _dto.RPnLQuoteGrossOfFees = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Nullable decimals compare with lifted !=. Null to null counts as no change, while null
        /// to 0 does, so clearing a figure or setting it for the first time marks the object dirty.
        /// </summary>
        public decimal? RPnLUserCurrencyGrossOfFees
        {
            get { return _dto.RPnLUserCurrencyGrossOfFees; }
            set
            {
                if (_dto.RPnLUserCurrencyGrossOfFees != value)
                {
                    _dto.RPnLUserCurrencyGrossOfFees = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Kept alongside UPnLQuoteCurrencyGrossOfFees as a separate value; neither is derived from
        /// the other here.
        /// </summary>
        public decimal? UPnLQuoteCurrencyGrossOfFeesFromPosition
        {
            get { return _dto.UPnLQuoteCurrencyGrossOfFeesFromPosition; }
            set
            {
                if (_dto.UPnLQuoteCurrencyGrossOfFeesFromPosition != value)
                {
                    _dto.UPnLQuoteCurrencyGrossOfFeesFromPosition = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Strings compare by content, so assigning an equal string held in a different instance
        /// leaves IsDirty untouched.
        /// </summary>
        public string? PriceUsedForUPnLSource
        {
            get { return _dto.PriceUsedForUPnLSource; }
            set
            {
                if (_dto.PriceUsedForUPnLSource != value)
                {
                    _dto.PriceUsedForUPnLSource = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// No link to PriceUsedForUPnLSource is kept; either may be set without the other.
        /// </summary>
        public decimal? PriceUsedForUPnL
        {
            get { return _dto.PriceUsedForUPnL; }
            set
            {
                if (_dto.PriceUsedForUPnL != value)
                {
                    _dto.PriceUsedForUPnL = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal? UPnLQuoteCurrencyGrossOfFees
        {
            get { return _dto.UPnLQuoteCurrencyGrossOfFees; }
            set
            {
                if (_dto.UPnLQuoteCurrencyGrossOfFees != value)
                {
                    _dto.UPnLQuoteCurrencyGrossOfFees = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal? UPnLUserCurrencyGrossOfFees
        {
            get { return _dto.UPnLUserCurrencyGrossOfFees; }
            set
            {
                if (_dto.UPnLUserCurrencyGrossOfFees != value)
                {
                    _dto.UPnLUserCurrencyGrossOfFees = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        public decimal? ExchangeFeesPaidInUserCurrency
        {
            get { return _dto.ExchangeFeesPaidInUserCurrency; }
            set
            {
                if (_dto.ExchangeFeesPaidInUserCurrency != value)
                {
                    _dto.ExchangeFeesPaidInUserCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Not converted from ExchangeFeesPaidInUserCurrency here; both are stored as supplied.
        /// </summary>
        public decimal? ExchangeFeesPaidInBasisPoints
        {
            get { return _dto.ExchangeFeesPaidInBasisPoints; }
            set
            {
                if (_dto.ExchangeFeesPaidInBasisPoints != value)
                {
                    _dto.ExchangeFeesPaidInBasisPoints = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// No range check; any decimal, or null, is accepted.
        /// </summary>
        public decimal? MakerPercentage
        {
            get { return _dto.MakerPercentage; }
            set
            {
                if (_dto.MakerPercentage != value)
                {
                    _dto.MakerPercentage = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Unlike most PnL fields here it is not nullable, so a missing value cannot be expressed
        /// and must be written as a number.
        /// </summary>
        public decimal ProfitUserCurrency
        {
            get { return _dto.ProfitUserCurrency; }
            set
            {
                if (_dto.ProfitUserCurrency != value)
                {
                    _dto.ProfitUserCurrency = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// AvailableBalanceDTO supports with expressions, so it is a record and != compares member
        /// values. An equal-valued new instance does not mark the object dirty.
        /// </summary>
        public AvailableBalanceDTO AvailableBalance
        {
            get { return _dto.AvailableBalance; }
            set
            {
                if (_dto.AvailableBalance != value)
                {
                    _dto.AvailableBalance = value;

                    if (!IsDirty)
                        IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Stamps UpdatedDateTimeUTC through its setter, so the flag is raised only when the clock
        /// reading differs from the stored time.
        /// </summary>
        internal void UpdateFeedbackDateTimeUTC() => UpdatedDateTimeUTC = _clock.UTCNow;

        /// <summary>
        /// Copies the DTO and then its AvailableBalance, so a caller changing the returned balance
        /// does not alter this leg; other reference members stay shared. A null AvailableBalance
        /// reference makes the inner with expression throw. Virtual so derived feedback types can
        /// return their own copy.
        /// </summary>
        public virtual BotLegFeedbackDTO GetDTO() => _dto with
        {
            AvailableBalance = AvailableBalance with { }
        };
    }
}
