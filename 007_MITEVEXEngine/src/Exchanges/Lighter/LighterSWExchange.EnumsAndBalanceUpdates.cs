using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Lighter;

public partial class LighterSWExchange : SWExchangeBase
{
	// enums

	private enum LighterAccountTradingMode
	{
		None = -1,

		// "If the account is in simple mode, all the cross and isolated positions are placed into the main account. There are no isolated subaccounts"
		Simple = 0,

		// "If the account has the unified mode enabled, all the cross margin positions are placed into the main account, and every isolated margin position is placed to its own separate isolated subaccount. The maximum number of isolated subaccounts allowed is 28"
		Unified = 1,
	}

	internal enum LighterOrderExpiry
	{
		Default28DayOrderExpiry = -1,
		DefaultIocExpiry = 0,
	}

	// https://apidocs.lighter.xyz/reference/order_type-1
	internal enum LighterOrderType
	{
		Limit = 0,

		Market = 1,

		Stop_loss = 2,

		Stop_loss_limit = 3,

		Take_profit = 4,

		Take_profit_limit = 5,

		Twap = 6,
	}

	// https://apidocs.lighter.xyz/reference/order_time_in_force
	internal enum LighterTIF
	{
		// "Lighter API deviates from FIX protocol, returning IOC instead of FOK for orders that have not been (at least partially) filled onto the orderbook once 28 days have passed."
		ImmediateOrCancel = 0,

		// How order expires. For times in force that are not immediate-or-cancel, orders expire after 28 days or max(OrderExpiry, current_timestamp + DayInMillis) if a custom expiry is set.
		GoodTillTime = 1,

		// Same as post_only.
		ForcePostOnly = 2,
	}


	/// <summary>
	/// Applies one batch of per-symbol assets to the cross, isolated and deposit balances. An asset
	/// is skipped if its balance is null, or if any held balance for that symbol fails the
	/// update-time check for this timestamp.
	/// </summary>
	private async Task UpdateBalancesBasedOnLiquidationNotificationOrAccountAssetsList(List<LighterAccountAsset> updatedBalances, long timestamp, bool enforceRecon = false)
	{
		foreach (var accountAsset in updatedBalances)
		{
			if (accountAsset.Balance == null)
			{
				// Logged only once, and the skipped symbol keeps whatever balances it already had.
				await Logger.LogWarningMessageOnce($"{nameof(LighterAccountAsset)} Balance was null for {accountAsset.Symbol}. Balance for this currency will not be updated");
				continue;
			}

			/*
			 If MarginMode is "enabled", the currency is held in the cross margin account.
			 Otherwise it is split between the isolated balance and the deposit balance.
			 */

			string cross_SWBalanceID = GetBalanceKey(ExchangeInstrumentKind.CrossMargin, accountAsset.Symbol);
			string isolated_SWBalanceID = GetBalanceKey(ExchangeInstrumentKind.IsolatedMargin, accountAsset.Symbol);
			string deposit_SWBalanceID = GetBalanceKey(ExchangeInstrumentKind.Deposit, accountAsset.Symbol);

			_balances.TryGetValue(cross_SWBalanceID, out var cross_SWBalance);
			_balances.TryGetValue(isolated_SWBalanceID, out var isolated_SWBalance);
			_balances.TryGetValue(deposit_SWBalanceID, out var deposit_SWBalance);

			if (cross_SWBalance is not null)
			{
				if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(timestamp, cross_SWBalance) is false)
				{
					// This clears reconciliation for the whole call, not just this asset. A batch
					// that is stale for one symbol is not used to remove balances of other
					// symbols.
					enforceRecon = false;
					continue;
				}
			}

			if (isolated_SWBalance is not null)
			{
				if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(timestamp, isolated_SWBalance) is false)
				{
					enforceRecon = false;
					continue;
				}
			}

