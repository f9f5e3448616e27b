/*
 * Billing policy 1 reports id 1 and a fixed description. ShouldZeroRateOrder returns false for
 * every creation source, so no order is zero rated under this policy.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using MITEVEX.WebService.Models;

#pragma warning disable CS1591

namespace MITEVEX.WebService.Billing;

public abstract class BillingPolicy1Base : IBaseBillingPolicy
{
	public int BillingPolicyId => 1;

	public string BillingPolicyDescription =>
		"The initial policy when we started billing" + Environment.NewLine
		+ "Flat fee of 1 bp. Users signing up with an affiliate code get 200 USD in free credits.";

	public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource) => false;
}
