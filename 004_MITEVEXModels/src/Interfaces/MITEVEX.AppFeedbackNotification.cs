/*
 * Defines the notifications the app raises. A shared NotificationInfo record carries exchange,
 * severity, header, description and timestamp, and NotificationBase holds it for subclasses that
 * each add a typed payload. Because NotificationInfo is a record, two infos with equal values
 * compare equal, while the notification classes compare by reference. Every property is init-only,
 * so it can be replaced in an object initializer but not after construction.
 */
using MITEVEX.Models.Logging;

namespace MITEVEX.Models.Interfaces
{
    /// <summary>
    /// Positional record: its init-only properties are filled from the constructor parameters in
    /// order.
    /// </summary>
    public record NotificationInfo(
        WebService.Models.ExchangeName Exchange, 
        LoggerLevel Severity,
        string Header, 
        string Description,
        DateTime TimeStamp);

    public abstract class NotificationBase
    {
        /// <summary>
        /// Protected, so only derived notifications are constructed; the info argument is stored as
        /// given.
        /// </summary>
        protected NotificationBase(NotificationInfo info)
        {
            Info = info;
        }

        public NotificationInfo Info { get; init; }
    }

    public class AppFeedbackNotification : NotificationBase
    {
        public AppFeedbackNotification(SWAppFeedback feedback, NotificationInfo info) : base(info)
        {
            Feedback = feedback;
        }

        public SWAppFeedback Feedback { get; init; }
    }

    /// <summary>
    /// The trade, transfer, position-mode and margin-and-leverage notifications share one shape: a
    /// single feedback object stored beside the shared info.
    /// </summary>
    public class TradeFeedbackNotification : NotificationBase
    {
        public TradeFeedbackNotification(EngineModels.TradingFeedback.SWTradeFeedback feedback, NotificationInfo info) : base(info)
        {
            Feedback = feedback;
        }

        public EngineModels.TradingFeedback.SWTradeFeedback Feedback { get; init; }
    }

    public class TransferFeedbackNotification : NotificationBase
    {
        public TransferFeedbackNotification(EngineModels.GeneralFeedback.SWTransferFeedback feedback, NotificationInfo info) : base(info)
        {
            Feedback = feedback;
        }

        public EngineModels.GeneralFeedback.SWTransferFeedback Feedback { get; init; }
    }
    
    public class PositionModeFeedbackNotification : NotificationBase
    {
        public PositionModeFeedbackNotification(EngineModels.GeneralFeedback.SWPositionModeFeedback feedback, NotificationInfo info) : base(info)
        {
            Feedback = feedback;
        }

        public EngineModels.GeneralFeedback.SWPositionModeFeedback Feedback { get; init;}
    }

    public class MarginAndLeverageFeedbackNotification : NotificationBase
    {
        public MarginAndLeverageFeedbackNotification(EngineModels.GeneralFeedback.SWMarginAndLeverageFeedback feedback, NotificationInfo info) : base(info)
        {
            Feedback = feedback;
        }

        public EngineModels.GeneralFeedback.SWMarginAndLeverageFeedback Feedback { get; init; }
    }

    public class AlgoTradeFeedbackNotification : NotificationBase
    {
        /// <summary>
        /// Keeps both the placement feedback and the session algo it concerns, so handlers can
        /// reach the algo without a separate lookup.
        /// </summary>
        public AlgoTradeFeedbackNotification(EngineModels.Algos.Execution.AlgoOrderPlacementFeedback feedback, Algos.Execution.ISessionAlgo algo, NotificationInfo info) : base(info)
        {
            Feedback = feedback;
            Algo = algo;
        }

        public EngineModels.Algos.Execution.AlgoOrderPlacementFeedback Feedback { get; init; }
        public Algos.Execution.ISessionAlgo Algo { get; init; }
    }

    public class OrderUpdateNotification : NotificationBase
    {
        /// <summary>
        /// Describes one order change: symbol display data, state, type, whether it is an algo
        /// order and how much is filled; the id parameter is stored as OrderId.
        /// </summary>
        public OrderUpdateNotification(DTO.Public.IRequiredInstrumentPropertiesForSymbolDisplay symbol, int id, EngineModels.OrderState orderState,
            EngineModels.OrderType orderType, bool isAlgoOrder, decimal filledPercentage, NotificationInfo info) : base(info)
        {
            Symbol = symbol;
            OrderState = orderState;
            OrderType = orderType;
            IsAlgoOrder = isAlgoOrder;
            FilledPercentage = filledPercentage;
            OrderId = id;
        }

        public DTO.Public.IRequiredInstrumentPropertiesForSymbolDisplay Symbol { get; init; }
        public EngineModels.OrderState OrderState { get; init; }
        public EngineModels.OrderType OrderType { get; init; }
        public bool IsAlgoOrder { get; init; }
        public decimal FilledPercentage { get; init; }
        public int OrderId { get; init; }
    }

    public class AlgoNotification : NotificationBase
    {
        /// <summary>
        /// FilledPercentage and Error are nullable, so an algo event may carry neither; Type says
        /// which kind of algo event it is.
        /// </summary>
        public AlgoNotification(DTO.Public.IRequiredInstrumentPropertiesForSymbolDisplay symbol,
            DTO.Algo.Execution.AlgoInfoDTO algoInfo, 
            decimal? filledPercentage, 
            string? error,
            AlgoNotificationType algoNotificationType,
            NotificationInfo info) : base(info)
        {
            Symbol = symbol;
            AlgoInfo = algoInfo;
            FilledPercentage = filledPercentage;
            Error = error;
            Type = algoNotificationType;
        }

        public DTO.Public.IRequiredInstrumentPropertiesForSymbolDisplay Symbol { get; init; }
        public DTO.Algo.Execution.AlgoInfoDTO AlgoInfo { get; init; }
        public decimal? FilledPercentage { get; init; }
        public string? Error { get; init; }
        public AlgoNotificationType Type { get; init; }
    }

    /// <summary>
    /// Carries a name and a free-text message for an automation event alongside the shared info.
    /// </summary>
    public class AutomationNotification : NotificationBase
    {
        public AutomationNotification(string name, string message, NotificationInfo info) : base(info)
        {
            Name = name;
            Message = message;
        }
        public string Name { get; init; }
        public string Message { get; init; }
    }
}
