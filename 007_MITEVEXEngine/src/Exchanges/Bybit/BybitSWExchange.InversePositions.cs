/*
 * Applies a batch of Bybit inverse-derivative position updates to the engine's position cache and
 * the matching account instruments. Each entry is resolved to an account instrument and keyed by
 * instrument, side and margin mode. A cached position is created if none exists, skipped if its
 * update is stale, and otherwise overwritten with the signed quantity, prices, PnL and margin.
 * Price and trade-metadata subscriptions are opened when a cached quantity leaves zero and closed
 * when it returns to zero. After the loop, positions may be reconciled against the non-zero keys,
 * listeners are notified, and a marker is queued to the margin-adjustment buffer.
 */
using Bybit.Net.Enums;
using Bybit.Net.Objects.Models.V5;
using MySqlConnector;
using CryptoExchange.Net.Authentication;
using HtmlAgilityPack;
using MITEVEX.WebService.Models;
using CryptoExchange.Net.Sockets;
using CryptoExchange.Net.Clients;
using CryptoExchange.Net.Interfaces.Clients.UsdPerpetualApi;
using CryptoExchange.Net.Interfaces.Clients;
using AsyncAwaitBestPractices;
using Bybit.Net.Clients;
using Bybit.Net.Enums.V5;
using Bybit.Net.Interfaces.Clients;
using Bybit.Net.Interfaces.Clients.V5.PreUpgrade;
using Bybit.Net.Objects.Models.V5;
using ConcurrentCollections;
using MessagePack;
using Microsoft.Extensions.Logging;
using Nethereum.Signer.Crypto;
using Newtonsoft.Json.Linq;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using Telegram.BotAPI.AvailableTypes;
using Telegram.BotAPI.Stickers;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public partial class BybitSWExchange : SWExchangeBase
    {

        #region WS User Info (position, wallet, account)
        private async Task UpdateInversePositions(List<Bybit_Position> positions, bool enforceRecon)
        {
            // A disposed exchange returns before touching any cache, so no notification or buffer
            // marker is produced.
            if (_swExchangeInfo.IsDisposed)
                return;
            // Collects, across the whole batch, whether any account instrument's hedge mode,
            // margin mode or leverage changed, so the instruments-updated event fires at most once
            // per call.
            var hedgeModeDirty = false;
            // Only keys with a non-zero signed quantity go into this set; it is what
            // reconciliation receives after the loop.
            var positionKeysWithQuantityNotZero = new HashSet<string>();
            foreach (var position in positions)
            {
                // Inactive entries are skipped entirely, so they never enter the non-zero key set.
                if (position.PositionStatus?.ToLower() == "inactive")
                    continue;

                var positionSide = GetPositionSide(position.PositionIndex);
                var exchangeInstrumentKind = ExchangeInstrumentKind.InverseDerivative;
                var uniqueExchangeSymbol = new UniqueExchangeSymbol(position.Symbol, exchangeInstrumentKind);
                // A symbol with no known account instrument is logged once and skipped instead of
                // creating an orphan position.
                if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out var accountInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to look up AccountInstrument from symbolExchange {uniqueExchangeSymbol.SymbolExchange} for exchangeInstrumentKind {exchangeInstrumentKind} on {Key.ExchangeName}. This position will not be shown.", position);
                    continue;
                }
                // A TradeMode of 0 maps to Cross, and any other value maps to Isolated.
                var marginMode = position.TradeMode == 0 ? MarginMode.Cross : MarginMode.Isolated;
                var positionKey = GetPositionKey(accountInstrument, positionSide, marginMode);
                // A first sighting creates the cached position and fills its static fields before
                // it is added, so later lookups see a complete entry.
                if (!_positions.TryGetValue(positionKey, out var swPosition))
                {
                    swPosition = SetupSWPositionStaticInformation(positionKey, accountInstrument);
                    swPosition.Id = positionKey;
                    swPosition.PositionSide = positionSide;
                    swPosition.QuantityExchangeUnit = accountInstrument.GetDefaultQuantityCurrency();
                    swPosition.ExchangeInstrumentKind = exchangeInstrumentKind;
                    _positions.TryAdd(positionKey, swPosition);
                }
                // When any entry in the batch is stale, reconciliation is turned off for the whole
                // call, not just for this position.
                var should = await ShouldUpdateSWPositionBasedOnExchangeUpdateTime(position.UpdatedTime, swPosition);
                if (!should)
                {
                    enforceRecon = false;
                    continue;
                }
                swPosition.Tag = position;
                // The old quantity is captured before it is overwritten so the zero/non-zero
                // transition below can be detected.
                var quantityCurrentlyCachedOnThisEngine = swPosition.QuantityExchange;
                if (position.Size != null)
                {
                    // A "Sell" side makes the quantity negative; for example, Size 100 with Side
                    // "Sell" is stored as -100. A null Size leaves the cached quantity unchanged.
                    swPosition.QuantityExchange = position.Side?.ToLower() == "sell" ? -1 * position.Size.Value : position.Size.Value;
                }
                // Subscriptions change only on a transition, so repeated updates of an open
                // position don't subscribe twice.
                if (quantityCurrentlyCachedOnThisEngine == 0 && swPosition.QuantityExchange != 0)
                {
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWTradeMetadata);
                    await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWPrice);
                }
                else if (quantityCurrentlyCachedOnThisEngine != 0 && swPosition.QuantityExchange == 0)
                {
                    await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnSWTradeMetadata);
                    await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnSWPrice);
                }
                swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange;
                if (position.AvgPrice != null)
                {
                    swPosition.EntryPriceQuoteCurrency = position.AvgPrice.Value;
                }
                // When both prices are present, EntryPrice overrides AvgPrice.
                if (position.EntryPrice != null)
                {
                    swPosition.EntryPriceQuoteCurrency = position.EntryPrice.Value;
                }
                // A zero entry price leaves the previous base quantity in place instead of
                // dividing by zero; for example, -100 / 25000 gives -0.004.
                if (swPosition.EntryPriceQuoteCurrency != 0)
                {
                    swPosition.EntryQuantityBaseCurrency = swPosition.EntryQuantityQuoteCurrency / swPosition.EntryPriceQuoteCurrency;
                }
                // Quote exposure has the opposite sign to the quote quantity, so -100 becomes 100,
                // while base exposure keeps the base quantity's sign.
                swPosition.ExposureQuoteCurrency = -1m * swPosition.EntryQuantityQuoteCurrency;
                swPosition.ExposureBaseCurrency = swPosition.EntryQuantityBaseCurrency;
                swPosition.MarginMode = marginMode;
                swPosition.Leverage = position.Leverage;

                var isInactive = position.PositionStatus?.ToLower() == "inactive";
                // The result is OR-ed into the flag, so one change anywhere in the batch marks the
                // instruments dirty.
                hedgeModeDirty |= !isInactive && UpdateHedgeMode(accountInstrument, swPosition.PositionSide);
                if (accountInstrument.MarginMode != swPosition.MarginMode)
                {
                    hedgeModeDirty = true;
                    accountInstrument.MarginMode = swPosition.MarginMode;
                }

                // Cross and isolated leverage on the instrument are both set to the position's
                // leverage, whichever margin mode is active.
                if (accountInstrument.CrossMarginLeverage != position.Leverage)
                {
                    hedgeModeDirty = true;
                    accountInstrument.CrossMarginLeverage = position.Leverage;
                }

                if (accountInstrument.IsolatedMarginLeverage != position.Leverage)
                {
                    hedgeModeDirty = true;
                    accountInstrument.IsolatedMarginLeverage = position.Leverage;
                }

                // CanEditLeverage follows the adjustment level of the position's current margin
                // mode; any other mode leaves it unchanged.
                if (swPosition.MarginMode == MarginMode.Cross)
                {
                    swPosition.CanEditLeverage = accountInstrument.CrossMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
                }
                else if (swPosition.MarginMode == MarginMode.Isolated)
                {
                    swPosition.CanEditLeverage = accountInstrument.IsolatedMarginLeverageAdjustmentLevel != AdjustmentLevel.None;
                }

                // The risk limit becomes the instrument's maximum position value, denominated in
                // the position's base currency.
                if (position.RiskLimitValue != null)
                {
                    accountInstrument.MaxPositionValue = position.RiskLimitValue.Value;
                    accountInstrument.MaxPositionValueCurrency = swPosition.BaseCurrency;
                }

                if (position.MarkPrice != null)
                {
                    swPosition.MarkPriceQuoteCurrency = position.MarkPrice;
                }

                if (position.LiqPrice != null)
                {
                    swPosition.LiquidationPriceQuoteCurrency = position.LiqPrice;
                }

                // A null PnL counts as zero, so the total is always a defined sum.
                swPosition.UnrealisedPnLSettlementCurrency = position.UnrealisedPnl ?? 0;
                swPosition.RealisedPnLSettlementCurrency = position.CumRealisedPnl ?? 0;
                swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + swPosition.RealisedPnLSettlementCurrency;
                swPosition.MarginInitialSettlementCurrency = position.PositionIM;
                swPosition.MarginMaintenanceSettlementCurrency = position.PositionMM;
                swPosition.MarginTotalSettlementCurrency = position.PositionBalance;
                if (swPosition.QuantityExchange != 0)
                {
                    positionKeysWithQuantityNotZero.Add(positionKey);
                }
            }

            // This runs only if every entry passed the staleness check; the non-zero keys and both
            // subscription callbacks are passed along.
            if (enforceRecon)
            {
                await ReconcilePositionsAndSetToZeroIfNecessary(positionKeysWithQuantityNotZero,
                    exchangeInstrumentKind: ExchangeInstrumentKind.InverseDerivative,
                    OnSWPrice,
                    OnSWTradeMetadata
                );
            }
            // Listeners are notified on every call that gets this far, even when the batch was
            // empty or every entry was skipped.
            await NotifyPositionsChanged();
            if (hedgeModeDirty)
            {
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }
            // An Empty marker is queued to the margin-adjustment buffer after every processed
            // batch.
            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
        }
        #endregion
    }
}
