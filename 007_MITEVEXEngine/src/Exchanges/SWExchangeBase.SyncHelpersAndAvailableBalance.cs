/*
 * Provides three parts of the exchange base class. First, staleness checks decide whether an
 * incoming balance, position or order update is newer than the last one applied, and they advance
 * that object's LastUpdateTimeUTC when it is. Second, the available-balance calculation picks a
 * spot, derivative or option path by instrument kind and fills an AvailableBalanceDTO from the
 * cached balances and the net position. Third, two one-shot timers re-arm themselves after each
 * run to push balance and position changes. Sub-account listing and default transfer hooks with
 * user-facing feedback messages complete the file.
 */
#nullable disable
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Exchanges
{
	public abstract partial class SWExchangeBase : IDisposable, ISWExchange
    {
		#region Exchange Sync Helper Functions

		#region Balance sync helpers

		/// <summary>
		/// Null or DateTime.MinValue means the exchange sent no time, so the update is accepted and
		/// LastUpdateTimeUTC stays as it is. A time strictly earlier than the stored one is
		/// rejected. An equal time passes, so with a stored 12:00:05 an update at 12:00:05 is
		/// accepted and one at 12:00:03 is not. On acceptance the stored time is advanced before
		/// the caller applies the update, so a true result has already moved the watermark.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(DateTime? exchangeUpdateTime, SWBalance balance,
            bool logWarning = false)
        {
            if (exchangeUpdateTime != null && exchangeUpdateTime != DateTime.MinValue)
            {
				if (exchangeUpdateTime < balance.LastUpdateTimeUTC)
                {
					if (logWarning)
						await Logger.Warn($"Received a balance update out of sync on exchange {balance.ExchangeName} for symbol {balance.BaseCurrency}. ExchangeUpdateTime: {exchangeUpdateTime.Value.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {balance.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

					return false;
				}

				balance.LastUpdateTimeUTC = exchangeUpdateTime.Value; // the time occured on the exchange for all other updates
            }

            return true;
        }

        /// <summary>
        /// Differs from the exchange-time variant when no request time is given: instead of leaving
        /// LastUpdateTimeUTC alone it stamps SWDateTime.UTCNow. Later exchange or REST updates
        /// timed before that moment are then rejected.
        /// </summary>
        protected async Task<bool> ShouldUpdateSWBalanceBasedOnSWUpdateTime(DateTime? restRequestTimeUTC,
            SWBalance balance, bool logWarning = false)
        {
	        if (restRequestTimeUTC != null && restRequestTimeUTC != DateTime.MinValue)
	        {
		        if (restRequestTimeUTC < balance.LastUpdateTimeUTC)
		        {
			        if (logWarning)
				        await Logger.Warn($"Received a balance update out of sync on exchange {balance.ExchangeName} for symbol {balance.BaseCurrency}. RestRequestTimeUTC: {restRequestTimeUTC.Value.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {balance.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

			        return false;
		        }

		        balance.LastUpdateTimeUTC = restRequestTimeUTC.Value;
			}
			else
			{
				balance.LastUpdateTimeUTC = SWDateTime.UTCNow;
			}
			
			return true;
		}

		#endregion

		#region Position sync helpers

		/// <summary>
		/// Millisecond overload of the exchange-time check. A value of 0 counts as missing, like
		/// null, and is accepted without touching LastUpdateTimeUTC. Any other value is converted
		/// by TimeUtils.DateTimeFromMilliseconds and compared strictly against the stored time.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWPositionBasedOnExchangeUpdateTime(long? exchangeUpdateTimestamp, SWPosition position, bool logWarning = false)
		{
			if (exchangeUpdateTimestamp != null && exchangeUpdateTimestamp != 0)
			{
				DateTime exchangeUpdateTime = TimeUtils.DateTimeFromMilliseconds(exchangeUpdateTimestamp.Value);
				
				if (exchangeUpdateTime < position.LastUpdateTimeUTC)
				{
					if (logWarning)
						await Logger.Warn($"Received a position update out of sync on exchange {position.ExchangeName} for symbol {position.SymbolExchange}. ExchangeUpdateTime: {exchangeUpdateTime.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {position.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

					return false;
				}

				position.LastUpdateTimeUTC = exchangeUpdateTime; // the time occured on the exchange for all other updates
			}

			return true;
		}

		/// <summary>
		/// Same rule as the millisecond overload, but the time arrives already as a DateTime, with
		/// DateTime.MinValue treated as missing.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWPositionBasedOnExchangeUpdateTime(DateTime? exchangeUpdateTime, SWPosition position, bool logWarning = false)
		{
			if (exchangeUpdateTime != null && exchangeUpdateTime != DateTime.MinValue)
			{
				if (exchangeUpdateTime < position.LastUpdateTimeUTC)
				{
					if (logWarning)
						await Logger.Warn($"Received a position update out of sync on exchange {position.ExchangeName} for symbol {position.SymbolExchange}. ExchangeUpdateTime: {exchangeUpdateTime.Value.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {position.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

					return false;
				}

				position.LastUpdateTimeUTC = exchangeUpdateTime.Value; // the time occured on the exchange for all other updates
			}

			return true;
		}

		/// <summary>
		/// With no request time the position is stamped with SWDateTime.UTCNow, so it also starts
		/// blocking older updates. A present time older than the stored one is rejected.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWPositionBasedOnSWUpdateTime(DateTime? restRequestTimeUTC,
			SWPosition position, bool logWarning = false)
		{
			if (restRequestTimeUTC != null && restRequestTimeUTC != DateTime.MinValue)
			{
				if (restRequestTimeUTC < position.LastUpdateTimeUTC)
				{
					if (logWarning)
						await Logger.Warn($"Received a position update out of sync on exchange {position.ExchangeName} for symbol {position.SymbolExchange}. RestRequestTimeUTC: {restRequestTimeUTC.Value.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {position.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

					return false;
				}

				position.LastUpdateTimeUTC = restRequestTimeUTC.Value;
			}
			else
			{
				position.LastUpdateTimeUTC = SWDateTime.UTCNow;
			}

			return true;
		}

		#endregion

		#region Order sync helpers

		/// <summary>
		/// Order counterpart of the millisecond position check. Zero or null skips the comparison
		/// and leaves LastUpdateTimeUTC unchanged.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWOrderBasedOnExchangeUpdateTime(long? exchangeUpdateTimestamp, SWOrder order, bool logWarning = false)
		{
			if (exchangeUpdateTimestamp != null && exchangeUpdateTimestamp != 0)
			{
				DateTime exchangeUpdateTime = TimeUtils.DateTimeFromMilliseconds(exchangeUpdateTimestamp.Value);

				if (exchangeUpdateTime < order.LastUpdateTimeUTC)
				{
					if (logWarning)
						await Logger.Warn($"Received an order update out of sync on exchange {order.ExchangeName} for symbol {order.SymbolExchange}. ExchangeUpdateTime: {exchangeUpdateTime.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {order.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

					return false;
				}

				order.LastUpdateTimeUTC = exchangeUpdateTime; // the time occured on the exchange for all other updates
			}

			return true;
		}

		/// <summary>
		/// A strictly older time returns false; an equal or newer time replaces LastUpdateTimeUTC
		/// and returns true.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWOrderBasedOnExchangeUpdateTime(DateTime? exchangeUpdateTime, SWOrder order, bool logWarning = false)
        {
            if (exchangeUpdateTime != null && exchangeUpdateTime != DateTime.MinValue)
            {
                if (exchangeUpdateTime < order.LastUpdateTimeUTC)
                {
                    if (logWarning)
                        await Logger.Warn($"Received an order update out of sync on exchange {order.ExchangeName} for symbol {order.SymbolExchange}. ExchangeUpdateTime: {exchangeUpdateTime.Value.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {order.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

                    return false;
                }

                order.LastUpdateTimeUTC = exchangeUpdateTime.Value; // the time occured on the exchange for all other updates
            }

            return true;
        }

		/// <summary>
		/// A null or MinValue request time stamps the order with the current SW time and always
		/// returns true.
		/// </summary>
		protected async Task<bool> ShouldUpdateSWOrderBasedOnSWUpdateTime(DateTime? restRequestTimeUTC,
            SWOrder order, bool logWarning = false)
        {
			if (restRequestTimeUTC != null && restRequestTimeUTC != DateTime.MinValue)
			{
	            if (restRequestTimeUTC < order.LastUpdateTimeUTC)
	            {
		            if (logWarning)
			            await Logger.Warn($"Received an order update out of sync on exchange {order.ExchangeName} for symbol {order.SymbolExchange}. RestRequestTimeUTC: {restRequestTimeUTC.Value.ToString(TimeUtils.DateFormatUTC)}. LastUpdateTimeUTC: {order.LastUpdateTimeUTC.ToString(TimeUtils.DateFormatUTC)}.");

		            return false;
	            }

	            order.LastUpdateTimeUTC = restRequestTimeUTC.Value;
			}
			else
			{
				order.LastUpdateTimeUTC = SWDateTime.UTCNow;
			}

			return true;
        }

		#endregion

		#endregion


		#region Available balance calculations for trading

		/// <summary>
		/// Every return path hands back the same DTO. Its fields are filled as far as the lookup
		/// and the kind-specific calculation got, so callers see zeros rather than an exception
		/// when data is missing.
		/// </summary>
		public virtual async Task<AvailableBalanceDTO> GetAvailableBalanceForTrading(string symbolSW)
		{
			AvailableBalanceDTO ab = new AvailableBalanceDTO
			{
				SymbolSW = symbolSW
			};

			if (!TryGetAccountInstrumentInternal(symbolSW, out var instrument))
			{
				await Logger.Error($"Could not look up AccountInstrument {symbolSW} on Exchange {Key.ExchangeName} to calculate available balance.", nameof(GetAvailableBalanceForTrading));
				// Only SymbolSW is set on this result; the currencies and amounts keep their
				// defaults.
				return ab;
			}

			ab.SymbolExchange = instrument.SymbolExchange;
			
			if (IsSpotOrMarginExchangeInstrumentKind(instrument.ExchangeInstrumentKind))
			{
				// Spot and margin kinds use the DTO copy of the instrument; the derivative and
				// option paths take the AccountInstrument itself.
				return CalculateSpotAvailableBalances(ab, instrument.GetDTO());
			}
			else if (IsDerivativeOrUnifiedExchangeInstrumentKind(instrument.ExchangeInstrumentKind))
            {
                // Check if the instrument is actually a spot instrument
                if (instrument.InstrumentKind == InstrumentKind.Spot)
                {
                    // An instrument whose exchange kind is derivative or unified but whose own
                    // InstrumentKind is Spot is valued like spot, with base and quote balances,
                    // instead of by settlement currency and leverage.
                    return CalculateSpotAvailableBalances(ab, instrument.GetDTO());
                }
                return await CalculateDerivativeAvailableBalances(ab, instrument);
            }
            else if (instrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Option)
            {
                return CalculateOptionAvailableBalances(ab, instrument);
            }

            // Kinds matched by none of the branches get only the symbol fields.
            return ab;
		}

		/// <summary>
		/// Only these four kinds return true; every other value, including derivative and unified
		/// kinds, returns false.
		/// </summary>
		protected bool IsSpotOrMarginExchangeInstrumentKind(ExchangeInstrumentKind kind)
		{
			switch (kind)
			{
				case ExchangeInstrumentKind.Spot:
				case ExchangeInstrumentKind.Margin:
				case ExchangeInstrumentKind.CrossMargin:
				case ExchangeInstrumentKind.IsolatedMargin:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Unified account kinds are grouped with derivatives here. GetAvailableBalanceForTrading
		/// then separates spot instruments on them by their InstrumentKind.
		/// </summary>
		protected bool IsDerivativeOrUnifiedExchangeInstrumentKind(ExchangeInstrumentKind kind)
		{
			switch (kind)
			{
				case ExchangeInstrumentKind.Future:
				case ExchangeInstrumentKind.Swap:
				case ExchangeInstrumentKind.USDTMarginedFuture:
				case ExchangeInstrumentKind.CoinMarginedFuture:
				case ExchangeInstrumentKind.InversePerpetual:
				case ExchangeInstrumentKind.USDTPerpetual:
				case ExchangeInstrumentKind.InverseFuture:
				case ExchangeInstrumentKind.USDCPerpetual:
				case ExchangeInstrumentKind.USDCFuture:
				case ExchangeInstrumentKind.Derivative:
				case ExchangeInstrumentKind.InverseDerivative:
				case ExchangeInstrumentKind.LinearDerivative:
				case ExchangeInstrumentKind.Unified:
				case ExchangeInstrumentKind.UnifiedDerivatives:
				case ExchangeInstrumentKind.UnifiedTrading:
					return true;
			}

			return false;
		}

		/// <summary>
		/// The base-currency balance fills slot 1 and becomes selling power; the quote-currency
		/// balance fills slot 2 and becomes buying power. If a balance is missing, its currency
		/// name is still set but its amount and power stay at default. UserCurrency ends up from
		/// the quote balance when both exist, because that call runs last.
		/// </summary>
		protected virtual AvailableBalanceDTO CalculateSpotAvailableBalances(AvailableBalanceDTO ab, AccountInstrumentDTO instrument)
		{
			ab.AvailableBalance1Currency = instrument.BaseCurrency;
			var balance1 = GetBalanceForCurrency(instrument.BaseCurrency, instrument.ExchangeInstrumentKind);

			if (balance1 != null)
			{
				UpdateBalanceInfo(ab, balance1, false);
				ab.SpotAndNetModeSellingPowerInUserCurrency = ab.AvailableBalance1InUserCurrency;
			}

			ab.AvailableBalance2Currency = instrument.QuoteCurrency;
			var balance2 = GetBalanceForCurrency(instrument.QuoteCurrency, instrument.ExchangeInstrumentKind);

			if (balance2 != null)
			{
				UpdateBalanceInfo(ab, balance2, true);
				ab.SpotAndNetModeBuyingPowerInUserCurrency = ab.AvailableBalance2InUserCurrency;
			}

			return ab;
		}

		/// <summary>
		/// Only the settlement-currency balance is read into slot 1; option buying and selling
		/// power are left at their defaults.
		/// </summary>
		protected virtual AvailableBalanceDTO CalculateOptionAvailableBalances(AvailableBalanceDTO ab, AccountInstrument instrument)
        {
            ab.AvailableBalance1Currency = instrument.SettlementCurrency;
            var balance1 = GetBalanceForCurrency(instrument.SettlementCurrency, instrument.ExchangeInstrumentKind);

            if (balance1 != null)
            {
                UpdateBalanceInfo(ab, balance1, false);
            }

            return ab;
        }

		/// <summary>
		/// Buying and selling power are derived only for net-mode instruments with a found
		/// settlement balance. Otherwise only slot 1 is filled.
		/// </summary>
		protected virtual async Task<AvailableBalanceDTO> CalculateDerivativeAvailableBalances(AvailableBalanceDTO ab, AccountInstrument instrument)
		{
			ab.AvailableBalance1Currency = instrument.SettlementCurrency;
			var balance = GetBalanceForCurrency(instrument.SettlementCurrency, instrument.ExchangeInstrumentKind);

			if (balance != null)
			{
				UpdateBalanceInfo(ab, balance, false);

				// Calculate buying and selling power based on mode
				if (!instrument.HedgeMode)
				{
					CalculateNetModeBalances(ab, instrument, balance);
				}
				else
				{
					await Logger.LogDebugMessageOnce("TODO: HedgeModeBuyingPowerInUserCurrency for Hedge mode instruments. Remember to do this for all SWExchanges.");
				}
			}

			return ab;
		}

		/// <summary>
		/// Matches on the balance's BaseCurrency and, when a kind is passed, on its
		/// ExchangeInstrumentKind as well. With several matches the first in GetBalancesInternal
		/// order wins; with none it returns null, which every caller checks.
		/// </summary>
		protected virtual SWBalance GetBalanceForCurrency(string currency, ExchangeInstrumentKind? instrumentKind)
		{
			var balances = GetBalancesInternal().Where(b => b.BaseCurrency == currency);

			if (instrumentKind != null)
			{
				balances = balances.Where(b => b.ExchangeInstrumentKind == instrumentKind);
			}

			return balances.FirstOrDefault();
		}

		/// <summary>
		/// Null available amounts become 0 through GetValueOrDefault. UserCurrency is overwritten
		/// on every call, so the last balance applied decides it.
		/// </summary>
		protected virtual void UpdateBalanceInfo(AvailableBalanceDTO ab, SWBalance balance, bool isSecondBalance)
		{
			if (isSecondBalance)
			{
				ab.AvailableBalance2 = balance.BaseCurrency_Available.GetValueOrDefault();
				ab.AvailableBalance2InUserCurrency = balance.UserCurrency_Available.GetValueOrDefault();
			}
			else
			{
				ab.AvailableBalance1 = balance.BaseCurrency_Available.GetValueOrDefault();
				ab.AvailableBalance1InUserCurrency = balance.UserCurrency_Available.GetValueOrDefault();
			}

			ab.UserCurrency = balance.UserCurrency;
		}

		/// <summary>
		/// Both powers start at available settlement balance in user currency times leverage. With
		/// an open net position, the side that would reduce it gets (available + 2 × position
		/// margin) × leverage. Example: available 100, margin 20, leverage 5 gives 500 and 700. A
		/// long position has buying 500 and selling 700; a short one has them swapped. With no
		/// position or zero quantity, both stay at 500.
		/// </summary>
		protected virtual void CalculateNetModeBalances(AvailableBalanceDTO ab, AccountInstrument instrument, SWBalance balance)
		{
			// The leverage comes from the isolated or cross field according to MarginMode. If that
			// field is null, leverage is 0, so both powers come out as 0.
			decimal leverage = instrument.MarginMode == MarginMode.Isolated ? instrument.IsolatedMarginLeverage.GetValueOrDefault() : instrument.CrossMarginLeverage.GetValueOrDefault();

			decimal buyingPower = ab.AvailableBalance1InUserCurrency * leverage;
			ab.SpotAndNetModeBuyingPowerInUserCurrency = buyingPower;
			ab.SpotAndNetModeSellingPowerInUserCurrency = buyingPower;

			// The key uses PositionSide.Net and the instrument's margin mode, so only the net
			// position for this symbol, kind and margin mode is looked up.
			string netKey = GetPositionKey(instrument.SymbolSW, instrument.ExchangeInstrumentKind, PositionSide.Net, instrument.MarginMode);
			if (_positions.TryGetValue(netKey, out var position))
			{
				decimal sellingPower = (ab.AvailableBalance1InUserCurrency + 2 * position.MarginTotalUserCurrency.GetValueOrDefault()) * leverage;

				if (position.QuantityExchange > 0)
				{
					ab.SpotAndNetModeBuyingPowerInUserCurrency = buyingPower;
					ab.SpotAndNetModeSellingPowerInUserCurrency = sellingPower;
				}
				else if (position.QuantityExchange < 0)
				{
					ab.SpotAndNetModeBuyingPowerInUserCurrency = sellingPower;
					ab.SpotAndNetModeSellingPowerInUserCurrency = buyingPower;
				}
			}
		}

		#endregion

		/// <summary>
		/// Due time 0 with period Infinite fires one tick right away; each tick re-arms the timer
		/// itself.
		/// </summary>
		protected void SetupSlowChangingTimer()
		{
			_slowChangingDataPushingTimer = new Timer(SlowChangingDataPushingTimer_Tick);

			_slowChangingDataPushingTimer.Change(0, Timeout.Infinite); // Start with a zero delay first time
		}

		/// <summary>
		/// async void, so every exception must be caught here or it would escape the timer thread.
		/// An error raised while logging is swallowed as well.
		/// </summary>
		protected virtual async void SlowChangingDataPushingTimer_Tick(object state)
		{
			try
			{
				// Early returns still pass through finally, so the timer keeps re-arming while
				// disposed or offline and resumes pushing once the monitor reports online.
				if (_swExchangeInfo.IsDisposed)
					return;
				if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
					return;

				// Both notifications start before either is awaited, so they run concurrently.
				// WithAggregatedExceptions collects failures from both into the one catch below.
				Task[] updates = [NotifyBalancesChanged(), NotifyPositionsChanged()];
				await Task.WhenAll(updates).WithAggregatedExceptions();
            }
			catch (Exception ex)
			{
                try
                {
                    await Logger.Error(ex, nameof(SlowChangingDataPushingTimer_Tick));
                }
                catch (Exception) { }
			}
			finally
			{
				// Re-arming only after the work completes means ticks never overlap. The next push
				// comes 10 seconds after this one ends, not on a fixed schedule.
				_slowChangingDataPushingTimer?.Change(10000, Timeout.Infinite);
			}
		}

		/// <summary>
		/// Unlike the slow-changing timer, the first balance tick waits 5 seconds.
		/// </summary>
		protected void SetupBalancesTimer()
        {
            _balancesTimer = new Timer(BalancesTimer_Tick);

            _balancesTimer.Change(5000, Timeout.Infinite); // Start with a delay first time
        }

        /// <summary>
        /// Balances are recomputed and pushed only while at least one balance-delta subscriber is
        /// registered. Otherwise the tick just re-arms.
        /// </summary>
        private async void BalancesTimer_Tick(object state)
        {
            try
            {
                var balanceSubscriberCount = _balanceDeltaSubscribers.Count;

                if (balanceSubscriberCount != 0)
                {
                    // Custom currency values are refreshed before notifying, so subscribers
                    // receive balances with current converted amounts.
                    await UpdateCustomCurrencyValuesOnBalances(GetBalancesInternal());

                    await NotifyBalancesChanged();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(BalancesTimer_Tick));
                }
                catch (Exception) { }
            }
            finally
            {
                // The null-conditional skips re-arming once _balancesTimer has been cleared;
                // otherwise the next tick is 5 seconds after this one finishes.
                _balancesTimer?.Change(5000, Timeout.Infinite);
            }
        }

		public List<SWSubAccountDTO> GetSubAccounts()
		{
			// Returns DTOs built by GetDTO for each sub-account, while GetSubAccountsInternal
			// returns the stored SWSubAccount objects through ValuesList.
			return _subAccounts.Select(s => s.Value.GetDTO()).ToList();
		}

		internal List<SWSubAccount> GetSubAccountsInternal()
        {
            return _subAccounts.ValuesList;
        }

		#region Transfers

		/// <summary>
		/// Only internal transfers are supported by default, meaning transfers between SubAccounts on the same exchange, e.g. Spot on FTX to Futures on FTX. Account transfers aren't properly supported on many exchanges and probably shouldn't be relied on.
		/// </summary>
		public virtual bool SupportsInternalTransfers()
		{
			// Exchanges that support internal transfers override this together with
			// InternalTransfer and GetSupportedInternalTransfers.
			return false;
		}

		public virtual Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
		{
			// Callers should check SupportsInternalTransfers first, since the base implementation
			// always throws.
			throw new NotImplementedException("Internal transfer not implemented for this exchange. Please log a feature request.");
		}

		/// <summary>
		/// Only internal transfers are supported by default, meaning transfers between SubAccounts on the same exchange, e.g. Spot on FTX to Futures on FTX. Account transfers aren't properly supported on many exchanges and probably shouldn't be relied on.
		/// </summary>
		public virtual Task<bool> SupportsAccountTransfers()
		{
			// Returns a completed task so overrides can query the exchange asynchronously.
			return Task.FromResult(false);
		}

		public virtual Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
		{
			// The base implementation always throws; exchanges override this together with
			// SupportsAccountTransfers.
			throw new NotImplementedException("Inter-account transfers not implemented for this exchange. Please log a feature request.");
		}

		/// <summary>
		/// Builds DisplayString from three cases: success, failure without an exchange error text,
		/// or failure with one. It then forwards the feedback through _sWFunnel. An empty
		/// ErrorMessage counts as missing, like null.
		/// </summary>
		protected async Task ProvideInternalTransferFeedback(SWTransferFeedback transferFeedback, SWInternalTransfer swTransfer)
		{
			transferFeedback.DisplayString = "";

			if (transferFeedback.Success)
				transferFeedback.DisplayString = $"Successfully transferred {swTransfer.Amount} {transferFeedback.CurrencySW} from {swTransfer.FromExchangeInstrumentKind} to {swTransfer.ToExchangeInstrumentKind} wallet on {transferFeedback.ExchangeName}.";
			else if (string.IsNullOrEmpty(transferFeedback.ErrorMessage))
				transferFeedback.DisplayString = "Transfer unsuccessful. Please ensure that the amount you are trying to transfer does not exceed your transferable amount.";
			else
				transferFeedback.DisplayString = "Transfer unsuccessful. Exchange error: " + transferFeedback.ErrorMessage + ".";

			// Feedback is sent whether or not the transfer succeeded.
			await _sWFunnel.TransferFeedback(transferFeedback);
		}

        /// <summary>
        /// Same three-case message as internal transfers, but it names the source and target
        /// accounts instead of instrument-kind wallets.
        /// </summary>
        protected async Task ProvideAccountTransferFeedback(SWTransferFeedback transferFeedback, SWAccountTransfer swTransfer)
        {
            transferFeedback.DisplayString = "";

            if (transferFeedback.Success)
                transferFeedback.DisplayString = $"Successfully transferred {swTransfer.Amount} {transferFeedback.CurrencySW} from {swTransfer.FromAccountName} to {swTransfer.ToAccountName} on {transferFeedback.ExchangeName}.";
            else if (string.IsNullOrEmpty(transferFeedback.ErrorMessage))
                transferFeedback.DisplayString = "Transfer unsuccessful. Please ensure that the amount you are trying to transfer does not exceed your transferable amount.";
            else
                transferFeedback.DisplayString = "Transfer unsuccessful. Exchange error: " + transferFeedback.ErrorMessage + ".";

            await _sWFunnel.TransferFeedback(transferFeedback);
        }

        public virtual Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
        {
            // Base implementation always throws; exchanges that list their internal transfer
            // routes override it.
            throw new NotImplementedException("Loading internal transfers not implemented for this exchange. Please log a feature request.");
        }

        public virtual Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
        {
            // Base implementation always throws; exchanges override it to list their supported
            // account transfers.
            throw new NotImplementedException("Loading account transfers not implemented for this exchange. Please log a feature request.");
        }

        #endregion
    }
}
