/*
 * Keeps a set of display rows in step with the position lists published by the manager, as a
 * lazily created singleton. The constructor creates a last-item buffer whose callback is
 * UpdatePositions, subscribes to position events and enqueues the current snapshot. Each later
 * event pushes its list into that same buffer. UpdatePositions drops zero-quantity positions, adds
 * or updates rows keyed by a composite hash, and removes rows missing from the new list. It then
 * hands the rows to the base class and raises its update event. InitialiseSim unsubscribes from
 * events and sets a flag after a delay.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.BufferEvents;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class DOM_Positions : DisplayObjectManager<SWPosition, DisplayPosition>
    {
        private SWBuffer<List<SWPosition>>? _domBuffer = null;
        /// <summary>
        /// An initial count of one lets only one caller at a time run the getter, so concurrent
        /// first accesses cannot build two instances.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
        static private DOM_Positions? _instance = null;
        private bool _simInitialised = false;
        public static DOM_Positions? Instance
        {
            get
            {
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null) _instance = new DOM_Positions();
                    return _instance;
                }
                catch (Exception)
                {
                    // Any exception yields null instead of propagating, and the finally block
                    // still releases the semaphore so later calls are not blocked.
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Maps the CreateHash key of each open position to the row object shown for it; entries
        /// survive between updates so rows are updated in place.
        /// </summary>
        private Dictionary<int, DisplayPosition> _displayPositions = new Dictionary<int, DisplayPosition>();
        #region Constructor


        private DOM_Positions()
        {
            try
            {
                // create a buffer, so that one list is being updated on the UI, while the other is being processed
                _domBuffer = BufferManager.Instance.CreateLastItemBuffer<List<SWPosition>>(UpdatePositions, 0, "DOM_PositionsBuffer");
                SandwichManager.Instance.OnPositions += Instance_OnPositions;

                // initialise
                List<SWPosition> list = SandwichManager.Instance.GetPositions();
                _domBuffer.Enqueue(list);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private async void Instance_OnPositions(object? sender, PositionEventArgs e)
        {
            try
            {
                // The constructor assigns _domBuffer before subscribing to this handler. Errors
                // are logged here because an async void handler cannot pass them to the event
                // raiser.
                await _domBuffer!.Enqueue(e.Positions);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }



        private Task UpdatePositions(List<SWPosition> newPositions)
        {
            try
            {
                // store existing hashes
                HashSet<int> disposed = _displayPositions.Keys.ToHashSet();
                // A position with zero exchange quantity gets no row. If it had one before, its
                // key stays in disposed and the row is removed below.
                List<SWPosition> filtered = newPositions.Where(x => x.QuantityExchange != decimal.Zero).ToList();
                // add new data
                foreach (SWPosition swPosition in filtered)
                {

                    try
                    {

                        int hash = CreateHash(swPosition);
                        if (_displayPositions.ContainsKey(hash) == false)
                        {
                            // add new item
                            var item = new DisplayPosition(swPosition);
                            _displayPositions.Add(hash, item);
                        }
                        else
                        {
                            // update item
                            _displayPositions[hash].Update(swPosition);
                        }
                        // Keys left in disposed after the loop belong to rows with no matching
                        // open position in this list.
                        disposed.Remove(hash);
                    }
                    catch (Exception ex)
                    {
                        // A failing item is skipped. If its key was computed, that key stays in
                        // disposed, so any existing row for it is removed.
                        Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error);
                    }
                }

                // clean up
                foreach (var key in disposed)
                {
                    _displayPositions.Remove(key);
                }

                // set data for display
                SetDisplayList(_displayPositions.Values.ToList());

                // display it!
                RaiseDisplayListUpdated(this);


            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error);
            }

            // All work is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }

        #endregion
        #region Helper Methods
        /// <summary>
        /// Creates Hash for the Dictionary to identify rows
        /// </summary>
        /// <param name="swPosition">SWPosition</param>
        /// <returns>Integer as Hash</returns>
        private int CreateHash(SWPosition swPosition)
        {
            // String hash codes in .NET Core are randomized per process, so these keys are only
            // comparable within one run.
            return $"{swPosition.ApiKeyUniqueId}|{swPosition.InstrumentKind}|{swPosition.SymbolExchange}|{swPosition.Id}".GetHashCode();
        }

        private async Task InitialiseSim()
        {
            // remove subscribed events
            SandwichManager.Instance.OnPositions -= Instance_OnPositions;

            // wait to empty the queue
            await Task.Delay(500);


            // The flag is set only after unsubscribing and the 500 ms wait.
            _simInitialised = true;
        }
        #endregion






    }
}
