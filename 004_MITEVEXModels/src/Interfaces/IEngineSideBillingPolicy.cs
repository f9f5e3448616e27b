using MITEVEX.WebService.Billing;
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;

/// <summary>
/// Adds the engine's gate on order placement to IBaseBillingPolicy.
/// </summary>
public interface IEngineSideBillingPolicy: IBaseBillingPolicy
{
    /// <summary>
    /// Cached from deposits made previously. Once the user has run 
    /// out of credits, using this for billing purposes cannot be guaranteed
    /// for the period when the exchange has stopped trading and we are presenting
    /// this messages which is based on what would be in credit but has been
    /// transferred to withdrawn tally. Assume there is no available credit
    /// until we hear back from the Billing API as doing so hinders trading
    /// experience at times when BIlling API isn't available even though
    /// user has credit.
    /// </summary>
    bool PreferCreditBilling { get; }
    /// <summary>
    /// Decided per exchange, site and order creation source, so each source can be allowed or
    /// refused separately.
    /// </summary>
    Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite,
        OrderCreationSource orderPlacementSource);
}
