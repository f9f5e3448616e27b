/*
 * Billing policy 5 zero rates orders whose creation source carries the Desktop flag and charges
 * all others.
 */
using System;
using System.Linq;
using MITEVEX.WebService.Models;

#pragma warning disable CS1591

namespace MITEVEX.WebService.Billing;

/// <summary>
///     The policy created to attract Sandwich Desktop users.
/// </summary>
public abstract class BillingPolicy5Base : IBaseBillingPolicy
{
	public int BillingPolicyId => 5;

	public string BillingPolicyDescription =>
		"This policy is designed for initial Desktop users" + Environment.NewLine
		+ "Orders originating from Desktop are zero rated. All other orders are charged at the rate of 1 basis point.";

	/// <summary>
	/// HasFlag needs only the Desktop bits to be set, so a source combining Desktop with other
	/// flags is still zero rated.
	/// </summary>
	public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource) =>
		orderCreationSource.HasFlag(OrderCreationSource.Desktop);
}
