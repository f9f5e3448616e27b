/*
 * Describes a billing policy by id and text and decides, per OrderCreationSource, whether an order
 * is zero-rated.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.WebService.Billing;

public interface IBaseBillingPolicy
{
    public int BillingPolicyId { get; }
    public string BillingPolicyDescription { get; }

    public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource);
}
