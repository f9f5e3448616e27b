/*
 * Holds one thread's managed and OS ids, liveness and state text. ToString pads them into
 * right-aligned columns, and StackTrace keeps a fixed default text unless it is set.
 */
namespace MITEVEX.Engine.PC;

public class SWThreadInfo
{
    public int ManagedThreadId { get; set; }
    public uint OSThreadId { get; set; }
    public bool IsAlive { get; set; }
    public string States { get; set; }
    public override string ToString()
    {
        return $"ManagedThreadId: {ManagedThreadId,5} OSThreadId: {OSThreadId,7} IsAlive: {IsAlive,6} State: {States.ToString(),70}\t StackTrace: {StackTrace}";
    }

    public string StackTrace { get; set; } = "Advanced diagnostic";
}
