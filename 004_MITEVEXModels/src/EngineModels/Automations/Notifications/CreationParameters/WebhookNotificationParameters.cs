/*
 * Parameters for a webhook notification: a required full URL and a required body string.
 */
namespace MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

public class WebhookNotificationParameters : INotificationParameters {
    public NotificationType NotificationType => NotificationType.Webhook;
    public required string FullURL { get; init; }
    public required string Body { get; init; }
}
