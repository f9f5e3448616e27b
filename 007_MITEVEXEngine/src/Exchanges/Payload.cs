/*
 * Pairs an unstarted empty task with a request's required weight.
 */
using System.Threading.Tasks;

namespace MITEVEX.Engine.Exchanges
{
    public class Payload
    {
        public Task Task { get; set; } = new Task(() => { });

        public int RequiredWeight { get; set; }
    }
}
