/*
 * Exposes feedback and state-change streams as IObservable properties, one per notification kind,
 * plus a method to push a notification by hand.
 */
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;

public interface INotificationService
{
    public IObservable<AppFeedbackNotification> OnAppFeedback { get; }
    public IObservable<TradeFeedbackNotification> OnTradeFeedback { get; }
    public IObservable<TransferFeedbackNotification> OnTransferFeedback { get; }
    public IObservable<PositionModeFeedbackNotification> OnPositionModeFeedback { get; }
    public IObservable<MarginAndLeverageFeedbackNotification> OnMarginAndLeverageFeedback { get; }
    public IObservable<AlgoTradeFeedbackNotification> OnAlgoTradeFeedback { get; }
    public IObservable<OrderUpdateNotification> OnOrderStateChanged { get; }
    public IObservable<AlgoNotification> OnAlgoNotification { get; }
    public IObservable<AutomationNotification> OnAutomationNotification { get; }




    /// <summary>
    /// The caller supplies every field, including severity, exchange and timestamp, so nothing in a
    /// manual notification is derived from an event.
    /// </summary>
    public void PushManualNotification(LoggerLevel severity, ExchangeName exchange, string header, string description, DateTime dateTime);
}
