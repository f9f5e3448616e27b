/*
 * Billing policy 4 ignores the creation source. ShouldZeroRateOrder always returns true, so every
 * order is zero rated.
 */
using System;
using MITEVEX.WebService.Models;

#pragma warning disable CS1591

namespace MITEVEX.WebService.Billing;

public abstract class BillingPolicy4Base : IBaseBillingPolicy
{
	public int BillingPolicyId => 4;

	public string BillingPolicyDescription =>
		"This policy is designed for internal users" + Environment.NewLine
		+ "All orders are zero rated";

	public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource) =>
		true;
}
