/*
 * Telegram notification model; GetParameters returns the Parameters instance typed as the shared
 * interface, so callers needing ChatId must cast or use Parameters.
 */
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Notifications;

public class TelegramNotificationModel : NotificationModelBase {
    public override NotificationType NotificationType
        => NotificationType.Telegram;

    public required TelegramNotificationParameters Parameters {get;init;}

    public override INotificationParameters GetParameters()
        => Parameters;
}
