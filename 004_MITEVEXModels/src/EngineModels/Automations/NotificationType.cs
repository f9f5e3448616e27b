/*
 * Channels for automation notifications: Telegram, webhook, or an in-app toast.
 */
namespace MITEVEX.Models.EngineModels.Automations;

public enum NotificationType
{
    Telegram,
    Webhook,
    Toast
}
