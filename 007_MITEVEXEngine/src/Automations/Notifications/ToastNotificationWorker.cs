/*
 * Shows an automation's notification as a toast. Notify builds and logs the message. When
 * EngineStatics.Avalonia is set it sends the message through the funnel, tagged with a single
 * exchange; otherwise it asks the engine's user interface to show a toast. The send time is
 * stamped afterward.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Notifications
{
    public partial class ToastNotificationWorker : BaseNotificationWorker
    {
        private ToastNotificationModel _notification;

        public ToastNotificationWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, ToastNotificationModel notification, AutomationServicePackage automationServicePackage)
            : base(logger, notification, automationServicePackage)
        {
            _notification = notification;
        }

        public override async Task Notify(AutomationModel model)
        {                     
            string b_message = BuildString(_notification.Parameters.ToastMessage, model);

            AddLogEntry("Sending toast notification: " + b_message, AutomationLogLevel.Info);

            if (EngineStatics.Avalonia)
            {
                // find the exchange name. if all actions have the same exchange name, use it. Otherwise use none (all)
                ExchangeName b_essentialExchange = ExchangeName.None;
                foreach (var b_action in model.ActionsModels)
                {
                    // The first action always passes this check because the value starts as None.
                    // Example: exchanges A, A give A; A, B switch to None at the second action and
                    // stop; no actions leave None.
                    if((b_essentialExchange != ExchangeName.None && b_essentialExchange != b_action.ParameterBase.Account.ExchangeName))
                    {
                        b_essentialExchange = ExchangeName.None;
                        break;
                    }
                        
                    b_essentialExchange = b_action.ParameterBase.Account.ExchangeName;

                }


                // The whole automation model is passed along with the message and the chosen
                // exchange.
                await AutomationServicePackage.Funnel.AppFeedback(b_message, LoggerLevel.Info, b_essentialExchange,model);
            }
            else
            {
                await AutomationServicePackage.EngineRequiredUserInterface.ShowToast(b_message, Engine.UserInterface.ToastType.AutomationNotification);
            }

            // toast notification set time
            NotificationModel.LastNotificationSendTimeUtc = SWDateTime.UTCNow;
        }
    }
}
