/*
 * Picks one of five numbered billing policies and passes order-permission, zero-rating and
 * credit-preference questions to it. The wrapper rebuilds the active policy before
 * BillingPolicyId, ShouldZeroRateOrder and AllowUserToPlaceOrderFrom. It uses the cashier's
 * override id if there is one, or else the default for a guest or a user. BillingPolicyDescription
 * and PreferCreditBilling read whichever policy was chosen last. Setup must supply a cashier
 * first, because policies 2 to 5 cannot be built without one.
 */
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Billing;
using MITEVEX.WebService.Models;
using Cashier = MITEVEX.Engine.Billing.Cashier;
namespace MITEVEX.Engine.Billing;

public class EngineSideBillingPolicy : IEngineSideBillingPolicy
{
    /// <summary>
    /// Used when the cashier gives no override and the signed-in user is not a guest, including
    /// when nobody is signed in.
    /// </summary>
    private const int _defaultUserBillingPolicyId = 2;
    private const int _defaultGuestBillingPolicyId = 3;

    private readonly ILogger _logger;
    private readonly ICredentialsManager _credentialsManager;
    private readonly IUserService _userService;

    /// <summary>
    /// Null until Setup; while null, any refresh that resolves to ids 2 to 5 throws.
    /// </summary>
    private Cashier? _cashier;
    
    /// <summary>
    /// Starts as policy 1 so the non-refreshing getters have a value before Setup.
    /// </summary>
    private IEngineSideBillingPolicy _billingPolicy;
    
    public EngineSideBillingPolicy(ILogger logger, ICredentialsManager credentialsManager, IUserService userService)
    {
        _logger = logger;
        _credentialsManager = credentialsManager;
        _userService = userService;
        _billingPolicy = new EngineSideBillingPolicy1();
    }

    public int BillingPolicyId
    {
        get
        {
            UpdateBillingPolicy();
            return _billingPolicy.BillingPolicyId;
        }
    }
    
    /// <summary>
    /// Does not refresh, so it may describe a policy chosen by an earlier call.
    /// </summary>
    public string BillingPolicyDescription
    {
        get
        {
            return _billingPolicy.BillingPolicyDescription;
        }
    }

    public bool PreferCreditBilling
    {
        get
        {
            return _billingPolicy.PreferCreditBilling;
        }
    }
    
    public void Setup(Cashier cashier)
    {
        _cashier = cashier;
        UpdateBillingPolicy();
    }

    public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource)
    {
        UpdateBillingPolicy();
        return _billingPolicy.ShouldZeroRateOrder(orderCreationSource);
    }

    public Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite, OrderCreationSource orderPlacementSource)
    {
        // Test-site orders are allowed without refreshing or consulting any policy.
        if (exchangeSite == ExchangeSite.Test)
            return Task.FromResult(true);

        UpdateBillingPolicy();
        return _billingPolicy.AllowUserToPlaceOrderFrom(exchangeName, exchangeSite, orderPlacementSource);
    }
    
    /// <summary>
    /// Override first, then user type. Example: override 4 gives policy 4; no override and a guest
    /// user gives 3; a null SignedInUser makes IsGuest null, not true, so the result is 2.
    /// </summary>
    private void UpdateBillingPolicy()
    {
        var policyId = _cashier?.OverrideBillingPolicyId;
        if (!policyId.HasValue)
        {
            var signedInUser = _credentialsManager.SignedInUser;
            policyId = signedInUser?.IsGuest == true ? _defaultGuestBillingPolicyId : _defaultUserBillingPolicyId;
        }

        _billingPolicy = GetPolicy(policyId.Value);
    }
    /// <summary>
    /// Builds a new instance on every call. An unknown id such as 7 falls through to policy 1, and
    /// a warning is logged if the built policy reports a different id than the one requested.
    /// </summary>
    private IEngineSideBillingPolicy GetPolicy(int id)
    {
        IEngineSideBillingPolicy policy = id switch
        {
            1 => new EngineSideBillingPolicy1(),
            2 => new EngineSideBillingPolicy2(_credentialsManager, _userService, _cashier ?? throw new Exception("Cannot get billing policy 2 without cashier")),
            3 => new EngineSideBillingPolicy3(_cashier ?? throw new Exception("Cannot get billing policy 3 without cashier")),
            4 => new EngineSideBillingPolicy4(_cashier ?? throw new Exception("Cannot get billing policy 4 without cashier")),
            5 => new EngineSideBillingPolicy5(_cashier ?? throw new Exception("Cannot get billing policy 5 without cashier")),
            _ => new EngineSideBillingPolicy1()
        };

        if (policy.BillingPolicyId != id)
        {
            _logger.LogWarningMessageOnce($"Billing policy id {id} is not supported. Using default policy {policy.BillingPolicyId}");
        }

        return policy;
    }
}

