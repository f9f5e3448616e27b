/*
 * Applies a batch of Bybit linear-derivative position records to the cached positions and their
 * account instruments. Each record is resolved to an account instrument and matched to a cached
 * position keyed by instrument, side and margin mode, creating one if needed. Records whose
 * exchange update time is not newer are skipped. Otherwise quantity, prices, PnL and margin are
 * copied in, and price and trade-metadata subscriptions are toggled when a position opens or
 * closes. After the loop the set of nonzero keys may go to reconciliation, listeners are notified,
 * dirty instrument changes are published and an empty margin-adjustment item is enqueued.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Linq;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Bybit = MITEVEX.Engine.Exchanges.Bybit;

namespace MITEVEX.Engine.Exchanges.Bybit;

public partial class BybitSWExchange : SWExchangeBase
{
    private async Task UpdateLinearPositions(List<Bybit_Position> positions, bool enforceRecon)
    {
        // Once the exchange info is disposed the whole batch is dropped, with no notification or
        // reconciliation.
        if (_swExchangeInfo.IsDisposed) return;

        var isDirty = false;

        // Holds the keys of positions left with a nonzero quantity, which are the only keys
        // reconciliation is given as active.
        var activeExchangeKeys = new HashSet<string>();

        foreach (var p in positions)
        {
            var swPositionSide = GetPositionSide(p.PositionIndex);
            var exchangeInstrumentKind = ExchangeInstrumentKind.LinearDerivative;
            var uniqueExchangeSymbol = new UniqueExchangeSymbol(p.Symbol, exchangeInstrumentKind);
            // Unresolved symbols are skipped before keying, so they never reach the cache or the
            // active set.
            if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var accInstr))
            {
                await Logger.LogWarningMessageOnce($"Unable to look up AccountInstrument from symbolExchange {uniqueExchangeSymbol.SymbolExchange} for exchangeInstrumentKind {exchangeInstrumentKind} on {Key.ExchangeName}. This position will not be shown.", p);

                continue;
            }
            MarginMode marginMode;
            // Classic accounts report margin mode per position, where TradeMode 0 means cross;
            // other accounts use the single account-wide isolated flag.
            if (_accountConfig.IsClassicAccount)
                marginMode = p.TradeMode == 0 ? MarginMode.Cross : MarginMode.Isolated;
            else
                marginMode = _bybitPrivateExchange.IsIsolatedMarginMode ? MarginMode.Isolated : MarginMode.Cross;

            // Margin mode is part of the key, so the same instrument and side in a different mode
            // gets a separate cached entry.
            var positionKeyNew = GetPositionKey(accInstr, swPositionSide, marginMode);
            if (!_positions.TryGetValue(positionKeyNew, out var pos))
            {
                pos = SetupSWPositionStaticInformation(positionKeyNew, accInstr);
                pos.Id = positionKeyNew;
                pos.QuantityExchangeUnit = accInstr.GetDefaultQuantityCurrency();
                pos.ExchangeInstrumentKind = exchangeInstrumentKind;

                _ = _positions.TryAdd(positionKeyNew, pos);
            }

            var newUpdateTime = await ShouldUpdateSWPositionBasedOnExchangeUpdateTime(p.UpdatedTime, pos);
            if (!newUpdateTime)
            {
                // A skipped stale record never adds its key to the active set, so reconciliation
                // is turned off for the whole batch rather than run against an incomplete set.
                enforceRecon = false;

                continue;
            }

            pos.Tag = p;
            var qtyExchangeNow = pos.QuantityExchange;
            // Sell sizes are stored as negative, e.g. Sell with Size 2 gives -2, and a missing
            // Size keeps the previous quantity.
            if (p.Size.HasValue)
                pos.QuantityExchange = p.Side?.ToLower() == "sell" ? decimal.MinusOne * p.Size.Value : p.Size.Value;

            // Subscriptions change only when quantity crosses zero: 0 to nonzero subscribes,
            // nonzero to 0 unsubscribes, and a flip such as 2 to -2 leaves them as they are.
            if (qtyExchangeNow == decimal.Zero && pos.QuantityExchange != decimal.Zero)
            {
                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, pos.SymbolSW, OnSWTradeMetadata);
                await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, pos.SymbolSW, OnSWPrice);
            }
            else if (qtyExchangeNow != decimal.Zero && pos.QuantityExchange == decimal.Zero)
            {
                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, pos.SymbolSW, OnSWTradeMetadata);
                await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, pos.SymbolSW, OnSWPrice);
            }

            pos.EntryQuantityBaseCurrency = pos.QuantityExchange;
            if (p.AvgPrice.HasValue)
                pos.EntryPriceQuoteCurrency = p.AvgPrice.Value;

            // When both prices are present, EntryPrice overrides AvgPrice.
            if (p.EntryPrice.HasValue)
                pos.EntryPriceQuoteCurrency = p.EntryPrice.Value;

            // A zero entry price leaves the previous quote quantity in place; otherwise quantity
            // -2 at 30000 gives -60000, and quote exposure becomes 60000.
            if (pos.EntryPriceQuoteCurrency != decimal.Zero)
                pos.EntryQuantityQuoteCurrency = pos.QuantityExchange * pos.EntryPriceQuoteCurrency;

            pos.ExposureQuoteCurrency = decimal.MinusOne * pos.EntryQuantityQuoteCurrency;
            pos.ExposureBaseCurrency = pos.EntryQuantityBaseCurrency;

            pos.PositionSide = swPositionSide;
            pos.Leverage = p.Leverage;
            pos.MarginMode = marginMode;

            // Hedge mode is updated only for records whose status is not "inactive" in any letter
            // case, and a null status also counts as not "inactive".
            var isInactive = p.PositionStatus?.ToLower() != "inactive";
            isDirty |= isInactive ? UpdateHedgeMode(accInstr, pos.PositionSide) : false;
            if (accInstr.MarginMode != pos.MarginMode)
            {
                isDirty = true;
                accInstr.MarginMode = pos.MarginMode;
            }

            // Both cross and isolated leverage on the instrument take the single reported
            // leverage, whichever mode the position uses.
            if (accInstr.CrossMarginLeverage != p.Leverage)
            {
                isDirty = true;
                accInstr.CrossMarginLeverage = p.Leverage;
            }
            if (accInstr.IsolatedMarginLeverage != p.Leverage)
            {
                isDirty = true;
                accInstr.IsolatedMarginLeverage = p.Leverage;
            }
            if (pos.MarginMode == MarginMode.Cross)
                pos.CanEditLeverage = accInstr.CrossMarginLeverageAdjustmentLevel != 0;
            else if (pos.MarginMode == MarginMode.Isolated)
                pos.CanEditLeverage = accInstr.IsolatedMarginLeverageAdjustmentLevel != 0;

            // The risk limit is recorded in the position's quote currency.
            if (p.RiskLimitValue.HasValue)
            {
                accInstr.MaxPositionValue = p.RiskLimitValue.Value;
                accInstr.MaxPositionValueCurrency = pos.QuoteCurrency;
            }

            if (p.MarkPrice.HasValue)
                pos.MarkPriceQuoteCurrency = p.MarkPrice;

            if (p.LiqPrice.HasValue)
                pos.LiquidationPriceQuoteCurrency = p.LiqPrice;

            // Missing PnL values count as zero, so the total is always defined.
            pos.UnrealisedPnLSettlementCurrency = p.UnrealisedPnl ?? decimal.Zero;
            pos.RealisedPnLSettlementCurrency = p.CumRealisedPnl ?? decimal.Zero;
            pos.TotalPnLSettlementCurrency = pos.UnrealisedPnLSettlementCurrency + pos.RealisedPnLSettlementCurrency;

            pos.MarginInitialSettlementCurrency = p.PositionIM;
            pos.MarginMaintenanceSettlementCurrency = p.PositionMM;
            // Isolated positions take the position balance as total margin; cross positions use
            // initial margin.
            if (pos.MarginMode == MarginMode.Isolated)
                pos.MarginTotalSettlementCurrency = p.PositionBalance;
            else
                pos.MarginTotalSettlementCurrency = p.PositionIM;

            if (!(pos.QuantityExchange == decimal.Zero))
            {
                _ = activeExchangeKeys.Add(positionKeyNew);
            }
        }

        // Runs only when the caller asked for it and no record in the batch was stale.
        if (enforceRecon)
            await ReconcilePositionsAndSetToZeroIfNecessary(activeExchangeKeys, ExchangeInstrumentKind.LinearDerivative, OnSWPrice, OnSWTradeMetadata);

        await NotifyPositionsChanged();

        // Instrument updates are published once per batch, after all records are applied.
        if (isDirty)
            InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();

        await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
    }
}
