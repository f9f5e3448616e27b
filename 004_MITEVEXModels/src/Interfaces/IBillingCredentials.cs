using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
namespace MITEVEX.Models.Interfaces;

// This interface allow the engine and the billing system to share and subscribe to credentials changes for functionality that deals with billing.
public interface IBillingCredentials
{
    /// <summary>
    /// Implemented by the engine and the billing side alike, so both see the same user.
    /// </summary>
    SandwichUser SignedInUser { get; }
    bool IsBillingAccountBlocked { get; }
    event EventHandler OnSignedInUserChanged;
    /// <summary>
    /// The callback receives no value, so handlers must read IsBillingAccountBlocked themselves.
    /// </summary>
    void SubscribeToBillingAccountBlockedChanged(SWSubscribeType subscribeType, Func<Task> callback);
}