/// <summary>
/// Allow all trades
/// </summary>
[Obsolete("This class should only be constructed from the EngineSideBillingPolicy")]
internal class EngineSideBillingPolicy1 : BillingPolicy1Base, IEngineSideBillingPolicy
{
    /// <summary>
    /// Prefers credit billing and allows every order, whatever the exchange or source.
    /// </summary>
    public bool PreferCreditBilling => true;
    public Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite, OrderCreationSource orderCreationSource)
    {
        return Task.FromResult(true);
    }
}

[Obsolete("This class should only be constructed from the EngineSideBillingPolicy")]
internal class EngineSideBillingPolicy2(ICredentials credentialsManager, IUserService userService, IBillingCashier cashier) : BillingPolicy2Base, IEngineSideBillingPolicy
{
    public bool PreferCreditBilling => (cashier.CurrentCreditBalance ?? 0) > 0;

    /// <summary>
    /// With a positive credit balance, zero-rated orders pass and other orders pass unless the
    /// billing account is blocked. Without credit (a null balance counts as 0), the acknowledged
    /// policies are fetched before the zero-rating check. A non-null list that lacks this policy's
    /// id refuses the order. A null list skips that check and falls to the blocked-account test.
    /// </summary>
    public async Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite, OrderCreationSource orderCreationSource)
    {
        
        if ((cashier.CurrentCreditBalance ?? 0L) > 0)
        {
            if (ShouldZeroRateOrder(orderCreationSource))
            {
                return true;
            }

            return !credentialsManager.IsBillingAccountBlocked;
        }

        var acknowledgedBillingPolicies = await userService.GetAcknowledgedBillingPolicies();
        
        if (ShouldZeroRateOrder(orderCreationSource))
        {
            return true;
        }

        if (acknowledgedBillingPolicies != null && acknowledgedBillingPolicies.All(x => x.PolicyId != BillingPolicyId))
        {
            return false;
        }

        return !credentialsManager.IsBillingAccountBlocked;
    }
}

/// <summary>
/// All client accounts are required to have positive credit balance in order to trade
/// Can still trade for free
/// </summary>
[Obsolete("This class should only be constructed from the EngineSideBillingPolicy")]
public class EngineSideBillingPolicy3(IBillingCashier cashier) : BillingPolicy3Base, MITEVEX.Models.Interfaces.IEngineSideBillingPolicy
{
    public bool PreferCreditBilling => (cashier.CurrentCreditBalance ?? 0L) > 0;

    /// <summary>
    /// Zero-rated orders always pass; otherwise the balance must be above 0, with null treated as
    /// 0, so a balance of 0 refuses the order.
    /// </summary>
    public Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite, OrderCreationSource orderCreationSource)
    {
        if (ShouldZeroRateOrder(orderCreationSource))
        {
            return Task.FromResult(true);
        }

        if ((cashier.CurrentCreditBalance ?? 0L) > 0)
        {
            return Task.FromResult(true);
        }

        return Task.FromResult(false);
    }
}

[Obsolete("This class should only be constructed from the EngineSideBillingPolicy")]
internal class EngineSideBillingPolicy4(IBillingCashier cashier) : BillingPolicy4Base, IEngineSideBillingPolicy
{
    public bool PreferCreditBilling => (cashier.CurrentCreditBalance ?? 0L) > 0;

    /// <summary>
    /// Allows every order; credit is preferred only while the balance is positive.
    /// </summary>
    public Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite, OrderCreationSource orderCreationSource)
    {
        return Task.FromResult(true);
    }
}

[Obsolete("This class should only be constructed from the EngineSideBillingPolicy")]
internal class EngineSideBillingPolicy5(IBillingCashier cashier) : BillingPolicy5Base, IEngineSideBillingPolicy
{
    /// <summary>
    /// A null cashier or a null balance both count as 0, giving no credit preference.
    /// </summary>
    public bool PreferCreditBilling => (cashier?.CurrentCreditBalance ?? 0L) > 0;

    /// <summary>
    /// Allows every order regardless of balance.
    /// </summary>
    public Task<bool> AllowUserToPlaceOrderFrom(ExchangeName exchangeName, ExchangeSite exchangeSite, OrderCreationSource orderCreationSource)
    {
        return Task.FromResult(true);
    }
}
