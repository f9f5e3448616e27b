/*
 * Discards every REST log entry, completing at once without writing anything.
 */
using System.Threading.Tasks;

namespace MITEVEX.Engine.Logging;

public class BacktestingRestLogger : RestLogger
{
    public override Task AddEntry(string message)
    {
        return Task.CompletedTask;
    }
}
