/*
 * Turns a best bid/offer market feed into price updates for a condition. Initialize creates a
 * buffer and then subscribes to the feed for the model's instrument. Each incoming quote is queued
 * by Callback_BB, and the buffer later hands it to BBOBufferMethod, which picks the bid or the
 * offer and passes that number to NumberChangeCallBack in the base class.
 * ShutdownCondition_Internal reverses this: it unsubscribes the same callback, clears the base
 * timer and disposes the buffer. The file also holds the event-args type that pairs a condition
 * worker with its newest state snapshot.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Conditions
{
    public class BBOBasedConditionWorker : PriceOverTimeBasedConditionWorker
    {
        private SWBuffer<BBODTO>? _bboBuffer;

        public BBOBasedConditionWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, IBob bob, BBOBasedConditionModel bboBasedConditionModel, AutomationServicePackage automationServicePackage) : base(logger, bob, bboBasedConditionModel, automationServicePackage)
        {
            BBOBasedConditionModel = bboBasedConditionModel;
        }

        public BBOBasedConditionModel BBOBasedConditionModel { get; init; }
        protected override async Task Initialize()
        {
            // Only a BBO model gets a buffer and a subscription; for any other model the method
            // returns with _bboBuffer still null and no feed attached.
            if (ConditionModelBase is not BBOBasedConditionModel v_bboConditionModel) { return; }
            _bboBuffer = AutomationServicePackage.BufferManager.CreateAllItemsBuffer<BBODTO>(BBOBufferMethod, "Automations|BBO");

            AddLogEntry("Subscribing to BBO feed for " + v_bboConditionModel.Instrument.SymbolSW, AutomationLogLevel.Info);
            if (Bob != null)
            {
                // The buffer is created before this call, so quotes that arrive at once already
                // have somewhere to go.
                await Bob.SubscribeToSWBBO(SWSubscribeType.Subscribe, v_bboConditionModel.Instrument.SymbolSW, Callback_BB, 0);
            }
        }
        private Task Callback_BB(BBODTO bbo)
        {
            // Quotes are queued here rather than processed, so the feed callback returns quickly;
            // with no buffer the quote is dropped and a completed task returned.
            return _bboBuffer?.Enqueue(bbo) ?? Task.CompletedTask;
        }
        /// <summary>
        /// Any BBOSide other than BestOffer or BestBid throws inside the buffer method.
        /// </summary>
        private Task BBOBufferMethod(BBODTO bbo)
        {
            switch (BBOBasedConditionModel.BBOPriceParameters.BBOSide)
            {
                case BBOSide.BestOffer:
                    return NumberChangeCallBack(bbo.Offer);

                case BBOSide.BestBid:
                    return NumberChangeCallBack(bbo.Bid);
                default:
                    throw new Exception($"Unknown BBOSide {BBOBasedConditionModel.BBOPriceParameters.BBOSide}");
            }
        }

        protected override async Task ShutdownCondition_Internal()
        {
            AddLogEntry("Unsubscribing to BBO feed for " + BBOBasedConditionModel.Parameters.SymbolSW, AutomationLogLevel.Info);
            if (Bob != null)
            {
                await Bob.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, BBOBasedConditionModel.Parameters.SymbolSW, Callback_BB, -1);
            }
            ClearTimer();


            // The buffer is released only after the unsubscribe above, so the feed has been
            // detached before its target goes away.
            AutomationServicePackage.BufferManager.DisposeOfBuffer(_bboBuffer);
        }
    }



    public class ConditionStateSnapshotAddedEventArgs
    {
        /// <summary>
        /// The worker is taken as the concrete base type but exposed as IConditionWorker, so
        /// handlers see only the interface.
        /// </summary>
        public ConditionStateSnapshotAddedEventArgs(BaseConditionWorker baseConditionWorker, ConditionStateSnapshot latestSnapshot)
        {
            ConditionWorker = baseConditionWorker;
            LatestSnapshot = latestSnapshot;
        }

        public IConditionWorker ConditionWorker { get; }
        public ConditionStateSnapshot LatestSnapshot { get; }

    }
}
