/*
 * Event data carrying a socket's id, connection state and reconnects within the last minute.
 */
namespace MITEVEX.Engine.Exchanges.Sockets;

internal class BosSocketStabilityEventArgs : EventArgs
{
    public Guid Id { get; set; }
    public bool IsConnected { get; set; }
    public int NumberOfReconnectsInLastMinute { get; set; }
}
