/*
 * Holds two small message carriers built from primary constructors. SWLogEvent is a log entry
 * whose Message stays settable. SWAppFeedback is fully read-only and records an optional sender
 * and the time it was created.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Logging
{
    public class SWLogEvent(string message, LoggerLevel logLevel, ExchangeName exchangeName)
    {
        public LoggerLevel LogLevel { get; } = logLevel;
        public ExchangeName ExchangeName { get; } = exchangeName;
        public string? Message { get; set; } = message;
    }

    public class SWAppFeedback(string message, LoggerLevel logLevel, ExchangeName exchangeName, object? sender = null)
    {
        public LoggerLevel LogLevel { get; } = logLevel;
        public ExchangeName ExchangeName { get; } = exchangeName;
        public string Message { get; } = message;
        public object? Sender { get; } = sender;
        /// <summary>
        /// Captured once at construction in local time, not UTC.
        /// </summary>
        public DateTime TimeStamp { get; } = DateTime.Now;
    }
}
