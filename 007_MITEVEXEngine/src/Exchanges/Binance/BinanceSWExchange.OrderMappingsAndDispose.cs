/*
 * Translates the exchange's string and integer codes for order type, trigger reference, position
 * side, order state and time in force into the engine's enums, and tears the exchange down on
 * dispose. Each async mapper returns an engine value directly for a known code. For an
 * unrecognized code it logs a warning through LogWarningMessageOnce and returns the enum's Unknown
 * or None value, so callers get a value instead of an exception. GetPositionSide is synchronous
 * and never logs. Dispose first marks the shared exchange info as disposed, then releases timers,
 * price subscriptions and the margin-adjustment buffer, and calls the base Dispose last.
 */
#region


using ConcurrentCollections;

using Microsoft.Extensions.DependencyInjection;

using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

#endregion

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Matching is exact and case-sensitive, and a null string falls through to the default
        /// branch. Several codes collapse onto one engine type: STOP_LOSS and STOP_MARKET both give
        /// StopLossMarket, STOP and STOP_LOSS_LIMIT both give StopLimit, and TAKE_PROFIT and
        /// TAKE_PROFIT_LIMIT both give TakeProfitLimit.
        /// </summary>
        protected async Task<MITEVEX.Models.EngineModels.OrderType> GetOrderType(
            string orderType
        )
        {
            switch (orderType)
            {
                case "LIMIT":
                    return MITEVEX.Models.EngineModels.OrderType.Limit;
                case "MARKET":
                    return MITEVEX.Models.EngineModels.OrderType.Market;
                case "STOP_LOSS":
                    return MITEVEX.Models.EngineModels.OrderType.StopLossMarket;
                case "STOP_LOSS_LIMIT":
                    return MITEVEX.Models.EngineModels.OrderType.StopLimit;
                case "STOP_MARKET":
                    return MITEVEX.Models.EngineModels.OrderType.StopLossMarket;
                case "STOP":
                    return MITEVEX.Models.EngineModels.OrderType.StopLimit;
                case "TAKE_PROFIT":
                    return MITEVEX.Models.EngineModels.OrderType.TakeProfitLimit;
                case "TAKE_PROFIT_MARKET":
                    return MITEVEX.Models.EngineModels.OrderType.TakeProfitMarket;
                case "TAKE_PROFIT_LIMIT":
                    return MITEVEX.Models.EngineModels.OrderType.TakeProfitLimit;
                case "TRAILING_STOP_MARKET":
                    return MITEVEX.Models.EngineModels.OrderType.TrailingStop;
                // LIMIT_MAKER comes back as a plain Limit, so the returned type alone cannot tell
                // it apart from LIMIT.
                case "LIMIT_MAKER":
                    return MITEVEX.Models.EngineModels.OrderType.Limit;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine OrderType for an order on {Key.ExchangeName} from the string {orderType}");
                    return MITEVEX.Models.EngineModels.OrderType.Unknown;
            }
        }

        /// <summary>
        /// CONTRACT_PRICE is folded into LastPrice. An unknown or null code yields None rather than
        /// an Unknown value, so callers should treat None as "could not map".
        /// </summary>
        protected async Task<TriggerReferencePrice> GetTriggerReference(
            string referenceType
        ) {
            switch (referenceType) {
                case "MARK_PRICE":
                    return TriggerReferencePrice.MarkPrice;
                case "LAST_PRICE":
                    return TriggerReferencePrice.LastPrice;
                case "CONTRACT_PRICE":
                    return TriggerReferencePrice.LastPrice;
                default:
                    await Logger.LogWarningMessageOnce($"Could not determine TriggerReferenceType for an order on {Key.ExchangeName} from the string {referenceType}");
                    return TriggerReferencePrice.None;
            }
        }

        protected PositionSide GetPositionSide(
            string side
        )
        {
            // With a null side the null-conditional gives null, which matches no case and returns
            // Net. Upper-casing and trimming let " long " map to Long. Any other text, including
            // an empty string, also returns Net without a warning.
            switch (side?.ToUpper()
                        .Trim())
            {
                case "LONG":
                    return PositionSide.Long;
                case "SHORT":
                    return PositionSide.Short;
                default:
                    return PositionSide.Net;
            }
        }

        /// <summary>
        /// Terminal codes collapse: EXPIRED counts as Cancelled, while REJECT and EXPIRED_IN_MATCH
        /// count as Rejected. EXECUTING is treated as Open and ALL_DONE as Filled. Matching is
        /// exact and case-sensitive.
        /// </summary>
        protected async Task<MITEVEX.Models.EngineModels.OrderState> GetOrderState(
            string orderState
        )
        {
            switch (orderState)
            {
                case "NEW":
                    return MITEVEX.Models.EngineModels.OrderState.Open;
                case "PARTIALLY_FILLED":
                    return MITEVEX.Models.EngineModels.OrderState.PartFilled;
                case "FILLED":
                    return MITEVEX.Models.EngineModels.OrderState.Filled;
                case "CANCELED":
                    return MITEVEX.Models.EngineModels.OrderState.Cancelled;
                case "PENDING_CANCEL":
                    return MITEVEX.Models.EngineModels.OrderState.Cancelling;
                case "REJECTED":
                    return MITEVEX.Models.EngineModels.OrderState.Rejected;
                case "EXPIRED":
                    return MITEVEX.Models.EngineModels.OrderState.Cancelled;
                case "EXECUTING":
                    return MITEVEX.Models.EngineModels.OrderState.Open;
                case "ALL_DONE":
                    return MITEVEX.Models.EngineModels.OrderState.Filled;
                case "REJECT":
                    return MITEVEX.Models.EngineModels.OrderState.Rejected;
                case "EXPIRED_IN_MATCH":
                    return MITEVEX.Models.EngineModels.OrderState.Rejected;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine OrderState for an order on {Key.ExchangeName} from the string {orderState}");
                    return MITEVEX.Models.EngineModels.OrderState.Unknown;
            }
        }

        /*
         * A general function that gets time in force for most orders
         */
        protected async Task<MITEVEX.Models.EngineModels.TimeInForce> GetTimeInForce(
            string timeInForce)
        {
            switch (timeInForce)
            {
                case "GTC":
                    return MITEVEX.Models.EngineModels.TimeInForce.GTC;
                // GTX is reported as GTC, so after mapping the engine cannot distinguish the two.
                case "GTX":
                    return MITEVEX.Models.EngineModels.TimeInForce.GTC;
                case "IOC":
                    return MITEVEX.Models.EngineModels.TimeInForce.IOC;
                case "FOK":
                    return MITEVEX.Models.EngineModels.TimeInForce.FOK;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine TimeInForce for an order on {Key.ExchangeName} from the string {timeInForce}");
                    return MITEVEX.Models.EngineModels.TimeInForce.Unknown;
            }
        }

        /**
         * Constructs an Order State from a Binance integer order state
         */
        protected async Task<MITEVEX.Models.EngineModels.OrderState> GetOrderStateForWebsocketOptions(
           int orderState)
        {
                // Codes 0 and 1 both map to Received. Any value outside 0 to 7, such as -1 or 8,
                // logs a warning and returns Unknown.
                switch (orderState)
                {
                    case 0:
                        return MITEVEX.Models.EngineModels.OrderState.Received;
                    case 1:
                        return MITEVEX.Models.EngineModels.OrderState.Received;
                    case 2:
                        return MITEVEX.Models.EngineModels.OrderState.Open;
                    case 3:
                        return MITEVEX.Models.EngineModels.OrderState.Rejected;
                    case 4:
                        return MITEVEX.Models.EngineModels.OrderState.PartFilled;
                    case 5:
                        return MITEVEX.Models.EngineModels.OrderState.Filled;
                    case 6:
                        return MITEVEX.Models.EngineModels.OrderState.Cancelling;
                    case 7:
                        return MITEVEX.Models.EngineModels.OrderState.Cancelled;
                    default:
                        await Logger.LogWarningMessageOnce(
                            $"Could not determine OrderState for an order on {Key.ExchangeName} from the integer {orderState}");
                        return MITEVEX.Models.EngineModels.OrderState.Unknown;
                }
               
        }

        public override void Dispose()
        {
            _swExchangeInfo.IsDisposed = true; // Prevents new subscriptions
            // Each timer is disposed and then set to null, so a second Dispose call finds null and
            // the null-conditional skips it instead of disposing twice.
            _timerBPORecon?.Dispose();
            _timerBPORecon = null;
            _timerMarginModeLeverage?.Dispose();
            _timerMarginModeLeverage = null;
            _timerHedgeMode?.Dispose();
            _timerHedgeMode = null;
            _timerStakingBalances?.Dispose();
            _timerStakingBalances = null;
            // Unsubscription for a futures kind happens only when that kind's authentication did
            // not fail. Each kind is paired with its own price handler, so the USDT-margined and
            // coin-margined handlers are released independently.
            if (!_usdtMarginedFuturesAuthenticationFailed)
            {
                UnsubscribeFromAllSWPricesInTheBackground(
                    ExchangeInstrumentKind.USDTMarginedFuture,
                    OnUSDTMarginedSWPrice);
            }

            if (!_coinMarginedFuturesAuthenticationFailed)
            {
                UnsubscribeFromAllSWPricesInTheBackground(
                    ExchangeInstrumentKind.CoinMarginedFuture,
                    OnCoinMarginedSWPrice);
            }

            // The buffer goes back through the shared buffer manager rather than being disposed
            // directly. base.Dispose runs only after all of this class's own resources have been
            // released.
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_bufferMarginAdjustments);
            base.Dispose();
        }
    }
}
