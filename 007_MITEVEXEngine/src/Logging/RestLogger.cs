using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Logging
{
    /// <summary>
    /// Each implementation decides where entries go. The backtesting one discards them.
    /// </summary>
    public abstract class RestLogger
    {
        // It is used for debugging to see communication between Sandwich and the exchanges.
        // We separate the public and private logger so that their entries are kept apart from eachother.
        public abstract Task AddEntry(string message);
    }
}
