/*
 * Drives a price condition from the trade feed. Initialize creates a buffer and subscribes to
 * trades for the instrument, and each trade is queued. The buffer then passes the trade price to
 * the base class's NumberChangeCallBack, which does the comparison and firing. Shutdown reverses
 * this by unsubscribing the same callback, stopping any window timer and disposing of the buffer.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Automations.Conditions
{
    public class PriceBasedConditionWorker : PriceOverTimeBasedConditionWorker
    {
        #region Constructors

        public PriceBasedConditionWorker(
            IFilePerProcessLogger<AutomationLogItemBase> logger,
            IBob bob,
            LastPriceBasedConditionModel pricedBasedConditionModel,
            AutomationServicePackage automationServicePackage) : base(logger, bob, pricedBasedConditionModel, automationServicePackage)
        {
            this.PricedBasedConditionModel = pricedBasedConditionModel;
        }

        #endregion Constructors

        #region Fields

        private SWBuffer<SWTradeDTO> _tradesBuffer;

        #endregion Fields

        #region Properties

        public LastPriceBasedConditionModel PricedBasedConditionModel { get; init; }

        #endregion Properties

        #region Protected Methods

        protected override async Task Initialize()
        {
            // Any other model type leaves the worker without a buffer or a trade subscription.
            if (ConditionModelBase is not LastPriceBasedConditionModel priceOverTimeBasedConditionModel)
                return;

            // The buffer exists before the subscription is made, so trades from the feed already
            // have a queue to go into.
            _tradesBuffer = this.AutomationServicePackage.BufferManager.CreateAllItemsBuffer<SWTradeDTO>(TradesBufferMethod, $"{nameof(Automations)}|Trades");

            AddLogEntry($"Subscribing to Trade feed for {priceOverTimeBasedConditionModel.Instrument.SymbolSW}");

            if (this.Bob != null)
                await this.Bob.SubscribeToSWTrades(SWSubscribeType.Subscribe, priceOverTimeBasedConditionModel.Instrument.SymbolSW, CallBack_Trades);

        }

        #endregion Protected Methods

        #region Events
        private Task CallBack_Trades(SWTradeDTO trade)
        {
            // While no buffer exists, incoming trades are dropped and a completed task is
            // returned.
            return _tradesBuffer?.Enqueue(trade) ?? Task.CompletedTask;
        }

        private Task TradesBufferMethod(SWTradeDTO trade)
        {
            return NumberChangeCallBack(trade.Price);
        }

        #endregion Events

        protected override async Task ShutdownCondition_Internal()
        {
            AddLogEntry($"Unsubscribing to Trade feed for {this.PricedBasedConditionModel.Parameters.SymbolSW}");

            if (this.Bob != null)
                await this.Bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe, this.PricedBasedConditionModel.Parameters.SymbolSW, CallBack_Trades);

            ClearTimer();

            // The buffer is disposed only after the unsubscribe call has been awaited and the
            // timer cleared.
            this.AutomationServicePackage.BufferManager.DisposeOfBuffer(_tradesBuffer);
        }
    }
}
