/*
 * Holds a list of display objects and, every two seconds, signals each subscribed buffer that the
 * list may have changed. Subscribers either get a last-item buffer built by the BufferManager
 * around their callback, or register their own buffer. Both kinds are keyed by Guid in a
 * concurrent dictionary, and unsubscribing removes a buffer and disposes of it through the
 * BufferManager.
 */
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public class DisplayObjectManager<Tdisplay>
    {
        #region Variables
        private System.Threading.Timer _refreshTimer;
        private List<Tdisplay> _displayList = new List<Tdisplay>();
        private SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>> _displayListUpdatedBuffers = new SWConcDictionary<Guid, SWSingleActionBuffer<EmptyBufferType>>();
        #endregion

        #region Start/Init/Load/Stop/AbstractFunctions
        public DisplayObjectManager()
        {
            // Period Infinite makes this a one-shot timer, started only once the field is set. Each callback
            // re-arms it, so runs never overlap.
            _refreshTimer = new System.Threading.Timer(RefreshTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
            _refreshTimer.Change(0, Timeout.Infinite);
        }

        /// <summary>
        /// Returns a copy, so callers can change their list without touching the stored one.
        /// </summary>
        public List<Tdisplay> GetDisplayList()
        {
            return _displayList?.ToList() ?? new List<Tdisplay>();
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy. A null argument becomes an empty list.
        /// </summary>
        public void SetDisplayList(List<Tdisplay> list)
        {
            _displayList = list ?? new List<Tdisplay>();
        }

        /// <summary>
        /// Errors are logged and never stop the loop.
        /// </summary>
        private async void RefreshTimerCallback(object? state)
        {

            try
            {
                await RaiseDisplayListUpdated(this);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(RefreshTimerCallback));
                }
                catch
                {
                }
            }
            finally
            {
                // Re-arming in finally schedules the next run 2000 ms after this one ends, so the
                // period is counted from completion and not from the start of the run.
                _refreshTimer?.Change(2000, Timeout.Infinite);
            }
        }
        #endregion

        #region Events
        /// <exception cref="SWException"></exception>
        internal async Task RaiseDisplayListUpdated(object sender)
        {
            // Each buffer receives an empty marker and the enqueues are awaited one after another.
            // Subscribers learn only that an update happened; they read the data through
            // GetDisplayList.
            foreach (var b in _displayListUpdatedBuffers)
            {
                if (b.Value != null)
                {
                    await b.Value.Enqueue(EmptyBufferType.Empty);
                }
            }
        }
        #endregion

        #region To be manually called functions/or used internally

        /// <exception cref="SWException"></exception>
        public Guid CreateBufferAndSubscribeToDisplayListUpdated(Func<EmptyBufferType, Task> actionToRunOnLastItem, string bufferName)
        {
            // The buffer is created with the caller's callback, 500 and the name. The returned
            // Guid is the key needed later to unsubscribe.
            var buffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(actionToRunOnLastItem, 500, bufferName);

            Guid subscriptionId = Guid.NewGuid();
            // TryAdd fails only if the freshly generated Guid is already a key.
            if (!_displayListUpdatedBuffers.TryAdd(subscriptionId, buffer))
            {
                throw new SWException("Subscription to DisplayListUpdated unsuccesful.");
            }

            return subscriptionId;
        }

        /// <exception cref="SWException"></exception>
        public void SubscribeToDisplayListUpdated(SWSingleActionBuffer<EmptyBufferType> buffer)
        {
            // The buffer's own Id is the key, so registering the same buffer twice throws.
            if (!_displayListUpdatedBuffers.TryAdd(buffer.Id, buffer))
            {
                throw new SWException("Subscription to DisplayListUpdated unsuccesful.");
            }
        }

        /// <exception cref="SWException"></exception>
        public bool UnSubscribeToAutomationReadyStateChanged(Guid bufferId)
        {
            // Returns false for an unknown id. On success the buffer is disposed, including
            // buffers the caller passed to SubscribeToDisplayListUpdated.
            var success = _displayListUpdatedBuffers.TryRemove(bufferId, out var buffer);
            if (success)
            {
                if (buffer is not null)
                {
                    WinFormsServiceProvider.BufferManager.DisposeOfBuffer(buffer);
                }
            }
            return success;
        }
        #endregion
    }
}
