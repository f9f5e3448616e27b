/*
 * Holds the latest ping results for one exchange endpoint: the last IPStatus, plus nullable
 * round-trip, jitter, loss and worst-case figures that stay null until they are set.
 */
using System.Net.NetworkInformation;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.System
{
    public class EndPointHealth
    {
        public ExchangeName ExchangeName { get; set; }
        public string EndPoint { get; set; }
        public IPStatus LastStatus { get; set; }
        public decimal? LastRoundTripTime { get; set; }
        public decimal? AvgRoundTripTime { get; set; }
        public decimal? Jitter { get; set; }
        public decimal? PacketLoss { get; set; }
        public decimal? WorstRoundTripTime { get; set; }
    }
}
