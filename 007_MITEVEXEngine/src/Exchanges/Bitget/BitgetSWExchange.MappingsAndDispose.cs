/*
 * Translates in both directions between the engine's order, position and instrument enums and the
 * strings Bitget's APIs send and expect. It also picks the private-API query delegate for an
 * instrument kind and plan type. Most mappers throw NotImplementedException on an unrecognised
 * value, so an unexpected exchange string surfaces as an exception. GetOrderState and
 * GetTimeInForce fall back to Unknown instead, and GetTimeInForce returns GTC for empty input.
 * CheckAndSetPermissionFlags walks an exception tree through FlattenExchangeExceptions and sets
 * the instance's spot and futures permission flags. Dispose marks the exchange info disposed,
 * releases two timers, then calls the base.
 */
using NuGet.Versioning;
using Org.BouncyCastle.Bcpg.OpenPgp;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OrderType = MITEVEX.Models.EngineModels.OrderType;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public partial class BitgetSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Chooses by instrument kind first, then by planType; a null planType selects the plain
        /// order query. Only three plan types are accepted here, fewer than
        /// GetOrderTypeForTriggerOrder maps, so a value such as "pos_loss" throws. Any kind other
        /// than the three futures kinds, Spot included, also throws. Example: (CoinMarginedFuture,
        /// "track_plan") returns QueryCoinFuturesTrailingTriggerOrder, a delegate taking two
        /// strings.
        /// </summary>
        private Func<string, string, Task<Bitget_Futures_Order>> GetQueryOrderMethod(ExchangeInstrumentKind exchangeInstrumentKind, string? planType = null)
        {
            switch (exchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    switch (planType)
                    {
                        case "normal_plan":
                            return _bitgetPrivateExchange.QueryUSDTFuturesLimitTriggerOrder;
                        case "profit_loss":
                            return _bitgetPrivateExchange.QueryUSDTFuturesTpSlTriggerOrder;
                        case "track_plan":
                            return _bitgetPrivateExchange.QueryUSDTFuturesTrailingTriggerOrder;
                        case null:
                            return _bitgetPrivateExchange.QueryUSDTFuturesOrder;
                        default:
                            throw new NotImplementedException($"Could not find query order method exchange Bitget for planType kind {planType}");
                    }

                case ExchangeInstrumentKind.USDCFuture:
                    switch (planType)
                    {
                        case "normal_plan":
                            return _bitgetPrivateExchange.QueryUSDCFuturesLimitTriggerOrder;
                        case "profit_loss":
                            return _bitgetPrivateExchange.QueryUSDCFuturesTpSlTriggerOrder;
                        case "track_plan":
                            return _bitgetPrivateExchange.QueryUSDCFuturesTrailingTriggerOrder;
                        case null:
                            return _bitgetPrivateExchange.QueryUSDCFuturesOrder;
                        default:
                            throw new NotImplementedException($"Could not find query order method exchange Bitget for planType kind {planType}");
                    }

                case ExchangeInstrumentKind.CoinMarginedFuture:
                    switch (planType)
                    {
                        case "normal_plan":
                            return _bitgetPrivateExchange.QueryCoinFuturesLimitTriggerOrder;
                        case "profit_loss":
                            return _bitgetPrivateExchange.QueryCoinFuturesTpSlTriggerOrder;
                        case "track_plan":
                            return _bitgetPrivateExchange.QueryCoinFuturesTrailingTriggerOrder;
                        case null:
                            return _bitgetPrivateExchange.QueryCoinFuturesOrder;
                        default:
                            throw new NotImplementedException($"Could not find query order method exchange Bitget for planType kind {planType}");
                    }

                default:
                    throw new NotImplementedException($"Could not find query order method exchange Bitget for exchange instrument kind {exchangeInstrumentKind}");
            }
        }

        /// <summary>
        /// The input is lower-cased and trimmed first, so " Sell " gives Short. Both order-side
        /// words (buy/sell) and position words (long/short) are accepted. A null argument fails at
        /// ToLower before the switch is reached.
        /// </summary>
        private MITEVEX.Models.EngineModels.PositionSide GetPositionSide(string positionSide)
        {
            switch (positionSide.ToLower().Trim())
            {
                case "sell":
                    return MITEVEX.Models.EngineModels.PositionSide.Short;
                case "buy":
                    return MITEVEX.Models.EngineModels.PositionSide.Long;
                case "short":
                    return MITEVEX.Models.EngineModels.PositionSide.Short;
                case "long":
                    return MITEVEX.Models.EngineModels.PositionSide.Long;
                case "net":
                    return MITEVEX.Models.EngineModels.PositionSide.Net;
                default:
                    throw new NotImplementedException("Unknown position side");
            }
        }
        /// <summary>
        /// Unlike GetPositionSide, the match is case-sensitive. Both spellings of cancelled, and a
        /// null state, give Cancelled. Any other string is logged through LogWarningMessageOnce and
        /// returns Unknown rather than throwing, so callers have to handle Unknown. The method is
        /// async only because of that logging call.
        /// </summary>
        private async Task<OrderState> GetOrderState(string orderState)
        {
            switch (orderState)
            {
                case "live":
                    return OrderState.Open;
                case "partially_filled":
                    return OrderState.PartFilled;
                case "filled":
                    return OrderState.Filled;
                case "canceled":
                    return OrderState.Cancelled;
                case "cancelled":
                    return OrderState.Cancelled;
                case null:
                    return OrderState.Cancelled;
            }

            await Logger.LogWarningMessageOnce($"Could not determine OrderState for an order on {Key.ExchangeName.ToString()} from the string {orderState}", null);
            return OrderState.Unknown;
        }
        /// <summary>
        /// Upper-case, dash-separated product names. Wallet maps to "P2P", and any other kind, such
        /// as CrossMargin, throws.
        /// </summary>
        private string GetProductType(ExchangeInstrumentKind exchangeInstrumentKind)
        {
            switch (exchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return "USDT-FUTURES";
                case ExchangeInstrumentKind.USDCFuture:
                    return "USDC-FUTURES";
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return "COIN-FUTURES";
                case ExchangeInstrumentKind.Spot:
                    return "SPOT";
                case ExchangeInstrumentKind.Wallet:
                    return "P2P";
                default:
                    throw new NotImplementedException($"Non spot instrument {exchangeInstrumentKind} not yet catered for");
            }
        }
        /// <summary>
        /// Same five kinds as GetProductType, in lower case with underscores. These values equal
        /// GetAccountType's for the same kinds.
        /// </summary>
        private string GetProductTypeUnderscoreInsteadOfDash(ExchangeInstrumentKind exchangeInstrumentKind)
        {
            switch (exchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return "usdt_futures";
                case ExchangeInstrumentKind.USDCFuture:
                    return "usdc_futures";
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return "coin_futures";
                case ExchangeInstrumentKind.Spot:
                    return "spot";
                case ExchangeInstrumentKind.Wallet:
                    return "p2p";
                default:
                    throw new NotImplementedException($"Non spot instrument {exchangeInstrumentKind} not yet catered for");
            }
        }
        /// <summary>
        /// USDT and USDC futures use fixed coins. Coin-margined futures use the instrument's
        /// BaseCurrency, so instrument is read only in that case.
        /// </summary>
        private string GetMarginCoin(ExchangeInstrumentKind exchangeInstrumentKind, ISWInstrument instrument)
        {
            switch (exchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return "USDT";
                case ExchangeInstrumentKind.USDCFuture:
                    return "USDC";
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return instrument.BaseCurrency;
                default:
                    throw new NotImplementedException($"Non spot instrument {exchangeInstrumentKind} not yet catered for get margin coin");
            }
        }
        /// <summary>
        /// Null and empty plan types give Unknown rather than throwing. "profit_loss" needs
        /// OrderSource to tell market from limit, so it defers to GetSLTPOrderType. Several aliases
        /// converge: track_plan, moving_plan and mtpsl all give TrailingStop, and pos_loss, psl and
        /// sl all give StopLossMarket.
        /// </summary>
        private OrderType GetOrderTypeForTriggerOrder(Bitget_Futures_Order bo)
        {
            switch (bo.PlanType)
            {
                case null:
                    return OrderType.Unknown;
                case "":
                    return OrderType.Unknown;
                case "normal_plan":
                    return OrderType.Trigger;
                case "profit_loss":
                    return GetSLTPOrderType(bo);
                case "track_plan":
                    return OrderType.TrailingStop;
                case "pos_profit":
                    return OrderType.TakeProfitMarket;
                case "pos_loss":
                    return OrderType.StopLossMarket;
                case "profit_plan":
                    return OrderType.TakeProfitLimit;
                case "loss_plan":
                    return OrderType.StopLossLimit;
                case "moving_plan":
                    return OrderType.TrailingStop;
                case "mtpsl":
                    return OrderType.TrailingStop;
                case "psl":
                    return OrderType.StopLossMarket;
                case "ptp":
                    return OrderType.TakeProfitMarket;
                case "tp":
                    return OrderType.TakeProfitMarket;
                case "sl":
                    return OrderType.StopLossMarket;
                case "pl":
                    return OrderType.Trigger;
                default:
                    throw new NotImplementedException("Unknown plan type " + bo.PlanType + " for order in exchange Bitget");
            }
        }
        /// <summary>
        /// Case-insensitive. "total" and "amount" both map to Trigger. A null argument fails at
        /// ToLower.
        /// </summary>
        private OrderType GetOrderType(string orderType)
        {
            switch (orderType.ToLower())
            {
                case "market":
                    return OrderType.Market;
                case "limit":
                    return OrderType.Limit;
                case "total":
                    return OrderType.Trigger;
                case "amount":
                    return OrderType.Trigger;
                default:
                    throw new NotImplementedException("Unknown order type for order " + orderType + " Bitget");
            }
        }
        private TimeInForce GetTimeInForce(string force)
        {
            if (string.IsNullOrEmpty(force))
            {
                // Defaulting to GoodTillCancel if TimeInForce is not present on trigger orders
                return TimeInForce.GTC;
            }

            // Lower-casing lets "GTC" and "gtc" match. post_only is reported as GTC, so the
            // post-only setting is absent from the returned value. Unrecognised strings give
            // Unknown rather than throwing.
            switch (force.ToLower())
            {
                case "gtc":
                    return TimeInForce.GTC;
                case "ioc":
                    return TimeInForce.IOC;
                case "fok":
                    return TimeInForce.FOK;
                case "post_only":
                    return TimeInForce.GTC;
                default:
                    return TimeInForce.Unknown;
            }
        }
        /// <summary>
        /// Reverse of GetOrderTypeForTriggerOrder. Every result except "normal" maps back to the
        /// same OrderType there; for example StopLossMarket gives "pos_loss", which maps back to
        /// StopLossMarket. Unknown gives null. Market and any other unlisted type throw.
        /// </summary>
        private string GetPlanType(OrderType orderType)
        {
            switch (orderType)
            {
                case OrderType.Unknown:
                    return null;
                case OrderType.Trigger:
                    return "normal_plan";
                case OrderType.TrailingStop:
                    return "moving_plan";
                case OrderType.StopLossMarket:
                    return "pos_loss";
                case OrderType.TakeProfitMarket:
                    return "pos_profit";
                case OrderType.TakeProfitLimit:
                    return "profit_plan";
                case OrderType.StopLossLimit:
                    return "loss_plan";
                case OrderType.Limit:
                    return "normal";
                default:
                    throw new NotImplementedException($"Unknown order type {orderType} for exchange Bitget");
            }
        }
        /// <summary>
        /// Used only for "profit_loss" plans. The source string decides profit versus loss and
        /// market versus limit, and anything else throws.
        /// </summary>
        private OrderType GetSLTPOrderType(Bitget_Futures_Order bo)
        {
            switch (bo.OrderSource)
            {
                case "profit_market":
                    return OrderType.TakeProfitMarket;
                case "profit_limit":
                    return OrderType.TakeProfitLimit;
                case "loss_market":
                    return OrderType.StopLossMarket;
                case "loss_limit":
                    return OrderType.StopLossLimit;
                default:
                    throw new NotImplementedException("Unknown order source " + bo.OrderSource + " for order in exchange Bitget");
            }
        }
        /// <summary>
        /// The same strings as GetProductTypeUnderscoreInsteadOfDash for its five kinds, plus the
        /// two margin kinds, which GetProductType would reject.
        /// </summary>
        private string GetAccountType(ExchangeInstrumentKind exchangeInstrumentKind)
        {
            switch (exchangeInstrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    return "spot";
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return "coin_futures";
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return "usdt_futures";
                case ExchangeInstrumentKind.USDCFuture:
                    return "usdc_futures";
                case ExchangeInstrumentKind.Wallet:
                    return "p2p";
                case ExchangeInstrumentKind.CrossMargin:
                    return "crossed_margin";
                case ExchangeInstrumentKind.IsolatedMargin:
                    return "isolated_margin";
                default:
                    throw new NotImplementedException($"Exchange instrument kind {exchangeInstrumentKind}");
            }
        }

        /// <summary>
        /// For every exchange exception in the tree whose error code is in _permissionErrorCodes,
        /// the message decides the flag: "future" sets the futures flag, otherwise "spot" sets the
        /// spot flag. Matching is a case-sensitive substring test, and a message containing both
        /// words sets only the futures flag. The logged text reports each permission as the
        /// negation of its flag.
        /// </summary>
        private async Task CheckAndSetPermissionFlags(Exception ex)
        {
            // Becomes true only if this call switches a flag from false to true, so a repeat of an
            // already recorded failure logs nothing.
            bool sendEmail = false;

            foreach (var exception in FlattenExchangeExceptions(ex))
            {
                if (_permissionErrorCodes.Contains(exception.ExchangeError?.ExchangeErrorCode))
                {
                    var errorMessage = exception.ExchangeError?.ExchangeErrorMessage ?? "";

                    // "future" also matches "futures". A null message becomes "", which matches
                    // neither branch, so a code match with no message sets no flag.
                    if (errorMessage.Contains("future"))
                    {
                        if (!_futuresPermissionFailed) sendEmail = true;
                        _futuresPermissionFailed = true;
                    }
                    else if (errorMessage.Contains("spot"))
                    {
                        if (!_spotPermissionFailed) sendEmail = true;
                        _spotPermissionFailed = true;
                    }
                }
            }

            if (sendEmail)
            {
                await Logger.LogWarningMessageOnce(
                    $"The API key used to connect to Bitget is missing required permissions. " +
                    $"Spot permission: {!_spotPermissionFailed}, Futures permission: {!_futuresPermissionFailed}. " +
                    $"Affected API calls have been disabled. Please update the API key permissions and reconnect the account.", null);
            }
        }

        /// <summary>
        /// Yields depth-first: the exception itself if it is an ExchangeException, then everything
        /// under each AggregateException inner exception, then everything under InnerException.
        /// Example: an AggregateException wrapping an ExchangeException A yields A. A plain
        /// exception with no inner exception yields nothing.
        /// </summary>
        private static IEnumerable<ExchangeException> FlattenExchangeExceptions(Exception ex)
        {
            if (ex is ExchangeException ee)
                yield return ee;

            if (ex is AggregateException aggEx)
            {
                foreach (var inner in aggEx.InnerExceptions)
                    foreach (var exception in FlattenExchangeExceptions(inner))
                        yield return exception;
            }

            if (ex.InnerException is not null)
            {
                foreach (var exception in FlattenExchangeExceptions(ex.InnerException))
                    yield return exception;
            }
        }
        /// <summary>
        /// IsDisposed is set before the timers stop. Each timer field is nulled after disposal, so
        /// a second Dispose call skips them through the null-conditional. The base class is
        /// disposed last.
        /// </summary>
        public override void Dispose()
        {
            _swExchangeInfo.IsDisposed = true;
            _bpoReconTimer?.Dispose();
            _bpoReconTimer = null;

            _leverageAndMarginUpdateTimer?.Dispose();
            _leverageAndMarginUpdateTimer = null;

            base.Dispose();
        }
    }
}
