/*
 * Adds to SWBuffer an asynchronous per-item action, AsyncActionToRun, which only subclasses can
 * set.
 */
using MITEVEX.Models.Interfaces;
using System;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace MITEVEX.Utilities.Buffers
{
    public abstract class SWSingleActionBuffer<T> : SWBuffer<T>
    {
        protected SWSingleActionBuffer(ILogger logger, IBufferManager bufferManager) : base(logger, bufferManager)
        {
        }

        public Func<T, Task> AsyncActionToRun { get; protected set; }
    }
}
