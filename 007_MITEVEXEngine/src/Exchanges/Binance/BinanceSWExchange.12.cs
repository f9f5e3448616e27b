#region


using ConcurrentCollections;

using Microsoft.Extensions.DependencyInjection;

using MITEVEX.Core.Enums;
using MITEVEX.Core.Helpers;
using MITEVEX.Engine.Helpers;
using MITEVEX.Engine.Messages;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.Functions;
using MITEVEX.WebService.Models;

#endregion

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Several exchange codes share one engine type. STOP_LOSS and STOP_MARKET both become
        /// StopMarket, STOP and STOP_LOSS_LIMIT both become StopLimit, and TAKE_PROFIT becomes
        /// TakeProfitLimit. Matching is case-sensitive, so a lower-case code falls to Unknown.
        /// </summary>
        protected async Task<Models.EngineModels.OrderType> GetOrderType(
            string orderType
        )
        {
            switch (orderType)
            {
                case "LIMIT":
                    return Models.EngineModels.OrderType.Limit;
                case "MARKET":
                    return Models.EngineModels.OrderType.Market;
                case "STOP_LOSS":
                    return Models.EngineModels.OrderType.StopMarket;
                case "STOP_LOSS_LIMIT":
                    return Models.EngineModels.OrderType.StopLimit;
                case "STOP_MARKET":
                    return Models.EngineModels.OrderType.StopMarket;
                case "STOP":
                    return Models.EngineModels.OrderType.StopLimit;
                case "TAKE_PROFIT":
                    return Models.EngineModels.OrderType.TakeProfitLimit;
                case "TAKE_PROFIT_MARKET":
                    return Models.EngineModels.OrderType.TakeProfitMarket;
                case "TAKE_PROFIT_LIMIT":
                    return Models.EngineModels.OrderType.TakeProfitLimit;
                case "TRAILING_STOP_MARKET":
                    return Models.EngineModels.OrderType.TrailingStopMarket;
                // LIMIT_MAKER becomes a plain Limit, so the maker-only flag is not kept in the
                // result.
                case "LIMIT_MAKER":
                    return Models.EngineModels.OrderType.Limit;
                // Any code not listed, null included, logs one warning and returns Unknown rather
                // than throwing, so callers must handle Unknown.
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine OrderType for an order on {Key.ExchangeName} from the string {orderType}");
                    return Models.EngineModels.OrderType.Unknown;
            }
        }

        protected async Task<TriggerReferencePrice> GetTriggerReference(
            string referenceType
        ) {
            switch (referenceType) {
                case "MARK_PRICE":
                    return TriggerReferencePrice.Mark;
                case "LAST_PRICE":
                    return TriggerReferencePrice.Last;
                // CONTRACT_PRICE is treated the same as LAST_PRICE.
                case "CONTRACT_PRICE":
                    return TriggerReferencePrice.Last;
                default:
                    await Logger.LogWarningMessageOnce($"Could not determine TriggerReferenceType for an order on {Key.ExchangeName} from the string {referenceType}");
                    return TriggerReferencePrice.Unknown;
            }
        }

        /// <summary>
        /// Unlike the other mappers, this one never logs. Null, "BOTH" and any other unrecognised
        /// text all return Both.
        /// </summary>
        protected PositionSide GetPositionSide(
            string side
        )
        {
            // Upper-casing and trimming let " long" or "Short" match. The null-conditional sends a
            // null side to the default branch.
            switch (side?.ToUpper()
                        .Trim())
            {
                case "LONG":
                    return PositionSide.Long;
                case "SHORT":
                    return PositionSide.Short;
                default:
                    return PositionSide.Both;
            }
        }

        protected async Task<Models.EngineModels.OrderState> GetOrderState(
            string orderState
        )
        {
            switch (orderState)
            {
                case "NEW":
                    return Models.EngineModels.OrderState.Open;
                case "PARTIALLY_FILLED":
                    return Models.EngineModels.OrderState.PartiallyFilled;
                case "FILLED":
                    return Models.EngineModels.OrderState.Filled;
                case "CANCELED":
                    return Models.EngineModels.OrderState.Cancelled;
                case "PENDING_CANCEL":
                    return Models.EngineModels.OrderState.PendingCancel;
                case "REJECTED":
                    return Models.EngineModels.OrderState.Rejected;
                case "EXPIRED":
                    return Models.EngineModels.OrderState.Cancelled;
                // EXECUTING is treated as still open, and ALL_DONE as fully filled.
                case "EXECUTING":
                    return Models.EngineModels.OrderState.Open;
                case "ALL_DONE":
                    return Models.EngineModels.OrderState.Filled;
                case "REJECT":
                    return Models.EngineModels.OrderState.Rejected;
                case "EXPIRED_IN_MATCH":
                    return Models.EngineModels.OrderState.Rejected;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine OrderState for an order on {Key.ExchangeName} from the string {orderState}");
                    return Models.EngineModels.OrderState.Unknown;
            }
        }

        /*
         * A general function that gets time in force for most orders
         */
        protected async Task<Models.EngineModels.TimeInForce> GetTimeInForce(
            string timeInForce)
        {
            switch (timeInForce)
            {
                case "GTC":
                    return Models.EngineModels.TimeInForce.GoodTillCancelled;
                // GTX becomes GoodTillCancelled, so it cannot be told apart from GTC after
                // mapping.
                case "GTX":
                    return Models.EngineModels.TimeInForce.GoodTillCancelled;
                case "IOC":
                    return Models.EngineModels.TimeInForce.ImmediateOrCancel;
                case "FOK":
                    return Models.EngineModels.TimeInForce.FillOrKill;
                default:
                    await Logger.LogWarningMessageOnce(
                        $"Could not determine TimeInForce for an order on {Key.ExchangeName} from the string {timeInForce}");
                    return Models.EngineModels.TimeInForce.Unknown;
            }
        }

        /**
         * Constructs an Order State from a Binance integer order state
         */
        protected async Task<Models.EngineModels.OrderState> GetOrderStateForWebsocketOptions(
           int orderState)
        {
                switch (orderState)
                {
                    // Both 0 and 1 map to Pending. Any value outside 0 to 7 logs a warning and
                    // returns Unknown.
                    case 0:
                        return Models.EngineModels.OrderState.Pending;
                    case 1:
                        return Models.EngineModels.OrderState.Pending;
                    case 2:
                        return Models.EngineModels.OrderState.Open;
                    case 3:
                        return Models.EngineModels.OrderState.Rejected;
                    case 4:
                        return Models.EngineModels.OrderState.PartiallyFilled;
                    case 5:
                        return Models.EngineModels.OrderState.Filled;
                    case 6:
                        return Models.EngineModels.OrderState.PendingCancel;
                    case 7:
                        return Models.EngineModels.OrderState.Cancelled;
                    default:
                        await Logger.LogWarningMessageOnce(
                            $"Could not determine OrderState for an order on {Key.ExchangeName} from the integer {orderState}");
                        return Models.EngineModels.OrderState.Unknown;
                }
               
        }

        public override void Dispose()
        {
            _swExchangeInfo.IsDisposed = true; // Prevents new subscriptions
            // Each timer is set to null after disposal, so a second Dispose call skips it through
            // the null-conditional.
            _timerBPORecon?.Dispose();
            _timerBPORecon = null;
            _timerMarginModeLeverage?.Dispose();
            _timerMarginModeLeverage = null;
            _timerHedgeMode?.Dispose();
            _timerHedgeMode = null;
            // Unsubscribing is skipped for a futures kind whose authentication failed. These calls
            // run in the background, so Dispose does not wait for them to finish.
            if (!_usdtMarginedFuturesAuthenticationFailed)
            {
                UnsubscribeFromAllSWPricesInTheBackground(
                    ExchangeInstrumentKind.BinanceUSDTMarginedFutures,
                    OnUSDTMarginedSWPrice);
            }

            if (!_coinMarginedFuturesAuthenticationFailed)
            {
                UnsubscribeFromAllSWPricesInTheBackground(
                    ExchangeInstrumentKind.BinanceCoinMarginedFutures,
                    OnCoinMarginedSWPrice);
            }

            // The margin adjustment buffer is released before base.Dispose runs.
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_bufferMarginAdjustments);
            base.Dispose();
        }
    }
}
