/*
 * Connects a Hyperliquid trading account to the engine's common exchange model. It signs and sends
 * order, cancel, leverage, margin-mode and isolated-margin actions, and turns websocket pushes and
 * polled REST snapshots into shared balance, position, order and fill objects. Data comes in two
 * ways: the OnSpotState, OnClearingHouseState, OnOrders and OnFills channel callbacks, and a
 * one-shot reconciliation timer that re-arms itself after each tick. Both paths run the same
 * Update...AndNotify methods, so the two sources write to the same dictionaries. A second timer
 * keeps subscribing to per-asset leverage data so that margin tables give position limits, and a
 * third drops each asset's subscription once its data has arrived; the stored abstraction state
 * decides under which instrument kind and dex each balance is kept and read.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges.HyperLiquid;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using Nethereum.Signer;
using Nethereum.Util;
using System.Numerics;
using MessagePack;
using Microsoft.IdentityModel.Tokens;
using Telegram.BotAPI.Polling;
using System.Net.NetworkInformation;
using System.Text.Json;
using System.Threading.Channels;
using TradingFeedback = MITEVEX.Models.EngineModels.TradingFeedback;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    /// <summary>
    /// Depends on PrivateExchange, Bob and Bob's market data provider being the Hyperliquid
    /// subclasses; the casting properties below throw InvalidCastException on any other type.
    /// </summary>
    public class HyperLiquidSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Enqueueing an empty marker here is how a recalculation of the isolated-margin limits in
        /// ProcessPositionMarginAdjustments is requested; price and position updates enqueue after
        /// they notify.
        /// </summary>
        protected SWBuffer<EmptyBufferType> _bufferMarginAdjustments;

        /// <summary>
        /// One-shot timer that its own tick re-arms with a random 120 to 180 s delay; each tick
        /// resubscribes to leverage data and recomputes risk limits.
        /// </summary>
        private Timer? _fetchLeverageAndUpdateTimer;
        /// <summary>
        /// Milliseconds between reconciliation ticks, 15000 until UpdateReconTimerDelay scales it
        /// with the number of Hyperliquid accounts; it is also the lookback window for polled
        /// fills.
        /// </summary>
        private int _reconTimerDelay { get; set; } = 15000;
        /// <summary>
        /// Re-armed every 5 s by its tick to drop the active-asset-data subscriptions queued in
        /// _symbolsToUnsubFromLeverageUpdate.
        /// </summary>
        private Timer? _unsubscribeFromLeverageTimer;

        /// <summary>
        /// Unknown until DetectAbstractionState succeeds, and rechecked on every reconciliation
        /// tick. UnifiedAccount and PortfolioMargin store spot holdings under the USDCPerpetual
        /// kind; DexAbstraction makes every dex read the main-dex balance.
        /// </summary>
        private AbstractionState _abstractionState = AbstractionState.Unknown;

        private string _defaultDexString = "";
        /// <summary>
        /// Key that stands for the main dex, whose clearinghouse state has an empty Dex name, in
        /// the per-dex grouping of position keys.
        /// </summary>
        private string _defaultDexSubstituteString = "default";

        private HyperLiquidPrivateExchange _hyperLiquidPrivateExchange
            => (HyperLiquidPrivateExchange)PrivateExchange;

        private HyperLiquidBob _hyperLiquidBob => (HyperLiquidBob)Bob;

        private HyperLiquidMarketDataProvider _hyperLiquidMdp
            => (HyperLiquidMarketDataProvider)_hyperLiquidBob.MarketDataProvider;

        /// <summary>
        /// Builds and signs every action this class submits; it is owned by the private exchange.
        /// </summary>
        private HyperliquidSignatureUtils _signingBoss => _hyperLiquidPrivateExchange.SigningBoss;

        /// <summary>
        /// On limit orders, client order Ids are discoverable only through order placement responses. 
        /// This dictionary maps client order Ids to their respective order types.
        /// </summary>
        private SWConcDictionary<string, (OrderType orderType, HyperLiquidLimitOrderType limitOrderType)>
            _clientOrderIdToOrderTypes = new SWConcDictionary<string, (OrderType orderType, HyperLiquidLimitOrderType limitOrderType)>();

        /// <summary>
        /// Fills whose order had no client order ID yet, keyed by exchange order ID;
        /// UpdateOrdersAndNotify attaches the ID and source GUID once an order update carries them,
        /// then notifies the fill again.
        /// </summary>
        private SWConcDictionary<string, SWFill> _fillsToAddClientOidTo = new SWConcDictionary<string, SWFill>();

        /// <summary>
        /// Coins whose leverage data has arrived and whose subscription should be dropped; as a
        /// set, a coin received twice is unsubscribed once.
        /// </summary>
        private ConcurrentHashSet<string> _symbolsToUnsubFromLeverageUpdate = new ConcurrentHashSet<string>();

        /// <summary>
        /// Flipped at the end of every reconciliation tick, so staking balances are fetched on
        /// every second tick; starting true makes the first tick fetch them.
        /// </summary>
        private bool _shouldUpdateStakingBalances = true;

        public HyperLiquidSWExchange(
            PrivateExchangeBase privateExchangeBase,
            ExchangeServicePackage exchangeServicePackage,
            SubWay subWay,
            ClassificationHelper classificationHelper,
            SWFunnel sWFunnel)
            : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
        {
            // The buffer is wired to ProcessPositionMarginAdjustments with the argument 1000, and
            // its name carries part of the API key's unique ID so each account's buffer can be
            // told apart.
            _bufferMarginAdjustments = _exchangeServicePackage.BufferManager.CreateLastItemBuffer<EmptyBufferType>
            (
                ProcessPositionMarginAdjustments,
                1000,
                $"Margin Adjustment Buffer|Hyperliquid|{Key.GetAPIKeyUniqueIdSubString()}"
            );
        }

        /// <summary>
        /// Order matters: common base init, then the three timers are created unarmed, the recon
        /// delay is sized from the account count, the timers are armed, the abstraction state is
        /// detected, and finally newly listed instruments are watched. Creating the timers without
        /// a due time means none can fire before the delay is known.
        /// </summary>
        protected override async Task Init_Internal()
        {
            await Init_Internal_Common();

            _bpoReconTimer = new Timer(BPOReconTimer_Tick);
            _fetchLeverageAndUpdateTimer = new Timer(FetchLeverageAndUpdateTimer_Tick);
            _unsubscribeFromLeverageTimer = new Timer(UnsubscribeFromLeverageTimer_Tick);

            try
            {
                // A failure here is only logged and leaves the 15000 ms default in place, so
                // initialisation still completes.
                await UpdateReconTimerDelay();
            }
            catch (Exception ex)
            {
                await Logger.Error(ex);
            }

            // Reconciliation first runs after _reconTimerDelay and the leverage timers after 5 s;
            // Timeout.Infinite as the period makes each a one-shot that only its tick re-arms.
            _bpoReconTimer.Change(_reconTimerDelay, Timeout.Infinite);
            _fetchLeverageAndUpdateTimer.Change(5000, Timeout.Infinite);
            _unsubscribeFromLeverageTimer.Change(5000, Timeout.Infinite);

            // Errors are logged inside and leave the state Unknown;
            // RefreshAbstractionStateIfChanged retries on every reconciliation tick.
            await DetectAbstractionState();

            // New or updated USDC perpetuals get a leverage subscription at once instead of
            // waiting up to 3 minutes for the next leverage tick.
            Bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.Subscribe, SubscribeToActiveAssetDataForLeverageForNewlyListedInstruments);
        }

        /// <summary>
        /// Exceptions are logged rather than thrown, so a failed query keeps the previous state and
        /// does not stop initialisation.
        /// </summary>
        private async Task DetectAbstractionState()
        {
            try
            {
                _abstractionState = await _hyperLiquidPrivateExchange.QueryAbstractionState();
            }
            catch (Exception ex)
            {
                await Logger.Error(ex);
            }
        }

        /// <summary>
        /// Builds the action from CreateDisableAbstractionAgentAction, signs it with the key's
        /// secret, the optional vault address and a final flag of true, and submits it through the
        /// private exchange.
        /// </summary>
        private async Task DisableHIP3AbstractionState()
        {
            var abstractionAction = _signingBoss.CreateDisableAbstractionAgentAction();
            var signedAbstractionAction = await _signingBoss.CreateAndSignAction<HyperLiquidUserAbstractionAction, HyperLiquidUserAbstractionAgentActionDetails>
            (
                Key.GetFullDTO().Secret,
                abstractionAction,
                GetVaultAddress(),
                true
            );

            await _hyperLiquidPrivateExchange.SetUserAbstractionState(signedAbstractionAction);
        }

        /// <summary>
        /// Spot instruments in the notification are skipped; each perp is subscribed under the true
        /// exchange symbol from Bob, and its data lands in OnAssetDataForLeverage.
        /// </summary>
        private async Task SubscribeToActiveAssetDataForLeverageForNewlyListedInstruments(SWInstrumentsNotification notification)
        {
            foreach (var inst in notification.AddedOrUpdated)
            {
                if (inst.ExchangeInstrumentKind == ExchangeInstrumentKind.USDCPerpetual)
                {
                    await _hyperLiquidPrivateExchange.SubscribeToActiveAssetDataChannel
                    (
                        SWSubscribeType.Subscribe,
                        _hyperLiquidBob.GetTrueSymbolExchange(inst),
                        OnAssetDataForLeverage
                    );
                }
            }
        }

        /// <summary>
        /// GetAssetId and the balance code only tell Spot apart from everything else; any non-Spot
        /// kind is handled as a perpetual.
        /// </summary>
        public override List<WebService.Models.ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
        {
            return new List<WebService.Models.ExchangeInstrumentKind>()
            {
                ExchangeInstrumentKind.Spot,
                ExchangeInstrumentKind.USDCPerpetual
            };
        }

        /// <summary>
        /// Generates the client order ID and records the order's creation source and source GUID
        /// under it, so later order and fill updates carrying that ID can be traced back. An empty
        /// ID only triggers a one-time warning; PlaceOrder_Internal still sends the order without
        /// one.
        /// </summary>
        protected override async Task AssignClientIdToOrder(SWPlaceOrder order, WebService.Models.ExchangeInstrumentKind exchangeInstrumentKind, TradingFeedback.SWPlaceOrderFeedback sWPlaceOrderFeedback)
        {
            order.ClientOrderId = await GetBaseClientOrderId(true, 32, true, order.OrderCreationSource);
            sWPlaceOrderFeedback.ClientOrderId = order.ClientOrderId;
            if (!order.ClientOrderId.IsNullOrEmpty())
            {
                _orderCreationSource.TryAdd(order.ClientOrderId, (order.OrderCreationSource, order.SourceGuid));
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Failed to create client order ID for a {exchangeInstrumentKind} order on exchange {PrivateExchange.ExchangeName}.");
            }
        }

        /// <summary>
        /// Positions are one-way, hedge mode cannot be changed, and margin mode and both leverages
        /// are set per account instrument; OnAssetDataForLeverage later fills in the actual mode
        /// and leverage.
        /// </summary>
        protected internal override AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            var ai = new AccountInstrument(PrivateExchange.Requestor.Key.UniqueId)
            {
                CanAdjustHedgeMode = false,
                MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument,
                CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument,
                IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument,
                PositionMode = PositionMode.Oneway
            };
            return ai;
        }

        /// <summary>
        /// Opens an active-asset-data subscription for every USDC perpetual account instrument;
        /// each response goes to OnAssetDataForLeverage, which queues the coin to be unsubscribed
        /// again.
        /// </summary>
        private async Task SubscribeToAllActiveAssetDatasForLeverage()
        {
            foreach (var ai in GetAccountInstrumentsInternal())
            {
                if (ai.ExchangeInstrumentKind == ExchangeInstrumentKind.USDCPerpetual)
                {
                    await _hyperLiquidPrivateExchange.SubscribeToActiveAssetDataChannel
                    (
                        SWSubscribeType.Subscribe,
                        _hyperLiquidBob.GetTrueSymbolExchange(ai),
                        OnAssetDataForLeverage
                    );
                }
            }
        }

        /// <summary>
        /// Runs as async void on a timer thread, so every exception is caught here, including one
        /// thrown by the logger. A coin whose unsubscribe throws ends the loop for this tick; it
        /// and the remaining coins are retried 5 s later.
        /// </summary>
        private async void UnsubscribeFromLeverageTimer_Tick(object? state)
        {
            try
            {
                foreach (var coin in _symbolsToUnsubFromLeverageUpdate)
                {
                    await UnsubscribeAndRemoveSymbolForLeverageUpdate(coin);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex);
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            }
            finally
            {
                // Re-arming only after the tick has finished means ticks never overlap; Dispose
                // nulls the field, which turns this into a no-op.
                _unsubscribeFromLeverageTimer?.Change(5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Subscribing only requests the leverage data, so UpdateRiskLimits here works with
        /// whatever leverage is already stored; data that arrives later runs its own recompute in
        /// OnAssetDataForLeverage.
        /// </summary>
        private async void FetchLeverageAndUpdateTimer_Tick(object? state)
        {
            try
            {
                await SubscribeToAllActiveAssetDatasForLeverage();
                UpdateRiskLimits();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex);
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            }
            finally
            {
                // Next tick after 120000 ms plus a random 0 to 60000 ms, so a NextDouble of 0.25
                // gives 135000 ms and the interval varies between 2 and 3 minutes.
                _fetchLeverageAndUpdateTimer?.Change(120_000 + (int)Math.Round((Random.Shared.NextDouble() * 60_000)), Timeout.Infinite);
            }
        }

        /// <summary>
        /// Derives each perp's maximum position value from its margin table and the leverage stored
        /// for its active margin mode. Perps with no table, no account instrument, no leverage or
        /// no fitting tier keep their previous value, and notification happens once after the loop.
        /// </summary>
        private void UpdateRiskLimits()
        {
            var marginTables = _hyperLiquidBob.HyperLiquidMarketDataProvider.MarginTables;
            // The market data provider loads the margin tables; until it has, nothing can be
            // derived.
            if (marginTables.IsNullOrEmpty())
            {
                return;
            }
            bool aiUpdated = false;
            foreach (var perpUni in _hyperLiquidBob.HyperLiquidMarketDataProvider.PerpInstruments)
            {
                if (marginTables.TryGetValue(perpUni.Value.MarginTableId, out var mtDetails))
                {
                    var symbolExchange = _hyperLiquidBob.GetUESFromCoin(perpUni.Value.Name);
                    if (GetAccountInstrumentFromUniqueExchangeSymbolInternal(symbolExchange, out var ai))
                    {
                        decimal? leverage = ai.MarginMode == MarginMode.Cross ? ai.CrossMarginLeverage : ai.IsolatedMarginLeverage;
                        if (leverage.HasValue)
                        {
                            // Tiers sorted by ascending MaxLeverage; the limit is the LowerBound
                            // of the tier before the first one allowing the leverage. With tiers
                            // (5, 2000000), (10, 500000), (20, 0), leverage 15 finds index 2 and
                            // gives 500000; leverage 3 finds index 0 and gives null; leverage 25
                            // finds none and leaves the value as it was.
                            var tiers = mtDetails.MarginTiers.OrderBy(t => t.MaxLeverage).ToList();
                            var tierIndex = tiers.FindIndex(t => t.MaxLeverage >= leverage.Value);
                            if (tierIndex != -1)
                            {
                                var lowerBound = tierIndex - 1 > -1 ? tiers[tierIndex - 1].LowerBound : null;
                                ai.MaxPositionValue = lowerBound;
                                ai.MaxPositionValueCurrency = "USDC";
                                // Only a change that leaves the instrument dirty counts, so
                                // unchanged limits do not trigger a notification.
                                if (ai.IsDirty && !aiUpdated)
                                {
                                    aiUpdated = true;
                                }
                            }
                        }
                    }
                }
            }
            if (aiUpdated)
            {
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }
        }

        /// <summary>
        /// Copies leverage type and value onto the account instrument: "cross" selects Cross and
        /// any other type Isolated, and only that mode's leverage is overwritten. Changes are
        /// published and limits recomputed, and the coin is queued for unsubscription, making the
        /// channel a one-shot fetch. It is also called directly with REST data by
        /// UpdateAssetDataForInstrument, and returns a completed task.
        /// </summary>
        private Task OnAssetDataForLeverage(HyperLiquidWsActiveAssetData data)
        {
            var symbolExchange = _hyperLiquidBob.GetUESFromCoin(data.Coin);
            // Data for a coin with no instrument or account instrument is dropped without being
            // queued for unsubscription.
            if (_hyperLiquidBob.GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolExchange, out var swi)
                && TryGetAccountInstrumentInternal(swi.SymbolSW, out var ai))
            {
                ai.MarginMode = data.Leverage.Type == "cross" ? MarginMode.Cross : MarginMode.Isolated;
                if (ai.MarginMode == MarginMode.Cross)
                {
                    ai.CrossMarginLeverage = data.Leverage.Value;
                }
                else
                {
                    ai.IsolatedMarginLeverage = data.Leverage.Value;
                }
                if (ai.IsDirty)
                {
                    InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
                    // UpdateRiskLimits walks every perp, not only this coin, using the leverage
                    // just stored.
                    UpdateRiskLimits();
                }
                _symbolsToUnsubFromLeverageUpdate.Add(data.Coin);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Unsubscribes using the coin string exactly as it came in the data, then removes it from
        /// the pending set; if the unsubscribe throws, the coin stays queued for the next tick.
        /// </summary>
        private async Task UnsubscribeAndRemoveSymbolForLeverageUpdate(string coin)
        {
            await _hyperLiquidPrivateExchange.SubscribeToActiveAssetDataChannel
            (
                SWSubscribeType.UnSubscribe,
                coin,
                OnAssetDataForLeverage
            );
            _symbolsToUnsubFromLeverageUpdate.TryRemove(coin);
        }

        /// <summary>
        /// Margin mode is changed through the update-leverage action, which carries both a cross
        /// flag and a leverage, so the current leverage must be known and is sent again with the
        /// new flag. A missing internal account instrument throws to the caller; lookup failures,
        /// exchange errors and the final result are pushed through ProvideMarginAndLeverageFeedback
        /// and also returned.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
        {
            var marginFeedback = new SWMarginAndLeverageFeedback();
            marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            marginFeedback.MarginMode = newMarginMode;

            if (!TryGetAccountInstrument(symbolSW, out var ai))
            {
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            var assetId = GetAssetId(ai.ExchangeInstrumentKind, ai.SymbolExchange);

            try
            {
                if (!TryGetAccountInstrumentInternal(ai.SymbolSW, out var aiInternal))
                {
                    throw new Exception("Could not get account instrument internal");
                }

                // Leverage is read for the current mode, not the requested one; when it is
                // missing, one REST refresh through UpdateAssetDataForInstrument runs before the
                // second read.
                decimal? leverage = aiInternal.MarginMode == MarginMode.Cross ? aiInternal.CrossMarginLeverage : aiInternal.IsolatedMarginLeverage;
                if (!leverage.HasValue)
                {
                    await UpdateAssetDataForInstrument(aiInternal);
                }
                leverage = aiInternal.MarginMode == MarginMode.Cross ? aiInternal.CrossMarginLeverage : aiInternal.IsolatedMarginLeverage;
                if (!leverage.HasValue)
                {
                    marginFeedback.Success = false;
                    marginFeedback.ErrorMessage = "Leverage data not yet available for " + symbolSW + ". Please retry later.";
                    await ProvideMarginAndLeverageFeedback(marginFeedback);
                    return marginFeedback;
                }
                // The (int) cast truncates toward zero, so a stored leverage of 7.9 is sent as 7.
                var action = _signingBoss.CreateUpdateLeverageAction
                (
                    assetId,
                    newMarginMode == MarginMode.Cross,
                    (int)leverage.Value
                );
                var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidUpdateLeverageAction, HyperLiquidUpdateLeverageActionDetails>
                (
                    Key.GetFullDTO().Secret,
                    action,
                    GetVaultAddress(),
                    true
                );
                var response = await _hyperLiquidPrivateExchange.UpdateLeverageOrMargin
                (
                    signedAction
                );
                // A response type of "default" is the only success signal, and only then is the
                // local margin mode changed; the refresh that follows syncs local state with the
                // exchange either way.
                if (response?.Response?.Type == "default")
                {
                    marginFeedback.Success = true;
                    aiInternal.MarginMode = newMarginMode;
                }
                else
                {
                    marginFeedback.Success = false;
                }
                await UpdateAssetDataForInstrument(aiInternal);
            }
            catch (ExchangeException ex)
            {
                marginFeedback.Success = false;
                marginFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                marginFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            // This generic message is only reached without exchange error text; ExchangeException
            // paths returned earlier with the exchange's own message.
            if (!marginFeedback.Success)
            {
                marginFeedback.ErrorMessage = $"Could not change margin mode to {newMarginMode} on HyperLiquid";
            }
            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        /// <summary>
        /// Keeps the current margin mode and sends the requested leverage, truncated to an integer,
        /// so 12.5 becomes 12. The mode must be known: MarginMode.None triggers one REST refresh,
        /// and if it is still unknown the request fails with a retry-later message.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
        {
            var leverageFeedback = new SWMarginAndLeverageFeedback();
            leverageFeedback.ExchangeName = PrivateExchange.ExchangeName;
            leverageFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

            if (!TryGetAccountInstrument(symbolSW, out var ai))
            {
                leverageFeedback.Success = false;
                leverageFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            var assetId = GetAssetId(ai.ExchangeInstrumentKind, ai.SymbolExchange);

            try
            {
                if (!TryGetAccountInstrumentInternal(ai.SymbolSW, out var aiInternal))
                {
                    throw new Exception("Could not get account instrument internal");
                }
                if (aiInternal.MarginMode == MarginMode.None)
                {
                    await UpdateAssetDataForInstrument(aiInternal);
                }
                if (aiInternal.MarginMode == MarginMode.None)
                {
                    leverageFeedback.Success = false;
                    leverageFeedback.ErrorMessage = "Margin data not yet available for " + symbolSW + ". Please retry later.";
                    await ProvideMarginAndLeverageFeedback(leverageFeedback);
                    return leverageFeedback;
                }
                var action = _signingBoss.CreateUpdateLeverageAction
                (
                    assetId,
                    aiInternal.MarginMode == MarginMode.Cross,
                    (int)leverage
                );
                var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidUpdateLeverageAction, HyperLiquidUpdateLeverageActionDetails>
                (
                    Key.GetFullDTO().Secret,
                    action,
                    GetVaultAddress(),
                    true
                );
                var response = await _hyperLiquidPrivateExchange.UpdateLeverageOrMargin
                (
                    signedAction
                );
                // On success the requested value is stored for the active mode and put in the
                // feedback; the refresh below then overwrites the stored value with what the
                // exchange reports.
                if (response?.Response?.Type == "default") 
                {
                    leverageFeedback.Success = true;
                    if (aiInternal.MarginMode == MarginMode.Cross)
                    {
                        aiInternal.CrossMarginLeverage = leverage;
                    }
                    else
                    {
                        aiInternal.IsolatedMarginLeverage = leverage;
                    }
                    leverageFeedback.Leverage = leverage;
                }
                else
                {
                    leverageFeedback.Success = false;
                }
                await UpdateAssetDataForInstrument(aiInternal);
            }
            catch (ExchangeException ex)
            {
                leverageFeedback.Success = false;
                leverageFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                leverageFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(leverageFeedback);
                return leverageFeedback;
            }

            await ProvideMarginAndLeverageFeedback(leverageFeedback);
            return leverageFeedback;
        }

        /// <summary>
        /// Moves isolated margin into or out of one position; the amount goes into the action as an
        /// integer of millionths. The instrument lookup throws rather than producing feedback, and
        /// signing happens before the try, so only an ExchangeException from the submit becomes
        /// failed feedback.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
        {
            var marginFeedback = new SWMarginAndLeverageFeedback();
            marginFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginFeedback.ExchangeSite = PrivateExchange.ExchangeSite;
            marginFeedback.IsolatedMarginToAddOrReduce = amount;

            // _positions is keyed by position key, so positionId is the Id set in
            // UpdatePositionsFromClearingHouseStatesAndNotify.
            if (!_positions.TryGetValue(positionId, out var position))
            {
                marginFeedback.Success = false;
                marginFeedback.ErrorMessage = $"Failed to look up position {positionId} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }
            marginFeedback.Position = position.GetDTO();

            if (!Bob.TryGetSWInstrument(position.SymbolSW, out var swInstrument))
            {
                throw new Exception("Could not get account instrument internal");
            }
            var assetId = GetAssetId(swInstrument.ExchangeInstrumentKind, swInstrument.SymbolExchange);
            // Scaled by 1000000 and rounded with Math.Round's default banker's rounding, so
            // 12.3456785 gives 12345678. A negative amount stays negative, and the cast to int
            // throws OverflowException past about 2147.48.
            var marginMultiplier = Math.Round(amount * 1000000);
            var action = _signingBoss.CreateUpdateIsolatedMarginAction(assetId, (int)marginMultiplier);
            var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidUpdateIsolatedMarginAction, HyperLiquidUpdateIsolatedMarginActionDetails>
            (
                Key.GetFullDTO().Secret,
                action,
                GetVaultAddress(),
                true
            );
            try
            {
                await _hyperLiquidPrivateExchange.UpdateIsolatedMargin
                (
                    signedAction
                );
                marginFeedback.Success = true;
            }
            catch (ExchangeException ex)
            {
                marginFeedback.Success = false;
                marginFeedback.ExchangeFeedback = ex.ExchangeError.ToString();
                marginFeedback.ErrorMessage = ex.ExchangeError.ExchangeErrorMessage;
                await ProvideMarginAndLeverageFeedback(marginFeedback);
                return marginFeedback;
            }

            await ProvideMarginAndLeverageFeedback(marginFeedback);
            return marginFeedback;
        }

        /// <summary>
        /// Fetches one instrument's active asset data over REST and passes it through
        /// OnAssetDataForLeverage, so the update, notification and unsubscribe queue behave as for
        /// pushed data. A dex-prefixed symbol has only its prefix lowercased, so "XYZ:ABC" becomes
        /// "xyz:ABC"; a symbol with more than one colon is sent unchanged.
        /// </summary>
        private async Task UpdateAssetDataForInstrument(AccountInstrument aiInternal)
        {
            var symbolExchange = _hyperLiquidBob.GetTrueSymbolExchange(aiInternal);
            if (symbolExchange.Contains(":"))
            {
                var arr = symbolExchange.Split(':');
                if (arr.Length == 2)
                {
                    symbolExchange = arr[0].ToLower() + ":" + arr[1];
                }
            }
            var ad = await _hyperLiquidPrivateExchange.GetActiveAssetDataForCoin
            (
                symbolExchange
            );
            await OnAssetDataForLeverage(ad);
        }

        public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
        {
            // The base registration always gets includeSnapshot false; the initial data comes from
            // the REST load below.
            await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);
            try
            {
                await _balancesSubscriptionSemaphore.WaitAsync();
                // The semaphore plus BalancesLoaded make the channel subscription and first load
                // happen once, however many callers subscribe at the same time or one after
                // another.
                if (!_swExchangeInfo.BalancesLoaded)
                {
                    await _hyperLiquidPrivateExchange.SubscribeToSpotStateChannel
                    (
                        subscribeType,
                        OnSpotState
                    );
                    // Spot, perp and vault balances and perp positions are loaded before
                    // BalancesLoaded is set, so listeners woken by NotifySWExchangeInfoChanged see
                    // filled-in balances.
                    await GetBalancesAndPositionsAndUpdate();
                    await GetVaultEquitiesUpdateBalancesAndNotify();
                    _swExchangeInfo.BalancesLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _balancesSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Same once-only pattern as balances; there is no snapshot here, and missed fills are
        /// filled in by the reconciliation timer's polled fills.
        /// </summary>
        public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToFillDeltas(subscribeType, callBack, false);

            try
            {
                await _fillSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.FillsLoaded)
                {
                    await _hyperLiquidPrivateExchange.SubscribeToFillChannel(subscribeType, OnFills);
                    _swExchangeInfo.FillsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _fillSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// A failed channel subscription is logged and OrdersLoaded is still set, so the
        /// reconciliation timer's polled open orders are then the only source of order updates.
        /// </summary>
        public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToOrderDeltas(subscribeType, callBack, false);
            try
            {
                await _ordersSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.OrdersLoaded)
                {
                    try
                    {
                        await _hyperLiquidPrivateExchange.SubscribeToOrdersChannel(subscribeType, OnOrders);
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex);
                    }
                    _swExchangeInfo.OrdersLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _ordersSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Subscribes to clearinghouse state for every dex, each push arriving at
        /// OnClearingHouseState; as with orders, a failure is logged and the loaded flag is set
        /// regardless.
        /// </summary>
        public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
        {
            await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);
            try
            {
                await _positionsSubscriptionSemaphore.WaitAsync();
                if (!_swExchangeInfo.PositionsLoaded)
                {
                    try
                    {
                        await _hyperLiquidPrivateExchange.SubscribeToClearingHouseStateForAllDexes(subscribeType, OnClearingHouseState);
                    }
                    catch (Exception ex)
                    {
                        await Logger.Error(ex);
                    }
                    _swExchangeInfo.PositionsLoaded = true;
                    await NotifySWExchangeInfoChanged();
                }
            }
            finally
            {
                _positionsSubscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Turns one engine order into a single signed order wire and submits it, adding a builder
        /// fee when the account has signed one. Limit orders map PostOnly to Alo, IOC to Ioc and
        /// anything else to Gtc. Market orders go out as Ioc limits at a price bounded by slippage.
        /// The first status in the response decides between failure, resting and filled, and an
        /// accepted order is then confirmed in the local book and reported to the cashier.
        /// </summary>
        protected override async Task<TradingFeedback.SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
        {
            var tf = BuildSWPlaceOrderFeedback(order);
            if (!Bob.TryGetSWInstrumentInternal(order.SymbolSW, out var swInstrument))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = $"{Bob.ExchangeName} could not look up SWInstrument from SymbolSW: {order.SymbolSW}";
                await ProvideTradingFeedback(tf);
                return tf;
            }
            var assetId = GetAssetId(swInstrument.ExchangeInstrumentKind, swInstrument.SymbolExchange);
            // we enforce client ID assignment at at this level to ensure consistency in client id generation as well as
            // to make sure client IDs are properly formatted
            if (string.IsNullOrEmpty(order.ClientOrderId))
            {
                await AssignClientIdToOrder(order, swInstrument.ExchangeInstrumentKind, tf);
            }
            tf.ClientOrderId = order.ClientOrderId;

            HyperLiquidOrderType orderType = new HyperLiquidOrderType();
            decimal price = default;
            var isPost = false;
            // Limit is the default; only SWPlaceMarketOrder changes it, and any other order
            // subclass keeps a default HyperLiquidOrderType and a zero price.
            var swOrderType = OrderType.Limit;
            SWPlaceLimitOrder? placeLimitOrder = null;
            if (order is SWPlaceLimitOrder plo)
            {
                placeLimitOrder = plo;
                price = plo.Price;
                if (plo.PostOnly)
                {
                    isPost = true;
                    orderType = new HyperLiquidOrderType()
                    {
                        LimitType = new HyperLiquidLimitOrderType()
                        {
                            TimeInForce = HyperLiquidTimeInForce.Alo.ToString()
                        }
                    };
                }
                else if (plo.TimeInForce == TimeInForce.IOC)
                {
                    orderType = new HyperLiquidOrderType()
                    {
                        LimitType = new HyperLiquidLimitOrderType()
                        {
                            TimeInForce = HyperLiquidTimeInForce.Ioc.ToString()
                        }
                    };
                }
                else
                {
                    orderType = new HyperLiquidOrderType()
                    {
                        LimitType = new HyperLiquidLimitOrderType()
                        {
                            TimeInForce = HyperLiquidTimeInForce.Gtc.ToString()
                        }
                    };
                }
            }
            else if (order is SWPlaceMarketOrder pmo)
            {
                // No market order type is sent: the price comes from GetMaxSlippagePrice with
                // factor 0.05 and is rounded to the exchange precision, and Ioc means any part
                // that does not fill at once is cancelled.
                swOrderType = OrderType.Market;
                var slippagePct = new decimal(0.05);
                price = await GetMaxSlippagePrice(order.SymbolSW, order.OrderSide, slippagePct, swInstrument);
                price = RoundPrice(swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot, price);
                orderType = new HyperLiquidOrderType()
                {
                    LimitType = new HyperLiquidLimitOrderType()
                    {
                        TimeInForce = HyperLiquidTimeInForce.Ioc.ToString()
                    }
                };
            }

            // Recorded before the request, so an order update that arrives ahead of the response
            // can already use it; UpdateOrdersAndNotify applies and removes the entry on the first
            // update carrying this client ID.
            _clientOrderIdToOrderTypes.TryAdd(tf.ClientOrderId, (swOrderType, orderType.LimitType));
            
            HyperLiquidOrderPlacementResponse? response = null;

            // HasSignedBuilderFee only chooses between the builder-fee action and the plain
            // place-order action; the order wire is built the same way in both branches.
            if (_hyperLiquidPrivateExchange.HasSignedBuilderFee)
            {
                // Rate in tenths of a basis point, zero unless the billing policy neither prefers
                // credit billing nor zero-rates this order's source; a cashier rate of 25 is sent
                // as 25 and reported as 2.5 bps.
                var apiRate = 0;
                // regardless of ExchangeAPIConfiguration if credits cannot be deducted from the customer balance, we must charge a fee.
                if (!_exchangeServicePackage.EngineSideBillingPolicy.PreferCreditBilling && !_exchangeServicePackage.EngineSideBillingPolicy.ShouldZeroRateOrder(order.OrderCreationSource))
                {
                    apiRate = _exchangeServicePackage.Cashier.BpsToChargeInTenthsOfBps;
                }
                tf.BuilderFeeAppliedInBps = (decimal)apiRate / 10;

                // The sign of Quantity carries the side: zero or positive passes true, negative
                // false, and the absolute value is the size.
                var clientOrder = _signingBoss.CreateOrderWire(assetId, order.Quantity >= 0, Math.Abs(order.Quantity), price, order.ReduceOnly, orderType, order.ClientOrderId);
                var da = HyperLiquidPrivateExchange.BuilderAddress;
                var action = _signingBoss.CreatePlaceOrderWithBuilderActionWithBuilderFee(new List<HyperLiquidOrder> { clientOrder }, da, apiRate);
                // The last signing argument is true only for keys on the Live site, whereas the
                // leverage, margin and abstraction actions in this class always pass true.
                var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidPlaceOrderWithBuilderFeeAction, HyperLiquidPlaceOrderActionDetailsWithBuilderFee>
                (
                    GetSecret(),
                    action,
                    GetVaultAddress(),
                    PrivateExchange.Requestor.Key.GetApiKeyDTO().Site == ExchangeSite.Live
                );
                try
                {
                    tf.TradeState = TradeState.Sending;
                    response = await _hyperLiquidPrivateExchange.PlaceOrder
                    (
                       signedAction
                    );
                }
                catch (ExchangeException ex)
                {
                    // Removes the entry registered before sending, so the map keeps no type for an
                    // order the exchange never accepted.
                    _clientOrderIdToOrderTypes.TryRemove(tf.ClientOrderId, out var _);
                    tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                    await ProvideTradingFeedback(tf);
                    return tf;
                }
            }
            else
            {
                var clientOrder = _signingBoss.CreateOrderWire(assetId, order.Quantity >= 0, Math.Abs(order.Quantity), price, order.ReduceOnly, orderType, order.ClientOrderId);
                var action = _signingBoss.CreatePlaceOrderAction(new List<HyperLiquidOrder> { clientOrder });
                var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidPlaceOrderAction, HyperLiquidPlaceOrderActionDetails>
                (
                    GetSecret(),
                    action,
                    GetVaultAddress(),
                    PrivateExchange.Requestor.Key.GetApiKeyDTO().Site == ExchangeSite.Live
                );
                try
                {
                    tf.TradeState = TradeState.Sending;
                    response = await _hyperLiquidPrivateExchange.PlaceOrder
                    (
                        signedAction
                    );
                }
                catch (ExchangeException ex)
                {
                    _clientOrderIdToOrderTypes.TryRemove(tf.ClientOrderId, out var _);
                    tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                    await ProvideTradingFeedback(tf);
                    return tf;
                }
            }

            if (response == null)
            {
                return tf;
            }

            // Only the first status is read, matching the single order in the batch.
            var status = response.Response?.Data?.Statuses?.FirstOrDefault();
            if (status == null)
            {
                tf.TradeState = TradeState.Failed;
                await Logger.Error($"{PrivateExchange.ExchangeName} Place order error: {status?.Error}");
                await ProvideTradingFeedback(tf);
                return tf;
            }
            if (!string.IsNullOrEmpty(status.Error))
            {
                // On a rejected placement the entry is removed only for non-IOC limit orders; IOC
                // limits keep theirs, and so do market orders, because placeLimitOrder is null for
                // them.
                if (placeLimitOrder != null && placeLimitOrder.TimeInForce != TimeInForce.IOC)
                {
                    _clientOrderIdToOrderTypes.TryRemove(tf.ClientOrderId, out var _);
                }
                tf.TradeState = TradeState.Failed;
                tf.ExchangeFeedback = status.Error;
                tf.ErrorMessage = status.Error;
                tf.SetExchangeErrorMessageAndCode(ExchangeName.Hyperliquid, status.Error, "", _exchangeServicePackage.ExchangeErrorHelper);
                await ProvideTradingFeedback(tf);
                return tf;
            }

            tf.TradeState = TradeState.Sending;
            tf.ExchangeFeedback = response.Status;
            if (order is SWPlaceLimitOrder)
            {
                // A resting order reports its IDs under Resting and an immediately filled one
                // under Filled; market orders read Filled only.
                tf.ClientOrderId = status?.Resting?.ClientOrderID ?? status.Filled.ClientOrderID;
                tf.ExchangeOrderId = (status?.Resting?.OrderID ?? status.Filled.OrderID).ToString();
            }
            else
            {
                tf.ClientOrderId = status.Filled.ClientOrderID;
                tf.ExchangeOrderId = status.Filled.OrderID.ToString();
            }

            // An empty exchange order ID skips both local confirmation and cashier feedback, which
            // is why it is logged as a billing issue.
            if (!string.IsNullOrEmpty(tf.ExchangeOrderId))
            {
                var ensureOrderAddedInfo = new SWEnsureOrderAddedInfo()
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swInstrument.SymbolExchange,
                    ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind
                };
                // Uses QueryOrder with UpdateOrdersAndNotify to make sure the new order exists in
                // the local book, and records in the feedback whether it does.
                tf.OrderAddedToSWExchange = await EnsureThisOrderIsAddedToSWOrders
                (
                    ensureOrderAddedInfo,
                    _hyperLiquidPrivateExchange.QueryOrder,
                    UpdateOrdersAndNotify
                );
                await _exchangeServicePackage.Cashier.NewOrderPlacementFeedback(tf, swInstrument);

                // there are sometimes cases where OrderUpdate arrives before the order is placed.
                // in this case, there is no client order ID on the order update, so we ensure client order ID is 
                // set upon order placement.
                if (_orders.TryGetValue(tf?.ExchangeOrderId, out var order_))
                {
                    // The placement response is the reliable source of the client ID, so it
                    // overwrites whatever the earlier order update left, and the creation source
                    // and GUID are looked up from it.
                    order_.ClientOrderId = tf.ClientOrderId;
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(order_);
                    if (order_.IsDirty)
                    {
                        await NotifyOrdersChanged();
                    }
                }
            }
            else
            {
                await Logger.Warn($"{PrivateExchange.ExchangeName} did not return an order Id for symbol: {swInstrument.SymbolExchange}. This will impact billing.");
            }

            await ProvideTradingFeedback(tf);
            return tf;
        }

        /// <summary>
        /// Cancels one locally known order by exchange order ID and reports success from the first
        /// status string. Afterwards QueryOrder and UpdateOrdersAndNotify check that the local book
        /// shows it cancelled.
        /// </summary>
        public override async Task<TradingFeedback.SWTradeFeedback> CancelOrder(SWCancelOrder cancelOrder)
        {
            var tf = BuildSWCancelOrderFeedback(cancelOrder);
            if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
            {
                tf.TradeState = TradeState.Failed;
                tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                await ProvideTradingFeedback(tf);
                return tf;
            }
            tf.SetSWOrder(swOrder.GetDTO());

            var assetId = GetAssetId(swOrder.ExchangeInstrumentKind, swOrder.SymbolExchange);
            // Exchange order IDs are sent as 64-bit integers; Convert.ToInt64 throws for a
            // non-numeric ID, and this runs before the try.
            var orderId = Convert.ToInt64(cancelOrder.OrderId);
            var hlc = new HyperLiquidCancelOrder()
            {
                Asset = assetId,
                OrderID = orderId
            };

            var cancelAction = _signingBoss.CreateCancelOrderAction(new List<HyperLiquidCancelOrder>() { hlc });
            var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidCancelOrderAction, HyperLiquidCancelOrderActionDetails>
            (
                GetSecret(),
                cancelAction,
                GetVaultAddress(),
                PrivateExchange.Requestor.Key.GetApiKeyDTO().Site == ExchangeSite.Live
            );

            try
            {
                tf.TradeState = TradeState.Sending;
                var result = await _hyperLiquidPrivateExchange.CancelOrder
                (
                    signedAction
                );
                // A missing status becomes an empty string, which counts as failure, as does any
                // text other than "success" in any case.
                var cs = result.Response?.Data?.Statuses?.FirstOrDefault()?.Value ?? "";
                // TradeState.Successful here means the cancel request itself succeeded; any other
                // status is Rejected.
                tf.TradeState = cs.ToLower() == "success" ? TradeState.Successful : TradeState.Failed;
                tf.ExchangeOrderId = cancelOrder.OrderId;
                var ensureOrderAddedInfo = new SWEnsureOrderAddedInfo()
                {
                    ExchangeOrderId = tf.ExchangeOrderId,
                    SymbolExchange = swOrder.SymbolExchange,
                    ExchangeInstrumentKind = swOrder.ExchangeInstrumentKind
                };
                tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled
                (
                    ensureOrderAddedInfo,
                    _hyperLiquidPrivateExchange.QueryOrder,
                    UpdateOrdersAndNotify
                );
                await ProvideTradingFeedback(tf);
            }
            catch (ExchangeException ex)
            {
                tf.PopulateFailedTradeFeedbackFromExchangeException(ex);
                await ProvideTradingFeedback(tf);
            }

            return tf;
        }

        /// <summary>
        /// Sends every known order in one signed cancel action. Unknown IDs get failed feedback at
        /// once and stay out of the batch, while sentFeedback keeps the batched entries in the same
        /// order as hypeCancelOrders, so the i-th status belongs to the i-th entry: for A
        /// (unknown), B, C the statuses map to B and C. The returned list covers every input.
        /// </summary>
        public override async Task<List<TradingFeedback.SWTradeFeedback>> CancelOrders(List<SWCancelOrder> cancelOrders)
        {
            var swTradeFeedback = new List<SWCancelOrderFeedback>();
            var sentFeedback = new List<SWCancelOrderFeedback>();

            List<HyperLiquidCancelOrder> hypeCancelOrders = new List<HyperLiquidCancelOrder>();
            foreach (var cancelOrder in cancelOrders)
            {
                SWCancelOrderFeedback tf = BuildSWCancelOrderFeedback(cancelOrder); ;
                if (!_orders.TryGetValue(cancelOrder.OrderId, out var swOrder))
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ErrorMessage = "Order not available in Sandwich on Exchange " + Key.ExchangeName.ToString() + ".";
                    await ProvideTradingFeedback(tf);
                    swTradeFeedback.Add(tf);
                    continue;
                }
                else
                {
                    tf.SetSWOrder(swOrder.GetDTO());
                }
                swTradeFeedback.Add(tf);
                sentFeedback.Add(tf);

                var assetId = GetAssetId(swOrder.ExchangeInstrumentKind, swOrder.SymbolExchange);
                hypeCancelOrders.Add(new HyperLiquidCancelOrder()
                {
                    Asset = assetId,
                    OrderID = Convert.ToInt64(cancelOrder.OrderId)
                });
                tf.TradeState = TradeState.Sending;
            }

            // Nothing is sent when every ID was unknown; the list already holds their failed
            // feedback.
            if (hypeCancelOrders.Count == 0)
            {
                return swTradeFeedback.ToList<TradingFeedback.SWTradeFeedback>();
            }
            
            var cancelAction = _signingBoss.CreateCancelOrderAction(hypeCancelOrders);
            var signedAction = await _signingBoss.CreateAndSignAction<HyperLiquidCancelOrderAction, HyperLiquidCancelOrderActionDetails>
            (
                GetSecret(),
                cancelAction,
                GetVaultAddress(),
                PrivateExchange.Requestor.Key.GetApiKeyDTO().Site == ExchangeSite.Live
            );

            HyperLiquidOrderCancellationResponse response = new HyperLiquidOrderCancellationResponse();
            try
            {
                response = await _hyperLiquidPrivateExchange.CancelOrder
                (
                    signedAction
                );
            }
            catch (Exception ex)
            {
                // A failed request marks every batched entry failed with the exception's message,
                // and each one's feedback is pushed.
                foreach (var tf in sentFeedback)
                {
                    tf.TradeState = TradeState.Failed;
                    tf.ExchangeFeedback = ex.Message;
                    tf.ErrorMessage = ex.Message;
                    await ProvideTradingFeedback(tf);
                }
            }

            int i = 0;
            var statuses = response.Response?.Data?.Statuses;
            if (statuses != null)
            {
                foreach (var status in statuses)
                {
                    SWCancelOrderFeedback tf = sentFeedback[i++];
                    // A non-empty value means the exchange processed the cancel, and "success" in
                    // any case marks it successful; an empty value comes with error text instead,
                    // which is mapped to an exchange error code.
                    if (!status.Value.IsNullOrEmpty())
                    {
                        tf.TradeState = status.Value.ToLower() == "success" ? TradeState.Successful : TradeState.Failed;
                    }
                    else
                    {
                        tf.TradeState = TradeState.Failed;
                        tf.ErrorMessage = status.Error;
                        tf.SetExchangeErrorMessageAndCode(ExchangeName.Hyperliquid, status.Error, "", _exchangeServicePackage.ExchangeErrorHelper);
                    }
                    // The local order's Id serves as the exchange order ID for the cancellation
                    // check.
                    tf.ExchangeOrderId = tf.SWOrder.Id;
                    var ensureOrderAddedInfo = new SWEnsureOrderAddedInfo()
                    {
                        ExchangeOrderId = tf.ExchangeOrderId,
                        SymbolExchange = tf.SWOrder.SymbolExchange,
                        ExchangeInstrumentKind = tf.SWOrder.ExchangeInstrumentKind
                    };
                    tf.OrderStateIsCancelledInSWExchange = await EnsureThisOrderIsCancelled
                    (
                        ensureOrderAddedInfo,
                        _hyperLiquidPrivateExchange.QueryOrder,
                        UpdateOrdersAndNotify
                    );
                    await ProvideTradingFeedback(tf);
                }
            }

            return swTradeFeedback.ToList<TradingFeedback.SWTradeFeedback>();
        }

        /// <summary>
        /// In unified and portfolio-margin modes spot holdings are stored under USDCPerpetual, so
        /// the instrument is copied with that kind before the base lookup; the record
        /// with-expression leaves the caller's DTO unchanged.
        /// </summary>
        protected override AvailableBalanceDTO CalculateSpotAvailableBalances(AvailableBalanceDTO ab, AccountInstrumentDTO instrument)
        {
            var kind = _abstractionState is AbstractionState.UnifiedAccount or AbstractionState.PortfolioMargin 
                ? ExchangeInstrumentKind.USDCPerpetual
                : ExchangeInstrumentKind.Spot;
            var newInstrument = instrument with { ExchangeInstrumentKind = kind };
            return base.CalculateSpotAvailableBalances(ab, newInstrument);
        }



        /// <summary>
        /// Picks the stored balance behind a perp's buying power. Unified and portfolio-margin
        /// modes use the shared USDCPerpetual balance of the settlement currency. Otherwise the key
        /// combines kind, settlement currency and the instrument's dex, except that DexAbstraction
        /// reads the main dex, as USDCPerpetual for USDC and as Spot for any other currency. With
        /// no matching balance, only the currency is set on the DTO.
        /// </summary>
        protected override async Task<AvailableBalanceDTO> CalculateDerivativeAvailableBalances(AvailableBalanceDTO ab, AccountInstrument instrument)
        {
            ab.AvailableBalance1Currency = instrument.SettlementCurrency;

            SWBalance? balance = null;
            if (_abstractionState is AbstractionState.UnifiedAccount or AbstractionState.PortfolioMargin)
            {
                balance = GetBalanceForCurrency(instrument.SettlementCurrency, ExchangeInstrumentKind.USDCPerpetual);
            }
            else
            {
                var kind = instrument.ExchangeInstrumentKind;
                // Main-dex symbols have no dex, giving the empty name used when their balances
                // were keyed.
                var dex = _hyperLiquidMdp.GetDexFromSymbolExchange(instrument.SymbolExchange)?.Name ?? string.Empty;
                if (_abstractionState == AbstractionState.DexAbstraction)
                {
                    kind = instrument.SettlementCurrency == "USDC" 
                        ? ExchangeInstrumentKind.USDCPerpetual 
                        : ExchangeInstrumentKind.Spot;
                    dex = string.Empty;
                }

                string balanceKey = GetBalanceKey(kind, instrument.SettlementCurrency, dex);
                _balances.TryGetValue(balanceKey, out balance);
            }

            if (balance != null)
            {
                UpdateBalanceInfo(ab, balance, false);

                if (!instrument.HedgeMode)
                {
                    CalculateNetModeBalances(ab, instrument, balance);
                }
                else
                {
                    await Logger.LogDebugMessageOnce($"TODO: HedgeModeBuyingPowerInUserCurrency for Hedge mode instruments. Remember to do this for all SWExchanges.");
                }
            }

            return ab;
        }

        #region OnWebsocketUpdate

        private async Task OnSpotState(HyperLiquidBalancesResponse balances)
        {
            await UpdateBalancesFromSpotStateAndNotify(balances);

        }

        /// <summary>
        /// Balances are rebuilt from the cached states of all dexes, while positions are reconciled
        /// only for the pushed dex, so a push for one dex does not zero another dex's positions.
        /// </summary>
        private async Task OnClearingHouseState(ClearinghouseStateWrapper clearinghouseStateWrapper)
        {
            var chss = new List<ClearinghouseStateWrapper>() { clearinghouseStateWrapper };
            await UpdateBalancesFromClearingHouseStatesAndNotify(chss);
            await UpdatePositionsFromClearingHouseStatesAndNotify(chss);
        }

        private async Task OnOrders(List<HyperLiquidOrderWrapper> orders)
        {
            // Pushed orders are not reconciled (enforceRecon false); only the polled full list is.
            await UpdateOrdersAndNotify(orders, false);
        }

        private async Task OnFills(List<HyperLiquidFill> fills)
        {
            // Pushed and polled fills share this path, and a trade ID already stored is not added
            // to its order's totals again.
            await UpdateFillsAndNotify(fills);
        }
        #endregion OnWebsocketUpdate

        #region OnSubscription


        /// <summary>
        /// Only long-side keys in both margin modes are checked, since positions are stored with
        /// PositionSide.Long. A changed mark or last price is copied onto the position, positions
        /// are notified, and a margin-limit recalculation is queued.
        /// </summary>
        protected async Task OnSWPrice(SWPriceDTO swPrice)
        {
            if (!Bob.TryGetSWInstrumentInternal(swPrice.SymbolSW, out var instrument))
            {
                return;
            }

            bool shouldNotify = false;
            foreach (var marginMode in new MarginMode[] { MarginMode.Cross, MarginMode.Isolated })
            {
                var positionKey = GetPositionKey(instrument.SymbolSW, ExchangeInstrumentKind.USDCPerpetual, PositionSide.Long, marginMode);
                if (_positions.TryGetValue(positionKey, out var position))
                {
                    if (swPrice.MarkPrice != null)
                    {
                        if (position.MarkPriceQuoteCurrency != swPrice.MarkPrice.Value)
                        {
                            shouldNotify = true;
                            position.MarkPriceQuoteCurrency = swPrice.MarkPrice.Value;
                        }
                    }
                    if (swPrice.LastPrice != null)
                    {
                        if (position.LastPriceQuoteCurrency != swPrice.LastPrice.Value)
                        {
                            shouldNotify = true;
                            position.LastPriceQuoteCurrency = swPrice.LastPrice.Value;
                        }
                    }
                }
            }

            if (shouldNotify)
            {
                await NotifyPositionsChanged();
                await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
            }
        }

        /// <summary>
        /// Same lookup as OnSWPrice but updates the open interest shown on the position; no margin
        /// recalculation is queued.
        /// </summary>
        private async Task OnSWTradeMetadata(SWTradeMetadatumDTO sWTradeMetadatum)
        {
            if (!Bob.TryGetSWInstrumentInternal(sWTradeMetadatum.SymbolSW, out var instrument))
            {
                return;
            }

            bool shouldNotify = false;
            foreach (var marginMode in new MarginMode[] { MarginMode.Cross, MarginMode.Isolated })
            {
                var positionKey = GetPositionKey(instrument.SymbolSW, ExchangeInstrumentKind.USDCPerpetual, PositionSide.Long, marginMode);
                if (_positions.TryGetValue(positionKey, out var position))
                {
                    if (sWTradeMetadatum.OpenInterestInDefaultCurrency != null)
                    {
                        if (position.InstrumentOpenInterest != sWTradeMetadatum.OpenInterestInDefaultCurrency.Value)
                        {
                            position.InstrumentOpenInterest = sWTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                            shouldNotify = true;
                        }
                    }
                }
            }

            if (shouldNotify)
            {
                await NotifyPositionsChanged();
            }
        }

        #endregion OnSubscription

        #region UpdateFuntions

        /// <summary>
        /// Upserts one balance per spot coin under an empty dex. The kind is USDCPerpetual in
        /// unified and portfolio-margin modes and Spot otherwise, which matches the kind the
        /// available-balance calculations look up. Updates the time check rejects leave the balance
        /// unchanged, and margin and PnL fields are cleared on every applied update.
        /// </summary>
        private async Task UpdateBalancesFromSpotStateAndNotify(HyperLiquidBalancesResponse balances)
        {
            var kind = _abstractionState is AbstractionState.UnifiedAccount or AbstractionState.PortfolioMargin 
                ? ExchangeInstrumentKind.USDCPerpetual 
                : ExchangeInstrumentKind.Spot;
            foreach (var bal in balances.Balances)
            {
                if (bal.Coin.StartsWith("+"))
                {
                    await Logger.LogWarningMessageOnce($"Sandwich does not currently support binary option (outcome market) instruments.");
                    continue;
                }

                var key = GetBalanceKey(kind, bal.Coin, "");
                if (!_balances.TryGetValue(key, out var swBalance))
                {
                    swBalance = GetNewSWBalance(key);
                    SetBaseCurrencyOnSWBalance(swBalance, bal.Coin);
                    await SetSWBalanceDisplayBaseCurrency(swBalance);
                    swBalance.ExchangeInstrumentKind = kind;
                    _balances.TryAdd(key, swBalance);
                }
                if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(balances.SWTimeReceived, swBalance))
                {
                    swBalance.Tag = bal;
                    swBalance.BaseCurrency_WalletBalance = bal.Total;
                    swBalance.BaseCurrency_InitialMargin = default(decimal?);
                    swBalance.BaseCurrency_VariationMargin = default(decimal?);
                    swBalance.BaseCurrency_RPnl = default(decimal?);
                    // Available is total minus hold, so a total of 100 with 30 on hold gives 70.
                    swBalance.BaseCurrency_Available = bal.Total - bal.Hold;
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                    swBalance.IsDirtyForCurrencyConversion = true;
                }
            }
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// Unified and portfolio-margin modes skip this, since there the perp balance comes from
        /// the spot state. Otherwise one USDCPerpetual balance per dex is upserted from the private
        /// exchange's cached clearinghouse states of every dex, not only the wrappers passed in.
        /// </summary>
        private async Task UpdateBalancesFromClearingHouseStatesAndNotify(List<ClearinghouseStateWrapper> clearinghouseStateWrappers)
        {
            if (_abstractionState is AbstractionState.UnifiedAccount or AbstractionState.PortfolioMargin)
            {
                return;
            }

            var sortedChss = _hyperLiquidPrivateExchange.ClearingHouseStates.ValuesList;

            foreach (var wrapper in sortedChss)
            {
                if (wrapper.ClearinghouseState != null)
                {
                    var currency = "USDC";
                    // IsNullOrEmpty short-circuits, so the main dex keeps "USDC" and only named
                    // dexes look up their settlement currency; a dex without one is skipped.
                    if (!string.IsNullOrEmpty(wrapper.Dex) 
                        && !_hyperLiquidBob.DexToSettlementCurrency.TryGetValue(wrapper.Dex, out currency))
                    {
                        await Logger.LogWarningMessageOnce($"Unable to obtain currency for Dex {wrapper.Dex} on HyperLiquid. Balances cannot be shown.");
                        continue;
                    }

                    var key = GetBalanceKey(ExchangeInstrumentKind.USDCPerpetual, currency, wrapper.Dex);
                    if (!_balances.TryGetValue(key, out var swBalance))
                    {
                        swBalance = GetNewSWBalance(key);
                        SetBaseCurrencyOnSWBalance(swBalance, currency);
                        await SetSWBalanceDisplayBaseCurrency(swBalance);
                        swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.USDCPerpetual;
                        if (!string.IsNullOrEmpty(wrapper.Dex))
                        {
                            swBalance.DexName = wrapper.Dex;
                        }
                        _balances.TryAdd(key, swBalance);
                    }
                    // Wallet balance falls back from the margin summary's account value to the
                    // cross summary's, then to Withdrawable; available is account value minus
                    // total margin used, so 1000 and 250 give 750.
                    swBalance.BaseCurrency_WalletBalance = wrapper.ClearinghouseState.MarginSummary.AccountValue 
                        ?? wrapper.ClearinghouseState.CrossMarginSummary.AccountValue
                        ?? wrapper.ClearinghouseState.Withdrawable;
                    swBalance.BaseCurrency_Available = wrapper.ClearinghouseState.MarginSummary.AccountValue
                        - wrapper.ClearinghouseState.MarginSummary.TotalMarginUsed;
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                    swBalance.Tag = wrapper.ClearinghouseState;
                }
            }
            await NotifyBalancesChanged();
        }

        /// <summary>
        /// For each clearinghouse snapshot, upserts a position per asset position and then zeroes
        /// those stored positions of the same dex that the snapshot no longer lists. Keys come from
        /// GetPositionKey with side Long and the snapshot's margin type. Which dex a stored key
        /// belongs to is inferred from whether it starts with a dex name; keys matching none form
        /// the main-dex group.
        /// </summary>
        private async Task UpdatePositionsFromClearingHouseStatesAndNotify(List<ClearinghouseStateWrapper> clearinghouseStateWrappers)
        {
            foreach (var clearinghouseStateWrapper in clearinghouseStateWrappers)
            {
                if (clearinghouseStateWrapper.ClearinghouseState != null)
                {
                    // An empty Dex name is the main dex and is looked up under
                    // _defaultDexSubstituteString.
                    string dex = "";
                    if (string.IsNullOrEmpty(clearinghouseStateWrapper.Dex))
                    {
                        dex = _defaultDexSubstituteString;
                    }
                    else
                    {
                        dex = clearinghouseStateWrapper.Dex;
                    }
                    // Collects every key in this snapshot, including positions skipped below for a
                    // missing size or entry price, so those are never zeroed.
                    HashSet<string> dexPositionKeysFromSnapshot = new HashSet<string>();

                    foreach (var wrapper in clearinghouseStateWrapper.ClearinghouseState.AssetPositions)
                    {
                        var position = wrapper.Position;
                        var positionSide = PositionSide.Long;
                        var kind = ExchangeInstrumentKind.USDCPerpetual;
                        UniqueExchangeSymbol ues = _hyperLiquidBob.GetUESFromCoin(position.Coin);

                        if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(ues, out var ai))
                        {
                            await Logger.LogWarningMessageOnce($"Unable to look up AccountInstrument from symbolExchange {ues.SymbolExchange} for exchangeInstrumentKind {kind.ToString()} on {Key.ExchangeName.ToString()}. This position will not be shown.", position);
                            continue;
                        }
                        // Cross and isolated positions on one coin get different keys, so after a
                        // mode switch the old key drops out of the snapshot and is zeroed.
                        var key = GetPositionKey(ai, positionSide, position.Leverage.Type == "cross" ? MarginMode.Cross : MarginMode.Isolated);
                        dexPositionKeysFromSnapshot.Add(key);
                        if (!_positions.TryGetValue(key, out var swPosition))
                        {
                            swPosition = GetNewSWPosition(key);
                            swPosition.InstrumentHashCode = ai.HashCode;
                            swPosition.Id = key;
                            swPosition.ExchangeInstrumentKind = kind;
                            swPosition.SymbolExchange = ai.SymbolExchange;
                            swPosition.SymbolSW = ai.SymbolSW;
                            swPosition.InstrumentKind = ai.InstrumentKind;
                            swPosition.BaseCurrency = ai.BaseCurrency;
                            swPosition.SWDisplayBaseCurrency = ai.SWDisplayBaseCurrency;
                            swPosition.QuantityExchangeUnit = swPosition.BaseCurrency;
                            swPosition.QuoteCurrency = ai.QuoteCurrency;
                            swPosition.ExposureCurrency = ai.GetExposureCurrency();
                            swPosition.SettlementCurrency = ai.SettlementCurrency;
                            swPosition.ExpiryDateTime = ai.ExpiryDateTime;
                            swPosition.PositionSide = positionSide;
                            swPosition.Delta = 1M;
                            swPosition.Multiplier = 1M;
                            _positions.TryAdd(key, swPosition);
                        }
                        // Margin mode and leverage are refreshed on every snapshot, before the
                        // time check; the other fields change only when the snapshot passes it.
                        swPosition.MarginMode = position.Leverage.Type == "cross" ? MarginMode.Cross : MarginMode.Isolated;
                        swPosition.Leverage = position.Leverage.Value;

                        if (await ShouldUpdateSWPositionBasedOnSWUpdateTime(clearinghouseStateWrapper.SWDateTimeReceived, swPosition))
                        {
                            swPosition.Tag = position;
                            // A missing size or entry price skips the rest of this position's
                            // update, including the subscription handling below.
                            if (position.Szi == null)
                            {
                                await Logger.LogWarningMessageOnce($"Unable to obtain QuantityExchange for position {position.Coin} on Exchange {Key.ExchangeName.ToString()}. This position will not be shown.", position);
                                continue;
                            }
                            var oldQtyEx = swPosition.QuantityExchange;
                            swPosition.QuantityExchange = position.Szi.Value;
                            swPosition.EntryQuantityBaseCurrency = swPosition.QuantityExchange;
                            if (position.EntryPx == null)
                            {
                                await Logger.LogWarningMessageOnce($"Unable to obtain EntryPrice for position {position.Coin} on Exchange {Key.ExchangeName.ToString()}. This position will not be shown.", position);
                                continue;
                            }
                            // Signed size times entry price, so a size of -2 at 3000 gives -6000.
                            swPosition.EntryQuantityQuoteCurrency = swPosition.QuantityExchange * position.EntryPx.Value;

                            swPosition.ExposureBaseCurrency = swPosition.EntryQuantityBaseCurrency;
                            swPosition.EntryPriceQuoteCurrency = position.EntryPx.Value;

                            if (position.LiquidationPx != null)
                            {
                                swPosition.LiquidationPriceQuoteCurrency = position.LiquidationPx;
                            }
                            swPosition.MarginTotalSettlementCurrency = position.MarginUsed;

                            // Position value divided by max leverage and halved, so 10000 at max
                            // leverage 20 gives 250.
                            swPosition.MarginMaintenanceSettlementCurrency = _abstractionState != AbstractionState.PortfolioMargin 
                                ? position.PositionValue / position.MaxLeverage * new decimal(0.5) 
                                : null;    // Not used in PortfolioMargin
                            swPosition.UnrealisedPnLSettlementCurrency = position.UnrealizedPnl;
                            // Realised PnL is not taken from the snapshot and is set to zero, so
                            // total PnL equals unrealised PnL.
                            swPosition.RealisedPnLSettlementCurrency = 0;
                            swPosition.TotalPnLSettlementCurrency = swPosition.UnrealisedPnLSettlementCurrency + swPosition.RealisedPnLSettlementCurrency;

                            // The first time we see this position, we have to subscribe to trade metadata and additional prices.
                            if (oldQtyEx == 0 && swPosition.QuantityExchange != 0)
                            {
                                await Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWPrice);
                                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, swPosition.SymbolSW, OnSWTradeMetadata);
                            }
                            else if (oldQtyEx != 0 && swPosition.QuantityExchange == 0)
                            {
                                await Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnSWPrice);
                                await Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, swPosition.SymbolSW, OnSWTradeMetadata);
                            }
                        }
                    }
                    // The grouping is rebuilt from all stored keys for every snapshot, using the
                    // dexes the market data provider knows and skipping null entries; the prefix
                    // test ignores case.
                    var allPositionKeys = _positions.Keys.ToHashSet();
                    var perDexPositionKeys = new Dictionary<string, HashSet<string>>();
                    var allDexPositions = new HashSet<string>();
                    foreach (var dex2 in _hyperLiquidBob.HyperLiquidMarketDataProvider.Dexes)
                    {
                        if (dex2 != null)
                        {
                            var ke = allPositionKeys.Where(pk => pk.ToUpper().StartsWith(dex2.Name.ToUpper())).ToHashSet();
                            foreach(var k in ke)
                            {
                                allDexPositions.Add(k);
                            }
                            perDexPositionKeys.Add(dex2.Name, ke);
                        }
                    }
                    // Keys that match no dex name make up the main-dex group, stored under
                    // "default".
                    var defaultDexPositions = allPositionKeys.Except(allDexPositions).ToHashSet();
                    perDexPositionKeys.Add(_defaultDexSubstituteString, defaultDexPositions);
                    allDexPositions = null;

                    perDexPositionKeys.TryGetValue(dex, out var thisDexPositionKeys);
                    if (thisDexPositionKeys != null)
                    {
                        // Stored keys of this dex missing from the snapshot are zeroed and their
                        // subscriptions dropped as needed: if stored keys are A and B and the
                        // snapshot lists only A, B is zeroed.
                        var positionsToZero = thisDexPositionKeys.Except(dexPositionKeysFromSnapshot).ToHashSet();
                        await SetPositionsToZeroAndUnsubscribeIfNecessary(positionsToZero, OnSWPrice, OnSWTradeMetadata);
                    }
                    
                }
            }
            await NotifyPositionsChanged();
            // Queued after notifying, so margin limits are recomputed from the new positions.
            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty);
        }

        /// <summary>
        /// Upserts orders from pushed or polled wrappers and adds what only this process knows:
        /// creation source and GUID from the client ID, the order type and time in force saved at
        /// placement, and the client ID for fills that arrived first. State comes from the status
        /// string and the remaining size. When the exchange reports more filled than is recorded
        /// locally, the last minute of fills is fetched. With enforceRecon the returned order IDs
        /// are handed to the base reconciliation.
        /// </summary>
        private async Task UpdateOrdersAndNotify(List<HyperLiquidOrderWrapper> orders, bool enforceRecon)
        {
            var fillsToNotifyAbout = new List<SWFill>();
            foreach (var wsOrder in orders)
            {
                if (wsOrder != null && !wsOrder.Order.Coin.IsNullOrEmpty())
                {
                    var order = wsOrder.Order;

                    var kind = _hyperLiquidBob.GetExchangeInstrumentFromCoin(order.Coin);

                    // Orders are keyed by exchange order ID, the same key that fills and placement
                    // use.
                    string orderId = order.OrderId;
                    if (!_orders.TryGetValue(orderId, out var swOrder))
                    {
                        swOrder = GetNewSWOrder(orderId);
                        swOrder.PositionSide = PositionSide.Long;
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.Timestamp);
                        swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.Timestamp);

                        var symbolExchange = _hyperLiquidBob.GetUESFromCoin(order.Coin);
                        if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolExchange, out var instrument))
                        {
                            await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {symbolExchange} on Exchange {ExchangeName.Hyperliquid.ToString()}");
                            // An order on a coin with no known instrument is skipped before being
                            // added, so a later update tries again.
                            continue;
                        }
                        swOrder.SymbolExchange = instrument.SymbolExchange;
                        swOrder.InstrumentHashCode = instrument.HashCode;
                        swOrder.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                        swOrder.SymbolSW = instrument.SymbolSW;
                        swOrder.BaseCurrency = instrument.BaseCurrency;
                        swOrder.QuoteCurrency = instrument.QuoteCurrency;
                        swOrder.InstrumentKind = instrument.InstrumentKind;
                        swOrder.ExchangeInstrumentKind = kind;
                        swOrder.SettlementCurrency = instrument.SettlementCurrency;
                        swOrder.ClientOrderId = order.ClientOrderId ?? "";

                        _orders.TryAdd(orderId, swOrder);

                    }
                    // An order first created from a fill or with an older time gets the exchange
                    // timestamp copied in here.
                    if (swOrder.ExchangeOrPOCOCreationTimeUTC != TimeUtils.DateTimeFromMilliseconds(order.Timestamp))
                    {
                        swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(order.Timestamp);
                        swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(order.Timestamp);
                    }


                    // The stored client ID follows the latest update and is empty when the update
                    // has none; placement sets it again afterwards if an update without one came
                    // first.
                    swOrder.ClientOrderId = order.ClientOrderId ?? "";
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);

                    // The placement record is used once: applied to the first update carrying the
                    // client ID, then removed. Alo sets PostOnly, and GetTimeInForce turns Alo
                    // into GTC.
                    if (!swOrder.ClientOrderId.IsNullOrEmpty() && _clientOrderIdToOrderTypes.TryGetValue(swOrder.ClientOrderId, out var val))
                    {
                        swOrder.TimeInForce = GetTimeInForce(val.limitOrderType.TimeInForce);
                        swOrder.OrderType = val.orderType;
                        if (val.limitOrderType.TimeInForce == HyperLiquidTimeInForce.Alo.ToString())
                        {
                            swOrder.PostOnly = true;
                        }
                        _clientOrderIdToOrderTypes.TryRemove(swOrder.ClientOrderId, out var o);
                    }
                    // Algo and bot order are derived from the client ID only while
                    // ExecutionAlgoOrder is still null.
                    if (swOrder.ExecutionAlgoOrder == null)
                    {
                        (swOrder.ExecutionAlgoOrder, swOrder.BotOrder) = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
                    }

                    if (!swOrder.ClientOrderId.IsNullOrEmpty()
                        && _fillsToAddClientOidTo.TryRemove(swOrder.Id, out var swFill)
                    )
                    {
                        swFill.ClientOrderId = swOrder.ClientOrderId ?? "";
                        if (swOrder.SourceGuid != Guid.Empty)
                        {
                            swFill.SourceGuid = swOrder.SourceGuid;
                        }
                        if (swFill.IsDirty)
                        {
                            fillsToNotifyAbout.Add(swFill);
                        }
                    }

                    // The fields below change only when this update passes the time check against
                    // the last applied one.
                    if (await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(wsOrder.StatusTimestamp, swOrder))
                    {
                        swOrder.Tag = order;

                        if (order.OriginalSize == null)
                        {
                            await Logger.LogWarningMessageOnce($"Unable to determine Quantity for symbol {order.Coin} for an order on Exchange Hyperliquid. This order will not be shown.", order);
                            continue;
                        }
                        swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
                        /*
                         * OrderStateString 
                         * activated -- orders that were just recognized as open
                         * triggered -- triggered instantly and turned into market orders
                         * filled -- the order has been filled
                         * open -- regular limit order
                         * 
                         */
                        swOrder.OrderStateString = wsOrder.Status;
                        // An order recorded as Market at placement keeps that type, because on the
                        // wire it was sent as an Ioc limit order.
                        if (swOrder.OrderType != OrderType.Market && order.OrderType != null)
                        {
                            swOrder.OrderType = GetOrderType(order.OrderType);
                        }
                        if (swOrder.TimeInForce == TimeInForce.Unknown && !string.IsNullOrEmpty(order.TimeInForce))
                        {
                            swOrder.TimeInForce = GetTimeInForce(order.TimeInForce);
                        }
                        if (order.TimeInForce == HyperLiquidTimeInForce.Alo.ToString())
                        {
                            swOrder.PostOnly = true;
                        }

                        var orderState = GetOrderState(wsOrder.Status);
                        // While the order is Unknown or Open, a reduced remaining size on a
                        // non-market order overrides the status: original 10 with 4 left gives
                        // PartFilled, with 0 left Filled. In any other state the status string is
                        // applied directly.
                        if (swOrder.OrderState == OrderState.Unknown || swOrder.OrderState == OrderState.Open)
                        {
                            if (order.Size != order.OriginalSize && swOrder.OrderType != OrderType.Market)
                            {
                                swOrder.OrderState = order.Size == 0 ? OrderState.Filled : OrderState.PartFilled;
                            }
                            else
                            {
                                swOrder.OrderState = orderState;
                            }
                        }
                        else
                        {
                            swOrder.OrderState = orderState;
                        }
                        swOrder.ReduceOnly = order.ReduceOnly;
                        if (order.TriggerPx != null && order.TriggerPx.Value != 0)
                        {
                            swOrder.TriggerPrice = order.TriggerPx.Value;
                        }
                        // higher level will discard size updates that represent a decrease in open quantity via fill deltas. 
                        swOrder.Price = order.LimitPx;

                        // Side "A" passes true, the same side whose fills UpdateFillsAndNotify
                        // stores as negative quantities.
                        var orderSide = order.Side == "A";
                        swOrder.UpdateQuantity(orderSide, order.OriginalSize);
                        // Fewer units recorded filled than original minus remaining means fills
                        // are missing: original 10, remaining 4 and 5 recorded fetches the last
                        // minute of fills and runs them through UpdateFillsAndNotify.
                        if (Math.Abs(swOrder.FilledQuantity ?? 0) < order.OriginalSize - order.Size)
                        {
                            var fills = await _hyperLiquidPrivateExchange.GetFills(TimeUtils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow.AddMinutes(-1)));
                            await UpdateFillsAndNotify(fills);
                        }
                    }
                }
            }
            // Only polled full lists reconcile; the base gets the IDs just returned, both
            // instrument kinds, and QueryOrder with this method as the update path.
            if (enforceRecon)
            {
                await ReconcileOrdersAndUpdateIfNecessary
                (
                    orders.Select(p => p.Order.OrderId).ToHashSet(),
                    new List<ExchangeInstrumentKind> { ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.USDCPerpetual },
                    _hyperLiquidPrivateExchange.QueryOrder,
                    UpdateOrdersAndNotify
                );
            }
            await NotifyOrdersChanged();
            // Fills that just got their client ID are notified after the orders.
            if (fillsToNotifyAbout.Count > 0)
            {
                await NotifyFills(fillsToNotifyAbout);
            }
        }

        /// <summary>
        /// Stores fills by trade ID and folds each new one into its order's fee, filled quantity
        /// and average price. An order unknown locally is created from the instrument so the fill
        /// has a parent. A fill seen again refreshes its price and quantity but is not added to the
        /// order's totals a second time, because only a successful TryAdd reaches that block.
        /// </summary>
        private async Task UpdateFillsAndNotify(List<HyperLiquidFill> fills)
        {
            List<SWFill> swFills = new List<SWFill>();
            foreach (var hlFill in fills)
            {
                var symbolExchange = _hyperLiquidBob.GetUESFromCoin(hlFill.Coin);
                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(symbolExchange, out var instrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {symbolExchange} for an order on {PrivateExchange.ExchangeName.ToString()}. This order will not be shown.");
                    continue;
                }
                // A fill for an unknown order creates a bare order with no client ID and no
                // exchange timestamp; the next order update completes it.
                if (!_orders.TryGetValue(hlFill.OrderId, out var swOrder))
                {
                    swOrder = GetNewSWOrder(hlFill.OrderId);
                    swOrder.PositionSide = PositionSide.Long;
                    swOrder.SymbolExchange = instrument.SymbolExchange;
                    swOrder.SymbolSW = instrument.SymbolSW;
                    swOrder.InstrumentHashCode = instrument.HashCode;
                    swOrder.SWDisplayBaseCurrency = instrument.SWDisplayBaseCurrency;
                    swOrder.BaseCurrency = instrument.BaseCurrency;
                    swOrder.QuoteCurrency = instrument.QuoteCurrency;
                    swOrder.InstrumentKind = instrument.InstrumentKind;
                    swOrder.ExchangeInstrumentKind = instrument.ExchangeInstrumentKind;
                    _orders.TryAdd(hlFill.OrderId, swOrder);
                }

                if (!_fills.TryGetValue(hlFill.TradeId, out var fill))
                {
                    fill = GetNewSWFill(hlFill.TradeId);
                    fill.SourceGuid = swOrder.SourceGuid;
                    fill.ExchangeName = PrivateExchange.ExchangeName;
                    fill.OrderId = hlFill.OrderId;
                    fill.ClientOrderId = swOrder.ClientOrderId;
                    fill.SymbolExchange = swOrder.SymbolExchange;
                    fill.SymbolSW = swOrder.SymbolSW;
                    fill.QuantityExchangeUnit = instrument.GetDefaultQuantityCurrency();
                    fill.ExecutionTimeUTC = TimeUtils.DateTimeFromMilliseconds(hlFill.Time);
                    fill.Tag = hlFill;
                    fill.IsMaker = !hlFill.Crossed;
                }
                fill.ClientOrderId = swOrder.ClientOrderId;
                // Fills without a client ID are parked by order ID until an order update supplies
                // one; TryAdd keeps only the first parked fill per order.
                if (fill.ClientOrderId.IsNullOrEmpty())
                {
                    _fillsToAddClientOidTo.TryAdd(fill.OrderId, fill);
                }
                fill.Price = hlFill.Price;
                // Side "A" fills are stored negative, so size 2 becomes -2, while the quote
                // quantity uses the unsigned size: 2 at 50 gives 100.
                fill.FilledQuantity = hlFill.Side == "A" ? hlFill.Size * -1 : hlFill.Size;
                fill.FilledQuantityQuote = hlFill.Size * hlFill.Price;
                if (_fills.TryAdd(hlFill.TradeId, fill))
                {
                    swOrder.ExchangeFeeCurrency = hlFill.FeeToken;
                    // Fees add up across fills, while the fee currency is overwritten with the
                    // latest fill's token.
                    swOrder.ExchangeFee += hlFill.Fee;
                    // Calculate the weighted average so we don't have to do a separate request to query fills
                    decimal currentFilledValue = (swOrder.FilledQuantity ?? 0) * (swOrder.AveragePrice ?? 0);
                    decimal newFillValue = fill.FilledQuantity * fill.Price;
                    decimal totalFilledQty = ((swOrder.FilledQuantity ?? 0) + fill.FilledQuantity);
                    if (totalFilledQty != 0)
                    {   // In case the order fills and then is closed in the same second (and therefore the periodic recon watering) hits and returns an empty order list. In that case, don't change the average price. 
                        bool orderSide = hlFill.Side == "A";
                        // A null or zero filled quantity is replaced by the fill's quantity;
                        // otherwise the two are added.
                        if ((swOrder.FilledQuantity == null || swOrder.FilledQuantity == 0))
                        {
                            swOrder.UpdateFilledQuantity(orderSide, fill.FilledQuantity);
                        }
                        else
                        {
                            swOrder.UpdateFilledQuantity(orderSide, (swOrder.FilledQuantity + fill.FilledQuantity));
                        }
                        // Signs cancel in the division: filled -2 at average 100 plus a fill of -1
                        // at 103 gives (-200 + -103) / -3 = 101.
                        decimal newPrice = (currentFilledValue + newFillValue) / totalFilledQty;
                        await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(Bob, orderSide, null, newPrice, CurrencyConverter);
                    }
                }


                if (fill.IsDirty)
                {
                    swFills.Add(fill);
                }
            }
            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
                await NotifyOrdersChanged();
            }
        }
        #endregion UpdateFuntions
        /// <summary>
        /// Full periodic reconciliation, skipped while offline. It first refreshes the abstraction
        /// state so the fetches store balances under the right kinds. Then it fetches balances,
        /// positions, vault equity, staking on every second tick, open orders and recent fills in
        /// parallel, and then removes completed unfilled orders. The finally block flips the
        /// staking flag and re-arms the one-shot timer whatever happened, including the offline
        /// return.
        /// </summary>
        private async void BPOReconTimer_Tick(object? state)
        {
            string methodName = "BPOReconTimer_Tick";
            try
            {
                // if we are offline at last check, no need to recon
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                await RefreshAbstractionStateIfChanged();

                // Any exception from the combined wait skips the bookkeeping below, so the next
                // fill fetch looks back from the older completion time.
                await Task.WhenAll
                (
                    GetBalancesAndPositionsAndUpdate(),
                    GetVaultEquitiesUpdateBalancesAndNotify(),
                    _shouldUpdateStakingBalances ? GetStakingBalancesUpdateAndNotify() : Task.CompletedTask,
                    GetOrdersUpdateAndNotify(),
                    GetFillsUpdateAndNotify()
                ).WithAggregatedExceptions();

                // Runs after orders and fills are refreshed, so it works on current data.
                await RemoveCompletedUnfilledOrdersIfNecessary();

                // Set only after every step succeeded; GetFillsUpdateAndNotify counts its lookback
                // from this time.
                _lastSuccessfulReconTimerCompletionTimeSWUTC = SWDateTime.UTCNow;
                await UpdateReconTimerDelay();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, methodName);
                    return;
                }
                catch (Exception)
                {
                    return;
                }
            }
            finally
            {
                // Flipped even after a failure or an offline skip, so with a 15000 ms delay
                // staking is fetched about every 30 s.
                _shouldUpdateStakingBalances = !_shouldUpdateStakingBalances;
                _bpoReconTimer?.Change(_reconTimerDelay, Timeout.Infinite);
            }
        }

        /// <summary>
        /// On a change of abstraction state, stores the new state and removes balances of the other
        /// layout. Entering unified or portfolio-margin mode removes every balance not of kind
        /// USDCPerpetual, vault and staking included; leaving it removes every USDCPerpetual
        /// balance. Removed balances are announced, and the fetches later in the same tick recreate
        /// the ones that still apply. Errors are logged and the old state kept.
        /// </summary>
        private async Task RefreshAbstractionStateIfChanged()
        {
            string methodName = "RefreshAbstractionStateIfChanged";
            try
            {
                var currentState = await _hyperLiquidPrivateExchange.QueryAbstractionState();
                if (currentState == _abstractionState)
                {
                    return;
                }

                await Logger.Warn($"Hyperliquid account abstraction mode changed from {_abstractionState} to {currentState} on {Key.ExchangeName}.");
                _abstractionState = currentState;

                // MONITOR: As of now, Unified Account (and Portfolio Margin) can co-exist with other abstractions as these abstractions are state-less.
                // If this changed in the future, you need to check _abstractionState and remove balances that are no longer relevant.

                var showUnified = _abstractionState is AbstractionState.UnifiedAccount or AbstractionState.PortfolioMargin;
                var removedBalances = new List<SWBalance>();
                foreach (var kvp in _balances)
                {
                    if ((showUnified ? kvp.Value.ExchangeInstrumentKind != ExchangeInstrumentKind.USDCPerpetual : kvp.Value.ExchangeInstrumentKind == ExchangeInstrumentKind.USDCPerpetual) 
                        && _balances.TryRemove(kvp.Key, out var removed))
                    {
                        removedBalances.Add(removed);
                    }
                }

                await NotifyBalancesRemoved(removedBalances);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, methodName);
            }
        }

        /// <summary>
        /// Scales the reconciliation interval with the number of Hyperliquid exchanges _subWay
        /// reports: fewer than 2 keeps 15000 ms, otherwise 5000 + 7000 each, capped at 60000, so 3
        /// give 26000 ms and 8 give 61000, capped to 60000.
        /// </summary>
        private async Task UpdateReconTimerDelay()
        {
            var swExchanges = await _subWay.GetSWExchangeDTOs();
            var apies = swExchanges.Where(x => x.ExchangeName == ExchangeName.Hyperliquid).Count();
            if (apies < 2)
            {
                _reconTimerDelay = 15000;
                return;
            }
            _reconTimerDelay = Math.Min(60000, 5000 + 7000 * apies);
        }

        /// <summary>
        /// One perp snapshot feeds both balances and positions, and positions are reconciled for
        /// every dex in the list.
        /// </summary>
        private async Task GetBalancesAndPositionsAndUpdate()
        {
            var balances = await _hyperLiquidPrivateExchange.GetSpotBalances();
            await UpdateBalancesFromSpotStateAndNotify(balances);
            var perpClearingHouseStateWrappers = await _hyperLiquidPrivateExchange.GetAllPerpsAccountSummary();
            await UpdateBalancesFromClearingHouseStatesAndNotify(perpClearingHouseStateWrappers);
            await UpdatePositionsFromClearingHouseStatesAndNotify(perpClearingHouseStateWrappers);
        }

        /// <summary>
        /// Sums every returned vault equity into a single Vault-kind USDC balance. The update time
        /// is the first returned entry's receive time when any equity exists and the current time
        /// otherwise; with no equities the sum, and so the balance written, is 0.
        /// </summary>
        private async Task GetVaultEquitiesUpdateBalancesAndNotify()
        {
            var eqs = await _hyperLiquidPrivateExchange.GetVaultEquities();
            var non_null_equities = eqs.Where(e => e != null && e.Equity != null).ToList();
            var qty = non_null_equities.Sum(x => x.Equity!.Value);

            var key = GetBalanceKey(ExchangeInstrumentKind.Vault, "USDC");
            if (!_balances.TryGetValue(key, out var swBalance))
            {
                swBalance = GetNewSWBalance(key);
                SetBaseCurrencyOnSWBalance(swBalance, "USDC");
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Vault;
                _balances.TryAdd(key, swBalance);
            }

            var mostRecentUpdateTime = new DateTime();
            if (non_null_equities.Count > 0)
            {
                mostRecentUpdateTime = eqs.First().SWDateTimeReceived;
            }
            else
            {
                mostRecentUpdateTime = SWDateTime.UTCNow;
            }

            if (await ShouldUpdateSWBalanceBasedOnExchangeUpdateTime(mostRecentUpdateTime, swBalance))
            {
                swBalance.Tag = eqs;
                swBalance.BaseCurrency_WalletBalance = qty;
                swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
            }

            await NotifyBalancesChanged();

        }

        /// <summary>
        /// Keeps one HYPE staking balance: the wallet holds delegated plus undelegated plus pending
        /// withdrawals and only the undelegated part is available, so 100, 20 and 5 give 125 and
        /// 20. No time check is applied.
        /// </summary>
        private async Task GetStakingBalancesUpdateAndNotify()
        {
            var info = await _hyperLiquidPrivateExchange.GetStakingInfo();

            var key = GetBalanceKey(ExchangeInstrumentKind.Staking, "HYPE");
            if (!_balances.TryGetValue(key, out var swBalance))
            {
                swBalance = GetNewSWBalance(key);
                SetBaseCurrencyOnSWBalance(swBalance, "HYPE");
                await SetSWBalanceDisplayBaseCurrency(swBalance);
                swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Staking;
                _balances.TryAdd(key, swBalance);
            }

            swBalance.Tag = info;
            swBalance.BaseCurrency_WalletBalance = info.Delegated + info.Undelegated + info.TotalPendingWithdrawal;
            swBalance.BaseCurrency_InitialMargin = default(decimal?);
            swBalance.BaseCurrency_VariationMargin = default(decimal?);
            swBalance.BaseCurrency_RPnl = default(decimal?);
            swBalance.BaseCurrency_Available = info.Undelegated;
            swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;

            await NotifyBalancesChanged();
        }

        private async Task GetOrdersUpdateAndNotify()
        {
            var orders = await _hyperLiquidPrivateExchange.GetOpenOrders();

            // Polled open orders take the enforced-reconciliation path.
            await UpdateOrdersAndNotify(orders, true);
        }


        /// <summary>
        /// Looks back one reconciliation interval from the last successful tick, so completion at
        /// time T with a 15000 ms delay queries from T minus 15 s; before the first success there
        /// is no anchor and nothing is fetched.
        /// </summary>
        private async Task GetFillsUpdateAndNotify()
        {

            if (_lastSuccessfulReconTimerCompletionTimeSWUTC == default)
            {
                return;
            }

            // We look back for 1x the recon duration to make sure we do not miss any fills 
            long startTimeMs = TimeUtils.MillisecondsFromDateTimeUTC(_lastSuccessfulReconTimerCompletionTimeSWUTC.AddMilliseconds(-_reconTimerDelay));
            var fills = await _hyperLiquidPrivateExchange.GetFills(startTimeMs);

            await UpdateFillsAndNotify(fills);
        }

        /// <summary>
        /// Marks the exchange disposed first, then drops the margin buffer, the instrument and
        /// price subscriptions, and the two leverage timers. Nulling the timer fields turns the
        /// re-arm in their ticks into a no-op if a tick is still running, and the base disposal
        /// runs last.
        /// </summary>
        public override void Dispose()
        {
            _swExchangeInfo.IsDisposed = true;
            _exchangeServicePackage.BufferManager.DisposeOfBuffer(_bufferMarginAdjustments);
            Bob?.SubscribeToSWInstrumentDeltas(SWSubscribeType.UnSubscribe, SubscribeToActiveAssetDataForLeverageForNewlyListedInstruments);
            UnsubscribeFromAllSWPricesInTheBackground(OnSWPrice);

            _fetchLeverageAndUpdateTimer?.Dispose();
            _fetchLeverageAndUpdateTimer = null;
            _unsubscribeFromLeverageTimer?.Dispose();
            _unsubscribeFromLeverageTimer = null;

            base.Dispose();
        }

        /// <summary>
        /// Recomputes for open positions whether margin can be moved and by how much. All are first
        /// marked non-adjustable and isolated ones made adjustable again, and limits are set only
        /// when exactly one balance matches the position's kind and settlement currency. The
        /// increase cap is that balance's available amount, and the decrease cap is the smaller of
        /// margin above maintenance and margin plus unrealised PnL above initial, never below zero:
        /// 300, 250, 40 and 200 give min(50, 140) = 50.
        /// </summary>
        private async Task ProcessPositionMarginAdjustments(EmptyBufferType type)
        {
            var openPositions = _positions.Values.Where(x => Math.Abs(x.QuantityExchange) > 0).ToList();
            openPositions.ForEach(x => x.CanAdjustMargin = false);
            var isolatedPositions = openPositions.Where(x => x.MarginMode == MarginMode.Isolated).ToList();
            if (isolatedPositions.Count > 0)
            {
                var balances = _balances.Values.ToList();
                foreach (var posi in isolatedPositions)
                {
                    posi.CanAdjustMargin = true;
                    var coincidingBalances = balances.Where
                    (
                        x => x.ExchangeInstrumentKind == posi.ExchangeInstrumentKind
                        && x.BaseCurrency == posi.SettlementCurrency
                    ).ToList();

                    if (coincidingBalances.Count == 1)
                    {
                        posi.MaxMarginIncrease = coincidingBalances[0].BaseCurrency_Available;
                        var maxMarginDecrease_Exhange = posi.MarginTotalSettlementCurrency.GetValueOrDefault() - posi.MarginMaintenanceSettlementCurrency.GetValueOrDefault();
                        var maxMarginDecrease_Sw = posi.MarginTotalSettlementCurrency.GetValueOrDefault() + posi.UnrealisedPnLSettlementCurrency.GetValueOrDefault() - posi.MarginInitialSettlementCurrency.GetValueOrDefault();
                        posi.MaxMarginDecrease = Math.Max(0, Math.Min(maxMarginDecrease_Exhange, maxMarginDecrease_Sw));
                    }
                }
            }
            await NotifyPositionsChanged();
        }

        /// <summary>
        /// Sets the liquidation price of each open cross position with a known mark to newRatio
        /// times mark, so ratio 0.8 and mark 50 give 40, and notifies if any was set.
        /// </summary>
        private async Task StoreMarginRatioIfChanged(decimal newRatio)
        {
            var openPositions = _positions.Values.Where(p => p.QuantityExchange != 0).ToList();
            bool hasChanged = false;
            foreach (var position in openPositions)
            {
                if (position.MarginMode == MarginMode.Cross)
                {
                    if (position.MarkPriceQuoteCurrency != null)
                    {
                        position.LiquidationPriceQuoteCurrency = newRatio * position.MarkPriceQuoteCurrency;
                        hasChanged = true;
                    }
                }
            }
            if (hasChanged)
            {
                await NotifyPositionsChanged();
            }
        }

        private string GetSecret()
        {
            return Key.GetFullDTO().Secret;
        }

        /// <summary>
        /// The optional third key entry is passed as the vault address to every signed action; an
        /// empty entry gives null.
        /// </summary>
        private string? GetVaultAddress()
        {
            var apiFullDTO = Key.GetFullDTO();
            if (!string.IsNullOrEmpty(apiFullDTO.ThirdEntry))
            {
                return apiFullDTO.ThirdEntry;
            }
            return null;
        }
        
        /// <summary>
        /// Cuts the price to five significant digits with the G5 format, then rounds to at most 8
        /// decimals for spot or 6 for perps, midpoints to even. 0.000123456789 formats as
        /// 0.00012346, which a perp rounds to 0.000123 and spot keeps; 123456.7 formats as
        /// 1.2346E+05 and parses back as 123460.
        /// </summary>
        public decimal RoundPrice(bool isSpot, decimal px)
        { // See https://hyperliquid.gitbook.io/hyperliquid-docs/for-developers/api/tick-and-lot-size
            var pxStr = px.ToString("G5");
            var maxDecimals = isSpot ? 8 : 6;
            return Convert.ToDecimal(
                Math.Round(Convert.ToDouble(pxStr), maxDecimals, MidpointRounding.ToEven)
            );
        }

        /// <summary>
        /// Spot gets its spot asset ID and every other kind is handled as a perp. A perp on a named
        /// dex adds 100000 plus 10000 times the dex index, so perp index 5 on dex index 2 gives
        /// 120005; a symbol with no dex uses the plain perp index. The coin lookup through
        /// SymbolExchangeToCoin needs the symbol to be present.
        /// </summary>
        private int GetAssetId(WebService.Models.ExchangeInstrumentKind kind, string symbolExchange)
        {
            if (kind == ExchangeInstrumentKind.Spot)
            {
                return _hyperLiquidMdp.GetSpotAssetIDFromSymbol(symbolExchange);
            }
            var dex = _hyperLiquidMdp.GetDexFromSymbolExchange(symbolExchange);
            if (dex != null)
            {
                return _hyperLiquidMdp.GetPerpAssetIDFromSymbol(_hyperLiquidBob.SymbolExchangeToCoin[symbolExchange]) + 100_000 + (dex.Index * 10_000);
            }
            return _hyperLiquidMdp.GetPerpAssetIDFromSymbol(_hyperLiquidBob.SymbolExchangeToCoin[symbolExchange]);
        }

        /// <summary>
        /// Ignores case; the listed reasons map to Cancelled, and the fallback catches any other
        /// status containing "canceled" or "rejected". Everything else, including "triggered",
        /// becomes Unknown.
        /// </summary>
        private OrderState GetOrderState(string status)
        {
            switch (status.ToLower())
            {
                case "open":
                    return OrderState.Open;
                case "filled":
                    return OrderState.Filled;
                case "rejected":
                    return OrderState.Rejected;
                case "canceled":
                case "margincanceled":
                case "vaultwithdrawalcanceled":
                case "openinterestcapcanceled":
                case "selftradecanceled":
                case "reduceonlycanceled":
                case "liquidatedcanceled":
                case "siblingfilledcanceled":
                case "delistedcanceled":
                case "scheduledcancel":
                    return OrderState.Cancelled;
                default:
                    if (status.ToLower().Contains("canceled"))
                    {
                        return OrderState.Cancelled;
                    }
                    if (status.ToLower().Contains("rejected"))
                    {
                        return OrderState.Rejected;
                    }
                    return OrderState.Unknown;
            }
        }

        /// <summary>
        /// Only GTC and IOC are told apart; any other value, Alo included, becomes GTC, with
        /// post-only recorded separately through PostOnly.
        /// </summary>
        private TimeInForce GetTimeInForce(string timeInForce)
        {
            switch (timeInForce.ToUpper())
            {
                case "GTC":
                    return TimeInForce.GTC;
                case "IOC":
                    return TimeInForce.IOC;
                default:
                    return TimeInForce.GTC;
            }
        }

        /// <summary>
        /// Matches the exchange's order type names exactly, case and spaces included; any other
        /// name gives Unknown.
        /// </summary>
        private OrderType GetOrderType(string orderType)
        {
            switch (orderType)
            {
                case "Limit":
                    return OrderType.Limit;
                case "Market":
                    return OrderType.Market;
                case "Stop Market":
                    return OrderType.StopLossMarket;
                case "Take Profit Market":
                    return OrderType.TakeProfitMarket;
                case "Stop Limit":
                    return OrderType.StopLimit;
                default:
                    return OrderType.Unknown;
            }
        }
    }
}
