/*
 * Builds the condition worker that matches a condition model's Type. The type selects a branch,
 * and that branch creates a worker only when the model object is also of the matching class. The
 * three price-driven kinds first fetch a market data source through SubWay.GetBob, using the
 * instrument's exchange and the model's site, and pass it to the worker; the time-based kind needs
 * none. A shared instance is exposed through Instance.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Conditions
{
    public class ConditionWorkerFactory : IConditionWorkerFactory
    {
        public static ConditionWorkerFactory Instance { get; } = new();

        /// <summary>
        /// Implemented explicitly, so this method is reachable only through an
        /// IConditionWorkerFactory reference.
        /// </summary>
        async Task<IInternalConditionWorker> IConditionWorkerFactory.GetWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, ConditionModelBase conditionModelBase, AutomationServicePackage automationServicePackage)
        {
            IInternalConditionWorker conditionWorker = null;
            switch (conditionModelBase.Type)
            {
                case MITEVEX.Models.EngineModels.Automations.ConditionType.LastPrice:
                    if (conditionModelBase is LastPriceBasedConditionModel priceBasedConditionModel)
                    {
                        var v_bob = await automationServicePackage.SubWay.GetBob(priceBasedConditionModel.Instrument.ExchangeName, priceBasedConditionModel.Parameters.Site, true);
                        conditionWorker = new PriceBasedConditionWorker(logger, v_bob, priceBasedConditionModel, automationServicePackage);
                    }
                    break;
                case MITEVEX.Models.EngineModels.Automations.ConditionType.BBO:
                    if (conditionModelBase is BBOBasedConditionModel bboBasedConditionModel)
                    {
                        var v_bob = await automationServicePackage.SubWay.GetBob(bboBasedConditionModel.Instrument.ExchangeName, bboBasedConditionModel.Parameters.Site, true);
                        conditionWorker = new BBOBasedConditionWorker(logger, v_bob, bboBasedConditionModel, automationServicePackage);
                    }
                    break;
                case MITEVEX.Models.EngineModels.Automations.ConditionType.TimeBased:
                    if (conditionModelBase is TimeBasedConditionModel timeBasedConditionModel)
                    {
                        conditionWorker = new TimeBasedConditionWorker(logger, timeBasedConditionModel, automationServicePackage);
                    }
                    break;
                case MITEVEX.Models.EngineModels.Automations.ConditionType.SweepPrice:
                    if (conditionModelBase is SweepPriceConditionModel sweepPriceConditionModel)
                    {
                        var v_bob = await automationServicePackage.SubWay.GetBob(sweepPriceConditionModel.Instrument.ExchangeName, sweepPriceConditionModel.Parameters.Site, true);
                        conditionWorker = new SweepPriceConditionWorker(logger, v_bob, sweepPriceConditionModel, automationServicePackage);
                    }
                    break;
                default:
                    // A Type with no branch fails here, before the null check below.
                    throw new Exception($"Unknown condition model {conditionModelBase.Type}");
            }

            // Reached when Type names a known kind but the model is of another class, for example
            // Type BBO on a LastPriceBasedConditionModel: the branch skips creation and this
            // throws.
            if (conditionWorker == null)
            {
                throw new Exception($"Unable to create worked for {conditionModelBase.Type}");
            }

            return conditionWorker;
        }
    }
}
