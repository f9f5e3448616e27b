/*
 * Carries one reading of a rate limit for an API key, requestor and topic on an exchange: the
 * limit, used and available counts, and the number of queued messages at a UTC timestamp. All
 * properties have private setters, so values change only through the constructors or Update.
 * Deserialization goes through the JSON constructor, whose parameter names line up with the
 * properties.
 */
using System.Text.Json.Serialization;

using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private;

public record RateLimitSnapshotDTO
{
    /// <summary>
    /// Leaves every property at its default: null strings, zero counts, false, and the default
    /// ExchangeName and time.
    /// </summary>
    public RateLimitSnapshotDTO() { }

    /// <summary>
    /// Marks this constructor for System.Text.Json, which matches each parameter to the property of
    /// the same name and passes in the JSON values.
    /// </summary>
    [JsonConstructor]
    public RateLimitSnapshotDTO(string rateLimitModelUniqueId, 
                                string apiKeyUniqueId, 
                                string requestorId, 
                                string topic, 
                                bool shared, 
                                ExchangeName exchangeName, 
                                DateTime timeStampUTC, 
                                int limit, 
                                int used, 
                                int available, 
                                int numberOfMessagesInQueue)
    {
        RateLimitModelUniqueId  = rateLimitModelUniqueId;
        ApiKeyUniqueId          = apiKeyUniqueId;
        RequestorId             = requestorId;
        Topic                   = topic;
        Shared                  = shared;
        ExchangeName            = exchangeName;
        TimeStampUTC            = timeStampUTC;
        Limit                   = limit;
        Used                    = used;
        Available               = available;
        NumberOfMessagesInQueue = numberOfMessagesInQueue;
    }

    public string       RateLimitModelUniqueId  { get; private set; }
    public string       ApiKeyUniqueId          { get; private set; }
    public string       RequestorId             { get; private set; }
    public string       Topic                   { get; private set; }
    public bool         Shared                  { get; private set; }
    public ExchangeName ExchangeName            { get; private set; }
    public DateTime     TimeStampUTC            { get; private set; }
    public int          Limit                   { get; private set; }
    public int          Used                    { get; private set; }
    public int          Available               { get; private set; }
    public int          NumberOfMessagesInQueue { get; private set; }

    /// <summary>
    /// Overwrites all eleven properties in place, identity fields included, so anything holding
    /// this instance sees the new reading. incomingSnapshot must not be null. Record equality
    /// compares these properties, so afterwards this instance equals the incoming one.
    /// </summary>
    public void Update(RateLimitSnapshotDTO incomingSnapshot)
    {
        RateLimitModelUniqueId  = incomingSnapshot.RateLimitModelUniqueId;
        ApiKeyUniqueId          = incomingSnapshot.ApiKeyUniqueId;
        RequestorId             = incomingSnapshot.RequestorId;
        Topic                   = incomingSnapshot.Topic;
        Shared                  = incomingSnapshot.Shared;
        ExchangeName            = incomingSnapshot.ExchangeName;
        TimeStampUTC            = incomingSnapshot.TimeStampUTC;
        Limit                   = incomingSnapshot.Limit;
        Used                    = incomingSnapshot.Used;
        Available               = incomingSnapshot.Available;
        NumberOfMessagesInQueue = incomingSnapshot.NumberOfMessagesInQueue;
    }
}
