using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications;

namespace MITEVEX.Engine.Automations.Notifications
{
    /// <summary>
    /// One notification of an automation, sent after its actions ran.
    /// </summary>
    public interface INotificationWorker
    {
        NotificationModelBase NotificationModel { get; }
        Task Notify(AutomationModel model);
    }
}
