/*
 * Base for notifications: each subclass reports its type and returns its typed parameters through
 * GetParameters, while the base tracks the last send time in UTC.
 */
using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

namespace MITEVEX.Models.EngineModels.Automations.Notifications;

[JsonConverter(typeof(NotificationModelConverter))]
public abstract class NotificationModelBase : IdentifiableAutomationModel {
    public abstract NotificationType NotificationType { get; }
    public abstract INotificationParameters GetParameters();

    public DateTime? LastNotificationSendTimeUtc { get; set; }
}
