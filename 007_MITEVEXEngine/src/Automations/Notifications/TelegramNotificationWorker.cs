/*
 * Sends an automation's notification through a Telegram bot. Notify refuses to send while the bot
 * is not running and logs an error instead. Otherwise it builds the message, sends it to the
 * model's chat when one is set or as a bot alert when not, and then stamps the send time.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.Logging;
using System;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Notifications
{
    public partial class TelegramNotificationWorker : BaseNotificationWorker
    {

        private TelegramNotificationModel _telegramNotificationModel;
        private SWTelegramBot _telegramBot;

        public TelegramNotificationWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, TelegramNotificationModel telegramNotificationModel, SWTelegramBot telegramBot, AutomationServicePackage automationServicePackage)
            : base(logger, telegramNotificationModel, automationServicePackage)
        {
            _telegramNotificationModel = telegramNotificationModel;
            _telegramBot = telegramBot;
        }
       

        public override async Task Notify(AutomationModel model)
        {
            // On this path nothing is sent and LastNotificationSendTimeUtc keeps its old value.
            if(!_telegramBot.IsRunning)
            {
                AddLogEntry("Telegram bot is not running. Can't send message", AutomationLogLevel.Error);
                return;
            }

            string b_message = BuildString(_telegramNotificationModel.Parameters.Message, model);

            // With a ChatId, the static send targets that chat directly; without one, the message
            // goes out through the running bot instance's SendAlert.
            if(_telegramNotificationModel.Parameters.ChatId is not null)
                await SWTelegramBot.StaticSendMessageAsync(_telegramNotificationModel.Parameters.ChatId.Value, b_message,false, AutomationServicePackage.Logger);
            else
                await _telegramBot.SendAlert(b_message);

           // telegram notification set time
           NotificationModel.LastNotificationSendTimeUtc=SWDateTime.UTCNow;
                
            

        }
    }
}
