using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit;

public partial class BybitSWExchange : SWExchangeBase
{
    private Task SetPermissions()
    {
        _accountConfig.SetPermissions();
        return Task.CompletedTask;
    }

    private string GetMessageToAppendToAuthenticationFailure()
    {
        return "Please check the permissions and IP whitelist of this API key on Bybit.";
    }

    /// <summary>
    /// Bybit's positionIdx: 0 one-way mode, 1 the buy side and 2 the sell side of hedge mode.
    /// </summary>
    private PositionSide GetPositionSide(string? positionIndex)
    {
        switch (positionIndex)
        {
            case "1":
                return PositionSide.Long;
            case "2":
                return PositionSide.Short;
            default:
                return PositionSide.Net;
        }
    }

    private int GetPositionIdx(PositionSide positionSide)
    {
        switch (positionSide)
        {
            case PositionSide.Long:
                return 1;
            case PositionSide.Short:
                return 2;
            default:
                return 0;
        }
    }

    private async Task<OrderType> GetOrderType(string? orderType, string? stopOrderType)
    {
        switch (stopOrderType)
        {
            case null:
            case "":
                break;
            case "TakeProfit":
            case "PartialTakeProfit":
                return orderType == "Limit" ? OrderType.TakeProfitLimit : OrderType.TakeProfitMarket;
            case "StopLoss":
            case "PartialStopLoss":
                return orderType == "Limit" ? OrderType.StopLossLimit : OrderType.StopLossMarket;
            case "TrailingStop":
                return OrderType.TrailingStop;
            default:
                return orderType == "Limit" ? OrderType.StopLimit : OrderType.Trigger;
        }

        switch (orderType)
        {
            case "Limit":
                return OrderType.Limit;
            case "Market":
                return OrderType.Market;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderType for an order on " + Key.ExchangeName + " from the string " + orderType, null);
                return OrderType.Unknown;
        }
    }

    private async Task<OrderState> GetOrderState(string? orderStatus)
    {
        switch (orderStatus)
        {
            case "Created":
                return OrderState.Received;
            case "New":
                return OrderState.Open;
            case "PartiallyFilled":
                return OrderState.PartFilled;
            case "Filled":
                return OrderState.Filled;
            case "Untriggered":
                return OrderState.Untriggered;
            case "Triggered":
                return OrderState.Open;
            case "Rejected":
                return OrderState.Rejected;
            case "Cancelled":
            case "PartiallyFilledCanceled":
            case "Deactivated":
                return OrderState.Cancelled;
            default:
                await Logger.LogWarningMessageOnce("Could not determine OrderState for an order on " + Key.ExchangeName + " from the string " + orderStatus, null);
                return OrderState.Unknown;
        }
    }

    private async Task<TimeInForce> GetTimeInForce(string? timeInForce)
    {
        switch (timeInForce)
        {
            case "GTC":
            case "PostOnly":
                return TimeInForce.GTC;
            case "IOC":
                return TimeInForce.IOC;
            case "FOK":
                return TimeInForce.FOK;
            default:
                await Logger.LogWarningMessageOnce("Could not determine TimeInForce for an order on " + Key.ExchangeName + " from the string " + timeInForce, null);
                return TimeInForce.Unknown;
        }
    }

