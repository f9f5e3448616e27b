/*
 * Writes public REST log entries at Info level to the log4net logger "public_rest" after they pass
 * through a buffer, so AddEntry only queues the message.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using log4net;
using log4net.Appender;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.Logging
{
    public class PublicRestLogger : RestLogger
    {
        private readonly IBufferManager _bufferManager;

        private SWBuffer<string> _buffer;
        
        private ILog? _log = LogManager.GetLogger("public_rest");
        
        public PublicRestLogger(IBufferManager bufferManager)
        {
            _bufferManager = bufferManager;
            
            _buffer = _bufferManager.CreateAllItemsBuffer<string>(WriteBehindBuffer, "PublicRestLog");
        }

        public override Task AddEntry(string message)
        {
            return _buffer.Enqueue(message);
        }

        /// <summary>
        /// Buffer callback; where the line ends up depends on the log4net configuration for that
        /// logger name.
        /// </summary>
        private Task WriteBehindBuffer(string message)
        {
            _log?.Info(message);

            return Task.CompletedTask;
        }
    }
}
