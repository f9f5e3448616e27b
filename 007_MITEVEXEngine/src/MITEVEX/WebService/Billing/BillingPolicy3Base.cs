/*
 * Billing policy 3 uses the same five billable sources and the same zero-rating rule as policy 2;
 * only its id and description differ.
 */
using System;
using System.Collections.Generic;
using MITEVEX.WebService.Models;

#pragma warning disable CS1591

namespace MITEVEX.WebService.Billing;

/// <summary>
///     The billing policy for guest users.
/// </summary>
public abstract class BillingPolicy3Base : IBaseBillingPolicy
{
	protected readonly List<OrderCreationSource> BillableSources;
	public int BillingPolicyId => 3;

	public string BillingPolicyDescription =>
		"This policy is designed for guest users" + Environment.NewLine
		+ "Only Adaptive Chase, Smart TWAP, Iceberg, WickCatcher and Automations orders are charged at the rate of 1 basis point.";

	public bool ShouldZeroRateOrder(OrderCreationSource orderCreationSource)
	{
		return !orderCreationSource.HasAny(BillableSources);
	}

	protected BillingPolicy3Base()
	{
		// Each class builds its own list, so editing this one does not change policy 2.
		BillableSources = [
			OrderCreationSource.AdaptiveChase,
			OrderCreationSource.WickCatcher	,
			OrderCreationSource.SmartTWAP		,
			OrderCreationSource.Iceberg		,
			OrderCreationSource.Automations
		];
	}
}
