/*
 * Under billing policy 2, an order is charged only when its creation source includes one of the
 * five sources listed in BillableSources. Every other order is zero rated. The protected
 * constructor fills the list, and ShouldZeroRateOrder reads it.
 */
using System;
using System.Collections.Generic;
using MITEVEX.WebService.Models;

#pragma warning disable CS1591

namespace MITEVEX.WebService.Billing;

public abstract class BillingPolicy2Base : IBaseBillingPolicy
{
	protected readonly List<OrderCreationSource> BillableSources;
	public int BillingPolicyId => 2;

	public string BillingPolicyDescription =>
		"The policy created to help launch Sandwich Desktop" + Environment.NewLine
		+ "Users signing up with an affiliate code get 200 USD in free credits." + Environment.NewLine
		+ "Users signing up without an affiliate code get 50 USD in free credits." + Environment.NewLine
		+ "Only Adaptive Chase, Smart TWAP, Iceberg, WickCatcher and Automations orders are charged at the rate of 1 basis point.";

	/// <summary>
	/// An order is zero rated unless HasAny finds one of BillableSources in its source.
	/// </summary>
	public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource)
	{
		// Negation: when HasAny finds a billable source, the order is charged, not zero rated.
		return !orderCreationSource.HasAny(BillableSources);
	}

	protected BillingPolicy2Base()
	{
		// These are five sources, and Desktop is not among them.
		BillableSources = [
			OrderCreationSource.AdaptiveChase,
			OrderCreationSource.WickCatcher	,
			OrderCreationSource.SmartTWAP		,
			OrderCreationSource.Iceberg		,
			OrderCreationSource.Automations
		];
	}
}
