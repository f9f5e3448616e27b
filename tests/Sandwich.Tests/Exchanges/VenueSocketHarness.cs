using System.Reflection;
using System.Runtime.Serialization;
using ConcurrentCollections;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;

namespace Sandwich.Tests.Exchanges;

/// <summary>Feeds raw frames to a venue socket's own ProcessMessage, with no connection opened.</summary>
internal static class VenueSocketHarness
{
    public static TestLogger Logger() => new();

    /// <summary>
    /// Sockets register with the online monitor and the socket tracker when built, so both are given here; order
    /// values are kept in the user currency, set to the venue's quote currency so that no conversion needs another venue.
    /// </summary>
    public static ExchangeServicePackage Services(TestLogger logger, string userCurrency = "USDT")
    {
        var buffers = new BufferManager(logger);
        return new(logger, QuietOnlineMonitor(), null, new MITEVEX.Engine.Exchanges.CurrencyConverters.TheCurrencyConverter(logger, null), buffers, null, new BosSocketTracker(buffers), null, null, new TestEngineSettings { UserBaseCurrency = userCurrency }, null, null, null, null, null);
    }

    /// <summary>
    /// An OnlineMonitor whose constructor has not run: sockets only subscribe to it, and a constructed one
    /// would ping the internet every second for the rest of the test run (it has no Dispose).
    /// </summary>
    private static OnlineMonitor QuietOnlineMonitor()
    {
        var monitor = (OnlineMonitor)FormatterServices.GetUninitializedObject(typeof(OnlineMonitor));
        typeof(OnlineMonitor).GetField("_onlineStatusSubscribers", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(monitor, new ConcurrentHashSet<Func<OnlineMonitorEventArgs, Task>>());
        return monitor;
    }

    public static ApiKey Key(ExchangeName exchange) => new() { ExchangeName = exchange, Site = ExchangeSite.Live };

    /// <summary>Calls the socket's protected ProcessMessage, as its receive loop does for each text frame.</summary>
    public static Task Feed(BosSocketBase socket, string frame) =>
        (Task)typeof(BosSocketBase).GetMethod("ProcessMessage", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(socket, [frame])!;
}
