/*
 * Keeps one shared, keyed set of display rows that mirrors the exposures reported by
 * SandwichManager. On first access the singleton subscribes to the exposure-change event and
 * enqueues the current exposures. Both that first list and each later event's list pass through a
 * buffer whose handler is UpdateExposures. That handler reconciles the dictionary: new ids add
 * rows, known ids update their row in place, and ids missing from the incoming list are removed.
 * The full list is then handed to the base class and listeners are notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using SW.Interfaces;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms
{
    public class DOM_Exposures : DisplayObjectManager<SWExposure, DisplayExposure>
    {
        #region Singleton
        /// <summary>
        /// A count of 1 makes this a lock around the lazy creation, and every read of Instance
        /// passes through it, not only the first.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1); //make sure only one thread instantiate the class at the same time
        private SWBuffer<List<SWExposure>> _domBuffer;
        private static DOM_Exposures _instance;

        public static DOM_Exposures Instance
        {
            get
            {
                _creationSemaphore.Wait();
                try
                {
                    // Creating inside the lock means the constructor, which subscribes to the
                    // event and enqueues the first data, runs once.
                    if (_instance == null)
                    {
                        _instance = new DOM_Exposures();
                    }
                    return _instance;
                }
                catch (Exception)
                {

                    // An exception here reaches callers as a null Instance rather than being
                    // thrown.
                    return null;
                }
                finally
                {
                    // Releasing in finally keeps a failed check from leaving the semaphore held
                    // and blocking every later caller.
                    _creationSemaphore.Release();
                }
            }
        }
        #endregion


        /// <summary>
        /// One row per exposure currently reported, keyed by the hash code of its UniqueId; within
        /// this class only UpdateExposures changes it.
        /// </summary>
        private Dictionary<int, DisplayExposure> _displayExposures = new Dictionary<int, DisplayExposure>();

        private DOM_Exposures()
        {
            try
            {

                //
                //create dom_exposure buffer to prevent threading issues and enable queuing of data available releases
                //
                _domBuffer = BufferManager.Instance.CreateLastItemBuffer<List<SWExposure>>(
                    handleData: UpdateExposures,
                    identifier: "DOM_ExposuresBuffer");

                // Subscribing before fetching means a change raised between the two calls still
                // gets queued.
                SandwichManager.Instance.OnExposuresChanged += Instance_OnExposuresChanged;

                //do a manual update based on the first data fetched from sandwich manager
                var exposures = SandwichManager.Instance.GetExposures();
                _domBuffer.Enqueue(exposures);
            }
            catch (Exception ex)
            {

                Loggers.Instance?.LoggerSync?.Error(ex);
            }

        }

        /// <summary>
        /// Event handlers must be async void, so exceptions from the awaited Enqueue are caught
        /// here because they would not reach the event raiser.
        /// </summary>
        private async void Instance_OnExposuresChanged(object sender, ExposuresEventArgs e)
        {
            try
            {
                await _domBuffer.Enqueue(e.Exposures);
            }
            catch (Exception ex)
            {

                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Example: rows {A, B} with incoming {B, C} updates B, adds C and removes A, leaving {B,
        /// C}. The work is synchronous, so it returns a completed task.
        /// </summary>
        private Task UpdateExposures(List<SWExposure> newExposures)
        {
            try
            {
                // Starts as every known key; each key seen in the input is taken out, so the keys
                // left are rows no longer reported.
                var staleExposures = _displayExposures.Keys.ToHashSet();

                foreach (var swExposure in newExposures)
                {
                    try
                    {
                        // A UniqueId repeated within one list updates the row created earlier in
                        // the same pass.
                        var hash = CreateHash(swExposure);
                        //key not exists add it to the list
                        if (!_displayExposures.ContainsKey(hash))
                        {
                            DisplayExposure displayExposure = new DisplayExposure(swExposure);
                            _displayExposures.Add(hash, displayExposure);
                        }
                        else
                        {
                            var currentDisplayExposure = _displayExposures[hash];
                            currentDisplayExposure.Update(swExposure);
                            var updatedProperties = currentDisplayExposure.LastUpdatedProperties.ToList();
                        }

                        // Done for both new and updated rows, so neither is treated as stale.
                        staleExposures.Remove(hash);
                    }
                    catch (ObjectDisposedException)
                    {
                        //nothing to Log
                    }
                    catch (Exception ex)
                    {
                        // A failed item skips the Remove above, so if its row existed before, the
                        // cleanup below deletes it.
                        Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.ERROR);
                    }
                }

                //clean stale exposures
                foreach (var key in staleExposures)
                {
                    // Iterates the separate stale set, so removing from the dictionary does not
                    // disturb the loop.
                    _displayExposures.Remove(key);
                }

                // The list is replaced before the event is raised, so listeners read the new rows.
                SetDisplayList(_displayExposures.Values.ToList());
                RaiseDisplayListUpdated(this);
            }
            catch (ObjectDisposedException)
            {
                //nothing to log
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.ERROR);
            }
            return Task.CompletedTask;
        }

        private int CreateHash(SWExposure swExposure)
        {
            // Two exposures with equal UniqueId values get the same key and share one row.
            return swExposure.UniqueId.GetHashCode();
        }
    }
}
