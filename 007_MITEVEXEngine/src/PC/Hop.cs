/*
 * Holds one traceroute hop: its TTL number, address, reverse DNS name and status, plus round trip
 * and loss metrics that stay null until CalculateMetricsFromPings receives ping replies.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace MITEVEX.Engine.PC
{
    public class Hop
    {
        public int Number { get; private set; }
        public IPAddress IPAddress { get; private set; }
        public HopStatus Status { get; private set; }
        public string HostName { get; private set; }
        public double? AvgRoundtripTime { get; private set; }
        public double? PacketLoss { get; private set; }

        public Hop(int number, IPAddress ipAddress, string hostName, HopStatus hopStatus)
        {
            Number = number;
            IPAddress = ipAddress;
            HostName = hostName;
            Status = hopStatus;
        }

        internal void CalculateMetricsFromPings(List<PingReply> pings)
        {
            var successfulPings = pings.Where(x => x.Status == IPStatus.Success);

            if (successfulPings.Count() > 0)
            {
                // Average RoundtripTime in ms over successful replies only; with no successes the
                // value is left unchanged.
                AvgRoundtripTime = successfulPings.Select(x => x.RoundtripTime).Average();
            }

            if (pings.Count > 0)
            {
                // Loss is a fraction, not a percent: 10 pings with 7 successes gives 0.3.
                PacketLoss = (double)(pings.Count - successfulPings.Count()) / pings.Count;
            }
        }
    }
}
