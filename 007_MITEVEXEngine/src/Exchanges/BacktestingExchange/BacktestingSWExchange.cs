/*
 * Simulates a net-mode perpetual swap account in memory for backtests. Account instruments must be
 * registered with SetupAccountInstruments before trading, or SetupDefaultAccountInstrumentsValues
 * throws. Balances are seeded through AddOrUpdateBalance. PlaceOrder_Internal opens a position
 * from a limit order by reserving isolated margin from the settlement-currency balance. An
 * opposite order of equal size then closes it, returns margin plus PnL and records the trade's
 * R-multiple in TradeRMultiples. GetDailyRMultiples rolls those into one value per day, in the
 * list form that BacktestFeedback.SetDailyRMultiples accepts.
 */
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange;

public class BacktestingSWExchange : SWExchangeBase
{
	/// <summary>
	/// BrokerageRate and Slippage are fractions added to a price multiplier of 1 for buys and
	/// subtracted from it for sells. For example, 0.001 and 0.0005 make a buy at 100 fill at
	/// 100.15.
	/// </summary>
	public decimal BrokerageRate { get; private set; }
	public decimal Slippage { get; private set; }

	/// <summary>
	/// Keyed by SymbolSW. Because TryAdd is used, the first instrument registered for a symbol is
	/// kept and later ones with the same symbol are ignored.
	/// </summary>
	SWConcDictionary<string, AccountInstrument> _registeredAccountInstruments { get; set; } = new();

	/// <summary>
	/// Gets one entry per closed position, dated by the closing order.
	/// </summary>
	public List<TradeRMultipleReturn> TradeRMultiples { get; set; } = [];

	public BacktestingSWExchange(
		PrivateExchangeBase privateExchangeBase,
		decimal brokerageRate,
		decimal slippage,
		ExchangeServicePackage exchangeServicePackage,
		SubWay subWay,
		ClassificationHelper classificationHelper,
		SWFunnel sWFunnel
	)
		: base(
			privateExchangeBase,
			exchangeServicePackage,
			subWay,
			classificationHelper,
			sWFunnel
		)
	{
		BrokerageRate = brokerageRate;
		Slippage = slippage;
	}

	#region API Functions

	/// <summary>
	/// Only swaps are offered; PlaceOrder_Internal further limits trading to perpetuals.
	/// </summary>
	public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
	{
		return [ExchangeInstrumentKind.Swap];
	}

	public void SetupAccountInstruments(List<AccountInstrument> accountInstruments)
	{
		foreach (var acctInstr in accountInstruments)
		{
			_registeredAccountInstruments.TryAdd(acctInstr.SymbolSW, acctInstr);
		}
	}

	protected internal override AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
	{
		// An unregistered symbol throws here rather than getting default values built for it.
		if (!_registeredAccountInstruments.TryGetValue(swi.SymbolSW, out var accountInstrument))
		{
			throw new Exception($"BacktestingSWExchange could not find _registeredAccountInstrument with symbol {swi.SymbolSW}. Please remember to run SetupAccountInstruments(...) for this exchange.");
		}
		return accountInstrument;
	}

	public async Task AddOrUpdateBalance(SWBalance balance)
	{
		// Replaces any existing balance for the currency outright, then notifies, so listeners see
		// the new value.
		_balances[balance.BaseCurrency] = balance;
		await NotifyBalancesChanged();
	}

	/// <summary>
	/// Balances keep whatever custom currency values they already hold; nothing is recalculated in
	/// backtests.
	/// </summary>
	internal override Task UpdateCustomCurrencyValuesOnBalances(List<SWBalance> balances)
	{
		return Task.CompletedTask;
	}

	#endregion API Functions

	#region Intermediatory Feature-focused functions

	protected override Task UpdateCustomCurrencyValuesOnPositions(List<SWPosition> positions)
	{
		// Positions likewise keep their custom currency values unchanged.
		return Task.CompletedTask;
	}

	#endregion Intermediatory Feature-focused functions

	#region Trading

	protected override async Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
	{
		// The id goes on both the order and the feedback so the result can be matched. Only a
		// non-empty id is recorded with its creation source and guid. An empty one logs a warning
		// once, and the method returns without throwing.
		order.ClientOrderId = await GetBaseClientOrderId(true, 32, false, order.OrderCreationSource);
		sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;

		if (!string.IsNullOrEmpty(order.ClientOrderId))
			_orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
		else
			await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
	}

	#endregion Trading

	#region Statistics

