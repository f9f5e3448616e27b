/*
 * Holds a snapshot of one socket's queue sizes, per-minute traffic counts, connection flags,
 * subscription counters and subscription names, and renders it as CRLF-separated text. SocketId
 * and ReConnectionCount are kept but left out of the text that ToString produces.
 */
using System;
using System.Collections.Generic;

namespace MITEVEX.Models.DTO.Socket;

public record BosSocketStatusDTO : IBosSocketStatus
{
    public Guid SocketId { get; set; }

    public int MessageQueueCount { get; set; }

    public int MessagesInLastMinute { get; set; }

    public int DataQueueCount { get; set; }

    public int DataPacketsInLastMinute { get; set; }

    public int ReConnectionCount { get; set; }

    public bool IsConnected { get; set; }

    public bool IsOpen { get; set; }

    public bool IsOnline { get; set; }

    public bool IsAuthenticated { get; set; }

    public DateTime LastMessageTimestampUTC { get; set; }

    public int SubscriptionsSentCount { get; set; }

    public int UnSubscriptionsSentCount { get; set; }

    public double AverageMessageDelayOnQueue { get; set; }

    /// <summary>
    /// Starts as an empty list with capacity one, so ToString can read Count and enumerate without
    /// a null check unless a caller assigns null.
    /// </summary>
    public List<string> Subscriptions { get; set; } = new List<string>(1);

    public override string ToString()
    {
        string retVal = "";

        retVal += $"MessageQueueCount: {this.MessageQueueCount}\r\n";
        retVal += $"MessagesInLastMinute: {this.MessagesInLastMinute}\r\n";
        retVal += $"DataQueueCount: {this.DataQueueCount}\r\n";
        retVal += $"DataPacketsInLastMinute: {this.DataPacketsInLastMinute}\r\n";
        retVal += $"IsAuthenticated: {this.IsAuthenticated}\r\n";
        retVal += $"IsConnected: {this.IsConnected}\r\n";
        retVal += $"IsOnline: {this.IsOnline}\r\n";
        retVal += $"IsOpen: {this.IsOpen}\r\n";
        // The timestamp is formatted with the current culture's default DateTime format, so the
        // text differs between machines.
        retVal += $"TimestampUTC: {this.LastMessageTimestampUTC}\r\n";
        // These three counters use a "Name (value):" form instead of the "Name: value" form above.
        retVal += $"SubscriptionsSentCount ({this.SubscriptionsSentCount}):\r\n";
        retVal += $"UnSubscriptionsSentCount ({this.UnSubscriptionsSentCount}):\r\n";
        retVal += $"AverageMessageDelayOnQueue ({this.AverageMessageDelayOnQueue}):\r\n";
        retVal += $"Subscriptions ({this.Subscriptions.Count}):\r\n";

        // Each subscription follows on its own tab-indented line; an empty list leaves only the
        // "Subscriptions (0):" header.
        foreach (var subscription in this.Subscriptions)
        {
            retVal += "\t" + subscription + "\r\n";
        }

        return retVal;
    }
}
