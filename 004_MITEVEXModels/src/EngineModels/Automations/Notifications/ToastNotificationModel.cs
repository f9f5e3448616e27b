/*
 * Toast notification model; GetParameters hands back the Parameters instance itself as
 * INotificationParameters, whose NotificationType is Toast.
 */
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Notifications;

public class ToastNotificationModel : NotificationModelBase {
    public override NotificationType NotificationType
        => NotificationType.Toast;

    public required ToastNotificationParameters Parameters { get; init; }

    public override INotificationParameters GetParameters()
        => Parameters;
}
