/*
 * Base class for notification workers that deliver an automation's message over one channel.
 * GetWorker maps a model's NotificationType to a Telegram, webhook or toast worker and fails when
 * the type is unknown or the model class does not match it. Subclasses implement Notify and build
 * their text with BuildString. AddLogEntry writes each entry to the file logger and then raises
 * LogItemAdded for listeners inside the process.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications.Events;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Notifications
{
    public abstract class BaseNotificationWorker : INotificationWorker
    {
        protected IFilePerProcessLogger<AutomationLogItemBase> Logger { get; init; }
        public NotificationModelBase NotificationModel { get; private set; }

        protected AutomationServicePackage AutomationServicePackage { get; init; }
        internal event EventHandler<AutomationLogItemAddedEventArgs<AutomationNotificationLogItem>>? LogItemAdded;

        protected BaseNotificationWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, NotificationModelBase notificationModel, AutomationServicePackage automationServicePackage)
        {
            Logger = logger;
            NotificationModel = notificationModel;
            AutomationServicePackage = automationServicePackage;
        }

        /// <summary>
        /// The Telegram bot argument is used only by the Telegram branch; the other workers ignore
        /// it.
        /// </summary>
        public static BaseNotificationWorker GetWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, NotificationModelBase notificationModel, AutomationServicePackage automationServiceProvider, SWTelegramBot sWTelegramBot)
        {            
            BaseNotificationWorker notificationBase = null;
            switch (notificationModel.NotificationType)
            {
                case NotificationType.Telegram:
                    if (notificationModel is TelegramNotificationModel telegramModel)
                    {
                        notificationBase = new TelegramNotificationWorker(logger, telegramModel, sWTelegramBot, automationServiceProvider);
                    }
                    break;
                case NotificationType.Webhook:
                    if (notificationModel is WebhookNotificationModel webhookModel)
                    {
                        notificationBase = new WebhookNotificationWorker(logger, webhookModel, automationServiceProvider);
                    }
                    break;
                case NotificationType.Toast:
                    if (notificationModel is ToastNotificationModel toastModel)
                    {
                        notificationBase = new ToastNotificationWorker(logger, toastModel, automationServiceProvider);
                    }
                    break;  
                default:
                    // An unknown type throws here; a known type whose model is another class
                    // leaves notificationBase null and throws below.
                    throw new Exception($"Unknown notification model {notificationModel.NotificationType}");
            }

            if (notificationBase == null)
            {
                throw new Exception($"Unable to create worked for {notificationModel.NotificationType}");
            }

            return notificationBase;
        }

       

        protected string BuildString(string baseString, AutomationModel model)
        {            
            // A blank or whitespace template falls back to a message generated from the current
            // revision's parameters for this notification type, and either way placeholders are
            // then filled from model.Parameters. Example: a toast model with an empty message gets
            // the revision's toast text, with its values substituted.
            return (string.IsNullOrWhiteSpace(baseString) ? model.CurrentRevision.Parameters.BuildNotificationMessage(NotificationModel.NotificationType) : baseString).ReplaceValues(model.Parameters);
        }
        protected void AddLogEntry(string message, AutomationLogLevel feedbackLevel)
        {

            var automationLogItem = new AutomationNotificationLogItem(message, feedbackLevel, NotificationModel.Id);
            Logger.LogItem(automationLogItem, automationLogItem.LogLevel.GetLoggerLevel());
            // The entry goes to the file logger first and is then raised to listeners.
            LogItemAdded?.Invoke(this, new AutomationLogItemAddedEventArgs<AutomationNotificationLogItem>(automationLogItem));
        }

        public abstract Task Notify(AutomationModel model);
    }
}
