/*
 * Copies a socket status onto an existing instance, one property at a time. Code holding that
 * instance keeps its reference and sees the incoming counters, flags, last-message time and
 * subscriptions.
 */
namespace MITEVEX.Models.DTO.Socket;

public static class SWModelsDTOSocketExtensions
{
    public static void Update(this IBosSocketStatus instance, IBosSocketStatus incoming)
    {   
        // SocketId is overwritten as well, so the instance takes on the incoming socket's
        // identity, not just its counters and flags.
        instance.SocketId = incoming.SocketId;
        instance.MessageQueueCount = incoming.MessageQueueCount;
        instance.MessagesInLastMinute = incoming.MessagesInLastMinute;
        instance.DataQueueCount = incoming.DataQueueCount;
        instance.DataPacketsInLastMinute = incoming.DataPacketsInLastMinute;
        instance.ReConnectionCount = incoming.ReConnectionCount;
        instance.IsConnected = incoming.IsConnected;
        instance.IsOpen = incoming.IsOpen;
        instance.IsOnline = incoming.IsOnline;
        instance.IsAuthenticated = incoming.IsAuthenticated;
        instance.LastMessageTimestampUTC = incoming.LastMessageTimestampUTC;
        instance.Subscriptions = incoming.Subscriptions;
    }
}
