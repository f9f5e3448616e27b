/*
 * Parameters for creating a notification, tagged by NotificationType; the attribute routes JSON
 * through NotificationParametersConverter.
 */
using System.Text.Json.Serialization;
namespace MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

[JsonConverter(typeof(NotificationParametersConverter))]
public interface INotificationParameters
{
    NotificationType NotificationType { get; }
}
