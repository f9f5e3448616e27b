/*
 * Runs a traceroute to HostName in the background and keeps the ten most recent results, which
 * GetRoutes hands out as a copy. The one-shot timer fires once at construction and is re-armed in
 * the finally block, so a new run starts about a minute after the previous one finishes. Each run
 * first walks the path with rising TTL values to build Hop objects, then pings each responding hop
 * directly and, when the echoed payload matches what was sent, sends ten more pings so the hop can
 * compute round trip time and packet loss. Errors are passed to the logger and otherwise dropped.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using MITEVEX.Engine.Time;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.PC
{
    public class ConnectivityMonitor
    {
        private readonly ILogger _logger;
        /// <summary>
        /// One-shot timer that drives every run; it stays alive through this field and is re-armed
        /// only from TimerCallback.
        /// </summary>
        private Timer? _timer = null;
        /// <summary>
        /// Concurrent queue because the timer thread enqueues while GetRoutes may copy it from
        /// another thread.
        /// </summary>
        private ConcurrentQueue<Route> _routes = new ConcurrentQueue<Route>();

        /// <summary>
        /// Target of every trace, read when each run starts, so a change takes effect on the next
        /// run.
        /// </summary>
        public string HostName = "www.google.com";
        private int _timeOut = 2000; // Ping timeout in ms
        /// <summary>
        /// Also used as the TTL for the direct follow-up pings to each hop.
        /// </summary>
        private int _maxTTL = 30; // Max trace route hops
        private int _bufferSize = 32; // Ping payload size

        public ConnectivityMonitor(ILogger logger)
        {
            _logger = logger;
            // Due time 0 with an infinite period starts the first trace at once and never repeats
            // on its own.
            _timer = new Timer(TimerCallback, null, 0, Timeout.Infinite);
        }

        public List<Route> GetRoutes()
        {
            // Returns a snapshot, so callers can enumerate it while the timer keeps adding routes.
            return _routes.ToList();
        }

        /// <summary>
        /// Builds one Route, caps the history and re-arms the timer; nothing may escape because the
        /// method is async void.
        /// </summary>
        private async void TimerCallback(object? state)
        {
            try
            {
                Route route = new Route() { StartDateTimeUTC = SWDateTime.UTCNow };
                route.Hops = await TraceRoute(HostName);
                route.EndDateTimeUTC = SWDateTime.UTCNow;

                // After adding, the oldest routes are dropped until ten remain; the eleventh run
                // pushes out the first.
                _routes.Enqueue(route);

                while (_routes.Count > 10) _routes.TryDequeue(out _);; // just keep same about 10 routes, older ones will be discarded.
            }
            catch (Exception e)
            {
                // A failure inside the logger is swallowed as well, so no exception leaves this
                // method.
                try{ await _logger.LogDebugMessageOnce(e.Message); }
                catch (Exception ex){}
            }
            finally
            {
                // Schedules the next single run 60,000 ms from now.
                _timer?.Change(60 * 1000, Timeout.Infinite);
            }
        }

        private async Task<List<Hop>> TraceRoute(string hostName)
        {
            List<Hop> hops = new List<Hop>();
            // One buffer is reused, refilled with random bytes before each send so the echoed
            // payload can be checked against it.
            byte[] buffer = new byte[_bufferSize];

            using (Ping ping = new Ping())
            {
                PingOptions? pingOptions = null;
                PingReply? pingReply = null;

                // TTL 1 makes the first router reply with TtlExpired; each pass moves one hop
                // further.
                int ttl = 1;

                while (ttl <= _maxTTL)
                {
                    pingOptions = new PingOptions(ttl, true);
                    Random.Shared.NextBytes(buffer);

                    try
                    {
                        pingReply = await ping.SendPingAsync(hostName, _timeOut, buffer, pingOptions);
                    }
                    catch (PingException e)
                    {
                        // Name resolution failures arrive as a PingException wrapping a
                        // SocketException; they are recorded as a hop at IPAddress.Any, and any
                        // PingException ends the walk.
                        if (e.InnerException != null && e.InnerException is SocketException)
                        {
                            SocketException se = (SocketException)e.InnerException;
                            Hop timeoutHop = new Hop(ttl, IPAddress.Any, hostName, GetHopStatus(se.SocketErrorCode));
                            hops.Add(timeoutHop);
                        }

                        break;
                    }

                    Hop hop = new Hop(ttl, pingReply.Address, GetHostName(pingReply.Address), GetHopStatus(pingReply.Status));
                    hops.Add(hop);

                    // Enroute and TimedOut go on to the next TTL; Success or Error stops, so a
                    // reply from the host at TTL 7 gives seven hops.
                    if (hop.Status != HopStatus.Enroute && hop.Status != HopStatus.TimedOut)
                    {
                        break;
                    }

                    ttl++;
                }

                // Second pass over the collected hops, in TTL order, to gather metrics.
                foreach(Hop hop in hops)
                {
                    // Skips Any, Loopback, Broadcast and None, which includes hops recorded from
                    // socket errors.
                    if (IsValid(hop.IPAddress) == false) continue;  

                    pingOptions = new PingOptions(_maxTTL, true);
                    Random.Shared.NextBytes(buffer);
                    if (hop.IPAddress.Equals(IPAddress.Any) || hop.IPAddress.Equals(IPAddress.IPv6Any)) continue;

                    pingReply = await ping.SendPingAsync(hop.IPAddress, _timeOut, buffer, pingOptions);
                    if (hop.Status == HopStatus.Enroute)
                    {
                        // A matching payload shows the hop itself answered the echo; only then are
                        // ten more pings used for metrics.
                        if (buffer.SequenceEqual(pingReply.Buffer))
                        {
                            hop.CalculateMetricsFromPings(await PingTenTimes(hop.IPAddress));
                            continue;
                        }
                    }
                    else if (hop.Status == HopStatus.TimedOut)
                    {
                        if (buffer.SequenceEqual(pingReply.Buffer))
                        hop.CalculateMetricsFromPings(await PingTenTimes(hop.IPAddress));
                        continue;
                    }
                    else if (hop.Status == HopStatus.Success && buffer.SequenceEqual(pingReply.Buffer))
                    {
                        hop.CalculateMetricsFromPings(await PingTenTimes(hop.IPAddress));
                        // The destination ends the pass, and so does an Error hop or a Success
                        // reply with a different payload, leaving later hops without metrics.
                        break;
                    }
                    else
                        break;
                }

            }

            return hops;
        }

        /// <summary>
        /// Rejects the IPv4 wildcard, loopback, broadcast and none addresses.
        /// </summary>
        private bool IsValid(IPAddress address)
        {
            if (address.Equals(IPAddress.Any)) return false;
            if (address.Equals(IPAddress.Loopback)) return false;
            if (address.Equals(IPAddress.Broadcast)) return false;
            if (address.Equals(IPAddress.None)) return false;

            return true;
        }

        /// <summary>
        /// Marks the method as non-user code, so with Just My Code enabled the debugger does not
        /// stop on DNS exceptions thrown here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private string GetHostName(IPAddress ipAddress)
        {
            try
            {
                // Synchronous reverse DNS lookup, called once per hop during the first pass.
                IPHostEntry hostEntry = Dns.GetHostEntry(ipAddress);
                if (hostEntry != null)
                {
                    return hostEntry.HostName;
                }
            }
            catch (Exception) { } // Failure to retrieve hostname
            // An empty string means the lookup failed or returned no entry.
            return "";
        }

        /// <summary>
        /// Sends ten sequential pings and keeps every reply, whatever its status, so Hop can count
        /// the losses.
        /// </summary>
        private async Task<List<PingReply>> PingTenTimes(IPAddress ipAddress)
        {
            List<PingReply> pingReplies = new List<PingReply>(10);
            byte[] buffer = new byte[_bufferSize];

            using (Ping ping = new Ping())
            {
                for (int i = 0; i < 10; i++)
                {
                    new Random().NextBytes(buffer);
                    PingOptions pingOptions = new PingOptions(_maxTTL, true);
                    pingReplies.Add(await ping.SendPingAsync(ipAddress, _timeOut, buffer, pingOptions));
                }
            }

            return pingReplies;
        }

        /// <summary>
        /// TtlExpired means a router on the way answered, so the hop is Enroute rather than a
        /// failure.
        /// </summary>
        private HopStatus GetHopStatus(IPStatus ipStatus)
        {
            switch (ipStatus)
            {
                case IPStatus.Success:
                    return HopStatus.Success;
                case IPStatus.TtlExpired:
                    return HopStatus.Enroute;
                case IPStatus.TimedOut:
                    return HopStatus.TimedOut;
                default:
                    return HopStatus.Error;
            }
        }

        /// <summary>
        /// Only HostNotFound is told apart; every other socket error becomes Error.
        /// </summary>
        private HopStatus GetHopStatus(SocketError socketError)
        {
            switch (socketError)
            {
                case SocketError.HostNotFound:
                    return HopStatus.HostNotFound;
                default:
                    return HopStatus.Error;
            }
        }
    }
}
