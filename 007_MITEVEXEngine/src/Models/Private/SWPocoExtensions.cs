/*
 * Extension methods that derive figures from, and merge exchange updates into, the synced balance,
 * position, order and fill records. The balance and position helpers compute ratios such as
 * user-currency price, ROI, return on margin and distance to liquidation, and return null rather
 * than divide by zero. The order helpers store quantities as magnitudes signed by an isSell flag,
 * and the filled amounts they write never shrink from the stored figure. The Set*Hash methods key
 * each record by a hash of its API key id joined to its own id with a pipe. The error helpers copy
 * the raw exchange text first and then apply any override that ExchangeErrorHelper finds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.BitMEX;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Models.Private
{
    public static class SWPocoExtensions
	{
        /// <summary>
        /// Terminal order states used by IsActive; any state not listed here, including states
        /// added to the enum later, counts as active.
        /// </summary>
        static OrderState[] CompletedOrderStates = new OrderState[]
        {
            OrderState.Cancelled,
            OrderState.Filled,
            OrderState.Rejected,
        };
		
		#region SW Balance Funcs


           /// <summary>
           /// Divides user-currency NAV by base-currency NAV, e.g. 5000 / 0.1 gives 50000 per base
           /// unit; a zero base NAV or missing user NAV yields null so callers must handle the
           /// unknown-price case.
           /// </summary>
           public static decimal? GetPriceInUserCurrency(this SWBalance swBalance)
            {
                //It is problematic to return 0, because that might cause division by 0 errors somewhere within our calculations,
                //but on the other hand, when we are just starting out, we might not have the necessary information to calculate the price.

                if (swBalance.UserCurrency_NAV == null || swBalance.BaseCurrency_NAV == 0) { return null; }
                return swBalance.UserCurrency_NAV! / swBalance.BaseCurrency_NAV;
            }

            public static void SetBalanceHash(this SWBalance swBalance)
            {
                // The pipe separator keeps distinct key/balance pairs from concatenating to the
                // same string before hashing.
                swBalance.UniqueId = (swBalance.ApiKeyUniqueId + "|" + swBalance.ExchangeBalanceKey).GetDeterministicHashCode();
            }

        #endregion

        #region SW Position Funcs

        /// <summary>
        /// Drops the sign of GetLiquidationPercentageFromMark's result, so a long 10% above
        /// liquidation and a short 10% below it both give 0.1.
        /// </summary>
        public static decimal? GetAbsoluteLiquidationPercentageFromMark(this SWPosition swp)
            {
                if (swp.LiquidationPercentageFromMark == null) { return null; }
                return Math.Abs(swp.LiquidationPercentageFromMark!.Value);
            }

            public static decimal? GetAbsoluteEntryQuantityInCurrentUserCurrency(this SWPosition swp)
            {
                if (swp.EntryQuantityInCurrentUserCurrency == null) { return null; }
                return Math.Abs(swp.EntryQuantityInCurrentUserCurrency!.Value);
            }

            /// <summary>
            /// Picks the ROI formula by exchange: BitMEX and Binance divide unrealised PnL by
            /// initial margin, dYdX, Bitfinex and unlisted exchanges divide it by total margin, and
            /// FTX derives it from the price move times leverage; a zero denominator gives null.
            /// </summary>
            public static decimal? GetExchangeROI(this SWPosition swp)
            {
                const int ONE = 1;

				switch (swp.ExchangeName)
                {
                    case ExchangeName.BitMEX:
                        //https://www.bitmex.com/api/explorer/#!/Position/Position_get
                        //The exchange's unrealisedPnlPcnt does not match its own figures, so the ratio is calculated as unrealised PnL / initial margin instead.

                        return
                            (swp.MarginInitialSettlementCurrency == 0)
                                ? null
                                : swp.UnrealisedPnLSettlementCurrency / swp.MarginInitialSettlementCurrency;


                    case ExchangeName.dYdX:
                    case ExchangeName.Bitfinex: 
                        return
                            (swp.MarginTotalSettlementCurrency == 0)
                                ? null
                                : swp.UnrealisedPnLSettlementCurrency / swp.MarginTotalSettlementCurrency;

                    case ExchangeName.FTX:

                        if (swp.EntryPriceQuoteCurrency == decimal.Zero) { return null; }

                        // Only a positive quantity uses the long formula; zero or negative takes
                        // the short one. Example: entry 100, mark 110, leverage 5 gives (1.1 - 1)
                        // * 5 = 0.5 for a long and (1 - 1.1) * 5 = -0.5 for a short.
                        return swp.QuantityExchange > 0
						    ? (swp.MarkPriceQuoteCurrency / swp.EntryPriceQuoteCurrency - ONE) * swp.Leverage
							: (ONE - swp.MarkPriceQuoteCurrency / swp.EntryPriceQuoteCurrency) * swp.Leverage;


					case ExchangeName.Binance:

						// Binance sends no ROI with its positions; its ROI is the unrealised PnL over the
						// position's initial margin.
						return
							(swp.MarginInitialSettlementCurrency == 0)
								? null
								: swp.UnrealisedPnLSettlementCurrency / swp.MarginInitialSettlementCurrency;

					default:
						// Falls back to the same total-margin ratio as dYdX and Bitfinex, in
						// settlement currency, after logging that the exchange has no dedicated
						// case.
						GlobalServices.Logger.LogDebugMessageOnce($"Exchange {swp.ExchangeName} has no ExchangeROI logic set. Will use ROMSW logic");
						return swp.MarginTotalSettlementCurrency == 0
							? null
							: swp.UnrealisedPnLSettlementCurrency / swp.MarginTotalSettlementCurrency;
				}
			}

            /// <summary>
            /// Return on margin in quote currency: unrealised PnL over total margin, null when the
            /// margin is missing or zero. E.g. PnL 50 on margin 500 gives 0.1.
            /// </summary>
            public static decimal? GetSWROM(this SWPosition swp)
            {
                return
                    (swp.MarginTotalQuoteCurrency == null || swp.MarginTotalQuoteCurrency == 0)
                        ? null
                        : swp.UnrealisedPnLQuoteCurrency / swp.MarginTotalQuoteCurrency;
            }

            /// <summary>
            /// Return on notional: unrealised PnL over the absolute entry quantity in quote
            /// currency, so the sign follows the PnL alone. E.g. PnL -20 on entry quantity -1000
            /// gives -0.02; a zero entry quantity gives null.
            /// </summary>
            public static decimal? GetRON(this SWPosition swp)
            {
                return
                    (swp.EntryQuantityQuoteCurrency == decimal.Zero
                        ? (decimal?)null
                        : Math.Abs(swp.EntryQuantityQuoteCurrency!)) == null
                        ? null
                        : swp.UnrealisedPnLQuoteCurrency / Math.Abs(swp.EntryQuantityQuoteCurrency!);
            }

            /// <summary>
            /// Relative distance from mark to liquidation price, signed: liquidation 90 with mark
            /// 100 gives -0.1, and liquidation 110 gives 0.1; null when either price is missing or
            /// the mark is zero.
            /// </summary>
            public static decimal? GetLiquidationPercentageFromMark(this SWPosition swp)
            {
                var liqP = swp.LiquidationPriceQuoteCurrency;
                var markP = swp.MarkPriceQuoteCurrency;
                if (liqP == null || markP == null)
                {
                    return null;
                }

                if (markP.Value == decimal.Zero) { return null; }

                return liqP.Value / markP.Value - decimal.One;
            }

            public static void SetPositionHash(this SWPosition swp)
            {
                swp.UniqueId = (swp.ApiKeyUniqueId + "|" + swp.Id).GetDeterministicHashCode();
            }

            /// <summary>
            /// Reads the OrderState property directly; an order whose state was never set counts as
            /// active unless its default value is one of the terminal states.
            /// </summary>
            public static bool IsActive(this SWOrder swo) => !CompletedOrderStates.Contains(swo.OrderState);

            #endregion

            #region SW Order Funcs

            /// <summary>
            /// Stores the exchange quantity as a magnitude signed by isSell, ignoring the sign the
            /// exchange sent, so -3 with isSell false becomes 3; a null quantity leaves the order
            /// unchanged.
            /// </summary>
            public static void UpdateQuantity(this SWOrder swOrder, bool isSell, decimal? exchangeQuantity)
            {
                if (exchangeQuantity == null) { return; }

                var absSWOrderQuantity = Math.Abs(exchangeQuantity!.Value);
                swOrder.QuantityExchange = isSell ? decimal.MinusOne * absSWOrderQuantity : absSWOrderQuantity;
            }

            /// <summary>
            /// Keeps whichever magnitude is larger, stored or reported, so a late or stale exchange
            /// report cannot lower the filled amount. E.g. stored -5 on a sell and exchange 3
            /// leaves -5.
            /// </summary>
            public static void UpdateFilledQuantity(this SWOrder swOrder, bool isSell, decimal? exchangeFilledQuantity)
            {
                if (exchangeFilledQuantity == null) { return; }

                var absSWOrderFilledQuantity = Math.Abs(swOrder.FilledQuantity.GetValueOrDefault());
                var absExchangeFilledQuantity = Math.Abs(exchangeFilledQuantity.GetValueOrDefault());
                if (absExchangeFilledQuantity > absSWOrderFilledQuantity) { absSWOrderFilledQuantity = absExchangeFilledQuantity; }

                swOrder.FilledQuantity = isSell ? decimal.MinusOne * absSWOrderFilledQuantity : absSWOrderFilledQuantity;
            }

            public static void UpdateFilledQuantityQuote(this SWOrder swOrder, bool isSell, decimal? exchangeFilledQuantityQuote)
            {
                // A missing stored value counts as zero here, so the first non-null exchange value
                // is always taken.
                var absSWOrderFilledQuantityQuote = Math.Abs(swOrder.FilledQuantityQuote.GetValueOrDefault());

                if (exchangeFilledQuantityQuote != null)
                {
                    var absExchangeFilledQuantityQuote = Math.Abs(exchangeFilledQuantityQuote.GetValueOrDefault());
                    if (absExchangeFilledQuantityQuote > absSWOrderFilledQuantityQuote) { absSWOrderFilledQuantityQuote = absExchangeFilledQuantityQuote; }

                    swOrder.FilledQuantityQuote = isSell ? decimal.MinusOne * absSWOrderFilledQuantityQuote : absSWOrderFilledQuantityQuote;
                }
            }


            /// <summary>
            /// Null and zero prices are skipped because exchanges can report zero before any fill,
            /// which would overwrite a known average.
            /// </summary>
            public static void UpdateAveragePrice(this SWOrder swOrder, decimal? exchangeAveragePrice)
            {
                if (exchangeAveragePrice != null && exchangeAveragePrice.Value != decimal.Zero)
                {
                    swOrder.AveragePrice = exchangeAveragePrice.Value;
                }
            }


            /// <summary>
            /// Runs in three steps: take a non-zero exchange average price, then set the quote
            /// filled quantity from the exchange or, failing that, by converting the base filled
            /// quantity at the average price, and finally derive the average price from quote over
            /// base when the exchange sent none.
            /// </summary>
            public static async Task UpdateFilledQuantityQuoteAndAveragePrice(this SWOrder swOrder, IBob bob, bool isSell, decimal? exchangeFilledQuantityQuote, decimal? exchangeAveragePrice, TheCurrencyConverter theCurrencyConverter)
            {
                // Captured before any update so both branches compare against the quantity the
                // order held on entry.
                var absSWOrderFilledQuantityQuote = Math.Abs(swOrder.FilledQuantityQuote.GetValueOrDefault());

                if (exchangeAveragePrice != null && exchangeAveragePrice.Value != decimal.Zero)
                {
                    swOrder.AveragePrice = exchangeAveragePrice.Value;
                }

                if (exchangeFilledQuantityQuote != null)
                {
                    var absExchangeFilledQuantityQuote = Math.Abs(exchangeFilledQuantityQuote.GetValueOrDefault());
                    if (absExchangeFilledQuantityQuote > absSWOrderFilledQuantityQuote) { absSWOrderFilledQuantityQuote = absExchangeFilledQuantityQuote; }

                    swOrder.FilledQuantityQuote = isSell ? decimal.MinusOne * absSWOrderFilledQuantityQuote : absSWOrderFilledQuantityQuote;
                }
                else if (swOrder.FilledQuantity != null && swOrder.AveragePrice != null && bob.TryGetSWInstrument(swOrder.SymbolSW, out SWInstrumentDTO? swInst))
                {
                    // The two conditions above are actually mutually exclusive; in the first condition we are setting the values (including AveragePrice),
                    // while in the second contition we require the values to already be set, so the second cannot happen after the first,
                    // but that this still calculates a rough Quote Currency conversion even in cases where the Base Currency is the same as Quote (e.g. BTCUSD on Bitmex).

                    var convertedFQ = await InstrumentHelper.ConvertQuantityToQuoteCurrencyFromDefaultAndAveragePrice(theCurrencyConverter, swInst!, (decimal)swOrder.AveragePrice, Math.Abs((decimal)swOrder.FilledQuantity));
                    // A conversion only replaces the stored quote quantity when it is larger,
                    // matching the no-shrink rule of the exchange branch.
                    if (convertedFQ > absSWOrderFilledQuantityQuote)
                    {
                        swOrder.FilledQuantityQuote = isSell ? decimal.MinusOne * convertedFQ : convertedFQ;
                    }
                }

                // When calculating FilledQuantityQuote, we use AveragePrice for the calculation.
                // However, in cases where we are using cross instrument symbol pairs, the AveragePrice will be initially be the average price in the quote currency of the instrument being traded
                // and not the base currency of the main tradable symbol, but if the base currency of the instrument being traded is the same as the base currency of the main tradable symbol
                // (e.g. ETH/USDT on FTX, and BTCUSD on Bitmex), we can update the AveragePrice based on the FilledQuantityQuote and FilledQuantity.

                if (exchangeAveragePrice == null && swOrder.QuantityExchangeUnit == swOrder.BaseCurrency && swOrder.FilledQuantityQuote != null && swOrder.FilledQuantity != null && swOrder.FilledQuantity != decimal.Zero)
                {
                    // Both quantities carry the same isSell sign, so the ratio is a positive
                    // price: -5000 / -0.1 gives 50000.
                    swOrder.AveragePrice = swOrder.FilledQuantityQuote!.Value / swOrder.FilledQuantity!.Value;
                }
            }

            /// <summary>
            /// Zero quantity counts as Buy; only a strictly negative quantity is a Sell.
            /// </summary>
            public static BuySell GetBuySell(this SWOrder swOrder)
            {
                if (swOrder.QuantityExchange < decimal.Zero) { return BuySell.Sell; }
                return BuySell.Buy;
            }


            public static OrderSide GetOrderSide(this SWOrder swOrder)
            {
                // Uses the BuySell property, not GetBuySell, so that property must already be set
                // for a side to come out.
                if (swOrder.PositionSide == PositionSide.None || swOrder.BuySell == BuySell.None) { return OrderSide.None; }

                // Long and Short are hedge-mode legs where buying opens a long and closes a short;
                // Net is one-way mode, where the side is simply Buy or Sell.
                switch (swOrder.PositionSide)
                {
                    case PositionSide.Long:
                        switch (swOrder.BuySell)
                        {
                            case BuySell.Buy:
                                return OrderSide.OpenLong;
                            // Any non-Buy value reaching here is Sell, because None was returned
                            // above.
                            default:
                                return OrderSide.CloseLong;
                        }

                    case PositionSide.Short:
                        switch (swOrder.BuySell)
                        {
                            case BuySell.Buy:
                                return OrderSide.CloseShort;
                            default:
                                return OrderSide.OpenShort;
                        }

                    case PositionSide.Net:
                        switch (swOrder.BuySell)
                        {
                            case BuySell.Buy:
                                return OrderSide.Buy;
                            default:
                                return OrderSide.Sell;
                        }

                    default:
                        return OrderSide.None;
                }
            }

            public static void SetOrderHash(this SWOrder swOrder)
            {
                swOrder.UniqueId = (swOrder.ApiKeyUniqueId + "|" + swOrder.Id).GetDeterministicHashCode();
            }

            #endregion

            #region SW Fill Funcs

            public static BuySell GetBuySell(this SWFill swFill)
            {
                // Fills carry direction in the sign of FilledQuantity; zero is treated as Buy.
                if (swFill.FilledQuantity < decimal.Zero) { return BuySell.Sell; }
                return BuySell.Buy;
            }

            public static BuySell GetBuySell(this OrderToCalculateFillNotifications orderToCalculateFillNotifications)
            {
                if (orderToCalculateFillNotifications.QuantityExchange < decimal.Zero) { return BuySell.Sell; }
                return BuySell.Buy;
            }

            /// <summary>
            /// Accumulates rather than assigns, so calling it twice for the same fill counts that
            /// fee twice.
            /// </summary>
            public static void AddExchangeFee(this SWOrder swOrder, decimal fee)
            {
                swOrder.ExchangeFee += fee;
            }

            public static void SetFillHash(this SWFill swFill)
            {
                // Fills store the hash in HashCode, unlike balances, positions and orders, which
                // use UniqueId.
                swFill.HashCode = (swFill.ApiKeyUniqueId + "|" + swFill.Id).GetDeterministicHashCode();
            }

            #endregion

            public static void SetExchangeErrorMessageAndCode(
                this MITEVEX.Models.Logging.ExchangeError error, 
                ExchangeName exchange, 
                string errorMessage, 
                string errorCode, 
                ExchangeErrorHelper exchangeErrorHelper)
            {
                // Raw text and code are written before the override lookup so they remain in place
                // when no override exists.
                error.ExchangeErrorMessage = errorMessage;
                error.ExchangeErrorCode = errorCode;

                if (exchangeErrorHelper.TryGetExchangeErrorOverride(exchange, errorCode, errorMessage, out var errorOverride))
                {
                    // An override can only switch app logging off; a true or null setting leaves
                    // the error's current flag untouched.
                    if (errorOverride.WriteToAppLogs != null && errorOverride.WriteToAppLogs == false)
                    {
                        error.WriteToAppLogs = false;
                    }

                    // Severity is replaced whenever an override matches, even if the override
                    // leaves it at its default.
                    error.Severity = errorOverride.Severity;

                    if (!string.IsNullOrEmpty(errorOverride.NewTextMessage))
                    {
                        error.ExchangeErrorMessage = errorOverride.NewTextMessage;
                    }
                }
            }

            public static void SetExchangeErrorMessageAndCode(
                this SWTradeFeedback feedback, 
                ExchangeName exchange, 
                string errorMessage, 
                string errorCode, 
                ExchangeErrorHelper exchangeErrorHelper)
            {
                // ExchangeFeedback keeps the raw exchange message while ErrorMessage may be
                // replaced below by the override text.
                feedback.ExchangeFeedback = errorMessage;
                feedback.ErrorMessage = errorMessage;
                feedback.ErrorCode = errorCode;

                if (exchangeErrorHelper.TryGetExchangeErrorOverride(exchange, errorCode, errorMessage, out var errorOverride))
                {
                    // As with ExchangeError, only an explicit false from the override changes the
                    // logging flag.
                    if (errorOverride.WriteToAppLogs != null && errorOverride.WriteToAppLogs == false)
                    {
                        feedback.WriteToAppLogs = false;
                    }

                    feedback.ErrorSeverity = errorOverride.Severity;

                    if (!string.IsNullOrEmpty(errorOverride.NewTextMessage))
                    {
                        feedback.ErrorMessage = errorOverride.NewTextMessage;
                    }
                }
            }
    
            /// <summary>
            /// Marks the trade failed and copies the fields the exchange error already holds, so
            /// any override applied earlier by SetExchangeErrorMessageAndCode carries over.
            /// </summary>
            public static void PopulateFailedTradeFeedbackFromExchangeException(this SWTradeFeedback tf, ExchangeException ex)
            {
                tf.TradeState = TradeState.Failed;
                // ExchangeFeedback gets the whole error's string form rather than just its
                // message.
                tf.ExchangeFeedback = ex.ExchangeError.ToString();
                tf.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                tf.ErrorCode = ex.ExchangeError.ExchangeErrorCode;
                tf.WriteToAppLogs= ex.ExchangeError.WriteToAppLogs;
                tf.ErrorSeverity = ex.ExchangeError.Severity;
            }

            public static bool GetIsHedgeMode(this AccountInstrument ai)
            {
                // Only Hedge returns true; None, Oneway and any other value fall through to false.
                switch (ai.PositionMode)
                {
                    case PositionMode.None:
                        return false;
                    case PositionMode.Oneway:
                        return false;
                    case PositionMode.Hedge:
                        return true;
                }

                return false;
            }
        }
}
