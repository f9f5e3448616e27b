/*
 * Keeps a registry of live sockets keyed by Guid and announces their construction or destruction
 * to interested callbacks. Each construct or destruct call updates the concurrent dictionary and
 * enqueues a notification into a buffer created from the buffer manager. The buffer hands queued
 * items to PassAlongBosSocketConstructedOrDestructed, which awaits every registered callback in
 * turn. Callers can also take a snapshot of the registered sockets, or have a fixed-width text
 * report of their status and subscriptions appended to a StringBuilder.
 */
using ConcurrentCollections;
using MITEVEX.Models.DTO.Socket;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using System.Collections.Concurrent;
using System.Text;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Sockets;

public class BosSocketTracker: IBosSocketTracker
{
    private readonly ExchangeServicePackage _exchangeServicePackage;
    private SWBuffer<BosSocketConstructedOrDestructed> _bosSocketConstructedOrDestructedBuffer;
    /// <summary>
    /// Holds the sockets themselves, not copies. Callers of the snapshot method get references to
    /// the same instances.
    /// </summary>
    private SWConcDictionary<Guid, IBosSocket> _bosSockets = new ();
    /// <summary>
    /// A set, so adding the same delegate twice registers it once. Removal needs an equal delegate,
    /// meaning the same target and method.
    /// </summary>
    private ConcurrentHashSet<Func<BosSocketConstructedOrDestructed, Task>> _bosSocketConstructedOrDesctructedSubscribers = new();
    public BosSocketTracker(IBufferManager bufferManager)
    {
        _bosSocketConstructedOrDestructedBuffer = bufferManager.CreateAllItemsBuffer<BosSocketConstructedOrDestructed>(PassAlongBosSocketConstructedOrDestructed, "BosSocketConstructedOrDestructed");
    }
    public void BosSocketConstructed(Guid bosSocketId, BosSocketBase bosSocket)
    {
        // A duplicate id keeps the socket already stored, yet a "constructed" notification is
        // still enqueued.
        _bosSockets.TryAdd(bosSocketId, bosSocket);
        var arrangement = new BosSocketConstructedOrDestructed(true, bosSocketId);
        _bosSocketConstructedOrDestructedBuffer.Enqueue(arrangement);
    }

    public void BosSocketDestructed(Guid bosSocketId)
    {
        // The "destructed" notification is enqueued even when the id was not registered.
        _bosSockets.TryRemove(bosSocketId, out var bosSocket);
        var arrangement = new BosSocketConstructedOrDestructed(false, bosSocketId);
        _bosSocketConstructedOrDestructedBuffer.Enqueue(arrangement);
    }

    public Dictionary<Guid, IBosSocket> GetConstructedBosSockets()
    {
        // Copying gives the caller a point-in-time view that later registrations or removals do
        // not change.
        return new Dictionary<Guid, IBosSocket>(_bosSockets);
    }

    public void SubscribeToBosSocketConstructedOrDestructed(SWSubscribeType subscribeType,
        Func<BosSocketConstructedOrDestructed, Task> callback)
    {
        // Any subscribe type other than Subscribe is treated as an unsubscribe.
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            _bosSocketConstructedOrDesctructedSubscribers.Add(callback);
        }
        else
        {
            _bosSocketConstructedOrDesctructedSubscribers.TryRemove(callback);
        }
    }
    
    private async Task PassAlongBosSocketConstructedOrDestructed(BosSocketConstructedOrDestructed args)
    {
        // Callbacks run one after another. An exception from one propagates out of the loop, so
        // the later callbacks are skipped for that item.
        foreach (var subscriber in _bosSocketConstructedOrDesctructedSubscribers)
        {
            await subscriber.Invoke(args);
        }
    }

    //placeholder in case want to evolve as this object is fully aware and dependent upon exchange sockets anyway.
    public void AppendBosSocketSubscriptionInfo(StringBuilder sb, ExchangeName exchangeName)
    {
        // None writes nothing to the builder.
        if (exchangeName == ExchangeName.None) return; 
        var exchanges = new List<ExchangeName> { exchangeName };
        // All expands to every enum value except the None and All markers themselves.
        if (exchangeName == ExchangeName.All) 
        {
            exchanges = new List<ExchangeName>();
            foreach (var exchange in Enum.GetValues(typeof(ExchangeName)))
            {
                if(exchange is ExchangeName.None or ExchangeName.All) continue;
                exchanges.Add((ExchangeName)exchange);
            }
        }

        // Filters sockets by exchange and builds one diagnostic record per socket, then sorts them
        // by name.
        foreach (var bosSocket in _bosSockets.Where(x => exchanges.Contains(x.Value.Exchange))
                     .Select(x =>  new BosSocketDiagnosticInfo
                     {
                      Name =  x.Value.Name,
                      Status =x.Value.GetStatusDTO(),
                      Subscriptions = x.Value.GetBosSocketSubscriptions()
                 }).ToList().OrderBy(x => x.Name))
        {
            // PadRight widens short values to fixed columns, e.g. a 20-character name gets 40
            // trailing spaces. Longer values are not truncated, so those columns shift.
            sb.AppendLine($"{bosSocket.Name.PadRight(60)}: IsConnected {bosSocket.Status.IsConnected.ToString().PadRight(5)} IsOpen {bosSocket.Status.IsOpen.ToString().PadRight(5)} ReConnectionCount {bosSocket.Status.ReConnectionCount.ToString().PadRight(3)} MessagesInLastMinute {bosSocket.Status.MessagesInLastMinute.ToString().PadRight(15)} DataPacketsInLastMinute {bosSocket.Status.DataPacketsInLastMinute.ToString().PadRight(15)}");
            foreach (var subscription in bosSocket.Subscriptions)
            {
                // Times print only hour to millisecond, with no date. A never-activated
                // subscription therefore shows 00:00:00.000.
                sb.AppendLine($"\t{subscription.SubscriptionId.PadRight(35)}: Active {subscription.IsActive.ToString().PadRight(5)} LastUTCActivated {subscription.LastActivatedUTC.ToString("HH:mm:ss.fff")} LastMessageTimeStamp {subscription.LastMessageReceivedUTC.ToString("HH:mm:ss.fff")} ReSubscriptionCount {subscription.ReSubscriptionCount}");
            }
        }
    }
 }

/// <summary>
/// The tracker's report fills only Name, Status and Subscriptions. The connection figures it prints
/// come from Status.
/// </summary>
public class BosSocketDiagnosticInfo
{
    public string Name { get; set; }
    public BosSocketStatusDTO Status { get; set; }
    public bool IsConnected { get; set; }
    public bool IsOpen { get; set; }
    public int MessagesInLastMinute { get; set; }
    public List<BosSocketSubscriptionDTO>? Subscriptions { get; set; }
}
