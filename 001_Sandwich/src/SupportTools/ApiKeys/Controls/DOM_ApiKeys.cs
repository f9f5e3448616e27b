/*
 * Keeps one shared list of DisplayApiKey rows in step with the keys from the key file manager and
 * with the load state of their exchange accounts. The private constructor subscribes to exchange
 * load progress and to key file changes. Both handlers only queue a refresh on _domBuffer, which
 * was created with UpdateApiKeys as its callback. UpdateApiKeys matches rows by unique id, updates
 * existing rows in place, drops rows whose keys are gone, and publishes the result through
 * SetDisplayList and RaiseDisplayListUpdated. KeysInitialising carries the in-progress load state
 * from the progress handler into the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Core;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using Sandwich.ServiceProviders;
using MITEVEX.Models.DTO.Private;
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Engine;
using MITEVEX.Engine.Credentials;

namespace Sandwich.SupportTools.ApiKeys.Controls
{
    public class DOM_ApiKeys : DisplayObjectManager<DisplayApiKey>
    {
        /// <summary>
        /// Unique ids of keys whose accounts are loading. The load progress handler adds and
        /// removes them, and a rebuild reads them only when no loaded account matches the key.
        /// </summary>
        public HashSet<string> KeysInitialising = new HashSet<string>();
        private SWBuffer<bool> _domBuffer;
        /// <summary>
        /// Static with a count of one, so concurrent first calls to Instance cannot create two
        /// managers; it is taken on every read of Instance, not just the first.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Rows keyed by ApiKey.UniqueId; this map lets a rebuild update an existing row in place
        /// instead of replacing it.
        /// </summary>
        private Dictionary<string, DisplayApiKey> _displayApiKeys = new Dictionary<string, DisplayApiKey>();
        private static DOM_ApiKeys _instance = null;
        private int _objectDisposedExceptionCounter;
        public static DOM_ApiKeys Instance
        {
            get
            {
                _creationSemaphore.Wait();

                try
                {
                    if (_instance == null)
                    {
                        _instance = new DOM_ApiKeys();
                    }

                    return _instance;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        private DOM_ApiKeys()
        {
            try
            {
                // The buffer is assigned before the subscriptions below because both handlers
                // enqueue into it as soon as they are registered.
                _domBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<bool>(UpdateApiKeys, 0, nameof(DOM_ApiKeys));

                WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
                WinFormsServiceProvider.KeyFileManager.SubscribeToOnKeyFileChanged(SWSubscribeType.Subscribe, Instance_OnKeyFileChanged);

                // Queues the first rebuild so the list fills without waiting for an event.
                _domBuffer.Enqueue(true);
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
            }
        }

        private async Task UpdateApiKeys(bool update)
        {
            try
            {
                var updatedDisplayKeys = new Dictionary<DisplayApiKey, List<string>>();
                // Starts as every known id, and each id found in the key file is struck off, so
                // what remains belongs to deleted keys. Example: rows A and B exist and the file
                // now holds B and C; afterwards only A is left here, B has been updated and C
                // added.
                var hashesToRemove = _displayApiKeys.Keys.ToList();
                var loadedAccounts = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().ToList();

                foreach (var key in WinFormsServiceProvider.KeyFileManager.GetKeys().ToList())
                {
                    try
                    {
                        var account = loadedAccounts.FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.UniqueId == key.UniqueId);

                        // Status priority: the loaded account's own status, else Initialising if a
                        // load is in progress, else None.
                        var loadStatus = SWExchangeLoadingStatus.None;

                        if (account != null)
                        {
                            loadStatus = account.SWExchangeInfo.LoadingStatus;
                        }
                        else if (KeysInitialising.Contains(key.UniqueId))
                        {
                            loadStatus = SWExchangeLoadingStatus.Initialising;
                        }

                        var hash = key.UniqueId;
                        if (!_displayApiKeys.ContainsKey(hash))
                        {
                            var newDisplayKey = new DisplayApiKey(key);

                            if (newDisplayKey.AccountStatus != loadStatus)
                            {
                                newDisplayKey.AccountStatus = loadStatus;
                            }
                            _displayApiKeys.Add(hash, newDisplayKey);
                        }
                        else
                        {
                            var displayKey = _displayApiKeys[hash];

                            // Update clears LastUpdatedProperties first, so the copy taken below
                            // lists only what changed in this pass.
                            displayKey.Update(key);

                            if (displayKey.AccountStatus != loadStatus)
                            {
                                displayKey.AccountStatus = loadStatus;
                            }

                            var lastUpdatedProperties = displayKey.LastUpdatedProperties.ToList();

                            updatedDisplayKeys.Add(displayKey, lastUpdatedProperties);
                        }

                        hashesToRemove.Remove(hash);
                    }
                    catch(ObjectDisposedException)
                    {
                        // Only this key is skipped and the loop goes on; the warning is sent at
                        // counts 5, 10, 15 and so on.
                        _objectDisposedExceptionCounter++;

                        if(_objectDisposedExceptionCounter % 5 == 0)
                        {
                            await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{nameof(DOM_ApiKeys)} has encountered {_objectDisposedExceptionCounter} {nameof(ObjectDisposedException)}(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Other per-key failures are reported and the loop continues, so one bad
                        // key does not stop the rest.
                        await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
                    }
                }

                foreach (var hash in hashesToRemove)
                {
                    _displayApiKeys.Remove(hash);
                }

                // The full set of rows, after removals, replaces the display list before listeners
                // are told it changed.
                SetDisplayList(_displayApiKeys.Values.ToList());
                await RaiseDisplayListUpdated(this);

            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
            }
        }

        private async Task Instance_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
        {
            try
            {
                // A fatal error ends the initialising state just as a finished load does, so on
                // the next rebuild the key falls back to its account's status or to None.
                if (e.IsLoading && !e.IsFatalError)
                {
                    KeysInitialising.Add(e.ChangedApiKey.UniqueId);
                }
                else
                {
                    KeysInitialising.Remove(e.ChangedApiKey.UniqueId);
                }

                await _domBuffer.Enqueue(true);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async Task Instance_OnKeyFileChanged(EventArgs e)
        {
            try
            {
                // The event data is not used; a key file change only triggers a full rebuild.
                await _domBuffer.Enqueue(true);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
    }
}
