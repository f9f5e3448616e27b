/*
 * Sends an automation's notification as an HTTP POST. Notify fills placeholders in the URL from
 * the automation's parameters and builds the body. It posts only when the result is an absolute
 * URI; otherwise it logs a warning and leaves the send time unchanged.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MITEVEX.Engine.Automations.Notifications
{
    public partial class WebhookNotificationWorker : BaseNotificationWorker
    {

        private WebhookNotificationModel _notification;

        public WebhookNotificationWorker(IFilePerProcessLogger<AutomationLogItemBase> logger, WebhookNotificationModel notification, AutomationServicePackage automationServicePackage)
            : base(logger, notification, automationServicePackage)
        {
            _notification = notification;
        }

        public override async Task Notify(AutomationModel model)
        {
            string b_URL = _notification.Parameters.FullURL.ReplaceValues(model.Parameters);
            string b_webhookBody = BuildString(_notification.Parameters.Body, model);


            if (Uri.TryCreate(b_URL, UriKind.Absolute, out Uri result))
            {
                await FireWebhookAsync(result, b_webhookBody);

                // webhook notification set time
                NotificationModel.LastNotificationSendTimeUtc = SWDateTime.UTCNow;
            }
            else
            {
                // An invalid URL is only warned about, not thrown, so Notify completes normally.
                await AutomationServicePackage.Logger.Warn("Could not send webhook. Invalid URL");
            }

        }

        private async Task FireWebhookAsync(Uri webhookUrl, string jsonBody)
        {
            using HttpClient v_httpClient = new();
            // A blank body sends the POST with no content and no JSON content type.
            HttpContent v_content = null;

            if (!String.IsNullOrWhiteSpace(jsonBody))
            {
                v_content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
            }

            HttpResponseMessage v_responseMessage = await v_httpClient.PostAsync(webhookUrl, v_content);
            // A non-success status throws HttpRequestException, which propagates out of Notify
            // before the send time is stamped.
            v_responseMessage.EnsureSuccessStatusCode();
        }


    }
}
