/*
 * Holds an immutable result of applying credits to an order; the constructor derives both credit
 * amounts from one signed input.
 */
namespace MITEVEX.Engine.Billing
{
    public readonly struct BillingCreditsToApplyToOrder
    {
        public bool ZeroRated { get; }
        public long CreditsUsed { get; }
        public long CreditValue { get; }
        public decimal RateUsed { get; }
        public string ZeroRateReason { get; }

        public BillingCreditsToApplyToOrder(bool zeroRated, long creditValue, decimal rate, string zeroRateReason)
        {
            ZeroRated = zeroRated;
            // Zero-rated orders use no credits; otherwise the signed value is kept, e.g. -40 gives
            // CreditsUsed -40 and CreditValue 40.
            CreditsUsed = zeroRated ? 0 : creditValue;
            CreditValue = Math.Abs(creditValue);
            RateUsed = rate;
            ZeroRateReason = zeroRateReason;
        }
    }
}
