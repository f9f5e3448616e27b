using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Billing
{
    /// <summary>
    /// An order as the billing service knows it, keyed by SWOrderCashierUniqueID.
    /// </summary>
    public class BillingOrderBase
    {
        public string SWOrderCashierUniqueID { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        public ExchangeSite Site { get; set; }
        public string ExchangeOrderId { get; set; }
    }

    /// <summary>
    /// A placed order, logged in bulk by the Cashier.
    /// </summary>
    public class BillingNewOrder : BillingOrderBase
    {
        public DateTime DatePlaced { get; set; }
        public string UserId { get; set; }
        public OrderTypeForBilling OrderTypeForBilling { get; set; }
        public OrderCreationSource OrderSource { get; set; }
        public decimal? BuilderFeeAppliedInBps { get; set; }
    }

    /// <summary>
    /// A finished order sent for completion, with its notional value in USD as Credits.
    /// </summary>
    public class CompletedOrder : BillingOrderBase
    {
        public DateTime DateCompleted { get; set; }
        public bool OrderHadFills { get; set; }
        public long? Credits { get; set; }
        public decimal? ConversionRate { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
