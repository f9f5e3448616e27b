/*
 * Generic base for buffers that accept items of one type through an abstract Enqueue and drain a
 * Channel on a background task. StartProcessing starts a fire-and-forget loop that waits until the
 * channel has data and then hands the channel to the subclass's ProcessItems. The loop ends when
 * the channel is completed and empty, or at the first exception, which is logged.
 */
using MITEVEX.Models.Interfaces;
using System;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace MITEVEX.Utilities.Buffers
{
    public abstract class SWBuffer<T> : SWBufferBase
    {
        protected bool _completed;
        protected Func<T, bool> _filterOutBeforeEnqueue;
        protected System.Diagnostics.Stopwatch _stopWatch;
        protected SWBuffer(ILogger logger, IBufferManager bufferManager): base(logger, bufferManager)
        {
            _stopWatch = new System.Diagnostics.Stopwatch();
        }
        public abstract Task Enqueue(T item);
        protected abstract Task ProcessItems(Channel<T> channel);
        protected void StartProcessing(Channel<T> channel)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    while (await channel.Reader.WaitToReadAsync().ConfigureAwait(false))
                    {
                        await ProcessItems(channel);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while logging is swallowed as well, so the discarded task does not
                    // end faulted.
                    try
                    {
                        await _logger.Error("SWBuffer " + GetType().Name + " caught an exception on the thread that does its processing. ex.ToString(): " + ex?.ToString(), nameof(StartProcessing));
                    }
                    catch (Exception) { }
                }
            });
        }
        internal override void Dispose()
        {
            // Dropping the filter delegate releases anything it captured.
            _filterOutBeforeEnqueue = null;
        }
    }
}
