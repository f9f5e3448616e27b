/*
 * Webhook notification model; GetParameters returns Parameters, carrying the URL and body, typed
 * as the shared INotificationParameters interface.
 */
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Notifications;

public class WebhookNotificationModel : NotificationModelBase {
    public override NotificationType NotificationType
        => NotificationType.Webhook;

    public required WebhookNotificationParameters Parameters {get; init;}

    public override INotificationParameters GetParameters()
        => Parameters;
}
