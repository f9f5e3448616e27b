/*
 * Billing figures and hooks: the charge rate in tenths of a basis point, a nullable minimum USD
 * due and a nullable credit balance. Callbacks can be registered for credit changes and
 * minimum-due checks, and an async check reports whether the account is in good standing.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
namespace MITEVEX.Models.Interfaces;

public interface IBillingCashier
{
    int BpsToChargeInTenthsOfBps { get; }
    decimal? MinimumAmountDueUSD { get; }
    long? CurrentCreditBalance { get; }
    void SubscribeToAvailableCreditsChanged(SWSubscribeType subscribeType, Func<EmptyBufferType, Task> callback);
    void SubscribeToMinimumAmountDueUSDCheck(SWSubscribeType subscribeType, Func<Task> callback);
    Task<bool> IsAccountInGoodStanding();
}
