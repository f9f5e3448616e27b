/*
 * Treats the average price of an estimated market fill for a configured quantity as the watched
 * value. An SWOrderBookSubscription built in the constructor delivers full order book snapshots,
 * which are queued into a buffer created by Initialize. The buffer method signs the quantity by
 * side, asks the snapshot for a fill estimate and stores its average price as LastValue. It raises
 * the fire event when that average passes the target with the whole quantity filled. Firing goes
 * straight to RaiseConditionFired, so this path skips NumberChangeCallBack's expiry check, the
 * in-range timer and the reversal gate of the base class.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using static System.Math;

namespace MITEVEX.Engine.Automations.Conditions
{
    public class SweepPriceConditionWorker : PriceOverTimeBasedConditionWorker
    {
        #region Constructors

        public SweepPriceConditionWorker(
            IFilePerProcessLogger<AutomationLogItemBase> logger,
            IBob bob,
            SweepPriceConditionModel sweepPriceConditionModel,
            AutomationServicePackage automationServicePackage) : base(logger, bob, sweepPriceConditionModel, automationServicePackage)
        {
            this._sweepPriceConditionModel = sweepPriceConditionModel;
            // Built once, so the same object is used both to subscribe and to unsubscribe;
            // quantities use the instrument's default quantity currency type.
            this._orderbookSubscription = new SWOrderBookSubscription(OrderBookSnapshotCallback, _sweepPriceConditionModel.Instrument, (OrderbookQuantityCurrencyType)_sweepPriceConditionModel.Instrument.DefaultQuantityCurrencyType);

        }
        #endregion Constructors

        private readonly SWOrderBookSubscription _orderbookSubscription;
        private readonly SweepPriceConditionModel _sweepPriceConditionModel;
        private SWBuffer<OrderBookSnapshot> _orderBookSnapshotBuffer;

        protected override async Task Initialize()
        {
            // Other model types get no buffer and no order book subscription.
            if (ConditionModelBase is not SweepPriceConditionModel)
                return;

            _orderBookSnapshotBuffer = this.AutomationServicePackage.BufferManager.CreateAllItemsBuffer<OrderBookSnapshot>(OrderBookSnapshotBufferMethod, $"{nameof(Automations)}|OrderBook");

            AddLogEntry($"Subscribing to Order Book feed for {this._sweepPriceConditionModel.Instrument.SymbolSW}");

            if (this.Bob != null)
                await this.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, this._sweepPriceConditionModel.Instrument.SymbolSW, this._orderbookSubscription);

        }

        protected override bool? EvaluateConditionIsMet()
        {
            // Null until a snapshot has produced an estimate; the comparisons here are inclusive,
            // unlike the strict ones in OrderBookSnapshotBufferMethod.
            if (this.LastValue is not decimal value)
                return null;

            bool eval = this._sweepPriceConditionModel.Parameters.PriceBasedConditionOperator switch
            {
                PriceBasedConditionOperators.LessThanOrEqualToTargetPrice => value <= this._sweepPriceConditionModel.Parameters.TargetPrice,
                PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice => value >= this._sweepPriceConditionModel.Parameters.TargetPrice,
                _ => false
            };

            return eval;

        }

        #region Events

        private Task OrderBookSnapshotCallback(OrderBookSnapshot snapshot)
        {
            // Snapshots arriving while no buffer exists are dropped.
            return _orderBookSnapshotBuffer?.Enqueue(snapshot) ?? Task.CompletedTask;
        }

        private async Task OrderBookSnapshotBufferMethod(OrderBookSnapshot snapshot)
        {
            try
            {
                // A sell request is passed as a negative size: quantity 2 with side Sell becomes
                // -2, while other sides keep the configured value.
                decimal side = _sweepPriceConditionModel.SweepPriceParameters.Quantity;
                if (_sweepPriceConditionModel.SweepPriceParameters.Side == BuySell.Sell)
                    side = -1m * Abs(side);

                EstimatedMarketFill estimate = snapshot.EstimateMarketFill(side);

                this.LastValue = estimate.AveragePrice;

                // Fires only when the estimate's FilledSize equals the signed request exactly and
                // the average beats the target strictly. With target 100 and
                // LessThanOrEqualToTargetPrice, an average of 99.9 fires but exactly 100 does not,
                // and a buy of 2 estimated at FilledSize 1.5 does not fire either.
                if (this._sweepPriceConditionModel.Parameters.PriceBasedConditionOperator == PriceBasedConditionOperators.LessThanOrEqualToTargetPrice && estimate.AveragePrice < this._sweepPriceConditionModel.Parameters.TargetPrice && estimate.FilledSize == side)
                {
                    await RaiseConditionFired();
                    return;
                }

                if (this._sweepPriceConditionModel.Parameters.PriceBasedConditionOperator == PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice && estimate.AveragePrice > this._sweepPriceConditionModel.Parameters.TargetPrice && estimate.FilledSize == side)
                {
                    await RaiseConditionFired();
                    return;
                }

                return;



            }
            catch (Exception ex)
            {
                // The short message is logged once under this method's name, and the detail with
                // stack trace goes to the debug log; the exception is not rethrown.
                await this.AutomationServicePackage.Logger.LogErrorMessageOnce($"There was an error with the automations processing an orderbook snapshot on {snapshot.ExchangeName}.", nameof(OrderBookSnapshotBufferMethod));
                await this.AutomationServicePackage.Logger.LogDebugMessageOnce($"There was an error with the automations processing an orderbook snapshot on {snapshot.ExchangeName}. " +
                    $"Ex: {ex.Message}. " +
                    $"Stack: {ex.StackTrace}");

                return;
            }
        }

        #endregion Events

        protected override async Task ShutdownCondition_Internal()
        {
            AddLogEntry($"Unsubscribing to Order Book feed for {this._sweepPriceConditionModel.Instrument.SymbolSW}");

            if (this.Bob != null)
                await this.Bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, this._sweepPriceConditionModel.Instrument.SymbolSW, this._orderbookSubscription);

            // Stops any timer the base class holds before the buffer is disposed.
            ClearTimer();

            this.AutomationServicePackage.BufferManager.DisposeOfBuffer(_orderBookSnapshotBuffer);
        }
    }
}