			if (deposit_SWBalance is not null)
			{
				if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(timestamp, deposit_SWBalance) is false)
				{
					enforceRecon = false;
					continue;
				}
			}

			// The match is exact and case-sensitive. Any other value, null included, takes the
			// isolated/deposit split below.
			if (accountAsset.MarginMode == "enabled")
			{
				if (cross_SWBalance is null)
				{
					cross_SWBalance = GetNewSWBalance(cross_SWBalanceID);
					cross_SWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
					SetBaseCurrencyOnSWBalance(cross_SWBalance, accountAsset.Symbol);
					_balances.TryAdd(cross_SWBalanceID, cross_SWBalance);
				}

				cross_SWBalance.Tag = accountAsset;

				// Example: Balance 100, MarginBalance 20, LockedBalance 5 gives NAV, wallet and
				// available of 115 each and initial margin 20. Missing margin or locked amounts
				// count as 0.
				cross_SWBalance.BaseCurrency_NAV = accountAsset.Balance.Value + (accountAsset.MarginBalance ?? 0) - (accountAsset.LockedBalance ?? 0);
				cross_SWBalance.BaseCurrency_WalletBalance = accountAsset.Balance.Value + (accountAsset.MarginBalance ?? 0) - (accountAsset.LockedBalance ?? 0);
				cross_SWBalance.BaseCurrency_Available = accountAsset.Balance.Value + (accountAsset.MarginBalance ?? 0) - (accountAsset.LockedBalance ?? 0);
				cross_SWBalance.BaseCurrency_InitialMargin = accountAsset.MarginBalance ?? 0;

				// Held isolated and deposit entries are zeroed rather than removed, so the
				// symbol's value is counted only under cross.
				isolated_SWBalance?.SetToZero();
				if (isolated_SWBalance is not null) isolated_SWBalance.BaseCurrency_WalletBalance = decimal.Zero;

				deposit_SWBalance?.SetToZero();
				if (deposit_SWBalance is not null) deposit_SWBalance.BaseCurrency_WalletBalance = decimal.Zero;
			}
			else
			{
				if (isolated_SWBalance is null)
				{
					isolated_SWBalance = GetNewSWBalance(isolated_SWBalanceID);
					isolated_SWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.IsolatedMargin;
					SetBaseCurrencyOnSWBalance(isolated_SWBalance, accountAsset.Symbol);
					_balances.TryAdd(isolated_SWBalanceID, isolated_SWBalance);
				}

				isolated_SWBalance.Tag = accountAsset;
				isolated_SWBalance.BaseCurrency_NAV = accountAsset.Balance.Value;
				isolated_SWBalance.BaseCurrency_WalletBalance = accountAsset.Balance.Value;
				isolated_SWBalance.BaseCurrency_Available = accountAsset.Balance.Value;

				if (deposit_SWBalance is null)
				{
					deposit_SWBalance = GetNewSWBalance(deposit_SWBalanceID);
					deposit_SWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Deposit;
					SetBaseCurrencyOnSWBalance(deposit_SWBalance, accountAsset.Symbol);
					_balances.TryAdd(deposit_SWBalanceID, deposit_SWBalance);
				}

				deposit_SWBalance.Tag = accountAsset;

				// Example: MarginBalance 20, LockedBalance 5 gives deposit NAV and available 15,
				// wallet 20 and initial margin 20. The isolated entry above holds Balance alone,
				// e.g. 100.
				deposit_SWBalance.BaseCurrency_NAV = (accountAsset.MarginBalance ?? 0) - (accountAsset.LockedBalance ?? 0);
				deposit_SWBalance.BaseCurrency_Available = (accountAsset.MarginBalance ?? 0) - (accountAsset.LockedBalance ?? 0);
				deposit_SWBalance.BaseCurrency_WalletBalance = accountAsset.MarginBalance ?? 0;
				deposit_SWBalance.BaseCurrency_InitialMargin = accountAsset.MarginBalance ?? 0;

				// The held cross entry is zeroed so a symbol that left cross mode is not counted
				// twice.
				cross_SWBalance?.SetToZero();
				if (cross_SWBalance is not null) cross_SWBalance.BaseCurrency_WalletBalance = decimal.Zero;
			}
		}

		// This runs only when the caller asked for it and no asset was skipped as stale. Each kind
		// is reconciled against the full symbol set of the batch, null-balance symbols included.
		if (enforceRecon)
		{
			await ReconcileBalancesAndRemoveIfNecessary(updatedBalances.Select(x => x.Symbol).ToHashSet(), ExchangeInstrumentKind.CrossMargin);
			await ReconcileBalancesAndRemoveIfNecessary(updatedBalances.Select(x => x.Symbol).ToHashSet(), ExchangeInstrumentKind.IsolatedMargin);
			await ReconcileBalancesAndRemoveIfNecessary(updatedBalances.Select(x => x.Symbol).ToHashSet(), ExchangeInstrumentKind.Deposit);
		}

		// Listeners are notified even when the batch is empty or every asset was skipped.
		await NotifyBalancesChanged();
	}

}
