/*
 * Keeps a live list of exchange rows, one per API key, driven by exchange load-progress events.
 * Each event is queued into a buffer, and the buffer passes every update on to
 * UpdateDisplaySWExchange. That method creates, updates or removes the row for the key,
 * republishes all rows through the base display list and raises its update notification. A fatal
 * load of a key that the exchange service no longer holds removes the row and shows a message on
 * the UI thread.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Models.Logging;

namespace Sandwich.PortfolioManager.Models
{
    public class DOM_DisplayExchange : DisplayObjectManager<DisplaySWExchange>
    {
        private SWBuffer<SWExchangeLoadProgressDTO> _domBuffer;

        private static DOM_DisplayExchange _instance;

        private int _objectDisposedExceptionCounter = 0;

        /// <summary>
        /// The instance is created lazily under a one-slot semaphore so concurrent first calls
        /// build only one; if construction throws, this returns null and a later call tries again.
        /// </summary>
        public static DOM_DisplayExchange Instance
        {
            get
            {
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new DOM_DisplayExchange();
                    }
                    return _instance;
                }
                catch (Exception e)
                {
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Rows keyed by ApiKeyDTO.UniqueId, the same key every update carries.
        /// </summary>
        Dictionary<string, DisplaySWExchange> _displayExchanges = new Dictionary<string, DisplaySWExchange>();

        /// <summary>
        /// The buffer must exist before the subscription, because the event handler enqueues into
        /// it.
        /// </summary>
        private DOM_DisplayExchange() : base()
        {
            try
            {
                this._domBuffer = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<SWExchangeLoadProgressDTO>(UpdateDisplaySWExchange, "DOM_DisplaySWExchange");
                WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
            }
        }

        private async Task UpdateDisplaySWExchange(SWExchangeLoadProgressDTO update)
        {
            try
            {
                // Only an update that reports loading can create a row; updates for unknown keys
                // that are not loading are ignored below.
                if (!_displayExchanges.ContainsKey(update.ChangedApiKey.UniqueId) && update.IsLoading)
                    _displayExchanges.Add(update.ChangedApiKey.UniqueId, new DisplaySWExchange(update.ChangedApiKey));

                DisplaySWExchange displayExchange = null;
                _displayExchanges.TryGetValue(update.ChangedApiKey.UniqueId, out displayExchange);
                if (displayExchange == null)
                    return;

                // A null exchange is passed through too, which drops the row's health
                // subscription.
                displayExchange.SetSWExchange(update.ChangedExchange);
                if (update.ChangedExchange != null)
                {
                    displayExchange.Status = update.ChangedExchange.SWExchangeInfo.LoadingStatus;
                }
                else if (update.IsFatalError)
                {
                    displayExchange.Status = SWExchangeLoadingStatus.Error;
                    var existingKeys = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
                    // All returns true on an empty list, so with no loaded exchanges the row is
                    // always removed.
                    if (existingKeys.All(x => x.SWExchangeInfo.KeyDTO.UniqueId != update.ChangedApiKey.UniqueId))
                    {
                        _displayExchanges.Remove(update.ChangedApiKey.UniqueId);
                        ((Form)frmSandwich.RunningInstance)?.Invoke(new Action(() =>
                        {
                            CustomControls.swMessageBox.Show("The key " + update.ChangedApiKey.AccountName + " failed to initialize. There may be more information in the logs or app feedback. This happens when the API Key is not valid.");
                        }));
                    }
                }
                else
                {
                    displayExchange.Status = SWExchangeLoadingStatus.None;
                }

                // Since && binds tighter than ||, the row is removed when it is both not loading
                // and in status None, or whenever its exchange is disposed.
                if (!update.IsLoading && displayExchange.Status == SWExchangeLoadingStatus.None || (update?.ChangedExchange?.SWExchangeInfo.IsDisposed ?? false))
                {
                    if (!String.IsNullOrEmpty(update.ChangedApiKey.UniqueId))
                    {
                        _displayExchanges.Remove(update.ChangedApiKey.UniqueId);
                    }
                }

                // Republish a snapshot of all remaining rows after every update, including ones
                // that change nothing.
                base.SetDisplayList(_displayExchanges.Values.ToList());
                await RaiseDisplayListUpdated(this);
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error, ExchangeName.None);
            }
        }

        /// <summary>
        /// Event handler only queues; the processing happens in the buffer's callback.
        /// </summary>
        private async Task Instance_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
        {
            try
            {
                await this._domBuffer.Enqueue(e);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private static SemaphoreSlim _creationSemaphore
            = new SemaphoreSlim(1);
    }
}
