/*
 * Parameters for a Telegram notification: a required message and an optional chat id.
 */
namespace MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

public class TelegramNotificationParameters : INotificationParameters {
    public NotificationType NotificationType => NotificationType.Telegram;
    public required string Message { get; init; }
    public long? ChatId { get; init; }
}
