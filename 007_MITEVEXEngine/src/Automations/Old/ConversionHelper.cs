/*
 * Converts automations from the older model types in MITEVEX.Engine.Automations.Old into the
 * MITEVEX.Models.EngineModels.Automations types. ConvertToNewModel converts the current revision
 * and each historical revision through ConvertToNewRevisionModel, then copies the first start time
 * and the action execution times. Each revision is rebuilt in three steps. Every old condition,
 * action and notification is turned into a creation-parameter object, that object is recorded in
 * the revision's AutomationParameters, and AutomationManager creates the new model from it. State
 * the parameters do not carry, such as last-met times, snapshots and action results, is then
 * copied across. Unsupported model types throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Automations.Old;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Automations.Old
{
    public static class ConversionHelper
    {
        /// <summary>
        /// Unqualified AutomationModel resolves to the type in the enclosing Old namespace before
        /// any using-imported one. That is why the new types are written with full names.
        /// </summary>
        public static async Task<MITEVEX.Models.EngineModels.Automations.AutomationModel> ConvertToNewModel(AutomationManager manager, AutomationModel oldModel)
        {
            // Convert the current revision
            var currentRevision = oldModel.CurrentRevision;
            // The current revision is converted first because the new AutomationModel is
            // constructed around it.
            var newCurrentRevision = await ConvertToNewRevisionModel(manager, oldModel, currentRevision);

            // Create the new AutomationModel
            var newModel = new MITEVEX.Models.EngineModels.Automations.AutomationModel(newCurrentRevision);

            // Historical revisions keep their original keys. Each one is converted against the
            // same old model, so each gets the model's Name.
            foreach (var revision in oldModel.HistoricalRevisions)
            {
                var newRevision = await ConvertToNewRevisionModel(manager, oldModel, revision.Value);
                newModel.HistoricalRevisions.Add(revision.Key, newRevision);
            }

            newModel.FirstStartTimeUtc = oldModel.FirstStartTimeUtc;

            foreach (var executionTime in oldModel.ActionsExecutionTimes_Utc)
            {
                // TryAdd leaves any key already present unchanged rather than throwing.
                newModel.ActionsExecutionTimesUtc.TryAdd(executionTime.Key, executionTime.Value);
            }

            return newModel;
        }

        /// <summary>
        /// Helper method to convert an old revision to a new revision.
        /// </summary>
        [Obsolete("This should only be called from win forms")]
        private static async Task<MITEVEX.Models.EngineModels.Automations.AutomationModelRevision> ConvertToNewRevisionModel(AutomationManager manager,
            AutomationModel oldModel, AutomationModelRevision currentRevision)
        {
            // CreationSource is always Automations. Because the same parameters object is attached
            // to the new revision, the three loops below fill the new revision's Parameters as
            // they run.
            var parameters = new AutomationParameters
            {
                Name = oldModel.Name,
                CreationSource = OrderCreationSource.Automations,
                ExpiryDateUtc = currentRevision.ExpireyDateUtc,
                Repetition = currentRevision.Repetition,
                Description = currentRevision.Description
            };
            var newModel = new MITEVEX.Models.EngineModels.Automations.AutomationModelRevision
            {
                Parameters = parameters
            };


            // Convert conditions
            foreach (var oldConditionModel in currentRevision.ConditionModels)
            {
                // Each parameter object is added before its model is created, so the parameter
                // lists follow the old order of conditions, actions and notifications.
                var conditionParameters = CreateConditionParameters(oldConditionModel);
                // add params to params
                parameters.ConditionParameters.Add(conditionParameters);

                // Condition creation is awaited, while action and notification creation further
                // down are synchronous.
                var condition =
                    await manager.CreateConditionModel(conditionParameters);
                // The last-met time and Name are not part of the creation parameters, so they are
                // set on the created condition afterwards.
                condition.LastConditionMetTimeUtc = oldConditionModel.LastConditionMetTimeUtc;
                condition.Name = oldConditionModel.Name;

                // Snapshots are enqueued oldest first whatever their old order. For example,
                // stamps t=5 and then t=2 are queued as t=2 and then t=5.
                foreach (var pastState in oldConditionModel.ConditionStateSnapshots.OrderBy(x =>
                             x.SnapshotTimeStamp_UTC))
                    condition.ConditionStateSnapshots.Enqueue(new MITEVEX.Models.EngineModels.Automations.Conditions.ConditionStateSnapshot()
                    {
                        SnapshotTimeStampUtc = pastState.SnapshotTimeStamp_UTC,
                        LastValue = pastState.LastValue,
                        DistanceToConditionMet = pastState.DistanceToConditionMet
                    });

                newModel.ConditionModels.Add(condition);
            }

            // Convert actions
            foreach (var oldActionModel in currentRevision.ActionsModels)
            {
                var actionParameters = CreateActionParameters(oldActionModel);
                // add params to params
                parameters.ActionParameters.Add(actionParameters);

                var actionModel = manager.CreateActionModel(actionParameters);
                // Old results are appended one by one in their existing order.
                foreach (var result in oldActionModel.ActionResults) actionModel.ActionResults.Add(result);

                newModel.ActionsModels.Add(actionModel);
            }

            // Convert notifications
            foreach (var oldNotificationModel in currentRevision.NotificationModels)
            {
                var notificationParameters = CreateNotificationParameters(oldNotificationModel);

                // add params to params
                parameters.NotificationParameters.Add(notificationParameters);

                var notification = manager.CreateNotificationModel(notificationParameters);

                // The send time is read from the old property LastNotificationSendTimetUtc.
                notification.LastNotificationSendTimeUtc = oldNotificationModel.LastNotificationSendTimetUtc;
                newModel.NotificationModels.Add(notification);
            }

            return newModel;
        }

        /// <summary>
        /// Each of the three price-based kinds copies its range seconds, operator, target price and
        /// Site, plus its own extra fields. Each requires an Instrument with ExchangeName and
        /// SymbolSW, otherwise it throws. The time-based kind copies only ConditionTimeUtc.
        /// </summary>
        private static IConditionParameters CreateConditionParameters(ConditionModel oldConditionModel) =>
            oldConditionModel switch
            {
                LastPriceBasedConditionModel oldLastPriceBasedConditionModel => new LastPriceConditionParameters()
                {
                    SecondsToRemainWithinRange = oldLastPriceBasedConditionModel.SecondsToRemainWithinRange,
                    PriceBasedConditionOperator = oldLastPriceBasedConditionModel.PriceBasedConditionOperator,
                    TargetPrice = oldLastPriceBasedConditionModel.TargetPrice,
                    ExchangeName = (oldLastPriceBasedConditionModel.Instrument?.ExchangeName ??
                                    throw new Exception("This is a problem")),
                    SymbolSW = (oldLastPriceBasedConditionModel.Instrument?.SymbolSW ??
                                throw new Exception("This is a problem")),
                    Site = oldLastPriceBasedConditionModel.Site,
                },
                BBOBasedConditionModel oldBBOBasedConditionModel => new BBOPriceConditionParameters()
                {
                    SecondsToRemainWithinRange = oldBBOBasedConditionModel.SecondsToRemainWithinRange,
                    PriceBasedConditionOperator = oldBBOBasedConditionModel.PriceBasedConditionOperator,
                    TargetPrice = oldBBOBasedConditionModel.TargetPrice,
                    ExchangeName = (oldBBOBasedConditionModel.Instrument?.ExchangeName ??
                                    throw new Exception("This is a problem")),
                    SymbolSW = (oldBBOBasedConditionModel.Instrument?.SymbolSW ??
                                throw new Exception("This is a problem")),
                    Site = oldBBOBasedConditionModel.Site,
                    BBOSide = oldBBOBasedConditionModel.BBOSide
                },
                SweepPriceConditionModel oldSweepPriceConditionModel => new SweepPriceConditionParameters()
                {
                    SecondsToRemainWithinRange = oldSweepPriceConditionModel.SecondsToRemainWithinRange,
                    PriceBasedConditionOperator = oldSweepPriceConditionModel.PriceBasedConditionOperator,
                    TargetPrice = oldSweepPriceConditionModel.TargetPrice,
                    ExchangeName = (oldSweepPriceConditionModel.Instrument?.ExchangeName ??
                                    throw new Exception("This is a problem")),
                    SymbolSW = (oldSweepPriceConditionModel.Instrument?.SymbolSW ??
                                throw new Exception("This is a problem")),
                    Site = oldSweepPriceConditionModel.Site,
                    Side = oldSweepPriceConditionModel.Side,
                    Quantity = oldSweepPriceConditionModel.Quantity,
                },
                TimeBasedConditionModel oldTimeConditionModel => new MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters.TimeConditionParameters()
                {
                    ConditionTimeUtc = oldTimeConditionModel.ConditionTimeUtc
                },
                _ => throw new NotSupportedException(
                    $"Unsupported condition model type: {oldConditionModel.GetType()}")
            };

        [Obsolete("This should only be called from win forms")]
        private static IActionParameters CreateActionParameters(ActionModel oldActionModel)
        {
            switch (oldActionModel)
            {
                case StartAlgoActionModel startAlgoActionModel:
                    var startAlgoActionParameters = new StartAlgoActionParameters
                    {
                        AlgoParameters = startAlgoActionModel.AlgoParameters,
                        ExecutionAlgoName = startAlgoActionModel.ExecutionAlgoName,
                        Account = startAlgoActionModel.Account,
                        CreationSource = OrderCreationSource.Automations
                    };

                    // The symbol is filled by fallback. The algo parameters' own SymbolSW is used
                    // first, then the model's SymbolSW, then AccountInstrument.SymbolSW. For
                    // example, a blank algo symbol and a blank model symbol with an instrument
                    // present take the instrument's symbol.
                    if (string.IsNullOrWhiteSpace(startAlgoActionParameters.AlgoParameters.SymbolSW))
                        startAlgoActionParameters.AlgoParameters.SymbolSW = startAlgoActionModel.SymbolSW;

                    if (string.IsNullOrWhiteSpace(startAlgoActionParameters.AlgoParameters.SymbolSW) &&
                        startAlgoActionModel.AlgoParameters.AccountInstrument != null)
                        startAlgoActionParameters.AlgoParameters.SymbolSW =
                            startAlgoActionModel.AlgoParameters.AccountInstrument.SymbolSW;

                    return startAlgoActionParameters;
                case PlaceOrderActionModel placeOrderActionModel:
                    // Only the order and the account are carried over. CreationSource is not set
                    // here, unlike the start-algo branch.
                    return new PlaceOrderActionParameters
                    {
                        PlaceOrder = placeOrderActionModel.PlaceOrder,
                        Account = placeOrderActionModel.Account,
                    };
                default:
                    throw new NotSupportedException($"Unsupported action model type: {oldActionModel.GetType()}");
            }
        }

        /// <summary>
        /// Each notification kind maps its own fields one to one. For example, a webhook keeps
        /// FullURL and Body, and a Telegram notification keeps Message and ChatId.
        /// </summary>
        private static INotificationParameters CreateNotificationParameters(NotificationModel oldNotificationModel) =>
            oldNotificationModel switch
            {
                TelegramNotificationModel telegramNotificationModel => new TelegramNotificationParameters
                {
                    Message = telegramNotificationModel.Message,
                    ChatId = telegramNotificationModel.ChatId
                },
                WebhookNotificationModel webhookNotificationModel => new WebhookNotificationParameters
                {
                    FullURL = webhookNotificationModel.FullURL,
                    Body = webhookNotificationModel.Body
                },
                ToastNotificationModel toastNotificationModel => new ToastNotificationParameters()
                {
                    ToastMessage = toastNotificationModel.ToastMessage
                },
                _ => throw new NotSupportedException($"Unsupported notification model type: {oldNotificationModel.GetType()}")
            };
    }
}
