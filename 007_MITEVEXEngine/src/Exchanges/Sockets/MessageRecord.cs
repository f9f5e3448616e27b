namespace MITEVEX.Engine.Exchanges.Sockets;
//This was a test class to track whether the messages being tracked for messages per minute were completing in time to be recorded.
internal class MessageRecord
{
    /// <summary>
    /// Defaults to empty, so Message is never null on a new record.
    /// </summary>
    public string Message { get; set; } = string.Empty;
    public DateTime ReceiveDateTimeUTC { get; set; }
    public DateTime? CompletedDateTimeUTC { get; set; }
}
