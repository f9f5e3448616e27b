/*
 * Turns Bitget spot and futures order snapshots into the engine's shared SWOrder and SWFill
 * caches, and runs a periodic refresh of balances, positions and orders. UpdateSpotOrders and
 * UpdateFuturesOrders each walk a batch of exchange orders. On first sight they create an SWOrder
 * in _orders, skip snapshots that ShouldUpdateSWOrderBasedOnExchangeUpdateTime rejects, then set
 * state, type, price, quantities and fees, and turn each trade id not yet in _fills into a new
 * SWFill. New fills go out in one NotifyFills batch before NotifyOrdersChanged, and the spot path
 * can then reconcile against the exchange using itself as the update callback. BPOReconTimer_Tick
 * starts the three refreshes in parallel and reschedules itself in finally, while
 * GetBalancesAndUpdate fetches only account types whose permission flag has not failed and applies
 * only the fetches that succeeded.
 */
using MessagePack;
using Microsoft.IdentityModel.Tokens;
using Org.BouncyCastle.Utilities;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using static MITEVEX.Engine.Exchanges.Bitget.BitgetSWExchange;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public partial class BitgetSWExchange : SWExchangeBase
    {

        /// <summary>
        /// Applies a batch of spot order snapshots. enforceRecon requests a reconciliation at the
        /// end, but a single stale snapshot anywhere in the batch clears it.
        /// </summary>
        private async Task UpdateSpotOrders(List<Bitget_Order_Base> orders, bool enforceRecon)
        {
            // Holds only fills first added to _fills during this call, so NotifyFills reports each
            // trade once.
            List<SWFill> swFills = new();
            // Ids of orders whose symbol resolved to a known instrument, later passed to
            // reconciliation as the set the exchange reported; symbol-less and unresolvable orders
            // are not included here.
            HashSet<string> exchangeOrderIds = new();


            foreach (Bitget_Order_Base bo in orders)
            {
                // A snapshot without a symbol cannot be mapped to an instrument. If its id matches
                // a cached order, that order is marked Filled, and either way the loop moves on.
                if (bo.Symbol == null)
                {
                    if (_orders.TryGetValue(bo.OrderId, out SWOrder swOrder))
                    {
                        swOrder.OrderState = OrderState.Filled;
                    }
                    continue;
                }

                // Spot snapshots carry no instrument kind of their own, so the kind is fixed to
                // Spot for the lookup.
                UniqueExchangeSymbol uniqueExchangeSymbol = new UniqueExchangeSymbol(bo.Symbol, ExchangeInstrumentKind.Spot);

                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueExchangeSymbol, out SWInstrument? swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {uniqueExchangeSymbol} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                    continue;
                }

                exchangeOrderIds.Add(bo.OrderId);

                // First sight of this order id: build an SWOrder from the instrument's identity
                // fields. Creation and received times both come from CTime in milliseconds, and
                // these fields are set only here, so later snapshots never change them.
                if (!_orders.TryGetValue(bo.OrderId, out SWOrder? swOrder2))
                {
                    swOrder2 = GetNewSWOrder(bo.OrderId);
                    swOrder2.ClientOrderId = bo.ClientOid;
                    swOrder2.SymbolExchange = swInstrument.SymbolExchange;
                    swOrder2.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder2.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder2.InstrumentHashCode = swInstrument.HashCode;
                    swOrder2.SymbolSW = swInstrument.SymbolSW;
                    swOrder2.InstrumentKind = swInstrument.InstrumentKind;
                    swOrder2.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder2.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder2.QuantityExchangeUnit = swInstrument.BaseCurrency;
                    swOrder2.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.CTime);
                    swOrder2.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bo.CTime);

                    // Runs after ClientOrderId has been assigned, so it sees the exchange's client
                    // id.
                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder2);

                    _orders.TryAdd(swOrder2.Id, swOrder2);
                }

                // A rejected update time means this snapshot is not newer than what the cached
                // order holds; the order is left untouched and reconciliation is cancelled for the
                // whole batch.
                bool isUpdate = await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(bo.UTime, swOrder2);

                if (!isUpdate)
                {
                    enforceRecon = false;
                    continue;
                }

                // The order is already in _orders at this point, so it stays cached with only the
                // creation fields above; the warning is logged once.
                if (!bo.Size.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Quantity for an order in {bo.Symbol} on Exchange {Key.ExchangeName}. This order will not be shown.", bo);
                    continue;
                }

                // A null ExecutionAlgoOrder marks flags that have not been derived yet, so the
                // client id is parsed only on the first applied snapshot.
                if (swOrder2.ExecutionAlgoOrder == null)
                {
                    var algoAndBotOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder2.ClientOrderId);
                    swOrder2.ExecutionAlgoOrder = algoAndBotOrder.IsAlgoOrder;
                    swOrder2.BotOrder = algoAndBotOrder.IsBotOrder;
                }

                swOrder2.Tag = bo;
                swOrder2.OrderState = await GetOrderState(bo.Status);
                swOrder2.TimeInForceString = bo.Force;
                swOrder2.TimeInForce = GetTimeInForce(bo.Force);
                swOrder2.PositionSide = PositionSide.Net;

                // Without a limit price (for example a market order) the average fill price is
                // used.
                swOrder2.Price = bo.Price.HasValue ? bo.Price.Value : bo.PriceAvg;
                // When Force is null or empty, PostOnly keeps its previous value instead of being
                // reset.
                if (!bo.Force.IsNullOrEmpty())
                {
                    swOrder2.PostOnly = bo.Force.ToLower() == "post_only";
                }

                bool isSell = bo.Side.ToLower() == "sell";
                // Three cases: plain orders (no plan or TP/SL type) map OrderType; plan orders
                // without a TP/SL type map PlanType and take trigger and execute prices; TP/SL
                // orders are handled in the last branch.
                if (bo.PlanType.IsNullOrEmpty() && bo.TpslType.IsNullOrEmpty())
                {
                    swOrder2.OrderType = GetOrderType(bo.OrderType);
                }
                else if (bo.TpslType.IsNullOrEmpty())
                {
                    swOrder2.OrderType = GetOrderType(bo.PlanType);
                    swOrder2.TriggerPrice = bo.TriggerPrice;
                    swOrder2.Price = bo.ExecutePrice;
                }
                else
                {
                    // A "normal" TP/SL whose client id contains "strategy" is treated as OCO;
                    // other "normal" ones map OrderType, and every other TP/SL type becomes
                    // take-profit market or limit according to OrderType.
                    if (bo.TpslType.ToLower() == "normal")
                    {
                        if (bo.ClientOid.Contains("strategy"))
                        {
                            swOrder2.OrderType = OrderType.OneCancelsOther;
                        }
                        else
                        {
                            swOrder2.OrderType = GetOrderType(bo.OrderType);
                        }
                    }
                    else
                    {
                        if (bo.OrderType.ToLower() == "market")
                        {
                            swOrder2.OrderType = OrderType.TakeProfitMarket;
                        }
                        else
                        {
                            swOrder2.OrderType = OrderType.TakeProfitLimit;
                        }
                    }
                    swOrder2.TriggerPrice = bo.TriggerPrice;
                    swOrder2.Price = bo.PriceAvg;
                    // Quantity as Size divided by trigger price, e.g. Size 100 at trigger 25 gives
                    // 4. This value survives only for a market buy with no or zero accumulated
                    // volume; every other path sets the quantity again below.
                    swOrder2.UpdateQuantity(isSell, bo.Size / bo.TriggerPrice);
                }

                // For a market buy, both quantity and filled quantity are set to the accumulated
                // base volume, so the order shows what was actually bought; with no or zero volume
                // neither changes.
                if (bo.OrderType.ToLower() == "market" && bo.Side.ToLower() == "buy")
                {
                    if (bo.AccBaseVolume.HasValue && bo.AccBaseVolume != 0)
                    {
                        swOrder2.UpdateQuantity(isSell, bo.AccBaseVolume.Value);
                        swOrder2.UpdateFilledQuantity(isSell, bo.AccBaseVolume.Value);
                    }
                }
                else
                {
                    // Other orders prefer the amended NewSize over Size, and a missing accumulated
                    // volume counts as nothing filled.
                    if (bo.NewSize.HasValue)
                    {
                        swOrder2.UpdateQuantity(isSell, bo.NewSize.Value);
                    }
                    else
                    {
                        swOrder2.UpdateQuantity(isSell, bo.Size);
                    }

                    swOrder2.UpdateFilledQuantity(isSell, bo.AccBaseVolume ?? 0);
                }

                // Quote filled is base volume times average price, e.g. 0.5 at 60000 gives 30000;
                // skipped while PriceAvg is 0.
                if (bo.AccBaseVolume.HasValue && bo.PriceAvg != 0)
                {
                    await swOrder2.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, bo.AccBaseVolume.Value * bo.PriceAvg, bo.PriceAvg, CurrencyConverter);
                }

                // The first non-empty fee coin sticks; later snapshots do not overwrite it.
                if (string.IsNullOrEmpty(swOrder2.ExchangeFeeCurrency) && !string.IsNullOrEmpty(bo.FillFeeCoin))
                {
                    swOrder2.ExchangeFeeCurrency = bo.FillFeeCoin;
                }

                if (bo.FillFee != null)
                {
                    // Stored as an absolute value, so a fee reported as -0.12 becomes 0.12.
                    swOrder2.ExchangeFee = Math.Abs(bo.FillFee.Value);
                }

                // A fill is created only when the snapshot carries a trade id not yet in _fills,
                // so each trade id yields at most one SWFill.
                if (!string.IsNullOrEmpty(bo.TradeId) && !_fills.TryGetValue(bo.TradeId, out SWFill swFill))
                {
                    swFill = GetNewSWFill(bo.TradeId);
                    swFill.SourceGuid = swOrder2.SourceGuid;
                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                    swFill.OrderId = swOrder2.Id;
                    swFill.ClientOrderId = swOrder2.ClientOrderId;
                    swFill.SymbolExchange = swOrder2.SymbolExchange;
                    swFill.SymbolSW = swOrder2.SymbolSW;
                    swFill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    // Falls back to the current time when the exchange gives no fill time.
                    swFill.ExecutionTimeUTC = bo.FillTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(bo.FillTime.Value) : SWDateTime.UTCNow;
                    swFill.Tag = bo;
                    // Maker when TradeScope is "M" in any case; a null scope counts as taker.
                    swFill.IsMaker = bo.TradeScope?.ToUpper() == "M";

                    if (bo.FillPrice != null && bo.FillPrice != 0)
                    {
                        swFill.Price = bo.FillPrice.Value;
                    }

                    // The fill quantity is the order's accumulated base volume, made positive and
                    // then negated for sells, e.g. a sell with 0.3 gives -0.3.
                    if (bo.AccBaseVolume != null)
                    {
                        swFill.FilledQuantity = Math.Abs(bo.AccBaseVolume.Value);
                    }

                    if (bo.Side.ToLower() == "sell")
                    {
                        swFill.FilledQuantity *= -1;
                    }

                    // Only a successful TryAdd puts the fill in the batch, so a trade id that
                    // appeared in _fills in the meantime is not reported again.
                    if (_fills.TryAdd(bo.TradeId, swFill))
                    {
                        swFills.Add(swFill);
                    }
                }

            }

            if (swFills.Count > 0)
            {
                // Fills are announced before the order-changed notification at the end of the
                // method.
                await NotifyFills(swFills);
            }

            if (enforceRecon)
            {
                // Passes the reported ids, the Spot kind, the single-order query and this method
                // as the update callback to the generic reconciliation.
                await this.ReconcileOrdersAndUpdateIfNecessary<Bitget_Order_Base>(exchangeOrderIds, new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot }, _bitgetPrivateExchange.QuerySpotOrder, UpdateSpotOrders);
            }

            // Runs on every call, including empty batches and batches where every order was
            // skipped.
            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Futures counterpart of UpdateSpotOrders. It differs in several ways: it records ids
        /// before the symbol check, takes the instrument kind from the snapshot, sets position
        /// side, handles trigger orders and summed fees, and has no reconciliation step at the end.
        /// </summary>
        private async Task UpdateFuturesOrders(List<Bitget_Futures_Order> orders, bool enforceRecon)
        {
            List<SWFill> swFills = new();
            HashSet<string> exchangeOrderIds = new();

            foreach (Bitget_Futures_Order bo in orders)
            {
                // Recorded before any check, so symbol-less and unresolvable orders also count as
                // reported.
                exchangeOrderIds.Add(bo.OrderId);

                if (bo.Symbol == null)
                {
                    if (_orders.TryGetValue(bo.OrderId, out SWOrder? swOrder))
                    {
                        swOrder.OrderState = OrderState.Filled;
                    }
                    continue;
                }

                // Futures snapshots carry their own instrument kind, which selects the USDT, USDC
                // or coin-margined instrument.
                UniqueExchangeSymbol ues = new UniqueExchangeSymbol(bo.Symbol, bo.InstrumentType);

                if (!Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument? swInstrument))
                {
                    await Logger.LogWarningMessageOnce($"Unable to retrieve SWInstrument from UniqueExchangeSymbol {ues} for an order on {PrivateExchange.ExchangeName}. This order will not be shown.");
                    continue;
                }

                if (!_orders.TryGetValue(bo.OrderId, out SWOrder? swOrder2))
                {

                    swOrder2 = GetNewSWOrder(bo.OrderId);
                    swOrder2.ClientOrderId = bo.ClientOid;
                    swOrder2.SymbolExchange = swInstrument.SymbolExchange;
                    swOrder2.ExchangeInstrumentKind = swInstrument.ExchangeInstrumentKind;
                    swOrder2.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
                    swOrder2.InstrumentHashCode = swInstrument.HashCode;
                    swOrder2.SymbolSW = swInstrument.SymbolSW;
                    swOrder2.InstrumentKind = swInstrument.InstrumentKind;
                    // At creation, one-way mode gives a Net position side, and hedge mode derives
                    // it from Side; plan orders override this further down.
                    if (bo.PosMode.ToLower() == "one_way_mode")
                    {
                        swOrder2.PositionSide = PositionSide.Net;
                    }
                    else
                    {
                        swOrder2.PositionSide = GetPositionSide(bo.Side);
                    }
                    swOrder2.BaseCurrency = swInstrument.BaseCurrency;
                    swOrder2.QuoteCurrency = swInstrument.QuoteCurrency;
                    swOrder2.QuantityExchangeUnit = swInstrument.BaseCurrency;
                    swOrder2.SettlementCurrency = swInstrument.SettlementCurrency;
                    swOrder2.ExpiryDateTime = swInstrument.ExpiryDateTime;
                    swOrder2.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(bo.CTime);
                    swOrder2.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(bo.CTime);

                    AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder2);

                    _orders.TryAdd(swOrder2.Id, swOrder2);
                }

                bool isUpdate = await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(bo.UTime, swOrder2);

                if (!isUpdate)
                {
                    enforceRecon = false;
                    continue;
                }

                if (!bo.Size.HasValue)
                {
                    await Logger.LogWarningMessageOnce($"Unable to determine Quantity for an order in {bo.Symbol} on Exchange {Key.ExchangeName}. This order will not be shown.", bo);
                    continue;
                }

                // Same one-time derivation of algo and bot flags as the spot path.
                if (swOrder2.ExecutionAlgoOrder == null)
                {
                    swOrder2.ExecutionAlgoOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder2.ClientOrderId).IsAlgoOrder;
                    swOrder2.BotOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder2.ClientOrderId).IsBotOrder;
                }
                swOrder2.Tag = bo;
                // Whenever PlanStatus is present, the order is shown as Open regardless of Status.
                if (bo.PlanStatus == null)
                {
                    swOrder2.OrderState = await GetOrderState(bo.Status);
                }
                else
                {
                    swOrder2.OrderState = OrderState.Open;
                }
                swOrder2.TimeInForceString = bo.Force;
                swOrder2.TimeInForce = GetTimeInForce(bo.Force);


                // Orders with a PlanType get their type from the trigger-order mapping, and all
                // others from OrderType.
                if (bo.PlanType != null)
                {
                    swOrder2.OrderType = GetOrderTypeForTriggerOrder(bo);
                }
                else
                {
                    swOrder2.OrderType = GetOrderType(bo.OrderType);
                }

                // Price order of preference: non-zero Price, then PriceAvg (even if zero), then
                // TriggerPrice; if all are null the previous price stays.
                if (bo.Price != null && bo.Price != 0)
                {
                    swOrder2.Price = bo.Price.Value;
                }
                else if (bo.PriceAvg != null)
                {
                    swOrder2.Price = bo.PriceAvg.Value;
                }
                else if (bo.TriggerPrice != null)
                {
                    swOrder2.Price = bo.TriggerPrice.Value;
                }

                // Reduce-only only for "yes" in any case. PostOnly here is a case-sensitive match
                // on "post_only", and a null Force yields false.
                swOrder2.ReduceOnly = bo.ReduceOnly.ToLower() == "yes";
                swOrder2.PostOnly = bo.Force == "post_only";

                if (!bo.Force.IsNullOrEmpty())
                {
                    swOrder2.PostOnly = bo.Force == "post_only";
                }

                // A closing trade flips the direction: side "buy" with trade side "close" counts
                // as a sell, and "sell" with "close" does not.
                bool isSell = bo.Side.ToLower() == "sell";
                if (bo.TradeSide == "close")
                {
                    isSell = bo.Side == "buy";
                }
                swOrder2.UpdateQuantity(isSell, bo.Size);

                swOrder2.UpdateFilledQuantity(isSell, bo.AccBaseVolume ?? 0);

                // Quote amount and average price are updated only when some volume has filled and
                // an average price is present.
                if (bo.AccBaseVolume != null && bo.AccBaseVolume != 0)
                {
                    swOrder2.UpdateFilledQuantity(isSell, bo.AccBaseVolume);

                    if (bo.PriceAvg != null)
                    {
                        await swOrder2.UpdateFilledQuantityQuoteAndAveragePrice(Bob, isSell, bo.PriceAvg.Value * bo.AccBaseVolume.Value, bo.PriceAvg, CurrencyConverter);
                    }
                }


                if (string.IsNullOrEmpty(swOrder2.ExchangeFeeCurrency) && !string.IsNullOrEmpty(bo.FillFeeCoin))
                {
                    swOrder2.ExchangeFeeCurrency = bo.FillFeeCoin;
                }

                // The fee is the sum of all fee detail entries, made positive, e.g. -0.05 and
                // -0.02 give 0.07; Sum skips null entries and yields 0 for an empty list.
                if (bo.FeeDetail != null)
                {
                    decimal? fillFee = bo.FeeDetail.Sum(x => x.Fee);

                    if (fillFee.HasValue)
                    {
                        swOrder2.ExchangeFee = Math.Abs(fillFee.Value);
                    }
                }

                // Plan orders are always marked reduce-only, and their position side comes from
                // PosSide, replacing the side set at creation.
                if (!bo.PlanType.IsNullOrEmpty())
                {
                    swOrder2.ReduceOnly = true;
                    swOrder2.PositionSide = GetPositionSide(bo.PosSide);

                    if (bo.PlanType != "normal_plan")
                    {
                        // For plan types other than "normal_plan", quantity becomes the summed
                        // quantity of cached positions with the same symbol and side. For example,
                        // long positions of 2 and 1 give -3, applied as a sell; with no matching
                        // positions it is 0.
                        decimal qty = _positions.Values.Where(x => x.SymbolSW == swOrder2.SymbolSW && x.PositionSide == swOrder2.PositionSide).Select(x => x.QuantityExchange).Sum();

                        if (swOrder2.PositionSide == PositionSide.Long)
                        {
                            qty *= -1;
                            swOrder2.UpdateQuantity(true, qty);
                        }
                        else
                        {
                            swOrder2.UpdateQuantity(false, qty);
                        }
                    }
                }

                // Fill creation follows the spot path, with a broader sign rule for futures sides
                // below.
                if (!string.IsNullOrEmpty(bo.TradeId) && !_fills.TryGetValue(bo.TradeId, out SWFill swFill))
                {
                    swFill = GetNewSWFill(bo.TradeId);
                    swFill.SourceGuid = swOrder2.SourceGuid;
                    swFill.ExchangeName = PrivateExchange.ExchangeName;
                    swFill.OrderId = swOrder2.Id;
                    swFill.ClientOrderId = swOrder2.ClientOrderId;
                    swFill.SymbolExchange = swOrder2.SymbolExchange;
                    swFill.SymbolSW = swOrder2.SymbolSW;
                    swFill.QuantityExchangeUnit = swInstrument.GetDefaultQuantityCurrency();
                    swFill.ExecutionTimeUTC = bo.FillTime.HasValue ? TimeUtils.DateTimeFromMilliseconds(bo.FillTime.Value) : SWDateTime.UTCNow;
                    swFill.Tag = bo;
                    swFill.IsMaker = bo.TradeScope?.ToUpper() == "M";

                    if (bo.FillPrice != null && bo.FillPrice != 0)
                    {
                        swFill.Price = bo.FillPrice.Value;
                    }

                    if (bo.AccBaseVolume != null)
                    {
                        swFill.FilledQuantity = Math.Abs(bo.AccBaseVolume.Value);
                    }

                    // Sides containing "sell" or "close_long", or exactly "close", produce a
                    // negative fill quantity.
                    if (bo.Side.ToLower().Contains("sell") || bo.Side.ToLower().Contains("close_long") || bo.Side.ToLower() == "close")
                    {
                        swFill.FilledQuantity *= -1;
                    }

                    if (_fills.TryAdd(bo.TradeId, swFill))
                    {
                        swFills.Add(swFill);
                    }
                }
            }

            if (swFills.Count > 0)
            {
                await NotifyFills(swFills);
            }

            await NotifyOrdersChanged();
        }

        /// <summary>
        /// Timer callback for the periodic refresh. Because it is async void, no caller can observe
        /// its exceptions, so every path catches them.
        /// </summary>
        private async void BPOReconTimer_Tick(object? state)
        {
            try
            {
                // While offline, nothing is fetched, but finally still schedules the next tick.
                if (!_exchangeServicePackage.OnlineMonitor.OnlineAtLastCheck)
                {
                    return;
                }

                // All three refreshes start before any is awaited, so they run concurrently.
                Task entityTask = GetBalancesAndUpdate();
                Task positionsTask = GetPositionsAndUpdate();
                Task ordersTask = GetOrdersAndUpdate();
                // Counts online ticks; finally resets it to 0 once it passes 10, e.g. on the tick
                // that raises it to 11.
                _reconCounter++;

                // Task.WhenAll waits for all three tasks even if one fails; any failure skips the
                // cleanup below and goes to the catch.
                await Task.WhenAll([entityTask, positionsTask, ordersTask]).WithAggregatedExceptions();

                // Reached only when balances, positions and orders all refreshed without error.
                await RemoveCompletedUnfilledOrdersIfNecessary();
            }
            catch (Exception e)
            {
                try
                {
                    // The failure goes to CheckAndSetPermissionFlags, the same call
                    // GetBalancesAndUpdate makes for fetch failures, before being logged; errors
                    // from either are swallowed so nothing escapes.
                    await CheckAndSetPermissionFlags(e);
                    await Logger.Error(e, "BPOReconTimer_Tick");
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Keeps the counter cycling between 0 and 11.
                if (_reconCounter > 10)
                {
                    _reconCounter = 0;
                }

                // Next tick in 10000 ms with period -1, so no repeat is scheduled. Each tick is
                // armed only after the previous one finishes, and ticks never overlap; a null
                // timer stops the cycle.
                _bpoReconTimer?.Change(10000, -1);
            }
        }

        /// <summary>
        /// Starts every permitted balance fetch at once. Spot and funding depend on the spot
        /// permission flag, funding also requires a main account, and the three futures margin
        /// types depend on the futures flag.
        /// </summary>
        private async Task GetBalancesAndUpdate()
        {
            List<Task> balancesTask = new();

            Task<List<Bitget_Spot_Balance>>? spotBalancesTask = null;
            Task<List<Bitget_Spot_Balance>>? fundingBalancesTask = null;
            Task<List<Bitget_Futures_Balance>>? usdtFuturesBalancesTask = null;
            Task<List<Bitget_Futures_Balance>>? usdcFuturesBalancesTask = null;
            Task<List<Bitget_Futures_Balance>>? coinFuturesBalancesTask = null;

            if (!_spotPermissionFailed)
            {
                spotBalancesTask = _bitgetPrivateExchange.GetSpotBalances();
                balancesTask.Add(spotBalancesTask);

                if (_bitgetPrivateExchange.IsMainAccount)
                {
                    fundingBalancesTask = _bitgetPrivateExchange.GetFundingBalances();
                    balancesTask.Add(fundingBalancesTask);
                }
            }

            if (!_futuresPermissionFailed)
            {
                usdtFuturesBalancesTask = _bitgetPrivateExchange.GetUSDTFuturesBalances();
                usdcFuturesBalancesTask = _bitgetPrivateExchange.GetUSDCFuturesBalances();
                coinFuturesBalancesTask = _bitgetPrivateExchange.GetCoinFuturesBalances();
                balancesTask.Add(usdtFuturesBalancesTask);
                balancesTask.Add(usdcFuturesBalancesTask);
                balancesTask.Add(coinFuturesBalancesTask);
            }

            // Fetch failures are caught here so that fetches that did succeed are still applied
            // below; the exception is only used to update permission flags.
            try
            {
                await Task.WhenAll(balancesTask).WithAggregatedExceptions();
            }
            catch (Exception e)
            {
                await CheckAndSetPermissionFlags(e);
            }

            List<Task> updateTasks = new();

            // Each result is applied only if its fetch was started and completed successfully;
            // faulted or skipped fetches leave the cached balances as they were.
            if (spotBalancesTask != null && spotBalancesTask.IsCompletedSuccessfully)
            {
                updateTasks.Add(UpdateSpotBalances(spotBalancesTask.Result, true));
            }

            if (fundingBalancesTask != null && fundingBalancesTask.IsCompletedSuccessfully)
            {
                updateTasks.Add(UpdateFundingBalances(fundingBalancesTask.Result, true));
            }

            if (usdtFuturesBalancesTask != null && usdtFuturesBalancesTask.IsCompletedSuccessfully)
            {
                // Each futures balance list is tagged with its instrument kind, since all three
                // share the Bitget_Futures_Balance type.
                updateTasks.Add(UpdateFuturesBalances(usdtFuturesBalancesTask.Result, true, ExchangeInstrumentKind.USDTMarginedFuture));
            }

            if (usdcFuturesBalancesTask != null && usdcFuturesBalancesTask.IsCompletedSuccessfully)
            {
                updateTasks.Add(UpdateFuturesBalances(usdcFuturesBalancesTask.Result, true, ExchangeInstrumentKind.USDCFuture));
            }

            if (coinFuturesBalancesTask != null && coinFuturesBalancesTask.IsCompletedSuccessfully)
            {
                updateTasks.Add(UpdateFuturesBalances(coinFuturesBalancesTask.Result, true, ExchangeInstrumentKind.CoinMarginedFuture));
            }

            // Failures while applying balances are not caught here and go to the caller, where
            // BPOReconTimer_Tick's catch handles them.
            await Task.WhenAll(updateTasks).WithAggregatedExceptions();
        }
    }
}
