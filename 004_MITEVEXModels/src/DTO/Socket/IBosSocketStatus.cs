/*
 * Health snapshot of one socket, identified by SocketId. It holds queue sizes, per-minute rates,
 * reconnection count, four separate connection flags, last message time and subscription names.
 */
using System;
using System.Collections.Generic;

namespace MITEVEX.Models.DTO.Socket
{
    [GenerateUpdateMethod(typeof(IBosSocketStatus))]
    public interface IBosSocketStatus
    {
        Guid SocketId { get; set; }
        int MessageQueueCount { get; set; }
        int MessagesInLastMinute { get; set; }
        int DataQueueCount { get; set; }
        int DataPacketsInLastMinute { get; set; }
        int ReConnectionCount { get; set; }
        bool IsConnected { get; set; }
        bool IsOpen { get; set; }
        bool IsOnline { get; set; }
        bool IsAuthenticated { get; set; }
        DateTime LastMessageTimestampUTC { get; set; }
        /// <summary>
        /// A mutable List reference that its setter replaces whole.
        /// </summary>
        List<string> Subscriptions { get; set; }
    }
}
