using MITEVEX.Models.EngineModels;

namespace MITEVEX.Utilities
{
    /// <summary>
    /// Outcome of checking a trade quantity. Value, Status and Feedback are fixed at construction,
    /// while SuppliedCurrency and Path stay settable.
    /// </summary>
    public class SWTradeQtyDetail
    {
        /// <summary>
        /// The value supplied, can be usd, usdt or crypto amount.
        /// </summary>
        public decimal? Value { get; private set; }
        /// <summary>
        /// Currency Supplied
        /// </summary>
        public CurrencyType SuppliedCurrency { get; set; }

        /// <summary>
        /// State of the validation.
        /// </summary>
        public SWTradeQtyStatus Status { get; private set; }

        /// <summary>
        /// User friendly feedback about the value supplied. That is valid or not? If not why?
        /// </summary>
        public string Feedback { get; private set; } = "";

        public string Path { get; set; } = "";

        public SWTradeQtyDetail(SWTradeQtyStatus status, decimal? value, string feedback = "")
        {
            Status = status;
            Value = value;
            Feedback = feedback;
        }

        /// <summary>
        /// Starts with status None, no value and empty feedback.
        /// </summary>
        public SWTradeQtyDetail() : this(SWTradeQtyStatus.None, null, "")
        {
        }
    }

    /// <summary>
    /// Holds the buy and sell fill estimates shown before a trade, together with the quantity and
    /// its share of 24-hour volume.
    /// </summary>
    public class SWPreTradeMetrics
    {

        public EstimatedMarketFill EstimatedMarketFillBuy { get; private set; } = new EstimatedMarketFill();
        public EstimatedMarketFill EstimatedMarketFillSell { get; private set; } = new EstimatedMarketFill();

        /// <summary>
        /// Quantity that the user is planning to trade
        /// </summary>
        public decimal? QuantityToTrade { get; private set; }
        /// <summary>
        /// Percentage of the whole 24-hour volume of the asset in question.
        /// </summary>
        public decimal? PercentageOf24HrVol { get; private set; }

        /// <summary>
        /// Copies each field that differs and returns true if any did, so callers can skip a
        /// refresh when nothing changed. The existing fill objects are updated in place, so
        /// references already handed out see the new values. Both estimates must be non-null.
        /// </summary>
        public bool Update(EstimatedMarketFill buyEstimate, EstimatedMarketFill sellEstimate, decimal? qtyToTrade, decimal? pov)
        {
            var hasChanged = false;

            // set estimated buy side fill
            if (EstimatedMarketFillBuy.AveragePrice != buyEstimate.AveragePrice)
            {
                EstimatedMarketFillBuy.AveragePrice = buyEstimate.AveragePrice;
                hasChanged = true;
            }

            if (EstimatedMarketFillBuy.FilledSize != buyEstimate.FilledSize)
            {
                EstimatedMarketFillBuy.FilledSize = buyEstimate.FilledSize;
                hasChanged = true;
            }

            if (EstimatedMarketFillBuy.Slippage != buyEstimate.Slippage)
            {
                EstimatedMarketFillBuy.Slippage = buyEstimate.Slippage;
                hasChanged = true;
            }

            // set estimated sell fill
            if (EstimatedMarketFillSell.AveragePrice != sellEstimate.AveragePrice)
            {
                EstimatedMarketFillSell.AveragePrice = sellEstimate.AveragePrice;
                hasChanged = true;
            }

            if (EstimatedMarketFillSell.FilledSize != sellEstimate.FilledSize)
            {
                EstimatedMarketFillSell.FilledSize = sellEstimate.FilledSize;
                hasChanged = true;
            }

            if (EstimatedMarketFillSell.Slippage != sellEstimate.Slippage)
            {
                EstimatedMarketFillSell.Slippage = sellEstimate.Slippage;
                hasChanged = true;
            }

            if (QuantityToTrade != qtyToTrade)
            {
                QuantityToTrade = qtyToTrade;
                hasChanged = true;
            }

            if (PercentageOf24HrVol != pov)
            {
                PercentageOf24HrVol = pov;
                hasChanged = true;
            }

            return hasChanged;
        }
    }
}