	/// <summary>
	/// Emits one entry per calendar day, from startDate's date through endDate inclusive. Each
	/// entry sums the R-multiples of trades dated that day, and days without trades get 0. For
	/// example, trades of 1.5 and -1 on one day and none the next give 0.5 and 0. If startDate is
	/// after endDate the list is empty.
	/// </summary>
	public List<DailyRMultipleReturn> GetDailyRMultiples(DateTime startDate, DateTime endDate)
	{
		var dailyRMultiples = new List<DailyRMultipleReturn>();
		for (var dt = startDate.Date; dt <= endDate; dt = dt.AddDays(1))
		{
			// Every trade is scanned once per day, so the cost grows with days times trades.
			var dateTradesList = TradeRMultiples.Where(x => x.DateTime.Date == dt).ToList();
			if (dateTradesList.Count > 0)
			{
				dailyRMultiples.Add(new DailyRMultipleReturn(dt, dateTradesList.Sum(x => x.RMultiple)));
			}
			else
			{
				dailyRMultiples.Add(new DailyRMultipleReturn(dt, 0));
			}
		}

		dailyRMultiples = [.. dailyRMultiples.OrderBy(x => x.DateTime)];
		return dailyRMultiples;
	}

	#endregion Statistics

	#region Trading Internal

	/// <summary>
	/// Pre-incremented below, so the first position gets id "1".
	/// </summary>
	private long _positionId;

	protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
	{
		// Note that:
		// Liquidation could be performed elsewhere
		// Order creation/amendment could be in an internal async queue

		var tf = BuildSWPlaceOrderFeedback(order);
		// Every early return below reports Failed with an ErrorMessage; only reaching the end sets
		// Successful.
		tf.TradeState = TradeState.Failed; // Failing unless we succeed below

		// Check instrument
		if (!TryGetAccountInstrumentInternal(order.SymbolSW, out var ai))
		{
			// A symbol not registered through SetupAccountInstruments fails here without changing
			// any state.
			tf.ErrorMessage = $"Could not find accountInstrument for symbolSW {order.SymbolSW}";
			return tf;
		}

		// Catering only for specific conditions

		if (ai.HedgeMode)
		{
			// Only net-mode perpetuals that are quoted in base-currency quantity and settled in
			// their quote currency are simulated; every other case returns Failed instead of
			// throwing.
			tf.ErrorMessage = "Catering only for net mode - can expand later";
			return tf;
		}

		if (ai.DefaultQuantityCurrencyType != CurrencyType.BaseCurrency)
		{
			tf.ErrorMessage = "Catering only for instruments where QtyExchange in basecurrency - can expand and use other currencies later";
			return tf;
		}

		if (ai.InstrumentKind != InstrumentKind.Perp)
		{
			tf.ErrorMessage = "Catering only for perps - can expand later";
			return tf;
		}

		if (ai.SettlementCurrency != ai.QuoteCurrency)
		{
			tf.ErrorMessage = "Catering only for instruments where settlement currency is the same as quote currency";
			return tf;
		}

		// Get ready for main logic, common for market and limit
		var brokerageMultiplier = 1m;
		// These defaults stay if the order is neither backtesting order type: no stop loss, and a
		// default date.
		decimal stopLossPercentage = default;
		var stopLossMultiplier = 1m;
		DateTime dateOfOrder = default;

		// The sign of Quantity sets the side. Buys pay more and sells receive less. The stop sits
		// below a long entry and above a short one: a StopLossPercentage of 0.02 gives a
		// multiplier of 0.98 for a buy and 1.02 for a sell.
		if (order.Quantity > 0)
		{
			brokerageMultiplier += BrokerageRate + Slippage;

			if (order is SWPlaceBacktestingLimitOrder spblo)
			{
				stopLossPercentage = spblo.StopLossPercentage;
				stopLossMultiplier -= spblo.StopLossPercentage;
				dateOfOrder = spblo.DateTime;
			}
			else if (order is SWPlaceBacktestingMarketOrder spbmo)
			{
				stopLossPercentage = spbmo.StopLossPercentage;
				stopLossMultiplier -= spbmo.StopLossPercentage;
				dateOfOrder = spbmo.DateTime;
			}
		}
		else
		{
			brokerageMultiplier -= BrokerageRate + Slippage;

			if (order is SWPlaceBacktestingLimitOrder spblo)
			{
				stopLossPercentage = spblo.StopLossPercentage;
				stopLossMultiplier += spblo.StopLossPercentage;
				dateOfOrder = spblo.DateTime;
			}
			else if (order is SWPlaceBacktestingMarketOrder spbmo)
			{
				stopLossPercentage = spbmo.StopLossPercentage;
				stopLossMultiplier += spbmo.StopLossPercentage;
				dateOfOrder = spbmo.DateTime;
			}
		}

		// Get custom parameters
		var positionKey = GetPositionKey(ai, PositionSide.Net, ai.MarginMode);

		// Check quantity
		if (order.Quantity == 0)
		{
			// A zero quantity passes through the sell branch above but is rejected here, before
			// any state changes.
			tf.ErrorMessage = "Cannot execute order with quantity 0.";
			return tf;
		}

		// Creating or continuing on existing position
		if (!_positions.TryGetValue(positionKey, out var position))
		{
			// We proceed to creating a position, pending sufficient margin
			var sp = new SWBacktestingPosition();

			// Setup common parameters for base and usdt margined
			sp.ExchangeName = Key.ExchangeName;
			sp.ExchangeSite = Key.Site;
			sp.AccountName = Key.AccountName;
			sp.ApiKeyUniqueId = Key.UniqueId;
			sp.Id = (++_positionId).ToString();
			sp.ExchangeInstrumentKind = ai.ExchangeInstrumentKind;
			sp.SymbolSW = order.SymbolSW;
			sp.QuantityExchangeUnit = ai.GetDefaultQuantityCurrency();
			sp.ExposureCurrency = ai.GetExposureCurrency();
			sp.MarginMode = ai.MarginMode;

			// Setup quantity fields
			sp.QuantityExchange = order.Quantity;
			// The quantity keeps its sign, so short positions hold negative quantities and a
			// negative notional.
			sp.EntryQuantityBaseCurrency = sp.QuantityExchange;

			// Price handling for market vs limit
			if (order is SWPlaceBacktestingLimitOrder loPos)
			{
				// The entry price includes costs. For example, a buy at 100 with 0.0015 total
				// costs enters at 100.15.
				sp.EntryPriceQuoteCurrency = loPos.Price * brokerageMultiplier;
			}
			else if (order is SWPlaceBacktestingMarketOrder _)
			{
				// A market order cannot open a position, because no current price is available to
				// fill it.
				tf.ErrorMessage = "SWExchange could not determine market price. Need to update candle retrieval or last price retrieval.";
				return tf;
			}
			else
			{
				tf.ErrorMessage = "OrderType not supported in backtest.";
				return tf;
			}

			// Setup quantity quote currency
			sp.EntryQuantityQuoteCurrency = sp.EntryQuantityBaseCurrency * sp.EntryPriceQuoteCurrency;

			// Stop losses
			sp.StopLossPercentage = stopLossPercentage;
			// The stop is taken from the cost-adjusted entry, for example 100.15 × 0.98 = 98.147.
			sp.StopLossPrice = sp.EntryPriceQuoteCurrency * stopLossMultiplier;

			// Setup margin requirements
			// Note that each exchange has different scheme for non-isolated margin mode.
			// For example, Binance uses tier-based margin.
			// Here we just focus on isolated margin mode.

			if (ai.IsolatedMarginLeverage is null)
			{
				// These leverage checks throw, unlike the other checks, which return Failed
				// feedback.
				throw new NotImplementedException("Unable to calculate margin when leverage is set to null. Order not placed.");
			}
			if (ai.IsolatedMarginLeverage is not null && ai.IsolatedMarginLeverage == 0)
			{
				throw new NotImplementedException("Unable to calculate margin when leverage is set to 0. Order not placed.");
			}
			// Margin is notional divided by leverage, for example 1 × 100.15 / 10 = 10.015. A
			// short's negative notional is made positive below.
			sp.MarginInitialSettlementCurrency = sp.EntryQuantityQuoteCurrency / ai.IsolatedMarginLeverage;
			if (sp.MarginInitialSettlementCurrency is not null && sp.MarginInitialSettlementCurrency < 0)
			{
				sp.MarginInitialSettlementCurrency = -1 * sp.MarginInitialSettlementCurrency;
			}

			// Confirm sufficient margin to place required order
			if (!_balances.TryGetValue(ai.SettlementCurrency, out var balance) || balance.BaseCurrency_Available <= sp.MarginInitialSettlementCurrency)
			{
				// This is reached when there is no settlement-currency balance, or when available
				// funds do not strictly exceed the margin; an exactly equal amount also fails.
				tf.ErrorMessage = "Insufficient available margin";
				return tf;
			}

			// Create position and balance notifications

			balance.BaseCurrency_Available = balance.BaseCurrency_Available - sp.MarginInitialSettlementCurrency;
			// Margin is deducted and announced before the position is stored.
			await NotifyBalancesChanged();

			_positions.TryAdd(sp.SymbolSW, sp);
			await NotifyPositionsChanged();
		}
		// We are closing out a position
		else if (position.QuantityExchange + order.Quantity == 0 && position is SWBacktestingPosition sp)
		{
			// Calculate Close Price w slippage and brokerage
			decimal closePrice;
			// The branch above requires the order quantity to exactly negate the open quantity. A
			// limit close fills at its price adjusted by the multiplier; for example, a sell at
			// 104 with 0.0015 costs fills at 103.844.
			if (order is SWPlaceBacktestingLimitOrder spbmolo)
			{
				closePrice = spbmolo.Price * brokerageMultiplier;
			}
			else if (order is SWPlaceBacktestingMarketOrder spbmomo)
			{
				if (spbmomo.StopLossPrice != null)
				{
					// A market close fills at the order's StopLossPrice with costs applied.
					// Without one, the close fails and the position stays open.
					closePrice = spbmomo.StopLossPrice.Value * brokerageMultiplier;
				}
				else
				{
					tf.ErrorMessage = "SWExchange could not determine market price. Need to update mechanism to retrieve last price. Either candles of LastTrade.";
					return tf;
				}
			}
			else
			{
				tf.ErrorMessage = "OrderType not supported in backtest.";
				return tf;
			}

			// Trade PnL
			var priceChange = (closePrice - sp.EntryPriceQuoteCurrency) * (order.BuySell == BuySell.Sell ? 1 : -1);
			// This is negative for shorts, whose stop sits above entry.
			var stopLossPriceChange = sp.EntryPriceQuoteCurrency - sp.StopLossPrice;
			// The divisor is the risk per unit, made positive for both sides. For example, entry
			// 100.15 with stop 98.147 risks 2.003, and closing at 104 gives R of about 1.92. A
			// zero StopLossPercentage gives no risk per unit, so R is recorded as 0.
			var rMultiple = stopLossPriceChange == 0 ? 0 : priceChange / (stopLossPriceChange * (order.BuySell == BuySell.Sell ? 1 : -1));

			// A long is closed by a negative quantity, and the -1 for sells restores the sign. For
			// example, -1 × 3.694 × -1 = 3.694 profit on one unit closed from 100.15 at 103.844.
			var pnl = order.Quantity * priceChange * (order.BuySell == BuySell.Sell ? -1 : 1);
			TradeRMultiples.Add(new TradeRMultipleReturn(dateOfOrder, sp.SymbolSW, rMultiple));

			// Update balance
			if (!_balances.TryGetValue(ai.SettlementCurrency, out var balance))
			{
				// The R-multiple is already recorded by this point, so it stays in TradeRMultiples
				// even when this check fails.
				tf.ErrorMessage = "SWExchange could not find balance to add PnL and margin to. This is a serious problem - internal state compromised.";
				return tf;
			}

			// Reserved margin is released and the PnL is added to both the available and the
			// wallet balance. NAV is then set equal to the wallet balance.
			balance.BaseCurrency_Available = balance.BaseCurrency_Available + sp.MarginInitialSettlementCurrency;
			balance.BaseCurrency_WalletBalance += pnl;
			balance.BaseCurrency_NAV = balance.BaseCurrency_WalletBalance;
			balance.BaseCurrency_Available = balance.BaseCurrency_Available + pnl;

			// Only update the usercurrency value if settlement is in usdt
			balance.UserCurrency_NAV = balance.BaseCurrency == "USDT" ? balance.BaseCurrency_NAV : null;

			await NotifyBalancesChanged();

			// 'Close' position
			sp.QuantityExchange = 0;
			sp.MarginInitialSettlementCurrency = 0;
			_positions.TryRemove(sp.SymbolSW, out var _);
			await NotifyPositionsChanged();
		}
		// Or amending order
		else
		{
			// Reached by any order on a symbol with an open position that does not exactly flatten
			// it, such as adding to or partly reducing the position.
			tf.ErrorMessage = "The code path to amend orders has not been developed yet - please log a feature request.";
			return tf;
		}

		tf.TradeState = TradeState.Successful;

		return tf;
	}

	#endregion Trading Internal
}
