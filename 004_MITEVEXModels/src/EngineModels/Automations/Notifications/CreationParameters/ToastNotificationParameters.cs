/*
 * Parameters for a toast notification, holding only the required message text.
 */
namespace MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;

public class ToastNotificationParameters : INotificationParameters {
    public NotificationType NotificationType => NotificationType.Toast;
    public required string ToastMessage { get; init; }
}