    /// <summary>
    /// The settlement coins of this exchange's instruments of the kind, for example USDT and USDC
    /// for linear contracts.
    /// </summary>
    private List<string> GetSettlementCurrenciesForExchangeInstrumentKind(ExchangeInstrumentKind exchangeInstrumentKind)
    {
        return Bob.GetSWInstruments()
            .Where(i => i.ExchangeInstrumentKind == exchangeInstrumentKind && !string.IsNullOrEmpty(i.SettlementCurrency))
            .Select(i => i.SettlementCurrency)
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// Linear private data is queried per settlement coin; the answers are joined.
    /// </summary>
    private async Task<List<T>> GetLinearPrivateDataBySettlementCurrency<T>(Func<string, Task<List<T>>> query)
    {
        var result = new List<T>();
        foreach (var settleCoin in GetSettlementCurrenciesForExchangeInstrumentKind(ExchangeInstrumentKind.LinearDerivative))
        {
            result.AddRange(await query(settleCoin));
        }
        return result;
    }

    /// <summary>
    /// 70% of the requests still available on the endpoint's per-member limit.
    /// </summary>
    private async Task<int> GetAvailableRequestsPerSecondForRateLimitTopic(string endPoint, string category)
    {
        var syncContext = (BybitSyncContext)PrivateExchange.Requestor.SyncContext;
        if (!syncContext.BybitApiKeyToUserIdMapping.TryGetValue(Key.UniqueId, out var memberId))
            return 1;

        var rateLimitModelUniqueId = RateLimitHelper.GetRateLimitModelUniqueId(memberId, PrivateExchange.Requestor.HttpRequestorId, endPoint + "|" + category);
        var rateLimitSnapShot = await syncContext.GetRateLimitSnapshot(rateLimitModelUniqueId);
        return (int)Math.Floor(rateLimitSnapShot.Available * 0.7);
    }

    private SWPosition SetupSWPositionStaticInformation(string positionKey, AccountInstrument accountInstrument)
    {
        SWPosition swPosition = GetNewSWPosition(positionKey);
        swPosition.InstrumentHashCode = accountInstrument.HashCode;
        swPosition.ExchangeInstrumentKind = accountInstrument.ExchangeInstrumentKind;
        swPosition.SymbolExchange = accountInstrument.SymbolExchange;
        swPosition.SymbolSW = accountInstrument.SymbolSW;
        swPosition.InstrumentKind = accountInstrument.InstrumentKind;
        swPosition.BaseCurrency = accountInstrument.BaseCurrency;
        swPosition.SWDisplayBaseCurrency = accountInstrument.SWDisplayBaseCurrency;
        swPosition.QuoteCurrency = accountInstrument.QuoteCurrency;
        swPosition.SettlementCurrency = accountInstrument.SettlementCurrency;
        swPosition.ExposureCurrency = accountInstrument.GetExposureCurrency();
        swPosition.ExpiryDateTime = accountInstrument.ExpiryDateTime;
        return swPosition;
    }

    /// <summary>
    /// Open isolated-margin positions may have margin added or removed: up to the settlement
    /// currency's available balance, and down to what keeps the position above its maintenance
    /// and initial margin.
    /// </summary>
    private async Task ProcessPositionMarginAdjustments(EmptyBufferType type)
    {
        var allPositions = _positions.Values.Where(x => Math.Abs(x.QuantityExchange) > 0m).ToList();
        allPositions.ForEach(x => x.CanAdjustMargin = false);

        var isolatedMarginPositions = allPositions.Where(x => x.MarginMode == MarginMode.Isolated).ToList();
        if (isolatedMarginPositions.Count > 0)
        {
            var swBalances = _balances.Values.ToList();
            foreach (var posi in isolatedMarginPositions)
            {
                posi.CanAdjustMargin = true;
                var matches = swBalances.Where(x => x.BaseCurrency == posi.SettlementCurrency && x.ExchangeInstrumentKind == posi.ExchangeInstrumentKind).ToList();
                if (matches.Count == 1)
                {
                    posi.MaxMarginIncrease = matches[0].BaseCurrency_Available;
                    var marginAboveMaintenance = posi.MarginTotalSettlementCurrency.GetValueOrDefault() - posi.MarginMaintenanceSettlementCurrency.GetValueOrDefault();
                    var marginAboveInitial = posi.MarginTotalSettlementCurrency.GetValueOrDefault() + posi.UnrealisedPnLSettlementCurrency.GetValueOrDefault() - posi.MarginInitialSettlementCurrency.GetValueOrDefault();
                    posi.MaxMarginDecrease = Math.Max(0, Math.Min(marginAboveMaintenance, marginAboveInitial));
                }
            }
        }

        await NotifyPositionsChanged();
    }
}
