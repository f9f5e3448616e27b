/*
 * One traceroute run: its hops in TTL order plus UTC start and end times.
 */
namespace MITEVEX.Engine.PC
{
    public class Route
    {
        public List<Hop> Hops { get; set; }
        public DateTime StartDateTimeUTC { get; set; }
        public DateTime EndDateTimeUTC { get; set; }
    }
}
