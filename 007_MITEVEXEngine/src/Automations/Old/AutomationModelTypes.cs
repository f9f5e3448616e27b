namespace MITEVEX.Engine.Automations.Old;

public enum ConditionModelType
{
    PriceBasedConditionModel,
    BBOBasedConditionModel,
    TimeBasedConditionModel,
    SweepPriceConditionModel
}

/// <summary>
/// ActionModelConverter reads these back as numbers: StartAlgo is 0, PlaceOrder 1.
/// </summary>
public enum ActionModelType
{
    StartAlgo = 0,
    PlaceOrder = 1
}

public enum NotificationModelType
{
    Telegram,
    WebhookNotificationModel,
    ToastNotificationModel
}
